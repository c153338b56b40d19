/*
 * Shows the status list of an event's serial codes. Awake requests the list for event id 28, then
 * collects the text fields and every HMEventSerialDataStat under popup/stats, in the order
 * GetComponentsInChildren returns them. When the response arrives, Init sorts the entries by idx,
 * writes the info and caution texts and fills the stat rows in order. It then sets isResourceLoad,
 * so DoResourceLoad steps through its states one per frame. After that, Update listens for the
 * close button, which plays the dissolve animation, and BattalionDissolveAnimationEnd switches the
 * home view to the event banner action and destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

public class HMPopupEventSerialCodeList : BasePopup {

    private HomeView main;

    private ResponseEventSerialCodeList eInfoMaster;

    private Text txtInfo;

    private Text txtCaution;

    private List<HMEventSerialDataStat> statList;

    [SerializeField]
    private UGUIMenuButton btnClose;

    /// <summary>
    /// Request body for the list call, where eid selects the event.
    /// </summary>
    public class RequestGetEventSerialList {
        public int eid;
    }

    private enum APIMode {
        None,
        GetEventSerialStat
    }
    private APIMode apiMode;

    private WWWDef.APIType api;
    private bool isAcceptedWWW = false;

    private bool isResourceLoad = false;
    private enum LoadStep {
        Start,
        Update,
        Finish
    }
    private LoadStep loadStep = LoadStep.Start;
    private EventResourceManager resourceManager = null;

    //===============================

    public HomeView Main {
        get {
            // ReferenceEquals compares the raw reference, so the scene lookup runs only while the
            // field has never been assigned.
            if (ReferenceEquals(main, null)) {
                main = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            return main;
        }
    }

    const int EventLW = 7;
    const int EventRagnaBreakSaga = 17;
    const int EventMuramasa = 28;

    protected override void Awake() {
        base.Awake();
        mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
        SendGetEventSerialListStat(EventMuramasa);

        txtInfo = transform.Find ("popup/txtInfo").GetComponent<Text> ();
        txtCaution = transform.Find ("popup/txtCaution").GetComponent<Text> ();
        var objStatS = transform.Find ("popup/stats").GetComponentsInChildren<HMEventSerialDataStat>();
		statList = new List<HMEventSerialDataStat>();
		statList = objStatS.ToList ();

		resourceManager = GetComponent<EventResourceManager>();
    }

    private void Update () {
        if (netManager.WWWState == WWWDef.WWWState.Connecting) {
            return;
        }
        // The result is handled once, because isAcceptedWWW stops the same finished result from
        // being processed on later frames.
        if (!isAcceptedWWW && netManager.WWWState == WWWDef.WWWState.Finish) {
            if (netManager.Result != WWWDef.Result.Success && netManager.Result != WWWDef.Result.SurverError) {
                OnAcceptWWWError();
            }
            if (netManager.Result == WWWDef.Result.SurverError) {
                OnAcceptWWWError();
            }
            if (netManager.Result == WWWDef.Result.Success) {
                OnAcceptWWW();
            }
        }
        // After an error isResourceLoad stays false and the close button is live at once. After a
        // response the button waits for DoResourceLoad to finish.
        if (isResourceLoad) {
            DoResourceLoad();
        } else {
            ListenCloseButton();
        }
    }

    // =========================リストボタン==============================
    private void ListenCloseButton() {
        // Only starts the closing animation; the cleanup happens in BattalionDissolveAnimationEnd.
        if (btnClose.ClickAction())
        {
            GetComponent<Animator>().Play("BattalionDissolvePopupOut");
        }
    }

    // =========================通信処理==============================

    private void SendGetEventSerialListStat(int eid) {
        apiMode = APIMode.GetEventSerialStat;
        api = WWWDef.APIType.EventSerialCodeListStat;
        // Sends the event id as the request body. api and apiMode are stored for the dispatch in
        // OnAcceptWWW.
        RequestGetEventSerialList body = new RequestGetEventSerialList();
        body.eid = eid;
        netManager.PostRequest(api, body);
        loadPanel.ShowUp();
    }

    private void OnAcceptWWW() {
        switch (api) {
            case WWWDef.APIType.EventSerialCodeListStat:     // シリアルコード取得
                if (apiMode == APIMode.GetEventSerialStat) {
                    OnAcceptEventSerialCodeListStat();
                }
                break;

        }
    }

    private void OnAcceptEventSerialCodeListStat() {
        DebugEx.Log("シリアルコード一覧状態取得");
        string str = netManager.GetReponsJSON();
        ResponseEventSerialCodeList eInfo = JsonUtil.Deserialize<ResponseEventSerialCodeList>(str);
        Init(eInfo);
        loadPanel.Hide();
        isAcceptedWWW = true;
    }

    private void OnAcceptWWWError() {
        DebugEx.Log("イベント取得エラー");
        loadPanel.Hide();
        isAcceptedWWW = true;
    }

    // =========================UI操作==============================


    /// <summary>
    /// UIを閉じる
    /// </summary>
    public override void Close() {
        GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    }

    /// <summary>
    /// UIの初期化・更新を行う
    /// </summary>
    public void Init(ResponseEventSerialCodeList eInfo) {
        if (eInfo == null) {
            isResourceLoad = true;
            return;
        }
		eInfoMaster = eInfo;
        // Sorts ascending by idx, so entries with idx 3, 1, 2 end up as 1, 2, 3.
        System.Comparison<EventSerialCodeStat> list=(a, b) => a.idx - b.idx;
        List<EventSerialCodeStat> lst = new List<EventSerialCodeStat>();
        lst.AddRange(eInfo.ser);
		lst.Sort(list);
		// eInfoMaster is the same object as eInfo, so eInfo.ser below reads the sorted array.
		eInfoMaster.ser = lst.ToArray ();

		txtInfo.text = eInfo.info;
		txtCaution.text = eInfo.caution;
		int listCnt = 0;
		// Fills rows until either the rows or the entries run out. For example, four rows and two
		// entries set rows 0 and 1 and leave rows 2 and 3 unchanged.
		foreach( var item in statList )
		{
			if( listCnt >= eInfo.ser.Length ) break;
			// データをセットする
			item.SetValue( eInfo.ser[listCnt] );

			listCnt++;
		}

        isResourceLoad = true;
    }

    // =========================リソースロード関連==============================
    /// <summary>
    /// リソースロード・Prefab化を行う。
    /// </summary>
    private void DoResourceLoad() {
        // Each case ends with break or return, so one step runs per frame. Start, Update and
        // Finish take at least three frames, or two when resourceManager is null.
        switch (loadStep) {
            case LoadStep.Start:
                loadPanel.ShowUp();
                // リソース読み込みに必要な情報があれば開始する
                if (resourceManager == null) {
                    loadStep = LoadStep.Finish;
                    return;
                }
                loadStep = LoadStep.Update;
                break;

            case LoadStep.Update: // リソースのロード開始～ロード完了まで処理が行われるのを待つ
                if (resourceManager.IsPreload()) {
                    resourceManager.Release();     // ロード処理を抜ける前に、Loaderリストの開放を行う。
                    loadStep = LoadStep.Finish;
                }
                break;

            case LoadStep.Finish:
                loadPanel.Hide();
                // Resetting to Start lets a later Init load again, and clearing isResourceLoad
                // hands Update back to the close button.
                loadStep = LoadStep.Start;
                isResourceLoad = false;
                break;
        }
    }

    // =========================演出終了時処理==============================
    public void BattalionDissolveAnimationEnd()
    {
        Main.SwitchAdvToEventMain(EventBase.Action.PushBannerEvent);
        Main.hmstat = 6;
        Destroy(gameObject);
    }

    // =========================デバッグ用処理==============================

    private ResponseEventSerialCodeList MakeDummyResponse(int size=5)
    {
        ResponseEventSerialCodeList instance = new ResponseEventSerialCodeList();
        instance.ser = new EventSerialCodeStat[size];
        for (int ii = 0; ii < size; ii++)
        {
            instance.ser[ii] = new EventSerialCodeStat();
            instance.ser[ii].title = "タイトル" + (ii+1);
            instance.ser[ii].code = "0000-0000-0000-000" + (ii+1);
            instance.ser[ii].flg = ii % 2;
        }
        return instance;
        
    }
}
