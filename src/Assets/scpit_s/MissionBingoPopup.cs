/*
 * Drives the mission-bingo popup: it requests the bingo state from the server, preloads the icon
 * and unit images it needs, then plays a timed reveal sequence before letting the player close the
 * popup. Update is the only driver, and its gates run in order: first the network result, then the
 * resource-load step machine, then the close button, then MissionBingoProcess. MissionBingoProcess
 * advances one bingoStep per call and waits on timeTrigger between steps. Each step sets the
 * trigger's delay for the next one. performBtnList and objList carry buttons and cloned reward
 * rows from one step to a later one. PermitMisBtnList ends the sequence, enables the close button
 * and tells HomeView whether another bingo card follows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Common.DataStore;
using Quarotor.Common.Resource;

public class MissionBingoPopup : BasePopup
{
    // view
    private HomeView main;
    private UGUIMenuButton closeBtn;
    private Text refCardNum;
    private Text refTitleTxt;
    private Image refBGBubble;
    private Image refCmpRewarImg;
    private Image refCardImg;
    private GameObject refItemGetObj;
    private Transform refGetItemTrans;
    private RectTransform refBaseRectT;
    private Transform refGetItemTransform;
    private GameObject refMisCmpItemObj;
    private GameObject refBingoObj;
    private Text refRwdFuelTxt;
    private Text refRwdAmmTxt;
    private Text refRwdSteelTxt;
    private Animator refBingoAnimator;
    private Animator refAllCmpRewardCnt;
    private Text refAllCmpMessageTxt;
    private GameObject refAllCmpNextMes;
    private Animator refBGAnimator;
    private Image refAllCmpSDImg;
    private Animator refAllCmpSDAnimator;
    [SerializeField]
    private Transform missionBtns;

    private int userLv;

    /// <summary>
    /// Each property below finds its object once and caches it; paths are relative to this popup's
    /// transform under "popup/", so renaming a child in the prefab breaks the matching getter at
    /// first use.
    /// </summary>
    public HomeView Main
    {
        get
        {
            if (main == null)
            {
                main = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            return main;
        }
    }
    public UGUIMenuButton CloseBtn
    {
        get
        {
            if (closeBtn == null)
            {
                closeBtn = transform.FindChild("popup/popupCloseBtn").GetComponent<UGUIMenuButton>();
            }
            return closeBtn;
        }
    }
    public Text CardNum
    {
        get
        {
            if (refCardNum == null)
            {
                refCardNum = transform.FindChild("popup/CardNum").GetComponent<Text>();
            }
            return refCardNum;
        }
    }
    public Text TitleTxt
    {
        get
        {
            if (refTitleTxt == null)
            {
                refTitleTxt = transform.FindChild("popup/popupMsg").GetComponent<Text>();
            }
            return refTitleTxt;
        }
    }
    public Image BGBubble
    {
        get
        {
            if (refBGBubble == null)
            {
                refBGBubble = transform.FindChild("popup/AllCmpReward/BG").GetComponent<Image>();
            }
            return refBGBubble;
        }
    }
    public Image CmpRewardImg
    {
        get
        {
            if (refCmpRewarImg == null)
            {
                refCmpRewarImg = transform.FindChild("popup/AllCmpReward/CmpReward").GetComponent<Image>();
            }
            return refCmpRewarImg;
        }
    }
    public Image CardImg
    {
        get
        {
            if (refCardImg == null)
            {
                refCardImg = transform.FindChild("popup/Card").GetComponent<Image>();
            }
            return refCardImg;
        }
    }
    public GameObject ItemGetObj
    {
        get
        {
            if (refItemGetObj == null)
            {
                refItemGetObj = transform.FindChild("popup/ItemGet").gameObject;
            }
            return refItemGetObj;
        }
    }
    /// <summary>
    /// Resolved through ItemGetObj, so reading this also caches the ItemGet panel.
    /// </summary>
    public Transform GetItemTrans
    {
        get
        {
            if(refGetItemTrans == null)
            {
                refGetItemTrans = ItemGetObj.transform.FindChild("GetText");
            }
            return refGetItemTrans;
        }
    }
    public RectTransform BaseRectT
    {
        get
        {
            if (refBaseRectT == null)
            {
                refBaseRectT = ItemGetObj.transform.FindChild("Base").GetComponent<RectTransform>();
            }
            return refBaseRectT;
        }
    }
    public Transform GetItemTransform
    {
        get
        {
            if (refGetItemTransform == null)
            {
                refGetItemTransform = ItemGetObj.transform.FindChild("GetItem");
            }
            return refGetItemTransform;
        }
    }
    /// <summary>
    /// Template row that MisAchieveGetItem clones once per rewarded panel; the template itself is
    /// never placed or destroyed by this class.
    /// </summary>
    public GameObject MisCmoItemObj
    {
        get
        {
            if (refMisCmpItemObj == null)
            {
                refMisCmpItemObj = GetItemTransform.FindChild("Reward").gameObject;
            }
            return refMisCmpItemObj;
        }
    }
    public GameObject BingoObj
    {
        get
        {
            if (refBingoObj == null)
            {
                refBingoObj = transform.FindChild("popup/Bingo").gameObject;
            }
            return refBingoObj;
        }
    }
    public Text RwdFuelTxt
    {
        get
        {
            if (refRwdFuelTxt == null)
            {
                refRwdFuelTxt = BingoObj.transform.FindChild("Reward/Fuel/Label").GetComponent<Text>();
            }
            return refRwdFuelTxt;
        }
    }
    public Text RwdAmmTxt
    {
        get
        {
            if (refRwdAmmTxt == null)
            {
                refRwdAmmTxt = BingoObj.transform.FindChild("Reward/Amm/Label").GetComponent<Text>();
            }
            return refRwdAmmTxt;
        }
    }
    public Text RwdSteelTxt
    {
        get
        {
            if (refRwdSteelTxt == null)
            {
                refRwdSteelTxt = BingoObj.transform.FindChild("Reward/Steel/Label").GetComponent<Text>();
            }
            return refRwdSteelTxt;
        }
    }
    public Animator BingoAnimator
    {
        get
        {
            if (refBingoAnimator == null)
            {
                refBingoAnimator = BingoObj.GetComponent<Animator>();
            }
            return refBingoAnimator;
        }
    }
    public Animator AllCmpRewardCnt
    {
        get
        {
            if (refAllCmpRewardCnt == null)
            {
                refAllCmpRewardCnt = transform.FindChild("popup/AllCmpReward").GetComponent<Animator>();
            }
            return refAllCmpRewardCnt;
        }
    }
    public Text AllCmpMessageTxt
    {
        get
        {
            if (refAllCmpMessageTxt == null)
            {
                refAllCmpMessageTxt = transform.FindChild("popup/AllCmpReward/MessageWindow/Message").GetComponent<Text>();
            }
            return refAllCmpMessageTxt;
        }

    }
    public GameObject AllCmpNextMes
    {
        get
        {
            if (refAllCmpNextMes == null)
            {
                refAllCmpNextMes = transform.FindChild("popup/AllCmpReward/NextMessage").gameObject;
            }
            return refAllCmpNextMes;
        }
    }
    public Animator BGAnimator
    {
        get
        {
            if (refBGAnimator == null)
            {
                refBGAnimator = BGBubble.GetComponent<Animator>();
            }
            return refBGAnimator;
        }
    }
    public Image AllCmpSDImg
    {
        get
        {
            if (refAllCmpSDImg == null)
            {
                refAllCmpSDImg = transform.FindChild("popup/AllCmpReward/CmpRewardSD").GetComponent<Image>();
            }
            return refAllCmpSDImg;
        }
    }
    public Animator AllCmpSDAnimator
    {
        get
        {
            if(refAllCmpSDAnimator == null)
            {
                refAllCmpSDAnimator = AllCmpSDImg.GetComponent<Animator>();
            }
            return refAllCmpSDAnimator;
        }       
    }
    public int UserLV
    {
        get
        {
            return userLv;
        }
        set
        {
            userLv = value;
        }
    }
    /// <summary>
    /// Animator state hashes computed once so Animator.Play can be called with an int instead of
    /// hashing the state name on every call.
    /// </summary>
    readonly int HashBingoPerformanceAnim = Animator.StringToHash("Performance");
    readonly int HashBingoPerformAnim = Animator.StringToHash("Perform");
    readonly int HashBGMoveAnim = Animator.StringToHash("Move");
    readonly int HashSDJumpAnim = Animator.StringToHash("Jump");
    /// <summary>
    /// Once true, MissionBingoProcess stops waiting on timeTrigger; it is set only by
    /// PermitMisBtnList, after bingoStep has reached wait.
    /// </summary>
    private bool isPerformEnd = false;
    // service
    private WWWDef.APIType api;
    /// <summary>
    /// Holds the nine panel buttons in creation order, so index i is the panel the server calls idx
    /// i+1.
    /// </summary>
    private List<MissionBingoBtn> missionBtnList = new List<MissionBingoBtn>();
    /// <summary>
    /// First holds the buttons that open in this visit, then is replaced by the stamped buttons in
    /// BingoPeformStump, and is emptied in BingoPerformEnd.
    /// </summary>
    private List<MissionBingoBtn> performBtnList = new List<MissionBingoBtn>();
    /// <summary>
    /// Reward rows cloned for the item panel; MisAchievePerform destroys and clears them.
    /// </summary>
    private List<GameObject> objList = new List<GameObject>();
    private bool isAcceptedWWW = false;
    private bool isLoadABData = false;
    /// <summary>
    /// Delay between sequence steps; MissionBingoProcess does nothing until it reports IsEnd.
    /// </summary>
    private TimeTrigger timeTrigger = new TimeTrigger();
    private ResMissionBingoInfo resMBInfo = new ResMissionBingoInfo();
    /// <summary>
    /// Current position in the reveal sequence; Start sets it to reflection, so the sequence begins
    /// as soon as resources finish loading.
    /// </summary>
    private HMDefine.BingoStep bingoStep;
    private MissionBingoResouceManager resourceManager;
    public List<AudioClip> misBngSEList;

    /// <summary>
    /// Values index misBngSEList, so clips must be assigned in this order: openPanel at 0,
    /// stumpPush at 1.
    /// </summary>
    public enum misBngSE
    {
        openPanel,
        stumpPush,
    }

    HMDefine.LoadStep loadStep;

    /// <summary>
    /// resourceManager is taken from the same GameObject before the base class runs its own Awake.
    /// </summary>
    protected override void Awake()
    {
        resourceManager = GetComponent<MissionBingoResouceManager>();
        base.Awake();
    }

    // Use this for initialization
    private void Start()
    {
        // A zero delay lets the first sequence step run as soon as loading finishes.
        timeTrigger.Set(0);
        isPerformEnd = false;
        soundManager.PlayBGM(GenAudioRes.BGMClips.Remodel);

        loadPanel.ShowUp(0f);//リソース読み込みはじめる
        SendWWWMissionBingo();
        isLoadABData = false;
        // Builds the nine buttons from a prefab, placing button i at HMDefine.missionPanelPos[i]
        // and giving each a back reference to this popup.
        for (int i = 0; i < 9; i++)
        {
            MissionBingoBtn btn = Instantiate(Resources.Load<MissionBingoBtn>("Prefabs/HomeView/Popup/MissionBtn"));
            btn.transform.SetParent(missionBtns);
            btn.transform.localScale = Vector3.one;
            btn.transform.localPosition = HMDefine.missionPanelPos[i];
            btn.misPopup = this;
            missionBtnList.Add(btn);
        }

        // 進行度を初期化
        bingoStep = HMDefine.BingoStep.reflection;

        // The close button stays disabled through the whole sequence; PermitMisBtnList flips both
        // flags.
        CloseBtn.IsUsed = true;
        CloseBtn.IsEnable = false;

    }

    // Update is called once per frame
    private void Update()
    {
        // 初回のServer通信の結果の受け取り
        if (netManager.WWWState == WWWDef.WWWState.Finish)
        {
            // Timeout and server error leave the popup by reloading the HomeView scene; any other
            // result is ignored here.
            switch (netManager.Result)
            {
                case WWWDef.Result.TimeOut:							// 通信タイムアウト
                case WWWDef.Result.SurverError:						// サーバーエラー
                    OnAcceptWWWError();
                    break;
                case WWWDef.Result.Success:							// 通信成功
                    OnAcceptWWW();
                    break;
            }

        }

        // ResServer通信完了
        if (!isAcceptedWWW)
        {
            // Nothing below runs until OnAcceptMissionBingo has stored the response.
            return;
        }
        // リソースのData受け取りがまだの場合
        if (!isLoadABData)
        {
            // One load step per frame; the rest of Update waits until the step machine reaches
            // Finish.
            ResoucesIconLoad();
            return;
        }
        // ポップアップクローズボタン押下判定
        if (CloseBtn.ClickAction())
        {
            // Only starts the closing animation; BattalionDissolveAnimationEnd does the state
            // change and resource release.
            GetComponent<Animator>().Play("BattalionDissolvePopupOut");
        }
        // ミッションビンゴ演出
        MissionBingoProcess();

    }

    /// <summary>
    /// WWW通信をdatastoreで発行
    /// </summary>
    private void SendWWWMissionBingo()
    {
        // Records which request is in flight so OnAcceptWWW can route the response.
        api = WWWDef.APIType.MissionBingoGet;
        this.netManager.PostRequest(api);

        // Cleared so Update holds off on loading and the sequence until the response arrives.
        isAcceptedWWW = false;
    }

    /// <summary>
    /// WWW通信の結果受け取り
    /// </summary>
    private void OnAcceptWWW()
    {
        // Only MissionBingoGet is handled; a success for any other api value does nothing.
        switch (api)
        {
            case WWWDef.APIType.MissionBingoGet:
                OnAcceptMissionBingo();
                break;
        }

    }

    /// <summary>
    /// ビンゴ情報取得のレスポンス受け取り.
    /// </summary>
    private void OnAcceptMissionBingo()
    {
        // The whole reply is deserialized into resMBInfo, which every later step reads.
        string res = this.netManager.GetReponsJSON();
        resMBInfo = JsonUtil.Deserialize<ResMissionBingoInfo>(res);
        // Setting loadStep to Start together with this flag hands control to ResoucesIconLoad on
        // the next frame.
        isAcceptedWWW = true;
        loadStep = HMDefine.LoadStep.Start;// ResLoadフローへ進む
    }

    /// <summary>
    /// WWWエラー
    /// </summary>
    private void OnAcceptWWWError()
    {
        //１フレーム待とうと思っていたがうまく動かないので渡す。
        sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.BlackoutOut, 0.1F);
    }

    /// <summary>
    /// リソース読み込み
    /// </summary>
    private void ResoucesIconLoad()
    {
        // Step machine polled from Update: Start kicks off the bundle load, Load polls it each
        // frame, Finish hides the load panel and opens the sequence, and None does nothing.
        switch (loadStep)
        {
            case HMDefine.LoadStep.Start:
                // The same pnl list and cmp object must be passed to both calls, because the
                // manager reads results back in the order they were queued.
                resourceManager.StartPreloadIcons(resMBInfo.pnl, resMBInfo.cmp);
                loadStep = HMDefine.LoadStep.Load;
                break;
            case HMDefine.LoadStep.Load:
                // Stays on Load until the manager reports success; any other load state just
                // retries next frame.
                if (resourceManager.IsPreloadIconsFinished(resMBInfo.pnl, resMBInfo.cmp))
                {
                    loadStep = HMDefine.LoadStep.Finish;
                }
                break;
            case HMDefine.LoadStep.Finish:
                // Moving to None makes later calls no-ops if they happen.
                loadStep = HMDefine.LoadStep.None;
                // まずロード画面を隠す
                loadPanel.Hide(0f);//リソース読み込み終わる

                // From the next frame on, Update moves past loading to the close button check and
                // MissionBingoProcess.
                isLoadABData = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ビンゴデータの反映
    /// </summary>
    private void MBInfoUpdate()
    {
        ((Behaviour)CardNum).enabled = true;
        // Shows the card number, for example no 3 becomes "No.3".
        CardNum.text = "No." + resMBInfo.no.ToString();
        ((Behaviour)CardImg).enabled = true;
        // Card, stand and SD sprites come from the manager's preload, so this must run after
        // IsPreloadIconsFinished has returned true.
        CardImg.sprite = MissionBingoResouceManager.Instance.GetCard();
        ((Behaviour)TitleTxt).enabled = true;
        // Panel colour is looked up by card number, so resMBInfo.no must be a valid index into
        // HMDefine.bubbleBGColor.
        TitleTxt.text = resMBInfo.info;
        ((Behaviour)BGBubble).enabled = true;
        ((Graphic)BGBubble).color = HMDefine.bubbleBGColor[resMBInfo.no];
        ((Behaviour)CmpRewardImg).enabled = true;
        // The stand image sits on the completion-reward panel; the SD image is set now but only
        // enabled in AllCmpPerform.
        CmpRewardImg.sprite = MissionBingoResouceManager.Instance.GetRewardUnit();
        AllCmpSDImg.sprite = MissionBingoResouceManager.Instance.GetRewardSDUnit();

        // Server panel idx is 1-based, so idx 1 updates missionBtnList[0] and idx 9 updates
        // missionBtnList[8].
        for (int i = 0; i < resMBInfo.pnl.Count; i++)
        {
            missionBtnList[resMBInfo.pnl[i].idx - 1].UpdateMission(resMBInfo.pnl[i], MissionBingoResouceManager.Instance.GetIconSprite(resMBInfo.pnl[i].id), resMBInfo.no);
        }
        // Passes the response's rct and sht.num on to HomeView.
        Main.ResetRewardBtnState(resMBInfo.rct);
        Main.SetMisBingoNumber(resMBInfo.sht.num);

    }

    /// <summary>
    /// ビンゴ進行処理
    /// </summary>
    private void MissionBingoProcess()
    {
        // ビンゴ演出にいったん一区切りが見えるまで待機
        if (!isPerformEnd && !timeTrigger.IsEnd())
        {
            // Returns early while the previous step's delay is still running, unless the sequence
            // has already ended.
            return;
        }
        // Each case does its work and picks the next step; the next call runs it once timeTrigger
        // expires.
        switch (bingoStep)
        {
            case HMDefine.BingoStep.init:
                break;

            // Fills the card from the response, then waits half a second before the item step.
            case HMDefine.BingoStep.reflection:
                MBInfoUpdate();
                timeTrigger.Set(0.5f);
                bingoStep = HMDefine.BingoStep.misAchieveGetItem;
                break;

            // The next step is set before the call so MisAchieveGetItem can override it with wait
            // when no panel qualifies.
            case HMDefine.BingoStep.misAchieveGetItem:
                bingoStep = HMDefine.BingoStep.pnlAchievePerform;	// 次の進行へ
                MisAchieveGetItem();			// アイテムの表示
                break;

            // Opens the panels gathered in performBtnList and waits one second.
            case HMDefine.BingoStep.pnlAchievePerform:
                MisAchievePerform();
                bingoStep = HMDefine.BingoStep.bingoStumpPerfom;
                break;

            // The next step is set before the call so BingoPeformStump can switch to wait when
            // there is no bingo.
            case HMDefine.BingoStep.bingoStumpPerfom:
                // Same ordering reason as above.
                bingoStep = HMDefine.BingoStep.bingoStumpSE;	// 次の進行へ
                BingoPeformStump();		// スタンプ演出
                break;

            // Plays the stamp sound and waits half a second before showing the bingo rewards.
            case HMDefine.BingoStep.bingoStumpSE:			// スタンプ音
                BingoPlaySE();
                bingoStep = HMDefine.BingoStep.bingoGetItem;	// 次の進行へ
                break;

            case HMDefine.BingoStep.bingoGetItem:
                BingoPerformGetItem();
                bingoStep = HMDefine.BingoStep.binegoPerformEnd;
                break;

            // After clearing the stamps, cmp.cmp 0 ends the sequence here; any other value goes on
            // to the completion-reward steps.
            case HMDefine.BingoStep.binegoPerformEnd:
                BingoPerformEnd();

                // Zero means no completion reward, so the sequence ends.
                if (resMBInfo.cmp.cmp == 0)
                {
                    // 仲間完成報酬ないなら終了
                    bingoStep = HMDefine.BingoStep.wait;	// 次の進行へ
                    PermitMisBtnList();
                }
                else
                {
                    bingoStep = HMDefine.BingoStep.AllCmpPlaySE;	// 次の進行へ
                }
                break;

            // Plays the completion jingle and waits one second before the completion panel.
            case HMDefine.BingoStep.AllCmpPlaySE:
                AllCmpPlaySE();					// 仲間完成フレーズ
                bingoStep = HMDefine.BingoStep.AllComp;         // 次の進行へ
                break;
            // Shows the completion panel, then ends the sequence in the same call.
            case HMDefine.BingoStep.AllComp:
                AllCmpPerform();				// パネル非表示
                bingoStep = HMDefine.BingoStep.wait;			// 次の進行へ
                PermitMisBtnList();
                break;

            // Idle end state; with isPerformEnd set, each frame comes here and does nothing.
            case HMDefine.BingoStep.wait:
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 完成アイテムを順番に表示する.
    /// </summary>
    private void MisAchieveGetItem()
    {
        // Collects only panels whose state is 1; these are the ones that get a reward row and an
        // opening animation.
        performBtnList.Clear();
        for (int i = 0; i < resMBInfo.pnl.Count; i++)
        {
            int state = resMBInfo.pnl[i].state;
            if (state != 1)
            {
                continue;
            }
            // 演出を行いたいパネル格納
            this.performBtnList.Add(missionBtnList[resMBInfo.pnl[i].idx - 1]);
        }
        // 演出をしたいパネルが無ければ終了
        if (performBtnList.Count < 1)
        {
            // With no such panel the rest of the sequence, including any bingo stamp, is skipped
            // and the popup is released.
            bingoStep = HMDefine.BingoStep.wait;
            PermitMisBtnList();
            return;
        }

        // アイテム取得ベースパネルON
        ItemGetObj.SetActive(true);

        // The base is reset to its default size and then grown once per row below, so repeat
        // visits do not keep growing it.
        BaseRectT.sizeDelta = HMDefine.MisItemBaseDefSize;
        // Moves the heading up by half a row height per extra row; with 3 rows it sits at 2 *
        // MisItemBaseHalfHeight + MisItemBaseAdjus.y.
        float moveY = (performBtnList.Count - 1) * HMDefine.MisItemBaseHalfHeight + HMDefine.MisItemBaseAdjus.y;
        GetItemTrans.localPosition = new Vector2(0, moveY);

        // Each row is a clone of the template, parented under GetItem and kept in objList for
        // later destruction.
        for (int i = 0; i < performBtnList.Count; i++)
        {
            // Adds MisItemBaseAdjus to the base size per row, so 3 rows make it default + 3 *
            // MisItemBaseAdjus.
            BaseRectT.sizeDelta += HMDefine.MisItemBaseAdjus;
            GameObject obj = Instantiate<GameObject>(MisCmoItemObj);
            obj.SetActive(true);
            this.objList.Add(obj);
            obj.transform.SetParent(this.GetItemTransform);
            obj.transform.localScale = Vector3.one;
            // Rows are stacked 60 units apart from the top; with 3 rows they sit at 2H, 2H - 60
            // and 2H - 120, where H is MisItemBaseHalfHeight.
            moveY = (performBtnList.Count - 1) * HMDefine.MisItemBaseHalfHeight - i * 60;
            obj.transform.localPosition = new Vector2(0, moveY);
            ((Transform)obj.transform.FindChild("Image")).GetComponent<Image>().sprite = performBtnList[i].RewardImg();
            ((Transform)obj.transform.FindChild("Label")).GetComponent<Text>().text = performBtnList[i].RewardTxt.text;
            // The delay is the same 3 seconds for every row, so the step waits 3 seconds in total,
            // not 3 per row.
            timeTrigger.Set(3f);

            // The jingle call runs once per row, all within the same frame.
            soundManager.PlayJingle(GenAudioRes.JingleClip.ArmDevelopFinish);
        }
    }

    /// <summary>
    /// ミッションパネルの演出を行う
    /// </summary>
    private void MisAchievePerform()
    {
        // Hides the item panel and destroys the cloned rows before the panels open.
        ItemGetObj.SetActive(false);
        for (int i = 0; i < objList.Count; i++)
        {
            Destroy(this.objList[i]);
        }
        objList.Clear();
        // Opens only the buttons kept by MisAchieveGetItem.
        for (int i = 0; i < performBtnList.Count; i++)
        {
            performBtnList[i].OpenPanelAnim();
        }
        // One sound is played for the whole batch, not one per panel.
        soundManager.PlaySE(misBngSEList[(int)misBngSE.openPanel]);
        timeTrigger.Set(1f);
    }

    /// <summary>
    /// Stamps every panel that lies on any completed bingo line; each bng.line entry is a
    /// comma-separated list of panel idx values.
    /// </summary>
    private void BingoPeformStump()
    {
        // A bng.num below 1 means no bingo, so the sequence ends here.
        if (resMBInfo.bng.num < 1)
        {
            PermitMisBtnList();
            bingoStep = HMDefine.BingoStep.wait;
            return;
        }
        // Merges all lines into distinct panel numbers; for lines "1,2,3" and "3,5,7" the result
        // is 1, 2, 3, 5, 7, since 3 is added only once.
        List<int> stumpPanelId = new List<int>();
        for (int i = 0; i < resMBInfo.bng.line.Length; i++)
        {
            string id = resMBInfo.bng.line[i];
            // int.Parse below throws if an entry is not a plain integer.
            string[] split = id.Split(char.Parse(","));
            if (split == null || split.Length <= 0)
            {
                continue;
            }
            foreach (var str in split)
            {
                // Linear scan for duplicates, which is enough for nine panels.
                List<int> ret = stumpPanelId.FindAll(n => n == int.Parse(str));
                if (ret.Count < 1)
                {
                    stumpPanelId.Add(int.Parse(str));
                }
            }
        }
        // performBtnList now switches from the opened panels to the stamped ones, so
        // BingoPerformEnd stops the right animations.
        this.performBtnList.Clear();
        for (int i = 0; i < stumpPanelId.Count; i++)
        {
            this.performBtnList.Add(this.missionBtnList[stumpPanelId[i] - 1]);
            this.missionBtnList[stumpPanelId[i] - 1].StartStumpAnim(true);
        }
        // Waits one second before the stamp sound.
        timeTrigger.Set(1f);
    }

    /// <summary>
    /// Separate step, so the stamp sound plays one second after the stamp animation starts.
    /// </summary>
    private void BingoPlaySE()
    {
        soundManager.PlaySE(misBngSEList[(int)misBngSE.stumpPush]);
        timeTrigger.Set(0.5f);
    }

    /// <summary>
    /// Shows the bingo reward panel with fuel, ammo and steel counts, and waits four seconds.
    /// </summary>
    private void BingoPerformGetItem()
    {
        soundManager.PlayJingle(GenAudioRes.JingleClip.ArmMakeSuccess);
        this.BingoObj.SetActive(true);
        // Builds labels like "燃料×100" from the raw amounts.
        this.RwdFuelTxt.text = "燃料×" + this.resMBInfo.bng.fuel;
        this.RwdAmmTxt.text = "弾薬×" + this.resMBInfo.bng.amm;
        this.RwdSteelTxt.text = "鋼材×" + this.resMBInfo.bng.steel;

        // Plays the bingo panel's "Performance" state through its cached hash.
        this.BingoAnimator.Play(HashBingoPerformanceAnim);

        // Four-second delay before BingoPerformEnd clears the panel.
        timeTrigger.Set(4f);
    }

    /// <summary>
    /// Stops each stamp animation started in BingoPeformStump, empties the list and hides the bingo
    /// panel; the zero delay lets the next step run on the next call.
    /// </summary>
    private void BingoPerformEnd()
    {
        for (int i = 0; i < this.performBtnList.Count; i++)
        {
            this.performBtnList[i].StartStumpAnim(false);
        }
        this.performBtnList.Clear();

        BingoObj.SetActive(false);
        timeTrigger.Set(0);
    }

    /// <summary>
    /// Plays the completion jingle and waits one second before the panel step.
    /// </summary>
    private void AllCmpPlaySE()
    {
        soundManager.PlayJingle(GenAudioRes.JingleClip.GetUnit);
        timeTrigger.Set(1f);
    }

    /// <summary>
    /// The card is replaced by the completion panel, so all nine panel buttons are destroyed.
    /// </summary>
    private void AllCmpPerform()
    {
        // missionBtnList is cleared after this loop, so the PermitMisBtnList call that follows has
        // no buttons left to enable.
        for (int i = 0; i < missionBtnList.Count; i++)
        {
            Destroy(missionBtnList[i].gameObject);
        }
        // Message is the reward text from cmp.rwd followed by a fixed sentence on a new line.
        AllCmpMessageTxt.text = resMBInfo.cmp.rwd + "\nが仲間になりました！";
        AllCmpSDImg.enabled = true;
        missionBtnList.Clear();

        BGAnimator.Play(HashBGMoveAnim);
        AllCmpRewardCnt.Play(HashBingoPerformAnim);
        AllCmpSDAnimator.Play(HashSDJumpAnim);

        // Any non-zero cmp.next shows the next-card message; zero leaves it hidden.
        int nextFlg = resMBInfo.cmp.next;
        switch (nextFlg)
        {
            case 0:
                break;

            default:
                AllCmpNextMes.SetActive(true);
                break;
        }

        // 完成パネル演出後に飛ばす
        timeTrigger.Set(3f);
    }

    /// <summary>
    /// Ends the sequence: it enables any remaining panel buttons and the close button, and sets
    /// isPerformEnd so later frames skip the timer wait.
    /// </summary>
    private void PermitMisBtnList()
    {
        // Enables the buttons that still exist; after AllCmpPerform the list is empty and this
        // loop does nothing.
        for (int i = 0; i < missionBtnList.Count; i++)
        {
            missionBtnList[i].PermitBtn();
        }
        // IsEnable and IsUsed are flipped together, the reverse of the setup in Start.
        CloseBtn.IsEnable = true;
        CloseBtn.IsUsed = false;
        // With this set, MissionBingoProcess no longer waits on timeTrigger.
        isPerformEnd = true;
        // isNextBingo is false only when next is 0 and cmp is 1; every other combination sets it
        // true.
        int nextFlg = resMBInfo.cmp.next;
        switch (nextFlg)
        {
            case 0:
                if (resMBInfo.cmp.cmp == 1)
                {
                    Main.isNextBingo = false;
                }
                else
                {
                    Main.isNextBingo = true;
                }
                break;
            default:
                Main.isNextBingo = true;
                break;
        }
    }

    /// <summary>
    /// Hands control back to HomeView by setting hmstat to 6, restores the main menu BGM and
    /// unloads the preloaded textures through the manager.
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        Main.hmstat = 6;
        soundManager.PlayBGM(GenAudioRes.BGMClips.MainMenu);

        // リソースを解放
        MissionBingoResouceManager.Instance.ReleaseIcon();
    }
}
