/*
 * Collects fixed resources for area selection: scene names, tappable jurisdiction and prefecture
 * IDs, image and prefab paths, sprite names for dispatch states and reward icons, sound and voice
 * slot indexes, and KPI view keys. Each ID array is paired with a count constant that equals its
 * length, so editing one without the other puts them out of step. The static string and array
 * fields can be reassigned at runtime, unlike the const values.
 */
using UnityEngine;
 
public class ASResDefine : MonoBehaviour
{
    /** シーン名 **/
    public const string AS_SCENE_NAME_SALLY = "進行地域選択";
    public const string AS_SCENE_NAME_EXPEDITION = "派遣地域選択";

    /** 管轄エリア情報 **/
    public static int[] JRS_TOUCH_AREA_INFO = { 1, 2, 3, 4, 5};
    /// <summary>
    /// Equals the five entries of JRS_TOUCH_AREA_INFO, whose values are the tappable jurisdiction
    /// IDs 1–5 defined below.
    /// </summary>
    public const int JRS_AREA_MAX = 5;
    // タップ有効な管轄ID
    public const int JRS_AREA_10_ID = 1;
    public const int JRS_AREA_12_ID = 2;
    public const int JRS_AREA_1_ID = 3;
	public const int JrsArea6ID = 4;
	public const int JrsArea4ID = 5;

    /** 県エリア情報 **/
    public const int PRF_AREA_NUM = 10;

    /// <summary>
    /// Prefecture IDs that can be tapped inside jurisdiction JRS_AREA_10_ID; the paired MAX of 6
    /// equals this array's length.
    /// </summary>
    public static int[] PRF_TOUCH_AREA_IN_JRS_10_INFO = { 16, 17, 18, 21, 23, 24 };
    public const int PRF_AREA_IN_JRS_10_MAX = 6;

    /// <summary>
    /// Entries such as 151 and 201 have three digits, so prefecture IDs are not limited to two
    /// digits.
    /// </summary>
    public static int[] PRF_TOUCH_AREA_IN_JRS_12_INFO = { 9, 10, 151, 152, 201, 202 };
    public const int PRF_AREA_IN_JRS_12_MAX = 6;

    public static int[] PRF_TOUCH_AREA_IN_JRS_1_INFO = { 8, 11, 12, 13, 14, 19, 221, 222 };
    public const int PRF_AREA_IN_JRS_1_MAX = 8;

	public static int[] PrfTouchAreaInJrs6Info = { 6, 7 }; 
	public const int PRFAreaInJrs6Max = 2;

	public static int[] PrfTouchAreaInJrs4Info = { 40, 44 }; 
	public const int PRFAreaInJrs4Max = 2;

    /** 派遣地域エリア情報 **/
    public const int HEX_MAP_BOSS_NUM_MAX = 10;

    /** 各遷移につき一つの動的レイアウトを使い回しているので,downloadされたbundleは共用で使えます **/
    public static string AREA_ICON_IMG_PATH = "Images/AreaSelect/JrsAreaSelect/AreaIcon/";
    /// <summary>
    /// Unlike the folder paths around it, this one ends in a file name with no trailing slash, so
    /// appending a name to it would not form a child path.
    /// </summary>
    public static string JRS_MAP_AREA_NODE_DISABLE_IMG_PATH = "Images/AreaSelect/Common/Btn/button_not_active";
    public static string JRS_MAP_IMG_PATH = "Images/AreaSelect/PrfAreaSelect/";
    public static string EXPD_NODE_PANEL_IMG_PATH = "Images/AreaSelect/ExpdAreaSelect/";

    // 派遣直表示時にjsonDispatchをみて飛行機のiconの色が黄色い丸印の時は,派遣開放済みかつ派遣をクリアしていない
    public static string EXPD_NODE_PANEL_IMG_LIBERATION = "haken_button_01";

    // 派遣直表示時にjsonDispatchをみて飛行機miconの色が桃色い丸印の時は,派遣開放済みかつ派遣をクリアしている
    public static string EXPD_NODE_PANEL_IMG_LIBERATION_CLEARED = "haken_button_03";

    // 派遣直表示時にjsonDispatchをみて飛行機の色が赤い丸印の時は,派遣中で完了報告していない
    public static string EXPD_NODE_PANEL_IMG_RUNNING = "haken_button_02";

    /** 派遣地域特効情報 **/
    // 燃料
    public static string EXPD_RWD_ICON_IMG_FUEL = "item_icon_01s";
    // 弾薬
    public static string EXPD_RWD_ICON_IMG_AMMUNITION = "item_icon_02s";
    // 鋼材
    public static string EXPD_RWD_ICON_IMG_STEEL = "item_icon_03s";
    // 開発資材
    public static string EXPD_RWD_ICON_IMG_COIN = "item_icon_30s";
    // アイテム
    public static string EXPD_RWD_ICON_IMG_ITEM = "item_icon_48s";

    /// <summary>
    /// States 1, 2 and 3 match the LIBERATION, LIBERATION_CLEARED and RUNNING sprite names above;
    /// state 0 has no sprite here.
    /// </summary>
    public const int JSON_DISPATCH_STATE_UNLIBERATION = 0;
    public const int JSON_DISPATCH_STATE_LIBERATION = 1;
    public const int JSON_DISPATCH_STATE_LIBERATION_CLEARED = 2;
    public const int JSON_DISPATCH_STATE_RUNNING = 3;

    /** SE 情報 **/
    public const int AS_SE_NUM = 1;
    public const int AS_SE_MAP_ZOOMUP = 0;

    // 母艦AIボイス情報
    public const int AS_OPERATOR_VOICE_NUM = 3;
    /// <summary>
    /// Indexes 0–2 fill AS_OPERATOR_VOICE_NUM of 3; the event voice at 3 lies past that count.
    /// </summary>
    public const int AS_OPERATOR_VOICE_SEL_JRS = 0;
    public const int AS_OPERATOR_VOICE_SEL_PRF = 1;
    public const int AS_OPERATOR_VOICE_SEL_HEX = 2;
    // 母艦AIボイス情報-イベントボイス
    public const int AS_EVENT_VOICE_SEL_HEX = 3;

    // チュートリアル管理Pop-up枚数
	public const int AS_EXPD_TUTORIAL_PAGE_NUM = 4;
	
	// BootKpi
	public const string KPI_AS_EXPD_VIEW = "ASExpedition";
	public const string KPI_AS_POPUP_EXPD_DONE = "ASPopupExpeditionDone";
	public const string KPI_AS_PRF_SEL_VIEW = "ASPrefecturesSelect";
    public const string KPI_AS_HEX_AREA_SEL_VIEW = "ASHexAreaSelect";


    public const string JapanMapCtrlPath = "Prefabs/AreaSelect/AllJapanArea";
    public const string TestMapMagPath = "Prefabs/AreaSelect/TestMag";
}
