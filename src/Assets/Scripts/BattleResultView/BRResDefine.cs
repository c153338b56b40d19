/*
 * Holds constants shared by the battle result views: operator voice indices, KPI event names,
 * damage icon names with their folder, the liberated-area id-to-image table, and the damage and SE
 * enums.
 */
using UnityEngine;

using Quarotor.Common.Network.CombatResult;

/// <summary>
/// 描画リソースデータ
/// </summary>
public class BRResDefine : MonoBehaviour {
	//////////////////////////////////////////////////
	// オペレーターボイス
	public const int BR_OPERATOR_VOICE_NUM = 2;
	
	public const int BR_OPERATOR_VOICE_ALL_CLEAR = 0;
	public const int BR_OPERATOR_VOICE_DEFENSE_WAR = 1;
	//////////////////////////////////////////////////
	
	// KPIイベント名
	public const string KPI_BR_GET_SPOILS = "BRGetSpoils";
	public const string KPI_BR_GET_CHARA = "BRGetChara";
	public const string KPI_BR_OPEN_AREA = "BROpenArea";
	public const string KPI_BR_DEF_BTL = "BRCounter";

	/// <summary>
	/// Icon names follow DamageType order, from DamageS at 0 to Captured at 4, so a DamageType cast
	/// to int can index this array; DamageNone (-1) cannot.
	/// </summary>
	public static string[] DAMAGE_ICON_INFO = new string[]{
		"s_syouha", "s_chuha", "s_taiha", "s_gekiha", "s_rokaku"
	};

	public static string DAMAGE_ICON_IMG_PATH = "Images/BattleResult/textParts/";
	
	// 解放エリア画像パス
	public static string LIBERATE_PREF_IMG_PATH = "Images/AreaSelect/PrfAreaSelect/";
	
	// 解放エリアIDと画像名
	public static string[,] LIBERATE_PREF_IMG_INFO = new string[,]{ 
		{"16", "toyamaken"}, 
		{"17", "ishikawaken"}, 
		{"18", "fukuiken"}, 
		{"21", "gifuken"}, 
		{"23", "aichiken"}, 
		{"24", "mieken"}, 
    {"9", "tochigiken"}, 
		{"10", "gunmaken"}, 
		{"151", "niigataken_jyoutyuetsu"},
		{"152", "niigataken_kaetsu"},        
		{"201", "naganoken_hokutyubu"},
		{"202", "naganoken_tyunanbu"},
    {"8", "ibarakiken"}, 
		{"11", "saitamaken"}, 
		{"12", "chibaken"}, 
		{"13", "toukyoto"}, 
		{"14", "kanagawaken"}, 
		{"19", "yamanashiken"}, 
		{"221", "shizuokaken_nishi"}, 
		{"222", "shizuokaken_higashi"}, 
		{"6", "yamagataken"}, 
		{"7", "hukushimaken"}, 
		{"40", "fukuokaken"}, 
		{"44", "ohitaken"}, 
	};

	// ダメージ種別
	public enum DamageType{
		DamageNone = -1,
		DamageS = 0,
		DamageM,
		DamageL,
		Crush,
		Captured,
	};
	
	
	// SE名
	public enum SEName {
		LvUp,
		OpenArea,
	};

}
