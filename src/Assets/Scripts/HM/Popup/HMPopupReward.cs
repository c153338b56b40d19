/*
 * Lists the player's pending rewards in pages and hands off to other popups by setting
 * HomeView.hmstat. Start posts a RewardList request, and Update polls the shared network manager
 * each frame, handling a finished result once. A successful reply stores the rewards and materials
 * and turns on a three-step load phase, one step per frame: collect the distinct icon bundle
 * paths, wait for their preload, then build the first page. After that, Update polls each button.
 * Rows per page equal rowList.Count, and ChangePage refills the rows and recomputes the Prev/Next
 * buttons and the sliding window of numbered pager buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UO;
using Quarotor.Common.GUI;
using Quarotor.Common.Sound;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;


/// <summary>
/// 報酬アイテム受け取りポップアップ
/// </summary>
public class HMPopupReward : BasePopup
{
	/// <summary>
	/// Width of the window of numbered pager buttons that ReloadPagerGuideBtn slides across the
	/// pages.
	/// </summary>
	private const int MaxOfPagerGuide = 5;
    /// <summary>
    /// The next three values are the states DoLoadPhase steps through.
    /// </summary>
    private const int InitLoad = 0;
    private const int Loading = 1;
    private const int SetPageIcon = 2;
    
    /// <summary>
    /// Main MonoBehaviour参照
    /// </summary>
    private HomeView main;
    private HMRewardResponseRoot dataRoot;
    private HMRewardData[] dataList;
    private WWWDef.APIType api;
    /// <summary>
    /// False once a request is posted and true once its result is handled, so Update does not
    /// handle the same finished request twice.
    /// </summary>
    private bool isAcceptedWWW;
    [SerializeField]
    private List<HMRewardDataRow> rowList;
    [SerializeField]
    private List<PagerGuideBtn> pagerGuideBtn;
    [SerializeField]
    private PagerGuideBtn pagerGuideHeadBtn; 
    [SerializeField]
    private PagerGuideBtn pagerGuideTailBtn; 
    [SerializeField]
    private UGUIMenuButton btnPrev;
    [SerializeField]
    private UGUIMenuButton btnNext;
    [SerializeField]
    private UGUIMenuButton btnBack;
    [SerializeField]
    private UGUIMenuButton btnGetAll;
    /// <summary>
    /// pageIndex is zero-based, rowIndex is the clicked row within the page, and maxPage is the
    /// page count.
    /// </summary>
    private int pageIndex;
    private int rowIndex;
    private int maxPage;
    private HMRewardResourceManager resourceManager;
    private bool isLoadPhase;
    private int loadPhase;

    #region Property

    /// <summary>
    /// MainMonoBehaviour 参照
    /// </summary>
    public HomeView Main {
        get
        {
            if (this.main == null) {
                this.main = GameObject.Find ("HomeView").GetComponent<HomeView> ();
            }
            return this.main;
        }
    }

    public int GetRewardsCount()
    {
        // dataList is set only when a RewardList reply is accepted, so this count is valid only
        // after that.
        return dataList.Length;
    }

    public int CurrentPageTop
    {
        get
        {
            // Index of the first reward on the current page; with 5 rows and page 2 it is 10.
            return pageIndex * rowList.Count;
        }
    }

    public int CurrentDataIndex
    {
        get
        {
            return CurrentPageTop + rowIndex;
        }
    }

    public HMRewardData GetSelectedData
    {
        get
        {
            // Combines the page with the row recorded by a row click to pick the reward.
            return dataList[CurrentDataIndex];
        }
    }

    public int CurrentPageDataCount
    {
        get
        {
            // Example with 12 rewards and 5 rows: page 0 gives 12, capped to 5; page 2 gives 2.
            int pageDataCount = dataList.Length - pageIndex * rowList.Count;
            if (pageDataCount > rowList.Count)
            {
                pageDataCount = rowList.Count;
            }

            return pageDataCount;
        }
    }

	#endregion

	#region Event/Utility

    protected override void Awake()
    {
        base.Awake();
        resourceManager = GetComponent<HMRewardResourceManager>();
    }

    private void Start()
    {
        UAEventSender.SendViewCallEvent(GetType().FullName);
        pageIndex = 0;
        // Prev, Next and Get All stay disabled until the first page is built.
        btnPrev.IsEnable = false;
        btnNext.IsEnable = false;
        btnGetAll.IsEnable = false;

        foreach (var item in rowList)
        {
            item.Clear();
        }
        loadPanel.ShowUp(0f);
        SendWWWRewardList();
    }

    private void Update()
    {
        var wwwState = netManager.WWWState;

        // While a request is in flight, nothing below runs, including button handling.
        if (wwwState == WWWDef.WWWState.Connecting)
        { 
            //　通信中には処理を返さない
            return; 
        }

        if (!this.isAcceptedWWW && (netManager.WWWState == WWWDef.WWWState.Finish))
        {
            if (netManager.Result == WWWDef.Result.TimeOut)
            {
                // On timeout the result is marked handled and no retry follows, so the list stays
                // empty and Get All stays disabled.
                OnAcceptWWWError();
            }
            if (netManager.Result == WWWDef.Result.SurverError)
            {
                // A server error is not marked handled, and the handler posts the request again,
                // so errors retry on each finish.
                OnAcceptWWWServerErrot();
            }

            if (netManager.Result == WWWDef.Result.Success)
            {
                this.OnAcceptWWW();
            }
        }

        // No button is polled while icons are loading.
        if (isLoadPhase)
        {
            DoLoadPhase();
            return;
        }

        // The listeners return only from themselves, so more than one of them can act in the same
        // frame.
        ListenClickRowSelectButton();
        ListenClickPagerGuideButton();
        ListenClickPageNext();
        ListenClickPagePrev();
        ListenClickPagerGuideButtonHead();
        ListenClickPagerGuideButtonTail();
        ListenClickBack();
        ListenClickGetAll();
    }

    private void ListenClickBack()
    {
        // ActionClickUp locks the other controls first; ClickAction then starts the action.
        if (btnBack.ActionClickUp())
        {
            LockWhenClose();
        }

        if (btnBack.ClickAction())
        {
            // BattalionDissolveAnimationEnd destroys the popup after this animation.
            this.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
            return;
        }
    }

    private void ListenClickGetAll()
    {
        // Locking is skipped while Get All is disabled, as it is when there are no rewards.
        if (btnGetAll.IsEnable && btnGetAll.ActionClickUp())
        {
            LockWhenGetAll();
        }

        if (btnGetAll.ClickAction())
        {
            Main.hmstat = 2; // ポップアップクローズ　→ 全受け取りポップアップ起動.
            return;
        }
    }

    private void ListenClickPagerGuideButtonHead()
    {
        if (pagerGuideHeadBtn.ClickAction())
        {
            PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
            return;
        }
    }

    private void ListenClickPagerGuideButtonTail()
    {
        if (pagerGuideTailBtn.ClickAction())
        {
            PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
            return;
        }
    }

    private void ListenClickRowSelectButton()
    {
        int rowNum = 0;
        foreach (var item in rowList)
        {
            if (item.ActionClickUp())
            {
                LockWhenClickRow(rowNum);
            }

            if (item.ClickAction())
            {
                // The row within the page is recorded before the hand-off so GetSelectedData can
                // resolve the reward.
                rowIndex = rowNum;
                Main.hmstat = 1; // ポップアップクローズ　→ 報酬アイテム獲得ポップアップ起動.
                return;
            }
            rowNum++;
        }
    }

    private void ListenClickPagerGuideButton()
    {
        int pagerNum = 0;
        foreach (var item in pagerGuideBtn)
        {
            if (item.ClickAction())
            {
                PushPagerGuideBtn(item.PageNo);
                return;
            }
            pagerNum++;
        }
    }

    private void ListenClickPagePrev()
    {
        // The guard keeps pageIndex from going below 0.
        if (btnPrev.ClickAction() && pageIndex > 0)
        {
            pageIndex--;
            ChangePage(pageIndex);
            return;
        }
    }

    private void ListenClickPageNext()
    {
        if (btnNext.ClickAction() && pageIndex < maxPage)
        {
            pageIndex++;
            ChangePage(pageIndex);
            return;
        }
    }

    #endregion

    private void DBGListInfo()
    {
    }
    
    #region レスポンス
    
    private void OnAcceptWWW()
    {
        // Only the RewardList reply is handled; other API types fall through the switch.
        var recvedAPIName = api;

        switch (recvedAPIName)
        {
            case WWWDef.APIType.RewardList:
                OnAcceptRewardsList();
                break;
        }
    }

    private void OnAcceptRewardsList()
    {
        DebugEx.Log("報酬一覧レスポンス");

        string json = netManager.GetReponsJSON();
        // dataList refers to the same array as dataRoot.rewards.
        dataRoot = JsonUtil.Deserialize<HMRewardResponseRoot>(json);
        dataList = dataRoot.rewards;


        // 報酬受取ボタンの有効・無効
        Main.ResetRewardBtnState(dataRoot.rewards.Length);

        // 素材表示更新
        UpdateMaterialInfo(dataRoot.mat);

        // Setting both flags stops further reply handling and starts the icon load on the next
        // frame.
        isAcceptedWWW = true;
        isLoadPhase = true;
    }

    private void OnAcceptWWWError()
    {
        // The loading panel is hidden but no load phase starts, so the rows stay cleared.
        isAcceptedWWW = true;
        loadPanel.Hide(0f);
    }

    private void OnAcceptWWWServerErrot()
    {
        SendWWWRewardList();
        DebugEx.Log("server error");
    }

    #endregion

    #region リクエスト 

    private void SendWWWRewardList()
    {
        DebugEx.Log("報酬一覧リクエスト");

        api = WWWDef.APIType.RewardList;
        // RewardList is posted without a request body.
        this.netManager.PostRequest(api);

        isAcceptedWWW = false;
    }

	#endregion

    #region 表示制御

    private void SetPage(int pageNo)
    {
        pageIndex = pageNo;
        for (int rowNo = 0; rowNo < rowList.Count; rowNo++)
        {
            // Rows past the page's data are cleared, but SetPage does not change whether rows are
            // active, unlike ChangePage.
            if(dataList.Length > 0 && rowNo < CurrentPageDataCount)
            {
                rowList[rowNo].SetValue(dataList[CurrentPageTop + rowNo]);
            }
            else
            {
                rowList[rowNo].Clear();
            }
        }
    }

    // すべて受け取るボタンの制御
    private void ReloadGetAllBtn()
    {
        // Get All is enabled only while at least one reward exists.
        if (dataList.Length > 0)
        {
            btnGetAll.IsEnable = true;
        }
        else
        {
            btnGetAll.IsEnable = false;
        }
    }

    //ページャーガイド
    public void MakePagerGuide()
    {
        // Head and tail start hidden; their PageNo is set again in SetPagerGuide, because maxPage
        // is only computed there when InitFirstPage calls them.
        pagerGuideHeadBtn.PageNo = 0;
        pagerGuideHeadBtn.gameObject.SetActive(false);
        pagerGuideHeadBtn.PagerColor = SHPUtil.PagerColor[2];

        pagerGuideTailBtn.PageNo = this.maxPage - 1;
        pagerGuideTailBtn.gameObject.SetActive(false);
        pagerGuideTailBtn.PagerColor = SHPUtil.PagerColor[3];
    }

    /// <summary>
    /// ページャーガイド設定
    /// </summary>
    /// <param name="dataNum">リストのアイテム総数</param>
    /// <param name="listMax">1ページの最大アイテム表示数</param>
    /// <param name="guideMax">ガイドボタンの最大表示数</param>
    public void SetPagerGuide(int dataNum, int listMax, int guideMax)
    {
        // Pages are rounded up: 12 rewards with 5 rows gives ceil(2.4) = 3; 0 rewards gives 0.
        this.maxPage = (int) Mathf.Ceil((float)dataNum / listMax);

		// Only the first min(5, maxPage) numbered buttons are activated and numbered; any others
		// keep their previous state.
		int maxOfBtn = MaxOfPagerGuide;

        if (this.maxPage < maxOfBtn)
        {
			maxOfBtn = this.maxPage;
        }

        for (int pageNum = 0; pageNum < maxOfBtn; pageNum++)
        {
            pagerGuideBtn[pageNum].PageNo = pageNum;
            pagerGuideBtn[pageNum].gameObject.SetActive(true);
        }

        pagerGuideHeadBtn.PageNo = 0;
        pagerGuideTailBtn.PageNo = this.maxPage - 1;
    }

    /// <summary>
    /// ページ切り替え処理
    /// </summary>
    /// <param name="pageNo">変更先のページ番号</param>
    private void ChangePage(int pageNo)
    {
        // 次のページのアイテム表示数. 1 > n
        int pageDataNum = rowList.Count;

        // 一覧 生成数
        int arrayMax = dataList.Length;

        // 次のページに表示する項目の数が最大表示数未満なら.
        int diff = arrayMax - (pageNo * rowList.Count);
        // Example with 12 rewards and 5 rows, moving to page 2: diff is 2, so only 2 rows are
        // filled.
        if(diff < rowList.Count)
        {
            pageDataNum = arrayMax - pageNo * rowList.Count;
        }

        // 先ずは全部非アクティブにする.
        for (int rowNum = 0; rowNum < rowList.Count; rowNum++)
        {
            // Every row is cleared and hidden first so rows from the previous page do not remain
            // on a shorter one.
            rowList[rowNum].Clear();
            rowList[rowNum].gameObject.SetActive(false);
        }
        
        // 必要分だけ ON にして表示
        for (int rowNum = 0; rowNum < pageDataNum; ++rowNum)
        {
            // An extra bounds check so a row is never filled from past the end of dataList.
            if(CurrentPageTop + rowNum < dataList.Length)
            {
                rowList[rowNum].SetValue(dataList[CurrentPageTop + rowNum]);
                rowList[rowNum].gameObject.SetActive(true);
            }
        }

        // Buttons are refreshed after the rows, using the pageIndex that the caller has already
        // set.
        ReloadPrevNextBtn();
        ReloadPagerGuideBtn();
    }

    /// <summary>
    /// Prev Next ページフリップボタンの有効状態化
    /// </summary>
    private void ReloadPrevNextBtn()
    {
        // Uses the fields; the overload below takes them as arguments.
        ReloadPrevNextBtn(this.maxPage, this.pageIndex);
    }

    /// <summary>
    /// Prev Next ページフリップボタンの有効状態化
    /// </summary>
    private void ReloadPrevNextBtn(int maxPage, int pageIndex)
    {
        // Prev
        btnPrev.IsEnable = (pageIndex == 0) ? false : true;
        
        // Next
        btnNext.IsEnable = (pageIndex == maxPage-1 || maxPage == 0) ? false : true;
    }

    /// <summary>
    /// Pagerボタン押下時
    /// </summary>
    /// <param name="pageNo">遷移先のページ番号</param>
    public void PushPagerGuideBtn(int pageNo)
    {
        // pageNo は、pagerGuideBtn で設定しているので配列を直接指定する必要はない.
        this.pageIndex = pageNo;
        
        // The page number comes from the pressed button's PageNo, which ReloadPagerGuideBtn keeps
        // up to date.
        ChangePage(pageIndex);
    }

    /// <summary>
    /// ページガイドボタン再配置処理
    /// </summary>
    private void ReloadPagerGuideBtn()
    {
        // With 8 pages, the window of five starts at offset 0 for pages 0 and 1, at 2 for page 4,
        // and at 3 for pages 6 and 7; with 5 pages or fewer, the numbers from SetPagerGuide are
        // kept.
        int offset = 0;
        bool isPageReload = false;
        
        if (this.maxPage > MaxOfPagerGuide)
        {
            if (this.pageIndex == 0)
            {
                offset = 0;
                isPageReload = true;
            }

            if (this.pageIndex == this.maxPage-1)
            {
                offset = this.pageIndex - (MaxOfPagerGuide - 1);
                isPageReload = true;
            }

            if (this.pageIndex > 0 && this.maxPage-1 - this.pageIndex > 0)
            {
                isPageReload = true;
                offset = this.pageIndex - 2;
                if (this.pageIndex == 1)
                {
                    offset = this.pageIndex - 1;
                }
                if (this.maxPage - 1 - this.pageIndex == 1)
                {
                    offset = this.pageIndex - 3;
                }
            }
            
            // Head shows once page 0 is out of the window, i.e. past page 2, and tail shows when
            // more than two pages follow the current one.
            if (this.pageIndex > 2)
            {
                pagerGuideHeadBtn.gameObject.SetActive(true);
            }
            else
            {
                pagerGuideHeadBtn.gameObject.SetActive(false);
            }

            if (this.maxPage - 1 - this.pageIndex > 2)
            {
                pagerGuideTailBtn.gameObject.SetActive(true);
            }
            else
            {
                pagerGuideTailBtn.gameObject.SetActive(false);
            }
        }

        if (isPageReload)
        {
            foreach (var btn in pagerGuideBtn)
            {
                // Consecutive page numbers are given to every pagerGuideBtn entry, starting at
                // offset.
                btn.PageNo = offset;
                offset++;
            }
        }

        // The button for the current page gets UODef.PagerColor[1], and every other button gets
        // [0].
        foreach (var btn in pagerGuideBtn)
        {
            if (btn.PageNo == this.pageIndex)
            {
                btn.PagerColor = UODef.PagerColor[1];
            }
            else
            {
                btn.PagerColor = UODef.PagerColor[0];
            }
        }
    }

    // 素材表示更新
    private void UpdateMaterialInfo(Materials mat)
    {
        // A reply without materials leaves the displayed fuel, ammo and steel unchanged.
        if (mat == null)
        {
            return;
        }
         
        // The three labels are found by path under the material panel on every call.
        var materialPanel = mainFunction.MaterialInfoPanel;
        
        materialPanel.transform.Find("FuelInfoPanel/lblNum").GetComponent<UnityEngine.UI.Text>().text
        = mat.fuel.ToString();
        
        materialPanel.transform.Find("AmmoInfoPanel/lblNum").GetComponent<UnityEngine.UI.Text>().text
            = mat.amm.ToString();

        materialPanel.transform.Find("SteelInfoPanel/lblNum").GetComponent<UnityEngine.UI.Text>().text
            = mat.steel.ToString();
    }
	#endregion

    //FirstPage限定処理を寄せる.
    private void InitFirstPage()
    {
        // データ部分の設定
        SetPage(0);
        // "受け取る" / "すべて受け取る" の有効 / 無効
        ReloadGetAllBtn();
        // ページャーガイドのレイアウト
        MakePagerGuide();
        // ページャーガイドの設定
        SetPagerGuide(dataList.Length, rowList.Count, pagerGuideBtn.Count);
        // This must run after SetPagerGuide, which computes the maxPage it reads.
        ReloadPagerGuideBtn();
        // Prev/Next ボタンの表示
        ReloadPrevNextBtn();
        // 素材表示更新
        UpdateMaterialInfo(dataRoot.mat);
    }

    public void BattalionDissolveAnimationEnd()
    {
        // Icon memory is cleared before the popup object is destroyed.
        resourceManager.ClearMemory();
        Destroy(gameObject);
    }

    private void LockWhenGetAll()
    {
        // Get All locks the back button and all rows.
        btnBack.SetLock(true);

        foreach (var item in rowList)
        {
            item.SetLock(true);
        }
    }

    private void LockWhenClickRow(int selIndex)
    {
        // A row click locks every control except the clicked row.
        btnBack.SetLock(true);
        btnGetAll.SetLock(true);

        for (int i = 0; i < rowList.Count; i++)
        {
            if (i != selIndex)
            {
                rowList[i].SetLock(true);
            }
        }
    }

    private void LockWhenClose()
    {
        // Back locks Get All and all rows.
        btnGetAll.SetLock(true);

        foreach (var item in rowList)
        {
            item.SetLock(true);
        }
    }

    /// <summary>
    /// 報酬アイテムのアイコンファイル名配列取得.
    /// Icon_Item_1
    /// Icon_Item_1001
    /// Icon_Item_1002
    /// Icon_Item_10000
    /// </summary>
    /// <returns>アイコンファイル名(+名前空間)配列</returns>
    private List<string> GetRequiredIconNames()
    {
        // Returns null when there are no rewards, which ends the load phase without building the
        // first page.
        if (dataRoot.rewards == null || dataRoot.rewards.Length < 1)
        {
            return null;
        }

        string[] strAry = new string[dataRoot.rewards.Length];
        int index = 0;
        foreach (var item in dataRoot.rewards)
        {
            strAry[index] = CommonRes.GetItemIconsBundlePath(item.kind, item.detail);
            index++;
        }

        // Duplicates are removed so each bundle loads once; three rewards where two share a kind
        // and detail give two paths.
        List<string> nList = new List<string>(strAry.Distinct());
        DebugEx.Log("リスト数" + nList.Count);
        foreach (var path in nList)
        {
            DebugEx.Log("アイコン名集合：" + path);
        }

        return nList;
    }

    /// <summary>
    /// 受取報酬のアイコン類のロード開始.
    /// </summary>
    private void DoLoadPhase()
    {
        // Each call runs one step, and Update calls it once per frame while isLoadPhase is true.
        switch (loadPhase)
        {
                // アイコン名をリストに追加.
            case InitLoad:
                List<string> nList = GetRequiredIconNames();
                if (nList == null)
                {
                    isLoadPhase = false;
                    loadPanel.Hide();
                    return;
                }
                resourceManager.StartPreloadABIcons(nList);
                loadPhase = Loading;
                break;
                
                // ロード終了を検出してアイコン付き報酬リストを作る.　
            case Loading:
                if (resourceManager.IsPreloadABIcons())
                {
                    // The preload is released before the page is built, once all icons report
                    // loaded.
                    resourceManager.Release();
                    loadPhase = SetPageIcon;
                }
                break;
                
                // 報酬リスト項目にアイコンを設定.
                // ページに配置.
            case SetPageIcon:
                InitFirstPage();
                // The phase resets to InitLoad so a later load starts from the first step.
                loadPhase = InitLoad;
                isLoadPhase = false;
                loadPanel.Hide();
                break;
            default:
                break;
        }
    }
}
