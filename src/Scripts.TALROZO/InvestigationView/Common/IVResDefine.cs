/*
 * Holds the constants that the research headquarters screens share, in a static partial class.
 * These include scene names, resource and prefab paths built at compile time from base paths,
 * integer state and mode codes, slider steps, and a requirements table per tech level.
 * Sound-effect and operator-voice asset-name arrays are sized by, and ordered to match, their
 * index constants, and KPI screen names are kept here too. The discard screen's sort options are
 * an enum whose int values index a caption table and three usability tables, one per equipment
 * type; ToCaption and CanUse read those tables after excluding the None and Count sentinels. Two
 * helpers turn manufacturing mode codes into a limited-mode flag and turn tab kinds into tab
 * sprites loaded through Resources.Load.
 */
using UnityEngine;
//========================================
/**
* \note 研究本部の定義系をまとめたclass
*
* \date 13/09/06.
* \version 0.02
*/
//==========================================
public static partial class IVResDefine
{
	//-------------------------------
	/// 研究本部で使うリソースのパスの基準パス
	public const string IV_IMG_PATH = "Images/InvestigationView/";

	/// 作戦指揮所共通：メインの画面を担当するClass
	public const string MainClassName = "MainCamera";
	/// 作戦指揮所共通：研究本部ポータル画面のシーン名
	public const string IV_SCENE_NAME_PORTAL	= "技術研究本部";
	/// 作戦指揮所共通：武器娘製造画面のシーン名
	public const string IV_SCENE_NAME_WG_MAKE	= "武器娘製造";
	/// 作戦指揮所共通：装備製造画面のシーン名
	public const string IV_SCENE_NAME_AR_MAKE	= "装備製造";
	/// 作戦指揮所共通：装備開発画面のシーン名
	public const string IV_SCENE_NAME_AR_DEVELOP	= "装備開発";
	/// 作戦指揮所共通：装備破棄画面のシーン名
	public const string IV_SCENE_NAME_AR_DISCARD	= "装備破棄";


	/// 作戦指揮所共通資源：技術レベル０
	public const int TECH_LV_0 = 0;
	/// 作戦指揮所共通資源：技術レベル１
	public const int TECH_LV_1 = 1;
	/// 作戦指揮所共通資源：技術レベル２
	public const int TECH_LV_2 = 2;
	/// 作戦指揮所共通資源：技術レベル３
	public const int TECH_LV_3 = 3;
	/// 作戦指揮所共通資源：技術レベル４
	public const int TECH_LV_4 = 4;
	/// 作戦指揮所共通資源：技術レベル５
	public const int TECH_LV_5 = 5;

	/// 作戦指揮所共通資源：資源１「燃料」
	public const int INVEST_TYPE_FUEL	= 0;
	/// 作戦指揮所共通資源：資源２「弾薬」
	public const int INVEST_TYPE_AMMUNITION = 1;
	/// 作戦指揮所共通資源：資源３「鋼材」
	public const int INVEST_TYPE_STEEL = 2;

	/// 作戦指揮所共通資源：所持設計図数
	public const int MAKEITEM_NUM_LIMIT = 9999;

	/// 作戦指揮所ポータル画面：技術レベル表示用：数字画像パス
	public const string IV_PORTAL_IMG_LV_NUM = IV_IMG_PATH + "Portal/giken_level_no";

	// # 武器娘製造表示用 #
	/// 武器娘製造：製造ライン数最大
	public const int WG_MAKE_LINE_MAX = 4;

	/// 武器娘製造：速成時のスライダー最小値
	public const int WG_INVEST_VAL_MIN = 100;

	/// 武器娘製造：速成時のスライダー変化量
	public const int WG_INVEST_UNIT_VAL = 100;

	/// 武器娘製造：表示状態定義
	public const int WG_MAKE_STAT_CLOSED = 0;
	/// <summary>
	/// The remaining display-state codes continue the sequence from CLOSED = 0 up to 5, and each
	/// must keep a distinct value so that states can be told apart by integer comparison.
	/// </summary>
	public const int WG_MAKE_STAT_STANDBY = 1;
	public const int WG_MAKE_STAT_RUNNING = 2;
	public const int WG_MAKE_STAT_COMPLETE = 3;
	public const int WG_MAKE_STAT_RUNNING_FAST = 4;
	public const int WG_MAKE_STAT_RUNNING_LIMITED = 5;
	/// 武器娘製造：製造企画(画像パス)
	public const string WG_MAKE_IMG_PATH = IV_IMG_PATH + "WeaponGirlMake/";
	/// 武器娘製造：製造企画(ライン1BG)
	public const string WG_MAKE_IMG_LINE_BG_1 = "line01_BG";
	/// 武器娘製造：製造企画(ライン2BG)
	public const string WG_MAKE_IMG_LINE_BG_2 = "line02_BG";
	/// 武器娘製造：製造企画(ライン3BG)
	public const string WG_MAKE_IMG_LINE_BG_3 = "line03_BG";
	/// 武器娘製造：製造企画(ライン4BG)
	public const string WG_MAKE_IMG_LINE_BG_4 = "line04_BG";
	/// 武器娘製造：製造企画(速成スライダー背景)
	public const string COMMON_UI_SLIDER_IMG_PATH = IV_IMG_PATH;
	/// 武器娘製造：製造企画(速成ボタン)
	public const string WG_MAKE_IMG_HANDLE_OFF = "tsumami_giken";
	/// 武器娘製造：製造ライン(通常素材画像パス)
	public const string WG_MAKE_IMG_MATERIAL = IV_IMG_PATH + "WeaponGirlMake/seizou_item";
	/// 武器娘製造：製造ライン(特殊素材画像パス)
	public const string WG_MAKE_IMG_MATERIAL_SP = IV_IMG_PATH + "WeaponGirlMake/seizou_item_sp";
	/// 武器娘製造：建造ボタン(通常時)
	public const string WG_MAKE_IMG_BTN_NORMAL = IV_IMG_PATH + "WeaponGirlMake/button_small_blue";
	/// 武器娘製造：建造ボタン(特殊任務時)
	public const string WG_MAKE_IMG_BTN_SPECIAL = IV_IMG_PATH + "WeaponGirlMake/button_small_red";


	/// 武器娘製造：モード切り替え(画像((共通UI))パス)
	public const string WG_MAKE_IMG_COMMONUI_PATH = "Images/Common/UI/";
	/// 武器娘製造：モード切り替え(通常時-通常)
	public const string WG_MAKE_IMG_BTN_MODE_NORMAL_ON = WG_MAKE_IMG_COMMONUI_PATH + "tag_active";
	/// 武器娘製造：モード切り替え(通常時-限定)
	public const string WG_MAKE_IMG_BTN_MODE_NORMAL_OFF = WG_MAKE_IMG_COMMONUI_PATH + "tag_noactive";
	/// 武器娘製造：モード切り替え(限定時-限定)
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL_ON = IV_IMG_PATH + "WeaponGirlMake/gentei_tab_on";
	/// 武器娘製造：モード切り替え(限定時-通常)
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL_OFF = IV_IMG_PATH + "WeaponGirlMake/gentei_tab_off";

	/// 武器娘製造：モード切り替え(限定時-限定2)
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL2_ON = IV_IMG_PATH + "WeaponGirlMake/gentei_tab2_on";
	/// 武器娘製造：モード切り替え(限定時-通常2)
	public const string WG_MAKE_IMG_BTN_MODE_SPECIAL2_OFF = IV_IMG_PATH + "WeaponGirlMake/gentei_tab2_off";


	/// 武器娘製造：モード切り替え(復刻時-復刻)
	public const string WG_MAKE_IMG_BTN_MODE_REPRINT_ON = IV_IMG_PATH + "WeaponGirlMake/Limited/fukkoku_tab_on";
	/// 武器娘製造：モード切り替え(復刻時-通常)
	public const string WG_MAKE_IMG_BTN_MODE_REPRINT_OFF = IV_IMG_PATH + "WeaponGirlMake/Limited/fukkoku_tab_off";

	/// 武器娘製造：やめる確認ポップアップ：表示可能情報キャラ数
	public const int WG_MAKE_POPUP_PAGE_CHARA_LIMIT = 15;
	/// 武器娘製造：やめる確認ポップアップ：ページャー表示上限
	public const int WG_MAKE_POPUP_PAGER_LIMIT = 9;

	/// SDキャラクター画像のバンドルパス
	public const string BundlePathSDCharacter = "/Images/Character/SD/";
	/// <summary>
	/// These are the name suffix and prefix strings for SD character and gacha banner assets, kept
	/// beside the bundle directory paths they go with.
	/// </summary>
	public const string SDUnitSuffix = "_sd";
	public const string BundlePathGachaBanner = "/Images/Gacha/";
	public const string GachaBannerSuffix = "banner_";

	/// 武器娘製造：製造企画(モード)：通常時
	public const int WG_MAKE_MODE_NONE = 0;
	/// <summary>
	/// NONE and NORMAL are 0 and 1, while the special-slot modes start at 20. IsWgMakeModeLimited
	/// treats only 20, 21 and 22 as limited, so a new special slot needs a new constant and a
	/// matching check there.
	/// </summary>
	public const int WG_MAKE_MODE_NORMAL = 1;
	/// 武器娘製造：製造企画(モード)：特殊時1枠目
	public const int WG_MAKE_MODE_SPECIAL_SEL1 = 20;
	/// 武器娘製造：製造企画(モード)：特殊時2枠目
	public const int WG_MAKE_MODE_SPECIAL_SEL2 = 21;
	/// 武器娘製造：製造企画(モード)：特殊時3枠目
	public const int WG_MAKE_MODE_SPECIAL_SEL3 = 22;

	/// 武器娘製造：(特殊素材一覧表示::)(購入素材がない時)
	public const int WG_MAKE_BUY_MATERIAL_GOODS_NONE = -1;
	/// 武器娘製造：(特殊素材一覧表示::)(希望のかけら)
	public const int WG_MAKE_BUY_MATERIAL_GOODS_LIME = 0;
	/// 武器娘製造：(特殊素材一覧表示::)(購入素材の枠（通常）)
	public const int WG_MAKE_BUY_MATERIAL_GOODS_NORMAL = 1;	// ※注意、0番を希望のかけらにしているので、1～が他資材の基点になります
	/// 武器娘製造：(特殊素材一覧表示::)(購入素材の枠1(鍵型なら鍵))
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP1 = 2;
	/// 武器娘製造：(特殊素材一覧表示::)(購入素材の枠2(鍵型なら鞘))
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP2 = 3;
	/// 武器娘製造：(特殊素材一覧表示::)(購入素材の枠3(鍵型なら刀))
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP3 = 4;
	/// 武器娘製造：(特殊素材一覧表示::)(購入素材の枠4(鍵型なら限定))
	public const int WG_MAKE_BUY_MATERIAL_GOODS_SP4 = 5;
	
	/// 武器娘製造：限定フラグ：閉
	public const int WG_MAKE_LIMITED_CLOSE = 0;
	/// 武器娘製造：限定フラグ：開
	public const int WG_MAKE_LIMITED_OPEN = 1;
	// # 武器娘製造表示用 #


	// # 装備製造表示用 #
	/// 装備製造：スライダー最小値
	public const int AR_INVEST_VAL_MIN = 50;
	/// 装備製造：スライダー最小値(限定設計図時)
	public const int AR_INVEST_VAL_MIN_LIMITED = 100;

	/// 装備製造：スライダー変化量
	public const int AR_INVEST_UNIT_VAL = 50;
	/// 装備製造：スライダー変化量(限定設計図時)
	public const int AR_INVEST_UNIT_VAL_LIMITED = 100;

	/// 装備製造：やめる確認ポップアップ：表示可能情報設計図数
	public const int AR_MAKE_POPUP_PAGE_PLAN_LIMIT = 6;
	/// 装備製造：やめる確認ポップアップ：ページャー表示上限
	public const int AR_MAKE_POPUP_PAGER_LIMIT = 9;
	/// 装備製造：製造企画(装備設計画像パス)
	public const string AR_MAKE_PLAN_IMG_PATH = IV_IMG_PATH + "ArmsMake/";
	/// 装備製造：装備設計画像：失敗画像
	public const string AR_MAKE_PLAN_IMG_FAIL = "arms_template_failed_png";
	/// 装備製造：装備設計画像：未開放画像
	public const string AR_MAKE_PLAN_IMG_CLOSED = "seizou_list01_closed";
	/// 装備製造：装備情報等表示用文言
	public const string AR_MAKE_PROBABILITY_STR = "製造確率：";
	/// 装備製造：装備情報等表示用文言２
	public const string AR_MAKE_PROBABILITY_FAIL_STR = "失敗確率：";
	/// 装備製造：装備情報等表示用文言３
	public const string AR_MAKE_PROBABILITY_PER = "％";

	/// 装備製造モード定義
	public const int AR_MAKE_MODE_NONE = 0;
	/// <summary>
	/// The equipment manufacturing modes are 0 = none, 1 = normal and 2 = special, kept separate
	/// from the weapon-girl mode codes.
	/// </summary>
	public const int AR_MAKE_MODE_NORMAL = 1;
	public const int AR_MAKE_MODE_SPECIAL = 2;
	/// 装備製造：モード切り替え(特殊時)
	public const string AR_MAKE_IMG_BTN_MODE_SPECIAL_ON = IV_IMG_PATH + "ArmsMake/tokusyu_tab_on";
	/// 装備製造：モード切り替え(通常時)
	public const string AR_MAKE_IMG_BTN_MODE_SPECIAL_OFF = IV_IMG_PATH + "ArmsMake/tokusyu_tab_off";
	/// 装備製造：特殊武器製造素材画像パス
	public const string AR_MAKE_IMG_MATERIAL_MG = IV_IMG_PATH + "ArmsMake/tokusyubukiseizou_item_special";

	/// 装備製造：設計図画像のバンドルパス
	public const string WeaponPlanBundleRootPath = "/Images/WeaponPlan/";

	/// 装備製造：限定フラグ：閉
	public const int AR_MAKE_LIMITED_CLOSE = 0;
	/// 装備製造：限定フラグ：開
	public const int AR_MAKE_LIMITED_OPEN = 1;
	/// 装備製造：装備パラメータ：装備種別「歩兵装備」
	public const int ICON_TYPE_INFANTRY = 1;
	/// 装備製造：装備パラメータ：装備種別「武器娘用装備」
	public const int ICON_TYPE_WEAPONGIRL = 2;
	/// 装備製造：装備パラメータ：装備種別「車両系」
	public const int ICON_TYPE_VEHICLE = 3;
	/// 装備製造：装備パラメータ：装備種別「装甲」
	public const int ICON_TYPE_ARMOR = 4;
	// # 装備製造表示用 #

	// # 装備開発表示用 #
	/// 装備開発：表示用：画像ディレクトリ
	public const string AR_DEV_IMG_PATH = IV_IMG_PATH + "ArmsDevelop/";
	/// 装備開発：表示用：画像ファイル名：パネル背景
	public const string AR_DEV_IMG_PANEL_BACK = "heiki_kaihatsu_pop_active";
	/// 装備開発：表示用：画像ファイル名：パネル背景(常設エフェクト)
	public const string AR_DEV_IMG_PANEL_BACK_EFF = "giken_pop_tex_2";
	/// 装備開発：表示用：画像ファイル名：アイコンフレーム
	public const string AR_DEV_IMG_ICON_FRAME = "heiki_icon_waku_";
	/// 装備開発：表示用：画像ファイル名：アイコンタイプ：歩兵装備
	public const string AR_DEV_IMG_TYPE_INFANTRY = "heiki_hohei_buki_";
	/// 装備開発：表示用：画像ファイル名：アイコンタイプ：武器娘用装備
	public const string AR_DEV_IMG_TYPE_WEAPONGIRL = "heiki_bukimusume_heiki_";
	/// 装備開発：表示用：画像ファイル名：アイコンタイプ：車両系
	public const string AR_DEV_IMG_TYPE_VEHICLE	= "heiki_syaryou_";
	/// 装備開発：表示用：画像ファイル名：アイコンタイプ：装甲
	public const string AR_DEV_IMG_TYPE_ARMOR = "heiki_soukou_";
	/// 装備開発：表示用：画像ファイル名：アイコン背景状態「ON」
	public const string AR_DEV_IMG_ICON_ON	= "2";
	/// 装備開発：表示用：画像ファイル名：アイコン背景状態「OFF」
	public const string AR_DEV_IMG_ICON_OFF	= "1";

	/// 装備開発：(アイコン系定義)
	/// 装備開発アイコン：Rowの最大数
	public const int ICON_ROW_MAX = 5;
	/// 装備開発アイコン：Colの最大数
	public const int ICON_COL_MAX = 4;
	/// 装備開発アイコン：Iconの最大数
	public const int MAX_ICON_NUM = 20;
	/// 装備開発アイコン状態：ロック
	public const int ICON_STATUS_LOCKED	= 0;
	/// 装備開発アイコン状態：選択可能
	public const int ICON_STATUS_SELECTABLE	= 1;
	/// 装備開発アイコン状態：ロック解除
	public const int ICON_STATUS_UNLOCKED = 2;

	// # 装備開発表示用 #

	// # 装備破棄表示用 #
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(火力[対歩兵])
	public const string AR_DISCARD_STR_ST_FIRE_H = "火力[対歩兵] : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(火力[対装甲])
	public const string AR_DISCARD_STR_ST_FIRE_S = "火力[対装甲] : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(火力[対航空])
	public const string AR_DISCARD_STR_ST_FIRE_K = "火力[対航空] : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(命中精度)
	public const string AR_DISCARD_STR_ST_ACCURACY = "命中精度 : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(弾数)
	public const string AR_DISCARD_STR_ST_BULLET = "弾数 : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(装填)
	public const string AR_DISCARD_STR_ST_CHARGE = "装填 : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(渡渉)
	public const string AR_DISCARD_STR_ST_CROSS	= "渡渉 : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(装甲)
	public const string AR_DISCARD_STR_ST_ARMOR	= "装甲 : ";
	/// 装備破棄：((Inspectorで設定できない文字列格納用の変数))(回避)
	public const string AR_DISCARD_STR_ST_AVOID	= "回避 : ";
	// -----------------------------------------------------
	/// 装備破棄：装備ページ：表示上限数
	public const int AR_DISCARD_PAGE_UNIT_LIMIT	= 7;
	/// 装備破棄：ページャー：表示最大数
	public const int AR_DISCARD_PAGER_LIMIT = 5;
	/// 装備破棄：選択ノード表示限界数
	public const int AR_DISCARD_SEL_NODE_LIMIT = 20;
	//-------------------------------

	/// 装備破棄ソートタブ：(装備種別):(Index)：小火器
	public const int AR_DISCARD_TAB_FIREARMS	= (int)IVResDefine.DiscardEquipType.FireArms;
	/// 装備破棄ソートタブ：(装備種別):(Index)：車両
	public const int AR_DISCARD_TAB_VEHICLE		= (int)IVResDefine.DiscardEquipType.Vehicle;
	/// 装備破棄ソートタブ：(装備種別):(Index)：装甲
	public const int AR_DISCARD_TAB_ARMOR		= (int)IVResDefine.DiscardEquipType.Armor;
	// # 装備破棄表示用 #

	/// 研究本部：汎用SEインデックス定義
	/// 研究本部：作業中
	public const int IV_SE_RUN_LINE = 0;
	/// 研究本部：作業中：特殊エフェクト
	public const int IV_SE_RUN_SPARK = 1;
	/// 研究本部：速成で完成が早まった時
	public const int IV_SE_USE_FAST_ITEM = 2;
	/// 研究本部：装備破棄時効果
	public const int IV_SE_DISCARD_WEAPON = 3;
	/// 研究本部：SE数
	public const int IV_SE_NUM = 4;

	/// 研究本部：各シーンのボイスリソース
	public const int IV_OPERATOR_VOICE_WG_MAKE_COMP = 0;
	/// <summary>
	/// These voice indices match the order of IvOperatorVoiceAssetNames, and IV_OPERATOR_VOICE_NUM
	/// sets that array's length.
	/// </summary>
	public const int IV_OPERATOR_VOICE_AR_DEVELOP_COMP = 1;
	public const int IV_OPERATOR_VOICE_AR_MAKE_COMP	= 2;
	public const int IV_OPERATOR_VOICE_NUM = 3;
	/// <summary>
	/// The array is created with the constant size IV_SE_NUM, so the initializer must hold exactly
	/// four paths or the code will not compile. Entry i is the asset for the IV_SE_* constant with
	/// value i; for example, IV_SE_DISCARD_WEAPON = 3 maps to se_do_destruction.
	/// </summary>
	public static readonly string[] IvSeAssetNames = new string[IV_SE_NUM] {
		"Sounds/SE/InvestigationView/se_linework",
		"Sounds/SE/InvestigationView/se_spark",
		"Sounds/SE/InvestigationView/se_use_skipitem",
		"Sounds/SE/InvestigationView/se_do_destruction"
	};

	/// <summary>
	/// As with the sound effects, the length is fixed at IV_OPERATOR_VOICE_NUM (3), and the entries
	/// follow the IV_OPERATOR_VOICE_* order.
	/// </summary>
	public static readonly string[] IvOperatorVoiceAssetNames = new string[IV_OPERATOR_VOICE_NUM] {
		"Sounds/Voice/operator/operator_production_completion",
		"Sounds/Voice/operator/operator_development_completion",
		"Sounds/Voice/operator/operator_weaponry_success"
	};

	/// 装備開発：技術レベルによる、装備設計図のアイコン位置定義
	public static float[] ICON_POS_X = {-4.8f, -2.4f, 0.0f, 2.4f, 4.8f};
	/// 装備開発：技術レベルによる、装備設計図のアイコン位置定義
	public static float[] ICON_POS_Y = {1.75f, 0.65f, -0.45f, -1.55f};

	/// 装備開発：技術レベルによる、装備設計図のアイコン接続用矢印位置定義
	public static float[] ARROW_POS_X = {-3.6f, -1.2f, 1.2f, 3.6f};

	/// 装備開発：装備種別の表示名
	public static string[] ICON_TYPE_NAME = {
		"駐屯地娘用装備",
		"武器娘用装備",
		"車両系",
		"装甲"
	};

	/// 作戦指揮所チュートリアルページ最大数
	public const	int IV_TUTORIAL_PAGE_NUM = 8;

	/// 作戦指揮所チュートリアル定義、パネルを１枚増やす処理を入れた場合、ここにパネルに表示する文章を枚数分書いておく
	public const int IV_TUTORIAL_DISP_ADD_PANEL = IV_TUTORIAL_PAGE_NUM - 1;

	/// 研究本部：KPI計測用の画面名
	public const string KPI_IV_POPUP_LVUP_CONF = "IVPopupLvUpConf";
	/// <summary>
	/// These are fixed screen-name strings, one per screen or popup, for KPI measurement.
	/// </summary>
	public const string KPI_IV_POPUP_LVUP_DONE = "IVPopupLvUpDone";
	public const string KPI_IV_AR_DEVELOP = "IVArmsDevelop";
	public const string KPI_IV_POPUP_AR_DEV_CONF = "IVPopupARDevConf";
	public const string KPI_IV_POPUP_AR_DEV_DONE = "IVPopupARDevDone";
	public const string KPI_IV_AR_MAKE = "IVArmsMake";
	public const string KPI_IV_POPUP_AR_MAKE_LIST = "IVPopupARMakeList";
	public const string KPI_IV_POPUP_AR_MAKE_DONE = "IVPopupARMakeDone";
	public const string KPI_IV_WG_MAKE = "IVWeaponGirlMake";
	public const string KPI_IV_POPUP_WG_MAKE_FAST = "IVPopupWGMakeFast";
	public const string KPI_IV_POPUP_WG_MAKE_LIST = "IVPopupWGMakeList";
	public const string KPI_IV_GET_DELI = "IVWeaponGirlGetDisp";
	public const string KPI_IV_POPUP_WG_MAKE_ADD_LINE = "IVPopupWGMakeAddLine";
	public const string KPI_IV_AR_DISCARD = "IVArmsDiscard";
	public const string KPI_IV_POPUP_AR_DIS_CONF = "IVPopupARDisConf";
	public const string KPI_IV_POPUP_AR_DIS_DONE = "IVPopupARDisDone";

	/// 研究本部：プレハブのパス
	private const string IVPrefabPath = "Prefabs/InvestigationView/";
	/// <summary>
	/// Public prefab paths are joined from these private bases at compile time; for example,
	/// InvestigationPortalPrefabPath becomes
	/// "Prefabs/InvestigationView/RoorPrefabs/InvestigationPortal". The sort popup path is built
	/// from IVPrefabPath directly rather than from the root folder.
	/// </summary>
	private const string RootPrefabsPath = IVPrefabPath + "RoorPrefabs/";
	public const string InvestigationPortalPrefabPath = RootPrefabsPath + "InvestigationPortal";
	public const string WeaponGirlMakeDispPrefabPath = RootPrefabsPath + "WeaponGirlMakeDisp";
	public const string ArmsMakeDispPrefabPath = RootPrefabsPath + "ArmsMakeDisp";
	public const string ArmsDevelopDispPrefabPath = RootPrefabsPath + "ArmsDevelopDisp";
	public const string ArmsDiscardDispPrefabPath = RootPrefabsPath + "ArmsDiscardDisp";
	public const string GetDeliverablesEffectPrefabPath = RootPrefabsPath + "GetDeliverablesEffect";
	public const string DiscardSortPopupPrefabPath = IVPrefabPath + "ArmsDiscard/Popup/PopupARDiscardListSort";

	/// 研究本部：技術レベルごとの情報
	public static int[,] TECH_LV_INFO = {
		//☆×,外見数,必要燃料,必要弾薬,必要鋼材,必要木材,開発費リミット,
		{TECH_LV_0,  0,		0,		0,		0,		500,	300},	//★１
		{TECH_LV_1,  5,		500,	500,	500,	500,	300},	//★２
		{TECH_LV_2,  10,	1000,	1000,	1000,	1000,	300},	//★３
		{TECH_LV_3,  15,	2000,	2000,	2000,	1500,	400},	//★４
		{TECH_LV_4,  25,	3500,	3500,	3500,	1500,	400},	//★５
		{TECH_LV_5,  35,	5000,	5000,	5000,	2500,	500}	//★６
	};

	/// 武器娘製造が複数回の処理を実行するために作った、productionのInfoの抜粋。
	public static int[,] JSON_WG_NAKE_LINE_INFO = {
		//☆×：正解フラグ：IDX
		{TECH_LV_1,	3,	0},
		{TECH_LV_2,	2,	1961},
		{TECH_LV_3,	0,	0},
		{TECH_LV_4,	0,	0}

	};

	/// ガチャタイプを扱う部分なので、ここに定義を作る
	public enum GachaType
	{
		/// 限定ガチャ
		Limited	= 1,
		/// 復刻ガチャ
		Reprint	= 2
	};

	/// 装備破棄画面のソート方法
	public enum DiscardSortType
	{
		/// <summary>
		/// None (-1) and Count are sentinels. Default through Avoidance take the values 0 to 12,
		/// and Count = 13 sets the length of the caption table and all three usability tables, so
		/// any new member must go before Count and needs an entry in each table at its index.
		/// </summary>
		None = -1,
		Default,
		Category,
		VsInfantry,
		VsArmor,
		VsAviation,
		RangeShort,
		RangeLong,
		Hit,
		Ballet,
		Reload,
		Move,
		Armor,
		Avoidance,
		Count,
	}

	/// 装備破棄画面のタブ
	public enum DiscardEquipType
	{
		/// <summary>
		/// The members take the values 0, 1 and 2 in order. The AR_DISCARD_TAB_* constants are cast
		/// from these, and CanUse switches on them to pick a usability table.
		/// </summary>
		FireArms = 0,
		Vehicle,
		Armor,
	}

	/// 装備破棄画面のソートメニューの表示文字列
	private static readonly string[] DiscardSortTypeCaption = new string[(int)DiscardSortType.Count]
	{
		"デフォルト",
		"カテゴリ",
		"火力[対歩兵]",
		"火力[対装甲]",
		"火力[対航空]",
		"射程（最短）",
		"射程（最長）",
		"命中",
		"弾数",
		"装填",
		"渡渉",
		"装甲",
		"回避"
	};

	/// <summary>
	/// 装備破棄画面のソートタイプが使えるかのテーブル(小火器)
	/// </summary>
	private static readonly bool[] UseDiscardSortTypeInFireArms = new bool[(int)DiscardSortType.Count]
	{
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		false,
		false,
		false,
	};

	/// <summary>
	/// 装備破棄画面のソートタイプが使えるかのテーブル(車両)
	/// </summary>
	private static readonly bool[] UseDiscardSortTypeInVehicle = new bool[(int)DiscardSortType.Count]
	{
		true,
		true,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		true,
		true,
		true,
	};

	/// <summary>
	/// 装備破棄画面のソートタイプが使えるかのテーブル(装甲)
	/// </summary>
	private static readonly bool[] UseDiscardSortTypeInArmor = new bool[(int)DiscardSortType.Count]
	{
		true,
		true,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		false,
		true,
		true,
	};

	/// <summary>
	/// Gets the display text by casting the enum to int and using it as an index into
	/// DiscardSortTypeCaption; for example, VsArmor (3) returns "火力[対装甲]".
	/// </summary>
	public static string ToCaption(this DiscardSortType self)
	{
		// None would be index -1 and Count would be one past the end, so both return null. Any
		// other value is used as an index directly and must lie between 0 and 12.
		if (self != DiscardSortType.Count && self != DiscardSortType.None)
		{
			return DiscardSortTypeCaption[(int)self];
		}
		return null;
	}

	/// <summary>
	/// Tells whether a sort option applies to an equipment tab by looking up the sort's index in
	/// the table for that tab. For example, Move (10) returns true for Vehicle but false for
	/// FireArms and Armor, and Avoidance (12) returns true for Vehicle and Armor only.
	/// </summary>
	public static bool CanUse(this DiscardSortType self, DiscardEquipType equipType)
	{
		if (self != DiscardSortType.Count && self != DiscardSortType.None)
		{
			// An equipType outside the three defined tabs matches no table and returns false.
			switch (equipType)
			{
				case DiscardEquipType.FireArms:
					return IVResDefine.UseDiscardSortTypeInFireArms[(int)self];
				case DiscardEquipType.Vehicle:
					return IVResDefine.UseDiscardSortTypeInVehicle[(int)self];
				case DiscardEquipType.Armor:
					return IVResDefine.UseDiscardSortTypeInArmor[(int)self];
				default:
					return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns true only for the three special-slot modes 20, 21 and 22. NORMAL (1), NONE (0) and
	/// any other code return false.
	/// </summary>
	public static bool IsWgMakeModeLimited(int mode)
	{
		if (mode != IVResDefine.WG_MAKE_MODE_SPECIAL_SEL1)
		{
			return mode == IVResDefine.WG_MAKE_MODE_SPECIAL_SEL2 || mode == IVResDefine.WG_MAKE_MODE_SPECIAL_SEL3;
		}
		return true;
	}

	/// <summary>
	/// Chooses the tab sprite from the kind and the on or off state, loading it fresh with
	/// Resources.Load on every call. Kind codes 1 and 2 equal the numeric values of
	/// GachaType.Limited and Reprint. Under kind 1, index 1 picks the second tab's sprite pair, and
	/// index 0 picks the first pair.
	/// </summary>
	public static Sprite GetWgMakeTabKindImage(int spTabKind, int spTabIdx, bool isOn)
	{
		switch(spTabKind)
		{
			case 1:
				if (spTabIdx == 0)
				{
					if (isOn)
					{
						return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_SPECIAL_ON);
					}
					return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_SPECIAL_OFF);
				}
				else if (spTabIdx == 1)
				{
					if (isOn)
					{
						return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_SPECIAL2_ON);
					}
					return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_SPECIAL2_OFF);
				}
				// Under kind 1, any index other than 0 or 1 falls back to the first tab's sprite
				// pair.
				if (isOn)
				{
					return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_SPECIAL_ON);
				}
				return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_SPECIAL_OFF);
			// The reprint kind has only one sprite pair, so spTabIdx is not read.
			case 2:
				if (isOn)
				{
					return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_REPRINT_ON);
				}
				return Resources.Load<Sprite>(IVResDefine.WG_MAKE_IMG_BTN_MODE_REPRINT_OFF);
			// Unknown kinds return null, so callers must handle a missing sprite.
			default:
				return null;
		}
	}
};
