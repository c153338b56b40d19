/*
 * Shows the result of reviving a character in an event. Awake posts the revive request and shows
 * the loading panel, and Update waits while the request is connecting, then handles the finished
 * result once. A successful response feeds Init, which fills the message and resource counters and
 * sets isResourceLoad. DoResourceLoad then runs one step per frame to load and show the character
 * image. Only when isResourceLoad is false does Update listen for the OK button, which sets hmstat
 * to 6 and destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

public class HMPopupEventRecoverDone : BasePopup {

    private HomeView main;

    private EventReviveDoneInfo eInfoMaster;

    [SerializeField]
    private UGUIMenuButton btnOK;

    private enum APIMode {
        None,
        GetEventReviveDone
    }
    private APIMode apiMode;

    private WWWDef.APIType api;
    /// <summary>
    /// Set after the first finished response is handled, so that later frames, where WWWState stays
    /// Finish, do not handle it again.
    /// </summary>
    private bool isAcceptedWWW = false;

    private bool isResourceLoad = false;
    private enum LoadStep {
        Start,
        Update,
        Finish
    }
    private LoadStep loadStep = LoadStep.Start;
    private EventResourceManager resourceManager = null;
    private Image imgSD;
    private Image imgSD_sil;

    //===============================

    public HomeView Main {
        get {
            if (main == null) {
                main = GameObject.Find("HomeView").GetComponent<HomeView>();
            }
            return main;
        }
    }

    protected override void Awake() {
        base.Awake();
        mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
        SendGetEventReviveDo();  // 出撃ステージ情報取得
        UAEventSender.SendViewCallEvent(GetType().FullName);
        imgSD = transform.Find("popup/recoverChara").GetComponent<Image>();
        imgSD_sil = transform.Find("popup/recoverCharaSil").GetComponent<Image>();
        resourceManager = GetComponent<EventResourceManager>();
    }

    private void Update () {
        if (netManager.WWWState == WWWDef.WWWState.Connecting) {
            return;
        }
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
        // Every error path leaves isResourceLoad false, so the close button is listened to right
        // away. After a successful response the button is ignored until the load finishes.
        if (isResourceLoad) {
            DoResourceLoad();
        } else {
            ListenCloseButton();
        }
    }

    // =========================リストボタン==============================
    private void ListenCloseButton() {
        if (btnOK.ClickAction()) {
            Main.hmstat = 6;
            Destroy(gameObject);
        }
    }

    // =========================通信処理==============================

    // --------------- EventReviveDo ----------------
    /// <summary>
    /// キャラ復帰ステータス取得
    /// </summary>
    private void SendGetEventReviveDo() {
        apiMode = APIMode.GetEventReviveDone;
        api = WWWDef.APIType.EventReviveDo;
        // The revive request has no body. api and apiMode are set first because OnAcceptWWW
        // dispatches on them.
        netManager.PostRequest(api, null);
        loadPanel.ShowUp();
    }

    private void OnAcceptWWW() {
        switch (api) {
            case WWWDef.APIType.EventReviveDo:     // 生存者の復帰
                if (apiMode == APIMode.GetEventReviveDone) {
                    OnAcceptEventReviveDone();
                }
                break;

        }
    }

    private void OnAcceptEventReviveDone() {
        DebugEx.Log("キャラ復活実行レスポンス");
        string str = netManager.GetReponsJSON();
        EventReviveDoneInfo eInfo = JsonUtil.Deserialize<EventReviveDoneInfo>(str);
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
    public void Init(EventReviveDoneInfo eInfo) {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayJingle(GenAudioRes.JingleClip.DevelopLevelUp);
        // Calls SetEnableOKBtn by name two seconds later, whether or not eInfo is null.
        Invoke("SetEnableOKBtn", 2.0f);
        // A null response still sets isResourceLoad, so DoResourceLoad runs, finds eInfoMaster
        // null and goes straight to Finish, hiding the loading panel.
        if (eInfo == null) {
            isResourceLoad = true;
            return;
        }
        eInfoMaster = eInfo;
        transform.FindChild("popup").FindChild("msg").GetComponent<Text>().text = "「" + eInfo.chr_info.name + "」が復活しました！";
        RenewMaterialDisp(eInfo.mat);
        isResourceLoad = true;
    }

    /// <summary>
    /// Writes the returned fuel, ammo and steel counts as strings to the shared MainFunction
    /// values.
    /// </summary>
    public void RenewMaterialDisp(Mat renewMat) {
        mainFunction.PlayerFuel = renewMat.fuel.ToString();
        mainFunction.PlayerAmmo = renewMat.amm.ToString();
        mainFunction.PlayerSteel = renewMat.steel.ToString();
    }

    // =========================リソースロード関連==============================
    /// <summary>
    /// リソースロード・Prefab化を行う。
    /// </summary>
    private void DoResourceLoad() {
        // Both images stay hidden while loading. Once the preload has begun, Start falls through
        // to the Update check in the same frame.
        if (loadStep == LoadStep.Start) {
            imgSD.gameObject.SetActive(false);
            imgSD_sil.gameObject.SetActive(false);
            loadPanel.ShowUp();
            // リソース読み込みに必要な情報があれば開始する
            if (resourceManager == null || eInfoMaster == null) {
                loadStep = LoadStep.Finish;
                return;
            }
            resourceManager.StartPreloadRecoverCharaSD(eInfoMaster.chr_info.img);  // bundle URLを指定して、外部ロード関数を開始する
            loadStep = LoadStep.Update;
        }

        if (loadStep == LoadStep.Update) { // リソースのロード開始～ロード完了まで処理が行われるのを待つ
            if (resourceManager.IsPreload()) {
                resourceManager.Release();     // ロード処理を抜ける前に、Loaderリストの開放を行う。
                loadStep = LoadStep.Finish;
            }
            // Returns every frame while in Update, so Finish runs no earlier than the frame after
            // IsPreload reports true.
            return;
        }

        if (loadStep == LoadStep.Finish) {  // ロードが終わればアセットハンドルから、特定endpointのPrefabをロードする
            loadPanel.Hide();
            // Both images receive the same sprite. With no manager or data they stay hidden from
            // the Start step.
            if (resourceManager != null && eInfoMaster != null) {
                imgSD.sprite = resourceManager.GetAssetSprite();
                imgSD.gameObject.SetActive(true);
                imgSD_sil.sprite = resourceManager.GetAssetSprite();
                imgSD_sil.gameObject.SetActive(true);
            }
            // Resetting the step lets a later Init load again, and clearing isResourceLoad hands
            // Update back to ListenCloseButton.
            loadStep = LoadStep.Start;
            isResourceLoad = false;
        }
    }

    // =========================アニメーション終了時処理==============================
    private void SetEnableOKBtn()
    {
        // Swaps the silhouette image for the OK button, run through Invoke from Init.
        transform.FindChild("popup").FindChild("recoverCharaSil").GetComponent<Image>().gameObject.SetActive(false);
        transform.FindChild("popup").FindChild("popupOKBtn").GetComponent<UGUIMenuButton>().gameObject.SetActive(true);
    }

    // =========================演出終了時処理==============================
    public void BattalionDissolveAnimationEnd()
    {
        // Ends in the same state as the OK button: hmstat 6, then the popup is destroyed.
        Main.hmstat = 6;
        Destroy(gameObject);
    }
}
