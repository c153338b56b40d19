/*
 * Shows a confirmation popup for reviving a lost character, and decides from a server response
 * whether the Yes button may be used. Awake posts the revive-info request, and Update polls the
 * shared network manager each frame. Once that request finishes, its result is routed once, either
 * to the success path or to the error path. The success path deserializes the response and hands
 * it to Init, which fills the message, cost and Yes-button texts and sets isResourceLoad. While
 * isResourceLoad is set, DoResourceLoad preloads the character image over several frames and the
 * Yes/No buttons are ignored. Once it clears, button clicks are polled instead.
 */
using UnityEngine;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class HMPopupEventRecoverConf : BasePopup {

    /// <summary>
    /// Cached HomeView reference, filled on first access through Main.
    /// </summary>
    private HomeView main;
    /// <summary>
    /// Set only when Init receives non-null info; DoResourceLoad checks it and skips the image
    /// preload while it is null.
    /// </summary>
    private EventReviveConfirmInfo eInfoMaster;

    [SerializeField]
    private UGUIMenuButton btnYes;
    [SerializeField]
    private UGUIMenuButton btnNo;
    /// <summary>
    /// Paired with the api field so OnAcceptWWW can tell which request a finished response belongs
    /// to.
    /// </summary>
    private enum APIMode
    {
        None = 0,
		GetEventReviveInfo = 1
    }

    /// <summary>
    /// HomeView
    /// </summary>
    public HomeView Main
    {
        get
        {
            if (main == null)
            {
                // The lookup by object name runs only while main is still null; later reads reuse
                // the cached component.
                main = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            return main;
        }
    }

    private APIMode apiMode;
    private WWWDef.APIType api;
    /// <summary>
    /// Stays false until a finished response has been handled, so the Finish state is routed only
    /// once rather than on every frame after it.
    /// </summary>
    private bool isAcceptedWWW = false;
    /// <summary>
    /// リソースの読み込み
    /// </summary>
    private bool isResourceLoad;
    /// <summary>
    /// Tracks DoResourceLoad's progress across frames, and is reset to Start when a load completes.
    /// </summary>
    private LoadStep loadStep = LoadStep.Start;
    private EventResourceManager resourceManager;
    private Image imgSD;
    private enum LoadStep
    {
        Start,
        Update,
        Finish
    }
    /// <summary>
    /// 起動時の処理
    /// </summary>
    protected override void Awake()
    {
        // 親クラスの処理を呼び出し
        base.Awake();

        // The request is sent before imgSD and resourceManager are looked up; this works because
        // the response is only handled later, in Update.
        SendGetEventReviveInfo();
        imgSD = transform.Find("popup/lostChara").GetComponent<Image>();
        resourceManager = GetComponent<EventResourceManager>();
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
                    // Both failure branches call the same handler, so any non-success result only
                    // hides the loading panel and marks the response as handled.
                    OnAcceptWWWError();
                }

                // サーバーエラーの場合
                if (netManager.Result == WWWDef.Result.SurverError)
                {
                    OnAcceptWWWError();
                }

                // 成功の場合
                if (netManager.Result == WWWDef.Result.Success)
                {
                    OnAcceptWWW();
                }
            }
        }

        // リソース読み込み時はメニュー操作を受け付けない
        if (isResourceLoad)
        {
            // DoResourceLoad is called every frame until it clears isResourceLoad, and only then
            // do the Yes/No buttons respond.
            DoResourceLoad();
        }
        else
        {
            ListenCloseButton();
        }
    }

    private void ListenCloseButton()
    {
        if (btnYes.ClickAction())
        {
            // Yes only writes hmstat and leaves this popup alive. No, by contrast, writes 6 and
            // destroys the popup, which is the same teardown as BattalionDissolveAnimationEnd.
            Main.hmstat = 13;
        }

        if (btnNo.ClickAction())
        {
            Main.hmstat = 6;
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// キャラ復活確認情報を取得する
    /// </summary>
    private void SendGetEventReviveInfo()
    {
        this.apiMode = APIMode.GetEventReviveInfo;
        this.api = WWWDef.APIType.EventReviveConfirm;

        // API送信
        this.netManager.PostRequest(this.api, null);
        // The loading panel stays up until either the success handler or the error handler hides
        // it.
        loadPanel.ShowUp();
    }

    /// <summary>
    /// 成功処理
    /// </summary>
    private void OnAcceptWWW()
    {
        // A success is acted on only when both api and apiMode match the revive-info request; any
        // other combination is ignored and leaves isAcceptedWWW false.
        switch (api)
        {
            case WWWDef.APIType.EventReviveConfirm:
                if (apiMode == APIMode.GetEventReviveInfo)
                {
                    OnAcceptEventReviveInfo();
                }
                break;

        }
    }

    private void OnAcceptEventReviveInfo()
    {
        DebugEx.Log("キャラ復活確認情報レスポンス");

        // JSONを取得
        string json = this.netManager.GetReponsJSON();

        EventReviveConfirmInfo ret = JsonUtil.Deserialize<EventReviveConfirmInfo>(json);

        // Init runs before the flag is set, so the texts and the Yes button are already in place
        // when the resource load starts on a later frame.
        Init(ret);
        loadPanel.Hide();
        this.isAcceptedWWW = true;
    }

    /// <summary>
    /// 致命的なエラー(通信エラー等)
    /// </summary>
    private void OnAcceptWWWError()
    {
        DebugEx.Log("イベント取得エラー");
        loadPanel.Hide();
        this.isAcceptedWWW = true;
    }

    public override void Close()
    {
        // Only starts the out animation; the popup is not destroyed here, and the teardown is in
        // BattalionDissolveAnimationEnd.
        GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    }

    public void Init(EventReviveConfirmInfo eInfo)
    {
        // Null info still sets isResourceLoad, so DoResourceLoad runs, sees eInfoMaster is null,
        // goes straight to Finish and hides the loading panel without showing an image.
        if (eInfo == null)
        {
            isResourceLoad = true;
            return;
        }

        eInfoMaster = eInfo;

        // Msg設定
        transform.FindChild("popup").FindChild("msg").GetComponent<Text>().text = "ロストした「" + eInfo.chr_sta.name + "」を復活させますか？";

        // 対象キャラ状態
        switch (eInfo.chr_sta.sta)
        {
            // キャラクターを所持してない
            case 0:
                // A sta value other than 0, 1 or 2 leaves the description text and the Yes
                // button's state untouched.
                transform.FindChild("popup").FindChild("descPanel").FindChild("msgDesc").GetComponent<Text>().text = "対象の隊員を所持していません。";
                SetEnableYesBtn(false);
                break;
            // キャラクターがロストしていない
            case 1:
                transform.FindChild("popup").FindChild("descPanel").FindChild("msgDesc").GetComponent<Text>().text = "対象の隊員はロストしていません。";
                SetEnableYesBtn(false);
                break;
            // ロスト中
            case 2:
                // 資材表示
                transform.FindChild("popup").FindChild("materialPanel").FindChild("fuel").FindChild("need_num").GetComponent<Text>().text = eInfo.chr_sta.fel.ToString();
                transform.FindChild("popup").FindChild("materialPanel").FindChild("ammunition").FindChild("need_num").GetComponent<Text>().text = eInfo.chr_sta.amm.ToString();
                transform.FindChild("popup").FindChild("materialPanel").FindChild("steel").FindChild("need_num").GetComponent<Text>().text = eInfo.chr_sta.stl.ToString();

                // 必要な資材を持っている場合
                if (eInfo.mat.fuel >= eInfo.chr_sta.fel && eInfo.mat.amm >= eInfo.chr_sta.amm && eInfo.mat.steel >= eInfo.chr_sta.stl)
                {
                    // Yes is enabled only when every stock covers its cost. For example, stocks of
                    // fuel 100, ammo 50 and steel 30 against costs of 80, 60 and 20 fail on
                    // ammunition, so the shortage text is shown instead.
                    transform.FindChild("popup").FindChild("descPanel").FindChild("msgDesc").GetComponent<Text>().text = "上記資材を消費してロストした隊員を復活させますか？";
                    SetEnableYesBtn(true);
                }
                else
                {
                    transform.FindChild("popup").FindChild("descPanel").FindChild("msgDesc").GetComponent<Text>().text = "所持資材数が不足しているため復活できません。";
                    SetEnableYesBtn(false);
                }
                break;
        }
        isResourceLoad = true;
    }

    /// <summary>
    /// はい選択用のボタンを有効化・無効化する
    /// </summary>
    private void SetEnableYesBtn(bool isEnable)
    {
        // The button is looked up by path under popup rather than through the btnYes field.
        this.transform.FindChild("popup").FindChild("popupYesBtn").GetComponent<UGUIMenuButton>().IsEnable = isEnable;
    }


    /// <summary>
    /// 待機画面アニメーション終了
    /// </summary>
    public void BattalionDissolveAnimationEnd()
    {
        Main.hmstat = 6;
        Destroy(this.gameObject);
    }




    /// <summary>
    /// リソースの読み込み
    /// </summary>
    private void DoResourceLoad()
    {
        // The first frame hides the image, shows the loading panel and starts the preload. If the
        // manager or the info is missing, it marks the load Finish without starting a preload.
        if (loadStep == LoadStep.Start)
        {
            imgSD.gameObject.SetActive(false);
            loadPanel.ShowUp();
            if (resourceManager == null || eInfoMaster == null)
            {
                loadStep = LoadStep.Finish;
                return;
            }
            // キャラクターの取得
            resourceManager.StartPreloadRecoverCharaSD(eInfoMaster.chr_sta.img);
            loadStep = LoadStep.Update;
        }
        if (loadStep == LoadStep.Update)
        {
            // This branch returns on every frame until IsPreload reports true. After the return,
            // the Finish branch runs on the next frame and reads the sprite there.
            if (resourceManager.IsPreload())
            {
                resourceManager.Release();
                loadStep = LoadStep.Finish;
            }
            return;
        }
        if (loadStep == LoadStep.Finish)
        {
            loadPanel.Hide();
            // The image is assigned and shown only when a preload could have been started;
            // otherwise it stays hidden.
            if (resourceManager != null && eInfoMaster != null)
            {
                imgSD.sprite = resourceManager.GetAssetSprite();
                imgSD.gameObject.SetActive(true);
            }
            // Resetting to Start lets a later Init trigger a fresh load.
            loadStep = LoadStep.Start;
            isResourceLoad = false;
        }
    }
}
