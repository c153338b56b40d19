/*
 * Runs the title screen as a per-frame state machine in Update, with popup and panel callbacks
 * setting the next step. On smartphones an attention panel comes first; then a player check
 * request, the CRC list and a random unit's title voice are loaded before the overlay fades in and
 * the buttons respond. After the start button, a preload (skipped on web builds) leads to
 * StartStepDecision, which picks name input or takeover, session start, the prologue or the next
 * scene from appData. One shared timeCounter times every fade, so each timed step expects it reset
 * to zero first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using Quarotor.Common.Purchase;
using Quarotor.Common.GUI;

public class TitleView : BaseView
{
    /// <summary>
    /// WaitAny is -3, so Attention is -2, WaitPFID -1 and InitConnectionStart 0. Steps that return
    /// or do nothing in Update wait for a callback to change viewStep.
    /// </summary>
    private enum ViewStep
    {
        WaitAny = -3,
        Attention,
        WaitPFID,
        InitConnectionStart,
        InitConnectionWait,
        WaitCRCList,
        WaitResIDList,
        LoadStartVoice,
        WaitFadeIn,
        WaitStart,
        WaitPreLoadStep,
        PreLoadCheck,
        PreLoadEnd,
        PFTakeover,
        InputName,
        Takeover,
        GetSessionID,
        FadeOut,
        WaitPrologueAsset,
        Prologue,
        Finish,
    }

    // フェードアウトするタイム
    [SerializeField]
    private float startOverlayFadeTime = 2f;
    // OverLayのアルファ0.5までにかかる時間
    [SerializeField]
    private float halfOverlayFadeTime = 0.5f;
    // 暗転までの時間
    [SerializeField]
    private float blackOutTime = 2f;
    // プロローグ画像が現れるまで待ち時間
    [SerializeField]
    private float prologueWaitTime = 3f;
    // プロローグ背景画像が消えるまでの時間
    [SerializeField]
    private float prologueBackTime = 5f;
    // プレリリース表記時間
    [SerializeField]
    private float attentionStayTime = 3f;

    string voiceResID = string.Empty;
    string voiceBundlePath = string.Empty;

    // ui root
    Transform uiRoot = null;
    // Overlay
    Image imgOverlay = null;
    // ゲームスタートボタン
    UGUIMenuButton btnGameStart = null;
    // キャッシュ削除ボタン
    UGUIMenuButton btnCacheDel = null;
    // データ削除ボタン
    UGUIMenuButton btnDataDel = null;
    // 引継ぎボタン
    UGUIMenuButton btnTakeover = null;

    // アセットバンドルプリロードプレハブ
    AssetBundlePreloader preLoader = null;
    // ユーザー名入力ポップアップ
    NameInputPopup namePopup = null;
    // 引継ぎポップアップ
    TakeoverPopup takeoverPopup = null;

    // ストーリー画像
    StoryScroller storyScroller = null;

    GeneralConfirmPopup cacheDelConfirmPopup = null;

    string platformID = string.Empty;

    //Android用のログイン失敗エラーポップアップ
    GeneralInfoPopup openSocialErrorPopup = null;

    PFTakeoverPopup pfTakeoverPopup = null;

    Transform versionInfo = null;
    Text lblVersionCode = null;
    Transform icdInfo = null;
    Text lblIcd = null;
    AttentionText attentionPanel = null;

    public string PlatformID { get { return this.platformID; } }

    protected override void Awake()
    {
        base.Awake();

        uiRoot = transform.FindChild("mainCanvas").FindChild("basePanel");

        imgOverlay = uiRoot.FindChild("imgOverlay").GetComponent<Image>();
        // The screen starts fully covered; WaitFadeIn later lowers the overlay to transparent.
        imgOverlay.SetAlpha(1f);

        btnGameStart = uiRoot.FindChild("btnGameStart").GetComponent<UGUIMenuButton>();
        btnCacheDel = uiRoot.FindChild("btnCacheDel").GetComponent<UGUIMenuButton>();
        btnDataDel = uiRoot.FindChild("btnDataDel").GetComponent<UGUIMenuButton>();
        btnTakeover = uiRoot.FindChild("btnTakeover").GetComponent<UGUIMenuButton>();

        // The cache delete button is kept hidden on web builds, and WaitStart and
        // TakeoverPopupCallBack skip it there too.
        if (CommonDef.IsWebApp(true))
        {
            btnCacheDel.gameObject.SetActive(false);
        }

        //Webビルドでは引継ぎを表示するので非表示
        btnDataDel.gameObject.SetActive(false);

        //version
        versionInfo = uiRoot.FindChild("versionInfo");
        lblVersionCode = versionInfo.FindChild("lblVersionCode").GetComponent<Text>();
        // appData and the other managers used here are members of BaseView, set up before this
        // after base.Awake.
        lblVersionCode.text = appData.AppVersionCode;
        
        icdInfo = uiRoot.FindChild("icdInfo");
        lblIcd = icdInfo.FindChild("lblIcd").GetComponent<Text>();
    }

    // 現在のステップ
    ViewStep viewStep = ViewStep.InitConnectionStart;
    /// <summary>
    /// Shared by every timed step (attention, fades, prologue); each path resets it before a step
    /// that counts from zero.
    /// </summary>
    float timeCounter = 0f;
    void Start()
    {
        timeCounter = 0f;
        viewStep = ViewStep.InitConnectionStart;
        platformID = string.Empty;

        //スマホ版の場合はアテンションパネルを表示
        if (CommonDef.IsSmartPhoneApp())
        {
            CreateAttentionPanel();
            // Update does nothing until AttentionStateChanged reports Stay, and the connection
            // only starts when the panel reports Finish.
            viewStep = ViewStep.WaitAny;
        }

        soundManager.StopBGM();
    }

    AudioClip voiceStartUp = null;
    AudioClip voiceLoading = null;

    void Update()
    {
        ABDef.LoadState state = ABDef.LoadState.Ready;

        switch (viewStep)
        {
            case ViewStep.WaitAny:
                return;
            case ViewStep.Attention:
                // Runs only after the panel reports Stay; a tap ends the wait early, and the step
                // then idles until the panel reports Finish.
                if (this.timeCounter < attentionStayTime)
                {
                    this.timeCounter += Time.deltaTime;
                    if (timeCounter >= attentionStayTime || inputManager.GetSingleTouchUp())
                    {
                        attentionPanel.Hide();
                        timeCounter = 0f;
                        viewStep = ViewStep.WaitAny;
                    }
                }
                break;
            case ViewStep.WaitPFID:
                return;

            case ViewStep.InitConnectionStart:
                // platformID stays empty unless ReseivedYMUserID has stored a successful user ID.
                PlayerCheckRequest req = new PlayerCheckRequest();

                req.pfid = platformID;
                netManager.PostRequest<PlayerCheckRequest>(WWWDef.APIType.PlayerCheck, req);
                
                loadPanel.ShowUp(0f);
                viewStep = ViewStep.InitConnectionWait;
                break;
            case ViewStep.InitConnectionWait:
                // Polled each frame until the request ends; a failure goes back to
                // InitConnectionStart, which sends the request again on the next frame.
                if (netManager.WWWState == WWWDef.WWWState.Finish)
                {
                    if (netManager.Result == WWWDef.Result.Success)
                    {
                        //iCDコード初期化
                        if (string.IsNullOrEmpty(appData.savedata.icd))
                        {
                            // Without a saved code the code label is hidden; otherwise it shows
                            // the code and starts the purchase side with it.
                            icdInfo.gameObject.SetActive(false);
                        }
                        else
                        {
                            lblIcd.text = "Code:" + appData.savedata.icd;
                            PurchaseQooApp.Instance.initBossGame(appData.savedata.icd);
                        }

                        if (string.IsNullOrEmpty(appData.PlayerID))
                        {
                            UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto010);
                        }
                        // This if has no braces, so it guards only the login event; the CRC list
                        // load below runs on every successful check.
                        if (string.IsNullOrEmpty(appData.SessionID))
                        UAEventSender.SendLoginEvent(string.IsNullOrEmpty(appData.PlayerID));
                        //CRCリストを読み込む
                        bundleManager.StartCoroutine(bundleManager.LoadCRCList(false));
                        viewStep = ViewStep.WaitCRCList;
                    }
                    else
                    {
                        //再トライとする。
                        viewStep = ViewStep.InitConnectionStart;
                    }
                }
                break;
            case ViewStep.WaitCRCList:
                // The unit ID list bundle is requested only once the CRC list is loaded.
                if (bundleManager.IsLoadedCRCList)
                {
                    //ボイスを読み込む
                    bundleManager.LoadAssetBundle("/Other/unitresidlist", false);
                    viewStep = ViewStep.WaitResIDList;
                }
                break;
            case ViewStep.WaitResIDList:
                state = bundleManager.UpdateLoadState();
                if (state == ABDef.LoadState.Success)
                {
                    // The text asset is split into one unit ID per line, and the \r strip below
                    // handles CRLF files; the loader list is released once the text is read.
                    string[] unitIDList = bundleManager.LoaderList["/Other/unitresidlist"]
                        .GetBundleAssets<TextAsset>()[0]
                        .text
                        .Split('\n');
                    bundleManager.ReleaseLoaderList();
                    // Random.Range with integers excludes the upper bound, so any line index can
                    // be chosen.
                    int id = UnityEngine.Random.Range(0, unitIDList.Length);
                    voiceResID = unitIDList[id].Replace("\r", string.Empty);
                    string voiceBase = voiceResID + VoiceDef.VoiceClass._title_voice;
                    voiceBase = VoiceDef.ConvertAssetBaseName(voiceBase);
                    voiceBundlePath = VoiceDef.GetVoiceRootPath(voiceResID) + voiceBase;
                    
                    bundleManager.LoadAssetBundle(voiceBundlePath, true);
                    viewStep = ViewStep.LoadStartVoice;
                }
                else if (state == ABDef.LoadState.Error)
                {
                    DebugEx.Log("ResourceLoad Error");
                }

                break;
            case ViewStep.LoadStartVoice:
                state = bundleManager.UpdateLoadState();
                
                if (state == ABDef.LoadState.Success)
                {
                    // Both clips come from the same bundle, so they are read before
                    // ReleaseLoaderList drops its loaders.
                    voiceStartUp = bundleManager.LoaderList[voiceBundlePath]
                        .GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceResID,
                        VoiceDef.VoiceType._title));
                    voiceLoading = bundleManager.LoaderList[voiceBundlePath]
                        .GetAsset<AudioClip>(VoiceDef.GetVoiceClipName(voiceResID,
                        VoiceDef.VoiceType._loading));
                    bundleManager.ReleaseLoaderList();
                    soundManager.PlayVoice(voiceStartUp);
                    loadPanel.Hide(0.2f);
                    viewStep = ViewStep.WaitFadeIn;
                }
                else if (state == ABDef.LoadState.Error)
                {
                    DebugEx.Log("ResourceLoad Error");
                }
                break;
            case ViewStep.WaitFadeIn:
                // Alpha falls as 1 - t / startOverlayFadeTime; with 2 seconds, t = 0.5 gives 0.75.
                // At the end it is clamped to 0 and the buttons take input.
                if (timeCounter < startOverlayFadeTime)
                {
                    timeCounter += Time.deltaTime;
                    if (timeCounter >= startOverlayFadeTime)
                    {
                        timeCounter = startOverlayFadeTime;
                        imgOverlay.SetAlpha(0f);
                        //ボタン表示
                        viewStep = ViewStep.WaitStart;

                        break;
                    }
                    else
                    {
                        imgOverlay.SetAlpha(1f - timeCounter / startOverlayFadeTime);
                    }
                }
                break;
            case ViewStep.WaitStart:
                // Start is checked before cache delete and takeover, so only one button is handled
                // per frame. Starting removes the cache and data buttons at once, while start and
                // takeover fade out in the next step.
                if (btnGameStart.ClickAction())
                {
                    this.viewStep = ViewStep.WaitPreLoadStep;
                    this.timeCounter = 0f;
                    Destroy(btnCacheDel.gameObject);
                    Destroy(btnDataDel.gameObject);
                   
                }
                else if (!CommonDef.IsWebApp(true) && btnCacheDel.ClickAction())
                {
                    btnGameStart.gameObject.SetActive(false);
                    btnCacheDel.gameObject.SetActive(false);
                    btnTakeover.gameObject.SetActive(false);
                    // The buttons are hidden while the confirm popup is open; CacheDelPopCallBack
                    // shows them again.
                    cacheDelConfirmPopup = Instantiate<GeneralConfirmPopup>(Resources.Load<GeneralConfirmPopup>("Prefabs/TitleView/CacheDeleteConfirmPopup"));
                    cacheDelConfirmPopup.transform.SetParent(uiRoot);
                    cacheDelConfirmPopup.transform.localScale = Vector3.one;
                    cacheDelConfirmPopup.transform.localPosition = Vector3.zero;
                    cacheDelConfirmPopup.Show(CacheDelPopCallBack);
                }
                else if (btnTakeover.ClickAction())
                {
                    btnGameStart.gameObject.SetActive(false);
                    btnCacheDel.gameObject.SetActive(false);
                    btnDataDel.gameObject.SetActive(false);
                    btnTakeover.gameObject.SetActive(false);
                    takeoverPopup = GameObject.Instantiate<TakeoverPopup>(Resources.Load<TakeoverPopup>("Prefabs/Takeover/TakeoverPopup"));
                    takeoverPopup.name = "TakeoverPopup";
                    takeoverPopup.transform.SetParent(this.uiRoot);
                    takeoverPopup.transform.localScale = Vector3.one;
                    takeoverPopup.transform.localPosition = Vector3.zero;
                    takeoverPopup.Show(this.TakeoverPopupCallBack);
                    // Update idles in Takeover until TakeoverPopupCallBack puts the screen back in
                    // WaitStart.
                    this.viewStep = ViewStep.Takeover;
                }
                break;
            case ViewStep.WaitPreLoadStep:
                // Over halfOverlayFadeTime the buttons fade out and the overlay darkens to half;
                // with 0.5 seconds, t = 0.25 gives buttons at 0.5 and overlay at 0.25.
                if (timeCounter < halfOverlayFadeTime)
                {
                    timeCounter += Time.deltaTime;
                    if (timeCounter >= halfOverlayFadeTime)
                    {
                        timeCounter = halfOverlayFadeTime;
                        imgOverlay.SetAlpha(0.5f);
                        // Unity's Destroy takes effect after the current frame, so the alpha calls
                        // below still reach this button.
                        Destroy(btnGameStart.gameObject);
                        if (CommonDef.IsWebApp(true))
                        {
                            //プレロードチェックは行わない
                            StartStepDecision();
                        }
                        else
                        {
                            //プレロードチェック
                            this.preLoader = GameObject.Instantiate<AssetBundlePreloader>(Resources.Load<AssetBundlePreloader>("Prefabs/TitleView/AssetBundlePreloader"));
                            this.preLoader.transform.SetParent(this.uiRoot);
                            this.preLoader.transform.localScale = Vector3.one;
                            Vector3 pos = Vector3.zero;
                            this.preLoader.transform.localPosition = pos;
                            this.preLoader.StartPreloader();
                            //ボイスを再生
                            soundManager.PlayVoice(voiceLoading);
                            this.viewStep = ViewStep.PreLoadCheck;
                        }
                    }
                    btnGameStart.ButtonImage.SetAlpha(1f - timeCounter / halfOverlayFadeTime);
                    btnGameStart.Label.SetAlpha(1f - timeCounter / halfOverlayFadeTime);
                    btnTakeover.ButtonImage.SetAlpha(1f - timeCounter / halfOverlayFadeTime);
                    btnTakeover.Label.SetAlpha(1f - timeCounter / halfOverlayFadeTime);
                    imgOverlay.SetAlpha(0.5f * (timeCounter / halfOverlayFadeTime));
                }
                break;
            case ViewStep.PreLoadCheck:
                // ボイスが鳴り終わっていない場合
                if (!soundManager.SourceVoice.isPlaying && inputManager.GetSingleTouchUp())
                {
                    // もう一度再生
                    soundManager.PlayVoice(voiceLoading);
                }

                // The preloader is polled each frame; true means it has finished, and only then is
                // it destroyed.
                if (this.preLoader.UpdateLoaderStep() == true)
                {
                    Destroy(this.preLoader.gameObject);
                    this.viewStep = ViewStep.PreLoadEnd;
                }
                break;
            case ViewStep.PreLoadEnd:
                // ボイス停止
                soundManager.StopVoice();
                StartStepDecision();
                break;
            // PFTakeover, InputName and Takeover wait on popup callbacks that call
            // StartStepDecision or restore WaitStart.
            case ViewStep.PFTakeover:
                break;
            case ViewStep.InputName:
                break;
            case ViewStep.Takeover:
                break;
            case ViewStep.FadeOut:
                // The overlay goes from the 0.5 left by WaitPreLoadStep up to 1; with 2 seconds, t
                // = 1 gives 0.75. Because the break inside the if leaves the switch, the last
                // frame skips the alpha line below.
                if (timeCounter < blackOutTime)
                {
                    timeCounter += Time.deltaTime;
                    if (timeCounter >= blackOutTime)
                    {
                        timeCounter = blackOutTime;
                        imgOverlay.SetAlpha(1f);
                        // Resetting here lets the Prologue step time its fade from zero.
                        timeCounter = 0f;
                        StartPrologue();
                        viewStep = ViewStep.Prologue;
                        break;
                    }
                }
                imgOverlay.SetAlpha(0.5f + 0.5f * (timeCounter / blackOutTime));
                break;
            case ViewStep.WaitPrologueAsset:
                ABDef.LoadState ls = bundleManager.UpdateLoadState();

                if (ls == ABDef.LoadState.Success)
                {
                    viewStep = ViewStep.FadeOut;
                    loadPanel.Hide(0.1f);
                }
                else if (ls == ABDef.LoadState.Error)
                {
                    bundleManager.ReleaseLoaderList();
                    bundleManager.LoadAssetBundle("/Prefabs/TitleView/PrologueBack", false);
                }
                break;
            case ViewStep.Prologue:
                // The overlay stays black for prologueWaitTime, then fades over prologueBackTime;
                // with 3 and 5 seconds, t = 5.5 gives 1 - 2.5 / 5 = 0.5.
                if (timeCounter < prologueBackTime + prologueWaitTime)
                {
                    timeCounter += Time.deltaTime;
                    if (timeCounter >= prologueWaitTime)
                    {
                        if (timeCounter >= prologueBackTime+ prologueWaitTime)
                        {
                            timeCounter = prologueBackTime + prologueWaitTime;
                            imgOverlay.SetAlpha(0f);
                        }
                        imgOverlay.SetAlpha(1f - (timeCounter - prologueWaitTime) / prologueBackTime);
                    }
                }

                // The story scroll runs alongside the fade, and its end alone moves on to the next
                // scene.
                if (storyScroller.UpdateScroll())
                {
                    viewStep = ViewStep.Finish;
                    GameObject.Destroy(storyScroller.gameObject);
                    sceneLoader.LoadNextScene("PostSelectionView", SceneLoader.SwitchType.View2View, 0.2f);
                }
                break;
            case ViewStep.GetSessionID:
                // On success the session ID is stored and StartStepDecision runs again, now past
                // the session check; any other finished result sends the request again.
                if (netManager.WWWState == WWWDef.WWWState.Finish && netManager.Result == WWWDef.Result.Success)
                {
                    SessionRes res = JsonUtil.Deserialize<SessionRes>(netManager.GetReponsJSON());
                    appData.SessionID = res.gsid;
                    StartStepDecision();
                }
                else if (netManager.WWWState == WWWDef.WWWState.Finish)
                {
                    //再トライとする。
                    netManager.PostRequest(WWWDef.APIType.SessionStart, null);
                }
                break;
            case ViewStep.Finish:
                break;
        }
    }

    /// <summary>
    /// Checks appData in a fixed order: player ID, session ID, post selection, combat tutorial.
    /// Calling it again after a step fills one of these moves on to the next check. Only the
    /// session and prologue branches stay in this view's Update; the last two set Finish and load
    /// another scene.
    /// </summary>
    void StartStepDecision()
    {
        //プレイヤーIDを持っているか
        if (string.IsNullOrEmpty(appData.PlayerID))
        {
            //PashaファンフェスのWebの場合
            //Webビルドの場合は確認を正しくできるようになるまでの間、引き継ぎ確認はパシャの確認だけ表示する。
            if (Quarotor.Common.Network.WWWDef.GetPlatformCode() == 4)
            {
                ShowPFTakeoverPopup();
            }
            else
            {
                ShowNameInputPopup();    
            }
        }
        else if (string.IsNullOrEmpty(appData.SessionID))
        {
            loadPanel.ShowUp(0.1f);
            netManager.PostRequest(WWWDef.APIType.SessionStart, null);
            viewStep = ViewStep.GetSessionID;
        }
        else if (appData.savedata.isPostSelected == false)
        {
            // Resets the shared counter so that FadeOut, the step after the bundle loads, starts
            // its fade at zero.
            timeCounter = 0f;

            //プロローグ用の画像のプレハブを読み込む
            bundleManager.LoadAssetBundle("/Prefabs/TitleView/PrologueBack", false);
            viewStep = ViewStep.WaitPrologueAsset;
        }
        else
        {
            if (appData.savedata.isCombatTutorialFinished == false)
            {
                viewStep = ViewStep.Finish;
                sceneLoader.LoadNextScene("OpeningView", SceneLoader.SwitchType.View2View, 0.2f);
            }
            else
            {
                viewStep = ViewStep.Finish;
                sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.View2View, 0.2f);
            }
        }
    }

    /// <summary>
    /// プロローグを開始する
    /// </summary>
    public void StartPrologue()
    {
        // 全パネル削除
        foreach (Transform t in this.uiRoot.transform.GetComponentsInChildren<Transform>())
        {
            // GetComponentsInChildren includes uiRoot itself, so it and the overlay are skipped;
            // every other object under uiRoot, buttons and popups included, is destroyed.
            if (t != imgOverlay.transform && t != uiRoot)
            {
                Destroy(t.gameObject);
            }
        }

        // ストーリーパネルを生成
        storyScroller = Instantiate<StoryScroller>(Resources.Load<StoryScroller>("Prefabs/TitleView/StoryPanel"));
        // Story panel and background are parented to this transform, not uiRoot, so the destroy
        // loop above does not touch them.
        storyScroller.transform.SetParent(transform);
        storyScroller.transform.localScale = Vector3.one;
        Vector3 pos = Vector3.zero;
        storyScroller.transform.localPosition = pos;

        // プロローグ用の背景を生成
        GameObject newBackGround = Instantiate(bundleManager.LoaderList["/Prefabs/TitleView/PrologueBack"].GetAsset<GameObject>("PrologueBack")) as GameObject;
        bundleManager.ReleaseLoaderList();

        newBackGround.transform.SetParent(transform);
        // As first sibling the background draws behind the story panel and the canvas.
        newBackGround.transform.SetAsFirstSibling();
        newBackGround.transform.localPosition = Vector3.zero;

        viewStep = ViewStep.Prologue;
    }

    /// <summary>
    /// ユーザー名ポップアップコールバック
    /// </summary>
    /// <param name="act"></param>
    public void NamePopupCallBack(int act)
    {
        // The action value is ignored; whatever the popup returns, the next step is decided again
        // from appData.
        this.timeCounter = 0f;
        //iCDコード入力を行っていないプレイヤーのイベントを送る。
        UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto020);
        StartStepDecision();
        
        //ICD購入時の不整合を起こさないようにする処置
        if (appData != null && appData.savedata != null && !string.IsNullOrEmpty(appData.savedata.icd))
        {
            PurchaseQooApp.Instance.initBossGame(appData.savedata.icd);
        }
    }

    /// <summary>
    /// ユーザー名ポップアップ
    /// </summary>
    void ShowNameInputPopup()
    {
        namePopup = Instantiate<NameInputPopup>(Resources.Load<NameInputPopup>("Prefabs/TitleView/NameInputPopup"));
        namePopup.name = "NameInputPopup";
        namePopup.transform.SetParent(uiRoot);
        namePopup.transform.localScale = Vector3.one;
        namePopup.transform.localPosition = Vector3.zero;
        namePopup.Show(NamePopupCallBack);
        viewStep = ViewStep.InputName;
    }

    void ShowPFTakeoverPopup()
    {
        pfTakeoverPopup = Instantiate<PFTakeoverPopup>(Resources.Load<PFTakeoverPopup>("Prefabs/Takeover/PFTakeoverPopup"));
        pfTakeoverPopup.name = "PFTakeoverPopup";
        pfTakeoverPopup.transform.SetParent(uiRoot);
        pfTakeoverPopup.transform.localScale = Vector3.one;
        pfTakeoverPopup.transform.localPosition = Vector3.zero;
        pfTakeoverPopup.Show(OnClosePFTakeoverPopup);
        viewStep = ViewStep.PFTakeover;
    }

    void OnClosePFTakeoverPopup(int act)
    {
        switch (act)
        {
            // Newgame swaps to name input; Finish moves on at once; any other value leaves the
            // view in PFTakeover.
            case (int)PFTakeoverPopup.Action.Newgame:
                ShowNameInputPopup();
                break;
            case (int)PFTakeoverPopup.Action.Finish:
                this.timeCounter = 0f;
                //iCDコード入力を行っていないプレイヤーのイベントを送る。
                UAEventSender.SendTutorialEvent(UAEventSender.TutorialKey.Tuto020);
                StartStepDecision();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 引継ぎポップアップコールバック
    /// </summary>
    /// <param name="act"></param>
    public void TakeoverPopupCallBack(int act)
    {
        // Any action returns to the title buttons; the data delete button is not shown again.
        this.viewStep = ViewStep.WaitStart;
        Destroy(takeoverPopup.gameObject);
        btnGameStart.gameObject.SetActive(true);
        if (!CommonDef.IsWebApp(true))
        {
            btnCacheDel.gameObject.SetActive(true);
        }
        btnTakeover.gameObject.SetActive(true);
    }

    /// <summary>
    /// キャッシュ削除警告ポップアップコールバック
    /// </summary>
    /// <param name="act"></param>
    public void CacheDelPopCallBack(int act)
    {
        // Only action 1 clears the cache; every action brings the buttons back and drops the popup
        // reference.
        if (act == 1)
        {
            bundleManager.ClearAllCache();
        }

        btnGameStart.gameObject.SetActive(true);
        // Shown without a web check because this popup opens only on non-web builds.
        btnCacheDel.gameObject.SetActive(true);
        btnTakeover.gameObject.SetActive(true);
        cacheDelConfirmPopup.Hide();
        cacheDelConfirmPopup = null;
    }

    /// <summary>
    /// プラットフォームエラーポップアップ表示
    /// </summary>
    /// <param name="message"></param>
    /// <param name="callback"></param>
    private void ShowPlatformErrorPopup(string title, string message, BasePopup.PopupActCallBack callback)
    {
        // Parented to the global canvas rather than uiRoot, and shown with the NoAct option.
        openSocialErrorPopup = Instantiate<GeneralInfoPopup>(Resources.Load<GeneralInfoPopup>("Prefabs/Common/Popup/GeneralInfoPopup"));
        openSocialErrorPopup.transform.SetParent(GlobalBox.Instance.GlobalCanvas);
        openSocialErrorPopup.transform.localPosition = Vector3.zero;
        openSocialErrorPopup.transform.localScale = Vector3.one;
        openSocialErrorPopup.LabelTitle.text = title;
        openSocialErrorPopup.LabelMessage.text = message;
        GeneralInfoPopup.ShowOption opt = GeneralInfoPopup.ShowOption.NoAct;
        openSocialErrorPopup.Show(callback, opt);
    }


    /// <summary>
    /// プラットフォームAPI受け取り処理完了通知
    /// </summary>
    /// <param name="userID"></param>
    /// <param name="result"></param>
    public void ReseivedYMUserID(string userID, YahooMobageJSCaller.ResponseResult result)
    {
        DebugEx.Log("Reseived:" + result.ToString());
        int intUserID = -1;
        // A numeric ID below zero counts as an error; a non-numeric ID keeps the result it came
        // with.
        bool isOk = int.TryParse(userID, out intUserID);
        if (isOk && intUserID < 0)
        {
            result = YahooMobageJSCaller.ResponseResult.Error;
        }
        
        switch (result)
        {
            case YahooMobageJSCaller.ResponseResult.Success:
                platformID = userID;
                // Leaves WaitPFID and makes the next Update send the player check with this ID.
                viewStep = ViewStep.InitConnectionStart;
                break;
            case YahooMobageJSCaller.ResponseResult.Error:
                // The close callback is empty, so viewStep is not changed here; the message asks
                // for a page reload.
                ShowPlatformErrorPopup("通信エラー", "ユーザー情報を取得出来ませんでした。\nページをリロードして下さい。", YMConnectErrorPopClosed);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 接続エラーポップアップ時のコールバック
    /// </summary>
    /// <param name="act"></param>
    public void YMConnectErrorPopClosed(int act)
    {
    }

    void CreateAttentionPanel()
    {
        this.attentionPanel = Instantiate<AttentionText>(Resources.Load<AttentionText>("Prefabs/TitleView/AttentionPanel"));
        this.attentionPanel.transform.SetParent(this.uiRoot);
        this.attentionPanel.transform.localScale = Vector3.one;
        this.attentionPanel.transform.localPosition = Vector3.zero;
        this.attentionPanel.ShowUp(AttentionStateChanged);
    }

    void AttentionStateChanged(AttentionText.State state)
    {
        // Only Stay and Finish change the flow: Stay starts the attention timer, and Finish
        // removes the panel and starts the connection with the counter reset.
        switch (state)
        {
            case AttentionText.State.Idle:
                break;
            case AttentionText.State.In:
                break;
            case AttentionText.State.Field:
                break;
            case AttentionText.State.Out:
                break;
            case AttentionText.State.Stay:
                viewStep = ViewStep.Attention;
                break;
            case AttentionText.State.Finish:
                Destroy(attentionPanel.gameObject);
                attentionPanel = null;
                timeCounter = 0f;
                viewStep = ViewStep.InitConnectionStart;
                break;
            default:
                break;
        }
    }
}
