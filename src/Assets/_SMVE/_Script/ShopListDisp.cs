/*
 * Shows the shop's item list screen, one page at a time. A row of menu buttons picks a kind of
 * item, and its entries are filtered from the ShopView item list into the row buttons; the fifth
 * menu shows the owned-item list instead. Each frame, Update polls the menu, row, pager and
 * prev/next buttons unless isLockScreen is set; while one button reports ActionClickUp the other
 * controls are locked, and a completed click unlocks them. ReloadKindOfItemList rebuilds the data
 * and pager state for a kind, and ChangePage fills the rows for pageIndex and then refreshes the
 * prev/next buttons and pager guide. The ShopView is looked up lazily on the main camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

using Quarotor.Common.GUI;
using Quarotor.Common.Event;

//
//
//  商品一覧リストの表示
//
//

public class ShopListDisp : SHPBaseView {

    //**************************************************************************
    //
    //   定数定義
    //
    //**************************************************************************

    // メニュー表示状態
    public const int SHOP_LIST_BTN_NONE     = 0;    // 有効なボタンない
    /// <summary>
    /// ActionSelBtn writes this value into ShopView.shpstat when a row is clicked, both here and
    /// from ShopSelItemBtn.
    /// </summary>
    public const int SHOP_LIST_BTN_SEL_ITEM = 1;    // アイテムを選択する
    public const int SHOP_LIST_BTN_MOVE_ITEM_LIST = 2 ;  // 商品一覧

    public const int SHOP_LIST_BTN_BUY      = 10;   // アイテムを買う
    public const int SHOP_LIST_BTN_CANCEL   = 11;   // アイテム買うのキャンセル
    public const int SHOP_LIST_BTN_CLOSE    = 12;   // 終了

    /// <summary>
    /// Filled with the one-based current page and maxPage, e.g. page index 0 of 3 pages gives "Page
    /// 1/3".
    /// </summary>
    private const string PageInfoText = "Page {0}/{1}";

    /// <summary>
    /// 購入機能利用不可文言
    /// </summary>
    private const string UnavailableMessage = "現在購入機能は利用できません";

    /// <summary>
    /// 品切れ文言
    /// </summary>
    private const string NoItemMessage = "ただ今品切れ中です";

  
    // subview
    public GameObject popupItemBuyConfPrefab;       // 確認ポップアップ
    public GameObject popupItemBuyDonePrefab;       // 購入完了ポップアップ

    private ShopView main;

    /// <summary>
    /// Looked up on the main camera's GameObject and cached; if no ShopView is there the result
    /// stays null and the lookup repeats on every access.
    /// </summary>
    ShopView Main {
        get { 
            if (this.main == null) {
                this.main = Camera.main.gameObject.GetComponent<ShopView> ();
            }
            return this.main;
        }
    }

    /// <summary>
    /// 画面ロック状態
    /// </summary>
    public bool IsLockScreen {
        // When true, Update returns before polling any button, so the list ignores input; a row
        // click sets it, and it is reset through this setter.
        get { return this.isLockScreen; }
        set { this.isLockScreen = value; }
    }

    //メニューボタンのリスト
    [SerializeField]
    private List<SHPMenuButton> menuButton = null;

    //列ボタンのリスト
    [SerializeField]
    private List<SHPRowButton> rowList = null;

    // データリスト
    private List<SHPItem> dataList = null;
    // 持っているアイテムのデータリスト
    private List<SHPOwnItem> ownDataList = null;

    /// <summary>
    /// Numbered page buttons; ReloadPagerGuideBtn renumbers them as a sliding window of consecutive
    /// zero-based pages.
    /// </summary>
    [SerializeField]
    private List<PagerGuideBtn> pagerGuideBtn = null;

    /// <summary>
    /// Jump-to-first button, always pointed at page 0 and shown only once pageIndex is past 2.
    /// </summary>
    [SerializeField]
    private PagerGuideBtn pagerGuideHeadBtn = null;

    /// <summary>
    /// Jump-to-last button, pointed at page maxPage - 1.
    /// </summary>
    [SerializeField]
    private PagerGuideBtn pagerGuideTailBtn = null;

    [SerializeField]
    private UGUIMenuButton btnPrev = null;

    [SerializeField]
    private UGUIMenuButton btnNext = null;

    /// <summary>
    /// Swapped to sprBgOrange for the owned list (kind 5) and to sprBgBlue for every other kind.
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Image bgImage = null;
    [SerializeField]
    private Sprite sprBgBlue = null;
    [SerializeField]
    private Sprite sprBgOrange = null;

    [SerializeField]
    private GameObject btnBack = null;

    /// <summary>
    /// Zero-based menu; the item kind filtered is menuIndex + 1, and index 4 (kind 5) means the
    /// owned-item list is shown.
    /// </summary>
    public int menuIndex;
    /// <summary>
    /// Row clicked within the current page; GetSelectedDataIndex combines it with pageIndex.
    /// </summary>
    private int rowIndex;
    private int dataIndex;
    private int pageIndex;
    /// <summary>
    /// Set first as Count / rows + 1 when data is loaded, then replaced by the exact maxPage in
    /// SetPagerGuide.
    /// </summary>
    private int pageCount;

    /// <summary>
    /// ceil(items / rows) from SetPagerGuide; 0 for an empty list. Prev/next state, the page label
    /// and the pager window all depend on it.
    /// </summary>
    private int maxPage;

    private int kindCount;


    private bool isLockScreen = false;

    Animator anim = null;

    Text lblPageInfo = null;
    
    Transform nextPageNav = null;
    Transform prevPageNav = null;

    Text lblNoticeMessage = null;

    /// <summary>
    /// MaxOfUnitList bounds the rows filled on a short last page in ChangePage; MaxOfPagerGuide is
    /// the most numbered pager buttons shown at once.
    /// </summary>
    private int MaxOfUnitList = 5;
    private int MaxOfPagerGuide = 5;

    /// <summary>
    /// Each child must exist under these paths; FindChild returns null otherwise, and the following
    /// GetComponent or SetActive call then throws.
    /// </summary>
    private void Awake()
    {
        this.lblPageInfo = this.transform.FindChild("lblPageInfo").GetComponent<Text>();
        this.lblPageInfo.enabled = false;

        this.nextPageNav = this.transform.FindChild("NextPageNavigation");
        this.nextPageNav.gameObject.SetActive(false);
        this.prevPageNav = this.transform.FindChild("PrevPageNavigation");
        this.prevPageNav.gameObject.SetActive(false);

        this.lblNoticeMessage = this.transform.FindChild("Notice/txtNotice").GetComponent<Text>();

        this.RefreshFontTexture();
    }



    /**
     * Start
     */
    void Start() {
        // Page and prev/next are reset before any list is loaded, and MakePagerGuide hides every
        // pager button until ReloadKindOfItemList fills them.
        this.pageIndex = 0;
        this.btnPrev.IsEnable = false; 
        this.btnNext.IsEnable = false;
        this.MakePagerGuide();
        this.anim = GetComponent<Animator>();
    }

    public void PlayEnterAnim()
    {
        // The Animator is fetched here too, so the animation plays even when this runs before
        // Start has cached it.
        anim = GetComponent<Animator>();
        anim.Play("PopupRearrange@SlideIn");
    }

    /**
     * Update
     */
    void Update() {
        // While locked, no button is polled, including pager and prev/next.
        if (this.isLockScreen)
        {
            return;
        }

        // Each listener returns only from itself, so all of them still run in the same frame after
        // one has handled a click.
        ListenClickMenuButton();

        ListenClickRowSelectButton();

        this.ListenClickPagerGuideButton();
        this.ListenClickPagerGuideButtonHead();
        this.ListenClickPagerGuideButtonTail();

        this.ListenClickPagePrev();
        this.ListenClickPageNext();
    }


    /// <summary>
    /// メニューボタンのクリックイベントリスナ
    /// </summary>
    private void ListenClickMenuButton()
    {
        // Position in menuButton, kept by hand because foreach gives no index.
        int btnIndex = 0;
        foreach (SHPMenuButton mb in menuButton)
        {
            if (mb.ActionClickUp())
            {
                // While this button is held, every other menu button, every row, the pager,
                // prev/next and the back button are locked.
                LockMenuWithout(btnIndex);
            }
            // ボタンが離された
            if (mb.ClickAction())
            {
                // A completed click unlocks everything, focuses only this button and loads kind
                // btnIndex + 1, e.g. the third button (index 2) loads kind 3.
                UnlockDataRows();

                this.menuIndex = btnIndex;

                for (int i = 0; i < this.menuButton.Count; i++)
                {
                    this.menuButton[i].SetFocus(btnIndex == i);
                }

                ReloadKindOfItemList(btnIndex + 1);

                RefreshFontTexture();

                // At most one menu click is handled per frame.
                return;
            }

            btnIndex++;
        }
    }

    /// <summary>
    /// Applies the same focus rule as a menu click, for callers that change the menu from outside.
    /// </summary>
    public void SetMenuFocus(int selMenu)
    {
        for (int i = 0; i < this.menuButton.Count; i++)
        {
            this.menuButton[i].SetFocus(selMenu == i);
        }
    }

    /// <summary>
    /// 列ボタン（アイテム選択ボタン）のクリック
    /// </summary>
    private void ListenClickRowSelectButton()
    {
        int btnIndex = 0;
        // On the owned-item menu (index 4), rows are not selectable.
        if (this.menuIndex == 4) { return; }
        foreach (SHPRowButton rb in rowList)
        {
            //ボタンを押している間があるかチェック
            if (rb.ActionClickUp() && rb.state == SHPButtonState.UP)
            {
                LockDataRowsWithout(btnIndex);
            }

            // ボタンが離された
            if (rb.ClickAction())
            {
                // Together with pageIndex this picks the data entry, e.g. page 2, row 3 with 5
                // rows gives 2 * 5 + 3 = 13.
                this.rowIndex = btnIndex;

                // ShopView is told through shpstat that an item was chosen; the controls are then
                // unlocked, but the whole list is frozen through isLockScreen.
                ActionSelBtn(SHOP_LIST_BTN_SEL_ITEM, 0);

                UnlockDataRows();

                this.isLockScreen = true;

                return;
            }

            btnIndex++;
        }
    }

    /// <summary>
    /// ページャーガイドのクリックイベントをリッスンして、関係するアクションをトリガーします。
    /// </summary>
    private void ListenClickPagerGuideButton()
    {
        int btnIndex = 0;
        foreach (PagerGuideBtn pg in this.pagerGuideBtn)
        {
            if(pg.ClickAction())
            {
                // PageNo is the zero-based page this guide button currently stands for, as set by
                // SetPagerGuide or ReloadPagerGuideBtn.
                this.PushPagerGuideBtn(pg.PageNo);
                return;
            }

            btnIndex++;
        }

    }

    /// <summary>
    /// ページシーク最初へボタンのクリックイベントをリッスンして、関係するアクションをトリガーします。
    /// </summary>
    private void ListenClickPagerGuideButtonHead()
    {
        if (this.pagerGuideHeadBtn.ClickAction())
        {
            this.PushPagerGuideBtn(this.pagerGuideHeadBtn.PageNo);
            return;
        }
    }

    /// <summary>
    /// ページシーク最後へボタンのクリックイベントをリッスンして、関係するアクションをトリガーします。
    /// </summary>
    private void ListenClickPagerGuideButtonTail()
    {
        if (this.pagerGuideTailBtn.ClickAction())
        {
            this.PushPagerGuideBtn(this.pagerGuideTailBtn.PageNo);
            return;
        }
    }

    /// <summary>
    /// ページ送り[前]ボタンのクリックイベントをリッスンして、関係するアクションをトリガーします。
    /// </summary>
    private void ListenClickPagePrev()
    {
        // On the first page a click does nothing.
        if(this.btnPrev.ClickAction() && this.pageIndex > 0)
        {
            this.pageIndex--;
            this.ChangePage(this.pageIndex);                    
            return;
        }
    }

    /// <summary>
    /// ページ送り[次]ボタンのクリックイベントをリッスンして、関係するアクションをトリガーします。
    /// </summary>
    private void ListenClickPageNext()
    {
        // The step is taken only while pageIndex is below maxPage.
        if(this.btnNext.ClickAction()  && this.pageIndex < this.maxPage)
        {
            this.pageIndex++;
            this.ChangePage(this.pageIndex);
            return;
        }
    }


    /// <summary>
    /// 画面のステータス情報を表示する
    /// </summary>
    public void DBGPageInfo() {
        // Dumps the menu, row and page state and the selected data index to the debug log; it
        // throws if dataList is null.
        DebugEx.Log("ShopListDisp::  選択メニュー: " + menuIndex
            + ", 行選択: " + rowIndex + ", ページ選択: " + pageIndex
            + ", ページ数: " + pageCount + ", ページ数: " + maxPage
            + ", データ数: " + dataList.Count + ", 選択データ: dataList[" + GetSelectedDataIndex + "]");
    }


    /// <summary>
    /// Index in the data list of the first row on the current page, e.g. pageIndex 2 with 5 rows
    /// gives 10.
    /// </summary>
    public int GetPageTopIndex {
        get { return (this.pageIndex * rowList.Count); }
    }

    /// <summary>
    /// Last index the page can hold, e.g. 14 for page 2 with 5 rows, even when the list is shorter.
    /// </summary>
    public int GetPageBottomIndex {
        get { return ((this.pageIndex * rowList.Count) + (rowList.Count - 1)); }
    }

    public int GetSelectedDataIndex {
        get { return ((this.GetPageTopIndex) + this.rowIndex); }
    }

    /// <summary>
    /// Indexes dataList, not the owned list, so it needs a sale-item menu and a clicked row that
    /// holds data.
    /// </summary>
    public SHPItem GetSelectedData {
        get { 
            return dataList[this.GetSelectedDataIndex]; 
        }
    }

    /// <summary>
    /// kind is one-based, and kind 5 shows owned items. The list is filtered, the page is reset to
    /// 0, the unavailable state is handled, the notice or page label is chosen, the first page and
    /// background are set, and the pager and prev/next are rebuilt.
    /// </summary>
    public void ReloadKindOfItemList(int kind)
    {
        List<SHPItem> allDataList = this.Main.ItemList;

        if (this.Main.ItemList != null)
        {
            // Only items whose kind equals the argument are kept; ToList takes a snapshot, so
            // later changes to ItemList only show after another reload.
            IEnumerable<SHPItem> items = allDataList.Where(item => item.kind == kind);

            this.dataList = items.ToList();

            // Provisional page count: 12 items in 5 rows gives 12 / 5 + 1 = 3, and 10 items also
            // gives 3; SetPagerGuide later replaces it with the exact ceiling.
            this.pageCount = this.dataList.Count / this.rowList.Count + 1;
        }
        if (this.Main.OwnList != null)
        {
            this.ownDataList = this.Main.OwnList;
        }
        
        this.pageIndex = 0;

        this.menuIndex = kind-1; 

        // When the shop reports unavailable, both lists are dropped, so no rows are shown and the
        // notice text becomes the unavailable message instead of the sold-out one.
        if (this.Main.ResponseBaseInfo.state == (int)ResponseBaseInfo.State.unavailable)
        {
            DebugEx.Log("ショップ利用不可能な状態です");
            dataList = null;
            ownDataList = null;
            pageCount = 1;
            pageIndex = 0;
            menuIndex = kind - 1;
            this.lblNoticeMessage.text = ShopListDisp.UnavailableMessage;
        }        

        // ページ切り替えを表示します。
        if (kind == 5)
        {
            // The page label is shown only when the list for this kind has entries.
            this.lblPageInfo.enabled = this.ownDataList != null && this.ownDataList.Count > 0;
        }
        else
        {
            this.lblPageInfo.enabled = this.dataList != null && this.dataList.Count > 0;
        }
        if (this.lblPageInfo.enabled)
        {
            // With data present, the notice panel is hidden.
            if (this.lblNoticeMessage.transform.parent.gameObject.activeSelf)
            {
                this.lblNoticeMessage.transform.parent.gameObject.SetActive(false);
            }
                // The total here is the maxPage left from the previous SetPagerGuide;
                // ReloadPrevNextBtn at the end rewrites the label with the new value.
                this.lblPageInfo.text = string.Format(ShopListDisp.PageInfoText, 1, this.maxPage);
        }
        else if( this.Main.ResponseBaseInfo.state != (int)ResponseBaseInfo.State.unavailable)
        {
            // An empty list while the shop is available shows the sold-out notice.
            this.lblNoticeMessage.transform.parent.gameObject.SetActive(true);
            this.lblNoticeMessage.text = ShopListDisp.NoItemMessage;
        }

        if (kind == 5)
        {
            // Rows are filled from the start of the list, which matches page 0 set above.
            this.SetOwnsToCurrentPage(this.ownDataList);
            this.bgImage.sprite = this.sprBgOrange;
        }
        else
        {
            SetGoodsToCurrentPage(this.dataList);
            this.bgImage.sprite = this.sprBgBlue;
        }

        // All pager buttons are hidden and head/tail reset first; SetPagerGuide then reactivates
        // one button per page, up to five.
        MakePagerGuide();

        // The pager is rebuilt only when both lists exist, so in the unavailable state maxPage
        // keeps its earlier value and every numbered guide button stays hidden.
        if (this.ownDataList != null && this.dataList != null)
        {
            if (kind == 5)
            {
                SetPagerGuide(this.ownDataList.Count, this.rowList.Count, this.pagerGuideBtn.Count);
            }
            else
            {
                SetPagerGuide(this.dataList.Count, this.rowList.Count, this.pagerGuideBtn.Count);
            }
        }

        // Both calls read the maxPage and pageIndex just set, so they must come last.
        ReloadPagerGuideBtn();
        ReloadPrevNextBtn();
    }

    /// <summary>
    /// 列リスト表示の再読み込み
    /// </summary>
    public void ReloadListData()
    {
        // Refilters the current menu's kind and keeps the current page while it is still in range.
        List<SHPItem> allDataList = this.Main.ItemList;
        if (allDataList != null)
        {
            IEnumerable<SHPItem> items = allDataList.Where(item => item.kind == this.menuIndex+1);

            this.dataList = items.ToList();

            this.ownDataList = this.Main.OwnList;
           
            this.pageCount = this.dataList.Count / this.rowList.Count + 1;

            // Compared against the provisional count from above, e.g. 10 items in 5 rows gives 3,
            // so a pageIndex of 2 is kept.
            if (this.pageIndex < this.pageCount)
            {
                ChangePage(this.pageIndex);
            }
            else
            {
                this.pageIndex = 0;
                ChangePage(this.pageIndex);                
            }
        }
    }

    /// <summary>
    /// 列をセットする
    /// </summary>
    /// <param name="itemList">商品リスト</param>
    public void SetGoodsToCurrentPage(List<SHPItem> itemList )
    {
        int rowIndex;

        // Item i goes into row i with no page offset; rows past the list end, or every row when
        // the list is null, are cleared, e.g. 3 items leave rows 3 and 4 empty.
        for (rowIndex = 0; rowIndex < this.rowList.Count; rowIndex++)
        {
            if (itemList != null && rowIndex < itemList.Count)
            {
                rowList[rowIndex].SetValue(itemList[rowIndex]);
            }
            else
            {
                rowList[rowIndex].Clear();
            }
        }

    }
    
    /// <summary>
    /// 持ち物リストを行に設定
    /// </summary>
    /// <param name="ownList"></param>
    public void SetOwnsToCurrentPage(List<SHPOwnItem> ownList)
    {
        int rowIndex;

        // Same filling rule as SetGoodsToCurrentPage, for owned items.
        for (rowIndex = 0; rowIndex < this.rowList.Count; rowIndex++)
        {
            if (ownList != null && rowIndex < ownList.Count)
            {
                rowList[rowIndex].SetValue(ownList[rowIndex]);
            }
            else
            {
                rowList[rowIndex].Clear();
            }
        }
    }


    /// <summary>
    /// 選択したボタンによる動作変更
    /// </summary>
    /// <param name="selBtn">選択したボタン</param>
    /// <param name="selItemID">選択したアイテムID</param>
    public void ActionSelBtn(int selBtn, int selItemID) {
        // The selection is passed on solely through ShopView.shpstat.
        Main.shpstat = selBtn;
    }

    /// <summary>
    /// ページャーガイドのUI表示を切り替え
    /// </summary>
    public void MakePagerGuide()
    {
        // Resets the pager: hides the numbered buttons, points head at 0 and tail at maxPage - 1
        // with their colours, and leaves head and tail hidden.
        foreach (PagerGuideBtn pg in this.pagerGuideBtn)
        {
            pg.gameObject.SetActive(false);
        }

        this.pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
        this.pagerGuideHeadBtn.gameObject.SetActive(false);
        this.pagerGuideHeadBtn.PagerColor = SHPUtil.PagerColor[2];

        // Uses the current maxPage; SetPagerGuide sets the tail again after recomputing it.
        this.pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = this.maxPage - 1;
        this.pagerGuideTailBtn.gameObject.SetActive(false);
        this.pagerGuideTailBtn.PagerColor = SHPUtil.PagerColor[3];
    }

    /// <summary>
    /// ページャーガイドの表示初期化
    /// </summary>
    public void SetPagerGuide(int dataNum, int listMax, int guideMax)
    {
        // e.g. 12 items in 5 rows gives ceil(2.4) = 3; 0 items gives 0, so no guide button is
        // shown and the tail points at -1.
        this.maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);

        this.pageCount = this.maxPage;

        // At most five buttons, e.g. 3 pages shows 3 and 8 pages shows 5.
        int guideCount = this.MaxOfPagerGuide;
        if (this.maxPage < guideCount)
        {
            guideCount = this.maxPage;
        }

        for (int i = 0; i < guideCount;i++ )
        {
            // Numbering starts at page 0; ReloadPagerGuideBtn may shift this window later.
            this.pagerGuideBtn[i].gameObject.GetComponent<PagerGuideBtn>().PageNo = i;
            this.pagerGuideBtn[i].gameObject.SetActive(true);
        }

        this.pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
        this.pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = this.maxPage - 1;

    }

    /// <summary>
    /// ページ切り替え
    /// </summary>
    /// <param name="pageNo">切り替えを行うページ番号</param>
    private void ChangePage(int pageNo)
    {
        // Row data is read through GetPageTopIndex, which uses the field pageIndex, so callers set
        // pageIndex to pageNo before calling.
        int changeNum = rowList.Count;

        int listNum = 0 ;
        if (this.menuIndex == 4)
        {
            listNum = this.ownDataList.Count;
        }
        else
        {
            listNum = this.dataList.Count;
        }

        // Rows left for this page, e.g. 12 items, 5 rows, page 2 gives 12 - 10 = 2; on page 0, 12
        // is not below 5, so all rows are filled.
        int viewNum = listNum - (pageNo * rowList.Count);
        if (viewNum < this.MaxOfUnitList)
        {
            changeNum = viewNum;
        }

        // Every row is cleared and hidden first, so rows from a fuller page don't stay visible.
        for (int rowIndex = 0; rowIndex < rowList.Count; rowIndex++)
        {
            rowList[rowIndex].Clear();
            rowList[rowIndex].gameObject.SetActive(false);
        }

        if (this.menuIndex ==  4) 
        {

            // ページが最後の場合は、行の数をデータ数に合わせる
            for (int rowIndex = 0; rowIndex < changeNum; rowIndex++)
            {
                // Extra bound so a row never reads past the list end.
                if (GetPageTopIndex+rowIndex < this.ownDataList.Count)
                {
                    rowList[rowIndex].SetValue(ownDataList[GetPageTopIndex + rowIndex]);
                    rowList[rowIndex].gameObject.SetActive(true);
                }
            }
            
        }
        else
        {

            // ページが最後の場合は、行の数をデータ数に合わせる
            for (int rowIndex=0; rowIndex < changeNum; rowIndex++) {
                if (GetPageTopIndex + rowIndex < this.dataList.Count) {
                    rowList[rowIndex].SetValue(dataList[GetPageTopIndex+rowIndex]);
                    rowList[rowIndex].gameObject.SetActive(true);
                }
            }
        }

        // Navigation is refreshed after every page change.
        ReloadPrevNextBtn();
        ReloadPagerGuideBtn();
    }

    /// <summary>
    /// 全ページ数とページ番号から前へ、次へのボタンの状態を変更する
    /// </summary>
    private void ReloadPrevNextBtn()
    {
        // Uses the stored maxPage and pageIndex.
        this.ReloadPrevNextBtn(this.maxPage, this.pageIndex);
    }

    /// <summary>
    /// ページ数とページ番号から前へ、次へのボタンの状態を変更する
    /// </summary>
    private void ReloadPrevNextBtn(int maxPage, int pageIndex)
    {
        // ボタンのアクティブ/非アクティブを切り替え
        this.btnPrev.IsEnable = (pageIndex == 0) ? false : true;
        // Prev is off on page 0; next is off on the last page or when there are no pages, e.g.
        // with maxPage 3 it is on for pages 0 and 1 and off for page 2.
        this.btnNext.IsEnable = (pageIndex != (maxPage - 1) && maxPage != 0) ? true : false;

        // ページ切り替えを表示します。
        if (this.lblPageInfo.enabled)
        {
            // Shown one-based, e.g. index 1 of 3 pages gives "Page 2/3".
            this.lblPageInfo.text = string.Format(ShopListDisp.PageInfoText, (pageIndex + 1), maxPage);
        }
    }

    /// <summary>
    /// ページャーガイドボタンを押した時にする処理
    /// </summary>
    /// <param name="pageNo">ジャンプするページ</param>
    public void PushPagerGuideBtn(int pageNo)
    {
        // pageIndex is set first because ChangePage reads the field, not its argument, for the
        // data offset.
        this.pageIndex = pageNo;
        this.ChangePage(this.pageIndex);
    }

    /// <summary>
    /// With more than five pages, the five numbered buttons slide to keep the current page centred
    /// where possible. With maxPage 8: pages 0 and 1 show 0-4, page 4 shows 2-6, and pages 6 and 7
    /// show 3-7. Head shows from page 3 on, and tail shows while more than two pages follow. Then
    /// the button whose PageNo equals pageIndex is highlighted.
    /// </summary>
    private void ReloadPagerGuideBtn()
    {
        int pageCursor = 0;
        bool isChange = false;

        // ページ数が５ページより多い場合
        if (this.maxPage > this.MaxOfPagerGuide)
        {
            // ０ページの場合
            if (this.pageIndex == 0)
            {
                pageCursor = 0;
                isChange = true;
            }

            // 最終ページの場合
            if (this.pageIndex == this.maxPage - 1)
            {
                pageCursor = this.pageIndex - 4;
                isChange = true;
            }

            if (this.pageIndex > 0 && (this.maxPage-1-this.pageIndex) > 0)
            {
                isChange = true;
                pageCursor = this.pageIndex - 2;
                if (this.pageIndex == 1)
                {
                    pageCursor = this.pageIndex - 1;
                }

                if ((this.maxPage - 1 - this.pageIndex) == 1)
                {
                    pageCursor = this.pageIndex - 3;
                }
            }

            // ページの表示切り替え
            if (this.pageIndex > 2)
            {
                this.pagerGuideHeadBtn.gameObject.SetActive(true);
            }
            else
            {
                this.pagerGuideHeadBtn.gameObject.SetActive(false);
            }

            if ((this.maxPage - 1 - this.pageIndex) > 2)
            {
                this.pagerGuideTailBtn.gameObject.SetActive(true);
            }
            else
            {
                this.pagerGuideTailBtn.gameObject.SetActive(false);
            }

        }

        if (isChange)
        {
            foreach (PagerGuideBtn pg in this.pagerGuideBtn)
            {
                // Consecutive pages from pageCursor are assigned in list order; the cursor offsets
                // above assume five buttons.
                pg.PageNo = pageCursor;
                pageCursor++;
            }
        }

        foreach (PagerGuideBtn pg in this.pagerGuideBtn)
        {
            // The current page's button gets the second palette entry and every other button the
            // first.
            if (pg.PageNo == this.pageIndex)
            {
                pg.PagerColor = (Color32)UODef.PagerColor[1];
            }
            else
            {
                pg.PagerColor = (Color32)UODef.PagerColor[0];
            }
        }        
    }


    // ポップアップ生成
    public GameObject CreatePopupItemBuyConfPrefab() { return popupItemBuyConfPrefab; }
    /// <summary>
    /// Both accessors return the assigned prefab assets without instantiating them.
    /// </summary>
    public GameObject CreatePopupItemBuyDonePrefab() { return popupItemBuyDonePrefab; }

    /// <summary>
    /// Same lookup as GetSelectedData.
    /// </summary>
    public SHPItem GetSelectedItem()
    {
        return dataList[GetSelectedDataIndex];
    }
    /// <summary>
    /// anim must already be set by Start or PlayEnterAnim.
    /// </summary>
    public void ExitAnimation()
    {
        anim.Play("PopupRearrange@SlideOut");
    }



    /// <summary>
    /// フォントの再描写
    /// </summary>
    public void RefreshFontTexture()
    {
        // Turning each Text child off and on makes its text redraw; every menu button and the back
        // button need a child named "Text".
        foreach (SHPMenuButton mb in this.menuButton)
        {
            mb.transform.Find("Text").gameObject.SetActive(false);
            mb.transform.Find("Text").gameObject.SetActive(true);
        }

        this.btnBack.transform.Find("Text").gameObject.SetActive(false);
        this.btnBack.transform.Find("Text").gameObject.SetActive(true);

        this.lblPageInfo.gameObject.SetActive(false);
        this.lblPageInfo.gameObject.SetActive(true);

    }

    /// <summary>
    /// 切り口指定でロックする
    /// </summary>
    /// <param name="selID"></param>
    private void LockDataRowsWithout(int selID)
    {
        // Only the pressed row stays unlocked; every menu button, the pager, prev/next and the
        // back button are locked.
        for (int rowIndex = 0; rowIndex < this.rowList.Count; rowIndex++)
        {
            this.rowList[rowIndex].SetLock((rowIndex != selID));
        }

        for (int menuIndex = 0; menuIndex < this.menuButton.Count; menuIndex++)
        {
            this.menuButton[menuIndex].SetLock(true);
        }

        for (int pageIndex = 0; pageIndex < this.pagerGuideBtn.Count; pageIndex++)
        {
            this.pagerGuideBtn[pageIndex].SetLock(true);
        }

        this.pagerGuideHeadBtn.SetLock(true);
        this.pagerGuideTailBtn.SetLock(true);

        this.btnPrev.SetLock(true);
        this.btnNext.SetLock(true);

        this.btnBack.GetComponent<SHPBackBtn>().SetLock(true);
    }

    /// <summary>
    /// 切り口指定でロックする
    /// </summary>
    /// <param name="selID"></param>
    private void LockMenuWithout(int selID)
    {
        // Mirror of LockDataRowsWithout: only the pressed menu button stays unlocked.
        for (int menuIndex = 0; menuIndex < this.menuButton.Count; menuIndex++)
        {
            this.menuButton[menuIndex].SetLock((menuIndex != selID));
        }

        for (int rowIndex = 0; rowIndex < this.rowList.Count; rowIndex++)
        {
            this.rowList[rowIndex].SetLock(true);
        }

        for (int pageIndex = 0; pageIndex < this.pagerGuideBtn.Count; pageIndex++)
        {
            this.pagerGuideBtn[pageIndex].SetLock(true);
        }

        this.pagerGuideHeadBtn.SetLock(true);
        this.pagerGuideTailBtn.SetLock(true);

        this.btnPrev.SetLock(true);
        this.btnNext.SetLock(true);

        this.btnBack.GetComponent<SHPBackBtn>().SetLock(true);
    }

    /// <summary>
    /// Locks every control; UnlockDataRows reverses it.
    /// </summary>
    public void LockAll()
    {
        for (int menuIndex = 0; menuIndex < this.menuButton.Count; menuIndex++)
        {
            this.menuButton[menuIndex].SetLock(true);
        }


        for (int rowIndex = 0; rowIndex < this.rowList.Count; rowIndex++)
        {
            this.rowList[rowIndex].SetLock(true);
        }

        for (int pageIndex = 0; pageIndex < this.pagerGuideBtn.Count; pageIndex++)
        {
            this.pagerGuideBtn[pageIndex].SetLock(true);
        }

        this.pagerGuideHeadBtn.SetLock(true);
        this.pagerGuideTailBtn.SetLock(true);

        this.btnPrev.SetLock(true);
        this.btnNext.SetLock(true);

        this.btnBack.GetComponent<SHPBackBtn>().SetLock(true);
    }



    /// <summary>
    /// ロックを解除する
    /// </summary>
    private void UnlockDataRows()
    {
        // Unlocks every control, not only the rows, undoing any of the lock methods.
        for (int rowIndex = 0; rowIndex < this.rowList.Count; rowIndex++)
        {
            this.rowList[rowIndex].SetLock(false);
        }

        for (int menuIndex = 0; menuIndex < this.menuButton.Count; menuIndex++)
        {
            this.menuButton[menuIndex].SetLock(false);
        }

        for (int pageIndex = 0; pageIndex < this.pagerGuideBtn.Count; pageIndex++)
        {
            this.pagerGuideBtn[pageIndex].SetLock(false);
        }

        this.pagerGuideHeadBtn.SetLock(false);
        this.pagerGuideTailBtn.SetLock(false);

        this.btnPrev.SetLock(false);
        this.btnNext.SetLock(false);

        this.btnBack.GetComponent<SHPBackBtn>().SetLock(false);
    }
}
