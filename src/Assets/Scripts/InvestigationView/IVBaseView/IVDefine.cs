/*
 * Defines the integer state codes of the investigation view's state machine. IVGM constants name
 * the main modes and IVGS constants their sub-states, with most sub-states numbered in the tens
 * block of their mode; for example, mode 4 has 40 to 51. It also holds prefab paths for the weapon
 * girl make panel and the point exchange popups, and an enum of the functions the view can be
 * opened on.
 */
using UnityEngine;

public partial class IVDefine : MonoBehaviour {

	/// <summary>
	/// The init mode and the init sub-state share the value 0.
	/// </summary>
	public const int IVGM_INIT = 0;
	public const int IVGS_INIT = 0;

	/// <summary>
	/// The popup buttons set ivstat to IVGS_PORTAL_INIT or IVGS_PORTAL_TUTORIAL_INIT from this
	/// block.
	/// </summary>
	public const int IVGM_PORTAL = 1;
	public const int IVGS_PORTAL_LOAD = 10;
	public const int IVGS_PORTAL_INIT = 11;
    public const int IVGS_PORTAL_TUTORIAL_INIT = 12;
    public const int IVGS_PORTAL_APPEAR_EFFECT = 13;
	public const int IVGS_PORTAL_DISP = 14;

    /// <summary>
    /// The technology level states sit in the portal's 10s block, after IVGS_PORTAL_DISP.
    /// </summary>
    public const int IVGS_TECHNOLOGY_LV_CONF = 15;
    public const int IVGS_TECHNOLOGY_LV_DONE_WAIT_SURVER = 16;
    public const int IVGS_TECHNOLOGY_LV_DONE = 17;

    public const int IVGM_WEAPONGIRL_MAKE = 2;
	public const int IVGS_WG_MAKE_INIT_BASE_INFO = 20;
	public const int IVGS_WG_MAKE_LOAD = 21;
    public const int IVGS_WG_MAKE_INIT = 22;
    /// <summary>
    /// 230 lies outside the 20 to 39 block used by the other weapon girl sub-states.
    /// </summary>
    public const int IVGS_WG_MAKE_RES_LOAD = 230;
    public const int IVGS_WG_MAKE_DISP = 23;
	public const int IVGS_WG_MAKE_DO = 24;
	public const int IVGS_WG_MAKE_FAST_CONF = 25;
	public const int IVGS_WG_MAKE_FAST_DO = 26;
	public const int IVGS_WG_ADD_LINE_CONF = 27;
	public const int IVGS_WG_ADD_LINE_BUY = 28;
	public const int IVGS_WG_ADD_LINE_DONE_WAIT = 29;
	public const int IVGS_WG_ADD_LINE_DONE = 30;
    public const int IVGS_WG_MAKE_LIST_LOAD = 31;
    public const int IVGS_WG_MAKE_LIST_INIT = 32;
    public const int IVGS_WG_MAKE_LIST = 33;
	public const int IVGS_WG_MAKE_COMP_WAIT_SERVER = 34;
	public const int IVGS_WG_ADD_MATERIAL_CONF = 35;
	public const int IVGS_WG_ADD_MATERIAL_BUY = 36;
	public const int IVGS_WG_ADD_MATERIAL_DONE_WAIT = 37;
	public const int IVGS_WG_ADD_MATERIAL_DONE = 38;
    public const int IVGS_WG_DISP_CHARA_DETAIL = 39;

    /// <summary>
    /// Arms make sub-states run from 40 to 51, reaching into the 50s block.
    /// </summary>
    public const int IVGM_ARMS_MAKE = 4;
	public const int IVGS_AR_MAKE_LOAD = 40;
	public const int IVGS_AR_MAKE_INIT = 41;
	public const int IVGS_AR_MAKE_DISP = 42;
	public const int IVGS_AR_MAKE_RUN_BEFORE_EFF = 43;
	public const int IVGS_AR_MAKE_RUNNING_LOAD = 44;
	public const int IVGS_AR_MAKE_RUNNING = 45;
	public const int IVGS_AR_MAKE_RUN_AFTER_EFF = 46;
	public const int IVGS_AR_MAKE_DONE = 47;
	public const int IVGS_AR_MAKE_DONE_EFF = 48;
	public const int IVGS_AR_MAKE_LIST_LOAD = 49;
	public const int IVGS_AR_MAKE_LIST_INIT = 50;
	public const int IVGS_AR_MAKE_LIST = 51;

	public const int IVGM_ARMS_DEVELOP = 6;
	public const int IVGS_AR_DEV_LOAD = 60;
    public const int IVGS_AR_DEV_RES_LOAD = 61;
    public const int IVGS_AR_DEV_INIT = 62;
	public const int IVGS_AR_DEV_DISP = 63;
	public const int IVGS_AR_DEV_START_CONF = 64;
	public const int IVGS_AR_DEV_COMP_COMF = 65;
	public const int IVGS_AR_DEV_COMP_DONE = 66;
	public const int IVGS_AR_DEV_COMP_DONE_WAIT = 67;

	public const int IVGM_ARMS_DISCARD = 7;
	public const int IVGS_AR_DIS_LOAD = 70;
	public const int IVGS_AR_DIS_LOAD_DONE = 71;
	public const int IVGS_AR_DIS_INIT = 72;
	public const int IVGS_AR_DIS_DISP = 73;
	public const int IVGS_AR_DIS_START_CONF = 74;
	public const int IVGS_AR_DIS_RESULT_WAIT_SURVER = 75;
	public const int IVGS_AR_DIS_RESULT = 76;

	/// <summary>
	/// Sub-states 80 to 85 step the obtained-character effect from load, through jingle and voice,
	/// to display.
	/// </summary>
	public const int IVGM_GET_DELIVERABLES_EFF = 8;
    public const int IVGS_GET_DELI_EFF_LOAD = 80;                   //      エフェクトロード
    public const int IVGS_GET_DELI_EFF_INIT = 81;                   //      エフェクト初期化
    public const int IVGS_GET_DELI_EFF_DISP_JINGLE = 82;            //      ジングル鳴らす(ボイス再生時に鳴らしたほうがいい)
    public const int IVGS_GET_DELI_EFF_DISP_VOICE = 83;             //      ボイス鳴らす
    public const int IVGS_GET_DELI_EFF_DISP_EFF = 84;               //      エフェクト表示
    public const int IVGS_GET_DELI_EFF_DISP = 85;                   //      エフェクト表示

	/// <summary>
	/// Mode 10 has no sub-states listed alongside it.
	/// </summary>
	public const int IVGM_CHANGE_SCENE_HOME = 10;
	
	public const string WGMakePanelPrefabPath  = "Prefabs/InvestigationView/WeaponGirlMakeDisp/wgMakePanel";

    public const string ItemExchangePrefabPath = "Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/IVItemExModal";                   // ポイント交換モーダル
    public const string ExchangeConfPrefabPath = "Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/IVExchangeConfPopup";
    public const string GetPointStagingPrefabPath = "Prefabs/InvestigationView/WeaponGirlMakeDisp/PointExchange/InVPointUpEff";

    //画面遷移
    public enum InvestigationStartFunction : int { 
        /// <summary>
        /// Members take implicit int values from none = 0 up to TechonologyLVUP = 7, so inserting
        /// one shifts every later value.
        /// </summary>
        none,
        EquipDevelop,
        EquipMake,
        SPEquipMake,
        WeaponGirlMake,
        SpecialGirlMake,
        EquipDestroy,
        TechonologyLVUP,
    };
}
