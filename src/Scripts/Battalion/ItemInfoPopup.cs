/*
 * Shows a confirmation popup for using an item on one battalion member to raise their affection,
 * with a chosen count. SetSelectUnit must run before SetItem, because SetItem reads the stored
 * affection values and starts loading the member's card image, and the popup appears only once
 * that load ends. SetItemModal must also be set before a use succeeds, since the response is
 * forwarded to that modal. A successful use replaces the member with the server's copy and loads
 * the stand image. It then turns off every canvas and the CommonUI object while a character effect
 * plays, restores them and hides. The hide animation callback reports actType to the opener.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;
using Quarotor.Common.Network;
using System.Collections.Generic;

public class ItemInfoPopup : BasePopup
{
    /// <summary>
    /// Passed as an int to PopUpActCallBack when the hide animation ends; stays None unless a use
    /// request succeeds.
    /// </summary>
    public enum ActType
    {
        None,
        Used,
    }

    private const string AffCharaPrefabPath = "Prefabs/UnitOrganizationView/Organization/Eff/AffectionCharaAnim";

    #region StaticMetheds

    /// <summary>
    /// Body posted to OrganizationUseItem: ucid takes the member's uid, iid the item id and num the
    /// chosen count.
    /// </summary>
    private class ReqParamItemUse
    {
        public int ucid { get; set; }
        public int iid { get; set; }
        public int num { get; set; }
    }

    #endregion

    #region Fields

    /// <summary> オブジェクト:ユニットカード表示 </summary>
    [SerializeField]
    private Image imgUnitCard;

    /// <summary> アイテム情報 </summary>
    [SerializeField, Header("Item")]
    private Text lblItemName;
    /// <summary> アイテム情報 </summary>
    [SerializeField]
    private Text lblItemInfo;
    /// <summary> アイテム情報 </summary>
    [SerializeField]
    private Text lblItemHoldNum;
    /// <summary> テキスト：使用個数 </summary>
    [SerializeField]
    private Text lblUseNum;

    /// <summary> アイテムアイコン </summary>
    [SerializeField]
    private Image imgItemIcon;

    /// <summary> 結果情報 </summary>
    [SerializeField, Header("Result")]
    private Text lblCurrentVol;
    /// <summary> 結果情報 </summary>
    [SerializeField]
    private Text lblUseVol;

    /// <summary> ボタン：アイテム使用 </summary>
    [SerializeField]
    [Header("Button")]
    private UGUIMenuButton btnUse;
    /// <summary> ボタン：やめる </summary>
    [SerializeField]
    private UGUIMenuButton btnCancel;
    /// <summary> ボタン：使用個数＋ </summary>
    [SerializeField]
    private UGUIMenuButton btnPlus;
    /// <summary> ボタン：使用個数ー </summary>
    [SerializeField]
    private UGUIMenuButton btnMinus;

    /// <summary> 現在のユニットの愛情度 </summary>
    private int unitAffectionNum;
    /// <summary> 現在のユニットの愛情度の最大値 </summary>
    private int unitAffectMax;

    /// <summary> 回復愛情度値 </summary>
    private int afctNum;

    /// <summary> アイテム使用時追加値 </summary>
    private int useItemNum = 1;

    /// <summary> 選択中ユニットのカードIMG保存 </summary>
    private Sprite charaCardSprite;
    /// <summary> 選択中ユニットのスタンドImg保存 </summary>
    private Sprite charaStandSprite;

    /// <summary> アイテム情報 </summary>
    private ItemInfo refItemInfo;
    /// <summary>　選択中のBattalionMember </summary>
    private BattalionMember selectedUnit;

    /// <summary>　ポップアップ終了コールバック処理用 </summary>
    private ItemInfoPopup.ActType actType;

    /// <summary> アニメーション再生しない間Canvasを切るため取得しておく </summary>
    private Canvas[] listCanvas;
    /// <summary>
    /// Parallel to listCanvas: the enabled state of each canvas before the effect turned it off, so
    /// CloseEff re-enables only the canvases that were on.
    /// </summary>
    private bool[] canvasEnables;
    /// <summary> アニメーション再生しない間Canvasを切るため取得しておく </summary>
    private GameObject goCommonUI;

    #endregion

    #region Accessors

    /// <summary> 管理アイテム情報 </summary>
    private ItemInfo itemInfo { get { return refItemInfo; } }

    public BattalionMember SelectedUnit { get { return selectedUnit; } }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Button callbacks are wired here, so clicks are handled only after Unity has run Start on
    /// this popup.
    /// </summary>
    void Start ()
    {
        InitBtns();
        FindLockClick();
    }

    #endregion

    #region PublicMethods

    /// <summary>
    /// 表示するアイテム情報を設定
    /// </summary>
    public void SetItem (ItemInfo item, Sprite itemIcon)
    {
        refItemInfo = item;
        imgItemIcon.sprite = itemIcon;

        // Fills the labels from the already stored affection values; the popup itself stays hidden
        // until WaitForLoadConnect finishes.
        UpdateInfo();

        StartCoroutine(WaitForLoadConnect());
    }

    #endregion

    #region PrivateMethods

    /// <summary>
    /// 表示情報の更新
    /// </summary>
    private void UpdateInfo ()
    {
        lblItemName.text = itemInfo.name;
        lblItemInfo.text = itemInfo.info;
        lblItemHoldNum.text = itemInfo.num + "個";

        lblUseNum.text = useItemNum.ToString();
       
        lblCurrentVol.text = unitAffectionNum.ToString();

        // Use needs at least one held item and affection below max; with affection 100 of max 100
        // it stays disabled whatever the count.
        btnUse.IsEnable = (itemInfo.num > 0 && unitAffectionNum < unitAffectMax) ? true : false;

        CheckBtn();
    }

    /// <summary>
    /// 表示情報の更新
    /// </summary>
    private void UpdateResult ()
    {
        lblUseNum.text = useItemNum.ToString();
        
        // Example: affection 80, count 2, item value 15 gives 110, which is clamped to the max of
        // 100.
        this.afctNum = unitAffectionNum + (useItemNum * itemInfo.val);

        //愛情度MAXの場合、超えない
        if (afctNum > unitAffectMax)
        {
            afctNum = unitAffectMax;
        }

        lblUseVol.text = afctNum.ToString();
    }

    #region CoroutinesMethod

    /// <summary>
    /// キャラクターの愛情度エフェクト表示コルーチン
    /// </summary>
    private IEnumerator WaitForEffAnim ()
    {
        // Loads the stand sprite of the member returned by the server, used as the effect's
        // character image.
        yield return WaitForLoadStand();

        // Canvasを切る
        listCanvas = FindObjectsOfType<Canvas>();

        // FindObjectsOfType finds only canvases on active objects, including this popup's own, so
        // all of them are switched off and their previous states are recorded.
        canvasEnables = new bool[listCanvas.Length];

        goCommonUI = GameObject.Find("CommonUI");
        mainFunction.HideMenuList();

        int idx = 0;
        foreach (Canvas canvas in listCanvas)
        {
            canvasEnables[idx++] = canvas.enabled;
            canvas.enabled = false;
        }
        goCommonUI.SetActive(false);

        // 表示エフェクト
        CharaEff affectionCharaEff = Instantiate(Resources.Load<CharaEff>(AffCharaPrefabPath));
        affectionCharaEff.SetCharaImg(charaStandSprite);
        // afctNum is the clamped value computed before the request, not a value read from the
        // response.
        affectionCharaEff.SetMsg("愛情度が" + "<Color=#F52B7B>" + afctNum + "</color>に上昇しました。");
        // ここで表示までのポーズタイム
        // 初期化タイム
        yield return new WaitForSeconds(3.0f);
        // SE
        soundManager.PlayJingle(GenAudioRes.JingleClip.AbilityLvUp);
        // Jingleとかぶらないように調整
        yield return new WaitForSeconds(2.0f);

        // The effect's button becomes active about five seconds after it is created, once the
        // jingle has started.
        affectionCharaEff.ActiveBtn();

        // CloseEff runs when the effect reports it is finished.
        affectionCharaEff.CallBackCharaEff(CloseEff);
    }

    /// <summary>
    /// エフェクト終了
    /// </summary>
    /// <param name="eff"></param>
    private void CloseEff(CharaEff eff)
    {
        // Restores canvases by index, relying on listCanvas and canvasEnables still lining up.
        // Hide then starts the hide animation, whose end triggers FinishHideAnimProcess.
        mainFunction.DispMenuList();
        int idx = 0;
        foreach (Canvas canvas in listCanvas)
        {
            canvas.enabled = canvasEnables[idx++];
        }
        goCommonUI.SetActive(true);

        Destroy(eff.gameObject);

        Hide();
    }

    #endregion

    #region EventsCallback

    /// <summary>
    /// btnUseイベントCallback
    /// </summary>
    private void OnClickUse (ClickableObj sender)
    {
        //ダブルクリック防止
        LockClick ();

        // The click lock stays held on success, because the popup hides after the effect instead
        // of unlocking.
        StartCoroutine(WaitForReqItemUse());
    }

    /// <summary>
    /// btnCancelイベントCallback
    /// </summary>
    private void OnClickCancel (ClickableObj sender)
    {
        LockClick();

        Hide();
    }

    /// <summary>
    /// btnPlusイベントCallback
    /// </summary>
    private void OnClickPlus (ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        // No bound is checked here; CheckBtn keeps the count in range by disabling plus and minus
        // at the limits.
        useItemNum++;

        CheckBtn();
    }

    /// <summary>
    /// btnMinusイベントCallback
    /// </summary>
    private void OnClickMinus (ClickableObj sender)
    {
        (sender as UGUIMenuButton).Prepare();

        useItemNum--;

        CheckBtn();
    }

    #endregion

    /// <summary>
    /// ボタンの初期化
    /// </summary>
	private void InitBtns ()
    {
        btnUse.onClick = OnClickUse;
        btnCancel.onClick = OnClickCancel;
        btnPlus.onClick = OnClickPlus;
        btnMinus.onClick = OnClickMinus;
    }

    /// <summary>
    /// ボタンの更新
    /// </summary>
    private void CheckBtn()
    {
        UpdateResult();
        
        // Minus is off at a count of 1, so the count cannot drop below 1.
        btnMinus.IsEnable = (useItemNum <= 1) ? false : true;
        // Plus turns off once the count reaches the held number or the result reaches max.
        // Example: held 3 and count 3 turns it off.
        btnPlus.IsEnable = (useItemNum < itemInfo.num && afctNum < unitAffectMax) ? true : false;
    }

    public void SetSelectUnit(BattalionMember mem)
    {
        this.selectedUnit = mem;
        // Affection values are cached here; ReadResponse later replaces selectedUnit without
        // refreshing them.
        unitAffectionNum = this.SelectedUnit.afct.now;
        unitAffectMax = this.SelectedUnit.afct.max;
    }

    #region Coroutines

    /// <summary>
    /// 通信部
    /// </summary>
    private IEnumerator WaitForReqItemUse ()
    {
        ReqParamItemUse param = new ReqParamItemUse();
        param.iid = itemInfo.iid;
        param.num = useItemNum;
        param.ucid = SelectedUnit.uid;

        // リクエスト
        bool isSucces = netManager.PostRequest<ReqParamItemUse > (
            WWWDef.APIType.OrganizationUseItem, param);
        // If the request could not be started, the coroutine ends without waiting for a response.
        if (isSucces == false)
        {
            yield break;
        }

        // レスポンス
        loadPanel.ShowUp();
        // Polls once per frame while the load panel covers the screen.
        while (netManager.WWWState != WWWDef.WWWState.Finish)
        {
            yield return null;
        }
        loadPanel.Hide();

        switch(netManager.Result)
        {
            case WWWDef.Result.Success:
                // Set before ReadResponse so the later hide reports Used to the modal.
                actType = ActType.Used;

                ReadResponse( netManager.GetReponsJSON() );

                yield return WaitForLoadStand();

                // The effect runs as its own coroutine; yield break skips UnlockClick below.
                StartCoroutine(WaitForEffAnim());
                yield break;
            case WWWDef.Result.TimeOut:
            case WWWDef.Result.SurverError:
            default:
                break;
        }

        // Reached on timeout, server error or any other result, letting the player retry or
        // cancel.
        UnlockClick ();

        yield return null;
    }

    /// <summary>
    /// 表示前ローディング画面
    /// </summary>
    private IEnumerator WaitForLoadConnect()
    {
        //ロード画面開始
        loadPanel.ShowUp();
        yield return WaitForLoadCard();
        // If no unit is set or the load failed, charaCardSprite keeps its previous value, which is
        // null on a new popup.
        imgUnitCard.sprite = charaCardSprite;
        loadPanel.Hide();

        ShowPopup();
    }

    /// <summary>
    /// カード画像を取得
    /// </summary>
    private IEnumerator WaitForLoadCard()
    {
        if (SelectedUnit == null) yield break;

        //カードのAssetBundle取得
        List<string> bundles = new List<string>();
        // The card path depends on the member's rank and image name.
        string assetName = UnitDef.GetNormalCardPath((UnitDef.UnitRank)SelectedUnit.rank, SelectedUnit.img);
        bundles.Add(assetName);

        ABDef.LoadState loadState = ABDef.LoadState.Connecting;
        // ロード開始.
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);
        // ロード検知.
        do
        {
            yield return null;
            // UpdateLoadState is polled once per frame until it leaves Connecting.
            loadState = bundleManager.UpdateLoadState();
        } while (loadState == ABDef.LoadState.Connecting);

        // 特定のアセットバンドルをアセット名から参照してセットする
        if (loadState == ABDef.LoadState.Success)
        {
            int tempIdx = 0;
            // Takes the first Sprite in the bundle for the single requested path.
            charaCardSprite = bundleManager.LoaderList[bundles[tempIdx]].GetBundleAssets<Sprite>()[0];
        }

        // The loader list is released whether the load succeeded or not.
        bundleManager.ReleaseLoaderList();
    }

    private IEnumerator WaitForLoadStand()
    {
        if (SelectedUnit == null) yield break;

        //カードのAssetBundle取得
        List<string> bundles = new List<string>();
        // The stand path uses UnitState.None and the member's image name.
        string assetName = UnitDef.GetStandImagePath(UnitDef.UnitState.None, SelectedUnit.img);
        bundles.Add(assetName);

        ABDef.LoadState loadState = ABDef.LoadState.Connecting;
        // ロード開始.
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);
        // ロード検知.
        do
        {
            yield return null;
            loadState = bundleManager.UpdateLoadState();
        } while (loadState == ABDef.LoadState.Connecting);

        // 特定のアセットバンドルをアセット名から参照してセットする
        if (loadState == ABDef.LoadState.Success)
        {
            int tempIdx = 0;
            charaStandSprite = bundleManager.LoaderList[bundles[tempIdx]].GetBundleAssets<Sprite>()[0];
        }

        bundleManager.ReleaseLoaderList();
    }

    #endregion

    /// <summary>
    /// レスポンスの解析
    /// </summary>
    /// <param name="jsonStr"></param>
    private void ReadResponse(string jsonStr)  
    {
        var result = JsonUtil.Deserialize<UpdateMember>(jsonStr);
        // Replaces the member with the server's copy and passes it to the modal, so the modal's
        // close callback receives the updated member.
        this.selectedUnit = result.mem;
        itemModal.SetSelectUnit(this.SelectedUnit);
    }

    // ポップアップ非表示アニメ終了コールバック関数.
    protected override void FinishHideAnimProcess()
    {
        // The modal's OnCloseUseItemPopup compares this int with ActType.Used.
        PopUpActCallBack( (int)actType );
    }

    /// <summary>
    /// アイテムモーダルに送る値を
    /// </summary>
    private UseItemListModal itemModal;
    public void SetItemModal(UseItemListModal modal)
    {
        this.itemModal = modal;
    }

    #endregion
}
