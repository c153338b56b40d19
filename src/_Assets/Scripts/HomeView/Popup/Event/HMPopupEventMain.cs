/*
 * Drives the main event popup, which shows an event's name, info text and banner plus a set of
 * menu buttons chosen by the server. Init stores the event info, fills the texts and parses the
 * comma-separated work codes to decide which buttons appear and where. Init then sets
 * isResourceLoad, so the banner preloads over several frames before any menu clicks are accepted.
 * Update polls the shared network manager and routes each finished response once, by api type.
 * Menu clicks either write a screen number into HomeView.hmstat or switch this popup's display
 * state. The Detail and ElectionNotice states fetch text from the server into a shared scroll
 * area, and the Result state opens a modal. The close button steps back to Default, or from
 * Default plays the out animation.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class HMPopupEventMain : BasePopup {

    /// <summary>
    /// Recorded alongside api when a request is sent. OnAcceptWWW checks it only for EventRule
    /// responses.
    /// </summary>
    private enum APIMode
    {
        None = 0,
        WatchIntroduction = 1,
        GetEventRule = 2,
        GetElectionNotice = 3,
        UpdateClear = 4
    }

    /// <summary>
    /// Which panel the popup shows. Detail and ElectionNotice share the detail panel and its scroll
    /// text, and only their request differs.
    /// </summary>
    private enum EventMainState
    {
        Default,
        Detail,
        ElectionNotice,
        Result
    }

    private enum LoadStep
    {
        Start,
        Update,
        Finish
    }

    /// <summary>
    /// JSON bodies sent to the network manager or deserialized from its response text.
    /// </summary>
    [System.Serializable]
    public class JsonRequestEventMain
    {
        public int state;
    }
    [System.Serializable]
    public class JsonResponseEventMain
    {
        public string url;
    }
    [System.Serializable]
    public class JsonRequestEventRule
    {
        public int eid;
    }
    [System.Serializable]
    public class JsonRequestEventAdvWatched
    {
        public int eid;
        public int work;
    }
    [System.Serializable]
    public class JsonResponseEventRule
    {
        public string rule;
    }
    [System.Serializable]
    public class JsonResponseEventReport
    {
        public string report;
    }
	private const int EVENT_WATCH_ADV_CLOSE = 0;
	private const int EVENT_WATCH_ADV_OPEN = 1;

    /// <summary>
    /// Indices into btnMenues; the inspector order of that list must match these numbers, because
    /// both ListenMenuButtons and SetMenuButtons index by them.
    /// </summary>
    const int BTN_DETAIL = 0;
    const int BTN_AREASELECT = 1;
    const int BTN_ORDERLIST = 2;
    const int BTN_RECOVER = 3;
    const int BTN_SERIALCODE = 4;
    const int BTN_PVP = 5;
    const int BTN_LIMITED_PRODUCTION = 6;
    const int BtnSPEquipMake = 7;
    const int BtnRaid = 8;
    const int BtnElection = 9;
    const int BtnElectionNotice = 10;
    const int BtnResult = 11;

    /// <summary>
    /// Work codes as sent by the server. Each maps to one BTN_ index in SetMenuButtons, and a 0
    /// ends parsing early; codes with no case, such as 5 and 9, show nothing.
    /// </summary>
    const int CSV_SENTINEL = 0;
    const int CSV_AREASELECT = 1;
    const int CSV_ORDERLIST = 2;
    const int CSV_DETAIL = 3;
    const int CSV_RECOVER = 4;
    /// <summary>
    /// Shares the work-code numbering, but is sent as the work value of the ADV-watched request and
    /// has no menu case of its own.
    /// </summary>
    const int EVENT_ADV_WATCHED = 5;
    const int CSV_SERIALCODE = 6;
    const int CSV_PVP = 7;
    const int CSV_LIMITED_PRODUCTION = 8;
    const int CsvSPEquipMake = 10;
    const int CsvRaid = 11;
    const int CsvElection = 12;
    const int CsvElectionNotice = 13;
    const int CsvResult = 14;

    // Work情報
    private EventInfo eventInfoMaster;
    /// <summary>
    /// Menu buttons indexed by the BTN_ constants; SetMenuButtons decides which of them are active.
    /// </summary>
    [SerializeField]
    private List<UGUIMenuButton> btnMenues;
    [SerializeField]
    private UGUIMenuAddIconButton btnClose;
     
    private Text txtCaption;
    private Text txtInfo;
    private Text txtContents;

    private APIMode apiMode;
    private WWWDef.APIType api;
    private bool isAcceptedWWW = false;

    /// <summary>
    /// リソースの読み込み
    /// </summary>
    private bool isResourceLoad;
    private LoadStep loadStep = LoadStep.Start;
    private EventResourceManager resourceManager;
    private Image imgBanner;

    private GameObject goLeftPanelDefault;
    private GameObject goLeftPanelDetail;
    private GameObject goOverlay;
    private Text txtScroll;
    private EventMainState state;
    /// <summary>
    /// Scroll text position captured in Awake, and restored whenever the detail panel is opened so
    /// each fetched text starts at the top.
    /// </summary>
    private Vector2 InitScrollAreaPos;

    /// <summary>
    /// HomeView
    /// </summary>
    private HomeView refHomeView;
    public HomeView homeView
    {
        get
        {
            // ReferenceEquals checks only for a C# null. A HomeView that Unity has destroyed but
            // that is still referenced is kept, rather than looked up again.
            if (ReferenceEquals(refHomeView, null))
            {
                refHomeView = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            return refHomeView;
        }
    }


    /// <summary>
    /// 起動時の処理
    /// </summary>
    protected override void Awake()
    {
        // 親クラスの処理を呼び出し
        base.Awake();
        this.txtCaption = this.transform.Find("popup/txtCaption").GetComponent<Text>();
        this.txtInfo = this.transform.Find("popup/panelDefault/txtInfo/label").GetComponent<Text>();
        this.imgBanner = transform.Find("popup/webViewObj").GetComponent<Image>();
        this.resourceManager = GetComponent<EventResourceManager>();


        this.goLeftPanelDefault = transform.Find("popup/panelDefault").gameObject;
        this.goLeftPanelDetail = transform.Find("popup/panelDetail").gameObject;
        this.goOverlay = transform.Find("popup/popupPanelOverlay").gameObject;

        this.txtScroll = goLeftPanelDetail.transform.Find("ScrollView/Viewport/txtScroll").GetComponent<Text>();
        // Must be read before any state switch, because Detail and ElectionNotice overwrite this
        // position.
        InitScrollAreaPos = txtScroll.rectTransform.anchoredPosition;

        // Default sends no request, so this is safe to call before Init has supplied
        // eventInfoMaster.
        SwitchDispState(EventMainState.Default);


        // The close button works through a callback, not through per-frame polling like the menu
        // buttons.
        btnClose.onClick = OnClickClose;
    }

    private void Update()
    {
        // APIが取得中かチェック
        if (netManager.WWWState == WWWDef.WWWState.Connecting) return;

        // 成功時
        if (!isAcceptedWWW)
        {
            // 終了していたら、次のステップに移る
            if (netManager.WWWState == WWWDef.WWWState.Finish)
            {
                // エラーの場合
                if (netManager.Result != WWWDef.Result.Success && netManager.Result != WWWDef.Result.SurverError)
                {
                    OnAcceptWWWError();
                    // An error returns immediately, so neither the resource load nor the menus are
                    // processed on that frame.
                    return;
                }

                // サーバーエラーの場合
                if (netManager.Result == WWWDef.Result.SurverError)
                {
                    OnAcceptWWWError();
                    return;
                }

                // 成功の場合
                if (netManager.Result == WWWDef.Result.Success)
                {
                    // OnAcceptWWW leaves isAcceptedWWW false for api types it does not handle, so
                    // such a response is routed again on later frames.
                    OnAcceptWWW();
                }
            }
        }

        // リソース読み込み時はメニュー操作を受け付けない
        if (isResourceLoad)
        {
            DoResourceLoad();
        }
        else
        {
            ListenMenuButtons();
        }
    }

    /// <summary>
    /// cnt follows the list position, so a click is interpreted by the button's index in btnMenues
    /// and not by the button object itself.
    /// </summary>
    private void ListenMenuButtons()
    {
        int cnt = 0;
        foreach (UGUIMenuButton btn in btnMenues)
        {
            if (btn.ClickAction())
            {
                switch (cnt)
                {
                    case BTN_DETAIL:
                        SwitchDispState(EventMainState.Detail);
                        break;
                    case BTN_AREASELECT:
                        homeView.hmstat = 10;
                        break;
                    case BTN_ORDERLIST:
                        homeView.hmstat = 11;
                        break;
                    case BTN_RECOVER:
                        // Writes the numeric value of CsvElection, which is 12; the next case
                        // likewise writes CsvResult's value, 14.
                        homeView.hmstat = CsvElection;
                        break;
                    case BTN_SERIALCODE:
                        homeView.hmstat = CsvResult;
                        break;
                    case BTN_PVP:
                        homeView.hmstat = 15;
                        break;
                    case BTN_LIMITED_PRODUCTION:
                        homeView.hmstat = 16;
                        break;
                    case BtnSPEquipMake:
                        homeView.hmstat = 17;
                        break;
                    case BtnRaid:
                        homeView.hmstat = 18;
                        break;
                    case BtnElection:
                        homeView.hmstat = 19;
                        break;
                    case BtnElectionNotice:
                        SwitchDispState(EventMainState.ElectionNotice);
                        break;
                    case BtnResult:
                        SwitchDispState(EventMainState.Result);
                        break;
                }
            }
            cnt = cnt + 1;
        }
    }

    /// <summary>
    /// Result has no branch here; leaving that state goes through CloseCallback instead.
    /// </summary>
    private void  OnClickClose(ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();
        if (state == EventMainState.Default)
        {
            GetComponent<Animator>().Play("BattalionDissolvePopupOut");
        }
        if (state == EventMainState.Detail)
        {
            SwitchDispState(EventMainState.Default);
        }
        if (state == EventMainState.ElectionNotice)
        {
            SwitchDispState(EventMainState.Default);
        }
    }

    /// <summary>
    /// Maps a mode to its sender. None and UpdateClear send nothing.
    /// </summary>
    private void SendWWW(APIMode apiMode)
    {
        switch (apiMode)
        {
			case APIMode.WatchIntroduction:
				this.SendWatchedEventAdv(eventInfoMaster.eid);
				break;
            case APIMode.GetEventRule:
                this.SendGetEventRuleInfo();
                break;
            case APIMode.GetElectionNotice:
                this.SendGetElectionNoticeInfo();
                break;
        }
    }

	/// <summary>
	/// ADVの既読を通知する
	/// </summary>
	private void SendWatchedEventAdv(int eid)
	{
		DebugEx.Log("API送信：ADV既読チェック確認送信");

		this.apiMode = APIMode.WatchIntroduction;
		this.api = WWWDef.APIType.EventAdvWatched;

		JsonRequestEventAdvWatched data = new JsonRequestEventAdvWatched();
		data.eid = eid;
		data.work = EVENT_ADV_WATCHED;
        // adv is cleared locally before the request goes out, so a later banner load does not send
        // the notice again.
        this.eventInfoMaster.adv = 0;
		// Reopens response routing for this request; unlike the other senders, it does not show
		// the loading panel.
		this.isAcceptedWWW = false;

		// API送信
		this.netManager.PostRequest<JsonRequestEventAdvWatched>(Quarotor.Common.Network.WWWDef.APIType.EventAdvWatched, data);

	}

    /// <summary>
    /// イベントルール情報を取得する
    /// </summary>
    private void SendGetEventRuleInfo()
    {
        this.apiMode = APIMode.GetEventRule;
        this.api = WWWDef.APIType.EventRule;

        JsonRequestEventRule data = new JsonRequestEventRule();
        data.eid = eventInfoMaster.eid;
        // API送信
        this.netManager.PostRequest(this.api, data);
        this.isAcceptedWWW = false;

        loadPanel.ShowUp();
    }

    /// <summary>
    /// 選挙速報情報を取得する
    /// </summary>
    private void SendGetElectionNoticeInfo()
    {
        // apiMode is set the same as for the rule request. EventReport responses are routed by api
        // alone, so apiMode is not consulted for them.
        this.apiMode = APIMode.GetEventRule;
        this.api = WWWDef.APIType.EventReport;

        JsonRequestEventRule data = new JsonRequestEventRule();
        data.eid = eventInfoMaster.eid;
        // API送信
        this.netManager.PostRequest(this.api, data);
        this.isAcceptedWWW = false;

        loadPanel.ShowUp();
    }

    /// <summary>
    /// 成功処理
    /// </summary>
    private void OnAcceptWWW()
    {
        // EventReport and EventRule are the only api values handled; a WatchIntroduction mode is
        // acted on only if the api is EventRule.
        switch (api)
        {
            case WWWDef.APIType.EventReport:
                OnAcceptElectionNoticeInfo();
                break;
            case WWWDef.APIType.EventRule:
                if (apiMode == APIMode.WatchIntroduction)
                {
                    OnAcceptFinishedIntroduction();
                }

                if (apiMode == APIMode.GetEventRule)
                {
                    OnAcceptEventRuleInfo();
                }
                break;

        }
    }
    private void OnAcceptFinishedIntroduction()
    {
        DebugEx.Log("イベント終了通知完了");

        loadPanel.Hide();

		this.isAcceptedWWW = true;
    }
    private void OnAcceptEventRuleInfo()
    {
        DebugEx.Log("イベント情報取得レスポンス");

        // JSONを取得
        string json = this.netManager.GetReponsJSON();

        JsonResponseEventRule ret = JsonUtil.Deserialize<JsonResponseEventRule>(json);

        // A newline is prefixed to the text, and the rect height is then set to the text's
        // preferred height so the scroll view's content fits it.
        txtScroll.text = "\n" + ret.rule;
        var sizeDelta = txtScroll.rectTransform.sizeDelta;
        sizeDelta.y = txtScroll.preferredHeight;
        txtScroll.rectTransform.sizeDelta = sizeDelta;
        loadPanel.Hide();
        this.isAcceptedWWW = true;
    }

    private void OnAcceptElectionNoticeInfo()
    {
        DebugEx.Log("選挙速報取得レスポンス");

        // JSONを取得
        string json = this.netManager.GetReponsJSON();

        JsonResponseEventReport ret = JsonUtil.Deserialize<JsonResponseEventReport>(json);

        txtScroll.text = "\n" + ret.report;
        var sizeDelta = txtScroll.rectTransform.sizeDelta;
        sizeDelta.y = txtScroll.preferredHeight;
        txtScroll.rectTransform.sizeDelta = sizeDelta;
        loadPanel.Hide();
        this.isAcceptedWWW = true;
    }

    /// <summary>
    /// 致命的なエラー(通信エラー等)
    /// </summary>
    private void OnAcceptWWWError()
    {
        DebugEx.Log("イベント取得エラー");

        // Any failed request drops the popup back to the Default panel.
        SwitchDispState(EventMainState.Default);
        loadPanel.Hide();
        this.isAcceptedWWW = true;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="eInfo"></param>
    public void Init(EventInfo eInfo)
    {
        // Null info leaves isResourceLoad false, so no banner is loaded and the menus are polled
        // at once.
        if (eInfo == null)
        {
            isResourceLoad = false;
            DebugEx.Log("イベント情報なし");
            return;
        }

        eventInfoMaster = eInfo;
        // イベント名
        txtCaption.text = eInfo.name;

        // イベント情報
        txtInfo.text = InterpretNewLine(eInfo.info);

        // Buttons are configured before isResourceLoad is set, so they are already laid out while
        // the banner loads.
        SetMenuButtons(eInfo.work);

        // Starts the banner load in DoResourceLoad on the next Update.
        isResourceLoad = true;
    }

    /// <summary>
    /// "<BR>" "<br>" を"\n" に変換
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    private string InterpretNewLine(string text)
    {
        // Only these two exact casings are replaced; a mixed case such as "<Br>" stays in the
        // text.
        string ret = text.Replace("<BR>", "\n");
        ret = ret.Replace("<br>", "\n");
        return ret;
    }

    /// <summary>
    /// Work情報によってステータスを反映させる
    /// </summary>
    /// <param name="work"></param>
    private void SetMenuButtons(string work)
    {
        // A null or empty work string returns before any button is hidden, so the buttons keep
        // whatever visibility the prefab gives them.
        if (work == null || work == string.Empty)
        {
            return;
        }

        // ステータスをバラす
        string[] worksStrs = work.Split(',');

        List<int> works = new List<int>();
        if (worksStrs == null || worksStrs.Length <= 0)
        {
            return;
        }

        foreach (string str in worksStrs)
        {
            // int.Parse throws on an entry that is not a number, such as the empty item in "1,,2",
            // and does so before any button is hidden.
            works.Add(int.Parse(str));
        }

        // いったん全メニューボタン非表示
        foreach (UGUIMenuButton btn in btnMenues)
        {
            btn.gameObject.SetActive(false);
        }

        // 表示するメニューボタンを精査する
        List<UGUIMenuButton> disps = new List<UGUIMenuButton>();

        // Buttons are shown in work order. For example, "3,1,0,4" shows Detail first and
        // AreaSelect second, then stops at the 0, so Recover never appears.
        for (int ii = 0; ii < works.Count; ii++)
        {
            switch (works[ii])
            {
                case CSV_SENTINEL:
                    // Setting ii to Count ends the loop after this iteration.
                    ii = works.Count;
                    break;
                case CSV_AREASELECT:
                    btnMenues[BTN_AREASELECT].gameObject.SetActive(true);
                    disps.Add(btnMenues[BTN_AREASELECT]);
                    break;
                case CSV_ORDERLIST:
                    btnMenues[BTN_ORDERLIST].gameObject.SetActive(true);
                    disps.Add(btnMenues[BTN_ORDERLIST]);
                    break;
                case CSV_DETAIL:
                    btnMenues[BTN_DETAIL].gameObject.SetActive(true);
                    disps.Add(btnMenues[BTN_DETAIL]);
                    break;
                case CSV_RECOVER:
                    btnMenues[BTN_RECOVER].gameObject.SetActive(true);
                    disps.Add(btnMenues[BTN_RECOVER]);
                    break;
                case CSV_SERIALCODE:
                    btnMenues[BTN_SERIALCODE].gameObject.SetActive(true);
                    disps.Add(btnMenues[BTN_SERIALCODE]);
                    break;
                case CSV_PVP:
                    btnMenues[BTN_PVP].gameObject.SetActive(true);
                    disps.Add(btnMenues[BTN_PVP]);
                    // PVP stays visible but is disabled while the player is below level 10.
                    if (appData.playerPersonalData.lv < 10)
                    {
                        btnMenues[BTN_PVP].IsEnable = false;
                    }
                    break;
                case CSV_LIMITED_PRODUCTION:
                    btnMenues[BTN_LIMITED_PRODUCTION].gameObject.SetActive(true);
                    disps.Add(btnMenues[BTN_LIMITED_PRODUCTION]);
                    break;
                case CsvSPEquipMake:
                    btnMenues[BtnSPEquipMake].gameObject.SetActive(true);
                    disps.Add(btnMenues[BtnSPEquipMake]);
                    break;
                case CsvRaid:
                    btnMenues[BtnRaid].gameObject.SetActive(true);
                    disps.Add(btnMenues[BtnRaid]);
                    break;
                case CsvElection:
                    btnMenues[BtnElection].gameObject.SetActive(true);
                    disps.Add(btnMenues[BtnElection]);
                    break;
                case CsvElectionNotice:
                    btnMenues[BtnElectionNotice].gameObject.SetActive(true);
                    disps.Add(btnMenues[BtnElectionNotice]);
                    break;
                case CsvResult:
                    btnMenues[BtnResult].gameObject.SetActive(true);
                    disps.Add(btnMenues[BtnResult]);
                    break;
            }
        }

        // View上の位置情報を正規化する
        SetMenuPosition(disps);
    }

    /// <summary>
    /// メニュー情報を再配置する
    /// </summary>
    private void SetMenuPosition(List<UGUIMenuButton> menues)
    {
        // Only counts 1 to 5 have layouts, each spacing the buttons evenly downward. Zero or more
        // than five buttons keep their prefab positions, and a duplicated code counts the same
        // button twice.
        switch (menues.Count)
        {
            case 1:
                menues[0].transform.localPosition = new Vector3(0, -106, 0);
                break;
            case 2:
                menues[0].transform.localPosition = new Vector3(0, -56, 0);
                menues[1].transform.localPosition = new Vector3(0, -168, 0);
                break;
            case 3:
                menues[0].transform.localPosition = new Vector3(0, -32, 0);
                menues[1].transform.localPosition = new Vector3(0, -112, 0);
                menues[2].transform.localPosition = new Vector3(0, -192, 0);
                break;
            case 4:
                menues[0].transform.localPosition = new Vector3(0, -0, 0);
                menues[1].transform.localPosition = new Vector3(0, -75, 0);
                menues[2].transform.localPosition = new Vector3(0, -150, 0);
                menues[3].transform.localPosition = new Vector3(0, -225, 0);
                break;
            case 5:
                foreach (UGUIMenuButton menu in menues)
                {
                    // With five buttons, each is scaled to 0.75 and they are spaced 60 apart
                    // instead of 75.
                    menu.transform.localScale = 0.75f * Vector3.one;
                }
                menues[0].transform.localPosition = new Vector3(0, 0, 0);
                menues[1].transform.localPosition = new Vector3(0, -60, 0);
                menues[2].transform.localPosition = new Vector3(0, -120, 0);
                menues[3].transform.localPosition = new Vector3(0, -180, 0);
                menues[4].transform.localPosition = new Vector3(0, -240, 0);
                break;
        }
    }

    /// <summary>
    /// リソースの読み込み
    /// </summary>
    private void DoResourceLoad()
    {
        switch (loadStep)
        {
            case LoadStep.Start:
                imgBanner.gameObject.SetActive(false);
                loadPanel.ShowUp();
                // Without a resource manager, Finish runs on the next frame and the banner keeps
                // its existing sprite.
                if (resourceManager == null)
                {
                    loadStep = LoadStep.Finish;
                }
                else
                {
                    resourceManager.StartPreloadEventMainBanner(eventInfoMaster.eid);
                    loadStep = LoadStep.Update;
                }
                break;
            case LoadStep.Update:
                // Polled every frame until the preload reports done; the sprite itself is read in
                // Finish on the next frame.
                if (resourceManager.IsPreload())
                {
                    resourceManager.Release();
                    loadStep = LoadStep.Finish;
                }
                break;
            case LoadStep.Finish:
                loadPanel.Hide();
                if (resourceManager != null)
                {
                    imgBanner.sprite = resourceManager.GetAssetSprite();
                }
                // The banner is re-shown even when no sprite was loaded.
                imgBanner.gameObject.SetActive(true);
                loadStep = LoadStep.Start;
                isResourceLoad = false;
                // The ADV-watched notice waits until the banner is shown. SendWatchedEventAdv
                // clears adv, so the notice is sent at most once per Init.
                if (eventInfoMaster.adv == 1)
                {
                    SendWatchedEventAdv(eventInfoMaster.eid);
                }
                break;
        }
    }

    private void SwitchDispState(EventMainState state)
    {
        switch (state)
        {
            case EventMainState.Default:
                goLeftPanelDefault.SetActive(true);
                goLeftPanelDetail.SetActive(false);
                goOverlay.SetActive(true);
                // Default shows the close icon, while Detail and ElectionNotice show a return
                // icon, matching what OnClickClose does in each state.
                btnClose.IconImage.sprite = Resources.Load<Sprite>("Images/HomeView/Event/event_buttonicon_close");
                break;
            case EventMainState.Detail:
                goLeftPanelDefault.SetActive(false);
                goLeftPanelDetail.SetActive(true);
                goOverlay.SetActive(false);
                txtScroll.rectTransform.anchoredPosition = InitScrollAreaPos;
                btnClose.IconImage.sprite = Resources.Load<Sprite>("Images/HomeView/Event/event_buttonicon_return");
                // The rules are fetched again on every entry to Detail; the reply overwrites the
                // shared scroll text.
                SendGetEventRuleInfo();
                break;
            case EventMainState.ElectionNotice:
                goLeftPanelDefault.SetActive(false);
                goLeftPanelDetail.SetActive(true);
                goOverlay.SetActive(false);
                txtScroll.rectTransform.anchoredPosition = InitScrollAreaPos;
                btnClose.IconImage.sprite = Resources.Load<Sprite>("Images/HomeView/Event/event_buttonicon_return");
                SendGetElectionNoticeInfo();
                break;
            case EventMainState.Result:
                goLeftPanelDefault.SetActive(false);

                // Result hides only the default panel and leaves the detail panel and overlay as
                // they were, then opens the result modal over this popup.
                var modal = Instantiate(Resources.Load<HMPopupEventResult>("Prefabs/HomeView/Popup/EventPopup/ResultDispPopup"));
                modal.Show(this.transform, CloseCallback);
                // The close button is marked while the modal is open, and CloseCallback clears the
                // mark again.
                btnClose.IsUsed = true;
                break;
        }
        // The state is recorded after the switch, so OnClickClose and later calls see the new
        // state.
        this.state = state;
    }

    /// <summary>
    /// Destroys the modal and returns to Default, which also restores the default panel that Result
    /// hid.
    /// </summary>
    private void CloseCallback(BaseModal modal)
    {
        btnClose.IsUsed = false;
        GameObject.Destroy(modal.gameObject);
        SwitchDispState(EventMainState.Default);
    }

    /// <summary>
    /// 待機画面アニメーション終了
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        // Writes 6 into hmstat and destroys this popup, completing the close that the out
        // animation began.
        homeView.hmstat = 6;
        Destroy(this.gameObject);
    }
}
