/*
 * Lists the items usable on one battalion member as a grid of buttons and opens ItemInfoPopup for
 * the chosen item. SetSelectUnit with isCommunicate true fetches the list, loads icons not yet
 * cached, clones the template button once per item, fills the clones and fades the modal in. After
 * a popup reports a use, the list is fetched again and the existing buttons are refilled. loadAct
 * then records the use, and Hide passes it and the member to the close callback. Icons are cached
 * by item key in dictItemIcons and unloaded on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

#region StaticMethods

/// <summary> 使用アイテムモーダル </summary>
public class UseItemListModal : BaseModal
{
    /// <summary>
    /// act stays 0 unless an item was used, when it is the int of ActType.Used; mem is the member
    /// as selected at hide time.
    /// </summary>
    public delegate void CloseAct(int act = 0, BattalionMember mem = null);

    /// <summary>
    /// Cache entry for one item icon; sprite stays null until its bundle load succeeds.
    /// </summary>
    private class ItemIconBundle
    {
        public string key;
        public string assetPath;
        public Sprite sprite;
    }

    /// <summary>
    /// Number of grid columns used when laying out item buttons.
    /// </summary>
    private const int ShowColNum = 3;

    #endregion

    #region Fields

    /// <summary>
    /// ItemList is the first fetch and builds buttons; ReloadList only refills the buttons already
    /// built.
    /// </summary>
    private enum ItemReqCategory
    {
        None,
        ItemList,
        ReloadList,
    }
    private class ReqItemListParam
    {
        public int ucid { get; set; }
    }

    /// <summary> ボタン:キャンセル </summary>
    [SerializeField]
    private UGUIMenuButton btnCancel;

    /// <summary> ボタン：アイテム1個分プレハブ </summary>
    [SerializeField]
    private UseItemButton btnitemBase;

    /// <summary>
    /// The open popup's GameObject, destroyed once the popup reports that it has closed.
    /// </summary>
    private GameObject itemUseConfPopup;

    /// <summary> アニメーション保持用 </summary>
    private Animator refAnimator;

    /// <summary>　選択中のBattalionMember </summary>
    private BattalionMember selectedUnit;

    /// <summary> クローズ時に呼ばれるアクション保存 </summary>
    private CloseAct delegateOnCloseAct = null;
    /// <summary>
    /// Holds the last act reported by a popup, passed to the close callback on Hide.
    /// </summary>
    private int loadAct = 0;

    /// <summary> アイテム情報リスト </summary>
    private List<ItemInfo> listItem = new List<ItemInfo>();
    /// <summary> アイテムボタンリスト </summary>
    private List<UseItemButton> listItemBtns = new List<UseItemButton>();

    /// <summary> 使用するアイテムのアイコンリスト </summary>
    private Dictionary<string, ItemIconBundle> dictItemIcons = new Dictionary<string, ItemIconBundle>();

    #region animation hash

    private static readonly int HashIDModalFadeIn = Animator.StringToHash("FadeIn");
    private static readonly int HashIDModalFadeOut = Animator.StringToHash("FadeOut");

    #endregion

    #endregion

    #region Accessors

    /// <summary>　Animator保持用 </summary>
    public Animator animator
    {
        get
        {
            // The Animator is fetched lazily and cached on first access.
            if (refAnimator == null) refAnimator = GetComponent<Animator>();
            return refAnimator;
        }
    }

    public BattalionMember SelectedUnit { get { return selectedUnit; } }

    #endregion

    #region PublicMethods

    /// <summary>
    /// クローズ時に呼ばれるアクションのセット
    /// </summary>
    /// <param name="callback"></param>
    public void SetCloseAct(CloseAct callback)
    {
        delegateOnCloseAct = callback;
    }

    #endregion

    #region MonoBehaviour

    protected override void Start()
    {
        base.Start();
        initBtns();
    }

    /// <summary>
    /// 終了時処理
    /// </summary>
    void OnDestroy()
    {
        if (dictItemIcons.Count > 0)
        {
            foreach (ItemIconBundle item in dictItemIcons.Values)
            {
                if (item.sprite != null)
                {
                    // Unloads the texture behind each cached sprite before the cache is cleared.
                    UnityEngine.Resources.UnloadAsset(item.sprite.texture);
                    item.sprite = null;
                }
            }
            dictItemIcons.Clear();
        }
    }

    #endregion
    

    /// <summary>
    /// ボタンの初期化
    /// </summary>
    private void initBtns()
    {
        btnCancel.onClick = OnClickCancel;
    }

    /// <summary>
    /// アイテム用ボタンの生成
    /// </summary>
    void CreateItemBtns()
    {
        if (btnitemBase != null)
        {

            listItemBtns = new List<UseItemButton>();

            // Clones copy the template's inactive state, so they stay hidden until UpdateItems
            // shows them.
            btnitemBase.IsVisible = false;

            // Becareful about the order of multiplication.
            Vector3 adjustPos = new Vector3(0.0f, -15.0f, 0.0f);
            Vector3 tmpPos = Vector3.zero;
            float x_size = 270.0f;
            float y_size = -190;
            for (int item_cnt = 0; item_cnt < listItem.Count; item_cnt++)
            {
                UseItemButton btn = Instantiate<UseItemButton>(btnitemBase);
                
                // Clones share the template's parent, so localPosition is measured in the same
                // space.
                btn.transform.SetParent(btnitemBase.transform.parent);
                btn.transform.localScale = Vector3.one;

                // Example: index 4 gives column 1 and row 1, so x is 270 and y is -190 - 15 =
                // -205; index 0 sits at (0, -15).
                tmpPos.x = (item_cnt % ShowColNum) * x_size;
                tmpPos.y = (item_cnt / ShowColNum) * y_size + adjustPos.y;
                btn.transform.localPosition = tmpPos;

                btn.onClick = OnClickItem;
                listItemBtns.Add(btn);
            }

            FindLockClick();
        }
    }

    /// <summary>
    /// アイテム用ボタンの更新
    /// </summary>
    void UpdateItems()
    {
        // Needs a button at every index of listItem, and each item's key must already be in
        // dictItemIcons, or the lookups throw.
        for (int item_cnt = 0; item_cnt < listItem.Count; item_cnt++)
        {
            listItemBtns[item_cnt].SetUseItem(listItem[item_cnt], GetItemIcon(listItem[item_cnt]));
            listItemBtns[item_cnt].IsVisible = true;
        }
    }

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    void ShowPopup()
    {
        animator.Play(HashIDModalFadeIn);
    }


    #region EventCallbacks

    /// <summary>
    /// btnUseイベントCallback
    /// </summary>
    private void OnClickItem(ClickableObj sender)
    {
        UseItemButton btn = sender as UseItemButton;
        if (btn != null)
        {
            // Clicks stay locked while the popup is open and are unlocked in OnCloseUseItemPopup.
            btn.Prepare();

            LockClick();

            ItemInfoPopup popup = Instantiate(Resources.Load<ItemInfoPopup>
                ("Prefabs/UnitOrganizationView/Organization/Popup/UseItemPopup"));
            popup.SetTransform(transform.parent);

            // The unit must be set before SetItem, which reads its affection and starts loading
            // its card.
            popup.SetSelectUnit(this.SelectedUnit);

            Sprite temp = GetItemIcon(btn.itemInfo);
            popup.SetItem(btn.itemInfo,temp);

            popup.SetItemModal(this);
            popup.Show(OnCloseUseItemPopup);
            itemUseConfPopup = popup.gameObject;
        }
    }

    /// <summary>
    /// アイテム使用時処理終了処理
    /// </summary>
    void OnCloseUseItemPopup(int act)
    {
        UnlockClick();

        // Only Used triggers a reload; any other act just closes the popup.
        switch (act)
        {
            // 使用実行
            case (int)ItemInfoPopup.ActType.Used:
                StartCoroutine(WaitForRequest(ItemReqCategory.ReloadList));
                // Kept so Hide reports the use even if the modal is closed later.
                loadAct = act;
                break;
        }

        // The popup object is destroyed after its close callback.
        Destroy(itemUseConfPopup);
    }

    /// <summary>
    /// btnCancelイベントCallback
    /// </summary>
    private void OnClickCancel(ClickableObj sender)
    {
        ClosePopup();
    }

    #endregion

    /// <summary>
    /// 閉じる(終了待機処理中呼び出し不可)
    /// </summary>
    protected virtual void ClosePopup()
    {
        StartCoroutine(WaitForClose());
    }

    /// <summary>
    /// ポップアップ閉じる
    /// </summary>
    private IEnumerator WaitForClose()
    {
        LockClick();
        // 閉じるアニメ開始.
        animator.Play(HashIDModalFadeOut);
        // 閉じるアニメ待ち
        AnimatorStateInfo currentState;
        do
        {
            yield return null;
            // Waits until the state playing on layer 0 reaches normalized time 1, meaning one full
            // pass of the fade-out.
            currentState = animator.GetCurrentAnimatorStateInfo(0);
        } while (currentState.normalizedTime < 1.0f);

        UnlockClick();
        Hide();
    }

    public override void Hide()
    {
        if (delegateOnCloseAct != null)
        {
            // The callback receives loadAct and the current member before the base Hide runs.
            delegateOnCloseAct(loadAct, this.SelectedUnit);
        }
        base.Hide();
    }

    public void SetSelectUnit(BattalionMember mem, bool isCommunicate = false)
    {
        this.selectedUnit = mem;
        
        if (isCommunicate)
        {
            // Without communication, only the member is stored; the popup uses this path to pass
            // back the updated member.
            StartCoroutine(WaitForInitConenct());
        }
    }

    #region Communications

    /// <summary>
    /// 通信開始時処理
    /// </summary>
    private IEnumerator WaitForInitConenct()
    {
        //アイテムリストを取得する通信
        yield return WaitForRequest(ItemReqCategory.ItemList);
        ShowPopup();
    }

    /// <summary>
    /// 通信待ち
    /// </summary>
    private IEnumerator WaitForRequest(ItemReqCategory category)
    {
        loadPanel.ShowUp();

        //通信のリクエスト
        LockClick();
        bool isSuccess = RequestConnect(category);
        if (isSuccess == false)
        {
            yield return null;
        }

        //処理まち
        while (netManager.WWWState != WWWDef.WWWState.Finish)
        {
            // Polls once per frame until the network manager reports Finish.
            yield return null;
        }

        //レスポンス
        switch (netManager.Result)
        {
            case WWWDef.Result.Success:
                yield return SuccessProcess(category);
                break;
            case WWWDef.Result.TimeOut:
            case WWWDef.Result.SurverError:
            default:
                // The error path unlocks clicks, hides the panel and hides the modal, which also
                // fires the close callback.
                ConectionErrorProcess();
                yield break;
        }

        // Reached only after a successful response has been processed.
        UnlockClick();
        loadPanel.Hide();
    }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    private bool RequestConnect(ItemReqCategory category)
    {
        switch (category)
        {
            case ItemReqCategory.ItemList:
            case ItemReqCategory.ReloadList:
                ReqItemListParam param = new ReqItemListParam();
                // Both categories post the same request, keyed by the member's uid.
                param.ucid = this.SelectedUnit.uid;
                return netManager.PostRequest<ReqItemListParam>
                    (WWWDef.APIType.OrganizationIetmList, param);
            default:
                return false;
        }
    }

    /// <summary>
    /// 通信成功時処理
    /// </summary>
    private IEnumerator SuccessProcess(ItemReqCategory category)
    {
        switch (category)
        {
            case ItemReqCategory.ItemList:
                ReadResponse( netManager.GetReponsJSON() );

                // Icons must finish loading before the buttons are created and filled.
                yield return WaitForLoadItem();

                CreateItemBtns();
                UpdateItems();
                break;

            case ItemReqCategory.ReloadList:
                ReadResponse( netManager.GetReponsJSON() );

                UpdateItems();
                break;

            default: yield break;
        }
    }

    /// <summary>
    /// レスポンスの解析
    /// </summary>
    /// <param name="jsonStr"></param>
    private void ReadResponse(string jsonStr)  
    {
        var result = JsonUtil.Deserialize<ResUOItemList>(jsonStr);
        // The item list is read from the response's afct field.
        this.listItem = result.afct;
    }

    /// <summary>
    /// 指定アイテムのアイコンを取得
    /// </summary>
    public Sprite GetItemIcon(ItemInfo targetItemInfo)
    {
        // The dictionary indexer throws if the item's key was never registered by WaitForLoadItem.
        return dictItemIcons[targetItemInfo.GetKey()].sprite;
    }

    /// <summary>
    /// アイテムのアイコンを獲得する.
    /// </summary>
    private IEnumerator WaitForLoadItem()
    {
        if (listItem == null ||
            listItem.Count <= 0)
        {
            // An empty list starts no bundle load.
            yield break;
        }

        List<string> bundles = new List<string>();
        foreach (ItemInfo item in listItem)
        {
            string key = item.GetKey();
            // Keys already cached are skipped, so only new icons are requested, and two items
            // sharing a key load one bundle.
            if (dictItemIcons.ContainsKey(key) == false)
            {
                ItemIconBundle iconBundle = new ItemIconBundle();
                iconBundle.key = key;
                iconBundle.assetPath = CommonRes.GetItemIconsBundlePath(item.type, item.iid);
                dictItemIcons[key] = iconBundle;
                bundles.Add(iconBundle.assetPath);
            }
        }

        // ロード開始.
        ABDef.LoadState state = ABDef.LoadState.Connecting;
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);

        // ロード検知.
        do
        {
            yield return null;
            state = bundleManager.UpdateLoadState();
        } while (state == ABDef.LoadState.Connecting);

        if (state == ABDef.LoadState.Success)
        {
            foreach (ItemIconBundle bundle in dictItemIcons.Values)
            {
                // Only entries without a sprite are filled. After a failed load, entries keep a
                // null sprite, and later calls skip their keys.
                if (bundle.sprite == null)
                {
                    bundle.sprite = bundleManager.LoaderList[bundle.assetPath].GetBundleAssets<Sprite>()[0];
                }
            }
        }
        // The loader list is released whether or not the load succeeded.
        bundleManager.ReleaseLoaderList();
    }

    /// <summary>
    /// 通信制御エラー時処理
    /// </summary>
    private void ConectionErrorProcess()
    {
        loadPanel.Hide();
        UnlockClick();
        Hide();
    }

    #endregion
}
