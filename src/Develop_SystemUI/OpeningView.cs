/*
 * Plays the opening conversation. Start reads the speaker and the lines from a text asset and arms
 * the first step. Update then runs one ViewStep per frame: it loads the operator portrait and the
 * home furniture, fades in, shows each line with its voice, and finally loads HomeView. The
 * message box's open-animation callback is the only way out of PanelShowWait. textIndex is shared
 * by that callback and WaitNext to choose both the line and its voice clip.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;

/// <summary>
/// 演出用オープニング画面
/// </summary>
public class OpeningView : BaseView
{

    #region Enum
    /// <summary>
    /// A step that is still waiting runs again on the next frame. ShowMessage and WaitNext
    /// alternate once per line, and FadeOut is the last step.
    /// </summary>
    private enum ViewStep
    {
        LoadReqStandImage = 0,
        LoadStandImage,
        LoadFurnitureInfo,
        LoadFurnitureImages,
        Start,
        FadeWait,
        PanelShowWait,
        ShowMessage,
        WaitNext,
        FadeOut,
    }
    #endregion

    #region Serialize
    /// <summary>
    /// Seconds the overlay takes to go from opaque to clear. A value of zero or less leaves
    /// FadeWait doing nothing.
    /// </summary>
    [SerializeField]
    private float startOverlayFadeTime = 2.0f;

    /// <summary>
    /// チュートリアルのストーリーデータ
    /// </summary>
    [SerializeField]
    private TextAsset tutorialText;
    #endregion

    #region PrivateParam
    // オーバーレイ画像
    private Image imgOverlay = null;
    // オペレーター会話リスト
    private System.Collections.Generic.List<string> operatorTalkList = new System.Collections.Generic.List<string>();
    // オペレーター名
    private string operatorName = string.Empty;
    // メッセージ表示位置
    private int textIndex = 0;
    // 残り時間計測
    private float timeCounter = 0.0f;
    // Viewステップ
    private ViewStep viewStep = ViewStep.FadeWait;

    // ダイアログ
    MessageBox messageBox;
    #endregion
    #region SerializeField

    /// <summary>
    /// 各メッセージの音声
    /// </summary>
    [SerializeField]
    private AudioClip[] voiceList;
    #endregion

    #region PrivateParam
    // オペレーター立ち絵表示用
    private SpriteRenderer imgOperator = null;
    // オペレーター立ち絵画像パス
    private string operatorImagePath = string.Empty;
    // 家具セッティング
    private HomeFurnituresSetting furnituresSetting = null;
    #endregion

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
        // 全ストーリー項目(Section)
        string[] storyItemList = tutorialText.text.Split('\n');
        // Each line is trimmed, which also drops a trailing carriage return, and is then
        // classified by its prefix. A Speaker line overwrites the name, so the last Speaker wins.
        // Each Text line is appended in order, and End stops parsing.
        for (int i = 0; i < storyItemList.Length; ++i)
        {
            string tempString = storyItemList[i];
            if (tempString.Length <= 0)
            {
                // 空行
                continue;
            }

            // 前後のスペースを除去
            tempString = tempString.Trim();

            // 項目値をとる
            int firstCodePos = tempString.IndexOf("\"") + 1;
            // Example: for Text "Hello", firstCodePos is 6 and LastCodePos is 11, so dataStr is
            // Hello. With no quote, firstCodePos is 0 and LastCodePos is -1, so dataStr stays
            // empty.
            int LastCodePos = tempString.LastIndexOf("\"");
            string dataStr = string.Empty;
            if (firstCodePos >= 0 && LastCodePos >= 0 && firstCodePos < LastCodePos)
            {
                dataStr = tempString.Substring(firstCodePos, LastCodePos - firstCodePos);
            }

            if(tempString.StartsWith("Section"))
            {
                if(dataStr == "Opening") continue;
            }
            else if(tempString.StartsWith("Speaker"))
            {
                // オペレーターの話者名
                operatorName = dataStr;
            }
            else if (tempString.StartsWith("Text"))
            {
                // オペレーターの会話データ
                operatorTalkList.Add(dataStr);
            }
            else if (tempString.StartsWith("End"))
            {
                break;
            }
        }

        textIndex = 0;

        // 腰に手ポーズ/帽子/ノーマル顔 のパスをデフォルトに設定
        operatorImagePath = CommonRes.GetOperatorImagePath(
            CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);

        // 立ち絵のアセットを読み込む
        this.viewStep = ViewStep.LoadReqStandImage;
    }

    /// <summary>
    /// アップデート処理
    /// </summary>
    private void Update()
    {
        switch(viewStep)
        {
            // The step changes at once, so the bundle request is issued only one time.
            case ViewStep.LoadReqStandImage:
                // 立ち絵の読み込みリクエスト
                this.bundleManager.LoadAssetBundle(this.operatorImagePath, true);
                this.viewStep = ViewStep.LoadStandImage;
                break;

            case ViewStep.LoadStandImage:
                // 立ち絵の読み込みが終わるまで待つ
                Quarotor.Common.Resource.ABDef.LoadState loadState = this.bundleManager.UpdateLoadState();
                // On Success, the first Sprite in the bundle loaded under operatorImagePath is
                // used, then the HomeList request is posted. On Error the step only logs and
                // stays, so the log repeats every frame.
                if(loadState == Quarotor.Common.Resource.ABDef.LoadState.Success)
                {
                    // 立ち絵を画面に表示するSpriteをセットする
                    this.imgOperator.sprite = this.bundleManager.LoaderList[operatorImagePath].GetBundleAssets<Sprite>()[0];
                    this.bundleManager.ReleaseLoaderList();

                    this.netManager.PostRequest(Quarotor.Common.Network.WWWDef.APIType.HomeList, null);
                    this.viewStep = ViewStep.LoadFurnitureInfo;
                }
                else if(loadState == Quarotor.Common.Resource.ABDef.LoadState.Error)
                {
                    DebugEx.Log("Resource Load Error");
                }
                break;

            case ViewStep.LoadFurnitureInfo:
                // The step moves on only when the request has finished with a Success result. Any
                // other state keeps it polling.
                if(this.netManager.WWWState == WWWDef.WWWState.Finish &&
                   this.netManager.Result == WWWDef.Result.Success)
                {
                    // 鎮守府画像一覧取得
                    string jsonString = this.netManager.GetReponsJSON();
                    // The home data goes to the furniture preloader, and LoadFurnitureImages waits
                    // for that preload to finish.
                    HomeFurnituresRoot json = JsonUtil.Deserialize<HomeFurnituresRoot>(jsonString);
                    // 鎮守府インテリア準備
                    this.furnituresSetting.StartPreload(json.home);

                    this.viewStep = ViewStep.LoadFurnitureImages;
                }
                break;

            case ViewStep.LoadFurnitureImages:
                // 家具の画像読み込み待ち
                if(this.furnituresSetting.IsAutoSetOnPreloadFinished() == true)
                {
                    this.viewStep = ViewStep.Start;
                }
                break;

            case ViewStep.Start:
                // SceneLoaderのLoader画面が出ていたら、消してもらう
                if(this.sceneLoader.IsLoaderActive() == true)
                {
                    // If CloseLoader returns false, the step asks again on the next frame.
                    if(this.sceneLoader.CloseLoader() == true)
                    {
                        this.viewStep = ViewStep.FadeWait;
                    }
                }
                else
                {
                    this.viewStep = ViewStep.FadeWait;
                }
                break;

            // Example with startOverlayFadeTime 2.0: after 0.5 s the alpha is (2.0 - 0.5) / 2.0 =
            // 0.75. At 2.0 the counter is clamped, the alpha is set to 0, and the message box
            // opens.
            case ViewStep.FadeWait:
                {
                    // フェード処理
                    if(this.timeCounter < this.startOverlayFadeTime)
                    {
                        this.timeCounter += Time.deltaTime;
                        if(this.timeCounter >= this.startOverlayFadeTime)
                        {
                            this.timeCounter = this.startOverlayFadeTime;

                            this.imgOverlay.SetAlpha(0.0f);
                            this.messageBox.Show(this.MessageBoxAnimCallBack);
                            this.viewStep = ViewStep.PanelShowWait;
                            // This break leaves the switch, so the partial-alpha line below is
                            // skipped on the final frame.
                            break;
                        }
                        this.imgOverlay.SetAlpha((this.startOverlayFadeTime - this.timeCounter) / this.startOverlayFadeTime);
                    }
                }
                break;

            case ViewStep.PanelShowWait:
                // ここでは何もしない
                break;

            // メッセージ表示中
            case ViewStep.ShowMessage:
                // 表示が終わったら次の動作へ
                if(this.messageBox.UpdateMessage() == true)
                {
                    this.viewStep = ViewStep.WaitNext;
                }
                break;

            // 次への遷移待ち
            case ViewStep.WaitNext:
                // 操作受け付け
                if(this.messageBox.ActionNext() == true)
                {
                    // The next line appears only after ActionNext reports input. Passing the last
                    // line starts the HomeView load and stops the voice.
                    this.textIndex += 1;
                    if(this.textIndex >= this.operatorTalkList.Count)
                    {
                        // 終わったらシーン移動
                        this.sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.RightSwingChange, 0.1f);
                        this.soundManager.StopVoice();
                        this.viewStep = ViewStep.FadeOut;
                        break;
                    }
                    // メッセージを表示する
                    this.messageBox.ShowMessage(this.operatorTalkList[this.textIndex]);
                    // 音声を再生する
                    this.soundManager.PlayVoice(this.voiceList[this.textIndex]);
                    this.viewStep = ViewStep.ShowMessage;
                }
                break;

            // フェードアウト中
            case ViewStep.FadeOut:
                // Update does nothing more here once the next scene has been requested.
                break;
        }
    }

    /// <summary>メッセージBoxアニメ終了コールバック</summary>
    public void MessageBoxAnimCallBack(MessageBox.AnimType type)
    {
        // メッセージボックスのオープンアニメ終了
        if(type == MessageBox.AnimType.Open)
        {
            // Only the Open animation is handled. Line and voice both use textIndex, so clip n
            // plays with line n.
            this.messageBox.LabelSpeaker.text = this.operatorName;
            this.messageBox.ShowMessage(this.operatorTalkList[this.textIndex]);
            this.soundManager.PlayVoice(this.voiceList[this.textIndex]);
            this.viewStep = ViewStep.ShowMessage;
        }
    }

    #region Override
    /// <summary>
    /// Awake:初期化
    /// </summary>
    protected override void Awake()
    {
        // The lookups below need the children Canvas/basePanel/imgOverlay,
        // Canvas/basePanel/MessageBox and imgOperator.
        base.Awake();

        // Canvas UIは一度全部変数化する
        Transform canvas_BasePanelArea = this.transform.FindChild("Canvas").FindChild("basePanel");

        // オーバーレイ
        imgOverlay = canvas_BasePanelArea.FindChild("imgOverlay").GetComponent<Image>();
        // The overlay starts opaque so that FadeWait can fade it to clear.
        imgOverlay.SetAlpha(1.0f);

        imgOperator = this.transform.FindChild("imgOperator").GetComponent<SpriteRenderer>();

        // 家具周辺
        this.furnituresSetting = Quarotor.Foundation.SingletonMonoBehaviour<HomeFurnituresSetting>.Instance;

        // ダイアログ
        this.messageBox = canvas_BasePanelArea.FindChild("MessageBox").GetComponent<MessageBox>();
    }

    #endregion


}
