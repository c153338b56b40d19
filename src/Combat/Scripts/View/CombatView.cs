/*
 * Runs one turn-based hex combat scene, from loading to the result scene, as a state machine
 * polled once per frame. Update switches on currentViewPhase: UpdateLoadingPhase builds unit data
 * from sortie or local JSON and spawns units, banners and the map; UpdateCombatPreAction places
 * headquarters, runs reconnaissance or a coin toss, the formation choice and deployment; the
 * Combat phase passes menu and banner input to CombatManager; the last phases post the result and
 * change scene. Progress is saved in appData so a suspended fight can resume. Tutorial phases mix
 * dialogue into combat. Steps wait on animation, camera or network polls, so each call returns at
 * once.
 */
using UnityEngine;
using Quarotor.Foundation;
using System;
using System.Collections.Generic;
using Quarotor.Common;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Network.CombatResult;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Quarotor.Common.Analytics;
using Quarotor.Common.Network.EasyNetwork;

/// <summary>
/// Awake finds most UI by hierarchy path and name, so renaming a child under CombatArea,
/// ScrollableArea, MainCanvas/basePanel or TopCanvas makes the lookup return null and the component
/// fetch throw.
/// </summary>
public class CombatView : BaseView
{
    #region private param
    /// <summary>
    /// Stages of UpdateLoadingPhase, taken in declaration order. Each stage moves on at most once
    /// per call, and End is held until the loading view reports that it has finished.
    /// </summary>
    private enum LoadStep
    {
        GetData,
        PreLoadImageData,
        CreateUnitData,
        SetMap,
        End,
    }

    /// <summary>
    /// One cursor shared by UpdateRaidBossAppear and UpdateRaidBossDisappear. Each sequence uses
    /// only some of these values and sets the cursor back to Start when it ends, so the two
    /// sequences must not run in overlapping frames.
    /// </summary>
    private enum RaidStep
    {
        Start,
        Update,
        CameraShakeEffect1,
        CameraShakeEffect2,
        WaitExplosion,
        DeployRaidBoss,
        CrushRaidBoss,
        End,
    }

    /// <summary>
    /// Values 0 to 2 index TutorialMapID in the SetMap loading step, so this order must match that
    /// array. None (-1) means no tutorial map and is never used as an index.
    /// </summary>
    public enum TutorialMap
    {
        None = -1,
        Toyama = 0,
        Kanazawa = 1,
        Fukui = 2,
    }

    /// <summary>
    /// Seconds that FinishWait waits before loading the result scene by itself; a touch leaves
    /// earlier.
    /// </summary>
    private const float SceneMoveWaitTime = 6f;
    /// <summary>
    /// Shortest display time of a skill name cut-in; a tap jumps the timer straight to this value.
    /// The raid CameraShakeEffect1 steps also use it as their one-second delay.
    /// </summary>
    private const float WaitTimeNameEffect = 1f;
    /// <summary>
    /// Shortest display time of a buff effect in PVPSkillBuffEffectWait; a tap jumps the timer to
    /// it.
    /// </summary>
    private const float WaitTimeBuffEffect = 1f;
    /// <summary>
    /// Pause before the first enemy skill name, counted only while enemySkillEffectIndex is still
    /// 0, so the two sides' effects are visibly separated.
    /// </summary>
    private const float WaitTimeSkillEffectSwapTurn = 0.5f;
    /// <summary>
    /// UpdateRaidEvacuated reports completion once the shared raid timer passes this many seconds.
    /// </summary>
    private const float WaitTimeRaidEvacuated = 2f;
    /// <summary>
    /// How long the boss-appear warning blink runs before the first camera shake in
    /// UpdateRaidBossAppear.
    /// </summary>
    private const float WaitTimeRaidBossAppear = 2f;
    private const float WaitTimeRaidBossDisappear = 2f;

    /// <summary>
    /// Local map identifiers for offline tutorial maps, indexed by (int)TutorialMap in the SetMap
    /// loading step.
    /// </summary>
    private readonly string[] TutorialMapID = new string[] { "1611", "1728", "1809" };

    /// <summary>
    /// Set in the Inspector: a delay between loading ending and the first pre-action step, counted
    /// down through phaseWaitSec.
    /// </summary>
    [SerializeField]
    private float waitTimeFromLoadEnd = 1f;
    /// <summary>
    /// Camera zoom used when focusing the hex chip of each headquarters at the start of pre-action.
    /// </summary>
    [SerializeField]
    private float zoomValDeployHeadquaters = 2f;

    /// <summary>
    /// Pause after the camera reaches the player headquarters before that headquarters is placed;
    /// fast forward makes it zero.
    /// </summary>
    [SerializeField]
    private float waitTimeForFocusPlayerHeadquarters = 0.3f;
    /// <summary>
    /// Pause after a headquarters is placed. Fast forward makes it zero, and raid and raid-trigger
    /// fights replace it with their own values.
    /// </summary>
    [SerializeField]
    private float waitTimeForDeployHeadquarters = 5f;
    /// <summary>
    /// Pause after one side's units finish deploying, before the camera step that decides what
    /// deploys next.
    /// </summary>
    [SerializeField]
    private float waitTimeForDeployedUnit = 1f;
    /// <summary>
    /// Pause after both sides have deployed, before the main UI appears.
    /// </summary>
    [SerializeField]
    private float waitTimeForFinishDeployBothUnit = 0.5f;
    /// <summary>
    /// Camera zoom used when focusing a headquarters while banners slide in and units deploy.
    /// </summary>
    [SerializeField]
    private float zoomValUnitDeploy = 1.5f;
    /// <summary>
    /// Camera zoom on the first selectable unit when the tutorial's unit-move dialogue closes.
    /// </summary>
    [SerializeField]
    private float zoomValTutorialFirstMove = 2.5f;

    /// <summary>
    /// Slot transforms pos1 to pos6, filled in Awake. A banner unit with idx n is parented to slot
    /// n-1, so banner units need idx 1 to 6.
    /// </summary>
    private List<Transform> preSetPlayerBannerPosition = new List<Transform>();       //バナー配置位置
    /// <summary>
    /// Enemy counterpart of the player slots; the same idx-to-slot rule applies.
    /// </summary>
    private List<Transform> preSetEnemyBannerPosition = new List<Transform>();       //バナー配置位置

    /// <summary>
    /// Banners that UnitBannerSet creates for every unit that is neither headquarters nor raid
    /// boss. Update scans them for clicks and CheckShowUnitInfoPanel scans them for hover.
    /// </summary>
    private List<UnitBanner> playerUnitBanners = new List<UnitBanner>();
    private List<UnitBanner> enemyUnitBanners = new List<UnitBanner>();

    /// <summary>
    /// True when the scene started from a suspended save. It sends loading straight to asset
    /// preload, is passed to StartCombat, and stops skill effects from replaying in
    /// DeployedEndWait.
    /// </summary>
    private bool resumeFlag;
    /// <summary>
    /// Selects the branch of Update. It is copied into appData.combatGameData.currentViewPhase when
    /// saved, so a resumed scene knows where it stopped.
    /// </summary>
    private CombatDef.ViewPhase currentViewPhase;
    /// <summary>
    /// Countdown in seconds, lowered at the top of Update and clamped to zero. The pre-action phase
    /// does nothing while it is positive, which is how its waits are made.
    /// </summary>
    private float phaseWaitSec;

    /// <summary>
    /// Seconds the pointer must stay on a banner before its info panel opens.
    /// </summary>
    [SerializeField]
    private float infoShowUpTime = 0.8f;
    /// <summary>
    /// Hover timer running from 0 up to infoShowUpTime. It counts up while pointerBanner stays
    /// under the pointer and down while no banner is tracked.
    /// </summary>
    private float infoShowTimeCount;
    /// <summary>
    /// Banner whose hover is being timed, or null. Clicking any banner clears it, so a click never
    /// leaves a stale hover panel behind.
    /// </summary>
    private UnitBanner pointerBanner;

    // Get View Component
    private CombatManager combatArea;
    /// <summary>
    /// Camera rig found under the main camera. Its shake is updated every frame, and its auto-move
    /// completion gates most phase steps.
    /// </summary>
    private CombatCameraController cameraController;

    private UnitInfomationPanel unitInfoPanel;  // ステータス情報パネル
	private UnitInfomationSmallPanel unitInfoSmallPanel;
    private PlayerInfomationPanel playerInfoPanel;
    /// <summary>
    /// Area whose IsPointerIn result is passed to ActionScroll, so camera scrolling reacts only
    /// while the pointer is over it.
    /// </summary>
    private ClickableObj scrollableArea;  // スクロールオブジェクト
    /// <summary>
    /// Hover target on a gauge symbol. In PVP it is reassigned to the enemy symbol after the player
    /// symbol's handlers are set, and Start clears whichever it holds when the tutorial runs.
    /// </summary>
    private UGUIFocus ablShowFocus;
    /// <summary>
    /// Found only in raid mode; in other modes it stays null and RaidTurnInfo returns null.
    /// </summary>
    private RaidBossAttackInfo raidTurnInfo;
    private AttackInfoPanel attackInfoPanel;

    private Canvas uiCanvas;

    /// <summary>
    /// Loading screen carried over from the previous scene, if any. It supplies the combat type and
    /// is destroyed at LoadStep.End once its own finish is reported.
    /// </summary>
    private LoadingView loadView;
    private bool isUseLoadingView = false;

    private SpriteRenderer imgBg;
    private ParticleSystem backParticle;
    private ParticleSystem topParticle;
    #endregion

    #region Property
    /// <summary>
    /// When true, unit data and the map come from local Resources files, the plain battle BGM plays
    /// and no result is posted. It defaults to true, so online play needs it cleared on the
    /// serialized component.
    /// </summary>
    public bool noConnectingMode = true;
    /// <summary>
    /// Chosen in SetMap from the sortie id prefix in online tutorials, or preset on the component
    /// for offline runs. When it is not None offline, it turns tutorialFlag on and picks the local
    /// tutorial map.
    /// </summary>
    public TutorialMap tutorialMap = TutorialMap.None;
    public CombatCameraController CameraController { get { return cameraController; } }
    public ClickableObj ScrollableArea { get { return scrollableArea; } }
    /// <summary>
    /// True in a frame where the camera scrolled. Button and banner clicks check it, so a drag does
    /// not also press UI.
    /// </summary>
    public bool IsScrollCamera { get { return isScrollCamera; } }
    /// <summary>
    /// Lazily builds the main canvas from its prefab on first access, which is early in Awake. It
    /// parents the canvas to this view, gives it the main camera and resets its scale and position
    /// so its layout matches the prefab.
    /// </summary>
    public Canvas UICanvas
    {
        get
        {
            if (uiCanvas == null)
            {
                uiCanvas = Instantiate(Resources.Load<Canvas>("Prefabs/CombatView/MainCanvas"));
                uiCanvas.name = "MainCanvas";
                uiCanvas.transform.SetParent(this.transform);
                uiCanvas.worldCamera = Camera.main;
                uiCanvas.transform.localScale = Vector3.one;
                uiCanvas.transform.localPosition = Vector3.zero;
            }

            return uiCanvas;
        }
    }

    /// <summary>
    /// Lazy lookup of the background sprite, used to tint the scene red in raid mode.
    /// </summary>
    private SpriteRenderer ImageBg
    {
        get
        {
            if (imgBg == null)
            {
                imgBg = transform.Find("BG/imgBG").GetComponent<SpriteRenderer>();
            }

            return imgBg;
        }
    }

    /// <summary>
    /// Lazy lookup of the back particle system. Awake recolours it for raid before starting it.
    /// </summary>
    private ParticleSystem BackParticle
    {
        get
        {
            if (backParticle == null)
            {
                backParticle = transform.Find("BG/BackParticle").GetComponent<ParticleSystem>();
            }

            return backParticle;
        }
    }

    /// <summary>
    /// Lazy lookup of the front particle system. Raid gives it a half-transparent red start colour.
    /// </summary>
    private ParticleSystem TopParticle
    {
        get
        {
            if (topParticle == null)
            {
                topParticle = transform.Find("BG/TopParticle").GetComponent<ParticleSystem>();
            }

            return topParticle;
        }
    }

    public float ZoomValTutorialFirstMove
    {
        get
        {
            return zoomValTutorialFirstMove;
        }
    }

    public Transform UGUIRoot
    {
        get
        {
            return uguiRoot;
        }
    }

    public RossRatioGauge PlayerGauge
    {
        get
        {
            return playerRossRatioGauge;
        }
    }

    public RossRatioGauge EnemyGauge
    {
        get
        {
            return enemyRossRatioGauge;
        }
    }

    private bool isScrollCamera;
    #endregion
    /// <summary>
    /// Caches UI references, creates the info panels and, for the combat tutorial, its controller
    /// and dialogue box. Formation, main, hide and bottom menus all start inactive; pre-action
    /// steps switch them on later. The combat type is settled first because several branches below
    /// depend on it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // The loading view is optional; without one, the combat type already in appData is used
        // and LoadStep.End finishes at once.
        loadView = FindObjectOfType<LoadingView>();
        isUseLoadingView = loadView != null;


        // A resumed fight keeps its saved combat type. Otherwise the loading view supplies it and
        // appData.combatMode is set to match.
        if (isUseLoadingView && !appData.savedata.isCombatSuspendFlag)
        {
            appData.combatGameData.combatType = loadView.CallFromCombatType();
			appData.combatMode = appData.combatGameData.combatType;
        }

        // Creates a holder object named ResultData with a CombatResultData component only if none
        // is in the scene, so repeated fights do not stack copies.
        if (GameObject.Find("ResultData") == null)
        {
            GameObject resultData = new GameObject("ResultData");
            resultData.AddComponent<CombatResultData>();
        }

        combatArea = transform.FindChild("CombatArea").GetComponent<CombatManager>();
        // CombatManager calls ChangeCombatStateCallBack on each turn-step change, which is how
        // menu buttons follow combat state.
        combatArea.SetStateChangeCallback(ChangeCombatStateCallBack);

        cameraController = Camera.main.transform.FindChild("CombatAreaCameraRoot").
                                            GetComponent<CombatCameraController>();

        scrollableArea = transform.FindChild("ScrollableArea").GetComponent<ClickableObj>();

        // UGUI
        uguiRoot = UICanvas.transform.FindChild("basePanel");

        // FORMエリア
        formationMenuRoot = uguiRoot.FindChild("FormationMenus");
        // The formation menu's animator holds the formationSelected and endFlag bools that the
        // formation steps of pre-action set.
        formationMenuAnimManager = formationMenuRoot.GetComponent<FormationMenuAnimmanager>();
        formationMenus = formationMenuRoot.FindChild("FormationList").GetComponent<FormationRadioButton>();
        btnDeploy = formationMenuRoot.FindChild("btnDeployBack/btnDeploy").GetComponent<UGUIMenuButton>();
        // Kept hidden until FormationMenuStartWait, or DeployedUnitsWait when the enemy side
        // deploys first, switches it on.
        formationMenuRoot.gameObject.SetActive(false);

        // メインUIエリア
        mainUIRoot = uguiRoot.FindChild("MainUI");
        btnShowHideMenu = mainUIRoot.FindChild("imgHideMenuBack/btnShowHideMenu").GetComponent<UGUIMenuButton>();
        mainUIAnimManager = mainUIRoot.GetComponent<CutInAnimManager>();
        playerRossRatioGauge = mainUIRoot.FindChild("playerGauge").GetComponent<RossRatioGauge>();
        enemyRossRatioGauge = mainUIRoot.FindChild("enemyGauge").GetComponent<RossRatioGauge>();

        // Maneuver and PVP show a different enemy symbol on the enemy gauge; other modes keep the
        // prefab's sprite.
        switch (appData.combatGameData.combatType)
        {
            case CombatDef.CombatMode.maneuver:
            case CombatDef.CombatMode.pvp:
                var enemySymbolImage = enemyRossRatioGauge.transform.FindChild("imgSymbol").GetComponent<Image>();
                var symbolSprites = Resources.LoadAll<Sprite>("Images/CombatView/CombatMainUIPart");
                // Picks the sprite by name from all sprites loaded at that path. If none matches,
                // Array.Find returns null and the Image is left without a sprite.
                enemySymbolImage.sprite = Array.Find<Sprite>(symbolSprites, sprite => { return sprite.name.Equals("CombatMainUIPart_5"); });
                break;
        }

        // Shown again only in DeployedEndWait, once both sides are deployed.
        mainUIRoot.gameObject.SetActive(false);

        // メニューを隠すボタンを押した時に出る本体
        hideMenuRoot = uguiRoot.FindChild("HideMenu");
        // Evacuation and support bombing live in this hide menu, which swaps in for the main UI
        // through the animation handshake in the Combat phase.
        btnEvacuation = hideMenuRoot.FindChild("imgHideMenuBack/btnEvacuation").GetComponent<UGUIMenuButton>();
        btnSupportBombing = hideMenuRoot.FindChild("imgHideMenuBack/btnSupportBombing").GetComponent<SubLabelButton>();
        btnHideMenu = hideMenuRoot.FindChild("imgHideMenuBack/btnHideMenu").GetComponent<UGUIMenuButton>();
        hideMenuAnimManager = hideMenuRoot.GetComponent<CutInAnimManager>();
        // The debug button is found only to be destroyed, so it never appears at runtime.
        btnDebug = hideMenuRoot.FindChild("imgHideMenuBack/btnDebug").GetComponent<UGUIMenuButton>();
        // debug
        Destroy(btnDebug.gameObject);
        hideMenuRoot.gameObject.SetActive(false);

        // 画面下ボタンエリア
        bottomMenuRoot = uguiRoot.FindChild("BottomMenus");
        btnCancelAct = bottomMenuRoot.FindChild("Menus/btnCancelAct").GetComponent<UGUIMenuButton>();
        btnTurnEndBottom = bottomMenuRoot.FindChild("Menus/btnTurnEnd").GetComponent<UGUIMenuButton>();
        btnFastForward = bottomMenuRoot.FindChild("Menus/btnFastForward").GetComponent<OnOffSwitchIconButton>();
        // Both switches start off, so the game starts at normal speed with manual control.
        btnFastForward.IsOn = false;
        btnAuto = bottomMenuRoot.FindChild("Menus/btnAuto").GetComponent<OnOffSwitchButton>();
        btnAuto.IsOn = false;
        bottomMenuRoot.gameObject.SetActive(false);

        // ユニットバナー
        playerUnitBannerRoot = uguiRoot.FindChild("PlayerUnitBannersRoot");

        playerUnitBannerAnimManager = playerUnitBannerRoot.GetComponent<CutInAnimManager>();

        Transform posTmp = playerUnitBannerRoot.transform.FindChild("PlayerUnitBanners").FindChild("refPositions");
        // Fills the six player banner slots in order pos1 to pos6; UnitBannerSet later indexes
        // them by idx - 1.
        for (int i = 0; i < 6; i++)
        {
            preSetPlayerBannerPosition.Add(posTmp.FindChild("pos" + (i + 1).ToString()));
        }

        enemyUnitBannerRoot = uguiRoot.FindChild("EnemyUnitBannersRoot");

        enemyUnitBannerAnimManager = enemyUnitBannerRoot.GetComponent<CutInAnimManager>();

        Transform enemyPosTmp = enemyUnitBannerRoot.FindChild("EnemyUnitBanners").transform.FindChild("refPositions");
        // Same six-slot fill for the enemy side, read by UnitBannerSet(false).
        for (int i = 0; i < 6; i++)
        {
            preSetEnemyBannerPosition.Add(enemyPosTmp.FindChild("pos" + (i + 1).ToString()));
        }

        // Tutorial overlays (controller, dialogue box, zoom navigation) are parented here, under
        // TopCanvas rather than the main canvas.
        topCanvas = transform.FindChild("TopCanvas").FindChild("basePanel");

		// 情報パネル
        unitInfoPanel = Instantiate(Resources.Load<UnitInfomationPanel>("Prefabs/CombatView/GUI/UnitInfomationPanel"));
        // Each panel is parented under basePanel and its scale and position reset, so it sits
        // where the prefab places it; every panel starts hidden.
        unitInfoPanel.transform.SetParent(uguiRoot);
        unitInfoPanel.transform.localScale = Vector3.one;
        unitInfoPanel.transform.localPosition = Vector3.zero;
        unitInfoPanel.name = "UnitInfomationPanel";
        unitInfoPanel.Hide();

		unitInfoSmallPanel = Instantiate(Resources.Load<UnitInfomationSmallPanel>("Prefabs/CombatView/GUI/UnitInfomationSmallPanel"));
		unitInfoSmallPanel.transform.SetParent(uguiRoot);
		unitInfoSmallPanel.transform.localScale = Vector3.one;
		unitInfoSmallPanel.transform.localPosition = Vector3.zero;
		unitInfoSmallPanel.name = "UnitInfomationSmallPanel";
		unitInfoSmallPanel.Hide();

        attackInfoPanel = Instantiate(Resources.Load<AttackInfoPanel>("Prefabs/CombatView/GUI/AttackInfoPanel"));
        attackInfoPanel.transform.SetParent(uguiRoot);
        attackInfoPanel.transform.localScale = Vector3.one;
        attackInfoPanel.transform.localPosition = Vector3.zero;
        attackInfoPanel.name = "AttackInfoPanel";

        attackInfoPanel.Hide();

        playerInfoPanel = Instantiate(Resources.Load<PlayerInfomationPanel>("Prefabs/CombatView/GUI/PlayerInfomationPanel"));
        playerInfoPanel.transform.SetParent(uguiRoot);
        playerInfoPanel.transform.localScale = Vector3.one;
        playerInfoPanel.transform.localPosition = Vector3.zero;
        playerInfoPanel.name = "playerInfoPanel";
        // Hovering the player gauge symbol opens the player info panel with the player
        // headquarters and abilities.
        ablShowFocus = mainUIRoot.FindChild("playerGauge/imgSymbol").GetComponent<UGUIFocus>();
        ablShowFocus.onMouseEnter = OnEnterPlayerInfo;
        ablShowFocus.onMouseExit = OnExitPlayerInfo;

        // PVP adds hover info on the enemy gauge symbol; raid instead finds the boss attack UI and
        // tints the background and particles red.
        switch (appData.combatGameData.combatType)
        {
            case CombatDef.CombatMode.pvp:
                ablShowFocus = mainUIRoot.FindChild("enemyGauge/imgSymbol").GetComponent<UGUIFocus>();
                ablShowFocus.onMouseEnter = OnEnterEnemyInfo;
                ablShowFocus.onMouseExit = OnExitEnemyInfo;
                break;
            case CombatDef.CombatMode.raid:
                raidTurnInfo = UICanvas.transform.Find("basePanel/RaidBossAttackUI").GetComponent<RaidBossAttackInfo>();
                ImageBg.color = Color.red;
                BackParticle.startColor = Color.red;
                TopParticle.startColor = new Color(1, 0, 0, 0.5f);
                break;
        }

        // Particles start only after any raid recolouring, so the first particles already use the
        // new colours.
        BackParticle.Play();
        TopParticle.Play();
        // The tutorial controller and dialogue box exist only when home has flagged the combat
        // tutorial. tutorialControll and combatTutorial stay null otherwise, and code reads them
        // only behind TutorialFlag checks.
        if(appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat)
        {
            tutorialControll = Instantiate(Resources.Load<CombatTutorialControll>(CombatTutorialControllResPath));
            tutorialControll.transform.SetParent(topCanvas);
            tutorialControll.transform.localScale = Vector3.one;
            tutorialControll.transform.localPosition = Vector3.zero;
            // Gives the tutorial controller this view and the combat manager, which it needs for
            // focus arrows and selectable units.
            tutorialControll.SetInstance(this, combatArea);

            combatTutorial = Instantiate(Resources.Load<TutorialBase>(CombatTutorialBoxResPath));
            combatTutorial.transform.SetParent(topCanvas);
            combatTutorial.transform.localScale = Vector3.one;
            combatTutorial.transform.localPosition = Vector3.zero;

            // The dialogue box stays hidden until a tutorial phase calls ShowAndInit or Show.
            combatTutorial.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs after Awake. It resets phase state and tells a fresh start from a resumed one before
    /// the first Update.
    /// </summary>
    void Start()
    {
        phaseWaitSec = 0f;
        currentViewPhase = CombatDef.ViewPhase.LoadData;

        if (appData.savedata.isCombatSuspendFlag)
        {
            resumeFlag = true;
        }
        else
        {
            // Only a fresh fight resets the turn count; a resumed one keeps the saved count.
            appData.combatGameData.turnCount = 0;
        }

        // The loading state machine always starts from GetData, even on resume; GetData then skips
        // the data creation.
        loadStep = LoadStep.GetData;
        // The formation list and deploy button stay unusable until the formation steps enable them
        // after their animations end.
        formationMenus.SetEnable(false);
        btnDeploy.IsEnable = false;
        isLockScreen = false;
        // Set here from the home tutorial type; the offline SetMap branch can still switch it on
        // later.
        tutorialFlag = appData.homeTutorialType == TutorialDef.HomeStartTutorial.Combat;
        if(tutorialFlag)
        {
            // During the tutorial, hovering the gauge symbol opens no info panel.
            ablShowFocus.onMouseEnter = null;
            ablShowFocus.onMouseExit = null;
        }
        fastForwardFlag = false;
    }

    /// <summary>
    /// Fast forward sets Time.timeScale to 2, so leaving the scene puts it back to 1; unused assets
    /// are released as well.
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
        Time.timeScale = 1;
    }

    /// <summary>
    /// Per-frame driver. Camera shake and the phase countdown always run, then exactly one phase
    /// branch runs. Many branches return early to block other input in that frame.
    /// </summary>
    void Update()
    {
        // Shake runs in every phase so shakes started during pre-action or raid sequences keep
        // going.
        cameraController.UpdateShakeCamera();

        // Example: with phaseWaitSec 1 and frames of 0.016 s, it reaches zero after about 63
        // frames and is then clamped to exactly 0.
        if (phaseWaitSec > 0f)
        {
            phaseWaitSec -= Time.deltaTime;
            if (phaseWaitSec <= 0f)
            {
                phaseWaitSec = 0f;
            }
        }

        switch (currentViewPhase)
        {
            #region LoadData
            case CombatDef.ViewPhase.LoadData:
                // UpdateLoadingPhase returns true only once LoadStep.End completes. Until then
                // this branch does nothing else.
                if (UpdateLoadingPhase())
                {
                    // Maneuver, PVP and raid hide the support bombing button; other modes label it
                    // with f2Count, the number of support bombings left.
                    switch (appData.combatGameData.combatType)
                    {
                        case CombatDef.CombatMode.maneuver:
                        case CombatDef.CombatMode.pvp:
                        case CombatDef.CombatMode.raid:
                            btnSupportBombing.gameObject.SetActive(false);
                            break;
                        default:
                            btnSupportBombing.SubLabel.text = string.Format("残り:{0}枚", appData.combatGameData.f2Count);
                            break;
                    }

                    // Offline mode always plays the plain battle BGM. Online, a normal sortie with
                    // bossLife above 0 gets the boss theme, and PVP and raid get their own themes.
                    if (noConnectingMode)
                    {
                        soundManager.PlayBGM(GenAudioRes.BGMClips.Battle);
                        DebugEx.Log("No connection");
                    }
                    else
                    {
                        switch (appData.combatGameData.combatType)
                        {
                            case CombatDef.CombatMode.normal:
                                if (appData.combatGameData.bossLife > 0)
                                {
                                    soundManager.PlayBGM(GenAudioRes.BGMClips.BossBattle);
                                }
                                else
                                {
                                    soundManager.PlayBGM(GenAudioRes.BGMClips.Battle);
                                }
                                break;
                            case CombatDef.CombatMode.maneuver:
                                soundManager.PlayBGM(GenAudioRes.BGMClips.Battle);
                                break;
                            case CombatDef.CombatMode.pvp:
                                soundManager.PlayBGM(GenAudioRes.BGMClips.PVPBattle);
                                break;
                            case CombatDef.CombatMode.raid:
                                soundManager.PlayBGM(GenAudioRes.BGMClips.RaidBattle);
                                break;
                            default:
                                soundManager.PlayBGM(GenAudioRes.BGMClips.Battle);
                                break;
                        }
                    }

                    currentViewPhase = CombatDef.ViewPhase.CombatPreAct;
                    // The first pre-action step waits waitTimeFromLoadEnd seconds through the
                    // countdown.
                    phaseWaitSec = waitTimeFromLoadEnd;

                    if (resumeFlag)
                    {
                        // A resume saved during pre-action restarts pre-action from scratch:
                        // resumeFlag is cleared and the turn count reset. A resume saved in combat
                        // replays deployment from ResumeDeployStart instead.
                        switch (appData.combatGameData.currentViewPhase)
                        {
                            case CombatDef.ViewPhase.None:
                                break;
                            case CombatDef.ViewPhase.CombatPreAct:
                                resumeFlag = false;
                                appData.combatGameData.turnCount = 0;
                                break;
                            case CombatDef.ViewPhase.Combat:
                                preActStep = CombatDef.PreActStep.ResumeDeployStart;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // A fresh non-tutorial fight is saved with the suspend flag set right
                        // away, so quitting from here resumes at CombatPreAct, which the branch
                        // above restarts cleanly.
                        if (!TutorialFlag)
                        {
                            appData.combatGameData.currentViewPhase = currentViewPhase;
                            appData.SaveCombatGamedata();
                            appData.savedata.isCombatSuspendFlag = true;
                            appData.Save();
                        }
                    }
                }

                break;
            #endregion

            #region CombatPreAct
            case CombatDef.ViewPhase.CombatPreAct:
                // Every wait in UpdateCombatPreAction is made by setting phaseWaitSec and letting
                // this return run until the countdown ends.
                if (phaseWaitSec > 0f)
                {
                    return;
                }

                // One tap sets the fast-forward flag, which the next pre-action step reads to skip
                // its wait or camera move and then clears, so each tap skips about one step.
                if (!fastForwardFlag)
                    fastForwardFlag = inputManager.GetSingleTouchUp();

                // When pre-action reports done, combat starts (with resumeFlag, so CombatManager
                // can restore state), the Combat phase is saved, and the combat menus are disabled
                // until the turn callback turns them on.
                if (UpdateCombatPreAction())
                {
                    combatArea.StartCombat(resumeFlag);
                    currentViewPhase = CombatDef.ViewPhase.Combat;
                    appData.combatGameData.currentViewPhase = currentViewPhase;
                    appData.SaveCombatGamedata();
                    ResetCombatMenus();
                }

                break;
            #endregion

            #region Combat
            case CombatDef.ViewPhase.Combat:
                // While the automatic camera move reports unfinished, all input and the combat
                // update are skipped for this frame.
                if (!cameraController.UpdateAutoCameraMove(false))
                {
                    return;
                }

                // Scrolling is allowed only on the player turn, with the screen unlocked and auto
                // play off. The tutorial also blocks it until its step reaches UnitMove_1.
                bool isScrollEnabled = !isLockScreen;
                isScrollEnabled &= !isLockScreen;
                isScrollEnabled &= combatArea.GetCombatStep == CombatDef.CombatStep.PlayerTurn;
                isScrollEnabled &= !IsAuto;
                if(TutorialFlag && tutorialControll.tutorialStep < CombatTutorialControll.Step.UnitMove_1)
                    isScrollEnabled = false;
                if (isScrollEnabled)
                {
                    // ActionScroll reports whether the camera actually scrolled, and that result
                    // stops clicks below from counting during a drag.
                    isScrollCamera = cameraController.ActionScroll(scrollableArea.IsPointerIn());
                }
                else
                {
                    isScrollCamera = false;
                }

                #region UI Area
                // isUIAnimIsHideAnim marks a menu swap in progress. When the main UI's
                // out-animation ends, the hide menu is switched in and animated, and the flag is
                // cleared so that its in-animation is not treated as a swap.
                if (mainUIAnimManager.CheckEndAnimation())
                {
                    if (isUIAnimIsHideAnim)
                    {
                        mainUIRoot.gameObject.SetActive(false);
                        hideMenuRoot.gameObject.SetActive(true);
                        hideMenuAnimManager.StartAnimation();
                        isUIAnimIsHideAnim = false;
                    }
                    mainUIAnimManager.ResetParams();
                }

                // If the flag is set when the hide menu's animation ends, it was closing, so the
                // main UI comes back. If not, it has just opened; the tutorial then locks the
                // screen and moves to its support-bombing dialogue.
                if (hideMenuAnimManager.CheckEndAnimation())
                {
                    if (isUIAnimIsHideAnim)
                    {
                        mainUIRoot.gameObject.SetActive(true);
                        mainUIAnimManager.StartAnimation();
                        hideMenuRoot.gameObject.SetActive(false);
                        isUIAnimIsHideAnim = false;
                    }
                    else
                    {
                        if (TutorialFlag)
                        {
                            tutorialControll.HideFocusArrows();
                            isLockScreen = true;
                            combatTutorial.ShowNext();
                            currentViewPhase = CombatDef.ViewPhase.TutorialCallSupportBombing;
                        }
                    }
                    hideMenuAnimManager.ResetParams();
                }

                // Hide-menu buttons are read only while that menu is active and the screen is
                // unlocked. Otherwise only the button that opens it is read.
                if (hideMenuRoot.gameObject.activeSelf && !isLockScreen)
                {
                    // Evacuation returns immediately so nothing else is handled in the frame that
                    // ends the fight.
                    if (btnEvacuation.ClickAction() && !isScrollCamera)
                    {
                        combatArea.SetEvacuation();
                        return;
                    }

                    // After the call, the remaining count is shown again, all combat menus are
                    // disabled, and the hide menu animates out as a swap. The tutorial also
                    // disables the button that reopens it.
                    if (btnSupportBombing.ClickAction() && !isScrollCamera)
                    {
                        combatArea.CallSupportBombing();
                        RefreshSupportBombingButton();
                        ResetCombatMenus();

                        hideMenuAnimManager.StartAnimationWithName("HideMenu_out");
                        isUIAnimIsHideAnim = true;
                        if (TutorialFlag)
                        {
                            btnShowHideMenu.IsEnable = false;
                            tutorialControll.HideFocusArrows();
                        }
                    }

                    // Closing the hide menu clears the button's used state and plays the
                    // out-animation as a swap, so the main UI returns when it ends.
                    if (btnHideMenu.ClickAction() && !isScrollCamera)
                    {
                        btnHideMenu.IsUsed = false;
                        hideMenuAnimManager.StartAnimationWithName("HideMenu_out");
                        isUIAnimIsHideAnim = true;
                    }
                }
                else
                {
                    // Opening the hide menu needs no scroll and no lock. In the tutorial the other
                    // hide-menu buttons are disabled, so only the intended step is possible.
                    if (btnShowHideMenu.ClickAction() && !isScrollCamera && !isLockScreen)
                    {
                        btnShowHideMenu.IsUsed = false;
                        mainUIAnimManager.StartAnimationWithName("MainUI_out");
                        isUIAnimIsHideAnim = true;
                        if (TutorialFlag)
                        {
                            tutorialControll.HideFocusArrows();
                            btnHideMenu.IsEnable = false;
                            btnSupportBombing.IsEnable = false;
                        }
                        return;
                    }
                }

                // Bottom buttons are read only while the bottom bar is active and the screen
                // unlocked. A blinking button returns at once and blocks other input in that
                // frame.
                if (bottomMenuRoot.gameObject.activeSelf && !isLockScreen)
                {
                    // Undoes the selected unit's move; the cancel button stays disabled until
                    // SetEnableCancelAct enables it again.
                    if (btnCancelAct.ClickAction() && !isScrollCamera)
                    {
                        combatArea.CancelUnitTurnMove();
                        btnCancelAct.IsEnable = false;
                        return;
                    }
                    else if (btnCancelAct.isBlink)
                    {
                        // While the cancel button is still blinking from a press, no other input
                        // is handled.
                        return;
                    }

                    // In the tutorial, ending the turn also sends an analytics step, zooms out,
                    // clears arrows and starts loading the operator image for the next dialogue
                    // section, before the turn is ended as usual.
                    if (btnTurnEndBottom.ClickAction() && !isScrollCamera)
                    {
                        if(TutorialFlag)
                        {
                            UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto051);
                            CameraController.SetPinchOut();
                            tutorialControll.HideFocusArrows();
                            combatResources.LoadOperatorStandImage(CombatTutorialControll.Step.UnitMoveForAttack);
                        }
                        combatArea.SetTurnEnd();
                    }

                    if (btnTurnEndBottom.isBlink)
                    {
                        return;
                    }

                    // Toggling auto zooms out, passes the new state to CombatManager and disables
                    // the combat menus, since auto play drives them itself.
                    if (btnAuto.ClickAction() && !isScrollCamera)
                    {
                        cameraController.SetPinchOut();
                        combatArea.SetAutoPlay(btnAuto.IsOn);
                        ResetCombatMenus();
                        return;
                    }
                    else
                    {
                        if (btnFastForward.ClickAction())
                        {
                            // Fast forward doubles Time.timeScale, which speeds up every
                            // deltaTime-based timer in this class as well. OnDestroy puts it back
                            // to 1.
                            Time.timeScale = btnFastForward.IsOn ? 2.0f : 1.0f;
                        }

                        if (btnFastForward.isBlink)
                        {
                            return;
                        }
                    }
                }

                #region Other Click
                // Banner handling runs only without a scroll or lock. Hover panels are updated
                // first, then a click on any banner selects its unit and ends the frame.
                if (!isScrollCamera && !isLockScreen)
                {
                    // ユニット情報パネルを出すモード
                    CheckShowUnitInfoPanel();

                    foreach (var banner in playerUnitBanners)
                    {
                        if (banner.ClickAction())
                        {
                            // A click closes any hover panel first and resets the hover timer, so
                            // the panel does not linger over the selection.
                            if (pointerBanner != null)
                            {
                                if (unitInfoPanel.ShowFlag)
                                {
                                    unitInfoPanel.Hide();
                                    if (tutorialFlag && zoomNav != null)
                                    {
                                        zoomNav.gameObject.SetActive(true);
                                    }
                                }
                                pointerBanner = null;
                                infoShowTimeCount = 0f;
                            }
							combatArea.SelectUnit(banner.LinkUnit);
							return;
						}
                    }

                    // Enemy banner clicks count only when CombatManager says enemy banners are
                    // checked at this moment.
                    if (combatArea.IsNeedCheckEnemyBannerAct(true))
                    {
                        foreach (var banner in enemyUnitBanners)
                        {
                            if (banner.ClickAction())
                            {
                                if (pointerBanner != null)
                                {
                                    if (unitInfoSmallPanel.ShowFlag)
                                    {
                                        unitInfoSmallPanel.Hide();
                                    }
                                    pointerBanner = null;
                                    infoShowTimeCount = 0f;
                                }
                                combatArea.SelectEnemyUnitBanner(banner.LinkUnit);
                                return;
                            }
                        }
                    }

                    if (combatArea.IsNeedCheckEnemyBannerAct(true))
                    {
                        foreach (var banner in enemyUnitBanners)
                        {
                            if (banner.ClickAction())
                            {
                                if (pointerBanner != null)
                                {
                                    if (unitInfoSmallPanel.ShowFlag)
                                    {
                                        unitInfoSmallPanel.Hide();
                                    }
                                    pointerBanner = null;
                                    infoShowTimeCount = 0f;
                                }
                                combatArea.PointerOnEnemyUnitBanner(banner.LinkUnit);
                                return;
                            }
                        }
                    }
                }
                #endregion

                #endregion

                // When UpdateCombat reports true, every non-headquarters unit on both sides is
                // prepared for the next turn and menus are disabled. A close reason other than
                // None ends the fight and locks the menu toggles.
                if (combatArea.UpdateCombat())
                {
                    foreach (var unit in playerUnits)
                    {
                        if (unit.Data.unitType != UnitDef.UnitType.Headquarters)
                        {
                            unit.PrepareForTurn();
                        }
                    }

                    foreach (var unit in enemyUnits)
                    {
                        if (unit.Data.unitType != UnitDef.UnitType.Headquarters)
                        {
                            unit.PrepareForTurn();
                        }
                    }
                    
                    ResetCombatMenus();

                    if (combatArea.closeReason != CombatDef.CombatCloseReason.None)
                    {
                        currentViewPhase = CombatDef.ViewPhase.Finish;
                        btnHideMenu.IsEnable = false;
                        btnShowHideMenu.IsEnable = false;
                    }
                }


                break;
                #endregion

            #region Finish
            case CombatDef.ViewPhase.Finish:

                // Result data is built before posting. This applies the end-state experience bonus
                // once and sets isExpBonusApplied, which the Post methods check so they do not add
                // it again.
                CreateResultData();

                currentViewPhase = CombatDef.ViewPhase.FinishWait;
                // The win or lose panel prefab is chosen from isPlayerWin and started with the
                // close reason. The phase ends in FinishAnimWait, so the FinishWait set just above
                // never lasts a frame.
                string cutinResPath = combatArea.isPlayerWin ? "Prefabs/CombatView/CutIn/WinPanel" : "Prefabs/CombatView/CutIn/LosePanel";
                resultPanel = Instantiate(Resources.Load<CombatResultPanel>(cutinResPath));
                resultPanel.transform.SetParent(this.transform);
                resultPanel.transform.localPosition = Vector3.zero;
                resultPanel.StartUp(combatArea.isPlayerWin, combatArea.closeReason);

                soundManager.FadeOutBGM(1.0f);

                currentViewPhase = CombatDef.ViewPhase.FinishAnimWait;

                break;
                #endregion

            #region WaitResultAnim
            case CombatDef.ViewPhase.FinishAnimWait:
                // Offline runs skip posting: the tutorial goes to its result dialogue, anything
                // else to FinishWait with the timer reset. Online runs post next.
                if (resultPanel.IsFinish)
                {
                    if (noConnectingMode)
                    {
                        autoSceneShiftTime = 0;

                        if (TutorialFlag)
                        {
                            currentViewPhase = CombatDef.ViewPhase.TutorialResultResourceLoadWait;
                            return;
                        }
                        else
                        {
                            currentViewPhase = CombatDef.ViewPhase.FinishWait;
                        }
                    }
                    else
                    {
                        currentViewPhase = CombatDef.ViewPhase.PostResultData;
                    }
                }
    
                break;
                #endregion

            #region PostResult
            case CombatDef.ViewPhase.PostResultData:

                // Each mode has its own request shape and API; modes other than maneuver, PVP and
                // raid use the normal combat result.
                switch (appData.combatGameData.combatType)
                {
                    case CombatDef.CombatMode.maneuver:
                        PostManeuverResultData();
                        break;
                    case CombatDef.CombatMode.pvp:
                        PostPVPResultData();
                        break;
                    case CombatDef.CombatMode.raid:
                        PostRaidResultData();
                        break;
                    default:
                        PostCombatResultData();
                        break;
                }
                currentViewPhase = CombatDef.ViewPhase.WaitPostResultData;

                break;
                #endregion

            #region WaitPostResultData
            case CombatDef.ViewPhase.WaitPostResultData:
                
                // Polls the network manager each frame until the request reports Finish.
                if (netManager.WWWState == WWWDef.WWWState.Finish)
                {
                    if (netManager.Result == WWWDef.Result.Success)
                    {
						var res = netManager.GetReponsJSON();

						switch (appData.combatGameData.combatType)
                        {
                            // Raid: the server's member list is enriched from local units by
                            // matching idx; a member with no matching unit keeps its server
                            // values.
                            case CombatDef.CombatMode.raid:
                                appData.raidResultData = JsonUtil.Deserialize<ResRaidResult>(res);
                                appData.raidResultData.isWin = combatArea.isPlayerWin;
                                appData.raidResultData.closeReason = combatArea.closeReason;
                                for (int i = 0; i < appData.raidResultData.member.Count; i++)
                                {
                                    for (int j = 0; j < playerUnits.Count; j++)
                                    {
                                        if (appData.raidResultData.member [i].idx != playerUnits[j].Data.idx)
                                            continue;
                                        
                                        appData.raidResultData.member [i].nickName = playerUnits[j].Data.nickName;
                                        appData.raidResultData.member [i].imgID = playerUnits[j].Data.imgName;
                                        appData.raidResultData.member [i].voiceID = playerUnits[j].Data.voiceName;
                                        appData.raidResultData.member [i].state = playerUnits[j].Data.state;
                                        // The state sent on to the result screen is worked out
                                        // from HP only, replacing the copied state just above.
                                        appData.raidResultData.member [i].state = UnitDef.GetSafeCurrentStateWithOnlyHP (playerUnits[j].Data.currentHp, playerUnits[j].Data.maxHp);
                                        appData.raidResultData.member [i].exp = playerUnits[j].Data.addExp;
                                        break;
                                    }
                                }
                                appData.raidResultData.combatMode = appData.combatGameData.combatType;
                                break;
                            // PVP builds its member list from local player units alone, in local
                            // order, without reading any members from the response.
                            case CombatDef.CombatMode.pvp:
                                appData.pvpResultData = JsonUtil.Deserialize<ResPVPResult>(res);
                                appData.pvpResultData.isWin = combatArea.isPlayerWin;
                                appData.pvpResultData.closeReason = combatArea.closeReason;
                                appData.pvpResultData.member = new List<Member>();

                                for (int i = 0; i < playerUnits.Count; i++)
                                {
                                    Member member = new Member();

                                    member.idx = playerUnits[i].Data.idx;
                                    member.nickName = playerUnits[i].Data.nickName;
                                    member.imgID = playerUnits[i].Data.imgName;
                                    member.voiceID = playerUnits[i].Data.voiceName;
                                    member.state = playerUnits[i].Data.state;

                                    appData.pvpResultData.member.Add(member);
                                }

                                appData.pvpResultData.gridChipType = appData.combatGameData.gridChipType;
                                break;
                            case CombatDef.CombatMode.normal:
                            case CombatDef.CombatMode.maneuver:
                                appData.combatResultData = JsonUtil.Deserialize<ResCombatResult>(res);

                                switch (appData.combatGameData.combatType)
                                {
                                    // Maneuver results have no captures, liberation or rewards, so
                                    // those lists are replaced with empty ones before the result
                                    // scene reads them.
                                    case CombatDef.CombatMode.maneuver:
                                        appData.combatResultData.cap_id = new List<Cap_id>();
                                        appData.combatResultData.liberate = new Liberate();
                                        appData.combatResultData.rwd = new List<RewardItem>();
                                        break;
                                }

                                appData.combatResultData.isWin = combatArea.isPlayerWin;
                                appData.combatResultData.closeReason = combatArea.closeReason;
                                appData.combatResultData.raidTrg = appData.combatGameData.raid_trg;

                                // Same idx matching as raid. The inner loop stops at the first
                                // match, so duplicate idx values would fill only the first
                                // matching member.
                                for (int i = 0; i < appData.combatResultData.member.Count; i++)
                                {
                                    for (int j = 0; j < playerUnits.Count; j++)
                                    {
                                        if (appData.combatResultData.member[i].idx != playerUnits[j].Data.idx)
                                            continue;
                                        {
                                            appData.combatResultData.member[i].nickName = playerUnits[j].Data.nickName;
                                            appData.combatResultData.member[i].imgID = playerUnits[j].Data.imgName;
                                            appData.combatResultData.member[i].voiceID = playerUnits[j].Data.voiceName;
                                            appData.combatResultData.member[i].state = playerUnits[j].Data.state;
                                            appData.combatResultData.member[i].exp = playerUnits[j].Data.addExp;
                                        }
                                        break;
                                    }
                                }

                                appData.combatResultData.gridChipType = appData.combatGameData.gridChipType;
                                appData.combatResultData.combatMode = appData.combatGameData.combatType;
                                break;
                        }
                        // appData.combatMode follows the finished fight's type, for the result
                        // scene.
                        appData.combatMode = appData.combatGameData.combatType;
    
                        autoSceneShiftTime = 0;

                        // Both analytics services get the result. Analytics uses the random map id
                        // for maneuver, PVP and raid and the sortie id otherwise, as at the start
                        // event.
                        UAEventSender.SendCombatEvent(appData.combatGameData.combatType, UAEventSender.CombatEvent.Finish, appData.combatGameData.turnCount);
                        var combatResult = combatArea.isPlayerWin ? CombatDef.Result.Win : CombatDef.Result.Lose;
                        int sortieId;
                        switch (appData.combatGameData.combatType)
                        {
                            case CombatDef.CombatMode.maneuver:
                            case CombatDef.CombatMode.pvp:
                            case CombatDef.CombatMode.raid:
                                sortieId = appData.combatGameData.randomMapID;
                                break;
                            default:
                                sortieId = appData.combatGameData.sortieid;
                                break;
                        }
                        GoogleAnalyticsEventSender.SendCombatCloseEvent(appData.combatGameData.combatType, combatResult, combatArea.closeReason, sortieId, appData.combatGameData.turnCount);
                        // Clearing and saving the combat data and dropping the suspend flag means
                        // a later launch does not resume this finished fight.
                        appData.combatGameData.Clear();
                        appData.SaveCombatGamedata();
                        appData.savedata.isCombatSuspendFlag = false;

                        if (TutorialFlag)
                        {
                            appData.savedata.isCombatTutorialFinished = true;
                        }
                        appData.Save();

                        // The tutorial still shows its win dialogue before FinishWait; other
                        // fights go straight there.
                        if (TutorialFlag)
                        {
                            currentViewPhase = CombatDef.ViewPhase.TutorialResultResourceLoadWait;
                            UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto055);
                        }
                        else
                        {
                            currentViewPhase = CombatDef.ViewPhase.FinishWait;
                        }
                    }
                    else
                    {
                        // On failure the same mode's result is posted again and the phase stays
                        // here, so it retries every time a request finishes without success.
                        switch (appData.combatGameData.combatType)
                        {
                            case CombatDef.CombatMode.maneuver:
                                PostManeuverResultData();
                                break;
                            case CombatDef.CombatMode.raid:
                                PostRaidResultData();
                                break;
                            case CombatDef.CombatMode.pvp:
                                PostPVPResultData();
                                break;
                            case CombatDef.CombatMode.normal:
                                PostCombatResultData();
                                break;
                        }
                        currentViewPhase = CombatDef.ViewPhase.WaitPostResultData;
                    }

                }

                break;
            #endregion

            #region FinishWait
            case CombatDef.ViewPhase.FinishWait:
                // autoSceneShiftTime was reset to 0 before this phase. With SceneMoveWaitTime 6,
                // the result scene loads after about 6 seconds unless a touch comes first.
                autoSceneShiftTime += Time.deltaTime;
                if(autoSceneShiftTime > SceneMoveWaitTime)
                {
                    SceneManager.LoadScene("BattleResultView");
                    return;
                }

                if (inputManager.GetTouchUp(0))
                {
                    SceneManager.LoadScene("BattleResultView");
                }

                break;
            #endregion
                  
            #region Tutorial

            // Each tutorial LoadWait phase waits for the operator stand image that an earlier step
            // began loading, then opens the matching dialogue section with it.
            case CombatDef.ViewPhase.TutorialUnitMoveResourceLoadWait:
                if(combatResources.CheckOperatorLoaderState())
                {
                    combatTutorial.ShowAndInit(TutorialDef.Section.UnitMove, combatResources.OperatorStandImage);
                    currentViewPhase = CombatDef.ViewPhase.TutorialUnitMove;
                }
                break;

            case CombatDef.ViewPhase.TutorialUnitMove:
                // The dialogue advances only after UpdateMessage reports the current line fully
                // shown. For this section, clicking the first line hands control back to Combat
                // with the selectable unit focused and zoomed.
                if(combatTutorial.UpdateMessage())
                {
                    if(combatTutorial.TextIndex == 0)
                    {
                        if(combatTutorial.ClickAction())
                        {
                            combatTutorial.Hide(false);
                            tutorialControll.SetSelectableUnit();
                            tutorialControll.SetUnitFocus();
                            CameraController.SetTargetAndZoom(tutorialControll.SelectableUnit.transform, zoomValTutorialFirstMove);
                            currentViewPhase = CombatDef.ViewPhase.Combat;
                        }
                    }
                }
                break; 

            // Each click advances a line. The last line focuses the turn-end button, enables it
            // and moves the tutorial step to CallSupportBombing.
            case CombatDef.ViewPhase.TutorialTurnEnd:
                if (combatTutorial.UpdateMessage())
                {
                    if(combatTutorial.ClickAction())
                    {
                        if(combatTutorial.IsLastLine())
                        {
                            tutorialControll.ShowUpTurnEndFocus();
                            btnTurnEndBottom.IsEnable = true;
                            combatTutorial.Hide(false);
                            currentViewPhase = CombatDef.ViewPhase.Combat;
                            tutorialControll.tutorialStep = CombatTutorialControll.Step.CallSupportBombing;
                        }
                        else
                        {
                            combatTutorial.ShowNext();
                        }
                    }
                }
                break;

            case CombatDef.ViewPhase.TutorialCallSupportBombing:
                if (combatTutorial.UpdateMessage())
                {
                    // At the first line the menu toggle is enabled and focused, and control
                    // returns to Combat. Opening the hide menu there comes back to this phase
                    // after ShowNext; the last line then unlocks the screen and enables support
                    // bombing.
                    if(combatTutorial.TextIndex == 0)
                    {
                        btnShowHideMenu.IsEnable = true;
                        tutorialControll.ShowUpSubMenuFocus();
                        currentViewPhase = CombatDef.ViewPhase.Combat;
                        return;
                    }
                    else if (combatTutorial.ClickAction())
                    {
                        if (combatTutorial.IsLastLine())
                        {
                            combatTutorial.Hide(false);
                            tutorialControll.ShowUpCallSupportBombingFocus();
                            btnSupportBombing.IsEnable = true;
                            isLockScreen = false;
                            currentViewPhase = CombatDef.ViewPhase.Combat;
                            tutorialControll.tutorialStep = CombatTutorialControll.Step.SupportBombing;
                        }
                        else
                        {
                            combatTutorial.ShowNext();
                        }
                    }
                }
                break;

            case CombatDef.ViewPhase.TutorialForAttackMoveLoadWait:
                if (combatResources.CheckOperatorLoaderState())
                {
                    combatTutorial.ShowAndInit(TutorialDef.Section.UnitAttack, combatResources.OperatorStandImage);
                    UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto052);
                    currentViewPhase = CombatDef.ViewPhase.TutorialForAttackMove;
                }
                break;

            case CombatDef.ViewPhase.TutorialForAttackMove:
                if (combatTutorial.UpdateMessage())
                {
                    if(combatTutorial.ClickAction())
                    {
                        // This section hands control back on line index 3. The zoom navigation
                        // overlay is created here, once, and later phases only show or hide it.
                        if(combatTutorial.TextIndex == 3)
                        {
                            combatTutorial.Hide(false);
                            tutorialControll.tutorialStep = CombatTutorialControll.Step.UnitAttack;
                            currentViewPhase = CombatDef.ViewPhase.Combat;
                            tutorialControll.SetSelectableUnit();
                            tutorialControll.SetUnitFocus();
                            zoomNav = Instantiate(Resources.Load<MapZoomNavigation>("Prefabs/CombatView/Tutorial/MapZoomNavigation"));
                            zoomNav.transform.SetParent(topCanvas);
                            zoomNav.transform.localScale = Vector3.one;
                            zoomNav.transform.localPosition = Vector3.zero;
                            zoomNav.Show();
                        }
                        else
                        {
                            combatTutorial.ShowNext();
                        }
                    }
                }
                break;

            case CombatDef.ViewPhase.TutorialAttack:
                if (combatTutorial.UpdateMessage())
                {
                    if(combatTutorial.ClickAction())
                    {
                        // On line index 5 the tutorial moves to the enemy-counter step and starts
                        // loading the operator image that TutorialCounterLoadWait waits for.
                        if(combatTutorial.TextIndex == 5)
                        {
                            combatTutorial.Hide(false);
                            tutorialControll.tutorialStep = CombatTutorialControll.Step.EnemyCounter;
                            tutorialControll.SetSelectableUnit();
                            tutorialControll.SetUnitFocus();
                            zoomNav.Show();
                            combatResources.LoadOperatorStandImage(CombatTutorialControll.Step.EnemyCounter);
                            currentViewPhase = CombatDef.ViewPhase.Combat;
                        }
                        else
                        {
                            combatTutorial.ShowNext();
                        }
                    }
                }
                break;

            case CombatDef.ViewPhase.TutorialCounterLoadWait:
                {
                    if(combatResources.CheckOperatorLoaderState())
                    {
                        UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto053);
                        // Continues the same dialogue section from the next line rather than
                        // starting a new one.
                        combatTutorial.Show(combatTutorial.TextIndex + 1, combatResources.OperatorStandImage);
                        currentViewPhase = CombatDef.ViewPhase.TutorialCounter;
                    }
                }
                break;

            case CombatDef.ViewPhase.TutorialCounter:
                if (combatTutorial.UpdateMessage())
                {
                    if (combatTutorial.ClickAction())
                    {
                        if(combatTutorial.IsLastLine())
                        {
                            // The last counter line starts loading the finish operator image,
                            // which TutorialResultResourceLoadWait needs after the fight.
                            combatResources.LoadOperatorStandImage(CombatTutorialControll.Step.Finish);
                            combatTutorial.Hide(false);
                            tutorialControll.tutorialStep = CombatTutorialControll.Step.Unit_idx2Move;
                            tutorialControll.SetSelectableUnit();
                            tutorialControll.SetUnitFocus();
                            currentViewPhase = CombatDef.ViewPhase.Combat;
                        }
                        else
                        {
                            combatTutorial.ShowNext();
                        }
                    }
                }
                break;

            case CombatDef.ViewPhase.TutorialResultResourceLoadWait:
                if (combatResources.CheckOperatorLoaderState())
                {
                    combatTutorial.ShowAndInit(TutorialDef.Section.WinResult, combatResources.OperatorStandImage);
                    currentViewPhase = CombatDef.ViewPhase.TutorialResult;
                }
                break;

            // The last line of the win dialogue sends control to FinishWait, which loads the
            // result scene.
            case CombatDef.ViewPhase.TutorialResult:
                {
                    if(combatTutorial.UpdateMessage())
                    {
                        if(combatTutorial.ClickAction())
                        {
                            if(combatTutorial.IsLastLine())
                            {
                                combatTutorial.Hide(false);
                                currentViewPhase = CombatDef.ViewPhase.FinishWait;
                            }
                            else
                            {
                                combatTutorial.ShowNext();
                            }
                        }
                    }
                }
                break;

            #endregion

            #region Debug
            // Debug redeploy: once the formation menu's animation ends, the list becomes
            // selectable.
            case CombatDef.ViewPhase.DebugReDeploySelectPrepare:
                if (formationMenuAnimManager.CheckEndAnimation())
                {
                    formationMenus.SetEnable(true);
                    currentViewPhase = CombatDef.ViewPhase.DebugReDeploySelect;
                    formationMenuAnimManager.ResetParams();
                }
                break;

            // 配置する方を選択
            case CombatDef.ViewPhase.DebugReDeploySelect:

                // 配置を選択
                if (formationMenus.ActionClick())
                {
                    // The animator bool is set only on the first pick. Each pick presets enemy
                    // ranks for the chosen formation tag.
                    if (!formationMenuAnimManager.AnimatorInst.GetBool("formationSelected"))
                    {
                        formationMenuAnimManager.AnimatorInst.SetBool("formationSelected", true);
                    }

                    combatArea.PreSetEnemyRank(formationMenus.CurrentFormationMenu.TagNo);

                    return;
                }

                // Deploy stays disabled until the formation animation has ended; it is checked
                // every frame until it turns true.
                if (!btnDeploy.IsEnable)
                {
                    btnDeploy.IsEnable = formationMenuAnimManager.CheckEndAnimation();
                    if(TutorialFlag && btnDeploy.IsEnable)
                    {
                        tutorialControll.ShowUpDeployFocus();
                    }
                }
                    
                // Deploy clears the preset positions, plays the menu's exit animation through
                // endFlag and starts the enemy redeploy, which DebugRedeploy polls.
                if (btnDeploy.ClickAction())
                {
                    currentViewPhase = CombatDef.ViewPhase.DebugRedeploy;
                    combatArea.ClearPresetReDeployPos();
                    formationMenuAnimManager.StartAnimation();
                    formationMenuAnimManager.AnimatorInst.SetBool("endFlag", true);

                    combatArea.StartEnemyReDeptloy(formationMenus.CurrentFormationMenu.TagNo);
                }

                break;

            case CombatDef.ViewPhase.DebugRedeploy:
                if (combatArea.IsRedeployed)
                {
                    currentViewPhase = CombatDef.ViewPhase.Combat;
                    isLockScreen = false;
                }

                break;
            #endregion
        }
    }
        
    /// <summary>
    /// Hover-to-inspect for banners, run only during player turn unit selection and movement while
    /// the saved phase is Combat; anything else hides both panels. Player banners open the large
    /// panel and enemy banners the small one once the hover time is reached.
    /// </summary>
    private void CheckShowUnitInfoPanel()
    {
        bool isPlayerUnitSelect = appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitSelect;
        isPlayerUnitSelect |= appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitMove;
        isPlayerUnitSelect |= appData.combatGameData.currentTurnStep == CombatDef.TurnStep.UnitMoved;

        bool isPlayerTurn = combatArea.GetCombatStep == CombatDef.CombatStep.PlayerTurn;
        bool isCombatView = appData.combatGameData.currentViewPhase == CombatDef.ViewPhase.Combat;

        var showAssetCombatInfoPanel = isCombatView && isPlayerUnitSelect && isPlayerTurn;

        if (!showAssetCombatInfoPanel)
        {
            HideAllinfoPanel();
            return;
        }

        // ポインタがバナー上にあるか判定
        if (pointerBanner == null)
        {
            // With no banner tracked the timer counts down, not to zero at once. Example: leaving
            // one banner at 0.8 s and reaching the next a frame later leaves about 0.78 s, so the
            // next panel opens almost at once.
            if (infoShowTimeCount > 0f)
            {
                infoShowTimeCount -= Time.deltaTime;
                if (infoShowTimeCount <= 0f)
                {
                    infoShowTimeCount = 0f;
                }
            }

            // The first banner under the pointer becomes tracked and the method returns; timing
            // starts next frame.
            foreach (var banner in playerUnitBanners)
            {
                if (banner.IsPointerOn())
                {
                    pointerBanner = banner;
                    return;
                }
            }
            foreach (var banner in enemyUnitBanners)
            {
                if (banner.IsPointerOn())
                {
                    // Enemies already inside the attack range are never tracked for hover, so
                    // their panel does not cover the attack target.
                    if (combatArea.AttackableArea.WithinRangeUnitList.Contains(banner.LinkUnit))
                    {
                        continue;
                    }

                    pointerBanner = banner;
                    return;
                }
            }
        }
        else
        {
            // While the pointer stays on the tracked banner the timer rises until it reaches
            // infoShowUpTime, opens the panel once, and stops rising.
            if (pointerBanner.IsPointerOn())
            {
                // 待ち
                if (infoShowTimeCount < infoShowUpTime)
                {
                    infoShowTimeCount += Time.deltaTime;
                    if (infoShowTimeCount >= infoShowUpTime)
                    {
                        infoShowTimeCount = infoShowUpTime;
                        if (pointerBanner.LinkUnit.position == CombatUnitObj.Position.Player)
                        {
                            if (!unitInfoPanel.ShowFlag)
                            {
                                unitInfoPanel.ShowInfo(pointerBanner.LinkUnit.Data, pointerBanner.LinkUnit.ImageSD.sprite);
                                if (tutorialFlag && zoomNav != null)
                                {
                                    zoomNav.gameObject.SetActive(false);
                                }
                            }
                        }
                        else
                        {
                            if (!unitInfoSmallPanel.ShowFlag)
                            {
                                // If the enemy has come into attack range in the meantime, the
                                // timer is zeroed and no panel opens, though the banner stays
                                // tracked.
                                if (combatArea.AttackableArea.WithinRangeUnitList.Contains(pointerBanner.LinkUnit))
                                {
                                    infoShowTimeCount = 0f;
                                    return;
                                }

                                // パネルの位置を変えとく
                                Vector3 panelPos = Vector3.zero;
                                // The small panel is moved vertically from the banner by
                                // PanelHeight/400 world units: down for idx below 3, up otherwise.
                                // Example: PanelHeight 200 gives an offset of 0.5.
                                panelPos.y = pointerBanner.transform.position.y;
                                if(pointerBanner.LinkUnit.Data.idx < 3)
                                {
                                    panelPos.y = panelPos.y - ((float)unitInfoSmallPanel.PanelHeight/400f);
                                }
                                else
                                {
                                    panelPos.y = panelPos.y + ((float)unitInfoSmallPanel.PanelHeight/400f);
                                }   
                                unitInfoSmallPanel.transform.position = panelPos;

								unitInfoSmallPanel.ShowInfo(pointerBanner.LinkUnit.Data, pointerBanner.LinkUnit.ImageSD.sprite);
								if (tutorialFlag && zoomNav != null)
								{
									zoomNav.gameObject.SetActive(false);
								}
							}
                        }
                    }
                }
            }
            else
            {
                // 移動
                if (pointerBanner.LinkUnit.position == CombatUnitObj.Position.Player)
                {
                    // Leaving the tracked banner closes its panel, shows the tutorial zoom
                    // navigation again, and drops tracking while the timer keeps its value for the
                    // countdown.
                    if (unitInfoPanel.ShowFlag)
                    {
                        unitInfoPanel.Hide();
                        if (tutorialFlag && zoomNav != null)
                        {
                            zoomNav.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
					if (unitInfoSmallPanel.ShowFlag)
					{
						unitInfoSmallPanel.Hide();
                        if (tutorialFlag && zoomNav != null)
                        {
                            zoomNav.gameObject.SetActive(true);
                        }
					}
				}

				pointerBanner = null;
			}
		}
	}

	/// <summary>
	/// Closes whichever info panels are open and resets the hover state, so the next hover starts
	/// timing from zero.
	/// </summary>
	public void HideAllinfoPanel()
	{
		if (unitInfoPanel.ShowFlag)
		{
			unitInfoPanel.Hide();
		}

		if (unitInfoSmallPanel.ShowFlag)
		{
			unitInfoSmallPanel.Hide();
		}

        infoShowTimeCount = 0;
        pointerBanner = null;

        if (tutorialFlag && zoomNav != null)
        {
            zoomNav.gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// Moves the view into the tutorial phase for the controller's current step. Steps not listed
	/// leave the phase unchanged.
	/// </summary>
	public void SetTutorial()
    {
        switch(tutorialControll.tutorialStep)
        {
            case CombatTutorialControll.Step.UnitMove_1:
                currentViewPhase = CombatDef.ViewPhase.TutorialUnitMoveResourceLoadWait;
                break;
            case CombatTutorialControll.Step.TurnEnd:
                // Continues the open dialogue from its next line instead of opening a new section.
                combatTutorial.Show(combatTutorial.TextIndex + 1);
                currentViewPhase = CombatDef.ViewPhase.TutorialTurnEnd;
                break;
            case CombatTutorialControll.Step.CallSupportBombing:
                tutorialControll.RemoveSelectableUnit();
                combatTutorial.ShowAndInit(TutorialDef.Section.SupportBombing, combatResources.OperatorStandImage);
                currentViewPhase = CombatDef.ViewPhase.TutorialCallSupportBombing;
                break;
            case CombatTutorialControll.Step.SupportBombing:
                currentViewPhase = CombatDef.ViewPhase.TutorialForAttackMoveLoadWait;
                break;
            case CombatTutorialControll.Step.UnitAttack:
                zoomNav.Hide(false);
                combatTutorial.Show(combatTutorial.TextIndex + 1);
                currentViewPhase = CombatDef.ViewPhase.TutorialAttack;
                break;
            case CombatTutorialControll.Step.EnemyCountered:
                currentViewPhase = CombatDef.ViewPhase.TutorialCounterLoadWait;
                break;
        }
    }

	#region Bottom Menu Method
	/// <summary>
	/// Disables the four action buttons. They are turned back on only by ChangeCombatStateCallBack,
	/// SetEnableCancelAct or tutorial steps.
	/// </summary>
	public void ResetCombatMenus()
    {
        // ここに 隠すUI  非表示にしたいUIを指定する
        btnSupportBombing.IsEnable = false;
        btnEvacuation.IsEnable = false;
        btnTurnEndBottom.IsEnable = false;
        btnCancelAct.IsEnable = false;

    }
    /// <summary>
    /// The tutorial always forces the cancel button off, whatever the caller asks.
    /// </summary>
    public void SetEnableCancelAct(bool isEnable = true)
    {
        if(TutorialFlag)
        {
            isEnable = false;
        }
        btnCancelAct.IsEnable = isEnable;
    }

    #endregion

    /// <summary>
    /// Creates one banner per unit on one side and links banner and unit both ways. Headquarters
    /// and raid boss units get no banner; their state is set again instead so their display is
    /// current.
    /// </summary>
    private void UnitBannerSet(bool isPlayer)
    {
        UnitBanner unitBannerResource = null;
        const string playerUnitBannerPath = "Prefabs/CombatView/PlayerUnitBanner";
        const string enemyUnitBannerPath = "Prefabs/CombatView/EnemyUnitBanner";
        if (isPlayer)
        {
            unitBannerResource = Resources.Load<UnitBanner>(playerUnitBannerPath);
        }
        else
        {
            unitBannerResource = Resources.Load<UnitBanner>(enemyUnitBannerPath);
        }

        List<Transform> bannerPosition = (isPlayer) ? preSetPlayerBannerPosition : preSetEnemyBannerPosition;
        Transform bannerParent = (isPlayer) ? playerUnitBannerRoot : enemyUnitBannerRoot;
        List<CombatUnitObj> unitObjs = (isPlayer) ? playerUnits : enemyUnits;

        for (int i = 0; i < unitObjs.Count; i++)
        {
            if (unitObjs[i].Data.unitType == UnitDef.UnitType.Headquarters || unitObjs[i].Data.unitType == UnitDef.UnitType.RaidBoss)
            {
                unitObjs[i].SetUnitState(unitObjs[i].GetCurrentUnitState());
                continue;
            }

            UnitBanner tmp = Instantiate(unitBannerResource);
            tmp.transform.SetParent(bannerParent);
            tmp.gameObject.SetActive(true);

            if (isPlayer)
            {
                playerUnitBanners.Add(tmp);
            }
            else
            {
                enemyUnitBanners.Add(tmp);
            }

            // Banners are placed by idx, not by list order. Example: idx 3 goes under slot index
            // 2, the pos3 transform; an idx outside 1 to 6 throws here.
            tmp.transform.SetParent(bannerPosition[unitObjs[i].Data.idx - 1]);
            tmp.SetBanner(unitObjs[i]);
            tmp.transform.localPosition = Vector3.zero;
            tmp.transform.localScale = Vector3.one;

            unitObjs[i].SetBanner(tmp);
        }

    }

    /// <summary>
    /// Plays a unit voice chosen from the cut-in type, then creates and starts the cut-in and keeps
    /// it in unitCutIn for UpdateSliderAnimation. Types not listed use voice offset 0.
    /// </summary>
    public UnitCutIn StartSliderAnimation(UnitCutIn.CutInType type, CombatUnitObj unit, CombatUnitObj reserveUnit=null)
    {
        var voiceTypeAtkNo = 0;
        var voiceTypeAtkOffset = 0;
        switch (type)
        {
            case UnitCutIn.CutInType.Attack:
                // Random.Range with int bounds excludes the maximum, so this gives 0 or 1 and
                // picks the first or next attack voice value after the offset.
                voiceTypeAtkNo = UnityEngine.Random.Range(0, 2);
                voiceTypeAtkOffset = (int)VoiceDef.VoiceType._attack1;
                break;

            case UnitCutIn.CutInType.CounterAttack:
                voiceTypeAtkNo = UnityEngine.Random.Range(0, 2);
                voiceTypeAtkOffset = (int)VoiceDef.VoiceType._counterattack1;
                break;

            case UnitCutIn.CutInType.StateChange:
                // For state changes the voice follows the unit's new state. Lashed gives offset
                // -1, and states not listed keep offset 0.
                switch (unit.Data.state)
                {
                    case UnitDef.UnitState.SlightDamaged:
                        voiceTypeAtkOffset = (int)VoiceDef.VoiceType._minor_damage;
                        break;
                    case UnitDef.UnitState.BadlyDamaged:
                    case UnitDef.UnitState.HalfDamaged:
                        voiceTypeAtkOffset = (int)VoiceDef.VoiceType._major_damage;
                        break;
                    case UnitDef.UnitState.Captured:
                        voiceTypeAtkOffset = (int)VoiceDef.VoiceType._capture;
                        break;
                    case UnitDef.UnitState.Evacuated:
                    case UnitDef.UnitState.Crushed:
                        voiceTypeAtkOffset = (int)VoiceDef.VoiceType._lost;
                        break;
                    case UnitDef.UnitState.Lashed:
                        voiceTypeAtkOffset = -1;
                        break;
                }
                break;

            case UnitCutIn.CutInType.RaidBossAreaAttack:
                voiceTypeAtkOffset = (int)VoiceDef.VoiceType._attack1;
                break;
        }

        // The voice type is the plain sum of the random number and the offset cast back to
        // VoiceDef.VoiceType.
        soundManager.PlayVoice(combatResources.GetUnitVoice(unit, (VoiceDef.VoiceType)(voiceTypeAtkNo + voiceTypeAtkOffset)));

        unitCutIn = Instantiate(Resources.Load<UnitCutIn>(CombatDef.GetUnitCutInPrefabPath(type, unit)));
        unitCutIn.transform.SetParent(this.transform);
        unitCutIn.StartUp(type, unit, reserveUnit);
        return unitCutIn;
    }

    /// <summary>
    /// Same cut-in handling as StartSliderAnimation but without a voice or reserve unit; it also
    /// replaces unitCutIn.
    /// </summary>
    public UnitCutIn StartSkillAnimation(UnitCutIn.CutInType type, CombatUnitObj unit)
    {
        unitCutIn = Instantiate(Resources.Load<UnitCutIn>(CombatDef.GetUnitCutInPrefabPath(type, unit)));
        unitCutIn.transform.SetParent(this.transform);
        unitCutIn.StartUp(type, unit);
        return unitCutIn;
    }


    /// <summary>
    /// Polled each frame by the caller. When the current cut-in ends it is destroyed and true is
    /// returned; unitCutIn still holds the destroyed object until the next Start call.
    /// </summary>
    public bool UpdateSliderAnimation()
    {
        if (unitCutIn.IsFinishAnimation())
        {
            Destroy(unitCutIn.gameObject);
            return true;
        }
        return false;
    }

    public bool UpdateSkillEffectAnimation()
    {
        if (unitCutIn.IsFinishAnimation())
        {
            Destroy(unitCutIn.gameObject);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Support bombing is allowed only if it has not been used this fight and f2Count is above
    /// zero.
    /// </summary>
    private bool isAllowUseSupportBombing()
    {
        bool isAllow = true;
        isAllow &= !appData.combatGameData.isUsedSupportBombing;
        isAllow &= appData.combatGameData.f2Count > 0;
        return isAllow;
    }

    private void RefreshSupportBombingButton()
    {
        btnSupportBombing.SubLabel.text = string.Format("残り:{0}枚", appData.combatGameData.f2Count);
    }

    /// <summary>
    /// Fills the info panel from the player headquarters and the player's abilities in the ally
    /// colour, then shows it with true.
    /// </summary>
    private void OnEnterPlayerInfo(ClickableObj sender)
    {
        playerInfoPanel.SetInfo(combatArea.PlayerHeadquarters);
        playerInfoPanel.UpdateAbility(appData.combatGameData.abl, PVPDef.PVPColorIndex.ally);
        playerInfoPanel.ShowPanel(true);
    }

    private void OnExitPlayerInfo(ClickableObj sender)
    {
        playerInfoPanel.HidePanel();
    }

    /// <summary>
    /// Same panel used for the enemy side in PVP, with enemy abilities in the enemy colour and
    /// ShowPanel(false).
    /// </summary>
    private void OnEnterEnemyInfo(ClickableObj sender)
    {
        playerInfoPanel.SetInfo(combatArea.EnemyHeadquarters);
        playerInfoPanel.UpdateAbility(appData.combatGameData.enemyAbl, PVPDef.PVPColorIndex.enemy);
        playerInfoPanel.ShowPanel(false);
    }

    private void OnExitEnemyInfo(ClickableObj sender)
    {
        playerInfoPanel.HidePanel();
    }

    /// <summary>
    /// Loading state machine called every frame until it returns true. GetData fills appData,
    /// PreLoadImageData waits for asset bundles, CreateUnitData spawns units and banners, SetMap
    /// builds the hex map, and End waits for the loading view.
    /// </summary>
    private bool UpdateLoadingPhase()
    {
        switch (loadStep)
        {
            case LoadStep.GetData:
                // A resumed fight already has its unit data in appData, so only the asset preload
                // starts.
                if (resumeFlag)
                {
                    CombatResources.StartPreloadAssetBundles();
                    loadStep = LoadStep.PreLoadImageData;
                }
                else
                {
                    // 戦闘開始時通信
                    #region 通信接続なしモード
                    if (noConnectingMode)
                    {
                        // 自軍
                        appData.sortieStartData = new SortieStart();

                        // Offline mode replaces the sortie start data with local JSON for both
                        // sides, so the code below can read it as if it came from the server.
                        var resData = Resources.Load<TextAsset>("Data/JSON/combat_playerunits_LocalDat").text;
                        SallyUnitInfo info = JsonUtil.Deserialize<SallyUnitInfo>(resData);
                        appData.sortieStartData.sallyUnit = info.unit;

                        // 敵軍
                        resData = Resources.Load<TextAsset>("Data/JSON/combat_enemyunits_LocalDat").text;
                        appData.sortieStartData.enemy_unit = JsonUtil.Deserialize<SortieStart>(resData).enemy_unit;
                    }
                    else
                    {
                        // Online, the token, sortie id and raid trigger are copied into combat
                        // data so they survive suspension and reach the result post.
                        appData.combatGameData.token = appData.sortieStartData.token;
                        appData.combatGameData.sortieid = appData.sortieStartData.sortieid;
                        appData.combatGameData.raid_trg = appData.sortieStartData.raid_trg;

                        switch (appData.combatGameData.combatType)
                        {
                            case CombatDef.CombatMode.maneuver:
                                // A positive randomMapID is kept, so a map chosen earlier is not
                                // redrawn. Otherwise maneuver draws 1 to 10 and PVP 1 to 25, since
                                // the upper bound is excluded.
                                if (appData.combatGameData.randomMapID <= 0)
                                {
                                    appData.combatGameData.randomMapID = UnityEngine.Random.Range(1, 11);
                                }
                                break;
                            case CombatDef.CombatMode.pvp:
                                if (appData.combatGameData.randomMapID <= 0)
                                {
                                    appData.combatGameData.randomMapID = UnityEngine.Random.Range(1, 26);
                                }

                                appData.combatGameData.playerUnitName = appData.sortieStartData.sallyUnit.selectUnitName;
                                appData.combatGameData.enemyUnitName = appData.sortieStartData.enemy_unit.selectUnitName;
                                break;
                            case CombatDef.CombatMode.raid:
                                // Raid picks its map from the boss level and stores the raid
                                // tokens that PostRaidResultData sends.
                                appData.combatGameData.randomMapID = CombatDef.GetRaidMapID(appData.sortieStartData.enemy_unit.boss.lv);
                                appData.combatGameData.token_rbid = appData.sortieStartData.token_rbid;
                                appData.combatGameData.token_rbdid = appData.sortieStartData.token_rbdid;
                                appData.combatGameData.playerUnitName = appData.sortieStartData.sallyUnit.selectUnitName;
                                appData.combatGameData.enemyUnitName = appData.sortieStartData.enemy_unit.selectUnitName;
                                break;
                            case CombatDef.CombatMode.normal:
                            default:
                                appData.combatGameData.mapType = (CombatDef.MapType)appData.sortieStartData.grid.type;
                                appData.combatGameData.enemyHinding = appData.sortieStartData.grid.hiding;
                                // Capture level is the grid's value minus one, clamped to the
                                // capture-rate table. Example: 1 gives 0, 0 is raised to 0, and a
                                // value past the table gives the last index.
                                appData.combatGameData.captureLevel = appData.sortieStartData.grid.capture - 1;
                                // ターン経過で捕獲確率が下がるので、グリッド側で数値を1から始めていることをAdjust
                                if (appData.combatGameData.captureLevel < 0)
                                {
                                    appData.combatGameData.captureLevel = 0;
                                }
                                if (appData.combatGameData.captureLevel >= CombatDef.HalfDamagedCaptureRateFromEnemy.Length)
                                {
                                    appData.combatGameData.captureLevel = CombatDef.HalfDamagedCaptureRateFromEnemy.Length - 1;
                                }
                                appData.combatGameData.bossLife = appData.sortieStartData.grid.boss_life;
                                appData.combatGameData.gridChipType = appData.sortieStartData.selMapChipType;
                                // Any nonzero scout type counts as owning a reconnaissance item,
                                // which WaitHeadquatersAct checks.
                                appData.combatGameData.useReconnaissanceItem = (appData.sortieStartData.scout_type != 0);
                                appData.combatGameData.scout_type = (int)appData.sortieStartData.scout_type;
                                appData.combatGameData.isEvent = appData.sortieStartData.is_event;
                                // Support bombings available this fight, shown on the button and
                                // checked by isAllowUseSupportBombing.
                                appData.combatGameData.f2Count = appData.sortieStartData.items.spf2;
                                break;
                        }
                        // Leader rule read in CreateUnitData: positive is an enemy idx, 0 means
                        // the last enemy object, negative means no leader.
                        appData.combatGameData.enemyLeader = appData.sortieStartData.enemy_unit.leader;
                    }

                    UAEventSender.SendCombatEvent(appData.combatGameData.combatType, UAEventSender.CombatEvent.Start, 0);
                    int mapId;
                    switch (appData.combatGameData.combatType)
                    {
                        case CombatDef.CombatMode.maneuver:
                        case CombatDef.CombatMode.pvp:
                        case CombatDef.CombatMode.raid:
                            mapId = appData.combatGameData.randomMapID;
                            break;
                        case CombatDef.CombatMode.normal:
                        default:
                            mapId = appData.combatGameData.sortieid;
                            break;
                    }
                    GoogleAnalyticsEventSender.SendCombatStartEvent(appData.combatGameData.combatType, mapId);
                    #endregion

                    // Unit data must exist before the preload that follows, and abilities are
                    // copied so hover info and PVP panels can read them.
                    CreatePlayerUnitsData();
                    CreateEnemyUnitsData();

                    appData.combatGameData.abl = appData.playerPersonalData.abl;

                    if (appData.combatGameData.combatType == CombatDef.CombatMode.pvp)
                    {
                        appData.combatGameData.enemyAbl = appData.sortieStartData.enemy_unit.abl;
                    }

                    CombatResources.StartPreloadAssetBundles();
                    loadStep = LoadStep.PreLoadImageData;
                }
                
                break;

            case LoadStep.PreLoadImageData:
                // Polled until the asset bundles report finished.
                if (CombatResources.IsPreloadFinished())
                {
                    loadStep = LoadStep.CreateUnitData;
                }
                break;
            case LoadStep.CreateUnitData:
                // Unit objects are spawned from the data lists; each side's list ends with its
                // headquarters or raid boss object.
                CreatePlayerUnits();
                CreateEnemyUnits();

                if (appData.combatGameData.enemyLeader > 0)
                {
                    // リーダーが設定されている
                    foreach (var unit in EnemyUnits)
                    {
                        if (unit.Data.idx == appData.combatGameData.enemyLeader)
                        {
                            combatArea.EnemyLeaderUnit = unit;
                            break;
                        }
                    }
                }
                else if (appData.combatGameData.enemyLeader == 0)
                {
                    // Because CreateEnemyUnits appends the headquarters or raid boss last, index
                    // Count-1 picks that object.
                    combatArea.EnemyLeaderUnit = EnemyUnits[EnemyUnits.Count - 1];
                }
                else
                {
                    // マイナス値（レイド戦などの時）はリーダーは存在しない
                }

                // Only a leader that was found gets the flag; a positive idx with no match leaves
                // EnemyLeaderUnit unset here.
                if (combatArea.EnemyLeaderUnit != null)
                {
                    combatArea.EnemyLeaderUnit.LeaderFlag = true;
                }

                // Banners are built after units so each banner can link to its unit object.
                UnitBannerSet(true);
                UnitBannerSet(false);
                loadStep = LoadStep.SetMap;
                break;
            case LoadStep.SetMap:
                // Online tutorials choose the tutorial map from the first two digits of the sortie
                // id; other prefixes leave tutorialMap unchanged.
                if (!noConnectingMode && tutorialFlag)
                {
                    var sortieid = appData.combatGameData.sortieid.ToString();
                    if(sortieid.StartsWith("16"))
                    {
                        tutorialMap = TutorialMap.Toyama;
                    }
                    else if (sortieid.StartsWith("17"))
                    {
                        tutorialMap = TutorialMap.Kanazawa;
                    }
                    else if (sortieid.StartsWith("18"))
                    {
                        tutorialMap = TutorialMap.Fukui;
                    }
                }
                if(TutorialFlag)
                {
                    // The tutorial controller gets both unit lists so it can mark selectable units
                    // and place focus arrows.
                    tutorialControll.SetUnitDict(PlayerUnits, true);
                    tutorialControll.SetUnitDict(EnemyUnits, false);
                }
                if (noConnectingMode)
                {
                    var mapDataPath = string.Empty;
                    // Offline with a tutorial map set, the tutorial flag is forced on and the
                    // local map is taken from TutorialMapID. Example: Kanazawa is 1, so
                    // TutorialMapID[1] is used.
                    if (tutorialMap != TutorialMap.None)
                    {
                        tutorialFlag = true;
                        mapDataPath = CombatDef.GetMapDataLocalPath(TutorialMapID[((int)tutorialMap)]);
                    }
                    else
                    {
                        // Offline play without a tutorial map always loads this one local hex CSV.
                        mapDataPath = "Data/BattleHexCSV/map_010";
                    }
                    combatArea.LoadHexMap(mapDataPath);
                }
                else
                {
                    // Online, the map comes from stage data that CombatResources loaded during
                    // preload.
                    combatArea.CreateHexMap(CombatResources.StageMapData);
                }

                // The camera takes the map bounds from the finished hex map, so it must follow map
                // creation.
                cameraController.SetBaseMapInfo(combatArea.HexMap);

                if (isUseLoadingView)
                {
                    // Tells the loading view to play its end; End then waits for it to report
                    // finished.
                    loadView.ToLoadEnd();
                }

                loadStep = LoadStep.End;
                break;

            case LoadStep.End:

                // Destroys the loading view only after its end animation; without a loading view
                // this step finishes at once.
                if (isUseLoadingView)
                {
                    if (loadView.LoadStepFinished)
                    {
                        Destroy(loadView.gameObject);
                        return true;
                    }
                }
                else
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Converts each sortie member into combat unit data with its equipment, then builds separate
    /// headquarters data from the sortie's HQ life and defence.
    /// </summary>
    private void CreatePlayerUnitsData()
    {
        var sallySosodai = appData.sortieStartData.sallyUnit.member;

        appData.combatGameData.playerUnitList = new List<CombatUnitData>();

        for (int i = 0; i < sallySosodai.Count; i++)
        {
            UnitMember member = sallySosodai[i];
            // index is the member's list position, kept alongside the idx that the member carries.
            var data = new CombatUnitData(member,
                    isUsePersonalAbl: true,
                    isTeachingOwnPos: true,
                    index: i
                );

            data.weapons = new List<CombatWeaponData>();
            // Weapons are read without a null check, so each member needs an equip_arms array,
            // even an empty one; the other equipment arrays may be null.
            for (int j = 0; j < member.equip_arms.Length; j++)
            {
                data.weapons.Add(new CombatWeaponData(member.equip_arms[j]));
            }

            data.items = new List<CombatItemData>();
            if (member.equip_itm != null)
            {
                for (int j = 0; j < member.equip_itm.Length; j++)
                {
                    data.items.Add(new CombatItemData(member.equip_itm[j]));
                }
            }
            data.armors = new List<CombatEquipArmorData>();
            if (member.equip_arm != null)
            {
                for (int j = 0; j < member.equip_arm.Length; j++)
                {
                    data.armors.Add(new CombatEquipArmorData(member.equip_arm[j]));
                }
            }
            data.vehicles = new List<CombatEquipVehicleData>();
            if (member.equip_vhc != null)
            {
                for (int j = 0; j < member.equip_vhc.Length; j++)
                {
                    data.vehicles.Add(new CombatEquipVehicleData(member.equip_vhc[j]));
                }
            }

            appData.combatGameData.playerUnitList.Add(data);
        }

        // HQの分
        var HQData = new CombatUnitData();
        // The headquarters has empty equipment lists so code that walks unit equipment works on it
        // too.
        HQData.weapons = new List<CombatWeaponData>();
        HQData.items = new List<CombatItemData>();
        HQData.armors = new List<CombatEquipArmorData>();
        HQData.vehicles = new List<CombatEquipVehicleData>();
        HQData.unitType = UnitDef.UnitType.Headquarters;
        HQData.unitClass = UnitDef.UnitClass.Armar;
        HQData.maxHp = appData.sortieStartData.sallyUnit.hq_life;
        HQData.startHp = appData.sortieStartData.sallyUnit.hq_life;
        HQData.currentHp = HQData.startHp;
        HQData.def = appData.sortieStartData.sallyUnit.hq_def;
        // HQ index is the member count, placing it after the last member; its idx is fixed at 7,
        // outside the banner slots 1 to 6.
        HQData.index = sallySosodai.Count;
        HQData.idx = 7;
        appData.combatGameData.playerHQData = HQData;
    }

    /// <summary>
    /// Spawns an inactive unit object per player data entry and then the headquarters; units stay
    /// hidden until deployment activates them.
    /// </summary>
    private void CreatePlayerUnits()
    {
        foreach (var unitdata in appData.combatGameData.playerUnitList)
        {
            var clone = Instantiate(Resources.Load<CombatUnitObj>("Prefabs/CombatView/CombatUnitObj"));
            clone.transform.SetParent(combatArea.transform);
            clone.position = CombatUnitObj.Position.Player;
            // Names number units by their position in the list so far. Example: the third unit
            // added becomes PlayerUnit3.
            clone.name = "PlayerUnit" + (PlayerUnits.Count + 1).ToString();
            clone.SetUnitData(unitdata);
            clone.gameObject.SetActive(false);

            // The player unit with idx 1 is always the leader; its voice starts combat in
            // DeployPlayerUnitsCaption.
            if (clone.Data.idx == 1)
            {
                //リーダー
                clone.LeaderFlag = true;
                combatArea.PlayerLeaderUnit = clone;
            }

            PlayerUnits.Add(clone);
        }

        // HQの分
        var obj = Instantiate(Resources.Load<CombatUnitObj>("Prefabs/CombatView/CombatUnitObj"));
        // The headquarters goes last in PlayerUnits, after all members.
        obj.position = CombatUnitObj.Position.Player;
        obj.transform.SetParent(combatArea.transform);
        obj.SetUnitData(appData.combatGameData.playerHQData);
        obj.gameObject.SetActive(false);
        obj.name = "PlayerHeadquarters";
        PlayerUnits.Add(obj);
    }

    /// <summary>
    /// Builds enemy unit data like the player side. Maneuver and PVP use personal abilities, other
    /// modes do not. Normal sorties use the grid's average level. In raid, the headquarters data is
    /// then replaced by the boss.
    /// </summary>
    private void CreateEnemyUnitsData()
    {
        var enemyData = appData.sortieStartData.enemy_unit.enemy;
        appData.combatGameData.enemyUnitList = new List<CombatUnitData>();

        for (int i = 0; i < enemyData.Count; i++)
        {
            var member = enemyData[i];

            var data = new CombatUnitData();

            switch (appData.combatGameData.combatType)
            {
                case CombatDef.CombatMode.maneuver:
                case CombatDef.CombatMode.pvp:
                    data = new CombatUnitData(member,
                        isUsePersonalAbl: true,
                        isTeachingOwnPos: true,
                        index: i
                    );

                    break;

                case CombatDef.CombatMode.normal:
                case CombatDef.CombatMode.raid:
                default:
                    data = new CombatUnitData(member,
                        isUsePersonalAbl: false,
                        isTeachingOwnPos: true,
                        index: i
                    );
                    break;
            }

            data.weapons = new List<CombatWeaponData>();
            // Like the player side, enemy weapons need a non-null equip_arms; the other equipment
            // arrays may be null.
            for (int j = 0; j < member.equip_arms.Length; j++)
            {
                data.weapons.Add(new CombatWeaponData(member.equip_arms[j]));
            }

            data.items = new List<CombatItemData>();
            if (member.equip_itm != null)
            {
                for (int j = 0; j < member.equip_itm.Length; j++)
                {
                    data.items.Add(new CombatItemData(member.equip_itm[j]));
                }
            }
            data.armors = new List<CombatEquipArmorData>();
            if (member.equip_arm != null)
            {
                for (int j = 0; j < member.equip_arm.Length; j++)
                {
                    data.armors.Add(new CombatEquipArmorData(member.equip_arm[j]));
                }
            }
            data.vehicles = new List<CombatEquipVehicleData>();
            if (member.equip_vhc != null)
            {
                for (int j = 0; j < member.equip_vhc.Length; j++)
                {
                    data.vehicles.Add(new CombatEquipVehicleData(member.equip_vhc[j]));
                }
            }
            switch (appData.combatGameData.combatType)
            {
                case CombatDef.CombatMode.maneuver:
                case CombatDef.CombatMode.pvp:
                case CombatDef.CombatMode.raid:
                    break;
                case CombatDef.CombatMode.normal:
                default:
                    // Normal sorties override every enemy's level with the grid average, ignoring
                    // any level the member data carried.
                    data.lv = appData.sortieStartData.grid.average;
                    break;
            }
            appData.combatGameData.enemyUnitList.Add(data);
        }

        // HQの分
        var HQData = new CombatUnitData();
        HQData.weapons = new List<CombatWeaponData>();
        HQData.items = new List<CombatItemData>();
        HQData.armors = new List<CombatEquipArmorData>();
        HQData.vehicles = new List<CombatEquipVehicleData>();
        HQData.unitType = UnitDef.UnitType.Headquarters;
        HQData.unitClass = UnitDef.UnitClass.Armar;


        // Standard headquarters data is always built first; raid below overwrites enemyHQData with
        // the boss.
        HQData.maxHp = appData.sortieStartData.enemy_unit.hq_life;
        HQData.startHp = appData.sortieStartData.enemy_unit.hq_life;
        HQData.currentHp = HQData.startHp;
        HQData.def = appData.sortieStartData.enemy_unit.hq_def;
        HQData.index = enemyData.Count;
        HQData.idx = 7;
        appData.combatGameData.enemyHQData = HQData;

        if (appData.combatGameData.combatType == CombatDef.CombatMode.raid)
        {
            var raidBossData = appData.sortieStartData.enemy_unit.boss;
            // The boss takes the headquarters slot: data built from the boss entry with the last
            // argument 7, idx 7 and index after the last enemy.
            HQData = new CombatUnitData(raidBossData, false, false, 7);
            HQData.weapons = new List<CombatWeaponData>();
            HQData.items = new List<CombatItemData>();
            HQData.armors = new List<CombatEquipArmorData>();
            HQData.vehicles = new List<CombatEquipVehicleData>();

            // Every boss equipment array is null-checked, unlike enemy members, so a boss may have
            // no weapons.
            if (raidBossData.equip_arms != null)
            {
                foreach (var eq in raidBossData.equip_arms)
                {
                    HQData.weapons.Add(new CombatWeaponData(eq));
                }
            }

            if (raidBossData.equip_itm != null)
            {
                foreach (var eq in raidBossData.equip_itm)
                {
                    HQData.items.Add(new CombatItemData(eq));
                }
            }

            if (raidBossData.equip_arm != null)
            {
                foreach (var eq in raidBossData.equip_arm)
                {
                    HQData.armors.Add(new CombatEquipArmorData(eq));
                }
            }

            if (raidBossData.equip_vhc != null)
            {
                foreach (var eq in raidBossData.equip_vhc)
                {
                    HQData.vehicles.Add(new CombatEquipVehicleData(eq));
                }
            }

            HQData.unitName = raidBossData.name;
            HQData.nickName = raidBossData.nickname;
            HQData.unitType = UnitDef.UnitType.RaidBoss;
            HQData.unitClass = (UnitDef.UnitClass)raidBossData.cls;
            HQData.maxHp = raidBossData.hp_max;
            // Start HP and current HP both come from the boss's present hp, while max HP is
            // hp_max, so a boss already damaged in earlier fights starts below full.
            HQData.startHp = HQData.currentHp = raidBossData.hp;

            HQData.def = raidBossData.def;
            HQData.index = enemyData.Count;
            HQData.idx = 7;
            // extend_arms must be present; its power and blast fields are comma-separated values
            // turned into int lists.
            HQData.extraArmsName = raidBossData.extend_arms.name;
            HQData.extraAtackAtk = ConvertUtil.CsvToListInt(raidBossData.extend_arms.power);
            HQData.extraAtackTurn = ConvertUtil.CsvToListInt(raidBossData.extend_arms.blast);

            appData.combatGameData.enemyHQData = HQData;
        }
    }

    /// <summary>
    /// Spawns inactive enemy units and then one final object: the raid boss in raid mode, the
    /// headquarters otherwise. That final object is always last in EnemyUnits.
    /// </summary>
    private void CreateEnemyUnits()
    {
        foreach (var unitdata in appData.combatGameData.enemyUnitList)
        {
            var clone = Instantiate(Resources.Load<CombatUnitObj>("Prefabs/CombatView/CombatUnitObj"));
            clone.transform.SetParent(combatArea.transform);
            clone.position = CombatUnitObj.Position.Enemy;
            clone.name = "EnemyUnit" + (EnemyUnits.Count + 1).ToString();
            clone.SetUnitData(unitdata);
            clone.gameObject.SetActive(false);

            EnemyUnits.Add(clone);
        }
        var resObj = Resources.Load<CombatUnitObj>("Prefabs/CombatView/CombatUnitObj");
        var obj = Instantiate(resObj);

        if (appData.combatGameData.combatType == CombatDef.CombatMode.raid)
        {
            obj.position = CombatUnitObj.Position.Enemy;
            obj.transform.SetParent(combatArea.transform);
            // AI and type are set on the stored data before it is handed to the unit, so the
            // object and appData agree on RaidBoss.
            appData.combatGameData.enemyHQData.unitAI = UnitDef.UnitAI.RaidBoss;
            appData.combatGameData.enemyHQData.unitType = UnitDef.UnitType.RaidBoss;
            obj.SetEnemyRaidBossUnitData(appData.combatGameData.enemyHQData);
            obj.gameObject.SetActive(false);

            obj.name = "EnemyRaidBossUnit1";

            EnemyGauge.SetName(appData.combatGameData.enemyHQData.nickName);
            EnemyGauge.SetEnemySymbol(obj.ImageSD.sprite);
            // The enemy gauge is restyled for the boss with its nickname, its sprite as symbol, a
            // fixed frame colour and white labels.
            EnemyGauge.SetFrameColor(new Color(0.4627f, 0f, 0.698f, 1f));
            EnemyGauge.SetLabelColor(Color.white);
            EnemyGauge.SetUnitState(obj.Data.state);
            obj.AdjustRaidBossDispComponents();
        }
        else
        {
            obj.position = CombatUnitObj.Position.Enemy;
            obj.transform.SetParent(combatArea.transform);
            obj.SetUnitData(appData.combatGameData.enemyHQData);
            obj.gameObject.SetActive(false);
            obj.name = "EnemyHeadquarters";
        }
        // Added after the loop, so the boss or headquarters sits at the end of EnemyUnits.
        EnemyUnits.Add(obj);
    }

    // ユニットを配置して、状態を更新しておく
    private bool UpdateCombatPreAction()
    {
        // Pre-action state machine called once per frame while no countdown runs, returning true
        // only at EndPreAction. Steps set phaseWaitSec for timed pauses and read fastForwardFlag
        // to skip them. Headquarters are placed first, then the order of deployment is decided by
        // raid, coin toss or reconnaissance.
        switch (preActStep)
        {
            case CombatDef.PreActStep.InitPreAct:
                // The camera first moves to the enemy headquarters chip at the headquarters zoom.
                cameraController.SetTargetAndZoom(combatArea.HexMap.GetChip(combatArea.GetHeadquaterCoordinates(false)).transform, zoomValDeployHeadquaters);

                switch (appData.combatGameData.combatType)
                {
                    case CombatDef.CombatMode.raid:
                        preActStep = CombatDef.PreActStep.RaidBossAppearWait;
                        break;
                    default:
                        preActStep = CombatDef.PreActStep.PutEnemyHeadquarters;
                        // A raid trigger value of 1 adds a 2.5 second shake, a notice cut-in with
                        // fixed text and a sound before the enemy headquarters appears.
                        if (appData.combatGameData.raid_trg == 1)
                        {
                            phaseWaitSec = 2.5f;
                            cameraController.StartShakeCamera(2.5f, 0.1f, 20f);
                            combatArea.StartNoticeCutIn("震源を感知しました！ 総員戦闘準備！");
                            soundManager.PlaySE(GenAudioRes.SEClips.RaidBossAppear);
                        }

                        break;
                }

                break;

            case CombatDef.PreActStep.PutEnemyHeadquarters:
                // The enemy headquarters is placed when the camera move ends, and the camera then
                // heads for the player headquarters.
                if (cameraController.UpdateAutoCameraMove(fastForwardFlag))
                {
                    // 敵本陣配置
                    combatArea.HeadquartersUnitDeploy(false);
                    preActStep = CombatDef.PreActStep.WaitPlayerHeadquatersFocus;
                    // Wait after placing: waitTimeForDeployHeadquarters normally, 2 s with a
                    // nonzero raid trigger, and in raid mode 4 s or 1 s under fast forward. All
                    // except the raid one drop to 0 under fast forward.
                    if (appData.combatGameData.raid_trg == 0)
                        phaseWaitSec = fastForwardFlag ? 0f : waitTimeForDeployHeadquarters;
                    else
                        phaseWaitSec = fastForwardFlag ? 0f : 2f;

                    if (appData.combatGameData.combatType == CombatDef.CombatMode.raid)
                        phaseWaitSec = fastForwardFlag ? 1f : 4f;

                    cameraController.SetTargetAndZoom(combatArea.HexMap.GetChip(combatArea.GetHeadquaterCoordinates(true)).transform, zoomValDeployHeadquaters);
                    fastForwardFlag = false;
                }

                break;

            case CombatDef.PreActStep.RaidBossAppearWait:
                // Raid runs the boss-appear sequence before the enemy headquarters step.
                if (UpdateRaidBossAppear())
                {
                    preActStep = CombatDef.PreActStep.PutEnemyHeadquarters;
                }

                break;

            case CombatDef.PreActStep.WaitPlayerHeadquatersFocus:
                // The player headquarters is placed only after the camera arrives and the short
                // focus pause has passed.
                if (cameraController.UpdateAutoCameraMove(fastForwardFlag))
                {
                    phaseWaitSec = fastForwardFlag ? 0f : waitTimeForFocusPlayerHeadquarters;
                    preActStep = CombatDef.PreActStep.PutPlayerHeadquarters;
                }
    
                break;
            case CombatDef.PreActStep.PutPlayerHeadquarters:
                // 味方本陣配置
                combatArea.HeadquartersUnitDeploy(true);
                // The whole map is shown after the player headquarters appears, before deciding
                // who deploys first.
                preActStep = CombatDef.PreActStep.WaitHeadquatersAct;
                phaseWaitSec = fastForwardFlag ? 0f : waitTimeForDeployHeadquarters;

                cameraController.SetPinchOut();
                fastForwardFlag = false;
                break;

            case CombatDef.PreActStep.WaitHeadquatersAct:
                if (cameraController.UpdateAutoCameraMove(fastForwardFlag))
                {
                    // PVP decides order by coin toss, and raid always sends enemy banners first.
                    // Otherwise a reconnaissance item decides: success shows the enemy deployment
                    // first, failure or no item goes straight to the player's formation.
                    if (appData.combatGameData.combatType == CombatDef.CombatMode.pvp)
                    {
                       
                        preActStep = CombatDef.PreActStep.PVPCoinTossStart;
                        CutInAnim = Instantiate(combatResources.CoinTossCutIn);
                        CutInAnim.transform.SetParent(this.transform);
                    }
                    else if (appData.combatGameData.combatType == CombatDef.CombatMode.raid)
                    {
                        enemyUnitBannerRoot.gameObject.SetActive(true);
                        enemyUnitBannerAnimManager.StartAnimation();
                        preActStep = CombatDef.PreActStep.EnemyBannerIn;
                        cameraController.SetTargetAndZoom(combatArea.EnemyHeadquarters.transform, zoomValUnitDeploy);
                    }
                    else
                    {
                        if (appData.combatGameData.useReconnaissanceItem)
                        {
                            // Reconnaissance already used (after a resume) replays its saved
                            // outcome without the cut-in.
                            if (appData.combatGameData.isUsedReconnaissance)
                            {
                                combatResources.DestroyReconnaissanceCutin();

                                if (appData.combatGameData.isSuccessReconnaissance)
                                {
                                    enemyUnitBannerRoot.gameObject.SetActive(true);
                                    enemyUnitBannerAnimManager.StartAnimation();
                                    preActStep = CombatDef.PreActStep.EnemyBannerIn;
                                    cameraController.SetTargetAndZoom(combatArea.EnemyHeadquarters.transform, zoomValUnitDeploy);
                                }
                                else
                                {
                                    playerUnitBannerRoot.gameObject.SetActive(true);
                                    playerUnitBannerAnimManager.StartAnimation();
                                    preActStep = CombatDef.PreActStep.FormationMenuStartWait;
                                }
                            }
                            else
                            {
                                // First use plays the reconnaissance cut-in; ReconnaissanceStart
                                // rolls the result when it ends.
                                CutInAnim = Instantiate(combatResources.ReconnaissanceCutin);
                                CutInAnim.transform.SetParent(this.transform);
                                CutInAnim.StartAnimation();

                                preActStep = CombatDef.PreActStep.ReconnaissanceStart;
                                combatResources.DestroyReconnaissanceCutin();
                            }
                        }
                        else
                        {
                            playerUnitBannerRoot.gameObject.SetActive(true);
                            playerUnitBannerAnimManager.StartAnimation();
                            preActStep = CombatDef.PreActStep.FormationMenuStartWait;
                        }
                    }
                }

                break;
                
            #region 偵察
            case CombatDef.PreActStep.ReconnaissanceStart:
                if (CutInAnim.CheckEndAnimation())
                {
                    if(TutorialFlag)
                    {
                        combatResources.LoadOperatorStandImage(CombatTutorialControll.Step.SelectFormation);
                    }
                    CutInAnim.ResetParams();
                    // TryReconnaissance sets isSuccessReconnaissance, which picks the success or
                    // failure animation and later the deploy order.
                    combatArea.TryReconnaissance();

                    if (appData.combatGameData.isSuccessReconnaissance)
                    {
                        CutInAnim.StartAnimationWithName("ReconnaissanceSucces");
                    }
                    else
                    {
                        CutInAnim.StartAnimationWithName("ReconnaissanceFailed");
                    }

                    preActStep = CombatDef.PreActStep.ReconnaissanceResult;
                }
                break;

            case CombatDef.PreActStep.ReconnaissanceResult:
                if (CutInAnim.CheckEndAnimation())
                {
                    // Marking the item used and saving means a resume does not roll reconnaissance
                    // again.
                    appData.combatGameData.isUsedReconnaissance = true;
                    appData.SaveCombatGamedata();

                    Destroy(CutInAnim.gameObject);

                    if (appData.combatGameData.isSuccessReconnaissance)
                    {
                        enemyUnitBannerRoot.gameObject.SetActive(true);
                        enemyUnitBannerAnimManager.StartAnimation();
                        preActStep = CombatDef.PreActStep.EnemyBannerIn;
                        cameraController.SetTargetAndZoom(combatArea.EnemyHeadquarters.transform, zoomValUnitDeploy);
                    }
                    else
                    {
                        playerUnitBannerRoot.gameObject.SetActive(true);
                        playerUnitBannerAnimManager.StartAnimation();
                        preActStep = CombatDef.PreActStep.FormationMenuStartWait;
                    }
                }
                break;
            #endregion

            #region PVP用の先攻後攻
            case CombatDef.PreActStep.PVPCoinTossStart:
                CutInAnim.ResetParams();
                // The coin result is stored in the reconnaissance success flag, so the shared
                // deploy-order logic treats true like a successful scout: enemy first.
                // isCoingTable keeps a copy.
                appData.combatGameData.isSuccessReconnaissance = MathUtil.GetRandomBool();

                if (appData.combatGameData.isSuccessReconnaissance)
                {
                    appData.combatGameData.isCoingTable = true;
                    CutInAnim.StartAnimationWithName("CoinTossBeforeAttack");
                }
                else
                {
                    appData.combatGameData.isCoingTable = false;
                    CutInAnim.StartAnimationWithName("CoinTossAfterAttack");
                }
                
                CutInAnim.StartAnimation();

                preActStep = CombatDef.PreActStep.PVPCoinTossResult;
                break;

            case CombatDef.PreActStep.PVPCoinTossResult:
                if (CutInAnim.CheckEndAnimation())
                {
                    // Marked used without saving here, unlike reconnaissance.
                    appData.combatGameData.isUsedReconnaissance = true;

                    Destroy(CutInAnim.gameObject);

                    if (appData.combatGameData.isSuccessReconnaissance)
                    {
                        enemyUnitBannerRoot.gameObject.SetActive(true);
                        enemyUnitBannerAnimManager.StartAnimation();
                        preActStep = CombatDef.PreActStep.EnemyBannerIn;
                        cameraController.SetTargetAndZoom(combatArea.EnemyHeadquarters.transform, zoomValUnitDeploy);
                    }
                    else
                    {
                        playerUnitBannerRoot.gameObject.SetActive(true);
                        playerUnitBannerAnimManager.StartAnimation();
                        preActStep = CombatDef.PreActStep.FormationMenuStartWait;
                    }
                }
                break;
            #endregion

            #region 特殊能力使用演出

            // Shows skill name effects for all player control units, then all enemy ones. The
            // index for a side moves on in PVPSkillBuffEffectWait after a unit's buff effect, or
            // here for headquarters and units with no buff or debuff skill.
            case CombatDef.PreActStep.PVPSkillNameEffect:

                var ownControlUnits = CombatSkillDef.GetOrderedControlUnits(PlayerUnits);
                var enemyControlUnits = CombatSkillDef.GetOrderedControlUnits(EnemyUnits);
                // Both indexes past their lists ends pre-action.
                if (playerSkillEffectIndex >= ownControlUnits.Count &&
                    enemySkillEffectIndex >= enemyControlUnits.Count)
                {
                    // 全て完了
                    preActStep = CombatDef.PreActStep.EndPreAction;
                    break;
                }

                if (playerSkillEffectIndex < ownControlUnits.Count)
                {
                    var unit = ownControlUnits[playerSkillEffectIndex];
                    // Each skipped unit costs one frame, because the step breaks after moving the
                    // index.
                    if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
                    {
                        playerSkillEffectIndex++;
                        break;
                    }

                    if (CombatSkillDef.IsUnitOwnAnySkills(unit))
                    {
                        if (CombatSkillDef.IsOwnBuffSkill(unit) || CombatSkillDef.IsOwnDebuffSkill(unit))
                        {
                            CombatSkillDef.PlayUnitSkillNameAnim(unit, this);
                            preActStep = CombatDef.PreActStep.PVPSkillNameEffectWait;
                            break;
                        }
                        else
                        {
                            playerSkillEffectIndex++;
                            break;
                        }
                    }
                    else
                    {
                        playerSkillEffectIndex++;
                        break;
                    }
                }

                if (enemySkillEffectIndex < enemyControlUnits.Count)
                {
                    // Before the first enemy unit the step waits WaitTimeSkillEffectSwapTurn,
                    // adding deltaTime each frame, then zeroes the timer and goes on.
                    if (enemySkillEffectIndex == 0)
                    {
                        if (waitSkillEffectTime > WaitTimeSkillEffectSwapTurn)
                        {
                            waitSkillEffectTime = 0;
                        }
                        else
                        {
                            waitSkillEffectTime += Time.deltaTime;
                            break;
                        }
                    }

                    var unit = enemyControlUnits[enemySkillEffectIndex];
                    if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
                    {
                        enemySkillEffectIndex++;
                        break;
                    }

                    if (CombatSkillDef.IsUnitOwnAnySkills(unit))
                    {
                        if (CombatSkillDef.IsOwnBuffSkill(unit) || CombatSkillDef.IsOwnDebuffSkill(unit))
                        {
                            CombatSkillDef.PlayUnitSkillNameAnim(unit, this);
                            preActStep = CombatDef.PreActStep.PVPSkillNameEffectWait;
                            break;
                        }
                        else
                        {
                            enemySkillEffectIndex++;
                            break;
                        }
                    }
                    else
                    {
                        enemySkillEffectIndex++;
                        break;
                    }
                }

                break;

            case CombatDef.PreActStep.PVPSkillNameEffectWait:
                waitSkillEffectTime += Time.deltaTime;

                // A tap sets the timer to the full name time and finishes every SkillCutIn under
                // this view, so the wait ends this frame.
                if (inputManager.GetSingleTouchUp())
                {
                    waitSkillEffectTime = WaitTimeNameEffect;
                    var cutIns = gameObject.GetComponentsInChildren<SkillCutIn>();
                    if (cutIns != null)
                    {
                        foreach (var cutIn in cutIns)
                        {
                            cutIn.FinishCutIn();
                        }
                    }
                }

                // Once the name time has passed, the timer resets and the buff effect for the same
                // unit plays.
                if (waitSkillEffectTime >= WaitTimeNameEffect)
                {
                    waitSkillEffectTime = 0;
                    preActStep = CombatDef.PreActStep.PVPSkillBuffEffect;
                }
                else
                {
                    break;
                }
    
                break;

            case CombatDef.PreActStep.PVPSkillBuffEffect:
                var ownUnits = CombatSkillDef.GetOrderedControlUnits(PlayerUnits);
                var oppUnits = CombatSkillDef.GetOrderedControlUnits(EnemyUnits);

                // The player side is handled while its index is in range; only after that does the
                // enemy index get a turn.
                if (playerSkillEffectIndex < ownUnits.Count)
                {
                    var ownUnit = ownUnits[playerSkillEffectIndex];

                    CombatSkillDef.PlayBuffTargetsEffect(ownUnit, PlayerUnits.ToArray(), EnemyUnits.ToArray(), this);
                }
                else if (enemySkillEffectIndex < oppUnits.Count)
                {
                    var oppUnit = oppUnits[enemySkillEffectIndex];

                    CombatSkillDef.PlayBuffTargetsEffect(oppUnit, PlayerUnits.ToArray(), EnemyUnits.ToArray(), this);
                }
                // Goes to the wait even when both indexes are out of range; that wait then ends
                // pre-action.
                preActStep = CombatDef.PreActStep.PVPSkillBuffEffectWait;
                break;

            case CombatDef.PreActStep.PVPSkillBuffEffectWait:
                var ownUnitsTmp = CombatSkillDef.GetOrderedControlUnits(PlayerUnits);
                var oppUnitsTmp = CombatSkillDef.GetOrderedControlUnits(EnemyUnits);
                waitSkillEffectTime += Time.deltaTime;

                if (inputManager.GetSingleTouchUp())
                {
                    waitSkillEffectTime = WaitTimeBuffEffect;
                    var cutIns = gameObject.GetComponentsInChildren<SkillCutIn>();
                    if (cutIns != null)
                    {
                        foreach (var cutIn in cutIns)
                        {
                            cutIn.FinishCutIn();
                        }
                    }
                }

                if (waitSkillEffectTime >= WaitTimeBuffEffect)
                {
                    waitSkillEffectTime = 0;

                    // After the buff time, the index of whichever side is active moves on and the
                    // name step runs again for the next unit.
                    if (playerSkillEffectIndex >= ownUnitsTmp.Count && enemySkillEffectIndex >= oppUnitsTmp.Count)
                    {
                        preActStep = CombatDef.PreActStep.EndPreAction;
                        break;
                    }
                    if (playerSkillEffectIndex < ownUnitsTmp.Count)
                    {
                        playerSkillEffectIndex++;
                    }
                    else if (enemySkillEffectIndex < oppUnitsTmp.Count)
                    {
                        enemySkillEffectIndex++;
                    }

                    preActStep = CombatDef.PreActStep.PVPSkillNameEffect;
                }
                break;
            #endregion

            // 敵バナー展開
            case CombatDef.PreActStep.EnemyBannerIn:
                // Enemy deployment starts only when the banner slide-in has ended and the camera
                // has arrived at the enemy headquarters.
                if (enemyUnitBannerAnimManager.CheckEndAnimation() && cameraController.UpdateAutoCameraMove(fastForwardFlag))
                {
                    enemyUnitBannerAnimManager.ResetParams();
                    combatArea.StartUnitsDeploy(false);
                    preActStep = CombatDef.PreActStep.DeployUnits;
                    fastForwardFlag = false;
                }
    
                break;

            case CombatDef.PreActStep.FormationMenuStartWait:
                // The formation menu appears only after player banners have slid in and the camera
                // move has ended.
                if (playerUnitBannerAnimManager.CheckEndAnimation() && cameraController.UpdateAutoCameraMove(fastForwardFlag))
                {
                    playerUnitBannerAnimManager.ResetParams();
                    formationMenuRoot.gameObject.SetActive(true);
                    formationMenuAnimManager.StartAnimation();

                    fastForwardFlag = false;
                    preActStep = CombatDef.PreActStep.FormationMenuIn;
                }
    
                break;

            case CombatDef.PreActStep.FormationMenuIn:
                if (formationMenuAnimManager.CheckEndAnimation())
                {
                    formationMenus.SetEnable(true);
                    if (TutorialFlag)
                    {
                        // In the tutorial only the formation with TagNo 4 stays selectable, and a
                        // dialogue opens before selection.
                        foreach (var formationMenu in formationMenus.FormationMenuList)
                        {
                            if(formationMenu.TagNo != 4)
                            {
                                formationMenu.IsEnable = false;
                            }
                        }
                        preActStep = CombatDef.PreActStep.TutorialResourceLoadWait;
                        fastForwardFlag = false;
                        formationMenuAnimManager.ResetParams();
                    }
                    else
                    {
                        preActStep = CombatDef.PreActStep.SelectFormation;
                        formationMenuAnimManager.ResetParams();
                    }
                }
                break;

            case CombatDef.PreActStep.SelectFormation:
                // While the tutorial dialogue has the screen locked, formation input is ignored.
                if (isLockScreen)
                {
                    return false;
                }

                // 配置を選択
                if (formationMenus.ActionClick())
                {
                    // The animator bool is set on the first pick only. In the tutorial, that first
                    // pick locks the screen, moves the dialogue on and goes to
                    // TutorialToUnitDeploy instead of returning.
                    if (!formationMenuAnimManager.AnimatorInst.GetBool("formationSelected"))
                    {
                        formationMenuAnimManager.AnimatorInst.SetBool("formationSelected", true);
                        if (TutorialFlag)
                        {
                            tutorialControll.HideFocusArrows();
                            isLockScreen = true;
                            combatTutorial.ShowNext();
                            combatArea.PreSetUnitRank(formationMenus.CurrentFormationMenu.TagNo);
                            preActStep = CombatDef.PreActStep.TutorialToUnitDeploy;
                            break;
                        }
                    }

                    // Each pick updates the preset unit ranks for the chosen formation; the player
                    // can change their mind until Deploy is pressed.
                    combatArea.PreSetUnitRank(formationMenus.CurrentFormationMenu.TagNo);

                    return false;
                }

                if (!btnDeploy.IsEnable)
                {
                    btnDeploy.IsEnable = formationMenuAnimManager.CheckEndAnimation();
                    if(TutorialFlag && btnDeploy.IsEnable)
                    {
                        tutorialControll.ShowUpDeployFocus();
                    }
                }

                // Deploy plays the menu's exit animation through endFlag and locks the screen
                // until the menu is gone.
                if (btnDeploy.ClickAction())
                {
                    preActStep = CombatDef.PreActStep.FormationMenuOut;
                    combatArea.ClearPresetDeployPos();
                    formationMenuAnimManager.StartAnimation();
                    formationMenuAnimManager.AnimatorInst.SetBool("endFlag", true);
                    isLockScreen = true;

                    if (TutorialFlag)
                    {
                        tutorialControll.HideFocusArrows();
                        combatTutorial.Hide(false);
                        UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto050);
                    }
                    fastForwardFlag = false;
                }

                break;

            case CombatDef.PreActStep.FormationMenuOut:
                if (formationMenuAnimManager.CheckEndAnimation())
                {
                    // The formation menu is destroyed once it has animated out, so it is built
                    // only once per scene.
                    Destroy(formationMenuRoot.gameObject);
                    isLockScreen = false;

                    // 自軍に寄る
                    cameraController.SetTargetAndZoom(combatArea.PlayerHeadquarters.transform, zoomValUnitDeploy);
                    preActStep = CombatDef.PreActStep.FocusPlayerUnitsPos;
                    fastForwardFlag = false;
                }

                break;

            case CombatDef.PreActStep.FocusPlayerUnitsPos:
                // The deploy caption cut-in starts after the camera reaches the player
                // headquarters. In the tutorial, the first unit-move operator image also starts
                // loading here.
                if (cameraController.UpdateAutoCameraMove(fastForwardFlag))
                {
                    if(tutorialFlag)
                    {
                        combatResources.LoadOperatorStandImage(CombatTutorialControll.Step.UnitMove_1);
                    }
                    CutInAnim = Instantiate(CombatResources.UnitDeployCutIn);
                    CutInAnim.transform.SetParent(this.transform);
                    CutInAnim.StartAnimation();
                    preActStep = CombatDef.PreActStep.DeployPlayerUnitsCaption;
                    fastForwardFlag = false;
                    combatResources.DestroyUnitDeployCutIn();
                }
    
                break;

            case CombatDef.PreActStep.DeployPlayerUnitsCaption:
                if (CutInAnim.CheckEndAnimation())
                {
                    // The leader's combat-start voice plays as player deployment begins;
                    // PlayerLeaderUnit comes from the idx 1 rule in CreatePlayerUnits.
                    soundManager.PlayVoice(combatResources.GetUnitVoice(combatArea.PlayerLeaderUnit, VoiceDef.VoiceType._combat_start));
                    Destroy(CutInAnim.gameObject);

                    combatArea.StartUnitsDeploy(true);
                    preActStep = CombatDef.PreActStep.DeployUnits;
                    fastForwardFlag = false;
                }

                break;

            case CombatDef.PreActStep.DeployUnits:
                // When deployment of one side finishes, the camera zooms out and the post-deploy
                // pause begins.
                if (combatArea.UpdateUnitsDeploy())
                {
                    cameraController.SetPinchOut();
                    preActStep = CombatDef.PreActStep.DeployedUnitsWait;
                    phaseWaitSec = fastForwardFlag ? 0 : waitTimeForDeployedUnit;
                    fastForwardFlag = false;
                }

                break;

            case CombatDef.PreActStep.DeployedUnitsWait:
                // A touch passed to the camera move finishes it early. Afterwards, whichever side
                // has not deployed yet is started.
                if (cameraController.UpdateAutoCameraMove(inputManager.GetTouchUp(0)))
                {
                    switch (combatArea.deployType)
                    {
                        case CombatManager.DeployType.Player:
                            if (!combatArea.isEnemyUnitDeployed)
                            {
                                enemyUnitBannerRoot.gameObject.SetActive(true);
                                enemyUnitBannerAnimManager.StartAnimation();
                                preActStep = CombatDef.PreActStep.EnemyBannerIn;
                                // Raid returns without moving the camera to the enemy
                                // headquarters.
                                if(appData.combatGameData.combatType == CombatDef.CombatMode.raid)
                                {
                                    fastForwardFlag = false;
                                    return false;
                                }
                                cameraController.SetTargetAndZoom(combatArea.EnemyHeadquarters.transform, zoomValUnitDeploy);

                                fastForwardFlag = false;
                                return false;
                            }
                            break;
                        case CombatManager.DeployType.Enemy:
                            if (!combatArea.isPlayerUnitDeployed)
                            {
                                playerUnitBannerRoot.gameObject.SetActive(true);
                                playerUnitBannerAnimManager.StartAnimation();
                                preActStep = CombatDef.PreActStep.FormationMenuStartWait;
                                formationMenuRoot.gameObject.SetActive(true);
                                fastForwardFlag = false;
                                return false;
                            }
                            break;
                    }

                    // Both sides deployed: the last short pause before the UI is shown.
                    phaseWaitSec = (fastForwardFlag) ? 0 : waitTimeForFinishDeployBothUnit;
                    preActStep = CombatDef.PreActStep.DeployedEndWait;
                }

                break;
                
            case CombatDef.PreActStep.DeployedEndWait:
                // Shows the main UI and bottom bar. The tutorial disables menu, fast-forward and
                // auto toggles, and cancel and turn end stay off until the turn callback.
                ResetCombatMenus();

                mainUIRoot.gameObject.SetActive(true);
                mainUIAnimManager.StartAnimation();
                combatArea.UpdateRossRatio();
                isUIAnimIsHideAnim = false;

                bottomMenuRoot.gameObject.SetActive(true);
                if(TutorialFlag)
                {
                    btnShowHideMenu.IsEnable = false;
                    btnFastForward.IsEnable = false;
                    btnAuto.IsEnable = false;
                }

                btnCancelAct.IsEnable = false;
                btnTurnEndBottom.IsEnable = false;
                preActStep = CombatDef.PreActStep.EndPreAction;

                // Skill name effects run once on a fresh start when skills are available; a resume
                // goes straight to the end step.
                if (CombatSkillDef.IsAvailableSkill && !resumeFlag)
                {
                    preActStep = CombatDef.PreActStep.PVPSkillNameEffect;
                }

                break;

            // 存在再配置
            case CombatDef.PreActStep.ResumeDeployStart:
                // Resume path: both banner sets slide in while CombatManager restores the saved
                // unit positions, and the step waits for all three to finish.
                enemyUnitBannerRoot.gameObject.SetActive(true);
                enemyUnitBannerAnimManager.StartAnimation();
                playerUnitBannerRoot.gameObject.SetActive(true);
                playerUnitBannerAnimManager.StartAnimation();
                combatArea.StartResumeDeployUnit();
                preActStep = CombatDef.PreActStep.ResumeDeployUnit;
                break;

            case CombatDef.PreActStep.ResumeDeployUnit:
                var isFinish = true;
                isFinish &= combatArea.IsResumeDeployFinished;
                isFinish &= playerUnitBannerAnimManager.CheckEndAnimation();
                isFinish &= enemyUnitBannerAnimManager.CheckEndAnimation();
                if (isFinish)
                {
                    preActStep = CombatDef.PreActStep.DeployedEndWait;
                }
                break;

            case CombatDef.PreActStep.EndPreAction:
                // Pre-action ends only once the main UI's in-animation has ended, which avoids
                // overlapping it with combat input.
                if (mainUIAnimManager.CheckEndAnimation())
                {
                    return true;
                }

                break;


            #region tutorial

            // Tutorial: once the operator image is loaded, the reconnaissance section opens before
            // formation selection.
            case CombatDef.PreActStep.TutorialResourceLoadWait:
                if(combatResources.CheckOperatorLoaderState())
                {
                    combatTutorial.ShowAndInit(TutorialDef.Section.Recominance, combatResources.OperatorStandImage);
                    preActStep = CombatDef.PreActStep.TutorialReconnaissanceSucceed;
                }
                break;

            case CombatDef.PreActStep.TutorialReconnaissanceSucceed:
                // When the dialogue reaches line index 1, the formation list is focused and normal
                // selection takes over with the tutorial step ToDeploy.
                if(combatTutorial.UpdateMessage())
                {
                    if(combatTutorial.TextIndex == 1)
                    {
                        tutorialControll.ShowUpFormationFocus();
                        preActStep = CombatDef.PreActStep.SelectFormation;
                        tutorialControll.tutorialStep = CombatTutorialControll.Step.ToDeploy;
                    }
                    else if(combatTutorial.ClickAction())
                    {
                        combatTutorial.ShowNext();
                    }
                }

				break;

            case CombatDef.PreActStep.TutorialToUnitDeploy:
                // After the formation dialogue line finishes, the screen unlocks and the first
                // movable unit is chosen, then the deploy button is awaited in SelectFormation.
                if(combatTutorial.UpdateMessage())
                {
                    isLockScreen = false;
                    tutorialControll.tutorialStep = CombatTutorialControll.Step.UnitMove_1;
                    tutorialControll.SetSelectableUnit();
                    preActStep = CombatDef.PreActStep.SelectFormation;
                }
                break;

                #endregion
        }

		return false;
    }

    /// <summary>
    /// Adds each non-headquarters player unit's end-state bonus, multiplies the highest total by
    /// 1.5, and copies each unit's summary into CombatResultData for the result scene.
    /// </summary>
    private void CreateResultData()
    {
        // ユニットの最大経験値
        int tmpMax = 0;
        CombatUnitObj tmpUnit = null;
        foreach (var unit in PlayerUnits)
        {
            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }

            unit.Data.addExp += CombatDef.GetExpBonusEndState(unit.GetCurrentUnitState());

            // Strict comparison: with equal totals the earlier unit keeps the bonus, and a highest
            // total of 0 gives no bonus.
            if (tmpMax < unit.Data.addExp)
            {
                tmpMax = unit.Data.addExp;
                tmpUnit = unit;
            }
        }
        if (tmpUnit != null)
        {
            // The result is truncated to an int. Example: 15 becomes 22.
            tmpUnit.Data.addExp = (int)(tmpUnit.Data.addExp * 1.5f);
        }
        // The Post methods check this flag, so the bonus above is not applied a second time.
        isExpBonusApplied = true;

        // Result用のパラメータを作成
        CombatResultData combatResultData = CombatResultData.Instance;
        foreach (var unit in PlayerUnits)
        {
            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }

            CombatUnitData tmp = new CombatUnitData();
            tmp.uniqueID = unit.Data.uniqueID;
            tmp.maxHp = unit.Data.maxHp;
            tmp.currentHp = unit.Data.currentHp;
            tmp.nickName = unit.Data.nickName;
            tmp.unitName = unit.Data.unitName;
            tmp.state = unit.GetCurrentUnitState();
            tmp.getExp = unit.Data.addExp;
            combatResultData.unitDataList.Add(tmp);
        }

        // Win flag and close reason go with the unit list for the result scene.
        combatResultData.isWin = combatArea.isPlayerWin;
        combatResultData.closeReason = combatArea.closeReason;
    }

    /// <summary>
    /// Sends the normal sortie result with win code and detail, captured enemies, per-unit HP,
    /// state, damage, experience and used damage-control item, and the scout and support flags.
    /// </summary>
    private void PostCombatResultData()
    {
        PostCombatResult res = new PostCombatResult();
        res.tkn = appData.combatGameData.token;
        res.trg = appData.combatGameData.raid_trg;

        // Result codes: 1 win with the close reason as detail, 2 loss, 3 loss by evacuation;
        // losses send detail 0.
        if (combatArea.isPlayerWin)
        {
            res.res = 1;
            res.dtl = (int)combatArea.closeReason;
        }
        else
        {
            res.res = 2;
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                res.res = 3;
            }
            res.dtl = 0;
        }

        res.sortieid = appData.combatGameData.sortieid;

        res.cap = new List<CapturedUnit>();

        foreach (var unit in EnemyUnits)
        {
            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }
            else
            {
                // Enemies in either of these two states are reported as captured, with idx,
                // character id and remaining HP.
                if (unit.Data.state == UnitDef.UnitState.Captured
                    || unit.Data.state == UnitDef.UnitState.Lashed)            
                {
                    var cap = new CapturedUnit();
                    cap.idx = unit.Data.idx;
                    cap.eid = unit.Data.characterID;
                    cap.hp = unit.Data.currentHp;

                    res.cap.Add(cap);
                }
            }
        }

        // ユニットの最大経験値
        int tmpMax = 0;
        CombatUnitObj tmpUnit = null;
        foreach (var unit in playerUnits)
        {
            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }

            // 撤退したら経験値0
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                // Evacuation zeroes experience and skips the bonus, even after CreateResultData
                // added it earlier.
                unit.Data.addExp = 0;
                continue;
            }

            // After CreateResultData has run, this loop skips the bonus, so tmpUnit stays null and
            // no second 1.5× is applied.
            if (isExpBonusApplied)
            {
                continue;
            }

            unit.Data.addExp += CombatDef.GetExpBonusEndState(unit.GetCurrentUnitState());

            if (tmpMax < unit.Data.addExp)
            {
                tmpMax = unit.Data.addExp;
                tmpUnit = unit;
            }
        }

        if (tmpUnit != null)
        {
            tmpUnit.Data.addExp = (int)(tmpUnit.Data.addExp * 1.5f);
        }

        res.unit = new List<CombatResultUnit>();
        foreach (var unit in PlayerUnits)
        {
            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }

            CombatResultUnit member = new CombatResultUnit();
            member.idx = unit.Data.idx;
            member.uid = unit.Data.uniqueID;
            member.hp = unit.Data.currentHp;
            member.state = (int)unit.Data.state;
            member.dmg = unit.Data.totalDamage;
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                member.act = 0;
            }
            else
            {
                member.act = unit.Data.addExp;
            }
            member.used = 0;
            // used holds the uniqueID of a damage-control item whose first effect value has
            // dropped to 0 or below; with several such items the last one listed wins.
            if (unit.Data.items != null)
            {
                foreach (var item in unit.Data.items)
                {
                    if (item.kindType == CombatItemData.Kind.DamageControll && item.effectValue1 <= 0)
                    {
                        member.used = item.uniqueID;
                    }
                }
            }
            res.unit.Add(member);
        }

        res.item = new CombatItem();
        res.item.scout = 0;
        // The scout type is reported only when reconnaissance was used and failed; otherwise 0 is
        // sent.
        if (appData.combatGameData.isUsedReconnaissance && !appData.combatGameData.isSuccessReconnaissance)
        {
            res.item.scout = appData.combatGameData.scout_type;
        }

        res.item.support = 0;
        // Gives 1 if support bombing was used and 0 otherwise.
        res.item.support |= appData.combatGameData.isUsedSupportBombing ? 1 : 0;

        // The tutorial always reports no items used.
        if(TutorialFlag)
        {
            res.item.support = 0;
            res.item.scout = 0;
        }

        netManager.PostRequest(WWWDef.APIType.CombatResult, res);
    }

    /// <summary>
    /// Same result coding and experience rules as the normal post, but with the sortie id as opid,
    /// no captures, and no damage field in units.
    /// </summary>
    private void PostManeuverResultData()
    {
        PostManeuverResult res = new PostManeuverResult();
        res.tkn = appData.combatGameData.token;

        if (combatArea.isPlayerWin)
        {
            res.res = 1;
            res.dtl = (int)combatArea.closeReason;
        }
        else
        {
            res.res = 2;
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                res.res = 3;
            }
            res.dtl = 0;
        }

        res.opid = appData.combatGameData.sortieid;

        // ユニットの最大経験値
        int tmpMax = 0;
        CombatUnitObj tmpUnit = null;
        foreach (var unit in playerUnits)
        {
            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }

            // 撤退したら経験値0
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                unit.Data.addExp = 0;
                continue;
            }

            if (isExpBonusApplied)
            {
                continue;
            }

            unit.Data.addExp += CombatDef.GetExpBonusEndState(unit.GetCurrentUnitState());

            if (tmpMax < unit.Data.addExp)
            {
                tmpMax = unit.Data.addExp;
                tmpUnit = unit;
            }
        }

        if (tmpUnit != null)
        {
            tmpUnit.Data.addExp = (int)(tmpUnit.Data.addExp * 1.5f);
        }

        res.unit = new List<CombatResultUnit>();
        foreach (var unit in PlayerUnits)
        {
            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }

            CombatResultUnit member = new CombatResultUnit();
            member.idx = unit.Data.idx;
            member.uid = unit.Data.uniqueID;
            // Units destroyed in a maneuver are reported, and changed locally, as badly damaged
            // with 1 HP.
            if (unit.Data.state == UnitDef.UnitState.Crushed)
            {
                unit.Data.currentHp = 1;
                unit.Data.state = UnitDef.UnitState.BadlyDamaged;
            }
            member.hp = unit.Data.currentHp;
            member.state = (int)unit.Data.state;
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                member.act = 0;
            }
            else
            {
                member.act = unit.Data.addExp;
            }
            member.used = 0;
            if (unit.Data.items != null)
            {
                foreach (var item in unit.Data.items)
                {
                    if (item.kindType == CombatItemData.Kind.DamageControll && item.effectValue1 <= 0)
                    {
                        member.used = item.uniqueID;
                    }
                }
            }
            res.unit.Add(member);
        }

        netManager.PostRequest(WWWDef.APIType.ManeuverResult, res);
    }

    /// <summary>
    /// PVP reports the number of destroyed enemy units, captures, units straight from the saved
    /// player data with zero experience, the player headquarters HP and the turn count.
    /// </summary>
    private void PostPVPResultData()
    {
        PostPVPResult res = new PostPVPResult();
        res.tkn = appData.combatGameData.token;

        if (combatArea.isPlayerWin)
        {
            res.res = 1;
            res.dtl = (int)combatArea.closeReason;
        }
        else
        {
            res.res = 2;
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                res.res = 3;
            }
            res.dtl = 0;
        }

        res.enemy_num = 0;

        res.cap = new List<CapturedUnit>();
        foreach (var unit in EnemyUnits)
        {
            // Only non-headquarters enemies in the Crushed state count toward enemy_num.
            if (unit.Data.state == UnitDef.UnitState.Crushed && unit.Data.unitType != UnitDef.UnitType.Headquarters)
            {
                res.enemy_num++;
            }

            if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
            {
                continue;
            }
            else
            {
                if (unit.Data.state == UnitDef.UnitState.Captured
                    || unit.Data.state == UnitDef.UnitState.Lashed)
                {
                    var cap = new CapturedUnit();
                    cap.idx = unit.Data.idx;
                    cap.eid = unit.Data.characterID;
                    cap.hp = unit.Data.currentHp;

                    res.cap.Add(cap);
                }
            }
        }

        // Experience is zeroed in the saved data first, so PVP awards none even if some was added
        // during the fight.
        foreach (var unit in appData.combatGameData.playerUnitList)
        {
            unit.addExp = 0;
        }


        res.unit = new List<CombatResultUnit>();
        foreach (var unit in appData.combatGameData.playerUnitList)
        {

            CombatResultUnit member = new CombatResultUnit();
            member.idx = unit.idx;
            member.uid = unit.uniqueID;
            member.hp = unit.currentHp;
            member.state = (int)unit.state;
            member.dmg = unit.totalDamage;
            member.act = 0;
            member.used = 0;
            if (unit.items != null)
            {
                foreach (var item in unit.items)
                {
                    if (item.kindType == CombatItemData.Kind.DamageControll && item.effectValue1 <= 0)
                    {
                        member.used = item.uniqueID;
                    }
                }
            }
            res.unit.Add(member);
        }

        // 自軍本陣
        res.hq_hp = appData.combatGameData.playerHQData.currentHp;
        // Headquarters HP and max HP come from the saved HQ data, not from the unit object.
        res.hq_maxhp = appData.combatGameData.playerHQData.maxHp;
        res.turn = appData.combatGameData.turnCount;

        netManager.PostRequest(WWWDef.APIType.PVPResult, res);
    }

    /// <summary>
    /// Raid posts the raid tokens, result code, captures (only on a win), units from saved data
    /// with states recomputed from HP, and the damage dealt to the boss.
    /// </summary>
    private void PostRaidResultData()
    {
        PostRaidResult res = new PostRaidResult();
        res.rbid = appData.combatGameData.token_rbid;
        res.rbdid = appData.combatGameData.token_rbdid;


        if (combatArea.isPlayerWin)
        {
            res.res = 1;
            res.dtl = (int)combatArea.closeReason;
        }
        else
        {
            res.res = 2;
            if (combatArea.closeReason == CombatDef.CombatCloseReason.Evacuation)
            {
                res.res = 3;
            }
            res.dtl = 0;
        }

        res.cap = new List<CapturedUnit>();

        // Captures are counted only when the player won the raid.
        if (combatArea.isPlayerWin)
        {
            foreach (var unit in EnemyUnits)
            {
                if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
                {
                    continue;
                }
                else
                {
                    if (unit.Data.state == UnitDef.UnitState.Captured
                    || unit.Data.state == UnitDef.UnitState.Lashed)
                    {
                        var cap = new CapturedUnit();
                        cap.idx = unit.Data.idx;
                        cap.eid = unit.Data.characterID;
                        cap.hp = unit.Data.currentHp;

                        res.cap.Add(cap);
                    }
                }
            }
        }

        foreach (var unit in appData.combatGameData.playerUnitList)
        {
            unit.addExp = 0;
        }

        res.unit = new List<CombatRaidResultUnit>();
        foreach (var unit in appData.combatGameData.playerUnitList)
        {
            CombatRaidResultUnit member = new CombatRaidResultUnit();
            member.idx = unit.idx;
            member.uid = unit.uniqueID;
            member.hp = unit.currentHp;
            member.hp_max = unit.maxHp;
            member.state = (int)unit.state;
            // The saved state is overwritten with one worked out from current and max HP, and that
            // value is what gets sent.
            unit.state = UnitDef.GetSafeCurrentStateWithOnlyHP(unit.currentHp, unit.maxHp);
            member.state = (int)unit.state;
            member.dmg = unit.totalDamage;
            member.act = 0;
            member.hp_max = unit.maxHp;
            member.used = 0;
            if (unit.items != null)
            {
                foreach (var item in unit.items)
                {
                    if (item.kindType == CombatItemData.Kind.DamageControll && item.effectValue1 <= 0)
                    {
                        member.used = item.uniqueID;
                    }
                }
            }
            res.unit.Add(member);
        }

        // Expects EnemyUnits to hold a RaidBoss unit, which CreateEnemyUnits adds in raid mode;
        // its total damage this fight is sent as add.
        var raidboss = EnemyUnits.Find(u => u.Data.unitType == UnitDef.UnitType.RaidBoss);

        res.add = raidboss.Data.totalDamage;
        DebugEx.Log("今回の戦闘でのレイドボス与ダメ：" + res.add);

        netManager.PostRequest(WWWDef.APIType.RaidResult, res);
    }

    #region Method of animation combat action.

    /// <summary>
    /// Starts at Start, the enum's first value, and returns there whenever a raid sequence ends.
    /// </summary>
    RaidStep raidStep;

    /// <summary>
    /// Adds deltaTime to the shared raid timer and reports done once it exceeds 2 s; the timer is
    /// not reset here.
    /// </summary>
    public bool UpdateRaidEvacuated()
    {
        waitRaidEffTime += Time.deltaTime;

        if (waitRaidEffTime > WaitTimeRaidEvacuated)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Boss arrival sequence, called each frame until true: alert and warning blink, then after 2 s
    /// a shake and sound, after 1 s more a stronger shake with flash, and after 0.5 s the end. That
    /// is about 3.5 s in total.
    /// </summary>
    public bool UpdateRaidBossAppear()
    {
        switch (raidStep)
        {
            case RaidStep.Start:
                soundManager.PlaySE(GenAudioRes.SEClips.RaidAlert);
                // The blink is parented under the UI root so the next step can find it again with
                // GetComponentInChildren.
                var ui = Instantiate(Resources.Load<SimpleBlink>("Prefabs/CombatView/Raid/EffectScreenAppearBoss"));
                ui.transform.SetParent(UGUIRoot);
                ui.Init();
                raidStep = RaidStep.Update;
                break;

            case RaidStep.Update:
                waitRaidEffTime += Time.deltaTime;

                // The timer is zeroed on each transition, so every step counts its own delay from
                // 0.
                if (waitRaidEffTime > WaitTimeRaidBossAppear)
                {
                    waitRaidEffTime = 0;
                    cameraController.StartShakeCamera(1f, 0.05f, 10f);
                    raidStep = RaidStep.CameraShakeEffect1;
                    // Finds the first SimpleBlink under the UI root; this expects the blink
                    // created in Start to still be there.
                    var blink = UGUIRoot.GetComponentInChildren<SimpleBlink>();
                    blink.SetTriggerFinishState();

                    soundManager.PlaySE(GenAudioRes.SEClips.RaidBossAppear);
                }

                break;

            case RaidStep.CameraShakeEffect1:
                waitRaidEffTime += Time.deltaTime;

                if (waitRaidEffTime > WaitTimeNameEffect)
                {
                    waitRaidEffTime = 0;
                    cameraController.StartShakeCamera(0.5f, 0.1f, 10f);
                    cameraController.StartFlashCamera();
                    raidStep = RaidStep.CameraShakeEffect2;
                }
                break;

            case RaidStep.CameraShakeEffect2:
                waitRaidEffTime += Time.deltaTime;

                if (waitRaidEffTime > 0.5f)
                {
                    waitRaidEffTime = 0;
                    raidStep = RaidStep.End;
                }
                break;

            // Resets the cursor before reporting done, so the next raid sequence begins at Start.
            case RaidStep.End:
                raidStep = RaidStep.Start;
                return true;
        }
        return false;
    }

    /// <summary>
    /// Boss defeat sequence: the crush animation runs until the boss reports it done, then a 1 s
    /// pause, shake and flash, 0.5 s later an explosion, and 0.25 s after that the end.
    /// </summary>
    public bool UpdateRaidBossDisappear()
    {
        // Looked up every frame; like the raid post, it needs a RaidBoss among the enemy units.
        var raidBossUnit = EnemyUnits.Find(u => u.Data.unitType == UnitDef.UnitType.RaidBoss);
        switch (raidStep)
        {
            case RaidStep.Start:
                waitRaidEffTime = 0;
                raidBossUnit.StartCrushRaidBossAnim();
                cameraController.StartShakeCamera(1f, 0.05f, 10f);
                raidStep = RaidStep.CrushRaidBoss;

                soundManager.PlaySE(GenAudioRes.SEClips.RaidBossAppear);
                break;

            case RaidStep.CrushRaidBoss:
                waitRaidEffTime += Time.deltaTime;

                // The elapsed time is passed to the boss, which decides when its crush animation
                // is over.
                if (raidBossUnit.UpdateCrushRaidBossAnim(waitRaidEffTime))
                {
                    waitRaidEffTime = 0;
                    raidStep = RaidStep.CameraShakeEffect1;
                }

                break;

            case RaidStep.CameraShakeEffect1:
                waitRaidEffTime += Time.deltaTime;

                if (waitRaidEffTime > WaitTimeNameEffect)
                {
                    waitRaidEffTime = 0;
                    cameraController.StartShakeCamera(0.5f, 0.1f, 10f);
                    cameraController.StartFlashCamera();
                    raidStep = RaidStep.CameraShakeEffect2;
                }
                break;

            case RaidStep.CameraShakeEffect2:
                waitRaidEffTime += Time.deltaTime;

                if (waitRaidEffTime > 0.5f)
                {
                    waitRaidEffTime = 0;
                    raidBossUnit.PlayRaidBossExplosion(true);
                    raidStep = RaidStep.WaitExplosion;
                }

                break;

            case RaidStep.WaitExplosion:
                waitRaidEffTime += Time.deltaTime;

                if (waitRaidEffTime > 0.25f)
                {
                    waitRaidEffTime = 0;
                    raidStep = RaidStep.End;
                }
                break;

            case RaidStep.End:
                raidStep = RaidStep.Start;
                return true;
        }
        return false;
    }
    #endregion

    public enum SkillDebugMode
    {
        Default,
        AlwaysUseSkill,
        AlwaysNoUseSkill
    }

    [Header("Debug")]
    public SkillDebugMode SkillDebugModeSwitcher;

    /// <summary>
    /// Registered with CombatManager in Awake and called on every turn-step change. It enables or
    /// disables evacuation, support bombing and turn end to match the step; auto play and the
    /// tutorial override the normal rules.
    /// </summary>
    public void ChangeCombatStateCallBack(CombatDef.TurnStep turnStep)
    {
		switch (combatArea.GetCombatStep)
        {
            // On the enemy turn all three action buttons are disabled regardless of step.
            case CombatDef.CombatStep.EnemyTurn:
                btnEvacuation.IsEnable = false;
                btnSupportBombing.IsEnable = false;
                btnTurnEndBottom.IsEnable = false;
                break;
            default:
            {
                // The tutorial enables support bombing and disables turn end except at the
                // CallSupportBombing step. Its zoom navigation is hidden at the enemy-counter
                // attack, and the normal rules are skipped.
                if (TutorialFlag)
                {
                    btnSupportBombing.IsEnable = true;
                    if(tutorialControll.tutorialStep != CombatTutorialControll.Step.CallSupportBombing)
                    {
                        btnTurnEndBottom.IsEnable = false;
                    }

                    if(tutorialControll.tutorialStep == CombatTutorialControll.Step.EnemyCounter 
                        && turnStep == CombatDef.TurnStep.UnitAttack)
                    {
                        zoomNav.Hide(true);
                    }
                    break;
                }

                switch (turnStep)
                {
                    case CombatDef.TurnStep.UnitSelect:
                    case CombatDef.TurnStep.UnitMove:
                    case CombatDef.TurnStep.UnitMoved:
                        // In selection and movement steps buttons open unless auto is on. Support
                        // bombing still obeys isAllowUseSupportBombing.
                        if (btnAuto.IsOn)
                        {
                            btnSupportBombing.IsEnable = false;
                            btnEvacuation.IsEnable = false;
                        }
                        else
                        {
                            btnEvacuation.IsEnable = true;
                            btnSupportBombing.IsEnable = isAllowUseSupportBombing();
                            btnTurnEndBottom.IsEnable = true;
                        }

                        break;

                    // While a unit moves or attacks nothing can be pressed; the counter and
                    // capture steps leave buttons as they are.
                    case CombatDef.TurnStep.UnitMoveWait:
                    case CombatDef.TurnStep.UnitAttack:
                        btnEvacuation.IsEnable = false;
                        btnSupportBombing.IsEnable = false;
                        btnTurnEndBottom.IsEnable = false;
                        break;

                    case CombatDef.TurnStep.ChangeState:
                    case CombatDef.TurnStep.CounterCheck:
                    case CombatDef.TurnStep.CounterAttack:
                        break;

                    case CombatDef.TurnStep.TryUnitCapture:
                    case CombatDef.TurnStep.UnitCapture:
                        break;

                    // The turn-end check opens buttons again for manual play; with auto on they
                    // stay as they were.
                    case CombatDef.TurnStep.CheckEndTurn:
                        if (!btnAuto.IsOn)
                        {
                            btnEvacuation.IsEnable = true;
                            btnSupportBombing.IsEnable = isAllowUseSupportBombing();
                            btnTurnEndBottom.IsEnable = true;
                        }
                        break;

                    case CombatDef.TurnStep.EndTurn:
                        break;

                    // Turn skill judgement and the raid boss attack lock the three action buttons.
                    case CombatDef.TurnStep.TurnSkillJudge:
                    case CombatDef.TurnStep.RaidBossAttackStart:
                        btnEvacuation.IsEnable = false;
                        btnSupportBombing.IsEnable = false;
                        btnTurnEndBottom.IsEnable = false;
                        break;
                }
                break;
            }
        }
    }

    #region Locals

    #region Load/Init Location

    private CutInAnimManager cutInAnimationObject;
    /// <summary>
    /// The single cut-in used by reconnaissance, coin toss and deploy captions. Each user creates
    /// its own, and each destroys it except the coin-toss and reconnaissance flows, which destroy
    /// it in their result steps.
    /// </summary>
    public CutInAnimManager CutInAnim
    {
        get
        {
            return cutInAnimationObject;
        }

        set
        {
            cutInAnimationObject = value;
        }
    }

    private CombatResourceManager combatResources;

    /// <summary>
    /// combatResources is filled only by this getter. Code that reads the field directly depends on
    /// an earlier property access, such as the preload call in the GetData loading step.
    /// </summary>
    public CombatResourceManager CombatResources
    {
        get
        {
            if (combatResources == null)
            {
                combatResources = GetComponent<CombatResourceManager>();
            }

            return combatResources;
        }
    }
    #endregion


    #region UI部品
    /// <summary>
    /// Created in the Finish phase and polled in FinishAnimWait through IsFinish.
    /// </summary>
    private CombatResultPanel resultPanel;

    private CutInAnimManager playerUnitBannerAnimManager;
    private CutInAnimManager enemyUnitBannerAnimManager;

    // プレイヤーユニットバナー
    private Transform playerUnitBannerRoot;
    private Transform enemyUnitBannerRoot;
    private CutInAnimManager mainUIAnimManager;
    private CutInAnimManager hideMenuAnimManager;

    // UIのルート
    private Transform uguiRoot;

    // FORMATION EL
    private Transform formationMenuRoot;
    private FormationMenuAnimmanager formationMenuAnimManager;
    private FormationRadioButton formationMenus;
    private UGUIMenuButton btnDeploy;

    // メインUI
    private Transform mainUIRoot;
    private UGUIMenuButton btnShowHideMenu;
    private RossRatioGauge playerRossRatioGauge;
    private RossRatioGauge enemyRossRatioGauge;

    // メニューを隠すボタンを押した時に出る本体
    private Transform hideMenuRoot;
    private UGUIMenuButton btnEvacuation;
    private SubLabelButton btnSupportBombing;
    private UGUIMenuButton btnHideMenu;
    private UGUIMenuButton btnDebug;

    // 画面下ボタンエリア
    private Transform bottomMenuRoot;
    private OnOffSwitchButton btnAuto;
    private UGUIMenuButton btnCancelAct;
    private UGUIMenuButton btnTurnEndBottom;
    private OnOffSwitchIconButton btnFastForward;

    public OnOffSwitchIconButton ButtonFastForward
    {
        get
        {
            return btnFastForward;
        }
    }

    public bool IsAuto
    {
        get
        {
            if (btnAuto != null)
            {
                return btnAuto.IsOn;
            }

            return false;
        }
    }

    private Transform topCanvas;

    #endregion

    public RaidBossAttackInfo RaidTurnInfo
    {
        get
        {
            return raidTurnInfo;
        }
    }

    public AttackInfoPanel AttackInfo
    {
        get
        {
            return attackInfoPanel;
        }
    }

    /// <summary>
    /// True while a main-UI and hide-menu swap is in progress; the Combat phase uses it to tell a
    /// closing animation from an opening one.
    /// </summary>
    private bool isUIAnimIsHideAnim;

    /// <summary>
    /// The current unit or skill cut-in; each Start call replaces it and the Update methods destroy
    /// it when it ends.
    /// </summary>
    private UnitCutIn unitCutIn;

    #region Combat Skill Locals

    /// <summary>
    /// Seconds spent in FinishWait; reset to 0 when that phase is entered.
    /// </summary>
    float autoSceneShiftTime;
    /// <summary>
    /// Positions in each side's ordered control-unit list during the skill effects; they start at 0
    /// and only increase, so the sequence runs once per scene.
    /// </summary>
    int playerSkillEffectIndex;
    int enemySkillEffectIndex;
    /// <summary>
    /// Shared timer for the skill name, buff and side-switch waits, zeroed whenever one of those
    /// waits ends.
    /// </summary>
    private float waitSkillEffectTime;

    /// <summary>
    /// Shared by all raid sequences and UpdateRaidEvacuated.
    /// </summary>
    private float waitRaidEffTime;
    #endregion

    public List<CombatUnitObj> PlayerUnits
    {
        get
        {
            return playerUnits;
        }
    }

    public List<CombatUnitObj> EnemyUnits
    {
        get
        {
            return enemyUnits;
        }
    }

    /// <summary>
    /// Each side's unit objects in creation order, with the headquarters or raid boss appended
    /// last.
    /// </summary>
    List<CombatUnitObj> playerUnits = new List<CombatUnitObj>();
    List<CombatUnitObj> enemyUnits = new List<CombatUnitObj>();
    #endregion

    public bool IsLockScreen
    {
        get
        {
            return isLockScreen;
        }
    }
    /// <summary>
    /// While true, scrolling, menus and banner input are ignored; the tutorial and the formation
    /// and redeploy flows set and clear it.
    /// </summary>
    bool isLockScreen;

    public const string CombatTutorialBoxResPath = "Prefabs/Tutorial/CombatTutorial";
    public const string CombatTutorialControllResPath = "Prefabs/Tutorial/CombatTutorialControll";
    /// <summary>
    /// Exists only in the combat tutorial; every other access is guarded by TutorialFlag.
    /// </summary>
    public CombatTutorialControll tutorialControll;
    /// <summary>
    /// True for the home-flagged combat tutorial, and also set by an offline tutorial map in
    /// SetMap.
    /// </summary>
    bool tutorialFlag;
    public bool TutorialFlag
    {
        get
        {
            return tutorialFlag;
        }
    }
    private TutorialBase combatTutorial;

    /// <summary>
    /// Null until the tutorial's attack-move section creates it; checks before use keep other
    /// phases from touching it before then.
    /// </summary>
    private MapZoomNavigation zoomNav;
    public MapZoomNavigation ZoomNav
    {
        get
        {
            return zoomNav;
        }
    }

    /// <summary>
    /// Set by a tap during pre-action and cleared by each step that reads it, so one tap skips one
    /// pause or camera move.
    /// </summary>
    private bool fastForwardFlag;
    /// <summary>
    /// Set by CreateResultData so the Post methods do not add the experience bonus again.
    /// </summary>
    private bool isExpBonusApplied;

    /// <summary>
    /// Current stage of UpdateLoadingPhase; Start sets it to GetData.
    /// </summary>
    LoadStep loadStep;
    /// <summary>
    /// Current pre-action step. The resume branch in Update can set it to ResumeDeployStart before
    /// pre-action runs.
    /// </summary>
    CombatDef.PreActStep preActStep;
}
