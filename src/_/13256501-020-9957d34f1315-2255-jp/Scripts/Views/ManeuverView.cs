/*
 * Runs the maneuver screen as a state machine polled from Update. mnvmode picks the screen: 1
 * opponent selection, 2 unit selection, 5 return to HomeView, 6 start combat. mnvstep is the step
 * within that screen, and mnvstat holds the button code written from the windows, such as by
 * OpponentSelect.ActionSelBtn. Each screen posts a request and waits while isConnecting blocks the
 * machine, deserializes the stored JSON, and preloads asset bundles over several frames before
 * building its windows. The chosen opponent and unit indexes feed the start request, and the start
 * response reaches CombatView through appData.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using Quarotor.Foundation;
using Quarotor.Common.Util;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;

public class ManeuverView : BaseView
{
    //現在の演習モード
    public const int MANEUVER_VIEW_STAT_NONE = 0;

    //リソースの読み込みステップ
    private enum ResourceLoadStep
    {
        /// <summary>
        /// One step field is shared by all three loaders. GetData starts a preload, WaitResponce
        /// polls until it is finished, and End hides the load circle and goes back to GetData so
        /// the next loader starts fresh.
        /// </summary>
        GetData = 0,    //サーバにデータ取得リクエストを送る
        WaitResponce,   //レスポンスを待つ
        End,            //終了
    }

    /// <summary>
    /// Set by PostRequest and cleared when WWWManager reports Finish. While it is true, Update
    /// returns before the tutorial and the mode machine, so no step reads connectResultData too
    /// early.
    /// </summary>
    private bool isConnecting;                                  // サーバと通信している時はtrue
    /// <summary>
    /// Every GetJSON method deserializes from this string, so each must run only after its matching
    /// request has succeeded.
    /// </summary>
    private string connectResultData;                           // サーバから取得した通信結果データ

    /// <summary>
    /// Stored by PostRequest so that Update can pick the failure route, and can hide the load
    /// circle only after a successful ManeuverStart.
    /// </summary>
    Quarotor.Common.Network.WWWDef.APIType requestType;	//リクエストの種類
    [SerializeField]
    private OpponentSelect winOpponentSelect;         //演習相手選択ウィンドウ
    [SerializeField]
    private OpponentUnitDisp winOpponentUnitDisp;   //部隊選択ウィンドウ

    //演習モードのモード
    private int mnvmode;
    //演習モードのステップ
    private int mnvstep;
    //演習のステータス
    public int mnvstat;
    //演習相手選択
    public int selOpponentID;
    //演習部隊選択
    public int selUnitID;
    /// <summary>
    /// Replaced on each list response and sorted by idx; selOpponentID indexes its opponents list.
    /// </summary>
    public OpponentList opponentListData = new OpponentList();     //演習リストのデータ
    /// <summary>
    /// Replaced on each unit-list response; its unit becomes the sally unit of the start data.
    /// </summary>
    public SallyUnitInfo mnvUnitInfoData = new SallyUnitInfo();    //演習の部隊情報
	/// <summary>
	/// Filled in step 26 and handed to the next scene through appData by SwitchView(6).
	/// </summary>
	public SortieStart maneuverStartData = new SortieStart();      //演習が始まるとき

    //演習リソース読み込みウィンドウ
    private MNVResManager mnvResManager;
    /// <summary>
    /// Each manager is fetched with GetComponent from this view's own GameObject on first use and
    /// cached. If none is attached, the lookup repeats on every access and returns null.
    /// </summary>
    public MNVResManager _MNVResManager
    {
        get
        {
            if (mnvResManager == null)
            {
                mnvResManager = GetComponent<MNVResManager>();
            }
            return mnvResManager;
        }
    }
    private MNVUnitResManager mnvUnitResManager;
    public MNVUnitResManager _MNVUnitResManager
    {
        get
        {
            if (mnvUnitResManager == null)
            {
                mnvUnitResManager = GetComponent<MNVUnitResManager>();
            }
            return mnvUnitResManager;
        }
    }

    //チュートリアル用リソース読み込みウィンドウ
    private TutorialResManager tutoResManager;
    public TutorialResManager _TutoResManager
    {
        get
        {
            if (tutoResManager == null)
            {
                tutoResManager = GetComponent<TutorialResManager>();
            }
            return tutoResManager;
        }
    }
    private TutorialBase tutorialPanel;
    /// <summary>
    /// While true, Update drives the tutorial panel instead of the mode machine.
    /// </summary>
    private bool isTutorial;

    //リソース読み込みのステップ
    private ResourceLoadStep resourceLoadStep;

    // ゲーム開始直後に実行される
    void Start()
    {
        // WWWマネージャインスタンス
        netManager = WWWManager.Instance;
        // Mode, step and status all start at 0, so the first free Update enters opponent
        // selection.
        isConnecting = false;
        mainFunction = MainFunction.Instance;
        mnvmode = 0;
        mnvstep = 0;
        mnvstat = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // ##### WWW通信中（起動直後のサーバ預酢通信、ボタン操作による再通信）
        if (netManager.WWWState == WWWDef.WWWState.Finish)
        {
            // On success the JSON is stored and buttons are unlocked. The load circle is hidden
            // here only after ManeuverStart; after list requests it stays up, and the following
            // preload step hides it.
            if (netManager.Result == WWWDef.Result.Success)
            {
                connectResultData = netManager.GetReponsJSON();
                isConnecting = false;
                SetIsLockClickableObj(false);
                if (requestType == WWWDef.APIType.ManeuverStart)
                {
                    HideLoadCircle();
                }
            }
            else
            {
                // On failure the manager is reset and buttons are unlocked before rerouting. The
                // return skips the mode machine for this frame.
                netManager.InitParams();
                isConnecting = false;
                SetIsLockClickableObj(false);
                HideLoadCircle();
                switch (requestType)
                {
                    //演習相手リスト取得～
                    case WWWDef.APIType.ManeuverList:
                        {
                            // A failed opponent-list request leaves the maneuver screen for
                            // HomeView.
                            mnvmode = 5;
                            SwitchView(mnvmode);
                            break;
                        }

                    default:
                        {
                            // Any other failure goes back to opponent selection at step 13. That
                            // step reloads bundles and rebuilds the list from the opponentListData
                            // already held, without requesting the list again.
                            mnvmode = 1;
                            mnvstep = 13;
                            mnvstat = 0;
                            SwitchView(mnvmode);
                            break;
                        }
                }
                return;
            }
        }

        // ##### 通信中の場合は何もしない
        if (isConnecting)
        {
            // Nothing advances until the pending request has finished.
            return;
        }
        //チュートリアル中
        if (isTutorial)
        {
            tutorialPanel.UpdateMessage();  //テキストのアップデート
            if (tutorialPanel.ClickAction())    //クリックの処理
            {
                // When the panel's text index reaches 5 it is hidden, and the canvas lock is
                // lifted 0.5 seconds later. TutorialAfterBtnUnlock is found by its name string, so
                // renaming it breaks Invoke.
                if (tutorialPanel.TextIndex == 5)
                {
                    tutorialPanel.Hide(true);
                    isTutorial = false;
                    Invoke("TutorialAfterBtnUnlock", 0.5f);
                }
                else
                {
                    tutorialPanel.ShowNext();
                }
            }
            return;
        }
        // The first Update after Start enters opponent selection at step 10, which posts the list
        // request.
        if (mnvmode == 0)
        {
            mnvmode = 1;
            mnvstep = 10;
            SwitchView(mnvmode);
        }

        if (mnvmode == 1)
        {
            DoOpponentSelect();
        }
        else if(mnvmode == 2)
        {
            DoOpponentUnitDisp();
        }
    }

    

    //演習相手選択
    private void DoOpponentSelect()
    {
        // 10 posts the list request. 11 parses it and goes to 12 first when tuto is 1, so the
        // tutorial bundles load before the maneuver bundles in 13. 13 builds the list. 14 waits
        // for the decide code. Step 11 runs only after the request has finished, because Update
        // returns while isConnecting is set.
        switch (mnvstep)
        {
            case 10:
                {
                    //演習リストを取得
                    PostRequest(WWWDef.APIType.ManeuverList);
                    mnvstep = 11;
                    mnvstat = 0;
                    break;
                }
            case 11:
                {
                    //JSONデータの入手
                    mnvstep = 13;
                    // Step 13 is set before parsing and changed to 12 only for the tutorial. For
                    // example, tuto 1 runs 11, 12, 13; otherwise 11, 13.
                    GetJSONManeuverListData();
                    //チュートリアル中はチュートリアル用リソースを読み込む
                    if (opponentListData.tuto == 1)
                    {
                        mnvstep = 12;
                    }

                    break;
                }
            case 12:
                {
                    // 必要なアセットバンドルがロードされているかチェック
                    if (!UpdateResourceLoadingPhase_Tutorial())
                    {
                        // The return keeps mnvstep unchanged, so the same loader is polled again
                        // next frame.
                        return;
                    }
                    mnvstep = 13;
                    break;
                }
            case 13:
                {
                    // 必要なアセットバンドルがロードされているかチェック
                    if (!UpdateResourceLoadingPhase())
                    {
                        return;
                    }
                    mnvstep = 14;
                    mnvstat = 0;
                    // The opponent rows are built only once the preload has reported finished.
                    winOpponentSelect.CreateOpponentList();
                    if (opponentListData.tuto == 1)
                    {
                        SetTutorialPanel();
                        isTutorial = true;
                        // Canvases and menu buttons stay locked during the tutorial; Update's
                        // tutorial branch unlocks them once it ends.
                        SetCanvasLock(true);
                    }
                    break;
                }
            case 14:
                {
                    //選択ボタンが押された時
                    switch (mnvstat)
                    {
                        // Only the decide code leaves this step. Other values of mnvstat are left
                        // as they are, and the step keeps waiting.
                        case OpponentSelect.OPP_SEL_BTN_DECIDE:
                            {
                                mnvmode = 2;
                                mnvstep = 20;
                                mnvstat = 0;

                                SwitchView(mnvmode);

                                break;
                            }
                    }
                    break;
                }
        }
    }

    //演習部隊選択
    private void DoOpponentUnitDisp()
    {
        // 20 requests the unit list for selUnitID 0, 21 parses it, and 22 preloads unit bundles
        // and builds the player and opponent panels. 23 waits for a code. Code 1 requests the list
        // again for the current selUnitID, then 24 parses it and 25 reloads before returning to
        // 23. Code 2 posts the start request, and 26 parses it and switches to combat.
        switch (mnvstep)
        {
            case 20:
                {
                    //部隊リストを取得
                    selUnitID = 0;
                    PostRequest(WWWDef.APIType.ManeuverPlayerUnitList);
                    mnvstep = 21;
                    mnvstat = 0;
                    break;
                }
            case 21:
                {
                    //JSONデータの入手
                    mnvstep = 22;
                    GetJSONManeuverUnitInfoData();
                    break;
                }
            case 22:
                {
                    // 必要なアセットバンドルがロードされているかチェック
                    if (!UpdateResourceLoadingPhase_UnitMember())
                    {
                        return;
                    }
                    mnvstep = 23;
                    mnvstat = 0;
                    winOpponentUnitDisp.CreateDispUnit();
                    winOpponentUnitDisp.DisableManeuverStartBtn();
                    winOpponentUnitDisp.PrepareDispUnit(selUnitID);
                    winOpponentUnitDisp.CreateUnitInfo();
                    winOpponentUnitDisp.CreateOpponentUnitInfo();
                    break;
                }
            case 23:
                {
                    //選択ボタンが押された時
                    switch (mnvstat)
                    {
                        case 1:
                            {
                                PostRequest(WWWDef.APIType.ManeuverPlayerUnitList);
                                winOpponentUnitDisp.DisableManeuverStartBtn();
                                mnvstep = 24;
                                break;
                            }
                        case 2:
                            {
                                PostRequest(WWWDef.APIType.ManeuverStart);
                                mnvstep = 26;
                                break;
                            }
                    }
                    // The code is cleared after every pass through step 23, so a value other than
                    // 1 or 2 is dropped.
                    mnvstat = 0;
                    break;
                }
            case 24:
                {
                    //JSONデータの入手
                    mnvstep = 25;
                    GetJSONManeuverUnitInfoData();
                    // Reapplies the current selection to the freshly parsed data; step 25 then
                    // waits for its bundles before refreshing the unit info.
                    winOpponentUnitDisp.PrepareDispUnit(selUnitID);
                    break;
                }
            case 25:
                {
                    // 必要なアセットバンドルがロードされているかチェック
                    if (!UpdateResourceLoadingPhase_UnitMember())
                    {
                        return;
                    }
                    mnvstep = 23;
                    winOpponentUnitDisp.CreateUnitInfo();
                    break;
                }
            case 26:
                {
                    GetJSONManeuverStartData();
                    soundManager.PlayVoice(MNVUnitResManager.Instance.GetUnitVoice());
                    // Mode 6 passes maneuverStartData to appData and loads CombatView.
                    mnvmode = 6;
                    SwitchView(mnvmode);
                    break;
                }
        }
    }

    //モニターの説明文切替
    private void SwitchMonitorDescStr()
    {
        // The monitor text is set only for modes 1 and 2; any other mode leaves the previous text.
        GameObject env = GameObject.Find("Canvas_Monitor");
        if (env != null)
        {
            switch (mnvmode)
            {
                case 1:
                    env.transform.FindChild("monitor").FindChild("desc_str").GetComponent<UnityEngine.UI.Text>().text = "演習相手を選択してください";
                    break;
                case 2:
                    env.transform.FindChild("monitor").FindChild("desc_str").GetComponent<UnityEngine.UI.Text>().text = "演習に参加する部隊を選択してください";
                    break;
                default:
                    break;
            }
        }
    }

    //燃料、鋼材、弾薬の情報を更新
    public void RenewMaterialDisp(Mat renewMat)
    {
        // The material counts are stored as strings on MainFunction.
        mainFunction.PlayerFuel = renewMat.fuel.ToString();
        mainFunction.PlayerAmmo = renewMat.amm.ToString();
        mainFunction.PlayerSteel = renewMat.steel.ToString();
    }

    //戻るボタン
    public void DoBackView()
    {
        // Back from opponent selection returns home. Back from unit selection restarts at step 10,
        // so the opponent list is requested again. In any other mode the button does nothing.
        switch (mnvmode)
        {
            //演習相手戻る
            case 1:
                {
                    mnvmode = 5;
                    SwitchView(mnvmode);
                    break;
                }
            //演習部隊選択戻る
            case 2:
                {
                    mnvmode = 1;
                    mnvstep = 10;
                    mnvstat = 0;
                    SwitchView(mnvmode);
                    break;
                }
        }
    }
    
    //ウィンドウの切り替え
    private void SwitchView(int changeView)
    {
        //ホーム画面
        switch (changeView)
        {
            // Modes 5 and 6 leave the scene and return before any window is opened or closed.
            case 5:
                sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.FADE_WHITE_WHITE, 0.1f);
                return;

            case 6:
                // Buttons stay locked while the loading view takes over.
                SetIsLockClickableObj(true);
                appData.sortieStartData = maneuverStartData;
                LoadingView loadview = Instantiate( Resources.Load<LoadingView>("Prefabs/Common/View/LoadingView") );
                loadview.InitWithSceneName("CombatView");
                return;

            default:
                break;
        }

        //演習相手
        if (changeView == 1)
        {
            // Exactly one of the two windows ends up open. Closing OpponentSelect also destroys
            // its list rows.
            winOpponentSelect.Open();
            SwitchMonitorDescStr();
        }
        else
        {
            winOpponentSelect.Close();
        }

        //演習部隊指定弾薬等表示
        if (changeView == 2)
        {
            winOpponentUnitDisp.Open();
            SwitchMonitorDescStr();
            UAEventSender.SendViewCallEvent("MNVUnitSelect");
        }
        else
        {
            winOpponentUnitDisp.Close();
        }
    }
    
    //チュートリアルパネルの出力
    private void SetTutorialPanel()
    {
        tutorialPanel = Instantiate<TutorialBase>(Resources.Load<TutorialBase>("Prefabs/Tutorial/ManeuverTutorial"));
        // SetParent keeps the world transform by default, so scale and position are reset to place
        // the panel at the root's origin at unit scale.
        tutorialPanel.transform.SetParent(GlobalBox.Instance.GlobalCanvasUIRoot);
        tutorialPanel.transform.localScale = Vector3.one;
        tutorialPanel.transform.localPosition = Vector3.zero;
        tutorialPanel.ShowAndInit(TutorialDef.Section.Maneuver, _TutoResManager.GetOperatorSprite());
    }

    //全体をロック
    private void SetCanvasLock(bool isLock)
    {
        GameObject env = GameObject.Find("Canvas");
        if (env != null)
        {
            // With isLock true both canvases' GraphicRaycasters are disabled, so UI clicks stop
            // reaching them.
            env.GetComponent<GraphicRaycaster>().enabled = !isLock;
        }
        GameObject mon = GameObject.Find("Canvas_UI");
        if (mon != null)
        {
            mon.GetComponent<GraphicRaycaster>().enabled = !isLock;
        }
        mainFunction.LockMenuBtn(isLock);
    }
    private void TutorialAfterBtnUnlock()
    {
        SetCanvasLock(false);
    }

    //各ウィンドウの読み込みリソースを読み込む
    private bool UpdateResourceLoadingPhase()
    {
        // Reports true only on the call after loading finishes. The first call starts the preload
        // and returns false, and polling calls return false. If loading is done by the second
        // call, the results are false, false, true, and the step is back at GetData.
        switch (resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _MNVResManager.StartPreloadAssetBundles();
                resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_MNVResManager.IsPreloadFinished())
                {
                    resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }
        return false;
    }

    //各ウィンドウの読み込みリソースを読み込む
    private bool UpdateResourceLoadingPhase_UnitMember()
    {
        // Same three-call pattern for unit bundles. Because the step field is shared, only one
        // loader may be in progress at a time.
        switch (resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _MNVUnitResManager.StartPreloadAssetBundles();
                resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_MNVUnitResManager.IsPreloadFinished())
                {
                    resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }
        return false;
    }

    private bool UpdateResourceLoadingPhase_Tutorial()
    {
        // Same pattern for tutorial bundles. It ends at GetData, so step 13's loader starts from
        // the beginning.
        switch (resourceLoadStep)
        {
            case ResourceLoadStep.GetData:
                ShowLoadCircle();
                _TutoResManager.StartPreloadAssetBundles();
                resourceLoadStep = ResourceLoadStep.WaitResponce;
                break;
            case ResourceLoadStep.WaitResponce:
                if (_TutoResManager.IsPreloadFinished())
                {
                    resourceLoadStep = ResourceLoadStep.End;
                }
                break;
            case ResourceLoadStep.End:
                resourceLoadStep = ResourceLoadStep.GetData;
                HideLoadCircle();
                return true;
        }
        return false;
    }

    //ボタンをすべて押せないようにする
    private void SetIsLockClickableObj(bool isLock)
    {
        // The scene is searched on every call, so buttons created after a lock are not covered by
        // it.
        ClickableObj[] clickableObjList = FindObjectsOfType<ClickableObj>();
        foreach (var item in clickableObjList)
        {
            item.SetLock(isLock);
        }
    }

    public void ShowLoadCircle()
    {
        loadPanel.ShowUp(0);
    }

    public void HideLoadCircle()
    {
        loadPanel.Hide(0);
    }

    // サーバリクエスト送信
    public void PostRequest(WWWDef.APIType type)
    {
        // Buttons stay locked and the circle stays up until Update sees the manager finish. The
        // request type is stored for that check.
        SetIsLockClickableObj(true);
        ShowLoadCircle();

        switch (type)
        {
            case WWWDef.APIType.ManeuverPlayerUnitList:
                {
                    SallyUnitReq reqData = new SallyUnitReq();
                    // The server index is one-based, so selUnitID 0 is sent as idx 1.
                    reqData.idx = selUnitID + 1;
                    netManager.PostRequest(type, reqData);
                    break;
                }
            case WWWDef.APIType.ManeuverStart:
                {
                    ManeuverStartReq reqData = new ManeuverStartReq();
                    reqData.idx = selUnitID + 1;
                    // Sends the pid of the row at selOpponentID in the sorted list; for example,
                    // row 2 sends opponents[2].pid.
                    reqData.oid = opponentListData.opponents[selOpponentID].pid;
                    netManager.PostRequest(type, reqData);
                    break;
                }

            default:
                {
                    // The opponent-list request is sent with no body.
                    netManager.PostRequest(type, null);
                    break;
                }
        }
        isConnecting = true;

        //リクエストのタイプを設定
        requestType = type;
    }

    //演習リストのデータを取得
    public void GetJSONManeuverListData()
    {
        opponentListData = new OpponentList();

        opponentListData = JsonUtil.Deserialize<OpponentList>(connectResultData);


        //位置の小さい順に並び替え
        for (int i = 0; i < opponentListData.opponents.Count - 1; i++)
        {
            for (int j = i + 1; j < opponentListData.opponents.Count; j++)
            {
                if (opponentListData.opponents[i].idx > opponentListData.opponents[j].idx)
                {
                    OpponentInfo tmp = new OpponentInfo();

                    tmp = opponentListData.opponents[i];
                    opponentListData.opponents[i] = opponentListData.opponents[j];
                    opponentListData.opponents[j] = tmp;
                }
            }
        }

    }

    //マヌーバーの部隊情報取得
    public void GetJSONManeuverUnitInfoData()
    {
        mnvUnitInfoData = new SallyUnitInfo();

        mnvUnitInfoData = JsonUtil.Deserialize<SallyUnitInfo>(connectResultData);

        // Each unit-list response also refreshes the fuel, ammo and steel display.
        RenewMaterialDisp(mnvUnitInfoData.mat);
    }

    //演習始まるとき
    public void GetJSONManeuverStartData()
    {
        // json文字列をデシリアライズ（クラスをシリアライズするとクラスのメンバは所定の順番で整列される）
        maneuverStartData = new SortieStart();
        
        maneuverStartData = JsonUtil.Deserialize<SortieStart>(connectResultData);

        // The start response is completed with data held here: the parsed unit, the one-based unit
        // index, and the opponent's pid as sortieid.
        maneuverStartData.sallyUnit = mnvUnitInfoData.unit;
        maneuverStartData.sally_unit_id = selUnitID + 1;
        maneuverStartData.sortieid = opponentListData.opponents[selOpponentID].pid;
    }
}

//演習開始に必要なリクエスト
public class ManeuverStartReq
{
    public int idx;        // 選択した部隊の募集データID
    public int oid;        // 選択した相手
}

//演習相手一覧
public class OpponentList
{
    public List<OpponentInfo> opponents { get; set; }       // 演習相手リスト
    //チュートリアル用変数
    public int tuto { get; set; }    //チュートリアル中の判定 1:チュートリアル中
}

//個人の演習情報
public class OpponentInfo
{
    /// <summary>
    /// In OpponentNode, 0 shows the select button, and 2 or 3 shows the lose image.
    /// </summary>
    public int result{ get; set; }    // 演習の勝敗結果
    /// <summary>
    /// The sort key used by GetJSONManeuverListData.
    /// </summary>
    public int idx{ get; set; }    // リストの位置
    public int pid{ get; set; }    // IDの番号
    public string pl_name { get; set; }    // 提督の名前
    public string uni_name { get; set; }    // 部隊名
    public int lv{ get; set; }    // 部隊のLv
    public string title { get; set; }    // 演習相手のランク
    public List<OpponentUnitMember> member { get; set; }       // 部隊メンバーリスト
}

//演習メンバーの部隊個人固有の情報
public class OpponentUnitMember
{
    /// <summary>
    /// OpponentNode shows the banner of the member with idx 1 as the leader.
    /// </summary>
    public int idx { get; set; }    // 部隊の編成番号
    public int chid { get; set; }    // キャラのID
    public string name{ get; set; }    // 艦隊の固有名
    public int max_hp{ get; set; }    // 最大HP
    public int hp{ get; set; }    // 現在のHP
    public int uni_type { get; set; }    // そのキャラの所属 0：自分の部隊 1：敵の演習相手
    public int state { get; set; }    // キャラの状態 0:初期状態 -1:大破状態 1：出撃中
    public string img { get; set; }    // 画像名
    public int mrg { get; set; }    // 艤装の強化の数値
}
