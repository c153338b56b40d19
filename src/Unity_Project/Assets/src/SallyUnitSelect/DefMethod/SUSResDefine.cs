/*
 * Static constants for the sortie unit selection screen: image paths for four unit tabs in active
 * and hidden forms, icon names for damage, repair and dispatch, Japanese texts explaining why a
 * sortie, dispatch or exercise cannot start with their closing lines, and integer codes for unit
 * status, scout type and voice slots. Nothing here is computed; the class only gives these values
 * one shared place.
 */
using UnityEngine;
using Quarotor.Common.Utility;

/// <summary>
/// 出撃部隊選択共通定義
/// </summary>
public class SUSResDefine : MonoBehaviour
{
    /// <summary>
    /// Indexed by unit slot 0 to 3; the same index in UNIT_FILE_HIDE_IMG_PATH gives that slot's
    /// hidden image.
    /// </summary>
    public static string[] UNIT_FILE_IMG_PATH = { 
		"Images/SallyUnitSelect/attack_butai_1_active",
		"Images/SallyUnitSelect/attack_butai_2_active",
		"Images/SallyUnitSelect/attack_butai_3_active",
		"Images/SallyUnitSelect/attack_butai_4_active",

        };

    public static string[] UNIT_FILE_HIDE_IMG_PATH = { 
		"Images/SallyUnitSelect/attack_butai_1_hide",
		"Images/SallyUnitSelect/attack_butai_2_hide",
		"Images/SallyUnitSelect/attack_butai_3_hide",
		"Images/SallyUnitSelect/attack_butai_4_hide",

        };

    /// <summary>
    /// Ends with a slash, so a file name can be appended directly.
    /// </summary>
    public static string DAMAGE_ICON_IMG_PATH = "Images/Common/CharacterInfo/";
    public static string DAMAGE_ICON_S = "SlightDamaged";
    public static string DAMAGE_ICON_H = "HalfDamaged";
    public static string DAMAGE_ICON_B = "BadlyDamaged";
    public static string DAMAGE_ICON_R = "Repair";
    public static string HAKEN_ICON = "Haken";

    // 部隊派遣・出撃不可理由
    public static string NOT_SALLY_REASON_LEADER_DAMAGE = "部隊長が大破しているため";
    /// <summary>
    /// Each reason text ends with ため ("because"), so it reads as a cause placed before one of the
    /// _ADD lines.
    /// </summary>
    public static string NOT_SALLY_REASON_NO_LEADER = "部隊長が未設定のため";
    public static string NOT_SALLY_REASON_REPAIRING = "修理中の隊員がいるため";
    public static string NOT_SALLY_REASON_NO_MATERIALS = "資材不足のため";
    public static string NOT_SALLY_REASON_DISPATCH = "派遣中のため";
    public static string NOT_SALLY_REASON_NOT_FULFILL = "条件を満たしていないため";
    
    public static string NOT_EXPD_REASON_DISPATCH = "既に派遣中のため";
    public static string NOT_EXPD_REASON_NOT_FULFILL = "条件を満たしていないため";

    /// <summary>
    /// Starts with a newline, so when appended after a reason it appears on its own line.
    /// </summary>
    public static string NOT_SALLY_REASON_ADD = "\n出撃できません";
    public static string NOT_EXPD_REASON_ADD = "\n派遣できません";
    
    //演習
    public static string NOT_MNV_REASON_NO_OP_LEADER = "相手部隊長が未設定のため";

    public static string NOT_MNV_REASON_ADD = "\n演習開始できません";

    /// <summary>
    /// Unit status codes: locked 0, standby 1, dispatching 2.
    /// </summary>
    public const int UNIT_STAT_LOCKED = 0;
    public const int UNIT_STAT_SYANDBY = 1;
    public const int UNIT_STAT_DISPATCHING = 2;

    /// <summary>
    /// Scout type codes, with 0 meaning no scout.
    /// </summary>
    public const int SALLY_SCOUT_TYPE_NONE = 0;
    public const int SALLY_SCOUT_TYPE_BIKE = 1;
    public const int SALLY_SCOUT_TYPE_HELI = 2;
    /// <summary>
    /// オペボイス種類数
    /// </summary>
    public const int SUS_OPERATOR_VOICE_NUM = 1;
    /// <summary>
    /// オペボイス種類：部隊選択
    /// </summary>
    public const int SUS_OPERATOR_VOICE_SEL_UNIT = 0;
    /// <summary>
    /// 緊急出動発生時のメッセージボイス
    /// </summary>
    public const int SUS_EVENT_VOICE_SEL_UNIT = 1;
}
