/*
 * Runs the home screen as a set of per-frame state machines. Update first calls UpdatePrepareScene
 * until it reports ready. That chain checks purchase receipts, fetches and parses the home data
 * into timers, bonus data and flags, loads the leader, banner, furniture and tutorial assets, and
 * closes the loading screen. After that, hmmode picks a flow handler that switches on hmstep and
 * reacts to the button code that popups write into hmstat. Meanwhile isLockScreen and the single
 * popupObj keep the main display from taking input underneath them. Startup popups are chained
 * through CheckHomeStartupSteps, and a suspended combat is either resumed or closed on the server
 * before the home data is fetched again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Common.Extension;

/// <summary>
/// Uses appData, sceneLoader, netManager, soundManager, bundleManager, loadPanel, mainFunction and
/// inputManager without declaring them, so they come from its base class chain. base.Awake runs
/// before any lookup in Awake.
/// </summary>
public class HomeView : BaseView
{

    /// <summary>
    /// Value 0 of hmstat, meaning no popup button press is pending. Each step change in the flow
    /// handlers writes it back, so a code acted on by one step is not read again by the step that
    /// follows.
    /// </summary>
    public const int HOME_VIEW_STAT_NONE = 0;  //【拡張】 非アクティブ
    /// <summary>
    /// Animator bool set by BlinkUpdate when the side-menu button is used. SidePanelAnimFadeFinish
    /// clears it when the slide-in ends, so the next open can set it again.
    /// </summary>
    private const string AnimatorParamNameSideMenuIn = "InFlag";
    /// <summary>
    /// Animator bool set by the side panel's Close action and by MoveToRewardState. When the
    /// slide-out ends, SidePanelAnimFadeFinish hides the overlay, shows the side-menu button again
    /// and unlocks the main display.
    /// </summary>
    private const string AnimatorParamNameSideMenuOut = "OutFlag";

    /// <summary>
    /// Codes that popups write into the public hmstat field. A code only means something to the
    /// step that reads it. In the reward-list step 2 claims all rewards, while in the submenu step
    /// 2 is the option button. In the event-main step 17 leads to the special equipment branch. A
    /// value that a step does not test stays in hmstat until some later step resets it.
    /// </summary>
    public const int HOME_POPUP_BTN_NONE = 0;  //【拡張】 非アクティブ
    public const int HOME_POPUP_BTN_GET_REWARD = 1;
    public const int HOME_POPUP_BTN_GET_ALLREWARDS = 2;  //【拡張】
    public const int HOME_POPUP_BTN_OPTION = 2;
    public const int HOME_POPUP_BTN_RECORD = 3;
    public const int HOME_POPUP_DICTIONARY = 4;
    public const int HOME_POPUP_BTN_REARRANGE_ROOM = 5;
    public const int HOME_POPUP_BTN_CLOSE = 6;
    public const int HOME_POPUP_BTN_HELP = 7;
    public const int HOME_POPUP_BTN_NOTICE = 8;
    public const int HOME_POPUP_BTN_MISSION = 17;
    public const int HOME_POPUP_BTN_EVENT_DETAIL = 9;
    public const int HOME_POPUP_BTN_EVENT_AREASELECT = 10;
    public const int HOME_POPUP_BTN_EVENT_ORDERLIST = 11;
    public const int HOME_POPUP_BTN_EVENT_CHARA_RECOVER = 12;
    public const int HOME_POPUP_BTN_EVENT_CHARA_RECOVER_DO = 13;
    public const int HOME_POPUP_BTN_EVENT_SERIALCODE_LIST = 14;
    public const int HOME_POPUP_BTN_EVENT_PVP = 15;
    public const int HOME_POPUP_BTN_LIMITED_PRODUCTION = 16;
    public const int HomePopupBtnSPEquipMake = 17;
    public const int HomePopupBtnRaid = 18;
    public const int HomePopupBtnElection = 19;

    //ホームのモード
    private const int HM_MODE_NONE = 0;
    /// <summary>
    /// hmmode picks which handler Update calls each frame, and each handler then switches on
    /// hmstep. NONE is turned into MAIN with the popup-exit step on the first frame after
    /// preparation.
    /// </summary>
    private const int HM_MODE_MAIN = 1;
    private const int HM_MODE_REWARD = 2;
    private const int HM_MODE_SUBMENU = 3;
    private const int HM_MODE_MISSION_BINGO = 4;
    private const int HM_MODE_DISPATCH_RELOAD = 4;
    private const int HM_MODE_REPAIR_RELOAD = 5;
    private const int HM_MODE_EVENT = 7;
    private const int HM_MODE_LIFECYCLE = 8;
    private const int HM_MODE_NEWS = 9;

    //ホームのステップ
    private const int HM_STEP_NONE = 0;
    /// <summary>
    /// hmstep values are grouped by tens per flow: 10s main display, 20s reward list, 30s side
    /// submenu, 40s tutorial end and bingo, 70s event popups, 80s life-cycle link, 90s news list.
    /// Only the steps tested by the current mode's handler have any effect.
    /// </summary>
    private const int HM_STEP_HOME_POPUP_EXIT = 10;
    private const int HM_STEP_HOME_DISP = 11;
    private const int HM_STEP_HOME_POPUP_CHARA_RECOVER_SHOW = 12;
    private const int HM_STEP_HOME_TO_CHARA_RECOVER = 13;
    private const int HM_STEP_HOME_POPUP_REWARD_SHOW = 20;
    private const int HM_STEP_HOME_POPUP_REWARD_SHOWING = 21;
    private const int HM_STEP_HOME_POPUP_REWARD_CONF_SHOW = 22;
    private const int HM_STEP_HOME_POPUP_MENU_SHOW = 30;
    private const int HM_STEP_HOME_POPUP_MENU_SHOWING = 31;
    private const int HM_STEP_HOME_POPUP_MENU_OPTION_SHOW = 32;
    private const int HM_STEP_HOME_POPUP_MENU_RECORD_SHOW = 33;
    private const int HM_STEP_HOME_POPUP_MENU_SERIALCODE_SHOW = 34;
    private const int HM_STEP_HOME_POPUP_MENU_HELP_SHOW = 35;
    private const int HM_STEP_HOME_POPUP_MENU_NOTICE_SHOW = 36;
    private const int HM_STEP_HOME_POPUP_MENU_LIFECYCLE_SHOW = 37;
    private const int HM_STEP_HOME_POPUP_TUTORIAL_FINISH_REWARD = 40;
    private const int HM_STEP_HOME_POPUP_MISSION_BINGO_SHOW = 41;
    private const int HM_STEP_HOME_POPUP_MISSION_BINGO_SHOWING = 42;
    private const int HM_POPUP_EVENT_MAIN_SHOW = 70;
    private const int HM_POPUP_EVENT_MAIN_SHOWING = 71;
    private const int HM_POPUP_EVENT_DETAIL_SHOW = 72;
    private const int HM_POPUP_EVENT_CHARA_RECOVER_SHOW = 73;
    private const int HM_POPUP_EVENT_CHARA_RECOVER_DONE = 74;
    private const int HM_POPUP_EVENT_MAIN_EXIT = 75;
    private const int HM_POPUP_EVENT_SERIALCODE_SHOW = 76;
    private const int HM_POPUP_LIFECYCLE_BEGIN = 80;
    private const int HM_POPUP_LIFECYCLE_SHOW = 81;
    private const int HM_POPUP_LIFECYCLE_LAST = 82;
    private const int HM_POPUP_NEWS_LIST_BEGIN = 90;
    private const int HM_POPUP_NEWS_LIST_SHOW = 91;
    private const int HM_POPUP_NEWS_LIST_EXIT = 92;

    /// <summary>
    /// Text index of the final tutorial at which a click ends the tutorial instead of showing the
    /// next line.
    /// </summary>
    private const int TUTORIAL_FINISH_LAST_INDEX = 10;
    /// <summary>
    /// Player level needed for the PvP button. Below it the button is disabled and, outside the
    /// tutorial, its balloon animation is played.
    /// </summary>
    private const int GIMMICK_OPEN_LV = 10;
    /// <summary>
    /// Highest player level, inclusive, at which the life-cycle button is shown and its popup can
    /// be opened. At level 16 the button is hidden and BlinkUpdate refuses to open the flow.
    /// </summary>
    private const int LIFECYCLE_DISP_MAX_LV = 15;
    /// <summary>
    /// Dispatch result code that selects the _reg leader voice; any other result code selects _del,
    /// both at startup and in UpdateDispatchReload.
    /// </summary>
    private const int DISPATCH_RESULT_COMP = 2;
    /// <summary>
    /// Probability and base count passed together to MathUtil.GetProbabilityBool when the
    /// homecoming voice of a married leader is chosen.
    /// </summary>
    private const float MARRIAGE_BACK_VOICE_PROB = 70f;
    private const int MARRIAGE_BACK_VOICE_BASE_COUNT = 10000;
    /// <summary>
    /// Platform codes compared with WWWDef.GetPlatformCode after the final tutorial. On these two
    /// platforms a tutorial-finish request is posted and awaited before the mission bingo popup
    /// opens.
    /// </summary>
    private const int PFCODE_GREE = 4;
    private const int PFCODE_DMM = 7;

    /// <summary>
    /// Seconds of idle time accumulated on the main display before the idle voice plays; the
    /// counter resets after each play. With 180 and frames of about 0.0167 s, the voice plays
    /// roughly every 10,800 frames. This happens only while the saved setting allows it and neither
    /// the tutorial nor startup news is active.
    /// </summary>
    [SerializeField]
    private float soliloquyTime = 180.0f;
    /// <summary>
    /// When set, the HomeInfo request is never posted and the home data is read from a JSON text
    /// asset in Resources. This applies both at first load and after a suspended combat is closed.
    /// </summary>
    [SerializeField]
    private bool noConnectingMode = false;
    /// <summary>
    /// Parent for the PvP cost lights built by SetPvPCost. Each light sits 20 units to the right of
    /// the previous one.
    /// </summary>
    [SerializeField]
    private Transform transBCCosts;
    /// <summary>
    /// Parent for the raid cost lights built by SetRaidCost, laid out the same way as the PvP
    /// lights.
    /// </summary>
    [SerializeField]
    private Transform transRCTrans;
    [SerializeField]
    private Text coolTimeMsg;
    [SerializeField]
    private Image pvpIcon;

    /// <summary>
    /// Created only by SetTutorialPanel when tutorialFlag is true. Update drives its text every
    /// frame until the tutorial ends.
    /// </summary>
    private TutorialHome homeTutorial = null;
    private bool tutorialFlag = false;
    /// <summary>
    /// Set once the final tutorial's last line is clicked. CheckHomeStartupSteps then switches to
    /// the mission bingo flow after all startup popups have been shown.
    /// </summary>
    private bool isTutorialEnd = false;

    /// <summary>
    /// Public and hidden from the inspector. It is read only when the bingo popup closes; false
    /// there removes and destroys the bingo button for the rest of this scene.
    /// </summary>
    [HideInInspector]
    public bool isNextBingo = false;

    /// <summary>
    /// False until UpdatePrepareScene returns true; while false, Update does nothing else.
    /// </summary>
    private bool isPrepared = false;
    private string operatorStandImagePath = string.Empty;
    private Sprite operatorStandImage = null;

    /// <summary>
    /// Clips taken from the leader's voice bundle in LoadLeaderUnitImage: the idle line, the touch
    /// line, and the line played once the startup popups are done.
    /// </summary>
    private AudioClip voiceSoliloquy = null;
    private AudioClip voiceTouch = null;
    private AudioClip voiceHomeComing = null;

    private SpriteRenderer characterImage = null;
    private ClickableObj charaTouchArea = null;
    private CharacterBoudcontroll charaBounder = null;
    /// <summary>
    /// Idle seconds accumulated while the main display is shown, compared with soliloquyTime.
    /// </summary>
    private float soliloquyCount = 0.0f;

    /// <summary>
    /// Voice of the leader of the first queued dispatch result. It is loaded at startup and
    /// reloaded by UpdateDispatchReload for each later result.
    /// </summary>
    private AudioClip dispatchedLeaderVoice = null;
    private AudioClip repairedLeaderVoice = null;

    /// <summary>
    /// Current flow selected in Update; see the HM_MODE constants.
    /// </summary>
    private int hmmode = 0;		//【拡張】
    /// <summary>
    /// Position inside the current flow. It is set together with hmstat whenever a flow changes
    /// step.
    /// </summary>
    private int hmstep = 0;		//【拡張】 待機中などはここ
    /// <summary>
    /// Button code pushed by the current popup. The handlers poll it each frame and set it back to
    /// HOME_VIEW_STAT_NONE after acting on it.
    /// </summary>
    public int hmstat = 0;      //【拡張】 大きなボタンや小さなボタンで押したイベント

    /// <summary>
    /// Which info panel BlinkUpdate asked the animator to show. FinishShowUpInfoPanelShift and
    /// FinishHideInfoPanel use it to know which panel their animation event belongs to.
    /// </summary>
    private HMDefine.InfoType reqInfoType = HMDefine.InfoType.None;
    /// <summary>
    /// Timers built from the home data by the Set*Info methods. UpdateInfomationTime ticks them
    /// every frame while the main display runs.
    /// </summary>
    private List<InvestigationLineTimer> investInfoList = new List<InvestigationLineTimer>();
    private List<RepairLineTimer> repairInfoList = new List<RepairLineTimer>();
    private List<DispatchTimer> dispatchInfoList = new List<DispatchTimer>();
    private List<OrderInfoRate> orderInfoList = new List<OrderInfoRate>();

    //【拡張】
    public GameObject popupRewardListPrefab;		//【拡張】 報酬リストのポップアップ
    public GameObject popupRewardConfPrefab;		//【拡張】 報酬受取確認のポップアップ
    public GameObject popupRecordPrefab;			//【拡張】 記録のポップアップ
    public GameObject popupHelpPrefab;			//【拡張】 ヘルプのポップアップ
    public GameObject popupNoticePrefab;			//【拡張】 お知らせのポップアップ
    public GameObject popupMissionBingoPrefab;	//【拡張】 出撃ビンゴのポップアップ
    public GameObject popupNewsPrefab;            //【拡張】 ニュースのポップアップ
    public GameObject popupEventBannerPrefab;     //【拡張】 イベントバナーのポップアップ
    public GameObject popupEventMainPrefab;       //【拡張】 イベントメインのポップアップ
    public GameObject popupEventDetailPrefab;		//【拡張】 イベント詳細のポップアップ

    public GameObject popupEventCharaRecoverConfPrefab;//【拡張】 艦娘の疲労度を回復させる確認のポップアップ
    public GameObject popupEventCharaRecoverDonePrefab;//【拡張】 艦娘の疲労度を回復させる確認のポップアップ
    public GameObject popupEventSerialCodeListPrefab;                       //【拡張】 シリアルコードのリスト取得
    public GameObject popupLifeCyclePrefab;                                 //【拡張】 ライフサイクルリンク

    /// <summary>
    /// Unclaimed reward count from the home data. It is shown on the reward button and checked
    /// again when the final tutorial ends.
    /// </summary>
    private int rewardCount = 0;
    /// <summary>
    /// Reward chosen in the list popup. It is kept so it can be handed to the confirm popup after
    /// the list popup has been destroyed.
    /// </summary>
    private HMRewardData selRewardData = null;

    /// <summary>
    /// True when unread news came with the home data outside the tutorial. It blocks character
    /// touch and the idle voice, and it puts the news popup last in the startup chain until
    /// ClosedNewsPopup clears it.
    /// </summary>
    private bool newsFlag = false;
    /// <summary>
    /// News rows and event entries from the home data. eventInfoList is indexed by the banner
    /// panel's selectedBanner in several places, so that index must be valid whenever a banner is
    /// used.
    /// </summary>
    private List<HMPopupScrollNews.NewsRowData> newsInfoList = new List<HMPopupScrollNews.NewsRowData>();
    private List<EventInfo> eventInfoList = new List<EventInfo>();

    /// <summary>
    /// While true, Update only drives eventPanel's ADV text and returns. SwitchAdvToEventMain
    /// clears it when the scenario ends.
    /// </summary>
    private bool eventUpdateFlag = false;
    private EventBase eventPanel = null;

    /// <summary>
    /// Buttons removed from menuButtons in Start so they are never polled. They stay in the
    /// hierarchy.
    /// </summary>
    [SerializeField]
    private List<UGUIMenuButton> RemoveBtn;

    //サブパネルの制御
    private bool isLockScreen = true;

    //UI表示
    private Transform uiRoot = null;
    /// <summary>
    /// Every UGUIMenuButton under the base panel, inactive ones included, in hierarchy order.
    /// DoHomeMainDisp polls them in that order, and the first one that starts blinking wins for
    /// that frame. Awake, Start and RemoveMenuBtn drop entries that must not be polled.
    /// </summary>
    private List<UGUIMenuButton> menuButtons = null;

    private HomeManeuversButton btnManeuver = null;

    private UGUIBlinkButton btnSally = null;
    private UGUIMenuButton btnForm = null;
    private UGUIMenuButton btnRepair = null;
    private UGUIMenuButton btnInvestigation = null;
    private UGUIMenuButton btnShop = null;
    private UGUIMenuButton btnOrder = null;
    private HomeButtonWithHexAnimation btnReward = null;
    private UGUIMenuButton btnMissionBingo = null;
    private UGUIBlinkButton btnPvP = null;
    private UGUIBlinkButton btnRaid = null;
    private UGUIMenuButton btnNewsList = null;
    private UGUIMenuButton btnCharaStandDebug;
    private HMEventBannerPanel pnlEventBanner = null;
    private UGUIMenuButton btnLifeCycle = null;
    private UGUIMenuButton btnLobiCommunity = null;

    private UGUIMenuButton btnSideMenu = null;

    private TimeInfomationPanel infoPanelOrder = null;
    private TimeInfomationPanel infoPanelInvestigation = null;
    private TimeInfomationPanel infoPanelRepair = null;
    private TimeInfomationPanel infoPanelDispatch = null;

    private Animator viewAnimator = null;
    private HomeSubMenusPanel subMenusPopup = null;
    private Image imgOverlay = null;
    /// <summary>
    /// Set from the leader's marriage flag in the home data; CheckMariageEff does nothing while it
    /// is false.
    /// </summary>
    private bool isMariageUnit = false;
    private GameObject goMariageEff = null;
    /// <summary>
    /// The one popup the flow handlers work with. CreatePopup overwrites the reference, so steps
    /// that swap popups call DeletePopup first. While it is non-null, Update skips the reload modes
    /// and the main display.
    /// </summary>
    private GameObject popupObj = null;

    //家具読み込み回りのメンバ
    private HomeFurnituresSetting furnituresSetting = null;

    //ダイスパッチ帰還回りのメンバ変数
    private DispatchResultPopup dispatchResPopup = null;
    /// <summary>
    /// Queue of dispatch results, shown one popup at a time from index 0. It is filled from the
    /// home data only when empty, so results still queued survive a second home-data parse after a
    /// combat close.
    /// </summary>
    private List<DispatchResult> dispatchResultList = new List<DispatchResult>();

    //前戦闘状態からの再開時のメンバ変数
    private GeneralConfirmPopup combatResumePopup = null;

    //短期/長期ログインボーナス
    private GeneralInfoPopup genInfoPopup = null;
    /// <summary>
    /// Login bonus popups and their data. A non-null info field means that popup is still to be
    /// shown. Each Closed* callback destroys the popup, nulls its info and asks
    /// CheckHomeStartupSteps for the next one.
    /// </summary>
    private LoginBonusPopup loginBonusPopup = null;
    private LoginBonusInfo loginBonusInfo = null;
    /// <summary>
    /// Shared by the total, beginner and extra bonus popups, which all use the same prefab. Only
    /// one exists at a time because the startup chain opens one popup per step.
    /// </summary>
    private TotalLoginBonusPopup totalLoginBonusPopup = null;
    private TotalLoginBonusInfo totalLoginBonusInfo = null;
    private TotalLoginBonusInfo beginneLBInfo = null;
    private TotalLoginBonusInfo ExtraLBInfo = null;
    private StampCardLBPopup stampCardLBPopup = null;
    private LoginStampCardInfo stampCardLBInfo = null;

    //お知らせ回りのメンバ
    private HMPopupScrollNews newsPopup = null;

    //adv再生
    private bool homeAdvPlayFlag = false;
    /// <summary>
    /// ADV scenario name from the home data. It is played once preparation finishes, when the ADV
    /// flag is set and no tutorial runs.
    /// </summary>
    private string homeAdvPlayScenario = string.Empty;

    //演出のタイミングを合わせるためにフラグ
    private UGUIMenuButton blinkBtn = null;
    /// <summary>
    /// Sprite renderer found by name in Awake. It receives a screen capture before some scene
    /// changes and is kept across the scene load.
    /// </summary>
    private SpriteRenderer captureTex = null;
    /// <summary>
    /// Direction of the last UI show/hide animation: true hides the top UI for the character view,
    /// false brings it back.
    /// </summary>
    private bool isHideAnim = false;
    /// <summary>
    /// Completion flags for the three animations started by StartUIShowHideAnimation. The step
    /// HM_STEP_HOME_TO_CHARA_RECOVER waits until all three are true.
    /// </summary>
    private bool isFinishedPlayerInfoPanelAnim = false;
    private bool isFinishedMaterialPanelAnim = false;
    private bool isFinishedAllUIAnim = false;

    /// <summary>
    /// Sub-steps of the dispatch voice reload and the repair reload, advanced by
    /// UpdateDispatchReload and UpdateRepairReload.
    /// </summary>
    private HMDefine.DisPatchReloadStep dispatchReloadStep = HMDefine.DisPatchReloadStep.None;
    private HMDefine.RepairReloadStep repairReloadStep = HMDefine.RepairReloadStep.None;

    /// <summary>
    /// Preparation starts with a receipt check. Both receipt callbacks move on to the home-data
    /// request whatever the result.
    /// </summary>
    private PrepareSceneStep prepareStep = PrepareSceneStep.RequestCheckQooAppReceiptData;
    /// <summary>
    /// Asset bundle paths in a fixed order that the loading steps read back by position. Index 0 is
    /// the leader stand image, 1 the leader voice bundle, and 2 the voice bundle of the first
    /// dispatch result's leader when one is queued. The reload methods clear the list and refill it
    /// in their own order.
    /// </summary>
    private List<string> loadAssetPathList = new List<string>();

    /// <summary>
    /// Read-only view of tutorialFlag for other components.
    /// </summary>
    public bool TutorialFlag
    {
        get
        {
            return this.tutorialFlag;
        }
    }

    /// <summary>
    /// Preparation states driven by UpdatePrepareScene once per frame. The usual path runs receipt
    /// check, home-data request and wait, optional event banner preload, leader bundles, furniture
    /// preload, operator image during a tutorial, loader close, then FinishPrepare. The Wait*
    /// states idle until a callback or a combat-close response moves them on. WaitOtherEvent is
    /// left only through the resume popup's callback.
    /// </summary>
    private enum PrepareSceneStep
    {
        ReqestHomeData = 0,
        WaitHomeDataResponse,

        LoadLeaderUnitImage,
        LoadEventBannerImage,
        LoadEventNewsImage,

        LoadFunitureImages,
        LoadOperatorImage,
        Prepared,

        FinishPrepare,

        WaitOtherEvent,

        WaitCombatCloseResponse,

        ReqestCheckReceiptData,
        WaitCheckReceiptDataResponse,
        RequestCheckQooAppReceiptData,
        WaitCheckQooAppReceiptDataResponse,
    }

    #region root

    /// <summary>
    /// Resolves every child by hierarchy name, so a renamed object throws here. It collects
    /// menuButtons first, then strips the debug button and the community button from it. The debug
    /// button is destroyed; the community button is deactivated and its reference nulled, so every
    /// later branch that checks it for null is skipped.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.characterImage = base.transform.FindChild ("imgCharacter").GetComponent<SpriteRenderer> ();
        this.charaTouchArea = this.characterImage.GetComponent<ClickableObj>();
        this.charaBounder = this.characterImage.GetComponent<CharacterBoudcontroll>();
        // Popups, the tutorial box, dispatch and bonus popups are all parented under this panel.
        this.uiRoot = base.transform.FindChild("Canvas").FindChild("basePanel");
        this.menuButtons = new List<UGUIMenuButton>(this.uiRoot.GetComponentsInChildren<UGUIMenuButton>(true));

        Transform menuRoot = this.uiRoot.FindChild("MainMenus");
        this.btnManeuver = menuRoot.FindChild("btnManeuvers").GetComponent<HomeManeuversButton>();
        this.btnSally = menuRoot.FindChild("btnSally").GetComponent<UGUIBlinkButton>();
        this.btnForm = menuRoot.FindChild("btnForm").GetComponent<UGUIMenuButton>();
        this.btnRepair = menuRoot.FindChild("btnRepair").GetComponent<UGUIMenuButton>();
        this.btnInvestigation = menuRoot.FindChild("btnInvestigation").GetComponent<UGUIMenuButton>();
        this.btnShop = menuRoot.FindChild("btnShop").GetComponent<UGUIMenuButton>();
        this.btnOrder = menuRoot.FindChild("btnOrder").GetComponent<UGUIMenuButton>();
        this.btnReward = menuRoot.FindChild("btnReward").GetComponent<HomeButtonWithHexAnimation>();
        this.btnPvP = menuRoot.FindChild("btnPvP").GetComponent<UGUIBlinkButton>();
        this.btnRaid = menuRoot.FindChild("btnRaid").GetComponent<UGUIBlinkButton>();

        this.btnMissionBingo = this.uiRoot.FindChild("btnMissionBingo").GetComponent<UGUIMenuButton>();
        this.btnSideMenu = this.uiRoot.FindChild("btnSideMenu").GetComponent<UGUIMenuButton>();

        //【拡張】
        this.pnlEventBanner = this.uiRoot.FindChild("pnlEventBanner").GetComponent<HMEventBannerPanel>();
        // Hidden until the home data shows at least one event.
        this.pnlEventBanner.IsVisible = false;
        //【拡張】ライフサイクルリンク
        this.btnLifeCycle = this.uiRoot.FindChild("btnLifeCycle").GetComponent<UGUIMenuButton>();

        //【拡張】LoBi挿入
        this.btnLobiCommunity = this.uiRoot.FindChild("btnLobiCommunity").GetComponent<UGUIMenuButton>();
        //【拡張】ニュースリス表示ボタン
        this.btnNewsList = this.uiRoot.FindChild("btnNewsList").GetComponent<UGUIMenuButton>();

        //サイドメニューのパネル
        this.subMenusPopup = this.uiRoot.FindChild("SideMenusPanel").GetComponent<HomeSubMenusPanel>();
        // The side menu panel starts inactive and is opened by HomeSubMenusPanel.Show from
        // BlinkUpdate.
        this.subMenusPopup.gameObject.SetActive(false);
        this.imgOverlay = this.uiRoot.FindChild("imgOverlay").GetComponent<Image>();
        //本体中央の背景パネル
        this.viewAnimator = this.GetComponent<Animator>();
        //家具まわり
        this.furnituresSetting = HomeFurnituresSetting.Instance;

        //情報パネル
        this.infoPanelOrder = this.uiRoot.FindChild("TimeInfoPanel/OrderInfoPanel/timeInfoPanel").GetComponent<TimeInfomationPanel>();
        // All four info panels report taps through ActFromInfoPanel, which acts only on the
        // investigation and order types.
        this.infoPanelOrder.CallBack = ActFromInfoPanel;
        this.infoPanelInvestigation = this.uiRoot.FindChild("TimeInfoPanel").FindChild("InvestigationInfoPanel").FindChild("timeInfoPanel").GetComponent<TimeInfomationPanel>();
        this.infoPanelInvestigation.CallBack = ActFromInfoPanel;
        this.infoPanelRepair = this.uiRoot.FindChild("TimeInfoPanel").FindChild("RepairLineInfoPanel").FindChild("timeInfoPanel").GetComponent<TimeInfomationPanel>();
        this.infoPanelRepair.CallBack = ActFromInfoPanel;
        this.infoPanelDispatch = this.uiRoot.FindChild("TimeInfoPanel").FindChild("DispachInfoPanel").FindChild("timeInfoPanel").GetComponent<TimeInfomationPanel>();
        this.infoPanelDispatch.CallBack = ActFromInfoPanel;

        //遷移用キャプチャ
        this.captureTex = GameObject.Find("CaptureTex").GetComponent<SpriteRenderer>();

        //デバッグ用ボタン、削除
        this.btnCharaStandDebug = menuRoot.FindChild("btnCharaStandDebug").GetComponent<UGUIMenuButton>();
        // Removed from the list before being destroyed, so the per-frame poll never touches a
        // destroyed button.
        this.menuButtons.Remove(this.btnCharaStandDebug);
        GameObject.Destroy(this.btnCharaStandDebug.gameObject);
        this.btnCharaStandDebug = null;
        //【拡張】LoBi挿入
        this.menuButtons.Remove(this.btnLobiCommunity);
        this.btnLobiCommunity.gameObject.SetActive(false);
        this.btnLobiCommunity = null;

    }


    // Use this for initialization
    private void Start()
    {
        // Resets the home state machine to its idle values each time the view starts. It then
        // removes the inspector-listed buttons from the poll list; RemoveMenuBtn removes only the
        // first matching entry of each.
        this.isLockScreen = true;

        this.hmmode = HM_MODE_NONE;
        this.hmstep = HM_STEP_NONE;
        this.hmstat = HOME_VIEW_STAT_NONE;

        this.isPrepared = false;
        this.soliloquyCount = 0.0f;

        this.isFinishedPlayerInfoPanelAnim = false;
        this.isFinishedMaterialPanelAnim = false;
        this.isFinishedAllUIAnim = false;

        //【拡張】ライフサイクルリンク削除
        for (int i = 0; i < this.RemoveBtn.Count; i++)
        {
            this.RemoveMenuBtn(this.RemoveBtn[i]);
        }
    }

    /// <summary>
    /// When the next scene is RearrangeRoomView, the shared furniture object is kept alive. That
    /// lets the next home load skip the furniture preload when it returns from that scene. For any
    /// other next scene the object is destroyed. The operator and character textures are unloaded
    /// here.
    /// </summary>
    private void OnDestroy()
    {
        if (this.sceneLoader != null && this.sceneLoader.NextSceneName != "RearrangeRoomView")
        {
            if (this.furnituresSetting != null)
            {
                GameObject.Destroy(this.furnituresSetting.gameObject);
                this.furnituresSetting = null;
            }
        }
        if (this.operatorStandImage != null)
            Resources.UnloadAsset(this.operatorStandImage.texture);
        if (this.characterImage != null)
            Resources.UnloadAsset(this.characterImage.sprite.texture);
    }

    // Update is called once per frame
    private void Update()
    {
        // Runs only preparation until it finishes. After that it runs, in this order, tutorial
        // text, event ADV text, the flow handlers, the reload modes and finally the main display.
        // Several early returns keep later parts from running in the same frame.
        if (!this.isPrepared)
        {
            this.isPrepared = this.UpdatePrepareScene();
            return;
        }

        if (this.tutorialFlag)
        {
            // Final tutorial: each click advances a line until index TUTORIAL_FINISH_LAST_INDEX.
            // The click at that index closes the tutorial, saves, and re-enables the menus.
            if (this.appData.homeTutorialType == TutorialDef.HomeStartTutorial.Finish)
            {
                if (this.homeTutorial.UpdateMessage())
                {
                    if (this.homeTutorial.ClickAction())
                    {
                        if (this.homeTutorial.TextIndex != TUTORIAL_FINISH_LAST_INDEX)
                        {
                            this.homeTutorial.ShowNext();
                            this.homeTutorial.DecodeCommand();
                        }
                        else
                        {
                            this.homeTutorial.Hide(false);
                            this.tutorialFlag = false;
                            this.isTutorialEnd = true;
                            this.appData.Save();

                            UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto080);

                            // Re-enables each menu by its own rule. The three timer panels are
                            // enabled only when their timer list is non-empty, and the order panel
                            // stays off. The maneuver button needs level 5. The reward button is
                            // enabled only with a positive count; a count of 0 just clears the
                            // number. The life-cycle and news buttons are also activated, and
                            // every other button is enabled.
                            foreach (UGUIMenuButton menuButton in this.menuButtons)
                            {
                                if (menuButton == this.infoPanelRepair)
                                {
                                    menuButton.IsEnable = (this.repairInfoList.Count > 0);
                                }
                                else if (menuButton == this.infoPanelInvestigation)
                                {
                                    menuButton.IsEnable = (this.investInfoList.Count > 0);
                                }
                                else if (menuButton == this.infoPanelDispatch)
                                {
                                    menuButton.IsEnable = (this.dispatchInfoList.Count > 0);
                                }
                                else if (menuButton == this.infoPanelOrder)
                                {
                                    //チュートリアル中は遷移させない
                                    menuButton.IsEnable = false;
                                }
                                else if (menuButton == this.btnManeuver)
                                {
                                    menuButton.IsEnable = this.appData.playerPersonalData.lv >= 5;
                                }
                                else if (menuButton == this.btnReward)
                                {
                                    if (this.rewardCount > 0)
                                    {
                                        this.btnReward.IsEnable = true;
                                        this.btnReward.SetNumber(this.rewardCount);
                                    }
                                    else
                                    {
                                        this.btnReward.SetNumber(0);
                                    }
                                }
                                else if (menuButton == this.btnLifeCycle)
                                {
                                    //【拡張】ライフサイクルリンク
                                    menuButton.IsEnable = true;
                                    menuButton.gameObject.SetActive(true);
                                }
                                else if (menuButton == this.btnNewsList)
                                {
                                    //【拡張】ニュースリス表示ボタン
                                    menuButton.IsEnable = true;
                                    menuButton.gameObject.SetActive(true);
                                }
                                else if (menuButton == this.btnLobiCommunity && this.btnLobiCommunity != null)
                                {
                                    //LoBiボタン
                                    menuButton.IsEnable = true;
                                    menuButton.gameObject.SetActive(true);
                                }
                                else
                                {
                                    menuButton.IsEnable = true;
                                }
                            }

                            // True means a startup popup was opened, so the screen stays locked
                            // until that popup's close callback runs.
                            if (this.CheckHomeStartupSteps())
                            {
                                this.isLockScreen = true;
                            }
                            return;
                        }
                    }
                }
            }
            else
            {
                // Other tutorials: nothing happens while the message is still being written.
                if (this.homeTutorial.UpdateMessage() == false)
                {
                    return;
                }
                // On the last line the next call happens without a click. Once TextIndex reaches
                // LineCount this branch is skipped, control falls through to the normal handlers,
                // and the one unlocked menu button works.
                if (this.homeTutorial.LineCount > this.homeTutorial.TextIndex)//まだ進行状態
                {
                    if (this.homeTutorial.LineCount - 1 == this.homeTutorial.TextIndex)
                    {
                        //Mission の最終ページのみ遅延なし
                        if (this.appData.homeTutorialType == TutorialDef.HomeStartTutorial.Mission)
                        {
                            // The Mission tutorial locks every menu in SetTutorialPanel; the order
                            // button is unlocked and focused here on the last line.
                            if (this.btnOrder.IsEnable == false)
                            {
                                this.btnOrder.IsEnable = true;
                                this.homeTutorial.SetFoucusAllowActive(true);
                            }
                        }
                        this.homeTutorial.ShowNext();
                    }
                    else if (this.homeTutorial.ClickAction())
                    {
                        this.homeTutorial.ShowNext();
                    }
                    return;
                }
            }
        }

        // While an ADV scenario plays, nothing below runs. On the scenario's last line a click
        // starts the panel's hide animation instead of the next line.
        if (this.eventUpdateFlag)
        {
            if (this.eventPanel.UpdateMessage())
            {
                if (this.eventPanel.ClickAction())
                {
                    if (this.eventPanel.IsLastLine())
                    {
                        this.eventPanel.HideAnim();
                    }
                    else
                    {
                        this.eventPanel.ShowNext();
                        this.eventPanel.DecodeAction();
                    }
                }
            }
            return;

        }
        // First frame after preparation: the main flow is entered through the popup-exit step.
        if (this.hmmode == HM_MODE_NONE)
        {
            this.hmmode = HM_MODE_MAIN;
            this.hmstep = HM_STEP_HOME_POPUP_EXIT;
            this.hmstat = HOME_VIEW_STAT_NONE;
        }
        // The mode checks are separate ifs, so a handler that changes hmmode can have the new mode
        // handled later in the same frame.
        if (this.hmmode == HM_MODE_REWARD)
        {
            this.DoHomePopupReward();
        }
        if (this.hmmode == HM_MODE_MISSION_BINGO)
        {
            this.DoHomePopupMissionBingo();
        }
        if (this.hmmode == HM_MODE_SUBMENU)
        {
            this.DoHomePopupSubmenu();
        }
        //【拡張】
        if (this.hmmode == HM_MODE_EVENT)
        {
            this.DoHomePopupEventMain();
        }
        //【拡張】
        if (this.hmmode == HM_MODE_LIFECYCLE)
        {
            //ライフサイクルリンク
            this.DoHomePopupLifeCycle();
        }
        //お知らせ表示
        if (this.hmmode == HM_MODE_NEWS)
        {
            this.DoHomePopupNewsList();
        }
        // While a popup object is held, the reloads and the main display wait.
        if (this.popupObj != null)
        {
            return;
        }
        // Reload modes are set by ClosedDispatchResultPopup, and by UpdateInfomationTime when the
        // leader's repair finishes. Each sets hmmode back to MAIN in its Finish step.
        if (this.hmmode == HM_MODE_DISPATCH_RELOAD)
        {
            this.UpdateDispatchReload();
            return;
        }
        if (this.hmmode == HM_MODE_REPAIR_RELOAD)
        {
            this.UpdateRepairReload();
            return;
        }

        // This lock gates only the main display. It is set while popups, animations or scene loads
        // are in progress and cleared by their callbacks.
        if (this.isLockScreen)
        {
            return;
        }

        if (this.hmmode == HM_MODE_MAIN)
        {
            this.DoHomeMainDisp();
        }
    }

    /// <summary>
    /// Animation-end callback of the side panel. After the slide-in it only clears the in flag.
    /// After the slide-out it hides the overlay, restores the side-menu button, unlocks the main
    /// display and clears the out flag.
    /// </summary>
    public void SidePanelAnimFadeFinish()
    {
        if (this.viewAnimator.GetBool(AnimatorParamNameSideMenuIn))
        {
            this.viewAnimator.SetBool(AnimatorParamNameSideMenuIn, false);
            return;
        }
        if (this.viewAnimator.GetBool(AnimatorParamNameSideMenuOut))
        {
            this.imgOverlay.enabled = false;
            this.btnSideMenu.gameObject.SetActive(true);
            this.isLockScreen = false;
            this.viewAnimator.SetBool(AnimatorParamNameSideMenuOut, false);
        }
    }

    /// <summary>
    /// Callback handed to the side panel, with act cast to HomeSubMenusPanel.Action. Record, Help,
    /// Notice and LifeCycle open their popup and put the submenu flow in the matching step, where a
    /// close code returns to MAIN. Dictionary and RearrangeRoom leave the scene at once. Option and
    /// OverPopUpClosed move the overlay in draw order relative to the side panel. Close starts the
    /// slide-out that SidePanelAnimFadeFinish completes.
    /// </summary>
    public void SubMenuPopUpCallback(int act)
    {
        switch ((HomeSubMenusPanel.Action)act)
        {
            case HomeSubMenusPanel.Action.Option:
                this.imgOverlay.transform.SetSiblingIndex(this.subMenusPopup.transform.GetSiblingIndex());
                break;
            case HomeSubMenusPanel.Action.Record:
                {
                    this.hmmode = HM_MODE_SUBMENU;
                    this.hmstep = HM_STEP_HOME_POPUP_MENU_RECORD_SHOW;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.CreatePopup(this.popupRecordPrefab);
                    break;
                }
            case HomeSubMenusPanel.Action.Dictionary:
                this.LoadSceneEvent("CharaDictionaryView");
                break;
            case HomeSubMenusPanel.Action.RearrangeRoom:
                this.LoadSceneEvent("RearrangeRoomView");
                break;
            case HomeSubMenusPanel.Action.SerialCode:
                {
                    this.hmmode = HM_MODE_SUBMENU;
                    this.hmstep = HM_STEP_HOME_POPUP_MENU_SERIALCODE_SHOW;
                    this.hmstat = 0;

                    break;
                }
            case HomeSubMenusPanel.Action.Help:
                {
                    this.hmmode = HM_MODE_SUBMENU;
                    this.hmstep = HM_STEP_HOME_POPUP_MENU_HELP_SHOW;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.CreatePopup(this.popupHelpPrefab);
                    break;
                }
            case HomeSubMenusPanel.Action.Notice:
                {
                    this.hmmode = HM_MODE_SUBMENU;
                    this.hmstep = HM_STEP_HOME_POPUP_MENU_NOTICE_SHOW;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.CreatePopup(this.popupNoticePrefab);
                    break;
                }
            case HomeSubMenusPanel.Action.LifeCycle:
                {
                    this.hmmode = HM_MODE_SUBMENU;
                    this.hmstep = HM_STEP_HOME_POPUP_MENU_LIFECYCLE_SHOW;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.CreatePopup(this.popupLifeCyclePrefab);
                    break;
                }
            case HomeSubMenusPanel.Action.Close:
                this.viewAnimator.SetBool(AnimatorParamNameSideMenuOut, true);
                break;
            case HomeSubMenusPanel.Action.OverPopUpClosed:
                this.imgOverlay.transform.SetSiblingIndex(this.subMenusPopup.transform.GetSiblingIndex() - 1);
                // A popup over the side panel has closed, so the marriage effect is checked
                // against the save data again in case its setting changed.
                this.CheckMariageEff();
                break;
        }
    }
    #endregion

    #region HomePopupEvent
    //「HM_STEP_HOME_DISP」を中心に ホームの全体の動きをみてるところ。
    private void DoHomeMainDisp()
    {
        // Main display handler. Timers are ticked first on every call, whatever the step. A
        // finished leader repair switches hmmode there, but the rest of this call still runs.
        this.UpdateInfomationTime();

        switch (this.hmstep)
        {
            //【拡張】 小さいイベントポップアップを削除するが刺身で置いておく
            case HM_STEP_HOME_POPUP_EXIT:
                // イベントポップアップを削除
                this.hmstep = HM_STEP_HOME_DISP;
                this.hmstat = HOME_VIEW_STAT_NONE;
                break;
            //【拡張】 停止状態
            case HM_STEP_HOME_DISP:
                {
                    // Nothing is accepted until the leader sprite has been loaded.
                    if (this.characterImage.sprite == null)
                    {
                        return;
                    }
                    if (this.tutorialFlag == false && this.newsFlag == false)
                    {
                        // A press on the character counts only if no collider under the touch
                        // point belongs to a menu button, so a tap on a button over the character
                        // does not also bounce her. The point is converted through the main
                        // camera.
                        if (this.charaTouchArea.ActionClickDown())
                        {
                            var isTouchToObject = false;
                            var touchPos2d = (Vector2)UnityEngine.Camera.main.ScreenToWorldPoint(this.inputManager.GetTouchPos());
                            foreach (Collider2D col in Physics2D.OverlapPointAll(touchPos2d))
                            {
                                if (col.GetComponent<UGUIMenuButton>() != null)
                                {
                                    isTouchToObject = true;
                                }
                            }
                            if (isTouchToObject == false)
                            {
                                this.charaBounder.StartBound();
                                this.soundManager.PlayVoice(this.voiceTouch);
                            }
                        }
                        // Idle voice timer, advanced only when the saved setting allows it.
                        if (this.appData.savedata.isLeftVoicePlay)//独り言の時間処理
                        {
                            this.soliloquyCount += Time.deltaTime;
                            if (this.soliloquyCount > this.soliloquyTime)
                            {
                                this.soundManager.PlayVoice(this.voiceSoliloquy);
                                this.soliloquyCount = 0.0f;
                            }
                        }
                    }

                    // While a pressed button is blinking, no other button is polled; BlinkUpdate
                    // acts once the blink finishes.
                    if (this.blinkBtn != null)
                    {
                        this.BlinkUpdate();
                        break;
                    }

                    // Each button gets ClickAction once per frame. The first one that starts
                    // blinking is remembered and the loop stops, so buttons later in the list are
                    // not polled that frame.
                    foreach (UGUIMenuButton menubutton in this.menuButtons)
                    {
                        menubutton.ClickAction();
                        if (menubutton.isBlink)
                        {
                            this.blinkBtn = menubutton;
                            return;
                        }
                    }
                    // Tapping the player info panel hides the top UI. The flow then waits for all
                    // hide animations before entering the character view.
                    if (this.tutorialFlag == false && this.mainFunction.PlayerInfoPanel.ClickAction())
                    {
                        this.soundManager.PlaySE(GenAudioRes.SEClips.DecideNormal);
                        this.hmstep = HM_STEP_HOME_TO_CHARA_RECOVER;
                        this.StartUIShowHideAnimation(true);//ステータスを隠す
                    }
                    break;
                }
            case HM_STEP_HOME_TO_CHARA_RECOVER:
                {
                    // All three animations must have reported. isHideAnim picks the destination:
                    // after hiding, the character view; after showing, back to the main display.
                    var isFinishedAnim = this.isFinishedPlayerInfoPanelAnim;
                    isFinishedAnim &= this.isFinishedMaterialPanelAnim;
                    isFinishedAnim &= this.isFinishedAllUIAnim;
                    if (isFinishedAnim == true)
                    {
                        //閉じてから入る場合
                        this.hmstep = this.isHideAnim == true ? HM_STEP_HOME_POPUP_CHARA_RECOVER_SHOW : HM_STEP_HOME_DISP;
                    }
                    break;
                }
            //艦娘タッチ時のイベント[画面の場外をタッチしたら通常状態に。]また独り言をつぶやく。
            case HM_STEP_HOME_POPUP_CHARA_RECOVER_SHOW:
                {
                    // In the character view, a release on the character bounces it and plays the
                    // touch voice. A release anywhere else starts the show animation and returns
                    // to the main display once it completes.
                    if (this.charaTouchArea.ActionClickUp())
                    {
                        this.charaBounder.StartBound();
                        this.soundManager.PlayVoice(this.voiceTouch);
                    }
                    else if (this.inputManager.GetSingleTouchUp())
                    {
                        //タッチ終了したらトップボタンを表示
                        this.hmstep = HM_STEP_HOME_TO_CHARA_RECOVER;
                        this.StartUIShowHideAnimation(false);
                    }
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Runs the action of the blinking button once its ClickAction returns true. The checks are
    /// independent ifs. Unless a branch returns early, the method ends by locking the screen and
    /// clearing blinkBtn, so the action's popup, animation or scene load must unlock it again.
    /// </summary>
    private void BlinkUpdate()
    {
        if (this.blinkBtn == null)
        {
            return;
        }
        if (this.blinkBtn.ClickAction())
        {
            if (this.blinkBtn == this.btnSally)
            {
                // Sally first checks unit and equipment limits and the leader. An error shows an
                // info popup and returns with blinkBtn still set; GenInfoPopCloased clears it.
                CommonDef.SallyError error = this.CheckSallyError();
                if (error != CommonDef.SallyError.None)
                {
                    this.ShowUpSallyError(error);
                    this.isLockScreen = true;
                    return;
                }

                // With no error, the material panel's hide animation ends in
                // FinishedMaterialPanelHideAnim, which captures the screen and loads the area
                // select scene.
                this.mainFunction.MaterialInfoPanel.AnimationFinished = FinishedMaterialPanelHideAnim;
                this.mainFunction.HideMaterialInfo();
                this.isLockScreen = true;
            }
            if (this.blinkBtn == this.btnManeuver)
            {
                this.LoadSceneEvent("ManeuverView");
            }
            //ここわけわかんねーから　直でシーンに飛ばしておく
            if (this.blinkBtn == this.btnForm)
            {
                this.LoadSceneEvent("UnitOrganizationView");
            }
            if (this.blinkBtn == this.btnRepair)
            {
                if (this.appData.homeTutorialType == TutorialDef.HomeStartTutorial.Repair)
                {
                    UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto063);
                }
                this.LoadSceneEvent("RepairLineView");
            }
            if (this.blinkBtn == this.btnInvestigation)
            {
                // Plain entry into the investigation scene, unlike the banner and info-panel
                // routes that set a specific start function.
                this.sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
                this.LoadSceneEvent("InvestigationView");
            }
            if (this.blinkBtn == this.btnShop)
            {
                this.LoadSceneEvent("ShopView");
            }
            if (this.blinkBtn == this.btnOrder)
            {
                this.LoadSceneEvent("OrderListView");
            }
            if (this.blinkBtn == this.btnReward)
            {
                // The reward flow creates its list popup on the next frame in DoHomePopupReward.
                this.hmmode = HM_MODE_REWARD;
                this.hmstep = HM_STEP_HOME_POPUP_REWARD_SHOW;
            }
            if (this.blinkBtn == this.btnPvP)
            {
                this.LoadSceneEvent("PVPView");
            }
            if (this.blinkBtn == this.btnRaid)
            {
                this.LoadSceneEvent("RaidView");
            }
            // Banner buttons: the banner panel must handle the press and report a banner action.
            // Then the selected event's adv value decides: non-zero plays an ADV scenario named by
            // the event's url, zero opens the event main popup. A handled press that is not a
            // banner action clears blinkBtn and returns without locking the screen.
            if (this.pnlEventBanner.UpdateButtonEvent(this.blinkBtn))
            {
                if (this.pnlEventBanner.IsBannerAction(this.blinkBtn))
                {
                    this.soundManager.StopVoice();
                    if (this.eventInfoList [this.pnlEventBanner.selectedBanner].adv != 0)
                    {
                        this.eventUpdateFlag = true;
                        // The ADV panel goes under the global canvas as its first child, so it
                        // draws beneath that canvas's other children. Update then drives it
                        // through eventUpdateFlag.
                        this.eventPanel = GameObject.Instantiate(Resources.Load<EventBase>("Prefabs/Event/EventADVBase"));
                        this.eventPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.transform.FindChild("globalBoxCanvas"));
                        this.eventPanel.transform.SetAsFirstSibling();
                        this.eventPanel.transform.localScale = Vector3.one;
                        this.eventPanel.transform.localPosition = Vector3.zero;
                        this.eventPanel.Init(EventBase.Action.PushBannerEvent, this.eventInfoList [this.pnlEventBanner.selectedBanner].url);
                    }
                    else
                    {
                        this.hmmode = HM_MODE_EVENT;
                        this.hmstep = HM_POPUP_EVENT_MAIN_SHOW;
                    }
                }
                else
                {
                    this.blinkBtn = null;
                    return;
                }
            }
            if (this.blinkBtn == this.btnLifeCycle)
            {
                //ライフサイクルリンク
                this.soundManager.StopVoice();
                // The life-cycle popup opens only outside the tutorial and at level
                // LIFECYCLE_DISP_MAX_LV or lower.
                if (this.tutorialFlag == false && this.appData.playerPersonalData.lv <= LIFECYCLE_DISP_MAX_LV)
                {
                    this.hmmode = HM_MODE_LIFECYCLE;
                    this.hmstep = HM_POPUP_LIFECYCLE_BEGIN;
                }
            }
            if (this.blinkBtn == this.btnNewsList)
            {
                //ニュースリス表示ボタン
                this.soundManager.StopVoice();
                if (this.tutorialFlag == false)
                {
                    this.hmmode = HM_MODE_NEWS;
                    this.hmstep = HM_POPUP_NEWS_LIST_BEGIN;
                }
            }
            if (this.blinkBtn == this.btnLobiCommunity && this.btnLobiCommunity != null && this.tutorialFlag == false)
            {
                //LoBiボタン
                this.soundManager.StopVoice();
                LobiCommunityBridge.OpenCommunity();
                this.blinkBtn = null;
                return;
            }
            if (this.blinkBtn == this.btnSideMenu)
            {
                // Opening the side menu: slide-in animation, overlay on, and the panel shown with
                // SubMenuPopUpCallback as its callback.
                this.viewAnimator.SetBool(AnimatorParamNameSideMenuIn, true);
                this.imgOverlay.enabled = true;
                this.subMenusPopup.Show(this.SubMenuPopUpCallback);
            }
            // Info panels: the animator bool slides the panel in and reqInfoType records which
            // one. FinishShowUpInfoPanelShift then shows its content and unlocks. The event banner
            // stays disabled until FinishHideInfoPanel.
            if (this.blinkBtn == this.infoPanelOrder)
            {
                this.viewAnimator.SetBool("ShowUpOrder", true);
                this.reqInfoType = HMDefine.InfoType.Order;
                //イベントバナー消し
                this.pnlEventBanner.IsEnable = false;
            }
            if (this.blinkBtn == this.infoPanelInvestigation)
            {
                this.viewAnimator.SetBool("ShowUpInvestigation", true);
                this.reqInfoType = HMDefine.InfoType.Investigation;
                //イベントバナー消し
                this.pnlEventBanner.IsEnable = false;
            }
            if (this.blinkBtn == this.infoPanelRepair)
            {
                this.viewAnimator.SetBool("ShowUpRepairLine", true);
                this.reqInfoType = HMDefine.InfoType.RepairLine;
                //イベントバナー消し
                this.pnlEventBanner.IsEnable = false;
            }
            if (this.blinkBtn == this.infoPanelDispatch)
            {
                this.viewAnimator.SetBool("ShowUpDispatch", true);
                this.reqInfoType = HMDefine.InfoType.Dispatch;
                //イベントバナー消し
                this.pnlEventBanner.IsEnable = false;
            }
            // The bingo button can be destroyed earlier in this scene, so the reference is checked
            // first.
            if (this.btnMissionBingo != null)
            {
                if (this.blinkBtn == this.btnMissionBingo)
                {
                    this.hmmode = HM_MODE_MISSION_BINGO;
                    this.hmstep = HM_STEP_HOME_POPUP_MISSION_BINGO_SHOW;
                }
            }

            this.isLockScreen = true;
            this.blinkBtn = null;
        }
    }

    // ホームボタンを押下時の一連の動作
    private void DoHomePopupReward()
    {
        // Reward flow: a list popup, then for a single or all-reward claim a confirm popup, whose
        // close brings back a fresh list popup. The selected data and the count are read from the
        // list popup before DeletePopup destroys it, because the confirm popup needs both.
        switch (this.hmstep)
        {
            //【拡張】ポップアップからの呼び出し
            case HM_STEP_HOME_POPUP_REWARD_SHOW:
                this.hmstep = HM_STEP_HOME_POPUP_REWARD_SHOWING;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.CreatePopup(this.popupRewardListPrefab);
                break;
            //【拡張】報酬単体取得or全報酬取得
            case HM_STEP_HOME_POPUP_REWARD_SHOWING:
                switch (this.hmstat)
                {
                    case HOME_POPUP_BTN_GET_REWARD:
                        {
                            // Read before DeletePopup; the list popup's component is gone after
                            // it.
                            this.selRewardData = this.popupObj.GetComponent<HMPopupReward>().GetSelectedData;
                            int count = this.popupObj.GetComponent<HMPopupReward>().GetRewardsCount();
                            this.DeletePopup();
                            this.hmstep = HM_STEP_HOME_POPUP_REWARD_CONF_SHOW;
                            this.hmstat = HOME_VIEW_STAT_NONE;
                            this.CreatePopup(this.popupRewardConfPrefab);
                            HMPopupRewardDone rewardDone = this.popupObj.GetComponent<HMPopupRewardDone>();
                            rewardDone.RewardsCount = count;
                            rewardDone.DoGetSelectedReward(this.selRewardData);
                            break;
                        }
                    case HOME_POPUP_BTN_GET_ALLREWARDS:
                        {
                            int count = this.popupObj.GetComponent<HMPopupReward>().GetRewardsCount();
                            this.DeletePopup();
                            this.hmstep = HM_STEP_HOME_POPUP_REWARD_CONF_SHOW;
                            this.hmstat = HOME_VIEW_STAT_NONE;
                            this.CreatePopup(this.popupRewardConfPrefab);
                            HMPopupRewardDone rewardDone = this.popupObj.GetComponent<HMPopupRewardDone>();
                            rewardDone.RewardsCount = count;
                            rewardDone.DoGetAllRewards();
                            break;
                        }
                    // Leaving the list returns to the main display and unlocks it.
                    case HOME_POPUP_BTN_CLOSE:
                        {
                            this.hmmode = HM_MODE_MAIN;
                            this.hmstep = HM_STEP_HOME_DISP;
                            this.hmstat = HOME_VIEW_STAT_NONE;
                            this.isLockScreen = false;
                            break;
                        }
                }

                break;

            // 確認ダイアログ（一報）表示
            case HM_STEP_HOME_POPUP_REWARD_CONF_SHOW:
                // After a claim, closing the confirm popup reopens the list so further rewards can
                // be taken.
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    this.DeletePopup();
                    this.hmstep = HM_STEP_HOME_POPUP_REWARD_SHOWING;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.CreatePopup(this.popupRewardListPrefab);
                }
                break;
        }
    }

    /// <summary>
    /// Bingo flow. While the popup is open, the character collider and every menu button collider
    /// are disabled so taps cannot reach the home screen under it. The same colliders are turned
    /// back on at close.
    /// </summary>
    private void DoHomePopupMissionBingo()
    {
        switch (this.hmstep)
        {
            case HM_STEP_HOME_POPUP_MISSION_BINGO_SHOW:
                this.hmstep = HM_STEP_HOME_POPUP_MISSION_BINGO_SHOWING;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.soundManager.StopVoice();
                this.characterImage.GetComponent<Collider2D>().enabled = false;
                for (int i = 0; i < this.menuButtons.Count; i++)
                {
                    if (this.menuButtons[i].GetComponent<Collider2D>() != null)
                    {
                        this.menuButtons[i].GetComponent<Collider2D>().enabled = false;
                    }
                }
                this.CreatePopup(this.popupMissionBingoPrefab);
                // The popup receives the player level from appData.
                this.popupObj.GetComponent<MissionBingoPopup>().UserLV = this.appData.playerPersonalData.lv;
                // 閉じるときの遷移先指定も兼ねる
                this.sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
                break;
            case HM_STEP_HOME_POPUP_MISSION_BINGO_SHOWING:
                // クリア報酬リストの表示終了
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    this.DeletePopup();
                    // isNextBingo false removes the button from the poll list before destroying
                    // it, so the per-frame poll never reaches it.
                    if (this.isNextBingo == false)
                    {
                        this.RemoveMenuBtn(this.btnMissionBingo);
                        GameObject.Destroy(this.btnMissionBingo.gameObject);
                    }
                    this.characterImage.GetComponent<Collider2D>().enabled = true;
                    for (int i = 0; i < this.menuButtons.Count; i++)
                    {
                        if (this.menuButtons[i].GetComponent<Collider2D>() != null)
                        {
                            this.menuButtons[i].GetComponent<Collider2D>().enabled = true;
                        }
                    }

                    this.hmmode = HM_MODE_MAIN;
                    this.hmstep = HM_STEP_HOME_DISP;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.isLockScreen = false;
                }
                break;
        }
    }

    /// <summary>
    /// Side-menu popup flow. Record, Help and Notice return to MAIN but keep the main display
    /// locked and release only the side panel's own lock, because the side panel is still open. The
    /// main display unlocks when the panel's slide-out ends in SidePanelAnimFadeFinish.
    /// </summary>
    private void DoHomePopupSubmenu()
    {
        switch (this.hmstep)
        {
            case HM_STEP_HOME_POPUP_MENU_SHOW:
                this.hmstep = HM_STEP_HOME_POPUP_MENU_SHOWING;
                this.hmstat = HOME_VIEW_STAT_NONE;
                break;
            case HM_STEP_HOME_POPUP_MENU_SHOWING:
                switch (this.hmstat)
                {
                    case HOME_POPUP_BTN_OPTION:
                        // 確認ダイアログ（オプション）を表示
                        this.DeletePopup();
                        this.hmstep = HM_STEP_HOME_POPUP_MENU_OPTION_SHOW;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        break;
                    case HOME_POPUP_BTN_HELP:
                        // 確認ダイアログ（ヘルプ）を表示
                        this.DeletePopup();
                        this.hmstep = HM_STEP_HOME_POPUP_MENU_HELP_SHOW;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.CreatePopup(this.popupHelpPrefab);
                        break;
                    case HOME_POPUP_BTN_RECORD:
                        // 確認ダイアログ（記録）を表示
                        this.DeletePopup();
                        this.hmstep = HM_STEP_HOME_POPUP_MENU_RECORD_SHOW;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.CreatePopup(this.popupRecordPrefab);
                        break;
                    // Dictionary and room rearranging leave the scene, and the screen stays locked
                    // during the load.
                    case HOME_POPUP_DICTIONARY:
                        // 次のシーンに進む（艦娘一覧）
                        this.isLockScreen = true;
                        this.LoadSceneEvent("CharaDictionaryView");
                        break;
                    case HOME_POPUP_BTN_REARRANGE_ROOM:
                        // 次のシーンに進む（部屋の模様替え）
                        this.isLockScreen = true;
                        this.LoadSceneEvent("RearrangeRoomView");
                        break;
                    case HOME_POPUP_BTN_NOTICE:
                        // 確認ダイアログ（お知らせ）を表示
                        this.DeletePopup();
                        this.hmstep = HM_STEP_HOME_POPUP_MENU_NOTICE_SHOW;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.CreatePopup(this.popupNoticePrefab);
                        break;
                    case HOME_POPUP_BTN_CLOSE:
                        // メニューポップアップを終了
                        this.DeletePopup();
                        this.hmmode = HM_MODE_MAIN;
                        this.hmstep = HM_STEP_HOME_DISP;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.isLockScreen = false;
                        break;
                }
                break;
            // 確認ダイアログ（オプション）処理中
            case HM_STEP_HOME_POPUP_MENU_OPTION_SHOW:
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    // メニュー処理に戻る
                    this.DeletePopup();
                    this.hmstep = HM_STEP_HOME_POPUP_MENU_SHOWING;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                }
                break;
            // 確認ダイアログ（記録）処理中
            case HM_STEP_HOME_POPUP_MENU_RECORD_SHOW:
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    // メインに戻る
                    this.DeletePopup();
                    this.hmmode = HM_MODE_MAIN;
                    this.hmstep = HM_STEP_HOME_DISP;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.isLockScreen = true;
                    this.subMenusPopup.IsLockScreen = false;
                }
                break;
            // 確認ダイアログ（ヘルプ）処理中
            case HM_STEP_HOME_POPUP_MENU_HELP_SHOW:
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    // メインに戻る
                    this.DeletePopup();
                    this.hmmode = HM_MODE_MAIN;
                    this.hmstep = HM_STEP_HOME_DISP;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.isLockScreen = true;
                    this.subMenusPopup.IsLockScreen = false;
                }
                break;
            // 確認ダイアログ（お知らせ）処理中
            case HM_STEP_HOME_POPUP_MENU_NOTICE_SHOW:
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    // メインに戻る
                    this.DeletePopup();
                    this.hmmode = HM_MODE_MAIN;
                    this.hmstep = HM_STEP_HOME_DISP;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.isLockScreen = true;
                    this.subMenusPopup.IsLockScreen = false;
                }
                break;
            //【拡張】ライフサイクルリンク
            case HM_STEP_HOME_POPUP_MENU_LIFECYCLE_SHOW:
                // The life-cycle popup plays its out animation here instead of being destroyed.
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    this.popupObj.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
                    this.hmmode = HM_MODE_MAIN;
                    this.hmstep = HM_STEP_HOME_DISP;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.isLockScreen = true;
                    this.subMenusPopup.IsLockScreen = false;
                }
                break;
        }
    }

    /// <summary>
    /// Keeps the marriage effect in step with the save setting for a married leader. It creates the
    /// effect once when the setting is on and destroys it when the setting is off. It is called
    /// after the home data is read and whenever a popup over the side panel closes.
    /// </summary>
    private void CheckMariageEff()
    {
        if (this.isMariageUnit == false)
        {
            return;
        }
        if (this.appData.savedata.isMariageHomeEff)
        {
            if (this.goMariageEff == null)
            {
                this.goMariageEff = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Eff/CharacterMarriageEffect"));
            }
        }
        else
        {
            if (this.goMariageEff != null)
            {
                GameObject.Destroy(this.goMariageEff);
                this.goMariageEff = null;
            }
        }
    }

    #endregion

    #region プリロードあれこれ

    /// <summary>
    /// Either result moves preparation on to the home-data request.
    /// </summary>
    private void OnCheckReceiptResult(ResultPayment result)
    {
        if (result.status == ResultPayment.Status.Success)
        {
            this.prepareStep = PrepareSceneStep.ReqestHomeData;
        }
        else
        {
            this.prepareStep = PrepareSceneStep.ReqestHomeData;	//net上にリクエストをかけてエラーなら弾く。
        }
    }

    /// <summary>
    /// Callback for the receipt check at the start of UpdatePrepareScene. Like
    /// OnCheckReceiptResult, it continues to the home-data request on any result.
    /// </summary>
    private void OnCheckQooAppReceiptResult(ResultPayment result)
    {
        DebugEx.Log("OnCheckQooAppReceiptResult");
        if (result.status == ResultPayment.Status.Success)
        {
            this.prepareStep = PrepareSceneStep.ReqestHomeData;
        }
        else
        {
            this.prepareStep = PrepareSceneStep.ReqestHomeData;	//net上にリクエストをかけてエラーなら弾く。
        }
    }

    //【拡張】
    private void DoHomePopupEventMain()
    {
        // Event flow built around the main event popup. MAIN_SHOW builds the popup for the
        // selected banner's event, and the SHOWING step reads the button codes. Detail, character
        // recovery and serial code list swap in their own popups, each leading back to MAIN_SHOW,
        // which builds a fresh main popup. Scene codes only clear hmstat and start a load. Close
        // frees event resources and leaves through MAIN_EXIT on the next frame.
        switch (this.hmstep)
        {
            //【拡張】イベントトピックバナーがタップされた
            case HM_POPUP_EVENT_MAIN_SHOW:
                this.soundManager.StopVoice();
                this.soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
                this.soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
                this.hmstep = HM_POPUP_EVENT_MAIN_SHOWING;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.CreatePopup(this.popupEventMainPrefab);
                HMPopupEventMain hmPopupEventMain = this.popupObj.GetComponent<HMPopupEventMain>();
                // Character taps are blocked while event popups are up; MAIN_EXIT turns the
                // collider back on.
                this.characterImage.GetComponent<Collider2D>().enabled = false;
                // Init is called only when at least one event exists.
                if (this.eventInfoList != null && this.eventInfoList.Count > 0)
                {
                    hmPopupEventMain.Init(this.eventInfoList [this.pnlEventBanner.selectedBanner]);
                }
                break;
            //【拡張】
            case HM_POPUP_EVENT_MAIN_SHOWING:
                switch (this.hmstat)
                {
                    case HOME_POPUP_BTN_EVENT_DETAIL:
                        this.DeletePopup();
                        this.hmstep = HM_POPUP_EVENT_DETAIL_SHOW;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.CreatePopup(this.popupEventDetailPrefab);
                        break;
                    case HOME_POPUP_BTN_EVENT_AREASELECT:
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        // The capture is taken before the scene load so the next scene can show
                        // the current screen.
                        this.TakeCapture();
                        //画像を読み込んでシーン移行
                        this.LoadSceneEvent("AreaSelectView");
                        break;
                    case HOME_POPUP_BTN_EVENT_ORDERLIST:
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        // The order list opens on tab 5 from this route.
                        this.sceneLoader.OrderListViewStartTab = 5;
                        this.LoadSceneEvent("OrderListView");
                        break;
                    case HOME_POPUP_BTN_EVENT_CHARA_RECOVER:
                        this.DeletePopup();
                        this.hmstep = HM_POPUP_EVENT_CHARA_RECOVER_SHOW;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.soundManager.StopVoice();
                        this.CreatePopup(this.popupEventCharaRecoverConfPrefab);
                        break;
                    case HOME_POPUP_BTN_EVENT_SERIALCODE_LIST:
                        this.DeletePopup();
                        this.hmstep = HM_POPUP_EVENT_SERIALCODE_SHOW;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.CreatePopup(this.popupEventSerialCodeListPrefab);
                        break;
                    case HOME_POPUP_BTN_EVENT_PVP:
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.LoadSceneEvent("PVPView");
                        break;
                    case HOME_POPUP_BTN_LIMITED_PRODUCTION:
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        // Both production codes open the investigation scene and differ only in
                        // the start function.
                        this.sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SpecialGirlMake;
                        this.LoadSceneEvent("InvestigationView");
                        break;
                    case HomePopupBtnSPEquipMake:
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.SPEquipMake;
                        this.LoadSceneEvent("InvestigationView");
                        break;
                    case HomePopupBtnRaid:
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.LoadSceneEvent("RaidView");
                        break;
                    case HomePopupBtnElection:
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.LoadSceneEvent("ElectionView");
                        break;
                    case HOME_POPUP_BTN_CLOSE:
                        this.hmstep = HM_POPUP_EVENT_MAIN_EXIT;
                        this.hmstat = HOME_VIEW_STAT_NONE;
                        this.soundManager.StopVoice();
                        this.soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
                        
                        // Event resources are freed when the main popup closes, not when a scene
                        // is loaded from it.
                        EventResourceManager.Instance.ClearMemory();
                        
                        break;
                }
                break;
            //【拡張】
            case HM_POPUP_EVENT_DETAIL_SHOW:
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    this.hmstep = HM_POPUP_EVENT_MAIN_SHOW;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                }
                break;
            //【拡張】
            case HM_POPUP_EVENT_CHARA_RECOVER_SHOW:
                // Confirming recovery replaces the confirm popup with the done popup. hmstat is
                // reset there, so the close check below cannot fire in the same call.
                if (this.hmstat == HOME_POPUP_BTN_EVENT_CHARA_RECOVER_DO)
                {
                    this.DeletePopup();
                    this.hmstep = HM_POPUP_EVENT_CHARA_RECOVER_DONE;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                    this.CreatePopup(this.popupEventCharaRecoverDonePrefab);
                }
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    this.hmstep = HM_POPUP_EVENT_MAIN_SHOW;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                }
                break;

            //【拡張】
            case HM_POPUP_EVENT_CHARA_RECOVER_DONE:
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    this.hmstep = HM_POPUP_EVENT_MAIN_SHOW;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                }
                break;

            //【拡張】
            case HM_POPUP_EVENT_MAIN_EXIT:
                this.DeletePopup();
                this.hmmode = HM_MODE_MAIN;
                this.hmstep = HM_STEP_HOME_DISP;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.isLockScreen = false;
                this.characterImage.GetComponent<Collider2D>().enabled = true;
                break;
            default:
                break;
        }
    }

    //【拡張】ライフサイクルリンク
    public void DoHomePopupLifeCycle()
    {
        // Life-cycle flow from the home button. BEGIN replaces any held popup with the life-cycle
        // popup and SHOW waits for a close code. LAST plays the out animation, returns to the main
        // display, unlocks and re-enables the character collider.
        switch (this.hmstep)
        {
            //【拡張】ライフサイクルリンク
            case HM_POPUP_LIFECYCLE_BEGIN:
                this.DeletePopup();
                this.hmstep = HM_POPUP_LIFECYCLE_SHOW;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.CreatePopup(this.popupLifeCyclePrefab);
                break;
            //【拡張】ライフサイクルリンク
            case HM_POPUP_LIFECYCLE_SHOW:
                if (this.hmstat == HOME_POPUP_BTN_CLOSE)
                {
                    this.hmstep = HM_POPUP_LIFECYCLE_LAST;
                    this.hmstat = HOME_VIEW_STAT_NONE;
                }
                break;
            //【拡張】ライフサイクルリンク
            case HM_POPUP_LIFECYCLE_LAST:
                this.popupObj.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
                this.hmmode = HM_MODE_MAIN;
                this.hmstep = HM_STEP_HOME_DISP;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.isLockScreen = false;
                this.characterImage.GetComponent<Collider2D>().enabled = true;
                break;
        }
    }

    //お知らせ表示
    public void DoHomePopupNewsList()
    {
        // News list from the home button. BEGIN opens the scroll-news popup with
        // ClosedHomeNewsPopup as its callback, SHOW idles until that callback sets EXIT, and EXIT
        // returns to the main display. Unlike the startup news popup, this path does not mark news
        // as read.
        switch (this.hmstep)
        {
            //ニュースリス表示ボタン
            case HM_POPUP_NEWS_LIST_BEGIN:
                this.DeletePopup();
                this.hmstep = HM_POPUP_NEWS_LIST_SHOW;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.ShowNewsPopup(true);
                break;
            //ニュースリス表示ボタン
            case HM_POPUP_NEWS_LIST_SHOW:
                break;
            //ニュースリス表示ボタン
            case HM_POPUP_NEWS_LIST_EXIT:
                this.hmmode = HM_MODE_MAIN;
                this.hmstep = HM_STEP_HOME_DISP;
                this.hmstat = HOME_VIEW_STAT_NONE;
                this.isLockScreen = false;
                this.characterImage.GetComponent<Collider2D>().enabled = true;
                break;
        }
    }
    #endregion

    #region 各美味しいところ
    /// <summary>
    /// Instantiates the prefab under uiRoot and resets its local scale and position, since the
    /// default SetParent keeps the world transform. The new instance replaces popupObj without
    /// destroying the previous one.
    /// </summary>
    private void CreatePopup(GameObject _popupObj)
    {
        this.popupObj = GameObject.Instantiate(_popupObj);
        this.popupObj.transform.SetParent(this.uiRoot);
        this.popupObj.transform.localScale = Vector3.one;
        this.popupObj.transform.localPosition = Vector3.zero;
    }
    /// <summary>
    /// Null-safe; clearing the reference lets the popup check in Update pass again.
    /// </summary>
    private void DeletePopup()
    {
        if (this.popupObj != null)
        {
            GameObject.Destroy(this.popupObj);
            this.popupObj = null;
        }
    }
    /// <summary>
    /// The screen is captured before the null check, so the capture happens even without a target.
    /// The sprite covers the whole texture with a centred pivot. DontDestroyOnLoad keeps the
    /// capture object alive through the scene switch.
    /// </summary>
    private void TakeCapture()
    {
        var texture = this.sceneLoader.CaptureScreen();
        if (this.captureTex == null)
        {
            return;
        }
        this.captureTex.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), (new Vector2(0.5f, 0.5f)));
        GameObject.DontDestroyOnLoad(this.captureTex.gameObject);
    }
    /// <summary>
    /// Every scene change from home goes through here. The voice stops and the next scene loads
    /// asynchronously. The shared main-function panel is moved back to the global canvas so it is
    /// not destroyed along with this view's hierarchy.
    /// </summary>
    private void LoadSceneEvent(string nextSceneName)
    {
        this.soundManager.StopVoice();
        this.sceneLoader.LoadNextScene(nextSceneName, SceneLoader.SwitchType.AsyncNoWait);
        //メニューを隠す
        this.MainFunctionReturnToGlobal();
    }

    /// <summary>
    /// Public entry to LoadSceneEvent for other components.
    /// </summary>
    public void LoadSceneEventStart(string sceneName)
    {
        this.LoadSceneEvent(sceneName);
    }

    //MenusPanel上の画面操作に自分（メインメニューパネル）を移転する。
    private void MainFunctionToSetMyChild()
    {
        // Called at FinishPrepare. The shared panel goes under uiRoot at the overlay's sibling
        // index, which pushes the overlay one place later so the overlay draws above the panel.
        this.mainFunction.transform.SetParent(this.uiRoot);
        this.mainFunction.transform.localScale = Vector3.one;
        this.mainFunction.transform.localPosition = Vector3.zero;
        this.mainFunction.transform.SetSiblingIndex(this.imgOverlay.transform.GetSiblingIndex());
    }
    //Global上の画面操作に自分（メインメニューパネル）を返却する。
    private void MainFunctionReturnToGlobal()
    {
        // Undoes MainFunctionToSetMyChild before a scene change or a combat resume.
        this.mainFunction.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.MainFunctionCanvas);
        this.mainFunction.transform.localScale = Vector3.one;
        this.mainFunction.transform.localPosition = Vector3.zero;
    }

    //サブメニュのフォーカス処理
    private void LockMenusWithoutOne(UGUIMenuButton btn)
    {
        // Disables every polled menu button except btn; passing null disables them all.
        foreach (UGUIMenuButton menus in this.menuButtons)
        {
            if (btn == menus)
            {
                continue;
            }
            menus.IsEnable = false;
        }
    }

    /// <summary>
    /// Chooses the operator stand image for the tutorial type: Combat, Mission and Repair use the
    /// normal expression, Finish uses the smile. The bundle load then starts, and LoadOperatorImage
    /// waits for it.
    /// </summary>
    private void LoadTutorialOperatorImage()
    {
        this.operatorStandImagePath = string.Empty;
        switch (this.appData.homeTutorialType)
        {
            case TutorialDef.HomeStartTutorial.Combat:
            case TutorialDef.HomeStartTutorial.Mission:
            case TutorialDef.HomeStartTutorial.Repair:
                this.operatorStandImagePath = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip,
                    CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);
                break;
            case TutorialDef.HomeStartTutorial.Finish:
                this.operatorStandImagePath = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip,
                    CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile);
                break;
        }
        this.bundleManager.LoadAssetBundle(this.operatorStandImagePath);
    }

    /// <summary>
    /// Creates the tutorial box inactive under uiRoot and lets ShowAndInit start the section for
    /// the current tutorial type with the loaded operator image. Combat leaves only the sally
    /// button enabled, Repair only the repair button, and Mission none. Finish disables every menu
    /// button.
    /// </summary>
    private void SetTutorialPanel()
    {
        this.homeTutorial = GameObject.Instantiate(Resources.Load<TutorialHome>("Prefabs/Tutorial/HomeTutorialBox"));
        this.homeTutorial.transform.SetParent(this.uiRoot);
        this.homeTutorial.transform.localScale = Vector3.one;
        this.homeTutorial.transform.localPosition = Vector3.zero;
        this.homeTutorial.gameObject.SetActive(false);
        switch (this.appData.homeTutorialType)
        {
            case TutorialDef.HomeStartTutorial.Combat:
                this.LockMenusWithoutOne(this.btnSally);
                this.homeTutorial.ShowAndInit(TutorialDef.Section.HomeToSally, this.operatorStandImage);
                break;
            //チュートリアル２はその前に終わっちゃう仕様修正・・・
            case TutorialDef.HomeStartTutorial.Mission:
                this.LockMenusWithoutOne(null);
                this.homeTutorial.ShowAndInit(TutorialDef.Section.OrderList, this.operatorStandImage);
                break;
            case TutorialDef.HomeStartTutorial.Repair:
                this.LockMenusWithoutOne(this.btnRepair);
                this.homeTutorial.ShowAndInit(TutorialDef.Section.Repair, this.operatorStandImage);
                break;
            case TutorialDef.HomeStartTutorial.Finish:
                //チュートリアル3
                this.homeTutorial.ShowAndInit(TutorialDef.Section.Finish, this.operatorStandImage);
                foreach (UGUIMenuButton menuButton in this.menuButtons)
                {
                    menuButton.IsEnable = false;
                }
                break;
        }
    }

    /// <summary>
    /// Returns true exactly once, from FinishPrepare when no suspended combat is waiting. Every
    /// other state returns false, so Update keeps calling it. A failed home-data request sends the
    /// player to the maintenance or title scene and keeps returning false.
    /// </summary>
    private bool UpdatePrepareScene()
    {

        switch (this.prepareStep)
        {
            case PrepareSceneStep.RequestCheckQooAppReceiptData:
                // The purchase helper is initialised with the saved id only when one is stored.
                if (this.appData != null && this.appData.savedata != null && string.IsNullOrEmpty(this.appData.savedata.icd) == false)
                {
                    SingletonMonoBehaviour<Quarotor.Common.Purchase.PurchaseQooApp>.Instance.initBossGame(this.appData.savedata.icd);
                }
                // CheckReceipt returning true means a check was started and its callback will move
                // the state on; false means there was nothing to check.
                if (SingletonMonoBehaviour<Quarotor.Common.Purchase.PurchaseQooApp>.Instance.CheckReceipt(this.OnCheckQooAppReceiptResult))
                {
                    this.loadPanel.Hide();
                    this.loadPanel.ShowUp(0.2f);
                    this.prepareStep = PrepareSceneStep.WaitCheckQooAppReceiptDataResponse;
                }
                else
                {
                    DebugEx.Log("QooAppレシートチェック：なし");
                    this.prepareStep = PrepareSceneStep.ReqestHomeData;
                }
                break;
            case PrepareSceneStep.WaitCheckQooAppReceiptDataResponse:
                break;
            case PrepareSceneStep.ReqestCheckReceiptData://新規課金データチェック
                if (SingletonMonoBehaviour<Purchase>.Instance.CheckReceipt(this.OnCheckReceiptResult))
                {
                    this.loadPanel.Hide();
                    this.loadPanel.ShowUp(0.2f);
                    this.prepareStep = PrepareSceneStep.WaitCheckReceiptDataResponse;
                }
                else
                {
                    this.prepareStep = PrepareSceneStep.ReqestHomeData;
                }
                break;
            case PrepareSceneStep.WaitCheckReceiptDataResponse:
                break;
            case PrepareSceneStep.ReqestHomeData:
                // The character stays hidden until FinishPrepare enables it again.
                this.characterImage.enabled = false;//ここで消しておかないと一瞬何かだぶって見える。
                if (!this.noConnectingMode)
                {
                    this.netManager.PostRequest(WWWDef.APIType.HomeInfo);
                }
                // The view's own load panel is shown only when the scene loader's screen is not
                // already covering the view.
                if (this.sceneLoader.IsLoaderActive() == false)
                {
                    this.loadPanel.ShowUp(0.2f);
                }
                this.prepareStep = PrepareSceneStep.WaitHomeDataResponse;
                break;
            case PrepareSceneStep.WaitHomeDataResponse:
                {
                    string jsonString = string.Empty;
                    // The network path waits until the request finishes; the dummy mode reads the
                    // bundled JSON at once.
                    if (this.noConnectingMode)
                    {
                        jsonString = Resources.Load<TextAsset>("Data/JSON/HomeDummyData").text;
                    }
                    else if (this.netManager.WWWState == WWWDef.WWWState.Finish)
                    {
                        if (this.netManager.Result == WWWDef.Result.Success)
                        {
                            jsonString = this.netManager.GetReponsJSON();
                        }
                        else
                        {
                            this.sceneLoader.ForceCloseLoader();
                            // API code 3 sends the player to the maintenance scene; any other
                            // failure goes to the title scene.
                            if (this.netManager.GeneralResponseParam.api_res.code == 3)
                            {
                                this.sceneLoader.LoadNextScene("MaintenanceView", SceneLoader.SwitchType.AsyncNoWait);
                                return false;
                            }
                            this.sceneLoader.LoadNextScene("TitleView", SceneLoader.SwitchType.AsyncNoWait);
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    // The same JSON is parsed twice: as HomeDat for the home fields, and as
                    // PlayerPersonalDat for the player fields used further down.
                    HomeDat homeData = JsonUtil.Deserialize<HomeDat>(jsonString);
                    this.SetRepairLineInfo(homeData.repair);
                    this.SetInvestigationInfo(homeData.make);
                    this.SetOrderLineSet(homeData.odr.info);
                    if (homeData.leader.mrg == 1)
                    {
                        this.isMariageUnit = true;
                        this.CheckMariageEff();
                    }

                    // Results already queued are kept, for example when this step runs again after
                    // a suspended combat has been closed.
                    if (this.dispatchResultList.Count <= 0)
                    {
                        this.dispatchResultList = homeData.dispatch_res;
                    }

                    this.SetDispathInfo(homeData.dispatch);

                    // Each bonus is kept only when its login flag is 1 and it has items; the stamp
                    // card needs only the flag. Otherwise its field stays null and
                    // CheckHomeStartupSteps skips it.
                    this.ExtraLBInfo = null;
                    if (homeData.cml_extra != null && homeData.cml_extra.login == 1 && homeData.cml_extra.items.Count > 0)
                    {
                        this.ExtraLBInfo = homeData.cml_extra;
                    }

                    this.beginneLBInfo = null;
                    if (homeData.cml_rk != null && homeData.cml_rk.login == 1 && homeData.cml_rk.items.Count > 0)
                    {
                        this.beginneLBInfo = homeData.cml_rk;
                    }


                    this.loginBonusInfo = null;
                    if (homeData.lgin.login == 1 && homeData.lgin.items.Count > 0)
                    {
                        this.loginBonusInfo = homeData.lgin;
                    }

                    this.totalLoginBonusInfo = null;
                    if (homeData.cml != null && homeData.cml.login == 1 && homeData.cml.items.Count > 0)
                    {
                        this.totalLoginBonusInfo = homeData.cml;
                    }

                    this.stampCardLBInfo = null;
                    if (homeData.stamp != null && homeData.stamp.login == 1)
                    {
                        this.stampCardLBInfo = homeData.stamp;
                    }

                    // A zero bingo flag removes the bingo button. A non-zero flag with a zero
                    // number leaves the balloon as it is.
                    if (homeData.bng.flg != 0)
                    {
                        if (homeData.bng.num != 0)
                        {
                            this.SetMisBingoNumber(homeData.bng.num);
                        }
                    }
                    else if (this.btnMissionBingo != null)
                    {
                        GameObject.Destroy(this.btnMissionBingo.gameObject);
                        this.RemoveMenuBtn(this.btnMissionBingo);
                    }

                    this.SetPvPCost(homeData.pvp.life);
                    // A closed PvP period shows its start and end times and dims the PvP icon.
                    if(homeData.pvp.info.is_open == 0)
                    {
                        this.coolTimeMsg.enabled = true;
                        this.coolTimeMsg.text = "クールタイム中\n" + homeData.pvp.cool.start + "～" + homeData.pvp.cool.end;
                        this.pvpIcon.color = HMDefine.PVPIconHideColor;
                    }
                    this.SetRaidCost(homeData.raid.life, homeData.alarm.encount);

                    //通信画面にもアラート表示をしなければならない
                    this.mainFunction.SetRaidAlarm(homeData.alarm);
                    //ホーム画面に遊撃要塞のアラートを表示させる
                    this.SetRaidAlarm(homeData.alarm);

                    // A positive rescue count shows the notice image on the raid button.
                    if (homeData.raid.rescue > 0)
                    {
                        this.btnRaid.transform.FindChild("imgNotice").GetComponent<Image>().enabled = true;
                    }

                    if (homeData.adv != null)
                    {
                        //再生したかどうかのフラグに使用
                        this.homeAdvPlayFlag = (homeData.adv.flg == 1 && homeData.adv.file != null);
                        if (this.homeAdvPlayFlag)
                        {
                            this.homeAdvPlayScenario = homeData.adv.file;
                        }
                    }

                    PlayerPersonalDat playerPersonalData = JsonUtil.Deserialize<PlayerPersonalDat>(jsonString);
                    this.appData.homeTutorialType = (TutorialDef.HomeStartTutorial)homeData.tuto;
                    this.appData.playerPersonalData.ownedUnitCount = homeData.chara_num;
                    this.appData.playerPersonalData.ownedUnitLimit = homeData.chara_max;
                    this.appData.playerPersonalData.ownedEquipCount = homeData.arms_num;
                    this.appData.playerPersonalData.ownedEquipLimit = homeData.arms_max;
                    // Any tutorial state other than Combat marks the combat tutorial as done in
                    // the save data.
                    if (this.appData.homeTutorialType != TutorialDef.HomeStartTutorial.Combat)
                    {
                        this.appData.savedata.isCombatTutorialFinished = true;
                    }

                    // Any tutorial state other than None means a tutorial runs, and a suspended
                    // combat is then discarded.
                    this.tutorialFlag = !(this.appData.homeTutorialType == TutorialDef.HomeStartTutorial.None);
                    if (this.tutorialFlag)
                    {
                        this.appData.savedata.isCombatSuspendFlag = false;
                        this.appData.combatGameData.Clear();
                    }
                    //Tuto操作の誘導が無い時通常起動
                    if (this.tutorialFlag == false)
                    {
                        //チュートリアル中じゃない
                        this.appData.playerPersonalData.abl = homeData.abl;
                        this.mainFunction.CreateAblShowFocus();
                        this.mainFunction.UpdatePlayerAbl();
                    }

                    // Decides whether a suspended combat survives. Normal keeps it only when the
                    // server token is positive and equals the saved token. Maneuver and pvp always
                    // drop it. Raid keeps it while the suspend flag is set, and any other type
                    // drops it. Example: a saved normal combat with token 42 and tkn 42 keeps the
                    // flag, so FinishPrepare asks to resume; with tkn 0 it is cleared.
                    switch (this.appData.combatGameData.combatType)
                    {
                        case CombatDef.CombatMode.normal:
                        case CombatDef.CombatMode.maneuver:
                        case CombatDef.CombatMode.pvp:
                            {
                                if (homeData.tkn > 0)
                                {
                                    if (this.appData.combatGameData.token != homeData.tkn)
                                    {
                                        //set data miss-match
                                        this.appData.savedata.isCombatSuspendFlag = false;
                                        this.appData.combatGameData.Clear();
                                    }

                                    switch (this.appData.combatGameData.combatType)
                                    {
                                        case CombatDef.CombatMode.maneuver:
                                        case CombatDef.CombatMode.pvp:
                                            //機動戦/PVPの再会はサーバー側では強制的に撤退したことになる。
                                            this.appData.savedata.isCombatSuspendFlag = false;
                                            this.appData.combatGameData.Clear();
                                            break;
                                    }
                                }
                                else
                                {
                                    //no suspended combat
                                    this.appData.savedata.isCombatSuspendFlag = false;
                                    this.appData.combatGameData.Clear();
                                }
                                break;
                            }
                        case CombatDef.CombatMode.raid:
                            {
                                if (this.appData.savedata.isCombatSuspendFlag == false)
                                {
                                    this.appData.combatGameData.Clear();
                                }
                                break;
                            }
                        default:
                            this.appData.savedata.isCombatSuspendFlag = false;
                            this.appData.combatGameData.Clear();
                            break;
                    }
                    // News pops up at startup only outside the tutorial and when it has not been
                    // read already. The list itself is always stored for the news button.
                    if (this.tutorialFlag == false && this.appData.isReadNews == false)
                    {
                        this.newsFlag = (homeData.news != null && homeData.news.Count > 0);
                    }
                    this.newsInfoList = homeData.news;
                    this.eventInfoList = homeData.evnt;

                    // Below level 5 the maneuver button is locked; outside the tutorial it also
                    // shows its lock info.
                    if (playerPersonalData.lv < 5)
                    {
                        this.btnManeuver.IsEnable = false;
                        if (this.tutorialFlag == false)
                        {
                            this.btnManeuver.SetLockInfo(HomeManeuversButton.LockInfo.None);
                        }
                    }
                    if (playerPersonalData.lv < GIMMICK_OPEN_LV)
                    {
                        this.btnPvP.IsEnable = false;
                        if (this.tutorialFlag == false)
                        {
                            this.btnPvP.GetComponent<BaloonCtrl>().PlayAnim();
                        }
                    }
                    // A count of zero or less disables the reward button; a positive one shows the
                    // number and plays the balloon animation.
                    this.rewardCount = homeData.rct;
                    if (this.rewardCount <= 0)
                    {
                        //fix btn display 
                        this.btnReward.IsEnable = false;
                    }
                    else
                    {
                        this.btnReward.SetNumber(this.rewardCount);
                        this.btnReward.transform.FindChild("baloon").GetComponent<Animator>().Play(HMDefine.HashIDBaloonAnim);
                    }

                    // Either limited production being open shows the investigation balloon.
                    if (playerPersonalData.limited.is_open != 0 || playerPersonalData.arms_make_limited.is_open != 0)
                    {
                        this.btnInvestigation.transform.FindChild("baloon/dispNumText").GetComponent<Text>().enabled = true;
                        this.btnInvestigation.transform.FindChild("baloon").GetComponent<Image>().enabled = true;
                        this.btnInvestigation.transform.FindChild("baloon").GetComponent<Animator>().Play(HMDefine.HashIDBaloonAnim);
                    }

                    if (playerPersonalData.leader != null)
                    {
                        // A leader without a name or image counts as no leader. The fallback stand
                        // image and voice are then used, and sally reports a missing leader.
                        if (string.IsNullOrEmpty(playerPersonalData.leader.name) || string.IsNullOrEmpty(playerPersonalData.leader.img))
                        {
                            playerPersonalData.leader = null;
                        }
                    }
                    this.appData.playerPersonalData.leader = playerPersonalData.leader;
                    this.appData.playerPersonalData.lv = playerPersonalData.lv;
                    this.appData.playerPersonalData.title = playerPersonalData.title;
                    this.appData.playerPersonalData.mat = playerPersonalData.mat;
                    this.appData.playerPersonalData.name = playerPersonalData.name;
                    this.appData.playerPersonalData.furnitures = playerPersonalData.furnitures;
                    this.mainFunction.PlayerAmmo = this.appData.playerPersonalData.mat.amm.ToString();
                    this.mainFunction.PlayerFuel = this.appData.playerPersonalData.mat.fuel.ToString();
                    this.mainFunction.PlayerSteel = this.appData.playerPersonalData.mat.steel.ToString();
                    this.mainFunction.PlayerName = this.appData.playerPersonalData.name;
                    this.mainFunction.PlayerLv = this.appData.playerPersonalData.lv.ToString();
                    this.mainFunction.PlayerGrade = this.appData.playerPersonalData.title;

                    string leaderUnitVoiceName = string.Empty;
                    int leaderUnitMariageState = 0;

                    //構成に居ないと、強制になるので。
                    if (this.appData.playerPersonalData.leader == null)
                    {
                        // Fallback voice name used when there is no leader.
                        leaderUnitVoiceName = "bg_00001";
                        leaderUnitMariageState = 0;
                    }
                    else
                    {
                        leaderUnitVoiceName = this.appData.playerPersonalData.leader.voice;
                        leaderUnitMariageState = this.appData.playerPersonalData.leader.mrg;
                    }

                    // Paths are added in the order LoadLeaderUnitImage reads them back by index.
                    this.loadAssetPathList.Clear();
                    this.loadAssetPathList.Add(this.GetLeaderUnitStandImagePath());	//1番目　画像
                    string assetName = leaderUnitVoiceName + VoiceDef.VoiceClass._leader_voice;
                    assetName = VoiceDef.ConvertAssetBaseName(assetName, leaderUnitMariageState);
                    string typeAssetPath = VoiceDef.GetVoiceRootPath(leaderUnitVoiceName) + assetName;
                    this.loadAssetPathList.Add(typeAssetPath);//	//2番目　リーダ艦ボイス

                    // The third path exists only when a dispatch result is queued.
                    if (this.dispatchResultList.Count > 0)
                    {
                        assetName = this.dispatchResultList [0].leader + VoiceDef.VoiceClass._leader_voice;
                        assetName = VoiceDef.ConvertAssetBaseName(assetName, this.dispatchResultList [0].mrg);
                        typeAssetPath = VoiceDef.GetVoiceRootPath(this.dispatchResultList [0].leader) + assetName;
                        this.loadAssetPathList.Add(typeAssetPath);
                    }

                    //イベントバナー
                    if (this.tutorialFlag == false || this.appData.homeTutorialType == TutorialDef.HomeStartTutorial.Finish)
                    {
                        if (this.eventInfoList != null && this.eventInfoList.Count > 0)
                        {
                            this.pnlEventBanner.IsVisible = true;
                            this.pnlEventBanner.StartPreloadBanner(this.eventInfoList);
                            this.prepareStep = PrepareSceneStep.LoadEventBannerImage;
                        }
                        else
                        {
                            this.pnlEventBanner.IsVisible = false;

                            this.bundleManager.LoadAssetBundles(this.loadAssetPathList.ToArray());

                            this.prepareStep = PrepareSceneStep.LoadLeaderUnitImage;
                        }
                    }
                    else
                    {
                        this.pnlEventBanner.IsVisible = false;

                        this.bundleManager.LoadAssetBundles(this.loadAssetPathList.ToArray());

                        this.prepareStep = PrepareSceneStep.LoadLeaderUnitImage;
                    }
                    // A positive order count shows the number in the order button's balloon.
                    if (homeData.odr.num > 0)
                    {
                        this.btnOrder.transform.FindChild("baloon").GetComponent<Image>().enabled = true;
                        this.btnOrder.transform.FindChild("baloon/dispNumText").GetComponent<Text>().enabled = true;
                        this.btnOrder.transform.FindChild("baloon/dispNumText").GetComponent<Text>().text = homeData.odr.num.ToString();
                        this.btnOrder.transform.FindChild("baloon").GetComponent<Animator>().Play(HMDefine.HashIDBaloonAnim);
                    }
                    //まだこっちは内容がかわんねーから特に工夫せんでいい
                    //非チュートリアル中はここで上書きされる。
                    this.uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().SetStringAndStartMove(homeData.ebb);
                    //チュートリアル中は流さない。
                    if (this.tutorialFlag)
                    {
                        this.uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().HideText();
                    }

                    //【拡張】ライフサイクルリンク
                    this.btnLifeCycle.gameObject.SetActive(this.appData.playerPersonalData.lv <= LIFECYCLE_DISP_MAX_LV);
                    this.btnLifeCycle.IsEnable = (this.tutorialFlag == false);

                    //【拡張】LoBiボタン
                    if (this.btnLobiCommunity != null)
                    {
                        // When the life-cycle button is hidden, the community button takes its
                        // position.
                        if (this.btnLifeCycle.gameObject.activeSelf == false)
                        {
                            //Lobiを上に詰める
                            this.btnLobiCommunity.transform.position = this.btnLifeCycle.transform.position;
                        }

                        this.btnLobiCommunity.IsEnable = (this.tutorialFlag == false);
                    }
                    break;
                }
            case PrepareSceneStep.LoadEventBannerImage:
                // Waits for the banner preload, then starts the bundle loads queued in the
                // previous step.
                if (this.pnlEventBanner.IsBannerLoaded)
                {
                    this.bundleManager.LoadAssetBundles(this.loadAssetPathList.ToArray());

                    this.prepareStep = PrepareSceneStep.LoadLeaderUnitImage;
                }
                break;
            case PrepareSceneStep.LoadLeaderUnitImage:	//アセットバンドル受信待ち
                {
                    // Reads the loaded bundles back in the order they were queued, with i walking
                    // the path list.
                    if (this.bundleManager.UpdateLoadState() == ABDef.LoadState.Success)
                    {
                        int i = 0;
                        this.characterImage.sprite = this.bundleManager.LoaderList [this.loadAssetPathList [i]].GetBundleAssets<Sprite>() [0];
                        i++;

                        string leaderUnitVoiceName = string.Empty;
                        int leaderUnitMariageState = 0;

                        //構成に居ないと、強制になるので。
                        if (this.appData.playerPersonalData.leader == null)
                        {
                            leaderUnitVoiceName = "bg_00001";
                        }
                        else
                        {
                            leaderUnitVoiceName = this.appData.playerPersonalData.leader.voice;
                            leaderUnitMariageState = this.appData.playerPersonalData.leader.mrg;
                        }
                        string voiceAssetName = VoiceDef.GetVoiceAssetBaseName(leaderUnitVoiceName);
                        // The event variants of the idle and touch voices are used only when
                        // IsUseEventVoice matches this leader.
                        if(this.IsUseEventVoice(voiceAssetName))
                        {
                            this.voiceSoliloquy = bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_waiting_ev, leaderUnitMariageState));
                            this.voiceTouch = bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_touch_ev, leaderUnitMariageState));
                        }
                        else
                        {
                            this.voiceSoliloquy = bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_waiting, leaderUnitMariageState));
                            this.voiceTouch = bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_touch, leaderUnitMariageState));
                        }

                        // Homecoming voice: the start voice while appData.isAfterStarting is set,
                        // cleared here so it plays once. An unmarried leader gets the normal
                        // homecoming voice. A married leader gets a random choice between the
                        // marriage line and the normal one.
                        if (this.appData.isAfterStarting)
                        {
                            this.voiceHomeComing = bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._start, leaderUnitMariageState));
                            this.appData.isAfterStarting = false;
                        }
                        else if (leaderUnitMariageState == 0)
                        {
                            this.voiceHomeComing = bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_come, leaderUnitMariageState));
                        }
                        else
                        {
                            this.voiceHomeComing = MathUtil.GetProbabilityBool(MARRIAGE_BACK_VOICE_PROB, MARRIAGE_BACK_VOICE_BASE_COUNT) ?
                                bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_marriage, leaderUnitMariageState))
                                : bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceAssetName, VoiceDef.VoiceType._home_come, leaderUnitMariageState));
                        }

                        // Moves on to the dispatch voice bundle, which is present only when a
                        // result is queued.
                        i++;
                        if (this.dispatchResultList.Count > 0)
                        {
                            VoiceDef.VoiceType voiceType = (VoiceDef.VoiceType)(this.dispatchResultList [0].res == DISPATCH_RESULT_COMP ? VoiceDef.VoiceType._reg : VoiceDef.VoiceType._del);
                            this.dispatchedLeaderVoice = bundleManager.LoaderList[this.loadAssetPathList[i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(this.dispatchResultList [0].leader, voiceType, this.dispatchResultList [0].mrg));
                        }

                        // The loaded bundles are released once the sprite and clips have been
                        // taken from them.
                        this.bundleManager.ReleaseLoaderList();

                        // Coming back from the opening or room rearranging scene behind the loader
                        // skips the furniture preload. The furniture object survives a trip to the
                        // room rearranging scene because OnDestroy keeps it.
                        if (this.sceneLoader.IsLoaderActive())
                        {
                            if (this.sceneLoader.PrevSceneName == "OpeningView" ||
                                this.sceneLoader.PrevSceneName == "RearrangeRoomView")
                            {
                                if (this.tutorialFlag)
                                {
                                    this.LoadTutorialOperatorImage();
                                    this.prepareStep = PrepareSceneStep.LoadOperatorImage;
                                    break;
                                }
                                this.prepareStep = PrepareSceneStep.Prepared;
                                break;
                            }
                        }

                        this.prepareStep = PrepareSceneStep.LoadFunitureImages;
                        this.furnituresSetting.StartPreload(this.appData.playerPersonalData.furnitures);
                    }
                    break;
                }
            case PrepareSceneStep.LoadFunitureImages:
                // IsAutoSetOnPreloadFinished reports when the furniture is in place; a tutorial
                // then also needs the operator image.
                if (this.furnituresSetting.IsAutoSetOnPreloadFinished())
                {
                    if (this.tutorialFlag)
                    {
                        //チュートリアル同時にアセット呼び出し
                        this.LoadTutorialOperatorImage();
                        this.prepareStep = PrepareSceneStep.LoadOperatorImage;
                        break;
                    }
                    this.prepareStep = PrepareSceneStep.Prepared;
                }
                break;
            case PrepareSceneStep.LoadOperatorImage://アセットバンドル受信待ち（チュートリアル中のみ）
                if (this.bundleManager.UpdateLoadState() == ABDef.LoadState.Success)
                {
                    // The first sprite of the operator bundle is kept and the bundle released.
                    this.operatorStandImage = this.bundleManager.LoaderList[this.operatorStandImagePath].GetBundleAssets<Sprite>()[0];
                    //これ以降このバンドルアセット生で使わねぇーから下記
                    this.bundleManager.ReleaseLoaderList();
                    this.prepareStep = PrepareSceneStep.Prepared;
                }
                break;
            case PrepareSceneStep.Prepared:
                //シーンローダーのロード画面を閉じる
                if (this.sceneLoader.IsLoaderActive())
                {
                    // Waits for the scene loader to finish closing, and makes the overlay fully
                    // transparent at the same time.
                    if (this.sceneLoader.CloseLoader())
                    {
                        this.imgOverlay.SetAlpha(0);
                        this.prepareStep = PrepareSceneStep.FinishPrepare;
                    }
                }
                else
                {
                    this.prepareStep = PrepareSceneStep.FinishPrepare;
                    break;
                }
                break;
            case PrepareSceneStep.FinishPrepare:
                //メニューパネルの読み込み処理
                this.MainFunctionToSetMyChild();
                if (this.sceneLoader.IsLoaderActive() == false)
                {
                    this.loadPanel.Hide(0.2f);
                }

                // A suspended combat stops the normal start. Its data is loaded and a confirm
                // popup asks whether to resume. Preparation then idles in WaitOtherEvent until
                // ClosedConfirmResumeCombat runs.
                if (this.appData.savedata.isCombatSuspendFlag)//static変数から読んできている
                {
                    this.appData.LoadCombatGamedata();
                    //コンバットの再開確認
                    this.combatResumePopup = GameObject.Instantiate(Resources.Load<GeneralConfirmPopup>("Prefabs/Common/Popup/GeneralConfirmPopup"));
                    this.combatResumePopup.transform.SetParent(this.uiRoot);
                    this.combatResumePopup.transform.localScale = Vector3.one;
                    this.combatResumePopup.transform.localPosition = Vector3.zero;
                    this.combatResumePopup.Show("中断データ", HMDefine.CombatResumeMessage, this.ClosedConfirmResumeCombat);
                    this.isLockScreen = true;
                    this.prepareStep = PrepareSceneStep.WaitOtherEvent;
                }
                else
                {
                    this.viewAnimator.SetBool("isPrepared", true);
                    this.characterImage.enabled = true;
                    if (this.tutorialFlag)
                    {
                        this.SetTutorialPanel();
                    }

                    if (this.tutorialFlag == false)
                    {
                        // Outside the tutorial, a flagged ADV scenario plays before anything else;
                        // otherwise the startup popup chain begins.
                        if (this.homeAdvPlayFlag)//非チュートリアル中で自動再生ADVがフラグあり
                        {
                            this.eventUpdateFlag = true;
                            this.eventPanel = GameObject.Instantiate(Resources.Load<EventBase>("Prefabs/Event/EventADVBase"));
                            this.eventPanel.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.transform.FindChild("globalBoxCanvas"));
                            this.eventPanel.transform.SetAsFirstSibling();
                            this.eventPanel.transform.localScale = Vector3.one;
                            this.eventPanel.transform.localPosition = Vector3.zero;
                            this.eventPanel.Init(EventBase.Action.HomePlayEvent, this.homeAdvPlayScenario);
                        }
                        else
                        {
                            this.CheckHomeStartupSteps();//通常再開時のロジック
                        }
                    }
                    this.soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
                    // The main display unlocks only when no startup popup was opened.
                    if (this.dispatchResPopup == null && this.loginBonusPopup == null && totalLoginBonusPopup == null && this.stampCardLBPopup == null && this.newsPopup == null)
                    {
                        this.isLockScreen = false;
                    }
                    return true;
                }
                break;
            case PrepareSceneStep.WaitOtherEvent:
                break;
            // Runs after an evacuation result is posted. The resume popup is hidden. On success
            // the combat close is reported, and the saved combat is cleared and saved. Whatever
            // the result, home data is then requested again and parsed as at first load.
            case PrepareSceneStep.WaitCombatCloseResponse:
                if (this.netManager.WWWState == WWWDef.WWWState.Finish)
                {
                    this.combatResumePopup.Hide();
                    if (this.netManager.Result == WWWDef.Result.Success)
                    {
                        //送信成功．ここでの送信はサーバーから切ることを意味する。
                        //一応不具合が起きててもユーザーに分かるようにコンバット撤退にしておこう。
                        UAEventSender.SendCombatEvent(this.appData.combatGameData.combatType, UAEventSender.CombatEvent.Finish, this.appData.combatGameData.turnCount);
                        int stageId;
                        switch (this.appData.combatGameData.combatType)
                        {
                            case CombatDef.CombatMode.raid:
                                // Stage id sent with the close event: -1 for raid, the random map
                                // id for maneuver and pvp, the sortie id otherwise.
                                stageId = -1;
                                break;
                            case CombatDef.CombatMode.maneuver:
                            case CombatDef.CombatMode.pvp:
                                stageId = this.appData.combatGameData.randomMapID;
                                break;
                            default:
                                stageId = this.appData.combatGameData.sortieid;
                                break;
                        }
                        GoogleAnalyticsEventSender.SendCombatCloseEvent(
                            this.appData.combatGameData.combatType,
                            CombatDef.Result.Lose,
                            CombatDef.CombatCloseReason.Evacuation,
                            stageId,
                            this.appData.combatGameData.turnCount);

                        this.appData.combatGameData.Clear();
                        this.appData.SaveCombatGamedata();
                        this.appData.savedata.isCombatSuspendFlag = false;
                        this.appData.Save();
                    }
                    if (!this.noConnectingMode)
                    {
                        this.netManager.PostRequest(WWWDef.APIType.HomeInfo);
                    }
                    this.loadPanel.ShowUp(0.2f);
                    this.prepareStep = PrepareSceneStep.WaitHomeDataResponse;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Builds one light per point of max, 20 units apart, lit for the first now points and black
    /// for the rest. Example: max 5 and now 3 give lights at x 0, 20 and 40 lit, and at 60 and 80
    /// black. Lights are added to the parent, not replaced.
    /// </summary>
    private void SetPvPCost(CostInfo pvpCost)
    {
        for (int i = 0; i < pvpCost.max; i++)
        {
            Image costLight = GameObject.Instantiate<Image>(Resources.Load<Image>("Prefabs/HomeView/CostLight"));
            costLight.transform.SetParent(this.transBCCosts);
            costLight.transform.localScale = Vector3.one;
            costLight.transform.localPosition = new Vector3(20 * i, 0, 0);
            if (i < pvpCost.now)
            {
                costLight.color = HMDefine.EventTxtColor[2];
            }
            else
            {
                costLight.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Same layout as SetPvPCost. Lit points use colour 2 when encount is zero and colour 0 when it
    /// is non-zero.
    /// </summary>
    private void SetRaidCost(CostInfo raidCost, int encount = 0)
    {
        for (int i = 0; i < raidCost.max; i++)
        {
            Image costLight = GameObject.Instantiate<Image>(Resources.Load<Image>("Prefabs/HomeView/CostLight"));
            costLight.transform.SetParent(this.transRCTrans);
            costLight.transform.localScale = Vector3.one;
            costLight.transform.localPosition = new Vector3(20 * i, 0, 0);
            if (i < raidCost.now)
            {
                if (encount == 0)
                {
                    costLight.color = HMDefine.EventTxtColor[2];
                }
                else
                {
                    costLight.color = HMDefine.EventTxtColor[0];
                }
            }
            else
            {
                costLight.color = Color.black;
            }
        }
    }

    // 遊撃演習アラートの制御
    private void SetRaidAlarm(RaidAlarm alm)
    {
        // With encount zero, the raid icon takes colour 0 and the sally button shows the alarm
        // level for alm.per. The levels are 4 at 100 or more, 3 at 80 or more, 2 at 60 or more,
        // and 1 below 60. Each level sets the scrolling message, sally icon colour and blink
        // colour of that index; for example, per 85 gives level 3. With encount non-zero, the raid
        // button uses level 4 colours and the sally icon colour 0.
        var imgIcon = this.btnRaid.transform.FindChild("imgIcon").GetComponent<Image>();
        var imgIcon2 = this.btnSally.transform.FindChild("imgIcon").GetComponent<Image>();
        var imgMsg = this.btnSally.transform.FindChild("Messages").GetComponent<MoveText>();
        if (alm.encount == 0)
        {
            // 非出現中
            imgIcon.color = HMDefine.RaidAlarmColor[0];
            // アラート値			
            if (alm.per >= 100)
            {
                imgMsg.SetStringAndStartMove("警報値【危】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[4]);
                imgIcon2.color = HMDefine.RaidAlarmColor[4];
                this.btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[4];
            }
            else if (alm.per >= 80)
            {
                imgMsg.SetStringAndStartMove("警報値【高】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[3]);
                imgIcon2.color = HMDefine.RaidAlarmColor[3];
                this.btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[3];
            }
            else if (alm.per >= 60)
            {
                imgMsg.SetStringAndStartMove("警報値【中】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[2]);
                imgIcon2.color = HMDefine.RaidAlarmColor[2];
                this.btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[2];
            }
            else
            {
                imgMsg.SetStringAndStartMove("警報値【低】マグマ軍の遊撃要塞を観測しました。", HMDefine.RaidAlarmColor[1]);
                imgIcon2.color = HMDefine.RaidAlarmColor[1];
                this.btnSally.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[1];
            }
        }
        else
        {
            // 演出中
            imgMsg.SetStringAndStartMove("マグマ軍の遊撃要塞出現中", HMDefine.RaidAlarmColor[4]);
            imgIcon2.color = HMDefine.RaidAlarmColor[0];
            imgIcon.color = HMDefine.RaidAlarmColor[4];
            this.btnRaid.transform.FindChild("imgBlink").GetComponent<Image>().color = HMDefine.RaidAlarmDarkColor[4];
        }
    }

    /// <summary>
    /// Shows at most one startup popup per call, in a fixed priority: daily bonus, total bonus,
    /// beginner bonus, extra bonus, stamp card, dispatch results, news. It returns true when it
    /// opened one. Each popup's close callback clears its data and calls this again, so the popups
    /// appear one after another. When none is left it plays the homecoming voice and, right after
    /// the final tutorial, starts the bingo flow; it then returns false.
    /// </summary>
    private bool CheckHomeStartupSteps()
    {
        if (this.loginBonusInfo != null)
        {
            this.ShowLoginBonusPopup();
            return true;
        }

        if (this.totalLoginBonusInfo != null)
        {
            this.ShowTotalLoginBonusPopup();
            return true;
        }

        if (this.beginneLBInfo != null)
        {
            this.ShowBeginnerLoginBonusPopupp();
            return true;
        }

        if (this.ExtraLBInfo != null)
        {
            this.ShowBigUpdateLBPopup();
            return true;
        }

        if (this.stampCardLBInfo != null)
        {
            this.ShowStampCardLBPopup();
            return true;
        }

        if (this.dispatchResultList.Count > 0)
        {
            this.ShowDispatchResultPopup();
            return true;
        }

        if (newsFlag)
        {
            this.ShowNewsPopup();
            return true;
        }

        this.soundManager.PlayVoice(this.voiceHomeComing);
        if (this.isTutorialEnd)
        {
            this.hmmode = HM_MODE_MISSION_BINGO;
            // On the two listed platforms the bingo step waits for the tutorial-finish request in
            // WaitForPFTutorialFinish, with the screen locked meanwhile.
            if (WWWDef.GetPlatformCode() == PFCODE_GREE || WWWDef.GetPlatformCode() == PFCODE_DMM)
            {
                this.hmstep = HM_STEP_HOME_POPUP_TUTORIAL_FINISH_REWARD;
                this.isLockScreen = true;
                this.StartCoroutine(this.WaitForPFTutorialFinish());
            }
            else
            {
                this.hmstep = HM_STEP_HOME_POPUP_MISSION_BINGO_SHOW;
                this.uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().StartMove();
            }
        }
        return false;
    }

    /// <summary>
    /// Posts the tutorial-finish request and yields each frame until the request is finished, then
    /// unlocks and moves to the bingo step. The request's result is not checked.
    /// </summary>
    private IEnumerator WaitForPFTutorialFinish()
    {
        this.netManager.PostRequest(WWWDef.APIType.PFTutorialFinish);
        while (this.netManager.WWWState != WWWDef.WWWState.Finish)
        {
            yield return null;
        }
        this.isLockScreen = false;
        this.hmstep = HM_STEP_HOME_POPUP_MISSION_BINGO_SHOW;
        this.uiRoot.FindChild("OrderInfo/TopMessageWindow/Messages").GetComponent<MoveText>().StartMove();
    }

    #endregion

    //遷移用パス作り
    private string GetLeaderUnitStandImagePath()
    {
        // Stand image path for the leader, or a fixed fallback path when there is no leader. The
        // leader's image depends on its damage state.
        if (this.appData.playerPersonalData.leader == null)
        {
            return "/Images/Character/Stand/bg_00001_StandL_01";
        }
        return UnitDef.GetStandImagePath((UnitDef.UnitState)this.appData.playerPersonalData.leader.state, this.appData.playerPersonalData.leader.img);
    }

    //【拡張】
    public bool IsUseEventVoice(string leaderName)
    {
        // Uses the url of the currently selected banner's event. Only one event url is matched,
        // and for it IsGifuEventCharaVoice decides per leader. With no events the result is false.
        if (this.eventInfoList != null && this.eventInfoList.Count > 0)
        {
            switch (this.eventInfoList [this.pnlEventBanner.selectedBanner].url)
            {
                case "gifu_op":
                    return IsGifuEventCharaVoice(leaderName);
                default:
                    break;
            }
        }
        return false;
    }
    //イベント参加中の艦娘キャラクターリスト
    private bool IsGifuEventCharaVoice(string leaderName)
    {
        // True only for the single listed leader name.
        switch (leaderName)
        {
            case "bg_20029":
                return true;
            default:
                break;
        }
        return false;
    }

    #region インフォメーション系記述
    /// <summary>
    /// Rebuilds the order panel and orderInfoList from the infos. An empty or null list only
    /// disables the panel and leaves orderInfoList as it was.
    /// </summary>
    private void SetOrderLineSet(List<HMOrderInfo> infos)
    {
        if (infos == null || infos.Count <= 0)
        {
            this.infoPanelOrder.IsEnable = false;
            return;
        }

        this.infoPanelOrder.ClearAllInfo();
        this.orderInfoList.Clear();
        foreach (HMOrderInfo info in infos)
        {
            OrderInfoRate infoRate = new OrderInfoRate(info);
            this.orderInfoList.Add(infoRate);
            this.infoPanelOrder.SetChildPanel(infoRate);
        }
    }

    /// <summary>
    /// Same pattern as SetOrderLineSet, for the repair panel and repairInfoList.
    /// </summary>
    private void SetRepairLineInfo(List<RepairLineInfo> infos)
    {
        if (infos == null || infos.Count <= 0)
        {
            this.infoPanelRepair.IsEnable = false;
            return;
        }

        this.infoPanelRepair.ClearAllInfo();
        this.repairInfoList.Clear();
        foreach (RepairLineInfo info in infos)
        {
            RepairLineTimer timer = new RepairLineTimer(info);
            this.repairInfoList.Add(timer);
            this.infoPanelRepair.SetChildPanel(timer);
        }
    }

    /// <summary>
    /// Same pattern, for investigations. The badge is turned on when any timer has already reached
    /// zero remaining time, and off otherwise.
    /// </summary>
    private void SetInvestigationInfo(List<InvestigationLineInfo> infos)
    {
        if (infos == null || infos.Count <= 0)
        {
            this.infoPanelInvestigation.IsEnable = false;
            return;
        }
        this.infoPanelInvestigation.ClearAllInfo();
        this.investInfoList.Clear();
        bool badgeFlag = false;
        foreach (InvestigationLineInfo info in infos)
        {
            InvestigationLineTimer invTimer = new InvestigationLineTimer(info);
            this.investInfoList.Add(invTimer);
            if (invTimer.CurrentRemainTime <= 0)
            {
                badgeFlag = true;
            }
            this.infoPanelInvestigation.SetChildPanel(invTimer);
        }
        this.infoPanelInvestigation.ImageBadge.enabled = badgeFlag;
    }

    /// <summary>
    /// Same pattern, for the dispatch panel and dispatchInfoList.
    /// </summary>
    private void SetDispathInfo(List<DispatchInfo> infos)
    {
        if (infos == null || infos.Count <= 0)
        {
            this.infoPanelDispatch.IsEnable = false;
            return;
        }

        this.infoPanelDispatch.ClearAllInfo();
        this.dispatchInfoList.Clear();
        foreach (DispatchInfo info in infos)
        {
            DispatchTimer timer = new DispatchTimer(info);
            this.dispatchInfoList.Add(timer);
            this.infoPanelDispatch.SetChildPanel(timer);
        }
    }

    /// <summary>
    /// Animation callback after an info panel has slid in: shows the requested panel's content and
    /// unlocks the main display.
    /// </summary>
    public void FinishShowUpInfoPanelShift()
    {
        switch (this.reqInfoType)
        {
            case HMDefine.InfoType.Investigation:
                this.infoPanelInvestigation.ShowInfo();
                break;
            case HMDefine.InfoType.RepairLine:
                this.infoPanelRepair.ShowInfo();
                break;
            case HMDefine.InfoType.Dispatch:
                this.infoPanelDispatch.ShowInfo();
                break;
            case HMDefine.InfoType.Order:
                this.infoPanelOrder.ShowInfo();
                break;
        }
        this.isLockScreen = false;
    }

    /// <summary>
    /// Animation callback after the panel has been hidden: clears the animator bool for the
    /// requested panel and re-enables the event banner if it is visible.
    /// </summary>
    public void FinishHideInfoPanel()
    {
        switch (this.reqInfoType)
        {
            case HMDefine.InfoType.Investigation:
                this.viewAnimator.SetBool("ShowUpInvestigation", false);
                break;
            case HMDefine.InfoType.RepairLine:
                this.viewAnimator.SetBool("ShowUpRepairLine", false);
                break;
            case HMDefine.InfoType.Dispatch:
                this.viewAnimator.SetBool("ShowUpDispatch", false);
                break;
            case HMDefine.InfoType.Order:
                this.viewAnimator.SetBool("ShowUpOrder", false);
                break;
        }
        if (this.pnlEventBanner.IsVisible)
        {
            this.pnlEventBanner.IsEnable = true;
        }
    }

    /// <summary>
    /// Tap handler for the info panels. Investigation opens the investigation scene on weapon and
    /// girl production; order opens the order list. Repair and dispatch taps do nothing here.
    /// </summary>
    public void ActFromInfoPanel(HMDefine.InfoType type)
    {
        switch (type)
        {
            case HMDefine.InfoType.Investigation:
                this.sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.WeaponGirlMake;
                this.LoadSceneEvent("InvestigationView");
                break;
            case HMDefine.InfoType.Order:
                this.LoadSceneEvent("OrderListView");
                break;
        }
    }
    #endregion

    #region 共通ポップアップ処理群
    /// <summary>
    /// Drops the result just shown. If more remain, the dispatch reload mode loads the next
    /// leader's voice and then shows the next popup. Otherwise the startup chain continues, and the
    /// screen unlocks when nothing else opens. Example: two results give popup, reload, popup, then
    /// the next startup step.
    /// </summary>
    public void ClosedDispatchResultPopup(int act)
    {
        this.dispatchResultList.RemoveAt(0);
        GameObject.Destroy(this.dispatchResPopup.gameObject);
        this.dispatchResPopup = null;
        if (this.dispatchResultList.Count > 0)
        {
            this.hmmode = HM_MODE_DISPATCH_RELOAD;
            this.dispatchReloadStep = HMDefine.DisPatchReloadStep.Start;
            this.loadPanel.ShowUp(0f);
            return;
        }
        if (this.CheckHomeStartupSteps())
        {
            return;
        }
        this.isLockScreen = false;
    }

    /// <summary>
    /// The extra bonus used the shared total-bonus popup field, so that field is destroyed and
    /// cleared along with the extra bonus data.
    /// </summary>
    public void ClosedExtraLBPopup(int act)
    {
        GameObject.Destroy(this.totalLoginBonusPopup.gameObject);
        this.totalLoginBonusPopup = null;
        this.ExtraLBInfo = null;
        if (this.CheckHomeStartupSteps())
        {
            return;
        }
        this.isLockScreen = false;
    }

    /// <summary>
    /// Clears the daily bonus so the next startup step can run.
    /// </summary>
    public void ClosedLoginBonusPopup(int act)
    {
        GameObject.Destroy(this.loginBonusPopup.gameObject);
        this.loginBonusPopup = null;
        this.loginBonusInfo = null;
        if (this.CheckHomeStartupSteps())
        {
            return;
        }
        this.isLockScreen = false;
    }

    /// <summary>
    /// Clears the total bonus so the next startup step can run.
    /// </summary>
    public void ClosedTotalLoginBonusPopup(int act)
    {
        GameObject.Destroy(this.totalLoginBonusPopup.gameObject);
        this.totalLoginBonusPopup = null;
        this.totalLoginBonusInfo = null;
        if (this.CheckHomeStartupSteps())
        {
            return;
        }
        this.isLockScreen = false;
    }

    /// <summary>
    /// The beginner bonus also used the shared total-bonus popup field.
    /// </summary>
    public void ClosedBeginnerLoginBonusPopup(int act)
    {
        GameObject.Destroy(this.totalLoginBonusPopup.gameObject);
        this.totalLoginBonusPopup = null;
        this.beginneLBInfo = null;
        if (this.CheckHomeStartupSteps())
        {
            return;
        }
        this.isLockScreen = false;
    }

    /// <summary>
    /// Clears the stamp card so the next startup step can run.
    /// </summary>
    public void ClosedStampCardLBPopup(int act)
    {
        GameObject.Destroy(this.stampCardLBPopup.gameObject);
        this.stampCardLBPopup = null;
        this.stampCardLBInfo = null;
        if (this.CheckHomeStartupSteps())
        {
            return;
        }
        this.isLockScreen = false;
    }

    //ニュースバナー表示
    public void ClosedNewsPopup(int act)
    {
        // Startup news closed. A shop link marks news as read and leaves for the shop without
        // continuing the startup chain. Any other close marks news as read, unlocks, and lets
        // CheckHomeStartupSteps go on.
        DebugEx.Log("HMPopupScrollNews::ClosedNewsPopup()" + act);
        GameObject.Destroy(this.newsPopup.gameObject);
        this.newsPopup = null;
        if (act != 0)
        {
            HMPopupNews.NewsLink link = (HMPopupNews.NewsLink)act;
            switch (link)
            {
                //ショップへ遷移
                case HMPopupNews.NewsLink.ToShop:
                    this.appData.isReadNews = true;
                    this.newsFlag = false;
                    this.LoadSceneEvent("ShopView");
                    return;
            }
        }
        this.appData.isReadNews = true;//updateInfoでフラグが立ってた場合は飛ばす
        this.newsFlag = false;
        this.isLockScreen = false;
        if (this.CheckHomeStartupSteps())
        {
            return;
        }
    }

    /// <summary>
    /// News opened from the home button has closed. This unlocks and moves the news flow to EXIT,
    /// which returns to the main display on the next frame.
    /// </summary>
    public void ClosedHomeNewsPopup(int act)
    {
        DebugEx.Log("HMPopupScrollNews::ClosedNewsPopup()" + act);
        GameObject.Destroy(this.newsPopup.gameObject);
        this.newsPopup = null;
        this.isLockScreen = false;
        this.hmstep = HM_POPUP_NEWS_LIST_EXIT;
    }

    /// <summary>
    /// Returns the first failing check in order: too many units, too much equipment, no leader. A
    /// count equal to its limit passes; one above fails.
    /// </summary>
    private CommonDef.SallyError CheckSallyError()
    {
        if (this.appData.playerPersonalData.ownedUnitCount > this.appData.playerPersonalData.ownedUnitLimit)
        {
            return CommonDef.SallyError.UnitOver;
        }

        if (this.appData.playerPersonalData.ownedEquipCount > this.appData.playerPersonalData.ownedEquipLimit)
        {
            return CommonDef.SallyError.EquipOver;
        }

        if (this.appData.playerPersonalData.leader == null)
        {
            return CommonDef.SallyError.LeaderAbsence;
        }
        return CommonDef.SallyError.None;
    }

    /// <summary>
    /// Builds the message for the error type from the string table, filling in counts and limits
    /// for the two over-limit errors, and shows it on the global canvas.
    /// </summary>
    private void ShowUpSallyError(CommonDef.SallyError errorType)
    {
        if (errorType == CommonDef.SallyError.None)
        {
            return;
        }
        string tytle = AppData.GetStr(CommonRes.GenInfoText.SallyErrorTytle);
        string message = string.Empty;
        switch (errorType)
        {
            case CommonDef.SallyError.UnitOver:
                message = string.Format(AppData.GetStr(CommonRes.GenInfoText.UnitOverErrorMessage), this.appData.playerPersonalData.ownedUnitCount, this.appData.playerPersonalData.ownedUnitLimit);
                break;
            case CommonDef.SallyError.EquipOver:
                message = string.Format(AppData.GetStr(CommonRes.GenInfoText.EquipOverErrorMessgae), this.appData.playerPersonalData.ownedEquipCount, this.appData.playerPersonalData.ownedEquipLimit);
                break;
            case CommonDef.SallyError.LeaderAbsence:
                message = AppData.GetStr(CommonRes.GenInfoText.LeaderAbsenceMessage);
                break;
        }
        this.genInfoPopup = GameObject.Instantiate(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
        this.genInfoPopup.transform.SetParent(SingletonMonoBehaviour<GlobalBox>.Instance.GlobalCanvas);
        this.genInfoPopup.transform.localPosition = Vector3.zero;
        this.genInfoPopup.transform.localScale = Vector3.one;
        this.genInfoPopup.SetTitleAndMessage(tytle, message);
        this.genInfoPopup.Show(this.GenInfoPopCloased);
    }

    /// <summary>
    /// Shows the first queued result and plays its leader's voice. The voice was loaded for that
    /// same result, at startup or by UpdateDispatchReload.
    /// </summary>
    private void ShowDispatchResultPopup()
    {
        this.dispatchResPopup = GameObject.Instantiate(Resources.Load<DispatchResultPopup>("Prefabs/HomeView/Popup/DispatchResultPopup"));
        this.dispatchResPopup.transform.SetParent(this.uiRoot);
        this.dispatchResPopup.transform.localPosition = Vector3.zero;
        this.dispatchResPopup.transform.localScale = Vector3.one;
        this.dispatchResPopup.Show(this.dispatchResultList [0], this.ClosedDispatchResultPopup);
        this.soundManager.PlayVoice(this.dispatchedLeaderVoice);
    }

    /// <summary>
    /// Daily bonus popup, closed through ClosedLoginBonusPopup.
    /// </summary>
    private void ShowLoginBonusPopup()
    {
        this.loginBonusPopup = GameObject.Instantiate(Resources.Load<LoginBonusPopup>("Prefabs/HomeView/Popup/LoginBonusPopup"));
        this.loginBonusPopup.transform.SetParent(this.uiRoot);
        this.loginBonusPopup.transform.localPosition = Vector3.zero;
        this.loginBonusPopup.transform.localScale = Vector3.one;
        this.loginBonusPopup.Show(this.loginBonusInfo, this.ClosedLoginBonusPopup);
    }

    /// <summary>
    /// Total bonus popup in the shared field, closed through ClosedTotalLoginBonusPopup.
    /// </summary>
    private void ShowTotalLoginBonusPopup()
    {
        this.totalLoginBonusPopup = GameObject.Instantiate(Resources.Load<TotalLoginBonusPopup>("Prefabs/HomeView/Popup/ShortLoginBonusPopup"));
        this.totalLoginBonusPopup.transform.SetParent(this.uiRoot);
        this.totalLoginBonusPopup.transform.localPosition = Vector3.zero;
        this.totalLoginBonusPopup.transform.localScale = Vector3.one;
        this.totalLoginBonusPopup.Show(this.totalLoginBonusInfo, this.ClosedTotalLoginBonusPopup);
    }

    /// <summary>
    /// Beginner bonus in the shared field; SetBegginerLB switches the popup to its beginner form
    /// after Show.
    /// </summary>
    private void ShowBeginnerLoginBonusPopupp()
    {
        this.totalLoginBonusPopup = GameObject.Instantiate(Resources.Load<TotalLoginBonusPopup>("Prefabs/HomeView/Popup/ShortLoginBonusPopup"));
        this.totalLoginBonusPopup.transform.SetParent(this.uiRoot);
        this.totalLoginBonusPopup.transform.localPosition = Vector3.zero;
        this.totalLoginBonusPopup.transform.localScale = Vector3.one;
        this.totalLoginBonusPopup.Show(this.beginneLBInfo, this.ClosedBeginnerLoginBonusPopup);
        this.totalLoginBonusPopup.SetBegginerLB();
    }

    /// <summary>
    /// Extra bonus in the shared field; SetExtraLB switches the popup to its extra form after Show.
    /// </summary>
    private void ShowBigUpdateLBPopup()
    {
        this.totalLoginBonusPopup = GameObject.Instantiate(Resources.Load<TotalLoginBonusPopup>("Prefabs/HomeView/Popup/ShortLoginBonusPopup"));
        this.totalLoginBonusPopup.transform.SetParent(this.uiRoot);
        this.totalLoginBonusPopup.transform.localPosition = Vector3.zero;
        this.totalLoginBonusPopup.transform.localScale = Vector3.one;
        this.totalLoginBonusPopup.Show(this.ExtraLBInfo, this.ClosedExtraLBPopup);
        this.totalLoginBonusPopup.SetExtraLB();
    }

    /// <summary>
    /// Stamp card popup, closed through ClosedStampCardLBPopup.
    /// </summary>
    private void ShowStampCardLBPopup()
    {
        this.stampCardLBPopup = GameObject.Instantiate(Resources.Load<StampCardLBPopup>("Prefabs/HomeView/Popup/StampCardLBPopup"));
        this.stampCardLBPopup.transform.SetParent(this.uiRoot);
        this.stampCardLBPopup.transform.localPosition = Vector3.zero;
        this.stampCardLBPopup.transform.localScale = Vector3.one;
        this.stampCardLBPopup.Show(this.stampCardLBInfo, this.ClosedStampCardLBPopup);
    }

    /// <summary>
    /// Locks the screen first. isHomeBtn selects the close callback: true for the home-button flow,
    /// false for the startup chain. SetParent with false keeps the prefab's local layout.
    /// </summary>
    private void ShowNewsPopup(bool isHomeBtn = false)
    {
        DebugEx.Log("HMPopupScrollNews::ShowNewsPopup()");
        this.isLockScreen = true;
        this.newsPopup = GameObject.Instantiate(Resources.Load<HMPopupScrollNews>("Prefabs/HomeView/Popup/EventPopup/PopupScrollNews"));
        this.newsPopup.transform.SetParent(this.uiRoot, false);
        this.newsPopup.transform.localPosition = Vector3.zero;
        this.newsPopup.transform.localScale = Vector3.one;
        if (isHomeBtn)
        {
            this.newsPopup.Show(this.newsInfoList, this.ClosedHomeNewsPopup);
        }
        else
        {
            this.newsPopup.Show(this.newsInfoList, this.ClosedNewsPopup);
        }
    }

    /// <summary>
    /// Called when an ADV scenario finishes, ending ADV mode in Update. A banner ADV then opens the
    /// event main popup; the startup ADV only restores the menu BGM.
    /// </summary>
    public void SwitchAdvToEventMain(EventBase.Action act)
    {
        this.eventUpdateFlag = false;
        switch (act)
        {
            case EventBase.Action.PushBannerEvent://特定処理でタップされたらEventMain起動。自動イベントはNewsがShowしてるから特に通常起動
                this.hmmode = HM_MODE_EVENT;
                this.hmstep = HM_POPUP_EVENT_MAIN_SHOW;
                break;
            case EventBase.Action.HomePlayEvent:
                this.soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);
                break;
        }
    }

    //GeneralInfoPopupの破棄だけここでやってる。
    private void GenInfoPopCloased(int act)
    {
        // Closes the sally error popup and clears blinkBtn so the buttons are polled again.
        GameObject.Destroy(this.genInfoPopup.gameObject);
        this.genInfoPopup = null;
        this.isLockScreen = false;
        this.blinkBtn = null;
    }
    #endregion

    /// <summary>
    /// Resets the three completion flags and points the two panel callbacks at the flag setters. It
    /// then starts the hide or show animation of the top info and of the whole UI. The step
    /// HM_STEP_HOME_TO_CHARA_RECOVER waits until all three flags are true.
    /// </summary>
    private void StartUIShowHideAnimation(bool hideFlag)
    {
        this.isHideAnim = hideFlag;
        this.isFinishedPlayerInfoPanelAnim = false;
        this.isFinishedMaterialPanelAnim = false;
        this.isFinishedAllUIAnim = false;
        this.mainFunction.MaterialInfoPanel.AnimationFinished = this.FinishedMaterialPanelAnim;
        this.mainFunction.PlayerInfoPanel.AnimationFinished = this.FinishedPlayerPlanelAnim;
        if (hideFlag)
        {
            this.mainFunction.HideTopInfo();
            this.viewAnimator.SetBool("HideAllUIFlag", true);
        }
        else
        {
            this.mainFunction.DispTopInfo();
            this.viewAnimator.SetBool("ShowAllUIFlag", true);
        }
    }

    //MaterialPanel閉じて自動じゃなく手動で行えるように中途切れシーン移行用　本当はシーン移行終わったら自動で演出してもらいたい
    private void FinishedMaterialPanelHideAnim()
    {
        // End of the material panel hide started by sally, or a public call through
        // LoadSceneAreaSelect: captures the screen and loads the area select scene.
        this.TakeCapture();
        this.LoadSceneEvent("AreaSelectView");
    }

    public void LoadSceneAreaSelect()
    {
        this.FinishedMaterialPanelHideAnim();
    }

    private void FinishedMaterialPanelAnim()
    {
        this.isFinishedMaterialPanelAnim = true;
    }

    private void FinishedPlayerPlanelAnim()
    {
        this.isFinishedPlayerInfoPanelAnim = true;
    }

    /// <summary>
    /// Sets the whole-UI flag and clears the animator bool that started the animation, chosen by
    /// isHideAnim.
    /// </summary>
    private void FinishedMainUIAnim()
    {
        this.isFinishedAllUIAnim = true;
        if (this.isHideAnim)
        {
            this.viewAnimator.SetBool("HideAllUIFlag", false);
        }
        else
        {
            this.viewAnimator.SetBool("ShowAllUIFlag", false);
        }
    }

    #region 定期的な時間更新制御関連
    /// <summary>
    /// Ticks every timer; dispatch timers only tick. A repair that finishes for the current leader
    /// switches to the repair reload mode and stops the pass for this frame, leaving later timers
    /// for the next frame. A finishing investigation plays a sound and turns the badge and panel on
    /// only when the badge was off, so several finishing together play it once.
    /// </summary>
    public void UpdateInfomationTime()
    {
        foreach (DispatchTimer dispatch in this.dispatchInfoList)
        {
            if (dispatch.UpdateTimer())
            {
            }
        }

        foreach (RepairLineTimer repair in this.repairInfoList)
        {
            if (repair.UpdateTimer())
            {
                if (this.appData.playerPersonalData.leader != null && repair.UniqueID == this.appData.playerPersonalData.leader.uid)
                {
                    this.hmmode = HM_MODE_REPAIR_RELOAD;
                    this.repairReloadStep = HMDefine.RepairReloadStep.Start;
                    return;
                }
            }
        }

        foreach (InvestigationLineTimer inv in this.investInfoList)
        {
            if (inv.UpdateTimer())
            {
                if (this.infoPanelInvestigation.ImageBadge.enabled == false)
                {
                    // 間隔については適当に…
                    this.soundManager.PlaySE(GenAudioRes.SEClips.Invest);
                    this.infoPanelInvestigation.ImageBadge.enabled = true;
                    this.infoPanelInvestigation.IsEnable = true;
                }

            }
        }
    }

    /// <summary>
    /// ダイスパッチ演出終了後にボイス再生開始時にいい感じにする処理
    /// といってもwwwのレスポンスと同期とってロード掛けるだけ
    /// </summary>
    private void UpdateDispatchReload()
    {
        // Loads the voice bundle of the result now at the head of the queue and takes the _reg or
        // _del clip by result code. It then returns to the main mode and shows the next dispatch
        // popup.
        string assetName = string.Empty;
        string typeAssetPath = string.Empty;
        switch (this.dispatchReloadStep)
        {
            case HMDefine.DisPatchReloadStep.Start:
                this.loadAssetPathList.Clear();
                assetName = this.dispatchResultList [0].leader + VoiceDef.VoiceClass._leader_voice;
                assetName = VoiceDef.ConvertAssetBaseName(assetName, this.dispatchResultList [0].mrg);
                typeAssetPath = VoiceDef.GetVoiceRootPath(this.dispatchResultList [0].leader) + assetName;
                this.loadAssetPathList.Add(typeAssetPath);
                this.bundleManager.LoadAssetBundles(this.loadAssetPathList.ToArray());
                this.dispatchReloadStep = HMDefine.DisPatchReloadStep.Load;
                break;
            case HMDefine.DisPatchReloadStep.Load:
                {
                    ABDef.LoadState loadState = this.bundleManager.UpdateLoadState();
                    if (loadState == ABDef.LoadState.Success)
                    {
                        VoiceDef.VoiceType voiceType = (VoiceDef.VoiceType)(this.dispatchResultList [0].res == DISPATCH_RESULT_COMP ? VoiceDef.VoiceType._reg : VoiceDef.VoiceType._del);
                        this.dispatchedLeaderVoice = bundleManager.LoaderList [this.loadAssetPathList [0]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(this.dispatchResultList [0].leader, voiceType, this.dispatchResultList [0].mrg));
                        this.bundleManager.ReleaseLoaderList();
                        this.dispatchReloadStep = HMDefine.DisPatchReloadStep.Finish;
                    }
                    break;
                }
            case HMDefine.DisPatchReloadStep.Finish:
                this.hmmode = HM_MODE_MAIN;
                this.loadPanel.Hide(0f);
                this.ShowDispatchResultPopup();
                break;
        }
    }

    /// <summary>
    /// Runs after the leader's repair. The leader state is set to Normal before the stand image
    /// path is built, so the undamaged image loads. The usual voice bundle supplies the fast-repair
    /// line, played once the sprite has been swapped.
    /// </summary>
    private void UpdateRepairReload()
    {
        string assetName = string.Empty;
        string typeAssetPath = string.Empty;
        switch (this.repairReloadStep)
        {
            case HMDefine.RepairReloadStep.Start:
                this.loadPanel.ShowUp(0f);
                this.loadAssetPathList.Clear();
                this.appData.playerPersonalData.leader.state = (int)UnitDef.UnitState.Normal;
                this.loadAssetPathList.Add(this.GetLeaderUnitStandImagePath());
                assetName = this.appData.playerPersonalData.leader.voice + VoiceDef.VoiceClass._usualy_voice;
                assetName = VoiceDef.ConvertAssetBaseName(assetName, this.appData.playerPersonalData.leader.mrg);
                typeAssetPath = VoiceDef.GetVoiceRootPath(this.appData.playerPersonalData.leader.voice) + assetName;
                this.loadAssetPathList.Add(typeAssetPath);

                this.bundleManager.LoadAssetBundles(this.loadAssetPathList.ToArray());
                this.repairReloadStep = HMDefine.RepairReloadStep.Load;
                break;
            case HMDefine.RepairReloadStep.Load:
                {
                    ABDef.LoadState loadState = this.bundleManager.UpdateLoadState();
                    if (loadState == ABDef.LoadState.Success)
                    {
                        int i = 0;
                        this.characterImage.sprite = this.bundleManager.LoaderList [this.loadAssetPathList [i]].GetBundleAssets<Sprite>() [0];
                        i++;
                        this.repairedLeaderVoice = bundleManager.LoaderList [this.loadAssetPathList [i]].GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(this.appData.playerPersonalData.leader.voice, VoiceDef.VoiceType._repair_fast, this.appData.playerPersonalData.leader.mrg));
                        this.bundleManager.ReleaseLoaderList();
                        this.repairReloadStep = HMDefine.RepairReloadStep.Finish;
                    }
                    break;
                }
            case HMDefine.RepairReloadStep.Finish:
                this.hmmode = HM_MODE_MAIN;
                this.loadPanel.Hide(0f);
                this.soundManager.PlayVoice(this.repairedLeaderVoice);
                break;
        }
    }
    #endregion

    #region ホームボタンに関するアクションリスト
    /// <summary>
    /// Sets the reward number from an absolute count. A count of zero or less only clears the
    /// number and leaves the enabled state as it is.
    /// </summary>
    public void ResetRewardBtnState(int _rewardCount)
    {
        if (_rewardCount > 0)
        {
            this.btnReward.IsEnable = true;
            this.btnReward.SetNumber(_rewardCount);
        }
        else
        {
            this.btnReward.SetNumber(0);
        }
    }

    /// <summary>
    /// Adds num to the shown number and enables the button for a positive num.
    /// </summary>
    public void AddRewardBtnState(int num)
    {
        if (num > 0)
        {
            this.btnReward.IsEnable = true;
        }
        this.btnReward.AddNumber(num);
    }
    #endregion
    /// <summary>
    /// act 1 resumes: the shared panel goes back to the global canvas and a loading view for the
    /// combat scene is created, using the raid init for raids. Any other act abandons the combat by
    /// posting an evacuation result for its type. Each poster moves preparation to
    /// WaitCombatCloseResponse.
    /// </summary>
    public void ClosedConfirmResumeCombat(int act)
    {
        if (act == 1)
        {                   //YESなら再接続
            this.MainFunctionReturnToGlobal();
            this.isLockScreen = true;
            LoadingView loadingView = null;
            switch (this.appData.combatGameData.combatType)
            {
                case CombatDef.CombatMode.raid:
                    loadingView = GameObject.Instantiate(Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
                    loadingView.InitForRaid("CombatView");
                    break;
                case CombatDef.CombatMode.normal:
                case CombatDef.CombatMode.maneuver:
                case CombatDef.CombatMode.pvp:
                    loadingView = GameObject.Instantiate(Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
                    loadingView.InitWithSceneName("CombatView");
                    break;
            }

        }
        else
        {
            switch (this.appData.combatGameData.combatType)
            {
                case CombatDef.CombatMode.maneuver:
                    this.PostEvacuateFromManeuver();
                    break;
                case CombatDef.CombatMode.pvp:
                    this.PostEvacuateFromPVP();
                    break;
                case CombatDef.CombatMode.raid:
                    this.PostEvacuateFromRaid();
                    break;
                case CombatDef.CombatMode.normal:
                default:
                    this.PostEvacuateFromCombat();
                    break;
            }
        }
    }
    ///<summary>12/17教艦用作戦が始まるのでその時に使ってね</summary>
    public void SetMisBingoNumber(int num)
    {
        // Shows num in the bingo balloon, or hides the balloon and clears its text for zero or
        // less.
        if (num <= 0)
        {
            this.btnMissionBingo.transform.FindChild("Baloon").GetComponent<Image>().enabled = false;
            this.btnMissionBingo.transform.FindChild("Baloon/Text").GetComponent<Text>().text = string.Empty;
        }
        else
        {
            this.btnMissionBingo.transform.FindChild("Baloon").GetComponent<Image>().enabled = true;
            this.btnMissionBingo.transform.FindChild("Baloon/Text").GetComponent<Text>().text = num.ToString();
        }
    }

    /// <summary>
    /// Sets the tab the order list opens on next.
    /// </summary>
    public void SetOrderOpenTab(int tabNum)
    {
        this.sceneLoader.OrderListViewStartTab = tabNum;
    }

    #region 戦闘中断を行った場合の処理
    /// <summary>
    /// Builds the evacuation result for a normal combat. Experience gains are zeroed and each unit
    /// reports HP, state and damage. Scouting is reported only when it was used without success,
    /// and support bombing as 1 or 0.
    /// </summary>
    private void PostEvacuateFromCombat()
    {
        PostCombatResult postResult = new PostCombatResult();
        postResult.tkn = this.appData.combatGameData.token;
        postResult.res = (int)CombatDef.Result.Lose;
        postResult.res = (int)CombatDef.CombatCloseReason.Evacuation;
        postResult.dtl = (int)CombatDef.CombatCloseDetail.Nothing;
        postResult.sortieid = this.appData.combatGameData.sortieid;

        postResult.cap = new List<CapturedUnit>();

        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            unitData.addExp = 0;
        }

        postResult.unit = new List<CombatResultUnit>();

        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            CombatResultUnit unit = new CombatResultUnit();
            unit.idx = unitData.idx;
            unit.uid = unitData.uniqueID;
            unit.hp = unitData.currentHp;
            unit.state = (int)unitData.state;
            unit.dmg = unitData.totalDamage;
            unit.act = 0;
            unit.used = 0;		//ダメコンが消費されている場合のidを格納

            if (unitData.items != null)
            {
                // The id of a damage-control item whose effect value is zero or less is reported
                // as used. With several such items, the last one in the list wins.
                foreach (CombatItemData item in unitData.items)
                {
                    if (item.kindType == CombatItemData.Kind.DamageControll
                        && item.effectValue1 <= 0)
                    {
                        unit.used = item.uniqueID;
                    }
                }
            }
            postResult.unit.Add(unit);
        }

        postResult.item = new CombatItem();
        postResult.item.scout = 0;
        if (this.appData.combatGameData.isUsedReconnaissance
            && !this.appData.combatGameData.isSuccessReconnaissance)
        {
            postResult.item.scout = this.appData.combatGameData.scout_type;
        }
        postResult.item.support = this.appData.combatGameData.isUsedSupportBombing ? 1 : 0;

        this.netManager.PostRequest(WWWDef.APIType.CombatResult, postResult);
        this.prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
    }

    /// <summary>
    /// Maneuver version. Headquarters units are left out. A crushed unit is reported as badly
    /// damaged with 1 HP, and its entry in combatGameData is changed the same way.
    /// </summary>
    private void PostEvacuateFromManeuver()
    {
        PostManeuverResult postResult = new PostManeuverResult();
        postResult.tkn = this.appData.combatGameData.token;
        postResult.res = (int)CombatDef.CombatCloseReason.Evacuation;
        postResult.dtl = (int)CombatDef.CombatCloseDetail.Nothing;
        postResult.opid = this.appData.combatGameData.sortieid;

        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            unitData.addExp = 0;
        }

        postResult.unit = new List<CombatResultUnit>();
        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            if (unitData.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }
            CombatResultUnit unit = new CombatResultUnit();
            unit.idx = unitData.idx;
            unit.uid = unitData.uniqueID;
            //撤退は大破状態回避バグが発生していたので修正する。
            if (unitData.state == UnitDef.UnitState.Crushed)
            {
                unitData.currentHp = 1;
                unitData.state = UnitDef.UnitState.BadlyDamaged;
            }
            unit.hp = unitData.currentHp;
            unit.state = (int)unitData.state;
            unit.act = 0;
            unit.used = 0;		//ダメコンが消費されている場合のidを格納

            if (unitData.items != null)
            {
                foreach (CombatItemData item in unitData.items)
                {
                    if (item.kindType == CombatItemData.Kind.DamageControll
                        && item.effectValue1 <= 0)
                    {
                        unit.used = item.uniqueID;
                    }
                }
            }
            postResult.unit.Add(unit);
        }

        netManager.PostRequest(WWWDef.APIType.ManeuverResult, postResult);
        this.prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
    }

    /// <summary>
    /// PvP version: like the normal one, plus headquarters HP, max HP and turn count.
    /// </summary>
    private void PostEvacuateFromPVP()
    {
        PostPVPResult postResult = new PostPVPResult();
        postResult.tkn = this.appData.combatGameData.token;
        postResult.res = (int)CombatDef.CombatCloseReason.Evacuation;
        postResult.dtl = (int)CombatDef.CombatCloseDetail.Nothing;
        postResult.sortieid = this.appData.combatGameData.sortieid;

        postResult.cap = new List<CapturedUnit>();

        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            unitData.addExp = 0;
        }

        postResult.unit = new List<CombatResultUnit>();

        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            CombatResultUnit unit = new CombatResultUnit();
            unit.idx = unitData.idx;
            unit.uid = unitData.uniqueID;
            unit.hp = unitData.currentHp;
            unit.state = (int)unitData.state;
            unit.dmg = unitData.totalDamage;
            unit.act = 0;
            unit.used = 0;		//ダメコンが消費されている場合のidを格納

            if (unitData.items != null)
            {
                foreach (CombatItemData item in unitData.items)
                {
                    if (item.kindType == CombatItemData.Kind.DamageControll
                        && item.effectValue1 <= 0)
                    {
                        unit.used = item.uniqueID;
                    }
                }
            }
            postResult.unit.Add(unit);
        }

        postResult.hq_hp = this.appData.combatGameData.playerHQData.currentHp;
        postResult.hq_maxhp = this.appData.combatGameData.playerHQData.maxHp;

        postResult.turn = this.appData.combatGameData.turnCount;

        netManager.PostRequest(WWWDef.APIType.PVPResult, postResult);
        this.prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
    }

    /// <summary>
    /// Raid version. Each unit's state is recomputed from current and max HP with
    /// UnitDef.GetSafeCurrentStateWithOnlyHP, overwriting the stored one. The enemy headquarters'
    /// total damage is sent, and damage-control items are not reported.
    /// </summary>
    private void PostEvacuateFromRaid()
    {
        PostRaidResult postResult = new PostRaidResult();
        postResult.rbid = this.appData.combatGameData.token_rbid;
        postResult.rbdid = this.appData.combatGameData.token_rbdid;
        //戦闘中断結果[3は以下中断種別を参照]
        postResult.res = (int)CombatDef.CombatCloseReason.Evacuation;
        postResult.dtl = (int)CombatDef.CombatCloseDetail.Nothing;

        postResult.cap = new List<CapturedUnit>();

        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            unitData.addExp = 0;
        }

        postResult.unit = new List<CombatRaidResultUnit>();

        foreach (CombatUnitData unitData in this.appData.combatGameData.playerUnitList)
        {
            CombatRaidResultUnit unit = new CombatRaidResultUnit();
            unit.idx = unitData.idx;
            unit.uid = unitData.uniqueID;
            unit.hp = unitData.currentHp;
            unit.hp_max = unitData.maxHp;
            unit.state = (int)unitData.state;
            unitData.state = UnitDef.GetSafeCurrentStateWithOnlyHP(unitData.currentHp, unitData.maxHp);
            unit.state = (int)unitData.state;
            unit.dmg = unitData.totalDamage;
            unit.act = 0;
            unit.used = 0;		//ダメコンが消費されている場合のidを格納
            postResult.unit.Add(unit);
        }
        postResult.add = this.appData.combatGameData.enemyHQData.totalDamage;

        netManager.PostRequest(WWWDef.APIType.RaidResult, postResult);
        this.prepareStep = PrepareSceneStep.WaitCombatCloseResponse;
    }
    #endregion
    /// <summary>
    /// Removes the first entry equal to selBtn; a button not in the list is ignored.
    /// </summary>
    private void RemoveMenuBtn(UGUIMenuButton selBtn)
    {
        for (int i = 0; i < this.menuButtons.Count; i++)
        {
            if (this.menuButtons[i] == selBtn)
            {
                this.menuButtons.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// ホーム ローディング表示
    /// </summary>
    public void ShowLoadCircle()
    {
        // Shows the view's load panel at once.
        this.loadPanel.ShowUp(0f);
    }

    /// <summary>
    /// ホーム ローディング表示終了
    /// </summary>
    public void HideLoadCircle()
    {
        // Hides the view's load panel at once.
        this.loadPanel.Hide(0f);
    }

    /// <summary>
    /// BGM for an ADV scenario: the two named scenarios get the battle track, all others the joyful
    /// one.
    /// </summary>
    public void PlayAdvBgm(string scenario)
    {
        DebugEx.Log(scenario);
        switch (scenario)
        {
            case "mg_guards_appear":
            case "6shidan_release":
                this.soundManager.PlayBGM(GenAudioRes.BGMClips.Battle);
                break;
            default:
                this.soundManager.PlayBGM(GenAudioRes.BGMClips.ADVJoyful);
                break;
        }
    }

    /// <summary>
    /// Plays a clip loaded from Resources at filePath.
    /// </summary>
    public void ChangeBgm(string filePath)
    {
        this.soundManager.PlayBGM(Resources.Load<AudioClip>(filePath));
    }

    /// <summary>
    /// 報酬受け取り状態にコンポーネントの強制制御。
    /// 現在投稿作戦で才を取ると自動的に行われる処理。
    /// </summary>
    public void MoveToRewardState()
    {
        // Puts the view into the reward flow, whose list popup opens on the next frame, and starts
        // the side panel slide-out.
        this.hmmode = HM_MODE_REWARD;
        this.hmstep = HM_STEP_HOME_POPUP_REWARD_SHOW;
        this.viewAnimator.SetBool(AnimatorParamNameSideMenuOut, true);
    }

}
