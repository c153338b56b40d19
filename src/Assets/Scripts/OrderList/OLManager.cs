/*
 * Drives a paged order list screen. Start reads the orders from ListView.ReadWriteJSON(), files
 * each order's index into per-category lists plus an achieved list and an all list, and keeps one
 * animation state per order in animCheckList. Update polls the page, pager-guide and tab buttons
 * each frame; each click ends in PageUpdate. PageUpdate picks the list for currentTabNo, fills
 * four order slots from pageIndex, then renumbers and recolors the pager guide. MakePagerGuide
 * must run before the first PageUpdate or Update, because both use the guide buttons it creates.
 * UpdateOrderInfo rebuilds everything from fresh data and keeps already-played achievement
 * animations from playing again.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class OLManager : BaseView
{
	/// <summary>
	/// Local x and y of the first numbered pager guide button, and the x step between buttons;
	/// MakePagerGuide places button i at -87 + 43 * i.
	/// </summary>
	private const float PagerStartX = -87.0f;
	private const float PagerStartY = -1.65f;
	private const float PagerStartXGap = 43.0f;
	private OrderListView refOrderListView;
	/// <summary>
	/// Looked up once by the scene object name "MainCamera" and cached. Unity's null check also
	/// treats a destroyed component as null, so a later access searches again.
	/// </summary>
	public OrderListView ListView {
		get {
			if (refOrderListView == null) {
				refOrderListView = GameObject.Find ("MainCamera").GetComponent<OrderListView> ();
			}
			return refOrderListView;
		}
	}
	/// <summary>
	/// The properties from here on cache a child found by a path under this object the first time
	/// they are read. A wrong path makes the first access throw rather than return null.
	/// </summary>
	private RectTransform refActiveTab;
	private RectTransform ActiveTab {
		get {
			if (refActiveTab == null) {
				refActiveTab = transform.FindChild ("OrderListPanel/Tabs/ActiveTab").GetComponent<RectTransform> ();
			}
			return refActiveTab;
		}
	}
	private Transform refAchievedTabs;
	public Transform AchievedTabs {
		get {
			if (refAchievedTabs == null) {
				refAchievedTabs = transform.FindChild ("OrderListPanel/Tabs/AchievedTabs");
			}
			return refAchievedTabs;
		}
	}
	private RectTransform refActiveEventTab;
	private RectTransform ActiveEventTab {
		get {
			if (refActiveEventTab == null) {
				refActiveEventTab = transform.FindChild ("OrderListPanel/Tabs/ActiveTab_Event").GetComponent<RectTransform> ();
			}
			return refActiveEventTab;
		}
	}
	private Transform refAchievedNumRootTra;
	public Transform AchievedNumRootTra {
		get {
			if (refAchievedNumRootTra == null) {
				refAchievedNumRootTra = transform.FindChild ("OrderListPanel/AchievedNum");
			}
			return refAchievedNumRootTra;
		}
	}
	private Animator refAchievedNumAnimator;
	public Animator AchievedNumAnimator {
		get {
			if (refAchievedNumAnimator == null) {
				refAchievedNumAnimator = transform.FindChild ("OrderListPanel/AchievedNum").GetComponent<Animator> ();
			}
			return refAchievedNumAnimator;
		}
	}
	/// <summary>
	/// These widgets are searched under AchievedNumRootTra, so they all depend on the
	/// "OrderListPanel/AchievedNum" child existing.
	/// </summary>
	private Image refAchNumDailyIcon;
	public Image AchNumDailyIcon {
		get {
			if (refAchNumDailyIcon == null) {
				refAchNumDailyIcon = AchievedNumRootTra.FindChild ("Panel/DailyIcon").GetComponent<Image> ();
			}
			return refAchNumDailyIcon;
		}
	}
	private Image refAchNumWeeklyIcon;
	public Image AchNumWeeklyIcon {
		get {
			if (refAchNumWeeklyIcon == null) {
				refAchNumWeeklyIcon = AchievedNumRootTra.FindChild ("Panel/WeeklyIcon").GetComponent<Image> ();
			}
			return refAchNumWeeklyIcon;
		}
	}
	private Image refAchNumEventIcon;
	public Image AchNumEventIcon {
		get {
			if (refAchNumEventIcon == null) {
				refAchNumEventIcon = AchievedNumRootTra.FindChild ("Panel/EventIcon").GetComponent<Image> ();
			}
			return refAchNumEventIcon;
		}
	}
	private Text refAchNumDailyTxt;
	public Text AchNumDailyTxt {
		get {
			if (refAchNumDailyTxt == null) {
				refAchNumDailyTxt = AchievedNumRootTra.FindChild ("Labels/DailyTxt").GetComponent<Text> ();
			}
			return refAchNumDailyTxt;
		}
	}
	private Text refAchNumWeeklyTxt;
	public Text AchNumWeeklyTxt {
		get {
			if (refAchNumWeeklyTxt == null) {
				refAchNumWeeklyTxt = AchievedNumRootTra.FindChild ("Labels/WeeklyTxt").GetComponent<Text> ();
			}
			return refAchNumWeeklyTxt;
		}
	}
	private Text refAchNumEventTxt;
	public Text AchNumEventTxt {
		get {
			if (refAchNumEventTxt == null) {
				refAchNumEventTxt = AchievedNumRootTra.FindChild ("Labels/EventTxt").GetComponent<Text> ();
			}
			return refAchNumEventTxt;
		}
	}
	private Text refAchNumDailyTitle;
	public Text AchNumDailyTitle {
		get {
			if (refAchNumDailyTitle == null) {
				refAchNumDailyTitle = AchievedNumRootTra.FindChild ("Labels/Titles/DailyTitle").GetComponent<Text> ();
			}
			return refAchNumDailyTitle;
		}
	}
	private Text refAchNumWeeklyTitle;
	public Text AchNumWeeklyTitle {
		get {
			if (refAchNumWeeklyTitle == null) {
				refAchNumWeeklyTitle = AchievedNumRootTra.FindChild ("Labels/Titles/WeeklyTitle").GetComponent<Text> ();
			}
			return refAchNumWeeklyTitle;
		}
	}
	private Text refAchNumEventTitle;
	public Text AchNumEventTitle {
		get {
			if (refAchNumEventTitle == null) {
				refAchNumEventTitle = AchievedNumRootTra.FindChild ("Labels/Titles/EventTitle").GetComponent<Text> ();
			}
			return refAchNumEventTitle;
		}
	}
	private Text refAchNumDailyRate;
	public Text AchNumDailyRate {
		get {
			if (refAchNumDailyRate == null) {
				refAchNumDailyRate = AchievedNumRootTra.FindChild ("Labels/Rate/DailyRate").GetComponent<Text> ();
			}
			return refAchNumDailyRate;
		}
	}
	private Text refAchNumWeeklyRate;
	public Text AchNumWeeklyRate {
		get {
			if (refAchNumWeeklyRate == null) {
				refAchNumWeeklyRate = AchievedNumRootTra.FindChild ("Labels/Rate/WeeklyRate").GetComponent<Text> ();
			}
			return refAchNumWeeklyRate;
		}
	}
	private Text refAchNumEventRate;
	public Text AchNumEventRate {
		get {
			if (refAchNumEventRate == null) {
				refAchNumEventRate = AchievedNumRootTra.FindChild ("Labels/Rate/EventRate").GetComponent<Text> ();
			}
			return refAchNumEventRate;
		}
	}
	private Text refAchNumDailyCmpNum;
	public Text AchNumDailyCmpNum {
		get {
			if (refAchNumDailyCmpNum == null) {
				refAchNumDailyCmpNum = AchievedNumRootTra.FindChild ("Labels/CmpNum/DailyCmpNum").GetComponent<Text> ();
			}
			return refAchNumDailyCmpNum;
		}
	}
	private Text refAchNumWeeklyCmpNum;
	public Text AchNumWeeklyCmpNum {
		get {
			if (refAchNumWeeklyCmpNum == null) {
				refAchNumWeeklyCmpNum = AchievedNumRootTra.FindChild ("Labels/CmpNum/WeeklyCmpNum").GetComponent<Text> ();
			}
			return refAchNumWeeklyCmpNum;
		}
	}
	private Text refAchNumEventCmpNum;
	public Text AchNumEventCmpNum {
		get {
			if (refAchNumEventCmpNum == null) {
				refAchNumEventCmpNum = AchievedNumRootTra.FindChild ("Labels/CmpNum/EventCmpNum").GetComponent<Text> ();
			}
			return refAchNumEventCmpNum;
		}
	}
	private Text refAchNumDailyTotalNum;
	public Text AchNumDailyTotalNum {
		get {
			if (refAchNumDailyTotalNum == null) {
				refAchNumDailyTotalNum = AchievedNumRootTra.FindChild ("Labels/TotalNum/DailyTotal").GetComponent<Text> ();
			}
			return refAchNumDailyTotalNum;
		}
	}
	private Text refAchNumWeeklyTotalNum;
	public Text AchNumWeeklyTotalNum {
		get {
			if (refAchNumWeeklyTotalNum == null) {
				refAchNumWeeklyTotalNum = AchievedNumRootTra.FindChild ("Labels/TotalNum/WeeklyTotal").GetComponent<Text> ();
			}
			return refAchNumWeeklyTotalNum;
		}
	}
	private Text refAchNumEventTotalNum;
	public Text AchNumEventTotalNum {
		get {
			if (refAchNumEventTotalNum == null) {
				refAchNumEventTotalNum = AchievedNumRootTra.FindChild ("Labels/TotalNum/EventTotal").GetComponent<Text> ();
			}
			return refAchNumEventTotalNum;
		}
	}
	private Image refAchNumDailyCmpIcon;
	public Image AchNumDailyCmpIcon {
		get {
			if (refAchNumDailyCmpIcon == null) {
				refAchNumDailyCmpIcon = AchievedNumRootTra.FindChild ("AchievedIcons/DailyCmpIcon").GetComponent<Image> ();
			}
			return refAchNumDailyCmpIcon;
		}
	}
	private Image refAchNumWeeklyCmpIcon;
	public Image AchNumWeeklyCmpIcon {
		get {
			if (refAchNumWeeklyCmpIcon == null) {
				refAchNumWeeklyCmpIcon = AchievedNumRootTra.FindChild ("AchievedIcons/WeeklyCmpIcon").GetComponent<Image> ();
			}
			return refAchNumWeeklyCmpIcon;
		}
	}
	private Image refAchNumEventCmpIcon;
	public Image AchNumEventCmpIcon {
		get {
			if (refAchNumEventCmpIcon == null) {
				refAchNumEventCmpIcon = AchievedNumRootTra.FindChild ("AchievedIcons/EventCmpIcon").GetComponent<Image> ();
			}
			return refAchNumEventCmpIcon;
		}
	}

	/// <summary>
	/// The previous and next page buttons sit under the "Pager" child; ReloadButton enables and
	/// disables them at the first and last page.
	/// </summary>
	private Quarotor.Common.GUI.UGUIMenuButton refBtnPrev;
	private Quarotor.Common.GUI.UGUIMenuButton BtnPrev {
		get {
			if (refBtnPrev == null) {
				refBtnPrev = transform.FindChild ("Pager/PagerPrevBtn").GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
			}
			return refBtnPrev;
		}
	}

	private Quarotor.Common.GUI.UGUIMenuButton refBtnNext;
	private Quarotor.Common.GUI.UGUIMenuButton BtnNext {
		get {
			if (refBtnNext == null) {
				refBtnNext = transform.FindChild ("Pager/PagerNextBtn").GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
			}
			return refBtnNext;
		}
	}

	/// <summary>
	/// Points at whichever category list the current tab shows; PageUpdate assigns the list itself,
	/// not a copy. Each entry is an index into orderInfoList.
	/// </summary>
	private List<int> orderList = new List<int> ();
	private List<OrderInfo> orderInfoList;
	/// <summary>
	/// Four slot displays set in the inspector, indexed by slot 0 to 3 in step with orderBtnList.
	/// </summary>
	[SerializeField]
	private List<OLOrderInfoSet> orderInfoSetList;
//	0:ステータス未確認の指令
//	1:ステータス確認でアニメーション再生が必要な指令
//	2:ステータス確認でアニメーション再生が不要な指令
	private List<int> animCheckList = new List<int> ();
	/// <summary>
	/// Orders whose one-time achievement animation has been started. UpdateOrderInfo matches them
	/// by id, so the flag survives a reload that changes the order positions.
	/// </summary>
	private List<OrderInfo> playedAnimList = new List<OrderInfo> ();

	/// <summary>
	/// Each category list holds indices into orderInfoList, appended in order by OrderCount.
	/// </summary>
	private List<int> mainOrderList = new List<int> ();
	private List<int> dailyOrderList = new List<int> ();
	private List<int> weeklyOrderList = new List<int> ();
	private List<int> achievedOrderList = new List<int> ();
	private List<int> eventOrderList = new List<int> ();
	private List<int> allOrderList = new List<int> ();

	[SerializeField]
	private List<OLOrderBtn> orderBtnList = new List<OLOrderBtn> (4);
	[SerializeField]
	private OLOrderTabBtn[] orderTabBtn = new OLOrderTabBtn[6];		
	private int currentTabNo;
	/// <summary>
	/// PageUpdate first stores the zero-based last page index here, which ReloadButton reads.
	/// SetPagerGuide then overwrites it with the page count, which ReloadPagerGuideBtn reads.
	/// </summary>
	private int maxPageNum ;
	[HideInInspector]
	public int pageIndex;
	[SerializeField]
	private List<GameObject> orderPagerList;
	private List<Quarotor.Common.GUI.UGUIMenuButton> orderPagerBtnList;

	/// <summary>
	/// Five numbered guide buttons made by MakePagerGuide. ReloadPagerGuideBtn renumbers them when
	/// more than five pages exist.
	/// </summary>
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
	public List<PagerGuideBtn> PagerGuideBtn {
		get {
			return pagerGuideBtn;
		}
	}
	private PagerGuideBtn pagerGuideHeadBtn;
	private PagerGuideBtn pagerGuideTailBtn;



	void Start ()
	{
		// Numbers the tabs by their array position, which PanelChange and PageUpdate then compare
		// against tab constants.
		for (int i = 0; i < orderTabBtn.Length; i++) {
			orderTabBtn [i].OrderPanelTabNo = i;
		}
		// animCheckList is indexed by order index, so it needs exactly one entry per order for the
		// lookups in PageUpdate and OrderAnimationPlay to match.
		orderInfoList = ListView.ReadWriteJSON ().orders;
		for (int i = 0; i < orderInfoList.Count; i++) {
			// For example, an order with rate 100 and cmp 1 is filed into its type list and the
			// achieved list, and gets state 1. An order at 100% with any other cmp only logs an
			// error and adds no entry.
			OrderCount (i, orderInfoList [i].type, orderInfoList [i].cmp, orderInfoList [i].rate);
			if (orderInfoList [i].rate >= 100) {
				switch (orderInfoList [i].cmp) {
				case 1:
					animCheckList.Add (1);
					break;
				case 2:
					animCheckList.Add (2);
					break;
				default:
					DebugEx.LogError ("サーバーから送られてきている指令ID「" + orderInfoList [i].id + "」が達成(cmp0以上)になっていない");
					break;
				}
			} else {
				animCheckList.Add (0);
			}
		}
		// Gives each of the four slot buttons its slot number and a reference to this manager.
		for (int i = 0; i < 4; i++) {
			orderBtnList [i].orderNum = i;
			orderBtnList [i].OlManager = this;
		}
		// These run before the first PageUpdate. MakePagerGuide in particular creates the head and
		// tail buttons that SetPagerGuide and ReloadPagerGuideBtn use.
		ShowEventTab ();
		UpdateAchievedTab ();
		UpdateAchievedNum ();
		MakePagerGuide ();

		// SetStartTab must run before PanelChange and PageUpdate, because both read currentTabNo.
		// pageIndex is still 0 here, matching the 0 passed in.
		SetStartTab();
		PanelChange ();
		PageUpdate (0);
		// チュートリアル時はメイン指令へ自動遷移
		if (ListView.ReadWriteJSON ().tuto == 1) {
			// Locks slot 0's button by setting IsUsed.
			TargetOrderChange (0, true);
		}
	}

	private void Update ()
	{
		// pageIndex is not clamped here. ReloadButton disables Prev on page 0 and Next on the last
		// page. These two checks do not return, so a guide or tab click seen in the same frame
		// also runs.
		if (BtnPrev.ClickAction ()) {
			pageIndex--;
			PageUpdate (pageIndex);
		}
		if (BtnNext.ClickAction ()) {
			pageIndex++;
			PageUpdate (pageIndex);
		}
		// The guide buttons return early, so a tab click polled later in the same frame is not
		// handled until a later frame.
		if (pagerGuideHeadBtn.ClickAction ()) {
			PushPagerGuideBtn (pagerGuideHeadBtn.PageNo);
			return;
		}
		if (pagerGuideTailBtn.ClickAction ()) {
			PushPagerGuideBtn (pagerGuideTailBtn.PageNo);
			return;
		}
		foreach (PagerGuideBtn pBtn in PagerGuideBtn) {
			if (pBtn.ClickAction ()) {
				PushPagerGuideBtn (pBtn.PageNo);
				return;
			}
		}
			
		// Switching tabs always goes back to page 0 before redrawing; only the first clicked tab
		// is handled.
		foreach (OLOrderTabBtn tabBtn in orderTabBtn) {
			if (tabBtn.ClickAction ()) {
				currentTabNo = tabBtn.OrderPanelTabNo;
				PanelChange ();
				pageIndex = 0;
				PageUpdate (pageIndex);
				break;
			}
		}
	}

	/// <summary>
	/// The slot number maps to an order through the current page. For example, on page 1 slot 2
	/// reads orderList[6], and that order index is passed to ListView.
	/// </summary>
	public void OrderClick (int clickOrderNum)
	{
		// During the tutorial, picking an order moves the tutorial to its next step and hides the
		// arrow.
		if (ListView.tutorialFlag) {
			ListView.olTutorialStep = OLDefine.OLTutorialStep.selecteOrder;
			ListView.tutorialPanel.Show (2);
			ListView.tutorialArrowObj.SetActive (false);
		}
		ListView.olstat = 1;
		ListView.orderInfo = orderInfoList [orderList [pageIndex * 4 + clickOrderNum]];
		ListView.clickOrderNum = orderList [pageIndex * 4 + clickOrderNum];
		ListView.clickAllOrderID = orderList [pageIndex * 4 + clickOrderNum];
	}

	/// <summary>
	/// When the event flag is 1, the normal and event highlight objects are swapped, depending on
	/// whether the event tab is current.
	/// </summary>
	private void PanelChange ()
	{
		if (ListView.ReadWriteJSON().evnt == 1) {
			if (currentTabNo == (int)OLDefine.OLCategoryType.Event)  {
				ActiveTab.gameObject.SetActive (false);
				ActiveEventTab.gameObject.SetActive (true);
			} else {
				ActiveTab.gameObject.SetActive (true);
				ActiveEventTab.gameObject.SetActive (false);
			}
		}

		// Tabs 0 to 4 move the highlight to fixed positions from OLDefine. For any other tab
		// number, ActiveTab keeps its last position.
		switch (currentTabNo) {
		case 0:
			ActiveTab.transform.localPosition = OLDefine.TabAchievedPos;
			break;
		case 1:
			ActiveTab.transform.localPosition = OLDefine.TabMainPos;
			break;
		case 2:
			ActiveTab.transform.localPosition = OLDefine.TabDailyPos;
			break;
		case 3:
			ActiveTab.transform.localPosition = OLDefine.TabWeeklyPos;
			break;
		case 4:
			ActiveTab.transform.localPosition = OLDefine.TabAllPos;
			break;
		}
	}

	/// <summary>
	/// Disables every tab and marks it used.
	/// </summary>
	public void DisableOrderTab ()
	{
		for (int i = 0; i < orderTabBtn.Length; i++) {
			orderTabBtn [i].IsEnable = false;	
			orderTabBtn [i].IsUsed = true;	
		}
	}

	/// <summary>
	/// targetOrderTabNum	対象指令数
	/// isLock	ページのLock状態
	/// </summary>
	public void TargetOrderChange (int targetNum, bool isLock)
	{
		orderBtnList [targetNum].IsUsed = isLock;
	}

	/// <summary>
	/// listNo			各typeのListのID	
	/// orderInfo.type	指令のタイプ
	/// orderInfo.cmp	1以上で達成とみなす
	/// orderInfo.rate	100は100%=達成である
	/// 
	/// 
	/// 達成データはアップデートが必要なので、前セッションEW
	/// </summary>
	private void OrderCount (int listNo, int typeNo, int listCmp, int rate)
	{
		// An unknown type goes only into allOrderList, because the append after the switch runs
		// for every order.
		switch (typeNo) {
		case (int)OLDefine.OLOrderType.Main:
			mainOrderList.Add (listNo);
			break;
		case (int)OLDefine.OLOrderType.Daily:
			dailyOrderList.Add (listNo);
			break;
		case (int)OLDefine.OLOrderType.Weekly:
			weeklyOrderList.Add (listNo);
			break;
		case (int)OLDefine.OLOrderType.Event:
			eventOrderList.Add (listNo);
			break;
		}
		// Only cmp exactly 1 with rate at least 100 enters the achieved list. An order already
		// marked received (cmp 2) is left out on the next rebuild.
		if (listCmp == 1 && rate >= 100) {
			achievedOrderList.Add (listNo);
		}
		allOrderList.Add (listNo);
	}

	/// <summary>
	/// 指令情報のcmpを２にして「報酬受け取った」事を保存する
	/// </summary>
	public void ResievedOrder (int orderNum, int numID)
	{
		orderInfoList [orderNum].cmp = 2;
	}

	private void ReloadButton ()
	{
		// Relies on maxPageNum holding the last page index at this point. For example, with 10
		// orders the last index is 2, so Next is disabled on page 2.
		if (pageIndex == 0) {
			BtnPrev.IsEnable = false;
			BtnPrev.IsUsed = true;
		} else {
			BtnPrev.IsEnable = true;
			BtnPrev.IsUsed = false;
		}

		if (pageIndex == maxPageNum) {
			BtnNext.IsEnable = false;
			BtnNext.IsUsed = true;
		} else {
			BtnNext.IsEnable = true;
			BtnNext.IsUsed = false;
		}
	}

	/// <summary>
	/// ページャー用のボタンを最大５ページまで自然にアクティブにして出現させる	
	/// </summary>
	private void PagerBtnUpdate ()
	{
		// maxPageNum is treated as inclusive here. A value of 3 activates pager objects 0 to 3,
		// and 5 or more activates the first five.
		if (maxPageNum < 5) {
			for (int l = 0; l <= maxPageNum; l++) {
				orderPagerList [l].SetActive (true);
			}
		} else {
			for (int l = 0; l < 5; l++) {
				orderPagerList [l].SetActive (true);
			}
		}
	}

	/// <summary>
	/// 選択タブの指令情報のリストを入れて指令を出す
	/// </summary>
	public void PageUpdate (int pageNum)
	{
		// maxVal is the number of orders on the selected tab. For the all tab it is
		// orderInfoList.Count, which equals allOrderList.Count because every order is appended
		// there.
		int maxVal = 0;
		orderList = new List<int> ();
		switch (currentTabNo) {
		case (int)OLDefine.OLCategoryType.Achieved:
			maxVal = achievedOrderList.Count;
			orderList = achievedOrderList;
			break;
		case (int)OLDefine.OLCategoryType.Main:
			maxVal = mainOrderList.Count;
			orderList = mainOrderList;
			break;
		case (int)OLDefine.OLCategoryType.Daily:
			maxVal = dailyOrderList.Count;
			orderList = dailyOrderList;
			break;
		case (int)OLDefine.OLCategoryType.Weekly:
			maxVal = weeklyOrderList.Count;
			orderList = weeklyOrderList;
			break;
		case (int)OLDefine.OLCategoryType.All:
			maxVal = orderInfoList.Count;
			orderList = allOrderList;
			break;
		case (int)OLDefine.OLCategoryType.Event:
			maxVal = eventOrderList.Count;
			orderList = eventOrderList;
			break;
		}
		// Turns the count into the last page index. For 10 orders: 10/4 = 2 and 10 != 8, so 2. For
		// 8 orders: 2, then lowered to 1. For 0 orders: 0, then -1, then clamped back to 0.
		maxPageNum = maxVal / 4;
		//ページ数を調整する
		if (maxVal == maxPageNum * 4) {
			maxPageNum--;
			if (maxPageNum < 0) {
				maxPageNum = 0;
			}
		}
		ReloadButton ();
		// Must come after ReloadButton, because it overwrites maxPageNum with the page count that
		// ReloadPagerGuideBtn uses.
		SetPagerGuide (maxVal, 4, 5);

		// Rows are read through pageIndex, so pageNum must equal pageIndex. Every caller passes
		// it. A value of 0 or more means the page holds a full four orders.
		int ramainOrderNum = maxVal - (pageNum * 4 + 4);
		if (ramainOrderNum >= 0) {
			for (int l = 0; l < 4; l++) {
				// A received order (cmp 2) is shown locked with the received mask. Any other order
				// gets Prepare, its data and its animation state.
				if (orderInfoList [orderList [pageIndex * 4 + l]].cmp == 2) {
					SetOrderState (l, true);
					orderInfoSetList [l].SetOrderInfo (orderInfoList [orderList [pageIndex * 4 + l]], animCheckList [orderList [pageIndex * 4 + l]]);
					orderInfoSetList [l].RecievedOrder ();
				} else {
					SetOrderState (l, false);
					orderInfoSetList [l].Prepare ();
					orderInfoSetList [l].SetOrderInfo (orderInfoList [orderList [pageIndex * 4 + l]], animCheckList [orderList [pageIndex * 4 + l]]);
					OrderAnimationPlay (orderList [pageIndex * 4 + l], l);
				}
			}
		} else {
			// On a partial page only the filled slots are set. For example, 10 orders on page 2
			// give -2, so slots 0 and 1 are filled.
			for (int l = 0; l < 4 + ramainOrderNum; l++) {
				if (orderInfoList [orderList [pageIndex * 4 + l]].cmp == 2) {
					SetOrderState (l, true);
					orderInfoSetList [l].RecievedOrder ();
					orderInfoSetList [l].SetOrderInfo (orderInfoList [orderList [pageIndex * 4 + l]], animCheckList [orderList [pageIndex * 4 + l]]);
				} else {
					SetOrderState (l, false);
					orderInfoSetList [l].Prepare ();
					orderInfoSetList [l].SetOrderInfo (orderInfoList [orderList [pageIndex * 4 + l]], animCheckList [orderList [pageIndex * 4 + l]]);
					OrderAnimationPlay (orderList [pageIndex * 4 + l], l);
				}
			}
			int count = 0;
			// The remaining slots, counting down from 3, are blanked: forced idle animation,
			// locked with the lock image, and RecievedOrder. With 0 orders on page 0, all four
			// slots are blanked.
			for (int l = 3; l >= 4 + ramainOrderNum; l--) {
				OrderAnimationPlay (0, l, true);
				SetOrderState (l, true, true);
				orderInfoSetList [l].RecievedOrder ();
				count++;
			}
		}
		ReloadPagerGuideBtn ();
	}

	private void SetOrderState (int orderNum, bool isLock, bool isNone = false)
	{
		// The button component is disabled whenever the slot is locked. The lock image shows only
		// for an empty slot.
		orderBtnList [orderNum].IsUsed = isLock;
		orderBtnList [orderNum].enabled = !isLock;
		orderInfoSetList [orderNum].ActiveLockImg (isNone);

		//報酬受け取ったの指令なら報酬受け取ったのマスクをつける isUsedの状態で行うので、isNoneの状態を保管させるのは、下
		if (isNone) {
			orderInfoSetList [orderNum].RecivedOrderImg (false);
		} else {
			orderInfoSetList [orderNum].RecivedOrderImg (isLock);
		}
	}

	public bool IsOrderState (int orderNum)
	{
		// True only when the slot button is enabled and not marked used.
		return (orderBtnList [orderNum].IsEnable && !orderBtnList [orderNum].IsUsed);
	}

	/// <summary>
	/// アニメーションの再生をあれこれする
	/// </summary>
	private void OrderAnimationPlay (int orderIDNum, int orderNum, bool isForceIdle = false)
	{
		if (isForceIdle) {
			orderInfoSetList [orderNum].SetIdleAnim ();
			return;
		}

		if (animCheckList [orderIDNum] == 0) {
			orderInfoSetList [orderNum].SetIdleAnim ();
			return;
		}

		if (animCheckList [orderIDNum] == 2) {
			orderInfoSetList [orderNum].SetAfterAnim ();
			return;
		}

		// State 1 sets isPlayAnim on the slot, then becomes 2 and is recorded in playedAnimList.
		// Seeing the same order again, even after UpdateOrderInfo, then shows the after state
		// instead of replaying.
		if (animCheckList [orderIDNum] == 1) {
			orderInfoSetList [orderNum].SetIdleAnim ();
			orderInfoSetList [orderNum].isPlayAnim = true;
			animCheckList [orderIDNum] = 2;
			playedAnimList.Add (orderInfoList [orderIDNum]);		
			return;
		}
	}

	private void ShowEventTab ()
	{
		// The event tab button, label and icon are shown only when the event flag is 1. The label
		// and icon are searched by name across the scene and skipped if absent.
		if (ListView.ReadWriteJSON().evnt == 1) {
			orderTabBtn [5].gameObject.SetActive (true);
			GameObject eventBtn = GameObject.Find ("EventLabel");
			if (eventBtn != null) {
				eventBtn.GetComponent<Text> ().enabled = true;
			}
			GameObject enntTabIcon = GameObject.Find ("EventTabIcon");
			if (enntTabIcon != null) {
				enntTabIcon.GetComponent<Image> ().enabled = true;
			}
		}
	}

	/// <summary>
	/// 指令一覧シーンが立ち上がるたびに情報を入れなおす  戻ってくると位置がおかしくなります
	/// </summary>
	public void UpdateOrderInfo ()
	{
		// Reloads the orders and rebuilds every category list and animCheckList the same way Start
		// does. The current tab and pageIndex are kept, so PageUpdate redraws the same page.
		orderInfoList.Clear ();
		mainOrderList.Clear ();
		dailyOrderList.Clear ();
		weeklyOrderList.Clear ();
		eventOrderList.Clear ();
		achievedOrderList.Clear ();
		allOrderList.Clear ();
		animCheckList.Clear ();
		orderInfoList = ListView.ReadWriteJSON ().orders; 
		List<int> tmpAnimCheckList = new List<int> ();
		List<int> animCheckIndexList = new List<int> ();

		for (int i = 0; i < orderInfoList.Count; i++) {
			OrderCount (i, orderInfoList [i].type, orderInfoList [i].cmp, orderInfoList [i].rate);
			if (orderInfoList [i].rate >= 100) {
				switch (orderInfoList [i].cmp) {
				case 1:
					animCheckList.Add (1);
					// Records the id and order index of each order waiting for its animation, so
					// played ones can be found below.
					tmpAnimCheckList.Add (orderInfoList [i].id);
					animCheckIndexList.Add (i);
					break;
				case 2:
					animCheckList.Add (2);
					break;
				}
			} else {
				animCheckList.Add (0);
			}
		}

		// Any waiting order whose id is in playedAnimList drops back to state 2. For example, if
		// order id 7 now sits at index 3 and played before, animCheckList[3] becomes 2.
		for (int i = 0; i < playedAnimList.Count; i++) {
			for (int j = 0; j < tmpAnimCheckList.Count; j++) {
				if (tmpAnimCheckList [j] == playedAnimList [i].id) {
					animCheckList [animCheckIndexList [j]] = 2;
					break;
				}
			}
		}

		UpdateAchievedTab ();
		UpdateAchievedNum ();
		PageUpdate (pageIndex);
	}

	private void SetStartTab ()
	{
		// Takes the requested start tab and resets the request to 0, so a later opening starts on
		// tab 0 unless it is set again.
		currentTabNo = sceneLoader.OrderListViewStartTab;
		sceneLoader.OrderListViewStartTab = 0;
	}

	/// <summary>
	/// 達成指令があったら達成指令タブを、なかったら表示しないようにする	
	/// </summary>
	private void UpdateAchievedTab ()
	{
		bool isAchievedMain = false;
		bool isAchievedDaily = false;
		bool isAchievedWeekly = false;
		bool isAchievedEvent = false;
		// A type is flagged when at least one of its orders is in the achieved list.
		for (int i = 0; i < achievedOrderList.Count; i++) {
			switch (orderInfoList [achievedOrderList [i]].type) {
			case (int)OLDefine.OLOrderType.Main:
				isAchievedMain = true;
				break;
			case (int)OLDefine.OLOrderType.Daily:
				isAchievedDaily = true;
				break;
			case (int)OLDefine.OLOrderType.Weekly:
				isAchievedWeekly = true;
				break;
			case (int)OLDefine.OLOrderType.Event:
				isAchievedEvent = true;
				break;
			}
		}

		// Each flagged type's achieved marker shows its image, animator and overlay, and an
		// unflagged type hides all three. The event marker is touched only when the event flag is
		// 1.
		AchievedTabs.FindChild ("Main").GetComponent<Image> ().enabled = isAchievedMain;
		AchievedTabs.FindChild ("Main").GetComponent<Animator> ().enabled = isAchievedMain;
		AchievedTabs.FindChild ("Main/Overlay").GetComponent<Image> ().enabled = isAchievedMain;
		AchievedTabs.FindChild ("Daily").GetComponent<Image> ().enabled = isAchievedDaily;
		AchievedTabs.FindChild ("Daily").GetComponent<Animator> ().enabled = isAchievedDaily;
		AchievedTabs.FindChild ("Daily/Overlay").GetComponent<Image> ().enabled = isAchievedDaily;
		AchievedTabs.FindChild ("Weekly").GetComponent<Image> ().enabled = isAchievedWeekly;
		AchievedTabs.FindChild ("Weekly").GetComponent<Animator> ().enabled = isAchievedWeekly;
		AchievedTabs.FindChild ("Weekly/Overlay").GetComponent<Image> ().enabled = isAchievedWeekly;
		if (ListView.ReadWriteJSON().evnt == 1) {
			AchievedTabs.FindChild ("Event").GetComponent<Image> ().enabled = isAchievedEvent;
			AchievedTabs.FindChild ("Event").GetComponent<Animator> ().enabled = isAchievedEvent;
			AchievedTabs.FindChild ("Event/Overlay").GetComponent<Image> ().enabled = isAchievedEvent;
		}
	}



	/// <summary>
	/// 達成指令数枠の数字を更新する
	/// </summary>
	private void UpdateAchievedNum ()
	{
		// The rate is completed count over total. The icon turns active when the two counts match,
		// which includes 0 of 0.
		AchNumDailyRate.text = ConvertAchData (ListView.ReadWriteJSON ().prog.d_num, ListView.ReadWriteJSON ().prog.d_cmp);
		AchNumDailyCmpNum.text = ListView.ReadWriteJSON ().prog.d_cmp.ToString ();
		AchNumDailyTotalNum.text = ListView.ReadWriteJSON ().prog.d_num.ToString ();



		if (ListView.ReadWriteJSON ().prog.d_num == ListView.ReadWriteJSON ().prog.d_cmp) {
			AchNumDailyCmpIcon.color = OLDefine.ActiveIconColor;
		}

		AchNumWeeklyRate.text = ConvertAchData (ListView.ReadWriteJSON ().prog.w_num, ListView.ReadWriteJSON ().prog.w_cmp);
		AchNumWeeklyCmpNum.text = ListView.ReadWriteJSON ().prog.w_cmp.ToString ();
		AchNumWeeklyTotalNum.text = ListView.ReadWriteJSON ().prog.w_num.ToString ();
		if (ListView.ReadWriteJSON ().prog.w_num == ListView.ReadWriteJSON ().prog.w_cmp) {
			AchNumWeeklyCmpIcon.color = OLDefine.ActiveIconColor;
		}


		// With no event orders, every event label and icon is greyed, the rate and completed count
		// read 0, and the total still prints e_num.
		if (ListView.ReadWriteJSON ().prog.e_num > 0) {
			AchNumEventRate.text = ConvertAchData (ListView.ReadWriteJSON ().prog.e_num, ListView.ReadWriteJSON ().prog.e_cmp);
			AchNumEventCmpNum.text = ListView.ReadWriteJSON ().prog.e_cmp.ToString ();
			AchNumEventTotalNum.text = ListView.ReadWriteJSON ().prog.e_num.ToString ();
			if (ListView.ReadWriteJSON ().prog.e_num == ListView.ReadWriteJSON ().prog.e_cmp) {
				AchNumEventCmpIcon.color = OLDefine.ActiveIconColor;
			}
		} else {
			AchNumEventIcon.color = OLDefine.InactiveTextColor;
			AchNumEventTxt.color = OLDefine.InactiveTextColor;
			AchNumEventTitle.color = OLDefine.InactiveTextColor;
			AchNumEventRate.color = OLDefine.InactiveTextColor;
			AchNumEventRate.text = "0%";
			AchNumEventCmpNum.color = OLDefine.InactiveTextColor;
			AchNumEventCmpNum.text = "0";
			AchNumEventTotalNum.color = OLDefine.InactiveTextColor;
			AchNumEventTotalNum.text = ListView.ReadWriteJSON ().prog.e_num.ToString ();
		}
	}

	/// <summary>
	/// 分母と分子の情報から、分子が100を超えたら100、それ以下だったら小数点以下を切り上げた値 + % に変換する
	/// </summary>
	private string ConvertAchData (float totalNum, float achievedNum)
	{
		// A zero total returns "0%" before any division.
		if (totalNum == 0) {
			return "0%";
		}
		// The percentage is rounded up and capped. For example, 1 of 3 gives 33.33, which becomes
		// "34%"; 5 of 4 gives 125, which becomes "100%".
		float convertData = (achievedNum / totalNum) * 100.0f;	
		convertData =  Mathf.CeilToInt (convertData);
		if (convertData > 100) {
			convertData = 100.0f;
		}
		return convertData.ToString () + "%";
	}

	public void MakePagerGuide ()
	{
		int MaxGuidePageNum = 5;
		GameObject pagerGuideBtnParent = gameObject.transform.FindChild ("Pager").gameObject;
		// Makes five numbered guide buttons at x = -87, -44, -1, 42 and 85 under "Pager", all
		// hidden until SetPagerGuide shows them.
		for (int i = 0; i < MaxGuidePageNum; i++) {
			PagerGuideBtn pBtn = Instantiate (Resources.Load<PagerGuideBtn> ("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			pBtn.transform.SetParent (pagerGuideBtnParent.transform);
			pBtn.transform.localScale = Vector3.one;	
			pBtn.transform.localPosition = new Vector3 (PagerStartX + PagerStartXGap * i, PagerStartY, 0.0f);
			pBtn.gameObject.SetActive (false);
			pagerGuideBtn.Add (pBtn);
		}
		// The head button at x -130 always jumps to page 0. The tail button at x 128 gets its page
		// from maxPageNum, which SetPagerGuide resets on every PageUpdate.
		pagerGuideHeadBtn = Instantiate (Resources.Load<PagerGuideBtn> ("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideHeadBtn.transform.SetParent (pagerGuideBtnParent.transform);
		pagerGuideHeadBtn.transform.localScale = Vector3.one;
		pagerGuideHeadBtn.transform.localPosition = new Vector3 (-130.0f, PagerStartY, 0.0f);
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = 0;
		pagerGuideHeadBtn.gameObject.SetActive (false);
		pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor [2];
		pagerGuideTailBtn = Instantiate (Resources.Load<PagerGuideBtn> ("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideTailBtn.transform.SetParent (pagerGuideBtnParent.transform);
		pagerGuideTailBtn.transform.localScale = Vector3.one;
		pagerGuideTailBtn.transform.localPosition = new Vector3 (128.0f, PagerStartY, 0.0f);
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = maxPageNum - 1;
		pagerGuideTailBtn.gameObject.SetActive (false);
		pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor [2];

	}

	//==================================MAX数を変えたらこの修正をしないといけない====================================
	public void SetPagerGuide (int dataNum, int listMax, int guideMax)
	{
		// Page count is rounded up with a minimum of 1. For example, 10 orders at 4 per page give
		// 3 pages, so buttons 0 to 2 show, 3 and 4 hide, and the tail points at page 2.
		maxPageNum = (int)Mathf.Ceil ((float)dataNum / (float)listMax);
		if (maxPageNum < 1) {
			maxPageNum = 1;	//指令はかならず１ページ以上あるがダメだったとき用
		}
		// At most five guide buttons show, numbered from 0; ReloadPagerGuideBtn renumbers them
		// when there are more pages.
		int dispMaxPageGuide = 5;
		if (maxPageNum < dispMaxPageGuide) {
			dispMaxPageGuide = maxPageNum;
		}
		for (int i = 0; i < pagerGuideBtn.Count; i++) {
			if (i < dispMaxPageGuide) {
				pagerGuideBtn [i].gameObject.GetComponent<PagerGuideBtn> ().PageNo = i;
				pagerGuideBtn [i].gameObject.SetActive (true);
			} else {
				pagerGuideBtn [i].gameObject.SetActive (false);
			}
		}
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = 0;
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = maxPageNum - 1;
	}

	public void PushPagerGuideBtn (int pageNo)
	{
		// Jumps straight to the chosen page. The page number comes from the guide button, so it
		// stays within the page count.
		pageIndex = pageNo;
		PageUpdate (pageIndex);
	}

	private void ReloadPagerGuideBtn ()
	{
		int calcPageNo = 0;
		bool isChange = false;
		// Here maxPageNum is the page count. The head button shows once more than two pages lie
		// before the current one, and the tail once more than two lie after, and only with over
		// five pages.
		if (pageIndex > 2 && maxPageNum > 5) {
			pagerGuideHeadBtn.gameObject.SetActive (true);
		} else {
			pagerGuideHeadBtn.gameObject.SetActive (false);
		}
		if (maxPageNum - 1 - pageIndex > 2 && maxPageNum > 5) {
			pagerGuideTailBtn.gameObject.SetActive (true);
		} else {
			pagerGuideTailBtn.gameObject.SetActive (false);
		}
		// Picks the first page of a five-button window that centers the current page where
		// possible. With 8 pages: page 0 or 1 gives 0 to 4, page 4 gives 2 to 6, and pages 6 and 7
		// give 3 to 7.
		if (maxPageNum > 5) {
			if (pageIndex == 0) {
				calcPageNo = 0;
				isChange = true;
			}
			if (pageIndex == maxPageNum - 1) {
				calcPageNo = pageIndex - 4;
				isChange = true;
			}
			if (pageIndex > 0 && (maxPageNum - 1 - pageIndex) > 0) {
				isChange = true;
				calcPageNo = pageIndex - 2;
				if (pageIndex == 1) {
					calcPageNo = pageIndex - 1;
				}
				if (maxPageNum - 1 - pageIndex == 1) {
					calcPageNo = pageIndex - 3;
				}
			}
		}
		// Renumbers the five buttons from the window start in order. With five or fewer pages they
		// keep the numbers SetPagerGuide gave them.
		if (isChange) {
			foreach (PagerGuideBtn pBtn in PagerGuideBtn) {
				pBtn.PageNo = calcPageNo;
				calcPageNo++;
			}
		}
		// The button whose page equals pageIndex takes color index 1, and the rest take index 0,
		// hidden buttons included.
		foreach (PagerGuideBtn pBtn in PagerGuideBtn) {
			if (pBtn.PageNo == pageIndex) {
				pBtn.PagerColor = UODef.UnitAllPagerColor [1];
			} else {
				pBtn.PagerColor = UODef.UnitAllPagerColor [0];
			}
		}
	}
}
