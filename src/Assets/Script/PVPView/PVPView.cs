/*
 * Runs the PvP home screen as a per-frame state machine. pvpmode picks the open menu, pvpstep the
 * stage inside it, and pvpstate carries answers written back by popups and the main screen. Update
 * dispatches on pvpmode: INIT fetches the home data, MAIN builds the main screen, refreshes it,
 * starts a battle and hands off to the combat scene, and the other modes open one modal or popup
 * and then wait. Every server call follows one pattern: PostRequest sets isConnecting, later
 * frames poll IsResponded, and a failed result goes back to the home scene. DoPopupShow enters a
 * menu, and DoBackView, modal close callbacks and the repair notifications return through
 * ReturnToMain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;

/// <summary>
/// 戦競画面
/// メイン(クラス・成績・戦競コスト・部隊)から、ランキング・ルール説明・交換所・戦競コスト補充・クラスリセット・物語・部隊修復を開き、
/// 対戦相手が決まったら戦闘画面へ進む
/// </summary>
public class PVPView : BaseView
{
    #region 通信データ
    /// <summary>
    /// 戦競ホーム情報
    /// </summary>
    public class ResPVPBase
    {
        /// <summary>クラス・成績</summary>
        public PVPInfo info { get; set; }
        /// <summary>戦競コスト</summary>
        public CostInfo life { get; set; }
        /// <summary>クールタイム</summary>
        public CoolTime cool { get; set; }
        /// <summary>戦競部隊</summary>
        public PVPUnitInfo unit { get; set; }
        /// <summary>昇格報酬</summary>
        public List<RewardItem> rwd { get; set; }
        /// <summary>戦競コスト補充の商品</summary>
        public BCPurchase purchase { get; set; }
        /// <summary>部隊の一括修復</summary>
        public ResRepairUnitsAll repair { get; set; }
        /// <summary>チュートリアル中か 1:チュートリアル中</summary>
        public int tuto { get; set; }
    }

    /// <summary>
    /// 戦競開始情報
    /// </summary>
    public class ResPVPBtlConf
    {
        /// <summary>戦闘を一意に識別するトークン</summary>
        public int token { get; set; }
        /// <summary>自分</summary>
        public PVPPlayerInfo player { get; set; }
        /// <summary>対戦相手</summary>
        public PVPPlayerInfo rival { get; set; }
    }
    #endregion

    #region 状態
    /// <summary>グローバルメニュー(PVPDef.PVPGM_*)</summary>
    public int pvpmode = PVPDef.PVPGM_INIT;
    /// <summary>グローバルメニューの中でのステップ(PVPDef.PVPGS_*)</summary>
    public int pvpstep = PVPDef.PVPGS_INIT;
    /// <summary>ポップアップから返ってくる状態(PVPDef.PVP_VIEW_STAT_*)</summary>
    public int pvpstate = PVPDef.PVP_VIEW_STAT_NONE;

    /// <summary>戦競ホーム情報</summary>
    public ResPVPBase resPVPBase = new ResPVPBase();
    /// <summary>戦競開始情報</summary>
    public ResPVPBtlConf resPVPBtlConf = new ResPVPBtlConf();

    /// <summary>通信中</summary>
    private bool isConnecting;

    /// <summary>メイン画面</summary>
    private PVPMainManager mainManager;
    /// <summary>開いているポップアップ・モーダル</summary>
    private GameObject popupObj;
    #endregion

    /// <summary>
    /// Cache behind CanvasTra, filled on first access.
    /// </summary>
    private Transform refCanvasTra;
    /// <summary>
    /// 画面を置くCanvas
    /// </summary>
    private Transform CanvasTra
    {
        get
        {
            // The object named "Canvas" is looked up once; later reads return the cached
            // transform.
            if (refCanvasTra == null)
            {
                refCanvasTra = GameObject.Find("Canvas").transform;
            }
            return refCanvasTra;
        }
    }

    /// <summary>
    /// Resets all three state fields so the first Update starts with the home-data request in
    /// UpdateInit.
    /// </summary>
    void Start()
    {
        soundManager.PlayBGM(GenAudioRes.BGMClips.PVPBattle);
        mainFunction.BtnChange(MainFunction.MenuId.MenuPVP);
        pvpmode = PVPDef.PVPGM_INIT;
        pvpstep = PVPDef.PVPGS_INIT;
        pvpstate = PVPDef.PVP_VIEW_STAT_NONE;
    }

    void Update()
    {
        // Only INIT, MAIN, BC_RECOVERY and UNIT_REPAIR have multi-step handlers. The modal and
        // popup modes act once at their INIT step and then sit at their MAIN step until DoBackView
        // changes the mode. A mode with no case here, such as PVPGM_COMMON after a connection
        // error, leaves Update idle.
        switch (pvpmode)
        {
            case PVPDef.PVPGM_INIT:
                UpdateInit();
                break;
            case PVPDef.PVPGM_MAIN:
                UpdateMain();
                break;
            case PVPDef.PVPGM_RANNKING:
                // Advancing the step right after ShowModal stops the modal from being created
                // again on the next frame.
                if (pvpstep == PVPDef.PVPGS_RANNKING_INIT)
                {
                    ShowModal<PVPRankingModal>(PVPDef.PVPRankPrefabPath);
                    pvpstep = PVPDef.PVPGS_RANNKING_MAIN;
                }
                break;
            case PVPDef.PVPGM_RULE:
                if (pvpstep == PVPDef.PVPGS_RULE_INIT)
                {
                    ShowModal<PVPRuleManager>(PVPDef.PVPRulePrefabPath);
                    pvpstep = PVPDef.PVPGS_RULE_MAIN;
                }
                break;
            case PVPDef.PVPGM_ITEMEXCHANGE:
                if (pvpstep == PVPDef.PVPGS_ITEMEXCHANGE_INIT)
                {
                    ShowModal<PVPItemExModal>(PVPDef.PVPItemExPrefabPath);
                    pvpstep = PVPDef.PVPGS_ITEMEXCHANGE_MAIN;
                }
                break;
            case PVPDef.PVPGM_BC_RECOVERY:
                UpdateBCRecovery();
                break;
            case PVPDef.PVPGM_CLASS_RESET:
                if (pvpstep == PVPDef.PVPGS_CLASS_RESET_INIT)
                {
                    // Unlike ShowModal, CreatePopup registers no close callback.
                    CreatePopup<PVPClassResetPopup>(PVPDef.PVPClassResrtPrefabPath);
                    pvpstep = PVPDef.PVPGS_CLASS_RESET_MAIN;
                }
                break;
            case PVPDef.PVPGM_STORY:
                if (pvpstep == PVPDef.PVPGS_STORY_INIT)
                {
                    ShowModal<PVPStoryPanel>(PVPDef.PVPStoryPrefabPath);
                    pvpstep = PVPDef.PVPGS_STORY_MAIN;
                }
                break;
            case PVPDef.PVPGM_UNIT_REPAIR:
                UpdateUnitRepair();
                break;
        }
    }

    #region 初期化
    /// <summary>
    /// 戦競ホーム情報を取得してメイン画面を出す
    /// </summary>
    private void UpdateInit()
    {
        switch (pvpstep)
        {
            case PVPDef.PVPGS_INIT:
                // The first frame sends the request, and the step change makes later frames poll
                // instead of sending again. This request tracks sending by its step rather than by
                // isConnecting.
                PostRequest(WWWDef.APIType.PVPHome);
                pvpstep = PVPDef.PVPGS_INIT_LOAD;
                break;
            case PVPDef.PVPGS_INIT_LOAD:
                // Returns every frame until the network manager reports Finish.
                if (!IsResponded())
                {
                    return;
                }
                if (netManager.Result != WWWDef.Result.Success)
                {
                    ConnectionError();
                    return;
                }
                // Replaces the whole resPVPBase; the main screen built at MAIN_INIT reads from it.
                resPVPBase = JsonUtil.Deserialize<ResPVPBase>(netManager.GetReponsJSON());
                pvpmode = PVPDef.PVPGM_MAIN;
                pvpstep = PVPDef.PVPGS_MAIN_INIT;
                break;
        }
    }
    #endregion

    #region メイン
    /// <summary>
    /// Steps: MAIN_INIT builds the screen once, MAIN idles until pvpstate becomes DONE, BATTLE_INIT
    /// fetches the match, WAITANIM waits for the main screen to move pvpstep to ENDANIM, and
    /// ENDANIM loads combat. MAIN_LOAD is entered through ReturnToMain after an exchange, a
    /// recovery purchase or a repair, to refresh the data.
    /// </summary>
    private void UpdateMain()
    {
        switch (pvpstep)
        {
            case PVPDef.PVPGS_MAIN_INIT:
                // メイン画面は自分で部隊の画像を読み込み、表示が終わるとCallbackEndPanelInを呼ぶ
                mainManager = Instantiate(Resources.Load<PVPMainManager>(PVPDef.PVPMainPrefabPath));
                // Parenting under the canvas and then resetting local scale and position puts the
                // prefab at the canvas origin at unit scale.
                mainManager.transform.SetParent(CanvasTra);
                mainManager.transform.localScale = Vector3.one;
                mainManager.transform.localPosition = Vector3.zero;
                // The home data is in, so the loader closes and the global menu is shown and
                // unlocked.
                sceneLoader.CloseLoader();
                mainFunction.DispMenuList();
                mainFunction.DispTopInfo();
                mainFunction.LockMenuBtn(false);
                pvpstep = PVPDef.PVPGS_MAIN;
                break;

            case PVPDef.PVPGS_MAIN_LOAD:
                // 交換所・戦競コスト補充の後: 戦競ホーム情報を取り直す
                if (!isConnecting)
                {
                    // isConnecting is false on the first frame of this step, so the request goes
                    // out once. IsResponded clears the flag when the response arrives, and the
                    // step changes in that same frame, so no second request follows.
                    PostRequest(WWWDef.APIType.PVPHome);
                    return;
                }
                if (!IsResponded())
                {
                    return;
                }
                if (netManager.Result != WWWDef.Result.Success)
                {
                    ConnectionError();
                    return;
                }
                resPVPBase = JsonUtil.Deserialize<ResPVPBase>(netManager.GetReponsJSON());
                // The existing main screen is refreshed rather than rebuilt. Buttons and the menu
                // are unlocked only here, after the refresh, because ReturnToMain skips unlocking
                // for MAIN_LOAD.
                mainManager.UpdateData();
                mainManager.BtnUnlock();
                mainFunction.LockMenuBtn(false);
                pvpstep = PVPDef.PVPGS_MAIN;
                break;

            case PVPDef.PVPGS_MAIN:
                // 戦競開始ボタンが押された
                if (pvpstate == PVPDef.PVP_VIEW_STAT_DONE)
                {
                    // Clearing pvpstate stops the same DONE from starting a second battle later.
                    pvpstate = PVPDef.PVP_VIEW_STAT_NONE;
                    pvpstep = PVPDef.PVPGS_MAIN_BATTLE_INIT;
                }
                break;

            case PVPDef.PVPGS_MAIN_BATTLE_INIT:
                // 対戦相手を決める
                if (!isConnecting)
                {
                    // Same send-once pattern as MAIN_LOAD.
                    PostRequest(WWWDef.APIType.PVPBattleStart);
                    return;
                }
                if (!IsResponded())
                {
                    return;
                }
                if (netManager.Result != WWWDef.Result.Success)
                {
                    ConnectionError();
                    return;
                }
                // Kept in resPVPBtlConf until LoadSceneCombat converts it after the animation.
                resPVPBtlConf = JsonUtil.Deserialize<ResPVPBtlConf>(netManager.GetReponsJSON());
                // 対戦相手の部隊を読み込んで対戦演出. 演出が終わるとメイン画面がpvpstepを進める
                StartCoroutine(mainManager.WaitForLoadEnemyUnit());
                // No case handles WAITANIM, so this method does nothing until the main screen
                // moves pvpstep on.
                pvpstep = PVPDef.PVPGS_MAIN_BATTLE_WAITANIM;
                break;

            case PVPDef.PVPGS_MAIN_BATTLE_ENDANIM:
                LoadSceneCombat();
                // No case handles BATTLE_DONE, so the combat scene load starts only once.
                pvpstep = PVPDef.PVPGS_MAIN_BATTLE_DONE;
                break;
        }
    }

    /// <summary>
    /// 戦闘画面へ進む
    /// </summary>
    private void LoadSceneCombat()
    {
        // The battle data is converted and stored in appData before LoadingView begins the switch
        // to CombatView.
        appData.sortieStartData = ConvertBtlConfToSortie(resPVPBtlConf);
        LoadingView loadingView = Instantiate(Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView"));
        loadingView.InitWithSceneName("CombatView");
    }

    /// <summary>
    /// 戦競開始情報を出撃情報に変換する
    /// </summary>
    private SortieStart ConvertBtlConfToSortie(ResPVPBtlConf btlConf)
    {
        // The token from the battle-start response is carried unchanged.
        SortieStart sortie = new SortieStart();
        sortie.token = btlConf.token;

        // Player side: unit name, HQ life and defence, and members. It expects player, rival and
        // both units to be set in the response.
        SallyUnit sallyUnit = new SallyUnit();
        sallyUnit.selectUnitName = btlConf.player.unit.name;
        sallyUnit.hq_life = btlConf.player.hq_life;
        sallyUnit.hq_def = btlConf.player.hq_def;
        sallyUnit.member = btlConf.player.unit.member;
        sortie.sallyUnit = sallyUnit;

        // The rival side also carries name, level, leader and abl, and its member list goes into
        // the enemy field.
        Enemy_Unit enemyUnit = new Enemy_Unit();
        enemyUnit.playerName = btlConf.rival.name;
        enemyUnit.playerLv = btlConf.rival.lv;
        enemyUnit.selectUnitName = btlConf.rival.unit.name;
        enemyUnit.leader = btlConf.rival.unit.leader;
        enemyUnit.hq_life = btlConf.rival.hq_life;
        enemyUnit.hq_def = btlConf.rival.hq_def;
        enemyUnit.abl = btlConf.rival.abl;
        enemyUnit.enemy = btlConf.rival.unit.member;
        sortie.enemy_unit = enemyUnit;

        return sortie;
    }
    #endregion

    #region 戦競コスト補充
    /// <summary>
    /// Flow: INIT opens the confirmation popup, CONF waits for pvpstate DONE and buys, and
    /// DONE_INIT shows the finished popup after a successful payment.
    /// </summary>
    private void UpdateBCRecovery()
    {
        switch (pvpstep)
        {
            case PVPDef.PVPGS_BC_RECOVERY_INIT:
                // Clears pvpstate so a DONE left over from an earlier flow cannot trigger a
                // purchase before the popup answers.
                pvpstate = PVPDef.PVP_VIEW_STAT_NONE;
                CreatePopup<PVPBCRecoveryPopup>(PVPDef.PVPBCRecoveryPopupPrefabPath);
                pvpstep = PVPDef.PVPGS_BC_RECOVERY_CONF;
                break;

            case PVPDef.PVPGS_BC_RECOVERY_CONF:
                // 購入が決まった
                if (pvpstate == PVPDef.PVP_VIEW_STAT_DONE)
                {
                    // Switching to CONNECT before buying makes the DONE check fail on later
                    // frames, so payment is requested once. The step stays at CONF until
                    // OnPaymentResult moves it.
                    pvpstate = PVPDef.PVP_VIEW_STAT_CONNECT;
                    RequestBCPurchase();
                }
                break;

            case PVPDef.PVPGS_BC_RECOVERY_DONE_INIT:
                CreatePopup<PVPBCRecoveryDonePopup>(PVPDef.PVPBCRecoveryDonePrefabPath);
                // At BC_RECOVERY_DONE, DoBackView refetches the home data because the cost has
                // changed.
                pvpstep = PVPDef.PVPGS_BC_RECOVERY_DONE;
                break;
        }
    }

    /// <summary>
    /// 戦競コスト補充の商品を購入する
    /// </summary>
    private void RequestBCPurchase()
    {
        StoreItem item = new StoreItem();
        // The product comes from resPVPBase.purchase, which arrived with the home data, and is
        // sold as a consumable.
        item.sku = resPVPBase.purchase.sku;
        item.type = StoreProductType.Consumable;
        item.gno = resPVPBase.purchase.gno;
        item.name = resPVPBase.purchase.name;
        item.num = resPVPBase.purchase.num;
        item.price = resPVPBase.purchase.price;
        // Clicks stay locked until OnPaymentResult runs.
        SetIsLockClickableObj(true);
        // Both payment routes report to the same OnPaymentResult.
        if (WWWDef.IsVMPaymentOnBuyItem)
        {
            Purchase.Instance.RequestVMtoItemPayment(item, OnPaymentResult);
        }
        else
        {
            Purchase.Instance.RequestPayment(item, OnPaymentResult);
        }
    }

    /// <summary>
    /// 購入結果
    /// </summary>
    private void OnPaymentResult(ResultPayment result)
    {
        // Unlocks clicks and closes the confirmation popup whatever the outcome.
        SetIsLockClickableObj(false);
        DestroyPopup();
        if (result.status == ResultPayment.Status.Success)
        {
            pvpstep = PVPDef.PVPGS_BC_RECOVERY_DONE_INIT;
        }
        else
        {
            DebugEx.Log("status:" + result.status + " msg:" + result.msg);
            // Any status other than Success returns to the main screen without refetching, with
            // buttons unlocked by ReturnToMain.
            ReturnToMain(PVPDef.PVPGS_MAIN);
        }
    }
    #endregion

    #region ポップアップ
    /// <summary>
    /// メイン画面からポップアップ・モーダルを開く
    /// </summary>
    /// <param name="mode">開くグローバルメニュー(PVPDef.PVPGM_*)</param>
    public void DoPopupShow(int mode)
    {
        // Only sets the INIT step; Update opens the matching view on the next frame.
        switch (mode)
        {
            case PVPDef.PVPGM_RANNKING:
                pvpstep = PVPDef.PVPGS_RANNKING_INIT;
                break;
            case PVPDef.PVPGM_RULE:
                pvpstep = PVPDef.PVPGS_RULE_INIT;
                break;
            case PVPDef.PVPGM_ITEMEXCHANGE:
                pvpstep = PVPDef.PVPGS_ITEMEXCHANGE_INIT;
                break;
            case PVPDef.PVPGM_BC_RECOVERY:
                pvpstep = PVPDef.PVPGS_BC_RECOVERY_INIT;
                break;
            case PVPDef.PVPGM_CLASS_RESET:
                pvpstep = PVPDef.PVPGS_CLASS_RESET_INIT;
                break;
            case PVPDef.PVPGM_STORY:
                pvpstep = PVPDef.PVPGS_STORY_INIT;
                break;
            case PVPDef.PVPGM_UNIT_REPAIR:
                pvpstep = PVPDef.PVPGS_UNIT_REPAIR_INIT;
                break;
        }
        // The mode is set even for a value with no case above; pvpstep then keeps its old value.
        pvpmode = mode;
    }

    /// <summary>
    /// 戻る: ポップアップ・モーダルを閉じてメイン画面へ、メイン画面ならホーム画面へ
    /// </summary>
    public void DoBackView()
    {
        switch (pvpmode)
        {
            case PVPDef.PVPGM_INIT:
            case PVPDef.PVPGM_MAIN:
                // In MAIN, leaving for home is allowed only at the idle MAIN step, so presses
                // while data loads or a battle starts are ignored. In INIT it is allowed at any
                // step.
                if (pvpstep == PVPDef.PVPGS_MAIN || pvpmode == PVPDef.PVPGM_INIT)
                {
                    // Clicks are locked so nothing else reacts during the fade to HomeView.
                    SetIsLockClickableObj(true);
                    mainFunction.BtnChange(MainFunction.MenuId.MenuHome);
                    sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FADE_WHITE_WHITE, 0.1f);
                }
                break;
            case PVPDef.PVPGM_ITEMEXCHANGE:
                // チャレンジメダルが減っているので取り直す
                DestroyPopup();
                ReturnToMain(PVPDef.PVPGS_MAIN_LOAD);
                break;
            case PVPDef.PVPGM_BC_RECOVERY:
                DestroyPopup();
                // After a finished purchase the cost has changed, so the data is refetched. After
                // a cancel at confirmation, the screen returns at once with buttons unlocked.
                ReturnToMain(pvpstep == PVPDef.PVPGS_BC_RECOVERY_DONE ? PVPDef.PVPGS_MAIN_LOAD : PVPDef.PVPGS_MAIN);
                break;
            default:
                DestroyPopup();
                // Covers ranking, rule, class reset, story and unit repair. DestroyPopup does
                // nothing when popupObj is already null, as it is after NotifyCloseUnitsRepair.
                ReturnToMain(PVPDef.PVPGS_MAIN);
                break;
        }
    }

    /// <summary>
    /// メイン画面に戻る
    /// </summary>
    private void ReturnToMain(int step)
    {
        pvpmode = PVPDef.PVPGM_MAIN;
        pvpstep = step;
        pvpstate = PVPDef.PVP_VIEW_STAT_NONE;
        // For MAIN_LOAD, unlocking waits until UpdateMain has finished the refetch.
        if (step == PVPDef.PVPGS_MAIN)
        {
            mainManager.BtnUnlock();
            mainFunction.LockMenuBtn(false);
        }
    }

    /// <summary>
    /// モーダルを開く. 閉じたらメイン画面へ戻る
    /// </summary>
    private void ShowModal<T>(string path) where T : BaseModal
    {
        // popupObj keeps the modal so DestroyPopup in DoBackView can remove it.
        T modal = Instantiate(Resources.Load<T>(path));
        modal.Show(CanvasTra, OnCloseModal);
        popupObj = modal.gameObject;
    }

    private void OnCloseModal(BaseModal closeModal)
    {
        // Closing a modal takes the same path as a back press, so the current mode decides whether
        // data is refetched.
        DoBackView();
    }

    /// <summary>
    /// ポップアップを開く
    /// </summary>
    private void CreatePopup<T>(string path) where T : Component
    {
        T popup = Instantiate(Resources.Load<T>(path));
        // Positioned the same way as the main screen.
        popup.transform.SetParent(CanvasTra);
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;
        popupObj = popup.gameObject;
    }

    private void DestroyPopup()
    {
        // The null check and reset make repeated calls harmless.
        if (popupObj != null)
        {
            Destroy(popupObj);
            popupObj = null;
        }
    }
    #endregion

    #region 部隊修復
    /// <summary>
    /// Flow: INIT locks the menu, CONF_INIT opens the confirmation popup, CONF waits for DONE and
    /// sends the repair, and DONE_INIT shows the result popup.
    /// </summary>
    private void UpdateUnitRepair()
    {
        switch (pvpstep)
        {
            case PVPDef.PVPGS_UNIT_REPAIR_INIT:
                pvpstate = PVPDef.PVP_VIEW_STAT_NONE;
                // The menu stays locked through the repair; ReturnToMain or the MAIN_LOAD refresh
                // unlocks it.
                mainFunction.LockMenuBtn(true);
                pvpstep = PVPDef.PVPGS_UNIT_REPAIR_CONF_INIT;
                break;

            case PVPDef.PVPGS_UNIT_REPAIR_CONF_INIT:
                // 確認ポップアップは閉じるとNotifyCloseUnitsRepairを呼ぶ
                RepairBattalionPopup confPopup = Instantiate(Resources.Load<RepairBattalionPopup>(PVPDef.PVPRepairBattalionConfPopupPrefabPath));
                confPopup.transform.SetParent(CanvasTra);
                // Gets the repair data and unit name from the home data; the answer comes back
                // through NotifyCloseUnitsRepair.
                confPopup.Init(RepairBattalionPopup.TargetScene.PVPView, resPVPBase.repair, resPVPBase.unit.name);
                popupObj = confPopup.gameObject;
                pvpstep = PVPDef.PVPGS_UNIT_REPAIR_CONF;
                break;

            case PVPDef.PVPGS_UNIT_REPAIR_CONF:
                // 修復が決まった
                if (pvpstate != PVPDef.PVP_VIEW_STAT_DONE)
                {
                    return;
                }
                if (!isConnecting)
                {
                    PostRequest(WWWDef.APIType.RepairUnitDo);
                    return;
                }
                if (!IsResponded())
                {
                    return;
                }
                if (netManager.Result != WWWDef.Result.Success)
                {
                    ConnectionError();
                    return;
                }
                pvpstate = PVPDef.PVP_VIEW_STAT_NONE;
                pvpstep = PVPDef.PVPGS_UNIT_REPAIR_DONE_INIT;
                break;

            case PVPDef.PVPGS_UNIT_REPAIR_DONE_INIT:
                // 結果ポップアップは閉じるとNotifyCloseUnitsRepairResultを呼ぶ
                RepairBattalionResultPopup resultPopup = Instantiate(Resources.Load<RepairBattalionResultPopup>(PVPDef.PVPRepairBattalionResultPopupPrefabPath));
                // Unlike the confirmation popup, this one receives the canvas through Init.
                resultPopup.Init(RepairBattalionResultPopup.TargetView.PVP, CanvasTra);
                popupObj = resultPopup.gameObject;
                pvpstep = PVPDef.PVPGS_UNIT_REPAIR_DONE;
                break;
        }
    }

    /// <summary>
    /// 部隊修復の確認ポップアップが閉じた: 修復するなら修復して結果を出し、しないならメイン画面へ戻る
    /// </summary>
    public void NotifyCloseUnitsRepair(RepairBattalionPopup.Action act)
    {
        DestroyPopup();
        // Any action other than Ok goes through DoBackView's default branch back to the main
        // screen without a refetch.
        if (act != RepairBattalionPopup.Action.Ok)
        {
            DoBackView();
            return;
        }
        // Lets UpdateUnitRepair send the repair request on the next frame.
        pvpstate = PVPDef.PVP_VIEW_STAT_DONE;
    }

    /// <summary>
    /// 部隊修復の結果ポップアップが閉じた: 部隊が変わったので戦競ホーム情報を取り直す
    /// </summary>
    public void NotifyCloseUnitsRepairResult()
    {
        DestroyPopup();
        // The unit has changed, so the home data is refetched; unlocking waits for that refresh.
        ReturnToMain(PVPDef.PVPGS_MAIN_LOAD);
    }
    #endregion

    #region 通信
    /// <summary>
    /// サーバリクエスト送信
    /// </summary>
    private void PostRequest(WWWDef.APIType type)
    {
        ShowLoadCircle();
        // Every request in this view is sent with a null parameter.
        netManager.PostRequest(type, null);
        // Steps check this flag to send their request only once.
        isConnecting = true;
    }

    /// <summary>
    /// レスポンスが返ってきたか
    /// </summary>
    private bool IsResponded()
    {
        // Polled every frame while a step waits.
        if (netManager.WWWState != WWWDef.WWWState.Finish)
        {
            return false;
        }
        // Clearing the flag here lets the next request be sent by whichever step runs next.
        isConnecting = false;
        HideLoadCircle();
        return true;
    }

    /// <summary>
    /// 通信エラー: ホーム画面へ戻る
    /// </summary>
    private void ConnectionError()
    {
        // PVPGM_COMMON has no case in Update, so no further steps run while HomeView loads.
        netManager.InitParams();
        pvpmode = PVPDef.PVPGM_COMMON;
        sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FADE_WHITE_WHITE, 0.1f);
    }
    #endregion

    #region 共通
    /// <summary>
    /// 画面上のすべてのクリック可能オブジェクトをロック・解除する
    /// </summary>
    public new void SetIsLockClickableObj(bool isLock)
    {
        // The new modifier hides the base method and makes it callable from outside this class.
        base.SetIsLockClickableObj(isLock);
    }

    public void ShowLoadCircle()
    {
        loadPanel.ShowUp(0f);
    }

    public void HideLoadCircle()
    {
        loadPanel.Hide(0f);
    }

    /// <summary>
    /// 秒数を時間表記(hh:mm:ss)に変換する
    /// </summary>
    public static string ConvertTimeSpanToString(int ts)
    {
        // Example: 3725 seconds gives h=1, m=125/60=2 and s=5, so the result is "01:02:05". More
        // than 99 hours prints more digits, so 360000 gives "100:00:00".
        int h = ts / 3600;
        int m = ts % 3600 / 60;
        int s = ts % 60;
        return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
    }
    #endregion
}
