/*
 * Runs the research screen as a state machine that advances once per frame. Update first handles
 * any finished network request, then calls a Do* handler chosen by ivmode: 1 portal, 2 weapon-girl
 * building, 4 equipment crafting, 6 equipment development, 7 equipment discard, 8 acquisition
 * effect. Each handler switches on ivstep and acts on ivstat, the value that buttons and popups
 * set to report a choice. PostRequest builds the payload, sets isConnecting and records
 * requestType, and Update holds every handler until the reply is stored in connectResultData,
 * which a later step deserializes with the matching GetJSON* method. While popupObj exists, no
 * handler runs; the popup is removed once ivstat turns nonzero, and only then does the handler
 * read that ivstat. SwitchView opens the lazily created panel for the chosen mode and closes the
 * others.
 */
using Quarotor.Common.Audio;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Foundation;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class InvestigationView : BaseView
{
    // ===== 画面Define定義 =====
    public const int INVESTIGATION_VIEW_STAT_NONE = 0;
    /// <summary>
    /// Popup buttons write these codes into ivstat. The numbers 10 to 14 also serve as ivstep codes
    /// in the portal flow: 10 requests base info, 11 stores it, 12 loads tutorial images, 13 plays
    /// the portal entrance and 14 waits for a portal button. IV_POPUP_BTN_OK passed to SwitchView
    /// leaves for the home scene, so changing a value changes every one of these meanings at once.
    /// </summary>
    public const int IV_POPUP_BTN_OK = 10;
    public const int IV_POPUP_BTN_YES = 11;
    public const int IV_POPUP_BTN_NO = 12;
    public const int IV_POPUP_BTN_START = 13;
    public const int IV_POPUP_BTN_CLOSE = 14;
    /// <summary>
    /// Delays in seconds set on effectWaitTimer or popupEffectWaitTimer. Crafting chains
    /// TIME_AR_MAKE_RUN_BEFORE, TIME_AR_MAKE_RUN_AFTER and, after the result popup closes,
    /// TIME_AR_MAKE_BACK_PLAN. At least 4 + 2 + 1.8 = 7.8 seconds therefore pass between the
    /// crafting reply and the return to the idle crafting step.
    /// </summary>
    public const float TIME_PORTAL_APPEAR = 1.5f;
    public const float TIME_AR_MAKE_RUN_BEFORE = 4f;
    public const float TIME_AR_MAKE_RUN_AFTER = 2f;
    public const float TIME_AR_MAKE_BACK_PLAN = 1.8f;
    /// <summary>
    /// Wait before the level-up and development done popups switch to their finished look. While
    /// Update is in this wait branch it skips popup deletion, so a button pressed in the popup has
    /// no effect until popupEffectWaitTimer ends.
    /// </summary>
    public const float TIME_EFF_POPUP_PORTAL_LV_UP_DONE = 1.5f;
    public const float TIME_EFF_POPUP_ARMS_DEV_DONE = 2.5f;
    /// <summary>
    /// Timeline of the acquisition effect: the jingle plays 2.5 s after the panel is built in step
    /// 81, the character voice 4 s after that, and the next button 0.5 s later. The button
    /// therefore appears 7 seconds after the effect starts.
    /// </summary>
    public const float TIME_GET_DELI_JINGLE_WAIT = 2.5f;
    public const float TIME_GET_DELI_VOICE_WAIT = 4f;
    public const float TIME_GET_DELI_EFF_NEXT_BTN = 0.5f;
    /// <summary>
    /// Delay before a deleted popup and its background are destroyed, which leaves time for their
    /// out animations to play. DeletePopup unlocks clickable objects after a literal 0.5 seconds,
    /// the same value, so input returns as the popup disappears.
    /// </summary>
    public const float POPUP_DELETE_TIME = 0.5f;
    // =========================

    /// <summary>
    /// 通信判定フラグ.
    /// </summary>
    private bool isConnecting = false;

    /// <summary>
    /// WebAPI通信で取得した情報を格納するためのフィールド..
    /// </summary>
    private string connectResultData;

    /// <summary>
    /// 処理中の通信のタイプを記録するためのフィールド.
    /// </summary>
    private WWWDef.APIType requestType;

    /// <summary> 購入されたかどうかのフラグです．</summary>
    private bool isPurchase = false;

    /// <summary> 別の画面からの通信処理かどうか判断するフラグです．</summary>
    private bool isOtherWindowConnect = false;

    /// <summary>
    /// Set Other View Connect Lock
    /// </summary>
    public bool IsOtherWindowConnect
    {
        // While true, Update ignores finished network results completely, so a request sent by
        // another window is never handled against this view's requestType. isConnecting stays true
        // until a result is handled here, so this view's own requests cannot complete until the
        // flag is cleared again.
        set { this.isOtherWindowConnect = value; }
    }


    // UI Panel Ref
    private Transform refRootTransform = null;
    /// <summary> Root Transform </summary>
    public Transform RootTransform
    {
        get
        {
            // The scene object named root is found once and cached. Every panel property parents
            // its new instance under it, so root must exist before the first SwitchView.
            refRootTransform = refRootTransform ?? GameObject.Find("root").GetComponent<Transform>();
            return refRootTransform;
        }
    }
    private InvestigationPortal refWinInvestigationPortal = null;
    /// <summary> 開発室メインパネル </summary>
    private InvestigationPortal winInvestigationPortal
    {
        get
        {
            // The panel is created on first access only. The prefab is loaded from Resources,
            // instantiated, renamed to the prefab's name so it carries no (Clone) suffix, and
            // parented under RootTransform. SwitchView reads all six panel properties to open or
            // close them, so its first non-home call creates every panel at once.
            if (this.refWinInvestigationPortal == null)
            {
                var prefab = Resources.Load<InvestigationPortal>
                    ("Prefabs/InvestigationView/RoorPrefabs/InvestigationPortal");
                this.refWinInvestigationPortal = Instantiate(prefab);
                this.refWinInvestigationPortal.name = prefab.name;
                this.refWinInvestigationPortal.transform.SetParent(RootTransform);
            }
            return this.refWinInvestigationPortal;
        }
    }

    private WeaponGirlMake refWinWeaponGirlMakeDisp = null;
    /// <summary> 武器娘建造パネル </summary>
    public WeaponGirlMake winWeaponGirlMakeDisp
    {
        get
        {
            // Same lazy creation as the portal panel. This is the only panel property declared
            // public, and the building steps read wgMakeMode, GachaIdx and line timers through it.
            if (this.refWinWeaponGirlMakeDisp == null)
            {
                var prefab = Resources.Load<WeaponGirlMake>
                    ("Prefabs/InvestigationView/RoorPrefabs/WeaponGirlMakeDisp");
                this.refWinWeaponGirlMakeDisp = Instantiate(prefab);
                this.refWinWeaponGirlMakeDisp.name = prefab.name;
                this.refWinWeaponGirlMakeDisp.transform.SetParent(RootTransform);
            }
            return this.refWinWeaponGirlMakeDisp;
        }
    }

    private ArmsMake refWinArmsMakeDisp = null;
    /// <summary> 装備製造パネル </summary>
    private ArmsMake winArmsMakeDisp
    {
        get
        {
            // Same lazy creation as the portal panel. The crafting steps read arMakeMode and
            // isMakeSuccess through it, and PostRequest takes the crafting inputs from its
            // ArmsMake component.
            if (this.refWinArmsMakeDisp == null)
            {
                var parefab = Resources.Load<ArmsMake>
                    ("Prefabs/InvestigationView/RoorPrefabs/ArmsMakeDisp");
                this.refWinArmsMakeDisp = Instantiate(parefab);
                this.refWinArmsMakeDisp.name = parefab.name;
                this.refWinArmsMakeDisp.transform.SetParent(RootTransform);
            }
            return this.refWinArmsMakeDisp;
        }
    }

    private ArmsDevelop refWinArmsDevelopDisp = null;
    /// <summary> 装備開発パネル </summary>
    private ArmsDevelop winArmsDevelopDisp
    {
        get
        {
            // Same lazy creation as the portal panel. PostRequest reads SelectedIconID from this
            // panel when it sends a development unlock.
            if (this.refWinArmsDevelopDisp == null)
            {
                var prefab = Resources.Load<ArmsDevelop>
                    ("Prefabs/InvestigationView/RoorPrefabs/ArmsDevelopDisp");
                this.refWinArmsDevelopDisp = Instantiate(prefab);
                this.refWinArmsDevelopDisp.name = prefab.name;
                this.refWinArmsDevelopDisp.transform.SetParent(RootTransform);
            }
            return this.refWinArmsDevelopDisp;
        }
    }

    private ArmsDiscard refWinArmsDiscardDisp = null;
    /// <summary> 装備破棄パネル </summary>
    private ArmsDiscard winArmsDiscardDisp
    {
        get
        {
            // Same lazy creation as the portal panel. PostRequest sends GetSelArmsList from this
            // panel with a destroy request, and step 72 reapplies SelDispTab after each list
            // reload.
            if (this.refWinArmsDiscardDisp == null)
            {
                var prefab = Resources.Load<ArmsDiscard>
                    ("Prefabs/InvestigationView/RoorPrefabs/ArmsDiscardDisp");
                this.refWinArmsDiscardDisp = Instantiate(prefab);
                this.refWinArmsDiscardDisp.name = prefab.name;
                this.refWinArmsDiscardDisp.transform.SetParent(RootTransform);
            }
            return this.refWinArmsDiscardDisp;
        }
    }

    private GetDeliverablesEffect refWinGetDeliverablesEff = null;
    /// <summary> 武器娘入手演出パネル </summary>
    private GetDeliverablesEffect winGetDeliverablesEff
    {
        get
        {
            // Same lazy creation as the portal panel. Only mode 8 opens this panel, and the
            // acquisition steps call CreateGetDeliEff and then CreateNextBtn on it.
            if (this.refWinGetDeliverablesEff == null)
            {
                var prefab = Resources.Load<GetDeliverablesEffect>
                    ("Prefabs/InvestigationView/RoorPrefabs/GetDeliverablesEffect");
                this.refWinGetDeliverablesEff = Instantiate(prefab);
                this.refWinGetDeliverablesEff.name = prefab.name;
                this.refWinGetDeliverablesEff.transform.SetParent(RootTransform);
            }
            return this.refWinGetDeliverablesEff;
        }
    }

    /// <summary> モード </summary>
    private int ivmode = 0;
    /// <summary> 遷移状態の番号 </summary>
    private int ivstep = 0;
    /// <summary> 選択状態の番号 </summary>
    public int ivstat = INVESTIGATION_VIEW_STAT_NONE;

    /// <summary> 遷移状態の番号（参照用） </summary>
    public int _ivstep
    {
        // Read-only access to ivstep. ivstat, in contrast, is a public writable field, and each
        // step handler acts on whatever value it holds.
        get { return this.ivstep; }
    }

    /// <summary> 演出飛ばしフラグ （破棄演出 スキップ）</summary>
    private bool isSkipEffect = false;
    /// <summary> 使用量 保存フラグ</summary>
    private bool isSaveInputMat = false;
    /// <summary> 編成数・素材量を除く開発リスト初期位置 移動フラグ</summary>
    private bool isPlayARDevPanelSlideIn = false;
    /// <summary>
    /// Chooses the purchase record in step 36: 1 picks purchase_make[0], 2 to 5 pick
    /// purchase_makesp[0] to [3], and any other value picks the line purchase. Step 28 sets it to 0
    /// for a line purchase. OnPaymentResult sends a nonzero value to step 37 and zero to step 29.
    /// Steps 29 and 37 reset it to -1 once a purchase finishes.
    /// </summary>
    public int buyItemId = -1;
    /// <summary> 選択中の建造ライン番号 </summary>
    public int wgMakeSelLine = -1;
    /// <summary> 保存用参照オブジェクト </summary>
    private GameObject popupObj;
    /// <summary> ポップアップ時演出待ち判定 </summary>
    private bool isWaitPopupEffect = false;
    /// <summary> ポップアップ時背後ボタン操作不能backGround参照オブジェクト </summary>
    private GameObject popupBGObj;
    /// <summary> ポップアップ時背後ボタン操作不能パネル </summary>
    public GameObject popupBGPrefab;

    public Transform transPopupCanvas;
    /// <summary> 共通メニュー参照オブジェクト </summary>
    private GameObject commonUIObj;

    /// <summary> 武器娘建造物資保存用 </summary>
    private Mat saveInputMat = new Mat();

    /// <summary> 本部基本情報格納用参照データ</summary>
    public InvestBaseInfo investBaseInfoData = new InvestBaseInfo();
    /// <summary> 科学力ランク情報格納用参照データ</summary>
    public InvestTechLvUp investTechLvUpData = new InvestTechLvUp();
    /// <summary> 製造ライン情報格納用参照データ</summary>
    public WGMakeLineInfo wgMakeLineInfoData = new WGMakeLineInfo();
    /// <summary> 武器娘建造結果格納用参照データ</summary>
    public WGMakeOutput wgMakeOutputData = new WGMakeOutput();
    /// <summary> 武器娘受け取り情報格納用参照データ</summary>
    public WGMakeGetChara wgMakeGetCharaData = new WGMakeGetChara();
    /// <summary> 武器娘高速建造結果格納用参照データ</summary>
    public WGMakeUseRapidItem wgMakeUseRapidItemData = new WGMakeUseRapidItem();
    /// <summary> 武器娘建造リスト情報格納用参照データ</summary>
    public WGMakeCharaList wgMakeCharaListData = new WGMakeCharaList();
    /// <summary> 装備クラフトアーム一覧情報格納用参照データ</summary>
    public ARMakeArmList arMakeArmListData = new ARMakeArmList();
    /// <summary> 装備クラフト結果格納用参照データ</summary>
    public ARMakeOutput arMakeOutputData = new ARMakeOutput();
    /// <summary> 装備開発ツリー情報格納用参照データ</summary>
    public ARDevTree arDevTreeData = new ARDevTree();
    /// <summary> 装備開発進行情報格納用参照データ</summary>
    public ARDevUnlockArm arDevUnlockArmData = new ARDevUnlockArm();
    /// <summary> 装備アーム所持一覧情報格納用参照データ</summary>
    public ARDisOwnList arDisOwnListData = new ARDisOwnList();
    /// <summary> 装備アーム破棄情報格納用参照データ</summary>
    public ARDisAction arDisActionData = new ARDisAction();

    /// <summary> SE再生用リスト </summary>
    private List<AudioClip> seList = new List<AudioClip>();
    /// <summary> ボイス再生用リスト </summary>
    private List<AudioClip> voiceList = new List<AudioClip>();



    /// <summary> 演出終了しているかどうか判定 </summary>
    public TimeTrigger effectWaitTimer;
    /// <summary> 演出終了しているかどうか判定 </summary>
    public TimeTrigger popupEffectWaitTimer;
    /// <summary> 科学力ランク数格納変数 </summary>
    public int techLevel;
    /// <summary> 本部科学力ランク数格納変数 </summary>
    public int playerLevel;

    /// <summary> リソース管理 </summary>
    private GetDeliResManager getDeliResManager;
    private ARMakeResManager arMakeResManager;
    private WGMakeListResManager wgMakeListResManager;
    private WGMakeSPCharaResManager wgMakeSPCharaResManager;
    private ARMakeListResManager arMakeListResManager;
    private ARDevResManager arDevResManager;
    private TutorialResManager tutoResManager;

    /// <summary> チュートリアルパネル </summary>
    private TutorialBase tutorialPanel;
    /// <summary> チュートリアル中フラグ </summary>
    private bool isTutorial;
    /// <summary> チュートリアル追加パネル </summary>
    public GameObject tutorialAddPanelPrefab;
    /// <summary>
    /// Extra overlay created when the tutorial reaches text index 7 and destroyed at index 8. It is
    /// parented under the global canvas, not the view's root.
    /// </summary>
    private GameObject tutorialAddPanelObj;
    /// <summary> アイテム入手エフェクト </summary>
    private GameObject goEffect;
    /// <summary> 画像ロード段階 </summary>
    private ResourceLoadStep resourceLoadStep;

    /// <summary>
    /// Each _*ResManager property finds its component on this same GameObject on first use and
    /// caches it, so the managers must sit beside this view. The UpdateResourceLoadingPhase_*
    /// methods reach them only through these properties.
    /// </summary>
    public GetDeliResManager _GetDeliResManager
    {
        get
        {
            if (this.getDeliResManager == null)
            {
                this.getDeliResManager = GetComponent<GetDeliResManager>();
            }
            return this.getDeliResManager;
        }
    }

    public ARMakeResManager _ARMakeResManager
    {
        get
        {
            if (this.arMakeResManager == null)
            {
                this.arMakeResManager = GetComponent<ARMakeResManager>();
            }
            return this.arMakeResManager;
        }
    }

    public WGMakeListResManager _WGMakeListResManager
    {
        get
        {
            if (this.wgMakeListResManager == null)
            {
                this.wgMakeListResManager = GetComponent<WGMakeListResManager>();
            }
            return this.wgMakeListResManager;
        }
    }

    public WGMakeSPCharaResManager _WGMakeSPCharaResManager
    {
        get
        {
            if (this.wgMakeSPCharaResManager == null)
            {
                this.wgMakeSPCharaResManager = GetComponent<WGMakeSPCharaResManager>();
            }
            return this.wgMakeSPCharaResManager;
        }
    }

    public ARMakeListResManager _ARMakeListResManager
    {
        get
        {
            if (this.arMakeListResManager == null)
            {
                this.arMakeListResManager = GetComponent<ARMakeListResManager>();
            }
            return this.arMakeListResManager;
        }
    }

    public ARDevResManager _ARDevResManager
    {
        get
        {
            if (this.arDevResManager == null)
            {
                this.arDevResManager = GetComponent<ARDevResManager>();
            }
            return this.arDevResManager;
        }
    }

    public TutorialResManager _TutoResManager
    {
        get
        {
            if (this.tutoResManager == null)
            {
                this.tutoResManager = GetComponent<TutorialResManager>();
            }
            return this.tutoResManager;
        }
    }


    /// <summary>
    /// Resets ivmode, ivstep and ivstat to 0, so the first Update goes into the first-launch branch
    /// and starts the portal at step 10.
    /// </summary>
    void Start()
    {
        soundManager.PlayBGM(GenAudioRes.BGMClips.RepairLine);

        this.netManager = WWWManager.Instance;
        this.isConnecting = false;
        this.mainFunction = MainFunction.Instance;
        ivmode = INVESTIGATION_VIEW_STAT_NONE;
        ivstep = INVESTIGATION_VIEW_STAT_NONE;
        ivstat = INVESTIGATION_VIEW_STAT_NONE;

        effectWaitTimer = new TimeTrigger();
        popupEffectWaitTimer = new TimeTrigger();
        commonUIObj = GameObject.Find("CommonUI");

        // Clips are loaded in the order of IVResDefine's name arrays, and PlayVoice and PlaySE
        // take indexes into these lists. For example, PlayVoice(2) after a crafting success plays
        // the clip of the third voice name, so reordering either array changes which sound each
        // step plays.
        for (int idx = 0; idx < IVResDefine.IvOperatorVoiceAssetNames.Length; idx++) {
            this.voiceList.Add(Resources.Load<AudioClip>(IVResDefine.IvOperatorVoiceAssetNames[idx]));
        }
        for (int idx = 0; idx < IVResDefine.IvSeAssetNames.Length; idx++) {
            this.seList.Add(Resources.Load<AudioClip>(IVResDefine.IvSeAssetNames[idx]));
        }
    }

    private bool isPrepare;

    /// <summary>
    /// Returns true only on a frame where the scene loader is active and CloseLoader reports
    /// completion. Update stops calling it after the first true, and this check runs independently
    /// of the state machine below.
    /// </summary>
    private bool UpdatePrepareSceane()
    {
        if (sceneLoader.IsLoaderActive()){
            if (sceneLoader.CloseLoader()){
                return true;
            }
        }
        return false;
    }


    // 各画面の初期遷移
    void Update()
    {
        if (!isPrepare){
            isPrepare = this.UpdatePrepareSceane();
        }

        // A finished request is handled here only when no purchase is running and no other window
        // holds the network. During a purchase, steps 29 and 37 call InitParams themselves after
        // the payment callback.
        if (!this.isPurchase && this.netManager.WWWState == WWWDef.WWWState.Finish && !this.isOtherWindowConnect)
        {
            // On failure the manager is reset, locks are lifted, and each request type rolls back
            // to the idle step of its screen so the user can try again. Tech level-up returns to
            // portal step 14, development unlock to 63, crafting and its list to 42, building
            // requests to 23 with no line selected, and destroy to 73.
            if (this.netManager.Result != WWWDef.Result.Success)
            {
                this.netManager.InitParams();
                // 通信完了
                this.isConnecting = false;
                SetIsLockClickableObj(false);
                HideLoadCircle();

                switch (this.requestType)
                {
                    // A base-info failure passes IV_POPUP_BTN_OK (10) to SwitchView, which loads
                    // the home scene instead of opening a panel.
                    case WWWDef.APIType.InvResearchBaseInfo:
                        // エラー　ホームへ
                        ivmode = IV_POPUP_BTN_OK;
                        SwitchView(ivmode);
                        break;
                    case WWWDef.APIType.InvResearchTechLevelUpdate:
                        ivstep = IV_POPUP_BTN_CLOSE;
                        ivstat = 0;
                        winInvestigationPortal.SetPortalLevelUpBtnEnabled(true);
                        SetCanvasLock(false);
                        SetPortalBtnLock(false);
                        break;
                    case WWWDef.APIType.InvArmsTreeUnlock:
                        ivstep = 63;
                        ivstat = 0;
                        SetCanvasLock(false);
                        break;
                    case WWWDef.APIType.InvArmsMake:
                    case WWWDef.APIType.InvArmsMakeLimited:
                        ivstep = 42;
                        ivstat = 0;
                        SetCanvasLock(false);
                        break;
                    case WWWDef.APIType.InvArmsList:
                    case WWWDef.APIType.InvArmsListLimited:
                        ivstep = 42;
                        ivstat = 0;
                        SetCanvasLock(false);
                        break;
                    case WWWDef.APIType.InvWeaponGirlGet:
                    case WWWDef.APIType.InvWeaponGirlMake:
                    case WWWDef.APIType.InvWeaponGirlMakeLimited:
                    case WWWDef.APIType.InvWeaponGirlRapidMake:
                    case WWWDef.APIType.InvWeaponGirlList:
                        ivstep = 23;
                        ivstat = 0;
                        this.wgMakeSelLine = -1;
                        SetCanvasLock(false);
                        break;
                    case WWWDef.APIType.InvArmsDestroy:
                        ivstep = 73;
                        ivstat = 0;
                        SetCanvasLock(false);
                        break;
                    // Covers every request type not listed above, such as InvWeaponGirlLineInfo,
                    // InvWeaponGirlLimitedList, InvArmsDevTree and InvArmsOwnList. Mode 1 with
                    // ivstep 10 makes the next frame request base info again from the portal top.
                    default:
                        // エラー　開発室トップへ
                        ivmode = 1;
                        ivstep = IV_POPUP_BTN_OK;
                        ivstat = 0;
                        SwitchView(ivmode);
                        break;
                }
                return;
            }
            else
            {
                // The raw reply stays in connectResultData until the next successful request
                // overwrites it. A step that deserializes it must therefore run before any other
                // request completes; for example, portal step 17 still reads the level-up reply
                // because no request is sent while the done popup is open.
                this.connectResultData = this.netManager.GetReponsJSON();

                // 通信完了
                this.isConnecting = false;
                SetIsLockClickableObj(false);

                // Only these request types hide the loading circle here. Each type left out leads
                // to a step that runs an UpdateResourceLoadingPhase_* method, and that method
                // hides the circle in its End case.
                if (this.requestType == WWWDef.APIType.InvResearchBaseInfo || 
                    this.requestType == WWWDef.APIType.InvResearchTechLevelUpdate || 
                    this.requestType == WWWDef.APIType.InvWeaponGirlLineInfo ||
                    this.requestType == WWWDef.APIType.InvWeaponGirlMake ||
                    this.requestType == WWWDef.APIType.InvWeaponGirlMakeLimited ||
                    this.requestType == WWWDef.APIType.InvWeaponGirlRapidMake ||
                    this.requestType == WWWDef.APIType.InvArmsMake ||
                    this.requestType == WWWDef.APIType.InvArmsMakeLimited ||
                    this.requestType == WWWDef.APIType.InvArmsTreeUnlock ||
                    this.requestType == WWWDef.APIType.InvArmsOwnList ||
                    this.requestType == WWWDef.APIType.InvArmsDestroy)
                {
                    HideLoadCircle();
                }
            }
        }

        // Nothing below runs while a request is in flight, including popup deletion, so a popup
        // created right after PostRequest stays on screen until the reply arrives.
        if (this.isConnecting)
        {
            // wwwManager通信処理完了していない場合通信処理待ち
            return;
        }
        // 遷移演出チュートリアル などの処理中の場合
        if (this.isTutorial)
        {
            // 以降処理しない
            this.tutorialPanel.UpdateMessage();
            // While the tutorial runs, taps only advance its text. A tap at index 8 hides the
            // panel, ends the tutorial and unlocks the canvas and portal buttons half a second
            // later. Any other tap calls ShowNext and then checks the resulting index to create or
            // destroy the overlay.
            if (this.tutorialPanel.ClickAction())
            {
                if (this.tutorialPanel.TextIndex == 8)
                {
                    this.tutorialPanel.Hide(true);
                    this.isTutorial = false;
                    Invoke("TutorialAfterBtnUnlock", 0.5f);
                    return;
                }
                this.tutorialPanel.ShowNext();

                if (this.tutorialPanel.TextIndex == 7)
                {
                    this.tutorialAddPanelObj = (GameObject)Instantiate(tutorialAddPanelPrefab);
                    this.tutorialAddPanelObj.transform.SetParent(GlobalBox.Instance.transform.Find("globalBoxCanvas"));
                    this.tutorialAddPanelObj.transform.localScale = Vector3.one;
                    this.tutorialAddPanelObj.transform.localPosition = Vector3.zero;
                }
                else if (this.tutorialPanel.TextIndex == 8)
                {
                    Destroy(this.tutorialAddPanelObj);
                }
            }
            // Returning here pauses the portal state machine, so the portal stays at step 14 until
            // the tutorial ends.
            return;
        }
        // 初回起動時遷移
        else if (this.ivmode == INVESTIGATION_VIEW_STAT_NONE)
        {
            // The popup checks below are a separate if statement, so this same frame goes on to
            // run portal step 10 and sends the base-info request.
            this.ivmode = 1;
            this.ivstep = 10;
            SwitchView(this.ivmode);
        }
        // ポップアップが出ている場合
        if (this.popupObj != null)
        {
            // While a popup exists, no Do* handler runs. Update either waits for the popup's
            // effect timer or, once ivstat is nonzero, deletes the popup. popupObj compares equal
            // to null only after Destroy has run 0.5 s later, and the handler then reads the
            // ivstat the button left behind.
            if (this.isWaitPopupEffect){
            
                if (this.popupEffectWaitTimer.IsEnd())
                {
                    // Only two popups use this wait. The level-up done popup (mode 1, step 17)
                    // gets the jingle and its done image after 1.5 s. The development done popup
                    // (mode 6, step 66) gets the voice and its done image after 2.5 s.
                    if (this.ivmode == 1 && this.ivstep == 17)
                    {
                        SoundManager.Instance.PlayJingle(GenAudioRes.JingleClip.DevelopLevelUp);
                        winInvestigationPortal.ChangePopupLevelUpDone(popupObj);
                    }
                    if (this.ivmode == 6 && this.ivstep == 66)
                    {
                        PlayVoice(1);
                        winArmsDevelopDisp.ChangePopupDevDone(popupObj);
                    }
                    this.isWaitPopupEffect = false;
                }
            }
            else
            {
                // The item-get effect from WaitDelayGetEffect is destroyed once layer 0 of its
                // Animator has played through, that is, when its normalized time reaches 1.
                if (this.goEffect != null)
                {
                    if (this.goEffect.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                    {
                        this.StopCoroutine(this.WaitDelayGetEffect());
                        Destroy(this.goEffect);
                    }
                }
                if (this.ivstat != INVESTIGATION_VIEW_STAT_NONE)
                {
                    DeletePopup();
                }
            }
        }
        else if (this.ivmode == 1)
        {
            // Only modes 1, 2, 4, 6, 7 and 8 have handlers, matching the values SwitchView opens
            // panels for.
            this.DoInvestigationPortal();
        }
        else if (this.ivmode == 2)
        {
            this.DoWeaponGirlMake();
        }
        else if (this.ivmode == 4)
        {
            this.DoArmsMake();
        }
        else if (this.ivmode == 6)
        {
            this.DoArmsDevelop();
        }
        else if (this.ivmode == 7)
        {
            DoArmsDiscard();
        }
        else if (this.ivmode == 8)
        {
            this.DoGetDeliverablesEff();
        }
    }


    /// <summary> 開発室トップ画面処理 </summary>
    private void DoInvestigationPortal()
    {
        // The portal runs steps 10, 11, then 12 only during the tutorial, then 13 and 14, and step
        // 14 waits for a button. A level-up goes 14, 15, 16, 17 and back to 14. Steps 10 to 14 are
        // written with the IV_POPUP_BTN_* constants of the same values.
        switch (this.ivstep)
        {
            case 10:  // 開発室基本情報の取得
                // The reply is handled at step 11 on a later frame, because Update returns while
                // isConnecting is true.
                PostRequest(WWWDef.APIType.InvResearchBaseInfo);
                this.ivstep = IV_POPUP_BTN_YES;
                this.ivstat = 0;
                break;
            case 11:  // 取得情報の格納・遷移条件の確認(科学力ランク，チュートリアル)
                // The base-info reply replaces investBaseInfoData as a whole, and the later
                // GetJSON* methods merge their replies into this object.
                GetJSONInvestBaseInfoData();
                this.techLevel = this.investBaseInfoData.tlv;
                this.playerLevel = this.investBaseInfoData.plv;
                this.winInvestigationPortal.CreatePortalBtnGroup();
                this.winInvestigationPortal.SetTechLvInfo(true);
                SetCanvasLock(true);
                // tuto equal to 1 takes the tutorial path. Clickable objects and portal buttons
                // stay locked until TutorialAfterBtnUnlock runs after the last tutorial tap.
                if (this.investBaseInfoData.tuto == 1)  // 開発室基礎知識のチュートリアル遷移
                {
                    this.ivstep = IV_POPUP_BTN_NO;
                    SetIsLockClickableObj(true);
                    SetPortalBtnLock(true);
                }
                else
                {  // チュートリアルを終了している場合
                    // Three start functions bypass the portal entrance and jump straight into
                    // building (mode 2, step 20) or special equipment crafting (mode 4, step 41).
                    // Any other start function plays the portal entrance after a 1.5 s delay.
                    switch (sceneLoader.ivStartFunction)
                    {
                        case IVDefine.InvestigationStartFunction.SPEquipMake:
                        case IVDefine.InvestigationStartFunction.WeaponGirlMake:
                        case IVDefine.InvestigationStartFunction.SpecialGirlMake:
                            // ホーム画面から直接遷移する場合
                            if (investBaseInfoData.tuto == 0)
                            {
                                // Base info is requested a second time. Because isConnecting now
                                // holds Update, building step 20 deserializes this second reply
                                // once it arrives. Crafting step 41 does not read it.
                                PostRequest(WWWDef.APIType.InvResearchBaseInfo);
                                if (sceneLoader.ivStartFunction == IVDefine.InvestigationStartFunction.WeaponGirlMake || sceneLoader.ivStartFunction == IVDefine.InvestigationStartFunction.SpecialGirlMake)
                                {
                                    ivmode = 2;  // 武器娘製造画面へ遷移
                                    ivstep = 20;  // 武器制造基礎情報 取得
                                }
                                else if (sceneLoader.ivStartFunction == IVDefine.InvestigationStartFunction.SPEquipMake)
                                {
                                    ivmode = 4;  // 装備製造画面へ遷移
                                    ivstep = 41;  // 装備製造
                                }
                                SetCanvasLock(false);
                                SwitchView(ivmode);
                            }
                            return;
                        default:
                            // 演出の開始を遅延させる
                            this.effectWaitTimer.Set(TIME_PORTAL_APPEAR);
                            this.ivstep = IV_POPUP_BTN_START;
                            break;
                    }
                }
                this.ivstat = 0;
                break;
            case 12:  // チュートリアルシーンの取得
                // The tutorial images load across several frames. This step repeats until the
                // loader returns true, and then the portal entrance timer starts.
                if (!UpdateResourceLoadingPhase_Tutorial())
                {
                    return;
                }
                this.ivstep = IV_POPUP_BTN_START;
                this.ivstat = 0;
                this.effectWaitTimer.Set(TIME_PORTAL_APPEAR);
                break;
            case 13:  // 開発室ポータル演出
                // When the timer ends, the portal circle animation and the limited balloon start.
                // Outside the tutorial the canvas unlocks here, which also lifts the lock left by
                // DoBackViewEff and step 11.
                if (this.effectWaitTimer.IsEnd())
                {
                    this.ivstep = IV_POPUP_BTN_CLOSE;
                    this.winInvestigationPortal.PortalPanelCircleMove();
                    this.winInvestigationPortal.ShowLimitedBaloon();

                    if (this.investBaseInfoData.tuto == 1)
                    {
                        SetTutorialPanel();
                        this.isTutorial = true;
                        SetIsLockClickableObj(false);
                        SetCanvasLock(true);
                    }
                    else SetCanvasLock(false);
                }
                break;
            case 14:  // アクション選択遷移
                // Portal buttons report 1 to 5 in ivstat: 1 building, 2 crafting, 3 development, 4
                // discard and 5 the level-up confirmation. Building starts at step 21, not 20,
                // because base info from step 11 is already stored.
                switch (this.ivstat)
                {
                    case 1:
                        this.ivmode = 2;
                        this.ivstep = 21;
                        this.ivstat = 0;
                        SwitchView(this.ivmode);
                        break;
                    case 2:
                        this.ivmode = 4;
                        this.ivstep = 41;
                        this.ivstat = 0;
                        SwitchView(this.ivmode);
                        break;
                    case 3:
                        this.ivmode = 6;
                        this.ivstep = 60;
                        this.ivstat = 0;
                        SwitchView(this.ivmode);
                        break;
                    case 4:
                        this.ivmode = 7;
                        this.ivstep = 70;
                        this.ivstat = 0;
                        // A cleared flag makes step 72 build the discard panel on the first visit.
                        // Later list reloads set the flag and keep the existing panel.
                        isSkipEffect = false;
                        SwitchView(this.ivmode);
                        break;
                    case 5:
                        this.ivstep = 15;
                        this.ivstat = 0;
                        CreatePopup(winInvestigationPortal.CreatePopupLevelUpConf());
                        SetPortalBtnLock(true);
                        break;  
                }
                break;
            case 15:  // 科学力アップコンファーム
                // Only YES sends the level-up request. Any other button re-enables the level-up
                // button, unlocks the canvas and portal buttons, and returns to step 14.
                if (this.ivstat == IV_POPUP_BTN_YES)
                {
                    this.ivstep = 16;
                    this.ivstat = 0;
                    PostRequest(WWWDef.APIType.InvResearchTechLevelUpdate);
                }
                else
                {
                    this.ivstep = IV_POPUP_BTN_CLOSE;
                    this.ivstat = 0;
                    winInvestigationPortal.SetPortalLevelUpBtnEnabled(true);
                    SetCanvasLock(false);
                    SetPortalBtnLock(false);
                }
                break;
            case 16:  // レベルアップ演出
                // Step 16 runs once the level-up reply has arrived. The done popup waits 1.5 s for
                // its effect. techLevel is raised locally, capped at 5, before step 17 reads the
                // server's value.
                this.ivstep = 17;
                this.ivstat = 0;
                CreatePopup(winInvestigationPortal.CreatePopupLevelUpDone());
                this.isWaitPopupEffect = true;
                popupEffectWaitTimer.Set(TIME_EFF_POPUP_PORTAL_LV_UP_DONE);
                UpTechLevel();
                break;
            case 17:  // 科学力ランク表示更新
                // Step 17 runs only after the done popup has been deleted. It merges the level-up
                // reply into base info and refreshes the rank display from it.
                this.ivstep = IV_POPUP_BTN_CLOSE;
                this.ivstat = 0;
                GetJSONInvestTechLvUpData();
                winInvestigationPortal.SetTechLvInfo(false);
                SetCanvasLock(false);
                SetPortalBtnLock(false);
                break;
            default:
                break;
        }
    }

    /// <summary> 開発室ポータルのボタンの有効化と無効化 </summary>
    private void SetPortalBtnLock(bool isLock)
    {
        // Toggles the PolygonCollider2D of the four portal buttons so that taps miss them while
        // locked. The level-up button is handled separately through SetPortalLevelUpBtnEnabled.
        var obj = GameObject.Find("Canvas").transform.Find("portalBtnGroup(Clone)").gameObject;
        if (obj != null)
        {
            obj.transform.FindChild("portalWGMakePanel/portalWGMakeBtn")
                .GetComponent<PolygonCollider2D>().enabled = !isLock;
            obj.transform.FindChild("portalARMakePanel/portalARMakeBtn")
                .GetComponent<PolygonCollider2D>().enabled = !isLock;
            obj.transform.FindChild("portalARDevelopPanel/portalARDevelopBtn")
                .GetComponent<PolygonCollider2D>().enabled = !isLock;
            obj.transform.FindChild("portalARDiscardPanel/portalARDiscardBtn")
                .GetComponent<PolygonCollider2D>().enabled = !isLock;
        }
    }

    /// <summary> 武器娘建造パネル画面処理 </summary>
    private void DoWeaponGirlMake()
    {
        // Building runs steps 20 (direct entry), 21 to request line info, 22 to store it, 230 to
        // set up the panel, then 23, which waits for an ivstat code. Each branch returns to 23 and
        // clears wgMakeSelLine when it ends.
        switch (this.ivstep)
        {
            case 20:  // ホーム画面から直接飛際の処理
                ivstep = 21;
                ivstat = 0;
                // The base info deserialized here is the second reply requested at portal step 11
                // for a direct entry from home.
                GetJSONInvestBaseInfoData();
                this.techLevel = this.investBaseInfoData.tlv;
                this.playerLevel = this.investBaseInfoData.plv;
                mainFunction.HideMenuList();
                break;
            case 21:
                PostRequest(WWWDef.APIType.InvWeaponGirlLineInfo);
                this.ivstep = 22;
                this.ivstat = 0;
                break;
            case 22:  // 製造ライン情報，すべての初期情報の取得
                // Stores line info with its lines sorted by idx, and copies the materials and
                // items into base info.
                GetJSONWGMakeLineInfoData();
                this.ivstep = 230;
                this.ivstat = 0;
                break;
            case 230:  // 限定建造情報
                // When a limited event is open (is_open nonzero), the special character images
                // load over several frames before the panel is built. Otherwise the step continues
                // on the same frame.
                if ((this.investBaseInfoData.limited.is_open != 0) && (!UpdateResourceLoadingPhase_WGMakeSPChara()))
                {
                    return;
                }
                ivstep = 23;
                ivstat = 0;
                this.wgMakeSelLine = -1;
                this.winWeaponGirlMakeDisp.CreateMaterialPanel();

                // 初期生成時に，素材変更の状態を保持
                if (this.isSaveInputMat)
                {
                    // Restores the slider amounts saved in step 34 before the acquisition effect.
                    // The flag is cleared and the saved values replaced, so the amounts are
                    // restored only once.
                    this.winWeaponGirlMakeDisp.RepeatInvestSlider(this.saveInputMat);
                    this.isSaveInputMat = false;
                    this.saveInputMat = new Mat();
                }

                bool isLimitedOpen = false;
                if ((this.sceneLoader.ivStartFunction == IVDefine.InvestigationStartFunction.SpecialGirlMake) || this.investBaseInfoData.limited.is_open != 0)
                {
                    isLimitedOpen = true;
                }

                // ビューモードの変更
                if (winWeaponGirlMakeDisp.wgMakeMode != 0)
                {  // 特殊起動時
                    // A nonzero wgMakeMode is applied as it stands. DoBackView resets it to 0 when
                    // leaving mode 2, so entering again from the portal goes through the branches
                    // below.
                    winWeaponGirlMakeDisp.ChangeMakeMode();
                    winWeaponGirlMakeDisp.ChangeModeBtnLock();
                }
                else if (isLimitedOpen) { // 限定武器娘建造期間
                    // Maps the stored limited mode to its display mode and button lock. For
                    // example, 21 becomes display mode 72 with lock 21, and any value other than
                    // 20 to 22 falls back to 71 with lock 20.
                    switch(winWeaponGirlMakeDisp.wgMakeMode)
                    {
                        case 20 :
                            winWeaponGirlMakeDisp.ChangeMakeMode(71);  // 限定01
                            winWeaponGirlMakeDisp.ChangeModeBtnLock(20);
                            break;
                        case 21 :
                            winWeaponGirlMakeDisp.ChangeMakeMode(72);  // 限定02
                            winWeaponGirlMakeDisp.ChangeModeBtnLock(21);
                            break;
                        case 22:
                            winWeaponGirlMakeDisp.ChangeMakeMode(73);  // 限定03
                            winWeaponGirlMakeDisp.ChangeModeBtnLock(22);
                            break;
                        default :
                            winWeaponGirlMakeDisp.ChangeMakeMode(71);  // 限定01
                            winWeaponGirlMakeDisp.ChangeModeBtnLock(20);
                            break;
                    }
                    // ivStartFunction is cleared so that later entries do not repeat the special
                    // start.
                    sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
                }
                else
                {
                    winWeaponGirlMakeDisp.ChangeMakeMode(6);  //   通常の武器娘建造
                    winWeaponGirlMakeDisp.ChangeModeBtnLock(6);
                    sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
                }

                //演出の上書き対象
                if (winWeaponGirlMakeDisp.PrepareLine())
                {
                    // PlaySE(1) plays only when PrepareLine returns true.
                    PlaySE(1);
                }
                break;

            case 23:  // ライン状態チェック
                // ivstat codes in the idle step: 1 start a build, 2 collect a finished character,
                // 3 confirm rapid build, 4 add a line, 5 show the built list, 6 and 71 to 73 mode
                // switches that only unlock the canvas, 8 buy materials, and 9 show a character's
                // details.
                switch (this.ivstat)
                {
                    case 1:
                        // Modes 20 to 22 send the limited build, which carries the gacha id at
                        // GachaIdx. Mode 1 and every other mode send the normal build.
                        switch (winWeaponGirlMakeDisp.wgMakeMode)
                        {
                            case 1:
                                PostRequest(WWWDef.APIType.InvWeaponGirlMake);
                                break;
                            case 20:
                            case 21:
                            case 22:
                                PostRequest(WWWDef.APIType.InvWeaponGirlMakeLimited);
                                break;
                            default:
                                // 限定情報取得以下な状態
                                PostRequest(WWWDef.APIType.InvWeaponGirlMake);
                                break;
                        }
                        this.ivstep = 24;
                        this.ivstat = 0;
                        break;
                    case 3:  // パネルイベント
                        this.ivstep = 25;
                        this.ivstat = 0;
                        CreatePopup(winWeaponGirlMakeDisp.CreatePopupMakeFastConf());
                        break;
                    case 2:  // 作成で時間をスキップする処理。
                        // Collecting sends InvWeaponGirlGet for wgMakeSelLine + 1. Step 34 then
                        // saves the inputs and switches to the acquisition effect.
                        PostRequest(WWWDef.APIType.InvWeaponGirlGet);
                        this.ivstep = 34;
                        this.ivstat = 0;
                        SetCanvasLock(true);
                        break;
                    case 4:  // 建造ラインを追加する処理
                        this.ivstep = 27;
                        this.ivstat = 0;
                        CreatePopup(winWeaponGirlMakeDisp.CreatePopupAddLineConf());
                        break;
                    case 5:  // 所持一覧の情報を取得する処理
                        // Mode 1 requests the normal list. Any other mode requests the limited
                        // list for the gacha at GachaIdx.
                        if (winWeaponGirlMakeDisp.wgMakeMode == 1)
                        {
                            PostRequest(WWWDef.APIType.InvWeaponGirlList);
                        }
                        else
                        {
                            // 限定パターン
                            PostRequest(WWWDef.APIType.InvWeaponGirlLimitedList);
                        }
                        this.ivstep = 31;
                        this.ivstat = 0;
                        SetCanvasLock(true);
                        break;
                    case 6:
                        SetCanvasLock(false);
                        this.ivstat = 0;
                        break;
                    case 71:
                        SetCanvasLock(false);
                        this.ivstat = 0;
                        break;
                    case 72:
                        SetCanvasLock(false);
                        this.ivstat = 0;
                        break;
                    case 73:
                        SetCanvasLock(false);
                        this.ivstat = 0;
                        break;
                    case 8:  // 素材追加処理
                        this.ivstep = 35;
                        this.ivstat = 0;
                        CreatePopup(winWeaponGirlMakeDisp.CreatePopupAddMaterialConf());
                        break;
                    case 9:  // 武器キャラ詳細処理
                        // ポップアップを生成して詳細を表示させる。
                        this.ivstep = 39;
                        this.ivstat = 0;
                        CreatePopup(winWeaponGirlMakeDisp.CreatePopupCharaDetail());
                        break;
                }
                break;
            case 24:  // 建造生成処理
                // Runs after the build reply. It merges materials and items into base info and
                // marks the selected line with status 2 in mode 1 or 5 otherwise. For limited
                // builds it adds points using the gacha's add_pt and the reply's pt.
                this.ivstep = 23;
                this.ivstat = 0;
                GetJSONWGMakeOutputData();
                this.winWeaponGirlMakeDisp.ConsumeMakeItem();  // 消費アイテム取得
                this.winWeaponGirlMakeDisp.ConsumeMaterial();  // 消費素材取得
                if (this.winWeaponGirlMakeDisp.wgMakeMode == 1)
                {
                    this.winWeaponGirlMakeDisp.SetLineStatus(this.wgMakeSelLine, 2);
                }
                else
                {  // limited建造
                    this.winWeaponGirlMakeDisp.SetLineStatus(this.wgMakeSelLine, 5);
                    // 獲得ポイント加算
                    this.winWeaponGirlMakeDisp.PointGet(this.wgMakeLineInfoData.limited.gacha[this.winWeaponGirlMakeDisp.GachaIdx].add_pt,
                        this.wgMakeOutputData.pt
                    );
                }
                //製造中ラインのエフェクトを切る
                this.winWeaponGirlMakeDisp.ChangeLine(this.wgMakeSelLine);
                // The selection is cleared only after SetLineStatus and ChangeLine have used it.
                // Payloads send wgMakeSelLine + 1, so line index 0 reaches the server as 1.
                this.wgMakeSelLine = -1;
                PlaySE(0);
                break;
            case 25:  // 時短アイテム使用
                // YES sends the rapid-build request only if the selected line still has time left.
                // The early return skips the reset below, so the selection and the canvas lock
                // last until step 26 uses them. YES with no time left, or any other button,
                // returns to step 23.
                if (this.ivstat == IV_POPUP_BTN_YES)
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                    if (this.winWeaponGirlMakeDisp.GetTimeLeft(this.wgMakeSelLine) > 0.0F)
                    {
                        PostRequest(WWWDef.APIType.InvWeaponGirlRapidMake);
                        this.ivstep = 26;
                        return;
                    }
                }
                else
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                }

                this.wgMakeSelLine = -1;
                SetCanvasLock(false);
                break;
            case 26:  // 時短アイテム使用後
                // Runs after the rapid-build reply. The item counts are shared with line info, and
                // the selected line is marked with status 4.
                this.ivstep = 23;
                this.ivstat = 0;
                GetJSONWGMakeUseRapidItemData();
                this.PlaySE(2);
                this.winWeaponGirlMakeDisp.SetLineStatus(this.wgMakeSelLine, 4);
                // 選択中ラインのエフェクトを切る
                this.winWeaponGirlMakeDisp.ChangeLine(this.wgMakeSelLine);
                this.wgMakeSelLine = -1;
                SetCanvasLock(false);
                break;
            case 34:  // 建造完了処理(演出終了の通信直後)
                     // 演出の最初に指定される素材量を保存し，戻ってきた建造パネルで指定
                this.isSaveInputMat = true;
                this.saveInputMat = new Mat();
                WGMakeInput _tmp = this.winWeaponGirlMakeDisp.GetComponent<WeaponGirlMake>().GetInputMaterial();
                this.saveInputMat.fuel = _tmp.fuel;
                this.saveInputMat.amm = _tmp.amm;
                this.saveInputMat.steel = _tmp.steel;

                this.ivmode = 8;
                this.ivstep = 80;
                this.ivstat = 0;
                SwitchView(this.ivmode);
                // Counts the collected character locally in base info. No request refreshes this
                // count here.
                investBaseInfoData.c_num++;
                this.winWeaponGirlMakeDisp.SetLineStatus(this.wgMakeSelLine, 1);
                // 再取得する時のスケルトンエフェクトを切る
                this.winWeaponGirlMakeDisp.ChangeLine(this.wgMakeSelLine);

                this.winWeaponGirlMakeDisp.DeleteExplainEffObj();
                // 選択中ラインのエフェクトを切る
                this.wgMakeSelLine = -1;

                // Voice 0 plays as the view switches to the acquisition effect, whose own voice at
                // step 83 stops it first.
                PlayVoice(0);
                break;
            case 27:  // ライン追加プラグ
                // YES opens the purchase confirmation, instantiated from its prefab by
                // CreatePopup2. Any other button returns to step 23 and clears the selection.
                if (this.ivstat == IV_POPUP_BTN_YES)
                {
                    this.ivstep = 28;
                    this.ivstat = 0;
                    CreatePopup2(Resources.Load<GameObject>("Prefabs/InvestigationView/WeaponGirlMakeDisp/Popup/PopupWGMakeLineBuyConf"));
                }
                else
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                    this.wgMakeSelLine = -1;
                    SetCanvasLock(false);
                }
                break;
            case 28:  // プラグ購入プラグ
                // YES starts the line purchase. ivstep moves to 29 before the payment call, so if
                // building the item or calling payment throws, the catch leaves ivstat at NO. Step
                // 29 then treats it as a failed purchase on the next frame.
                if (this.ivstat == IV_POPUP_BTN_YES)
                {
                    this.ivstep = 29;
                    this.ivstat = 0;
                    buyItemId = 0;
                    try
                    {
                        StoreItem item = new StoreItem();
                        item.gno = this.wgMakeLineInfoData.purchase.gno;
                        item.sku = this.wgMakeLineInfoData.purchase.sku;
                        item.price = this.wgMakeLineInfoData.purchase.price;
                        item.name = this.wgMakeLineInfoData.purchase.name;
                        item.num = this.wgMakeLineInfoData.purchase.num;
                        item.type = StoreProductType.Consumable;

                        // While isPurchase is true, Update leaves network results alone. Steps 29
                        // and 37 clear the flag and reset the manager once OnPaymentResult has
                        // written ivstat.
                        this.isPurchase = true;
                        // Chooses between the two payment requests. Both report back to
                        // OnPaymentResult.
                        if (WWWDef.IsVMPaymentOnBuyItem) {
                            Purchase.Instance.RequestVMtoItemPayment(item, OnPaymentResult);
                        } else {
                            Purchase.Instance.RequestPayment( item , OnPaymentResult );
                        }
                    }
                    catch (Exception ex)
                    {
                        this.isPurchase = false;
                        this.ivstat = IV_POPUP_BTN_NO;
                        DebugEx.Log(ex.ToString());
                        return;
                    }
                }
                else
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                    this.wgMakeSelLine = -1;
                    SetCanvasLock(false);
                }
                break;
            case 29: // 購入処理後
                // Waits until the payment callback writes ivstat. On success, line info is
                // requested again and the done popup shows; step 30 runs after both the reply and
                // the popup's deletion.
                if (this.ivstat != INVESTIGATION_VIEW_STAT_NONE)
                {
                    this.isPurchase = false;
                    this.netManager.InitParams();
                    this.buyItemId = -1;
                    if (this.ivstat == IV_POPUP_BTN_YES)
                    {
                        PostRequest(WWWDef.APIType.InvWeaponGirlLineInfo);
                        this.ivstep = 30;
                        this.ivstat = 0;
                        CreatePopup(this.winWeaponGirlMakeDisp.CreatePopupAddLineDone());
                    }
                    else
                    {
                        this.ivstep = 23;
                        this.ivstat = 0;
                        this.wgMakeSelLine = -1;
                        SetCanvasLock(false);
                    }
                }
                break;
            case 30:  // ライン情報取得/購入演出終了
                // Stores the refreshed line info, which now includes the purchased line, and marks
                // the selected line with status 1.
                this.ivstep = 23;
                this.ivstat = 0;
                GetJSONWGMakeLineInfoData();
                this.winWeaponGirlMakeDisp.SetLineStatus(this.wgMakeSelLine, 1);
                this.winWeaponGirlMakeDisp.ChangeLine(this.wgMakeSelLine);
                this.wgMakeSelLine = -1;
                SetCanvasLock(false);
                break;
            case 31:
                // Steps 31 to 33 handle the built list: 31 stores it, 32 loads its images over
                // several frames and opens the list popup, and 33 releases the images once that
                // popup is closed.
                this.ivstep = 32;
                this.ivstat = 0;
                GetJSONWGMakeListData();
                break;
            case 32:  // 所持してリストの情報取得と演出独立
                if (!UpdateResourceLoadingPhase_WGMakeList())
                {
                    return;
                }
                this.ivstep = 33;
                CreatePopup(this.winWeaponGirlMakeDisp.CreatePopupMakeList());
                break;
            case 33:   // リストを閉じる
                this.ivstep = 23;
                this.ivstat = 0;
                WGMakeListResManager.Instance.ReleaseImage();
                SetCanvasLock(false);
                break;
            case 35:  // 素材追加プラグ
                // YES opens the material purchase confirmation. Any other button returns to step
                // 23.
                if (this.ivstat == IV_POPUP_BTN_YES)
                {
                    this.ivstep = 36;
                    this.ivstat = 0;
                    CreatePopup2(Resources.Load<GameObject>("Prefabs/InvestigationView/WeaponGirlMakeDisp/Popup/popupWGMakeItemBuyConf"));
                    // Replaces the prefab's position with a fixed offset after CreatePopup2 has
                    // placed the popup.
                    this.popupObj.transform.localPosition = new Vector3(0.0F, 10.213F, 0.0F);
                }
                else
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                    this.wgMakeSelLine = -1;
                    SetCanvasLock(false);
                }
                break;
            case 36:  // 材プラグ
                // YES starts a material purchase for the record chosen by buyItemId. If the
                // selected purchase_makesp array has fewer entries than the index, the index
                // throws, and the catch treats this as a failed purchase at step 37.
                if (this.ivstat == IV_POPUP_BTN_YES)
                {
                    this.ivstep = 37;
                    this.ivstat = 0;
                    StoreItem item = new StoreItem();
                    try
                    {
                        switch (buyItemId)
                        {
                            case 1:
                                item.gno = this.wgMakeLineInfoData.purchase_make[0].gno;
                                item.sku = this.wgMakeLineInfoData.purchase_make[0].sku;
                                item.price = this.wgMakeLineInfoData.purchase_make[0].price;
                                item.name = this.wgMakeLineInfoData.purchase_make[0].name;
                                item.num = this.wgMakeLineInfoData.purchase_make[0].num;
                                break;
                            case 2:
                                item.gno = this.wgMakeLineInfoData.purchase_makesp[0].gno;
                                item.sku = this.wgMakeLineInfoData.purchase_makesp[0].sku;
                                item.price = this.wgMakeLineInfoData.purchase_makesp[0].price;
                                item.name = this.wgMakeLineInfoData.purchase_makesp[0].name;
                                item.num = this.wgMakeLineInfoData.purchase_makesp[0].num;
                                break;
                            case 3:
                                item.gno = this.wgMakeLineInfoData.purchase_makesp[1].gno;
                                item.sku = this.wgMakeLineInfoData.purchase_makesp[1].sku;
                                item.price = this.wgMakeLineInfoData.purchase_makesp[1].price;
                                item.name = this.wgMakeLineInfoData.purchase_makesp[1].name;
                                item.num = this.wgMakeLineInfoData.purchase_makesp[1].num;
                                break;
                            case 4:
                                item.gno = this.wgMakeLineInfoData.purchase_makesp[2].gno;
                                item.sku = this.wgMakeLineInfoData.purchase_makesp[2].sku;
                                item.price = this.wgMakeLineInfoData.purchase_makesp[2].price;
                                item.name = this.wgMakeLineInfoData.purchase_makesp[2].name;
                                item.num = this.wgMakeLineInfoData.purchase_makesp[2].num;
                                break;
                            case 5:
                                item.gno = this.wgMakeLineInfoData.purchase_makesp[3].gno;
                                item.sku = this.wgMakeLineInfoData.purchase_makesp[3].sku;
                                item.price = this.wgMakeLineInfoData.purchase_makesp[3].price;
                                item.name = this.wgMakeLineInfoData.purchase_makesp[3].name;
                                item.num = this.wgMakeLineInfoData.purchase_makesp[3].num;
                                break;
                            default:
                                item.gno = this.wgMakeLineInfoData.purchase.gno;
                                item.sku = this.wgMakeLineInfoData.purchase.sku;
                                item.price = this.wgMakeLineInfoData.purchase.price;
                                item.name = this.wgMakeLineInfoData.purchase.name;
                                item.num = this.wgMakeLineInfoData.purchase.num;
                                break;
                        }
                        
                        item.type = StoreProductType.Consumable;

                        this.isPurchase = true;
                        if (WWWDef.IsVMPaymentOnBuyItem) {
                            Purchase.Instance.RequestVMtoItemPayment(item, OnPaymentResult);
                        } else {
                            Purchase.Instance.RequestPayment(item, OnPaymentResult);
                        }

                    }
                    catch (Exception ex)
                    {
                        this.isPurchase = false;
                        this.ivstat = IV_POPUP_BTN_NO;
                        DebugEx.Log(ex.ToString());
                        this.ivstep = 37;
                        return;
                    }
                }
                else
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                    this.wgMakeSelLine = -1;
                    SetCanvasLock(false);
                }
                break;
            case 37:  // 素材追加へプラグを購入したあと
                // Runs once the payment callback sets ivstat. On success, line info is requested
                // again, the done popup shows and the item-get effect is spawned. buyItemId is
                // reset on both outcomes.
                if (this.ivstat != 0)
                {
                    this.isPurchase = false;
                    this.netManager.InitParams();
                    if (this.ivstat == IV_POPUP_BTN_YES)
                    {
                        PostRequest(WWWDef.APIType.InvWeaponGirlLineInfo);
                        this.ivstep = 38;
                        this.ivstat = 0;
                        CreatePopup(this.winWeaponGirlMakeDisp.CreatePopupAddMaterialDone());
                        StartCoroutine(WaitDelayGetEffect());
                    }
                    else
                    {
                        this.ivstep = 23;
                        this.ivstat = 0;
                        this.wgMakeSelLine = -1;
                        SetCanvasLock(false);
                    }
                    buyItemId = -1;
                }
                break;
            case 38:// 販売情報取得/素材追加完了演出終了
                // Removes the item-get effect, stores the refreshed line info and updates the
                // display. Purchased items can change which start buttons are usable.
                this.StopCoroutine(this.WaitDelayGetEffect());
                Destroy(this.goEffect);
                this.ivstep = 23;
                this.ivstat = 0;
                GetJSONWGMakeLineInfoData();
                this.winWeaponGirlMakeDisp.RenewDisp();
                //アイテムのあるなしが変わるので、ガチャの選択、ガチャスタートのActiveも更新する。
                winWeaponGirlMakeDisp.CheckStartBtnStateAll();
                SetCanvasLock(false);
                break;
            case 39: // 建造武器キャラ詳細プラグ（リスト）
                // Every button that closes the detail popup leads back to step 23 with the canvas
                // unlocked.
                if (this.ivstat == IV_POPUP_BTN_OK)
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                    SetCanvasLock(false);
                }
                else
                {
                    this.ivstep = 23;
                    this.ivstat = 0;
                    SetCanvasLock(false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Writing IV_POPUP_BTN_OK makes Update delete the open detail popup, after which step 39
    /// returns to the idle step.
    /// </summary>
    public void CloseCharaDetailPopup() {
        this.ivstat = IV_POPUP_BTN_OK;
    }

    /// <summary> 装備製造処理 </summary>
    private void DoArmsMake()
    {
        // Crafting runs step 41 for setup, then 42 waits for a code: 1 crafts through steps 43 to
        // 48, and 2 shows the list through steps 49 to 51. Every path ends back at 42 with the
        // canvas unlocked.
        switch (this.ivstep)
        {
            case 41:
                ivstep = 42;
                ivstat = 0;
                this.winArmsMakeDisp.CreateMaterialPanel();
                // A special equipment start opens in mode 4 and refreshes the start button. Any
                // other entry opens in mode 3.
                if (sceneLoader.ivStartFunction == IVDefine.InvestigationStartFunction.SPEquipMake)
                {
                    winArmsMakeDisp.ChangeMakeMode(4);
                    winArmsMakeDisp.ChangeModeBtnLock();
                    winArmsMakeDisp.RenewMakeStartBtn();
                }
                else
                {
                    winArmsMakeDisp.ChangeMakeMode(3);
                    winArmsMakeDisp.ChangeModeBtnLock();
                }
                sceneLoader.ivStartFunction = IVDefine.InvestigationStartFunction.none;
                break;
            case 42: // クラフト素材情報
                switch (this.ivstat)
                {
                    case 1:
                        // arMakeMode 2 sends the limited request. Mode 1 and every other mode send
                        // the normal one.
                        switch (winArmsMakeDisp.arMakeMode) {
                            case 1:
                                PostRequest(WWWDef.APIType.InvArmsMake);
                                break;
                            case 2:
                                PostRequest(WWWDef.APIType.InvArmsMakeLimited);
                                break;
                            default:
                                PostRequest(WWWDef.APIType.InvArmsMake);
                                break;
                        }
                        this.ivstep = 43;
                        this.ivstat = 0;
                        SetCanvasLock(true);
                        break;
                    case 2:
                        switch (winArmsMakeDisp.arMakeMode)
                        {
                            case 1:
                                PostRequest(WWWDef.APIType.InvArmsList);
                                break;
                            case 2:
                                PostRequest(WWWDef.APIType.InvArmsListLimited);
                                break;
                            default:
                                PostRequest(WWWDef.APIType.InvArmsList);
                                break;
                        }
                        
                        this.ivstep = 49;
                        this.ivstat = 0;
                        SetCanvasLock(true);
                        break;
                }
                break;
            case 43:
                // Runs after the crafting reply. The reply's aid goes to the analytics event. A
                // positive aid counts as a success and loads the result images in step 44 before
                // the 4 s run timer. Otherwise the timer starts at once and the load is skipped.
                winArmsMakeDisp.PlayRunAnime();
                GetJSONARMakeOutputData();
                int _aid = this.arMakeOutputData.aid;
                UAEventSender.SendArmsMakeEvent(_aid.ToString());
                winArmsMakeDisp.ConsumeMaterial();
                if (this.arMakeOutputData.aid > 0)
                {
                    this.winArmsMakeDisp.isMakeSuccess = true;
                    this.ivstep = 44;
                }
                else
                {
                    this.winArmsMakeDisp.isMakeSuccess = false;
                    this.effectWaitTimer.Set(TIME_AR_MAKE_RUN_BEFORE);
                    this.ivstep = 45;
                }
                this.ivstat = 0;
                break;
            case 44: // 素材情報取得後処理
                if (!UpdateResourceLoadingPhase_ARMake())
                {
                    return;
                }
                this.effectWaitTimer.Set(TIME_AR_MAKE_RUN_BEFORE);
                this.ivstep = 45;
                break;
            case 45:
                if (this.effectWaitTimer.IsEnd())
                {
                    this.ivstep = 46;
                    this.ivstat = 0;
                    winArmsMakeDisp.PlayRunAfterAnime();
                    this.effectWaitTimer.Set(TIME_AR_MAKE_RUN_AFTER);
                }
                break;
            case 46:
                if (this.effectWaitTimer.IsEnd())
                {  // モーグが走ってから，製造演出決定
                    this.ivstep = 47;
                    this.ivstat = 0;
                    this.CreatePopup(this.winArmsMakeDisp.CreatePopupMakeDone());
                    if (this.winArmsMakeDisp.isMakeSuccess)
                    {
                        if (this.investBaseInfoData != null)
                        {
                            //アイテムが消費されることで、モーグの製造アイテムの残りをデクリメント
                            if (this.winArmsMakeDisp.arMakeMode == 1)
                            {
                                // Mode 1 spends a normal crafting item. Any other mode spends a
                                // limited one.
                                this.investBaseInfoData.item.makeitem = this.investBaseInfoData.item.makeitem - 1;
                            }
                            else
                            {
                                this.investBaseInfoData.item.makelim = this.investBaseInfoData.item.makelim - 1;
                            }
                            // a_num is raised only for reply kinds 1 to 4.
                            if (this.arMakeOutputData.kind == 1 || this.arMakeOutputData.kind == 2 ||
                                this.arMakeOutputData.kind == 3 || this.arMakeOutputData.kind == 4)
                            {
                                this.investBaseInfoData.a_num++;
                            }
                        }
                        PlayVoice(2);
                        SoundManager.Instance.PlayJingle(GenAudioRes.JingleClip.ArmMakeSuccess);
                    }
                    else
                    {
                        SoundManager.Instance.PlayJingle(GenAudioRes.JingleClip.ArmMakeFailed);
                    }
                    // ConsumeMakeItem runs for both success and failure.
                    this.winArmsMakeDisp.ConsumeMakeItem();
                }
                break;
            case 47:
                // Runs only after the result popup has been deleted. The 1.8 s back animation
                // plays, and step 48 then returns to 42 and unlocks the canvas.
                ivstep = 48;
                ivstat = 0;
                winArmsMakeDisp.RenewMakeStartBtn();
                winArmsMakeDisp.BackPlanAnime();
                this.effectWaitTimer.Set(TIME_AR_MAKE_BACK_PLAN);
                break;
            case 48:
                if (this.effectWaitTimer.IsEnd())
                {
                    ivstep = 42;
                    winArmsMakeDisp.ResetStampAreaAnime();
                    SetCanvasLock(false);
                }
                break;
            case 49: 
                this.ivstep = 50;
                this.ivstat = 0;
                GetJSONARMakeListData();
                break;
            case 50:
                if (!UpdateResourceLoadingPhase_ARMakeList())
                {  // リスト生成開始～獲得候補いくつにするか確認
                    return;
                }
                this.ivstep = 51;
                CreatePopup(this.winArmsMakeDisp.CreatePopupMakeList());
                break;
            case 51:
                ivstep = 42;
                ivstat = 0;
                ARMakeListResManager.Instance.ReleaseImage();
                SetCanvasLock(false);
                break;
        }
    }

    /// <summary> 装備開発処理 </summary>
    private void DoArmsDevelop()
    {
        // Development runs steps 60 (request tree), 61 (store), 62 (load images) and 63, which
        // waits. Code 1 opens the info popup at 64, START unlocks at 65, 66 shows the done effect,
        // and 67 requests the tree again and returns to 61. The slide-in flag is true only on the
        // first entry.
        switch (ivstep)
        {
            case 60:  // 装備開発ツリー表示情報の取得
                PostRequest(WWWDef.APIType.InvArmsDevTree);
                this.ivstep = 61;
                this.ivstat = 0;
                this.isPlayARDevPanelSlideIn = true;
                break;
            case 61:  // 装備開発ツリー表示情報の格納
                this.ivstep = 62;
                GetJSONARDevTreeData();
                break;
            case 62:  // 装備開発ツリー表示情報に基づいたリソースの取得
                if (!UpdateResourceLoadingPhase_ARDev())
                {
                    return;
                }
                this.ivstep = 63;
                winArmsDevelopDisp.PrepareListPanel(this.isPlayARDevPanelSlideIn);
                // On a refresh through step 67 the panel does not slide in, so the canvas is
                // unlocked here.
                if (!this.isPlayARDevPanelSlideIn)
                {
                    // リタンポートなどでこのステップに入った場合はフラグを戻す。
                    SetCanvasLock(false);
                }
                break;
            case 63:
                switch (this.ivstat)
                {
                    case 0:
                        break;
                    case 1:  // アーム情報表示の確認
                        this.ivstep = 64;
                        this.ivstat = 0;
                        CreatePopup(winArmsDevelopDisp.CreatePopupDevArmsInfo());
                        break;
                }
                break;
            case 64: 
                // IV_POPUP_BTN_START (13) is the develop button in the info popup. Any other code
                // closes the popup and returns to step 63.
                if (this.ivstat == IV_POPUP_BTN_START)
                {  // 装備開発の確認画面で開発ボタンを押したとき
                    this.PostRequest(WWWDef.APIType.InvArmsTreeUnlock);
                    this.ivstep = 65;
                    this.ivstat = 0;
                }
                else
                {
                    this.ivstep = 63;
                    this.ivstat = 0;
                    SetCanvasLock(false);
                }
                break; 
            case 65:  // 開発後のアームの情報を取得
                this.ivstep = 66;
                // Stores the unlock reply, which includes the remaining materials. The done popup
                // waits 2.5 s before Update switches it to its finished look.
                GetJSONARDevUnlockArmData();
                CreatePopup(winArmsDevelopDisp.CreatePopupDevDone());
                this.isWaitPopupEffect = true;
                popupEffectWaitTimer.Set(TIME_EFF_POPUP_ARMS_DEV_DONE);
                SoundManager.Instance.PlayJingle(GenAudioRes.JingleClip.ArmDevelopFinish);
                break;
            case 66:  // 開発の演出終了
                // Runs after the done popup is deleted. The view moves on only if it was closed
                // with IV_POPUP_BTN_OK.
                if (this.ivstat == IV_POPUP_BTN_OK)
                {
                    this.ivstep = 67;
                    this.ivstat = 0;
                }
                break;
            case 67:  // 開発完了パネルを閉じてツリーの方を更新して装備開発
                // Requests the tree again, which leads back to step 61 without the slide-in, so
                // the tree shows the new unlock.
                PostRequest(WWWDef.APIType.InvArmsDevTree);
                this.ivstep = 61;
                this.isPlayARDevPanelSlideIn = false;
                break;
        }
    }

    /// <summary> 装備破棄 </summary>
    private void DoArmsDiscard()
    {
        // Discard runs steps 70 (request the owned list), 72 (store and show it) and 73, which
        // waits. Code 1 confirms at 74, YES destroys at 75, and 76 stores the result and goes back
        // to 70 to reload the list.
        switch (ivstep)
        {
            case 70:  // 所持装備開発一覧情報の取得
                PostRequest(WWWDef.APIType.InvArmsOwnList);
                this.ivstep = 72;
                this.ivstat = 0;
                break;
            case 72:  // 所持一覧の情報を取得
                this.ivstep = 73;
                this.ivstat = 0;
                GetJSONARDisOwnListData();
                if (!isSkipEffect)
                {
                    this.winArmsDiscardDisp.CreatePanel();
                }
                // Reapplies the previously selected tab, so a reload after a destroy keeps the
                // user on the same tab.
                this.winArmsDiscardDisp.SwitchTab(this.winArmsDiscardDisp.SelDispTab);
                SetCanvasLock(false);
                break;
            case 73:
                switch (this.ivstat)
                {
                    case 0:
                        break;
                    case 1:  // 装備アーム選択の確認画面
                        this.ivstep = 74;
                        this.ivstat = 0;
                        CreatePopup(winArmsDiscardDisp.CreatePopupDisArmsConf());
                        break;
                }
                break;
            case 74:
                // The literal 11 is IV_POPUP_BTN_YES. Any other button returns to step 73.
                if (this.ivstat == 11)
                {
                    this.ivstep = 75;
                    this.ivstat = 0;
                    this.PostRequest(WWWDef.APIType.InvArmsDestroy);
                }
                else
                {
                    this.ivstep = 73;
                    this.ivstat = 0;
                    SetCanvasLock(false);
                }
                break;
            case 75:  // 破棄後のアームの情報を取得
                // Runs once the destroy reply has arrived. Step 76 deserializes it only after the
                // done popup closes, and connectResultData still holds it because no request is
                // sent in between.
                this.ivstep = 76;
                ivstat = 0;
                PlaySE(3);
                CreatePopup(winArmsDiscardDisp.CreatePopupDisArmsDone());
                break;
            case 76:  // 破棄情報の取得
                this.ivstep = 70;
                ivstat = 0;
                isSkipEffect = true;
                GetJSONARDisActionData();
                break;
        }
    }

    private void DoGetDeliverablesEff()
    {
        // The acquisition effect runs steps 80 (store the collect reply), 81 (load assets), 82 to
        // 84 (timed jingle, voice and next button) and 85, which waits for the next button to
        // report ivstat 1.
        switch (this.ivstep)
        {
            case 80:  // 映像の素材ロード
                // connectResultData here is the InvWeaponGirlGet reply from building step 2 and
                // step 34, since nothing was requested in between.
                GetJSONWGMakeGetCharaData();
                UAEventSender.SendWeaponGirlMakeEvent(wgMakeGetCharaData.cid.ToString());

                this.ivstep = 81;
                break;
            case 81:
                if (!UpdateResourceLoadingPhase())
                {
                    return;
                }
                // The common UI hides one second after loading ends, not right away.
                Invoke("InvisibleCommonUI", 1.0f);
                SetCanvasLock(false);   // 演出中のみプレイヤー情報を隠す

                this.ivstep = 82;
                this.ivstat = 0;
                winGetDeliverablesEff.CreateGetDeliEff();
                effectWaitTimer.Set(TIME_GET_DELI_JINGLE_WAIT);
                break;
            case 82:  // ジング演出スキップ
                if (effectWaitTimer.IsEnd())
                {
                    ivstep = 83;
                    effectWaitTimer.Set(TIME_GET_DELI_VOICE_WAIT);
                    SoundManager.Instance.PlayJingle(GenAudioRes.JingleClip.GetUnit);
                }
                break;
            case 83:  // ボイス演出スキップ
                if (effectWaitTimer.IsEnd())
                {
                    ivstep = 84;
                    effectWaitTimer.Set(TIME_GET_DELI_EFF_NEXT_BTN);
                    this.soundManager.StopVoice();
                    // The character voice comes from GetDeliResManager, whose assets were
                    // preloaded in step 81.
                    this.soundManager.PlayVoice(GetDeliResManager.Instance.GetCharaVoice());
                }
                break;
            case 84:  // アトラクト表示演出スキップ
                if (this.effectWaitTimer.IsEnd())
                {
                    this.ivstep = 85;
                    winGetDeliverablesEff.CreateNextBtn();
                }
                break;
            case 85:  // 建造リストに戻る処理
                if (this.ivstat == 1)
                {
                    this.ivmode = 2;
                    // Returning at step 21 requests line info again. Step 230 then restores the
                    // slider amounts saved in step 34.
                    this.ivstep = 21;
                    this.ivstat = 0;
                    soundManager.StopVoice();
                    SwitchView(this.ivmode);
                    SetCommonUIEnable(true);
                }
                break;
        }
    }

    /// <summary> 共通UI表示非表示処理 </summary>
    private void SetCommonUIEnable(bool isDisp)
    {
        // If CommonUI was not found at Start, this method does nothing.
        if (this.commonUIObj != null)
        {
            this.commonUIObj.SetActive(isDisp);
        }
    }

    /// <summary> 共通UI演出用非表示処理 </summary>
    private void InvisibleCommonUI()
    {
        SetCommonUIEnable(false);
    }

    /// <summary> 科学力ランク更新処理 </summary>
    private void UpTechLevel()
    {
        // Adds one rank and caps it at 5: 4 becomes 5, and 5 stays 5.
        this.techLevel++;
        if (this.techLevel > 5)
        {
            this.techLevel = 5;
        }
    }

    /// <summary> 武器娘入手演出時にモーグと建造画面の素材表示を更新する</summary>
    public void RenewMaterialDisp(Mat renewMat)
    {  // 建造画面から戻って再生成される時に，素材を再取得して格納・表示する処理が必要
        // Copies the three material amounts as strings into mainFunction's display properties.
        mainFunction.PlayerFuel = renewMat.fuel.ToString();
        mainFunction.PlayerAmmo = renewMat.amm.ToString();
        mainFunction.PlayerSteel = renewMat.steel.ToString();
    }

    /// <summary> 画面遷移に合わせ，ヘッダーのシーン名を変更する </summary>
    private void SwitchHeaderSceneName()
    {
        // The acquisition effect keeps whatever header text the previous mode set.
        if (this.ivmode == 8){
            return;
        }

        var headerObj = GameObject.Find("statusBarTop");  // ヘッダーオブジェクトを取得
        if (headerObj != null)
        {
            // Modes with no case here leave the header text unchanged.
            switch (this.ivmode)
            {
                case 1:
                    headerObj.transform.FindChild("sceneName").GetComponent<TextMesh>()
                        .text = "技術研究本部";
                    break;
                case 2:
                    headerObj.transform.FindChild("sceneName").GetComponent<TextMesh>()
                        .text = "武器娘製造";
                    break;
                case 4:
                    headerObj.transform.FindChild("sceneName").GetComponent<TextMesh>()
                        .text = "装備製造";
                    break;
                case 6:
                    headerObj.transform.FindChild("sceneName").GetComponent<TextMesh>()
                        .text = "装備開発";
                    break;
                case 7:
                    headerObj.transform.FindChild("sceneName").GetComponent<TextMesh>()
                        .text = "装備破棄";
                    break;
            }
        }
    }

    /// <summary> 開発室トップ画面でのメインファンクション表示の切り替え </summary>
    private void SwitchMainFunction()
    {
        // Mode 1 shows the menu list, and the four sub-screens hide it. Mode 8 is handled in
        // SwitchView through HideAllFunction.
        switch (this.ivmode)
        {
            case 1:
                this.mainFunction.DispMenuList();
                break;
            case 2:
            case 4:
            case 6:
            case 7:
                this.mainFunction.HideMenuList();
                break;
        }
    }

    /// <summary> 建造アイコンを戻すエフェクト </summary>>
    public void DoBackViewEff()
    {
        // Plays the leaving animation for the current sub-screen and locks the canvas. DoBackView
        // runs 0.5 s later in every case. In modes other than 2, 4, 6 and 7, DoBackView does
        // nothing.
        switch (this.ivmode)
        {
            case 2:  // 建造小
                this.winWeaponGirlMakeDisp.DeleteExplainEffObj();
                this.winWeaponGirlMakeDisp.DoBackViewAnimation();
                SetCanvasLock(true);
                break;
            case 4:  // 建造大
                this.winArmsMakeDisp.DeleteExplainEffObj();
                this.winArmsMakeDisp.DoBackViewAnimation();
                SetCanvasLock(true);
                break;
            case 6:
                this.winArmsDevelopDisp.DoBackViewAnimation();
                SetCanvasLock(true);
                break;
            case 7:
                this.winArmsDiscardDisp.DoBackViewAnimation();
                SetCanvasLock(true);
                break;
        }
        Invoke("DoBackView", 0.5f);
    }

    /// <summary> 開発室トップ画面の初期パネル状態に戻す処理 </summary>
    public void DoBackView()
    {
        // Leaving crafting or development releases its images, and leaving building clears
        // wgMakeMode. Step 10 then requests base info again, and the canvas unlocks at portal step
        // 13.
        switch (this.ivmode)
        {
            case 2:
            case 4:
            case 6:
            case 7:
                if (ivmode == 6)
                {
                    ARDevResManager.Instance.ReleaseImage();
                }
                if (ivmode == 4)
                {
                    ARMakeResManager.Instance.ReleaseImage();
                }
                if (ivmode == 2)
                {
                    winWeaponGirlMakeDisp.wgMakeMode = 0;
                }
                this.ivmode = 1;
                this.ivstep = 10;
                this.ivstat = 0;
                SwitchView(this.ivmode);
                break;
        }
    }

    /// <summary> 建造完了演出終了後にキャラクターを表示させ始める. </summary>
    private IEnumerator WaitDelayGetEffect()
    {
        // Spawns the item-get effect under Canvas_Popup. Update destroys it once its animation
        // ends, and step 38 destroys it if it is still there.
        GameObject canvasPopup = GameObject.Find("Canvas_Popup");  // root/Canvas_Popup

        var targetMarket = WWWDef.MarketType.QooApp;
        if (targetMarket == WWWDef.MarketType.Yabage)
        {
            yield return new WaitForSeconds(1.0f);
        }

        this.goEffect = Instantiate(Resources
            .Load<GameObject>("Prefabs/ShopView/Popup/_Eff_Item_Get")
        ) as GameObject;
        this.goEffect.transform.SetParent(canvasPopup.transform);
        yield return null;
    }

    /// <summary> ポップアップを１つ作成して表示する </summary>
    private void CreatePopup(GameObject _popupObj)
    {
        // Uses the given object as it is; only CreatePopup2 instantiates. If Canvas_Popup is
        // missing, popupObj is not assigned, yet the canvas is still locked.
        GameObject rootCanvas = GameObject.Find("Canvas_Popup");  // Canvas_Popup
        if(rootCanvas != null)
        {
            SetPopupBG(true);
            this.popupObj = _popupObj;
            this.popupObj.transform.SetParent(rootCanvas.transform);
            this.popupObj.transform.localScale = Vector3.one;
            this.popupObj.transform.localPosition = new Vector3(popupObj.transform.localPosition.x, popupObj.transform.localPosition.y, 0.0F);
        }
        SetCanvasLock(true);
    }

    /// <summary> プレハブと同名のポップアップを作成して表示する </summary>
    private void CreatePopup2(GameObject _popupObj)
    {
        GameObject rootCanvas = GameObject.Find("Canvas_Popup");  // Canvas_Popup
        if (rootCanvas != null)
        {
            SetPopupBG(true);
            this.popupObj = Instantiate(_popupObj);
            this.popupObj.transform.SetParent(rootCanvas.transform);
            this.popupObj.transform.localScale = Vector3.one;
            this.popupObj.transform.localPosition = new Vector3(popupObj.transform.localPosition.x, popupObj.transform.localPosition.y, 0.0F);
        }
        SetCanvasLock(true);
    }

    /// <summary> ポップアップを１つ削除する（無ければ処理しない） </summary>
    private void DeletePopup()
    {
        // Starts the out animations and schedules destruction in 0.5 s. The canvas lock stays on;
        // each step handler unlocks it when it returns to its idle step.
        SetPopupBG(false);
        if (this.popupObj != null)
        {
            this.popupObj.transform.GetComponent<Animator>().Play("IVPopup@Out");
            Destroy(this.popupObj, POPUP_DELETE_TIME);
        }
        Invoke("UnlockBtnAfterPopupDelete",0.5f);
    }

    /// <summary> ポップアップが削除された直後にボタン操作可能にする </summary>
    void UnlockBtnAfterPopupDelete() {
        SetIsLockClickableObj(false);
    }

    /// <summary> ポップアップ時,背後ボタン操作不能パネルを表示/非表示 </summary>
    private void SetPopupBG(bool isDisp)
    {
        GameObject rootCanvas = GameObject.Find("Canvas_Popup");  // root/Canvas_Popup
        if (rootCanvas != null)
        {
            if (isDisp)
            {
                // A new background is created each time. popupBGObj keeps only the latest one, so
                // hiding fades only that one.
                this.popupBGObj = Instantiate(this.popupBGPrefab);
                this.popupBGObj.transform.SetParent(rootCanvas.transform);
            }
            else
            {
                if (this.popupBGObj != null)
                {
                    this.popupBGObj.transform.GetComponent<Animator>().Play("IVPopupBG@FadeOut");
                    Destroy(this.popupBGObj, POPUP_DELETE_TIME);
                }
            }
        }
    }

    /// <summary> 背景ボタンとメニューボタンの操作ロック </summary>
    private void SetCanvasLock(bool isLock)
    {
        // Disabling the Canvas GraphicRaycaster stops UI graphics there from receiving taps. The
        // menu buttons are locked in the same call.
        var _canvasObject = GameObject.Find("Canvas");
        if (_canvasObject != null)
        {
            _canvasObject.GetComponent<GraphicRaycaster>().enabled = !isLock;
        }

        mainFunction.LockMenuBtn(isLock);
    }

    private void TutorialAfterBtnUnlock()
    {
        SetCanvasLock(false);
        SetPortalBtnLock(false);
    }

    /// <summary>遷移中の各View切り替え処理</summary>
    /// <param name="changeView"></param>
    private void SwitchView(int changeView)
    {
        // The value 10 (IV_POPUP_BTN_OK) loads the home scene and skips every panel change.
        if (changeView == IV_POPUP_BTN_OK)  // ホーム戻り
        {
            sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.HOMEVIEW_FROM_INVESTIGATION, 0.1f);
            return;
        }
        else
        {
            // These two methods read ivmode, not changeView, so callers set ivmode first, as every
            // call in this class does.
            this.SwitchHeaderSceneName();
            this.SwitchMainFunction();
        }
        // InvestigationPortal
        if (changeView == 1)
        {
            winInvestigationPortal.Open();
        }
        else
        {
            winInvestigationPortal.Close();
        }
        // 武器娘製造パネル
        if (changeView == 2)
        {
            winWeaponGirlMakeDisp.Open();
            UAEventSender.SendViewCallEvent("IVWeaponGirlMake");
        }
        else
        {
            winWeaponGirlMakeDisp.Close();
        }
        // 装備製造パネル
        if (changeView == 4)
        {
            winArmsMakeDisp.Open();
            UAEventSender.SendViewCallEvent("IVArmsMake");
        }
        else
        {
            winArmsMakeDisp.Close();
        }
        // 装備開発ガジェットパネル
        if (changeView == 6)
        {
            winArmsDevelopDisp.Open();
            UAEventSender.SendViewCallEvent("IVArmsDevelop");
        }
        else
        {
            winArmsDevelopDisp.Close();
        }
        // 装備破棄ガジェットパネル
        if (changeView == 7)
        {
            winArmsDiscardDisp.Open();
            UAEventSender.SendViewCallEvent("IVArmsDiscard");
        }
        else
        {
            winArmsDiscardDisp.Close();
        }
        // 武器娘入手演出パネル
        if (changeView == 8)
        {
            // Mode 8 hides all main functions. Any other mode restores the top info.
            mainFunction.HideAllFunction();
            winGetDeliverablesEff.Open();
            UAEventSender.SendViewCallEvent("IVWeaponGirlGetDisp");
        }
        else
        {
            mainFunction.DispTopInfo();
            winGetDeliverablesEff.Close();
        }
    }

    private void SetTutorialPanel()
    {
        // Built on the global UI canvas. The operator sprite comes from the tutorial resources
        // loaded in portal step 12.
        tutorialPanel = (TutorialBase)Instantiate(Resources.Load<TutorialBase>("Prefabs/Tutorial/InvestigationTutorial"));
        tutorialPanel.transform.SetParent(GlobalBox.Instance.GlobalCanvasUIRoot);
        tutorialPanel.transform.localScale = Vector3.one;
        tutorialPanel.transform.localPosition = Vector3.zero;
        tutorialPanel.ShowAndInit( TutorialDef.Section.Investigation , _TutoResManager.GetOperatorSprite() );
    }

    /// <summary>段階的にシーンロードを行う</summary>
    private bool UpdateResourceLoadingPhase()
    {
        // A load takes at least three calls: the first starts the preload and shows the circle,
        // later calls wait for the manager to finish, and the call after that hides the circle,
        // resets to GetData and returns true. All loaders share resourceLoadStep, so only one can
        // run at a time.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _GetDeliResManager.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_GetDeliResManager.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }

        return false;
    }
    /// <summary>段階的に建造リスト画像読込を行う</summary>
    private bool UpdateResourceLoadingPhase_WGMakeList()
    {
        // Same three-stage pattern for the built-list images, used by building step 32.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _WGMakeListResManager.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_WGMakeListResManager.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }

        return false;
    }
    /// <summary>段階的に限定武器娘カットイン画像読込を行う</summary>
    private bool UpdateResourceLoadingPhase_WGMakeSPChara()
    {
        // Same three-stage pattern for the limited character images, used by building step 230.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _WGMakeSPCharaResManager.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_WGMakeSPCharaResManager.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }

        return false;
    }
    /// <summary>段階的に装備製造画面画像読込を行う</summary>
    private bool UpdateResourceLoadingPhase_ARMake()
    {
        // Same three-stage pattern for the crafting result images, used by crafting step 44 after
        // a success.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _ARMakeResManager.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_ARMakeResManager.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }

        return false;
    }

    /// <summary>段階的に装備製造リスト画像読込を行う</summary>
    private bool UpdateResourceLoadingPhase_ARMakeList()
    {
        // Same three-stage pattern for the crafting list images, used by crafting step 50.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _ARMakeListResManager.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_ARMakeListResManager.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }

        return false;
    }
    /// <summary>段階的に装備開発ツリー画像読込を行う</summary>
    private bool UpdateResourceLoadingPhase_ARDev()
    {
        // Same three-stage pattern for the development tree images, used by development step 62.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _ARDevResManager.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_ARDevResManager.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }

        return false;
    }
    /// <summary>段階的にチュートリアル画像読込を行う</summary>
    private bool UpdateResourceLoadingPhase_Tutorial()
    {
        // Same three-stage pattern for the tutorial images, used by portal step 12.
        switch (this.resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _TutoResManager.StartPreloadAssetBundles();
                this.resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_TutoResManager.IsPreloadFinished())
                {
                    this.resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                this.resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }
        return false;
    }
    /// <summary>決済結果処理</summary>
    private void OnPaymentResult( ResultPayment result )
    {
        // Sets only ivstep and ivstat, and the step handler acts on them in a later Update. A
        // nonzero buyItemId routes to the material step 37 and zero to the line step 29. Success
        // writes YES and any other status writes NO; the formatted status text is logged only on
        // failure.
        string _msg = string.Format(("status:{0}\nphase:{1}\ndetail:{2}\nmsg:{3}") , result.status , result.phase , result.statDetail , result.msg );
        if (result.status == ResultPayment.Status.Success){
            if(buyItemId != 0)
            {
                this.ivstep = 37;
            }
            else
            {
                this.ivstep = 29;
            }
            this.ivstat = IV_POPUP_BTN_YES;
        }
        else{
            // 失敗 : ユーザーの操作の場合がある，メンテナンス中
            DebugEx.Log( _msg );
            if (buyItemId != 0)
            {
                this.ivstep = 37;
            }
            else
            {
                this.ivstep = 29;
            }
            this.ivstat = IV_POPUP_BTN_NO;
        }
    }

    // SE再生処理
    public void PlaySE(int type)
    {
        // type is an index into seList in IVResDefine.IvSeAssetNames order. An index past the
        // list's end throws.
        soundManager.PlaySE(seList[type]);
    }

    // 会話ボイスの再生処理にはこの関数を使用
    public void PlayVoice(int type)
    {
        // Stops the current voice first, so voices never overlap.
        soundManager.StopVoice();
        soundManager.PlayVoice(voiceList[type]);
    }

    /// <summary> タップ判定オブジェクト可否状態設定 </summary>
    /// <param name="isLock"></param>
    private void SetIsLockClickableObj(bool isLock)
    {
        // Locks or unlocks every ClickableObj in the scene. Unlocking in building mode from step
        // 23 onward reapplies the mode button locks that this blanket unlock would otherwise lift.
        ClickableObj[] objs =GameObject.FindObjectsOfType<ClickableObj>();
        foreach (var obj in objs)
        {
            obj.SetLock(isLock);
        }
        if (!isLock && this.ivmode == 2 && this.ivstep >= 23)
        {
            winWeaponGirlMakeDisp.ChangeModeBtnLock();
        }
    }

    /// <summary>
    /// Show load circle function.
    /// </summary>
    new public void ShowLoadCircle() {
        // Declared with new, so a call made through a BaseView reference runs BaseView's version
        // instead of this one.
        this.loadPanel.ShowUp(0);
    }

    /// <summary>
    /// Hide load circle function.
    /// </summary>
    new public void HideLoadCircle() {
        this.loadPanel.Hide(0);
    }

    /// <summary>簡易通信処理</summary>
    /// <param name="type"></param>
    public void PostRequest(WWWDef.APIType type)
    {
        // Locks clickable objects and shows the loading circle before sending. Line numbers go to
        // the server 1-based, so wgMakeSelLine 0 is sent as 1.
        SetIsLockClickableObj(true);
        ShowLoadCircle();
        switch ((int)type) {
            case (int)WWWDef.APIType.InvWeaponGirlRapidMake:
                WGMakeInput _wgMakeInputRapidMake = new WGMakeInput();
                _wgMakeInputRapidMake = this.winWeaponGirlMakeDisp.GetComponent<WeaponGirlMake>().GetInputMaterial();
                _wgMakeInputRapidMake.idx = this.wgMakeSelLine + 1;
                this.netManager.PostRequest(type, _wgMakeInputRapidMake);
                break;
            case (int)WWWDef.APIType.InvWeaponGirlMakeLimited:
                WGMakeLimitedInput _wgMakeLimitedInput = new WGMakeLimitedInput();
                _wgMakeLimitedInput.idx = this.wgMakeSelLine + 1;
                PostLimitedGachaMake _wgLimitedGachaMake = new PostLimitedGachaMake();
                _wgLimitedGachaMake.idx = _wgMakeLimitedInput.idx;
                // The gacha id comes from the stored line info at the panel's GachaIdx, so line
                // info must already be stored.
                _wgLimitedGachaMake.gid = wgMakeLineInfoData.limited.gacha[winWeaponGirlMakeDisp.GachaIdx].id;
                this.netManager.PostRequest(type, _wgLimitedGachaMake);
                break;
            case (int)WWWDef.APIType.InvWeaponGirlMake:
                WGMakeComp _wgMakeComp = new WGMakeComp();
                _wgMakeComp.lno = this.wgMakeSelLine + 1;
                this.netManager.PostRequest(type, _wgMakeComp);
                break;
            case (int)WWWDef.APIType.InvWeaponGirlGet:
                WGMakeRapid _wgMakeRapid = new WGMakeRapid();
                _wgMakeRapid.lno = this.wgMakeSelLine + 1;
                this.netManager.PostRequest(type, _wgMakeRapid);
                break;
            case (int)WWWDef.APIType.InvWeaponGirlLineInfo:  // 建造ライン情報取得
                WGMakeInput _wgMakeInput = new WGMakeInput();
                _wgMakeInput = this.winWeaponGirlMakeDisp.GetComponent<WeaponGirlMake>().GetInputMaterial();
                this.netManager.PostRequest(type, _wgMakeInput);
                break;
            case (int)WWWDef.APIType.InvWeaponGirlLimitedList:  // 建造で作成済みキャラ図鑑取得
                PostLimitedGachaList _wgMakeLimitedList = new PostLimitedGachaList();
                _wgMakeLimitedList.gid = wgMakeLineInfoData.limited.gacha[winWeaponGirlMakeDisp.GachaIdx].id;
                this.netManager.PostRequest(type, _wgMakeLimitedList);
                break;
            case (int)WWWDef.APIType.InvArmsMake:  // 装備クラフト工程
                ARMakeInput _ARMakeInput = new ARMakeInput();
                _ARMakeInput = this.winArmsMakeDisp.GetComponent<ArmsMake>().GetInputMaterial();
                this.netManager.PostRequest(type, _ARMakeInput);
                break;
            case (int)WWWDef.APIType.InvArmsMakeLimited:  // 限定装備クラフト工程
                ARMakeInput _ARMakeInputLimited = new ARMakeInput();
                _ARMakeInputLimited = this.winArmsMakeDisp.GetComponent<ArmsMake>().GetInputMaterial();
                this.netManager.PostRequest(type, _ARMakeInputLimited);
                break;
            case (int)WWWDef.APIType.InvArmsList:  // 装備クラフト素材情報
                ARMakeInput _ARMakeInput2 = new ARMakeInput();
                _ARMakeInput2 = this.winArmsMakeDisp.GetComponent<ArmsMake>().GetInputMaterial();
                this.netManager.PostRequest(type, _ARMakeInput2);
                break;
            case (int)WWWDef.APIType.InvArmsListLimited:  // 限定装備クラフト素材情報
                ARMakeInput _ARMakeInputLimited2 = new ARMakeInput();
                _ARMakeInputLimited2 = this.winArmsMakeDisp.GetComponent<ArmsMake>().GetInputMaterial();
                this.netManager.PostRequest(type, _ARMakeInputLimited2);
                break;
            case (int)WWWDef.APIType.InvArmsTreeUnlock:  // 装備開発 開発実行
                ARDevTreeUnlock _ARDevTreeUnlock = new ARDevTreeUnlock();
                _ARDevTreeUnlock.lid = this.winArmsDevelopDisp.GetComponent<ArmsDevelop>().SelectedIconID;
                this.netManager.PostRequest(type, _ARDevTreeUnlock);
                break;
            case (int)WWWDef.APIType.InvArmsDestroy:  // 装備破棄 所持一覧取得
                ARDiscardArmsIDList _ARDiscardArmsIDList = new ARDiscardArmsIDList();
                _ARDiscardArmsIDList.arms = this.winArmsDiscardDisp.GetComponent<ArmsDiscard>().GetSelArmsList();
                this.netManager.PostRequest(type, _ARDiscardArmsIDList);
                break;
            default:
                // Request types without a case send no payload.
                this.netManager.PostRequest(type);
                break;
        }

        // requestType tells Update which rollback to apply on failure and whether to hide the
        // loading circle on success.
        this.isConnecting = true;
        this.requestType = type;
    }

    /// <summary>本部情報のJSON情報を変数に格納する</summary>
    public void GetJSONInvestBaseInfoData()
    {
        // Replaces investBaseInfoData as a whole and pushes its materials to the shared display.
        this.investBaseInfoData = new InvestBaseInfo();
        this.investBaseInfoData = JsonUtil.Deserialize<InvestBaseInfo>(this.connectResultData);
        RenewMaterialDisp(investBaseInfoData.mat);
    }
    /// <summary>科学力ランクのJSON情報を変数に格納する</summary>
    public void GetJSONInvestTechLvUpData()
    {
        this.investTechLvUpData = new InvestTechLvUp();
        this.investTechLvUpData = JsonUtil.Deserialize<InvestTechLvUp>(this.connectResultData);
        // The level-up reply is merged field by field into base info, including the next level's
        // costs and limits.
        if (this.investBaseInfoData != null)
        {
            this.investBaseInfoData.tlv = this.investTechLvUpData.tlv;
            this.investBaseInfoData.lvup_plv = this.investTechLvUpData.lvup_plv;
            this.investBaseInfoData.lvup_fel = this.investTechLvUpData.lvup_fel;
            this.investBaseInfoData.lvup_amn = this.investTechLvUpData.lvup_amn;
            this.investBaseInfoData.lvup_stl = this.investTechLvUpData.lvup_stl;
            this.investBaseInfoData.max_mwg = this.investTechLvUpData.max_mwg;
            this.investBaseInfoData.max_arms = this.investTechLvUpData.max_arms;
            this.investBaseInfoData.mat.fuel = this.investTechLvUpData.fuel;
            this.investBaseInfoData.mat.amm = this.investTechLvUpData.amm;
            this.investBaseInfoData.mat.steel = this.investTechLvUpData.steel;
            RenewMaterialDisp(investBaseInfoData.mat);
        }
    }
    /// <summary>武器娘製造ライン情報のJSON情報を変数に格納する</summary>
    public void GetJSONWGMakeLineInfoData()
    {
        this.wgMakeLineInfoData = new WGMakeLineInfo();
        this.wgMakeLineInfoData = JsonUtil.Deserialize<WGMakeLineInfo>(this.connectResultData);
        int i;
        int j;
        Line tmplines = new Line();
        // Sorts the lines by idx, lowest first, using nested loops that swap pairs out of order.
        // For example, idx 3, 1, 2 becomes 1, 3, 2 and then 1, 2, 3. An array with fewer than two
        // lines is left unchanged.
        for (i = 0; i < this.wgMakeLineInfoData.lines.Length - 1; i++)
        {
            for (j = i + 1; j < this.wgMakeLineInfoData.lines.Length; j++)
            {
                if (this.wgMakeLineInfoData.lines[i].idx > this.wgMakeLineInfoData.lines[j].idx)
                {
                    tmplines = this.wgMakeLineInfoData.lines[i];
                    this.wgMakeLineInfoData.lines[i] = this.wgMakeLineInfoData.lines[j];
                    this.wgMakeLineInfoData.lines[j] = tmplines;
                }
            }
        }
        if (this.investBaseInfoData != null)
        {
            // mat and item are assigned by reference, so base info and line info share the same
            // objects after this.
            this.investBaseInfoData.mat = this.wgMakeLineInfoData.mat;
            this.investBaseInfoData.item = this.wgMakeLineInfoData.items;
            RenewMaterialDisp(investBaseInfoData.mat);
        }
    }
    /// <summary>武器娘製造の結果のJSON情報を変数に格納する</summary>
    public void GetJSONWGMakeOutputData()
    {
        this.wgMakeOutputData = new WGMakeOutput();
        this.wgMakeOutputData = JsonUtil.Deserialize<WGMakeOutput>(this.connectResultData);
        if (this.investBaseInfoData != null)
        {
            this.investBaseInfoData.mat.fuel = this.wgMakeOutputData.mat.fuel;
            this.investBaseInfoData.mat.amm = this.wgMakeOutputData.mat.amm;
            this.investBaseInfoData.mat.steel = this.wgMakeOutputData.mat.steel;
            this.investBaseInfoData.item.makeitem = this.wgMakeOutputData.item.makeitem;
            this.investBaseInfoData.item.makesp= this.wgMakeOutputData.item.makesp;
            this.investBaseInfoData.item.rapidmake = this.wgMakeOutputData.item.rapidmake;
            this.investBaseInfoData.item.rapidrepair = this.wgMakeOutputData.item.rapidrepair;
            RenewMaterialDisp(investBaseInfoData.mat);
        }
    }
    /// <summary>武器娘製造の獲得物演出で必要なJSON情報を変数に格納する</summary>
    public void GetJSONWGMakeGetCharaData()
    {
        this.wgMakeGetCharaData = new WGMakeGetChara();
        this.wgMakeGetCharaData = JsonUtil.Deserialize<WGMakeGetChara>(this.connectResultData);
    }
    /// <summary>武器娘製造の高速建造後の結果のJSON情報を変数に格納する</summary>
    public void GetJSONWGMakeUseRapidItemData()
    {
        this.wgMakeUseRapidItemData = new WGMakeUseRapidItem();
        this.wgMakeUseRapidItemData = JsonUtil.Deserialize<WGMakeUseRapidItem>(this.connectResultData);
        if (this.investBaseInfoData != null)
        {
            // The same item object is assigned to both base info and line info.
            this.investBaseInfoData.item = this.wgMakeUseRapidItemData.item;
            this.wgMakeLineInfoData.items = this.wgMakeUseRapidItemData.item;
        }
    }
    /// <summary>武器娘建造で作成済みの一覧のJSON情報を変数に格納する</summary>
    public void GetJSONWGMakeListData()
    {
        this.wgMakeCharaListData = new WGMakeCharaList();
        this.wgMakeCharaListData = JsonUtil.Deserialize<WGMakeCharaList>(this.connectResultData);
    }
    /// <summary>装備製造で作成可能なアーム一覧のJSON情報を変数に格納する</summary>
    public void GetJSONARMakeListData()
    {
        this.arMakeArmListData = new ARMakeArmList();
        this.arMakeArmListData = JsonUtil.Deserialize<ARMakeArmList>(this.connectResultData);
    }
    /// <summary>装備製造の結果のJSON情報を変数に格納する</summary>
    public void GetJSONARMakeOutputData()
    {
        this.arMakeOutputData = new ARMakeOutput();
        this.arMakeOutputData = JsonUtil.Deserialize<ARMakeOutput>(this.connectResultData);
        if (this.investBaseInfoData != null)
        {
            this.investBaseInfoData.mat.fuel = this.arMakeOutputData.mat.fuel;
            this.investBaseInfoData.mat.amm = this.arMakeOutputData.mat.amm;
            this.investBaseInfoData.mat.steel = this.arMakeOutputData.mat.steel;

            this.investBaseInfoData.mat_mg.fuel = this.arMakeOutputData.mat_mg.fuel;
            this.investBaseInfoData.mat_mg.amm = this.arMakeOutputData.mat_mg.amm;
            this.investBaseInfoData.mat_mg.steel = this.arMakeOutputData.mat_mg.steel;
            RenewMaterialDisp(investBaseInfoData.mat);
        }
    }
    /// <summary>装備開発ツリー情報のJSON情報を変数に格納する</summary>
    public void GetJSONARDevTreeData()
    {
        this.arDevTreeData = new ARDevTree();
        this.arDevTreeData = JsonUtil.Deserialize<ARDevTree>(this.connectResultData);
    }
    /// <summary>装備開発完了情報のJSON情報を変数に格納する</summary>
    public void GetJSONARDevUnlockArmData()
    {
        this.arDevUnlockArmData = new ARDevUnlockArm();
        this.arDevUnlockArmData = JsonUtil.Deserialize<ARDevUnlockArm>(this.connectResultData);
        if (this.investBaseInfoData != null)
        {
            // The unlock reply's materials replace those in base info, and the display is
            // refreshed.
            this.investBaseInfoData.mat = this.arDevUnlockArmData.mat;
            RenewMaterialDisp(investBaseInfoData.mat);
        }
    }
    /// <summary>装備破棄で遷移時に必要な所持一覧取得のJSON情報を変数に格納する</summary>
    public void GetJSONARDisOwnListData()
    {
        this.arDisOwnListData = new ARDisOwnList();
        this.arDisOwnListData = JsonUtil.Deserialize<ARDisOwnList>(this.connectResultData);
    }
    /// <summary>装備破棄の情報のJSON情報を変数に格納する</summary>
    public void GetJSONARDisActionData()
    {
        this.arDisActionData = new ARDisAction();
        this.arDisActionData = JsonUtil.Deserialize<ARDisAction>(this.connectResultData);
        if (this.investBaseInfoData != null)
        {
            // The destroy reply's materials replace those in base info, and the display is
            // refreshed.
            this.investBaseInfoData.mat = this.arDisActionData.mat;
            RenewMaterialDisp(investBaseInfoData.mat);
        }
    }

    /// <summary>画像ロード用</summary>
    private enum ResourceLoadStep
    {
        /// <summary>
        /// Stages of the loaders: GetData starts a preload, WaitResponce polls until it is
        /// finished, and End reports completion once and resets to GetData.
        /// </summary>
        GetData = 0,
        WaitResponce = 1,
        End = 2,
    }
}
