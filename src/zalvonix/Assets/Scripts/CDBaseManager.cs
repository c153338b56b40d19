/*
 * Runs the character dictionary's paged card grid. Start splits the dictionary JSON's character
 * entries into an all list and four category lists, using null slots for entries that are not
 * owned, and builds the page guide buttons. Update then drives a per-frame load sequence: gather
 * the page's characters, request their thumbnails, wait for them, then fill the cards. Only after
 * that sequence finishes does it poll the pager, guide and tab buttons. Every input path just sets
 * pageIndex or currentTabNo and restarts the sequence at initData, and PageUpdate reads the
 * current tab's list to lock, unlock or hide each card and refresh the pager.
 */
using UnityEngine;
using System.Collections.Generic;

public class CDBaseManager : MonoBehaviour {
	// 定数
	private const float PagerStartX = -87.0f;                   // テキストスタート座標(x)
	private const float PagerStartY = -1.65f;                   // テキストスタート座標(y)
	private const float PagerStartXGap = 43.0f;                 // テキスト座標間隔(x)

	// タブボタン
	[SerializeField] CDSwitchTabBtn[] cdTabBtn;
	// キャラ図鑑ビュー
	private CharaDictionaryView refCharaDictionaryView;
	/// <summary>
	/// Looked up by name on the MainCamera object the first time it is read and cached, so later
	/// reads reuse the same component.
	/// </summary>
	public CharaDictionaryView DictionaryView
	{
		get {
			if (refCharaDictionaryView == null) {
				refCharaDictionaryView = GameObject.Find("MainCamera").GetComponent<CharaDictionaryView> ();
			}
			return refCharaDictionaryView;
		}
	}
	// 選択タブ
	private RectTransform refActiveTab;
	private RectTransform ActiveTab {
		get {
			if (refActiveTab == null) {
				refActiveTab = transform.FindChild("CardPanel/Tabs/ActiveTab").GetComponent<RectTransform>();
			}
			return refActiveTab;
		}
	}
	// 前ページボタン
	private Quarotor.Common.GUI.UGUIMenuButton refBtnPrev;
	private Quarotor.Common.GUI.UGUIMenuButton BtnPrev {
		get {
			if (refBtnPrev == null) {
				refBtnPrev = transform.FindChild("Pager/PagerPrevBtn").GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
			}
			return refBtnPrev;
		}
	}
	// 次ページボタン
	private Quarotor.Common.GUI.UGUIMenuButton refBtnNext;
	private Quarotor.Common.GUI.UGUIMenuButton BtnNext {
		get {
			if (refBtnNext == null) {
				refBtnNext = transform.FindChild("Pager/PagerNextBtn").GetComponent<Quarotor.Common.GUI.UGUIMenuButton> ();
			}
			return refBtnNext;
		}
	}
	// カードボタンリスト
	[SerializeField] private List<CDCardBtn> cardBtnList = new List<CDCardBtn>();
	// ページャーガイドリスト
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
	public List<PagerGuideBtn> PagerGuideBtn
	{
		get{ return pagerGuideBtn; }
	}
	// ページガイド先頭
	private PagerGuideBtn pagerGuideHeadBtn;
	// ページガイド末尾
	private PagerGuideBtn pagerGuideTailBtn;
	// 表示キャラリスト
	private List<Chara> displayCharaList = new List<Chara>();
	// 全キャラ
	private List<Chara> allCharaList = new List<Chara>();
	// 希少表示
	private List<Chara> wgCharaList = new List<Chara>(10);
	// 現在表示
	private List<Chara> bgCharaList = new List<Chara>();
	// 限定表示
	private List<Chara> mgCharaList = new List<Chara>();
	// 水着表示
	private List<Chara> ewgCharaList = new List<Chara>();

	/// <summary>
	/// Current step of the load sequence that Update walks through. Every input that changes page
	/// or tab sets it back to initData together with isResourceLoading.
	/// </summary>
	private CDDefine.CDResourceLoadStep rdlStep = CDDefine.CDResourceLoadStep.initData;
	// 現在のタブ番号
	private int currentTabNo;
	// 最大ページ数
	private int maxPageNum;
	// 現在のページ
	[HideInInspector]
	public int pageIndex;
	// リソースロード中か
	private bool isResourceLoading;
	/// <summary>
	/// The non-null characters of the page being loaded, rebuilt at initData and passed to the
	/// resource manager both to load their thumbnails and to poll whether loading has finished.
	/// </summary>
	[SerializeField] private List<Chara> charaList = new List<Chara>();

	/// <summary>
	/// Set at the end of Start, and Update does nothing before it, so the lists and guide buttons
	/// exist before the first load step runs.
	/// </summary>
	private bool isStart;

	[SerializeField] GameObject MGTab;
    [SerializeField] GameObject MGLabel;


	// Use this for initialization
	void Start () {
		for (int i = 0; i < cdTabBtn.Length; i++) {
			cdTabBtn [i].CDPanelTabNo = i;
		}

		// 最新の図鑑データを取得
		displayCharaList = DictionaryView.ReadWriteJSON().charas;

		// Each category list gets as many null slots as the JSON count for that category. A slot
		// stays null, and its card is shown locked, unless an owned entry fills it below.
		Chara charaInfo = null;
		for (int i = 0; i < DictionaryView.ReadWriteJSON().wg_num; i++) {
			wgCharaList.Add (charaInfo);
		}
		for (int i = 0; i < DictionaryView.ReadWriteJSON().bg_num; i++) {
			bgCharaList.Add (charaInfo);
		}
		for (int i = 0; i < DictionaryView.ReadWriteJSON().mg_num; i++) {
			mgCharaList.Add (charaInfo);
		}
		for (int i = 0; i < DictionaryView.ReadWriteJSON().ew_num; i++) {
			ewgCharaList.Add (charaInfo);
		}

		// 表示分のリストサイズを確保
		for (int i = 0; i < bgCharaList.Count+wgCharaList.Count+mgCharaList.Count+ewgCharaList.Count; i++) {
			allCharaList.Add (charaInfo);
		}

		// リストに格納
		int nb = 0;
		int nw = 0;
		int nm = 0;
		int ne = 0;
		int ni = 0;
		// Walks the entries in JSON order, keeping a running slot index per list, so an entry's
		// slot in its category is its order among that category's entries. Unowned entries (state
		// below 0) only advance the counters and leave a null slot, while owned ones are written
		// into the slot. Each counter must stay below its list's length, because the indexers do
		// not grow the lists.
		for (int i = 0; i < displayCharaList.Count; i++) {
			if (displayCharaList [i].state < 0) {		// 未所持データは格納せず、枠だけ進める
				if (displayCharaList [i].kind == 1 && displayCharaList [i].mg_flg == 0) {
					nb++;
				} else if (displayCharaList [i].kind == 2 && displayCharaList [i].mg_flg == 0) {
					nw++;
				} else if (displayCharaList [i].mg_flg == 1) {
					nm++;
				} else if (displayCharaList [i].mg_flg == 2) {
					ne++;
				}
				ni++;
			} else {
				if (displayCharaList [i].kind == 1 && displayCharaList [i].mg_flg == 0) {					// 現在キャラ
					bgCharaList [nb] = displayCharaList [i];
					nb++;
				} else if (displayCharaList [i].kind == 2 && displayCharaList [i].mg_flg == 0) {	// 希少キャラ
					wgCharaList [nw] = displayCharaList [i];
					nw++;
				} else if (displayCharaList [i].mg_flg == 1) {							// 復刻キャラ
					mgCharaList [nm] = displayCharaList [i];
					nm++;
				} else if (displayCharaList [i].mg_flg == 2) {										// 水着キャラ
					ewgCharaList [ne] = displayCharaList [i];
					ne++;
				}
				// ni advances for every entry, owned or not, so allCharaList follows the JSON
				// order with nulls where entries are unowned.
				allCharaList [ni] = displayCharaList [i];
				ni++;
			}
		}

		// The guide buttons must exist before the first PageUpdate, since SetPagerGuide and
		// ReloadPagerGuideBtn work on them.
		MakePagerGuide ();

		// Queues the first load, for tab 0 and page 0, to run on the next Update.
		isResourceLoading = true;
		rdlStep = CDDefine.CDResourceLoadStep.initData;
		isStart = true;

		// When the JSON counts no entries for that category, its tab and label are hidden.
		if (DictionaryView.ReadWriteJSON().mg_num < 1) {
			MGTab.SetActive(false);
			MGLabel.SetActive(false);
		}
    }

	// Update is called once per frame
	void Update () {
		if (!isStart) {
			return;
		}
		if (isResourceLoading) {					// 現在リソースロード中なら、入力を受け付けず待機
			// Advances one step per frame: initData, getData, then waitResponce, which repeats
			// until every thumbnail in charaList reports loaded, then receiveData, which ends
			// loading and draws the page.
			switch (rdlStep)
			{
			case CDDefine.CDResourceLoadStep.initData:		// 初期化処理
				// Clickable objects stay locked and the loading circle stays visible until
				// receiveData.
				DictionaryView.SetIsLockClickableObj (true);
				DictionaryView.ShowLoadCircle ();
				List<Chara> currentCharaList = new List<Chara>();
				charaList = new List<Chara>();
				switch(currentTabNo) {
				case (int)CDDefine.CDTabNo.AllCharaTab:
					currentCharaList = allCharaList;
					break;
				case (int)CDDefine.CDTabNo.RareCharaTab:
					currentCharaList = bgCharaList;
					break;
				case (int)CDDefine.CDTabNo.NaturalCharaTab:
					currentCharaList = wgCharaList;
					break;
				case (int)CDDefine.CDTabNo.MgCharaTab:
					currentCharaList = mgCharaList;
					break;
				case (int)CDDefine.CDTabNo.EwgCharaTab:
					currentCharaList = ewgCharaList;
					break;
				}
				// Page p covers indexes p*N to p*N+N-1 of the tab's list, where N is the card
				// button count. For example, with N = 8, page 2 reads indexes 16 to 23, stopping
				// at the end of the list and skipping null (unowned) slots.
				for (int i = 0; i < cardBtnList.Count; i++) {
					if (pageIndex * cardBtnList.Count + i >= currentCharaList.Count) {
						break;
					}
					if (currentCharaList[pageIndex * cardBtnList.Count + i] == null){
						continue;
					}
					Chara chara = currentCharaList [pageIndex * cardBtnList.Count + i];
					charaList.Add (chara);
				}
				// 次の処理へ移動
				rdlStep = CDDefine.CDResourceLoadStep.getData;
				break;

			case CDDefine.CDResourceLoadStep.getData:		// リソースロード処理を実行(ここからのリソースパスは確定しているはず)
				// サムネイル用画像をロード
				DictionaryView.ResourceManager.LoadBundlesThumbnail (charaList);
				// 次の処理へ移動
				rdlStep = CDDefine.CDResourceLoadStep.waitResponce;
				break;

			case CDDefine.CDResourceLoadStep.waitResponce:	// リソースロード完了待機
				if (DictionaryView.ResourceManager.IsThumbnailLoadFinished (charaList)) {
					// 次の処理へ移動
					rdlStep = CDDefine.CDResourceLoadStep.receiveData;
				}
				break;

			case CDDefine.CDResourceLoadStep.receiveData:	// デバイスから受信したリソースをセットアップ
				// Clearing the flag lets the next frame read button input again.
				isResourceLoading = false;
				PageUpdate (pageIndex);
				DictionaryView.SetIsLockClickableObj (false);
				DictionaryView.HideLoadCircle ();
				break;
			}

	   } else {

		// 「前のページボタン」が押されたら、前のページに移動
		if (BtnPrev.ClickAction())
		{
			// Both pager buttons are checked in the same frame, and either one restarts the load
			// sequence for the new page.
			pageIndex--;
			isResourceLoading = true;
			rdlStep = CDDefine.CDResourceLoadStep.initData;
		}

		// 「次のページボタン」が押されたら、次のページに移動
		if (BtnNext.ClickAction())
		{
			pageIndex++;
			isResourceLoading = true;
			rdlStep = CDDefine.CDResourceLoadStep.initData;
		}

		// ページガイド先頭ボタン
		if (pagerGuideHeadBtn.ClickAction())
		{
			// Returns so that no later button is checked in the same frame after a page jump.
			PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
			return;
		}

		// ページガイド末尾ボタン
		if (pagerGuideTailBtn.ClickAction())
		{
			PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
			return;
		}

		// ページガイドボタンが押されたら
		foreach (PagerGuideBtn pg in PagerGuideBtn) {
			if (pg.ClickAction ()) {
				PushPagerGuideBtn (pg.PageNo);
				return;
			}
		}
		// タブ変更
		foreach (CDSwitchTabBtn tBtn in cdTabBtn) {
			if (tBtn.ClickAction ()) {
				// Switching tab resets to the first page and moves the highlight before reloading.
				// The break stops at the first tab that was clicked.
				currentTabNo = tBtn.CDPanelTabNo;
				pageIndex = 0;
				TabChange ();
				isResourceLoading = true;
				rdlStep = CDDefine.CDResourceLoadStep.initData;

				break;
			}
		}
	   }
	}

	private void PageUpdate(int page)
	{
		List<Chara> pageUpdateCharaList = new List<Chara>();
		switch(currentTabNo) {
		case (int)CDDefine.CDTabNo.AllCharaTab:
			pageUpdateCharaList = allCharaList;
			break;
		case (int)CDDefine.CDTabNo.RareCharaTab:
			pageUpdateCharaList = bgCharaList;
			break;
		case (int)CDDefine.CDTabNo.NaturalCharaTab:
			pageUpdateCharaList = wgCharaList;
			break;
		case (int)CDDefine.CDTabNo.MgCharaTab:
			pageUpdateCharaList = mgCharaList;
			break;
		case (int)CDDefine.CDTabNo.EwgCharaTab:
			pageUpdateCharaList = ewgCharaList;
			break;
		}

		// At this point maxPageNum is the zero-based last page. With N = 8: 20 entries give 20/8 =
		// 2; 16 entries give 2, reduced to 1 because the last page is exactly full; 0 entries give
		// 0, then -1, then 0.
		maxPageNum = pageUpdateCharaList.Count / cardBtnList.Count;
		if (pageUpdateCharaList.Count == maxPageNum*cardBtnList.Count) {
			maxPageNum--;
			if(maxPageNum<0)
			{
				maxPageNum=0;
			}
		}
		// ReloadButton must run here, while maxPageNum is still the last page index. SetPagerGuide
		// then replaces it with the page count (e.g. ceil(20/8) = 3), which is the value
		// ReloadPagerGuideBtn works with.
		ReloadButton();
		// ページガイドのページ範囲を更新
		SetPagerGuide(pageUpdateCharaList.Count, cardBtnList.Count, 5);

		// Cards past the end of the list are hidden and null slots are locked. Owned characters
		// unlock the card, which stores the character's id and flag to pass to the view when
		// clicked.
		for (int i = 0; i < cardBtnList.Count; i++) {
			if (pageIndex * cardBtnList.Count + i >= pageUpdateCharaList.Count) {
				cardBtnList[i].HideCardPanel();
			} else{
				if(pageUpdateCharaList[pageIndex * cardBtnList.Count + i] == null)
				{
					cardBtnList[i].Lock();
				}
				else
				{
					cardBtnList[i].UnLock(pageUpdateCharaList[pageIndex * cardBtnList.Count + i]);
					cardBtnList[i].cardChID = pageUpdateCharaList[pageIndex * cardBtnList.Count + i].chid;
					cardBtnList[i].cardMGFlag = pageUpdateCharaList[pageIndex * cardBtnList.Count + i].mg_flg;
				}
			}
		}

		ReloadPagerGuideBtn();
	}

	// タブ変更
	private void TabChange()
	{
		// Only moves the highlight. The list shown for the tab is chosen again from currentTabNo
		// in Update and PageUpdate.
		switch (currentTabNo) {
		case (int)CDDefine.CDTabNo.AllCharaTab:	// 全キャラ
			ActiveTab.transform.localPosition = CDDefine.CDTabAllPos;
			break;
		case (int)CDDefine.CDTabNo.RareCharaTab:	// 現在キャラ
			ActiveTab.transform.localPosition = CDDefine.CDTabBGPos;
			break;
		case (int)CDDefine.CDTabNo.NaturalCharaTab:	// 希少キャラ
			ActiveTab.transform.localPosition = CDDefine.CDTabWGPos;
			break;
		case (int)CDDefine.CDTabNo.MgCharaTab:	// 復刻キャラ
			ActiveTab.transform.localPosition = CDDefine.CDTabMGPos;
			break;
		case (int)CDDefine.CDTabNo.EwgCharaTab:	// 水着キャラ
			ActiveTab.transform.localPosition = CDDefine.CDTabEWGPos;
			break;
		}
	}

	// rebuild
	private void ReloadButton()
	{
		// Runs while maxPageNum is the last page index. A button is disabled and marked used at
		// its end of the range, so with a single page both buttons are off.
		if (pageIndex == 0)
		{
			BtnPrev.IsEnable = false;
			BtnPrev.IsUsed = true;
		}
		else
		{
			BtnPrev.IsEnable = true;
			BtnPrev.IsUsed = false;
		}

		if (pageIndex == maxPageNum)
		{
			BtnNext.IsEnable = false;
			BtnNext.IsUsed = true;
		}else{
			BtnNext.IsEnable = true;
			BtnNext.IsUsed = false;
		}
	}


	// ページガイドを生成
	public void MakePagerGuide()
	{
		// ガイドボタン数
		int guideBtnNum = 5;
		// 親GameObject
		GameObject parent = gameObject.transform.FindChild("Pager").gameObject;

		// ページガイドボタン生成
		for (int i = 0 ;i < guideBtnNum; i++) {
			// Five guide buttons are created from the same prefab as the head and tail buttons,
			// parented to Pager, spaced 43 apart and kept hidden until SetPagerGuide activates
			// them.
			PagerGuideBtn guideBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			guideBtn.transform.SetParent (parent.transform);
			guideBtn.transform.localScale = Vector3.one;
			guideBtn.transform.localPosition = new Vector3 (PagerStartX + PagerStartXGap * i, PagerStartY, 0);
			guideBtn.gameObject.SetActive (false);
			pagerGuideBtn.Add (guideBtn);
		}

		// ページガイド先頭 
		pagerGuideHeadBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideHeadBtn.transform.SetParent (parent.transform);
		pagerGuideHeadBtn.transform.localScale = Vector3.one;
		pagerGuideHeadBtn.transform.localPosition = new Vector3 (PagerStartX - PagerStartXGap, PagerStartY, 0);
		// The head button always targets page 0 and takes the pager colour at index 2. The guide
		// buttons' colours are set instead by ReloadPagerGuideBtn on each page.
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = 0;
		pagerGuideHeadBtn.gameObject.SetActive (false);
		pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];

		// ページガイド末尾
		pagerGuideTailBtn = Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideTailBtn.transform.SetParent (parent.transform);
		pagerGuideTailBtn.transform.localScale = Vector3.one;
		pagerGuideTailBtn.transform.localPosition = new Vector3 (PagerStartX + PagerStartXGap * 5.0f, PagerStartY, 0);
		// When this is called from Start, maxPageNum is still 0, so this holds -1 until
		// SetPagerGuide assigns the real last page.
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = maxPageNum-1;
		pagerGuideTailBtn.gameObject.SetActive (false);
		pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}


	// ページガイド設定
	public void SetPagerGuide(int dataNum, int listMax, int guideMax) 
	{
		// Page count is rounded up, with a minimum of 1, e.g. 20 entries over 8 cards give 3. Up
		// to five guide buttons are activated and numbered from 0 and the rest are hidden, so 3
		// pages activate buttons 0 to 2.
		maxPageNum =(int)Mathf.Ceil((float)dataNum/(float)listMax);
		if (maxPageNum < 1) {
			maxPageNum = 1;
		}
		int roopCount = 5;
		if (maxPageNum < roopCount) {
			roopCount = maxPageNum;
		}

		for (int i = 0; i < pagerGuideBtn.Count; i++) {
			if (i < roopCount) {
				pagerGuideBtn [i].gameObject.GetComponent<PagerGuideBtn> ().PageNo = i;
				pagerGuideBtn [i].gameObject.SetActive (true);
			} else {
				pagerGuideBtn [i].gameObject.SetActive (false);
			}
		}

		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = 0;
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn> ().PageNo = maxPageNum-1;
	}


	// ページガイドボタンが押された
	public void PushPagerGuideBtn(int pageNo)
	{
		// Only records the target page. The page actually changes through the load sequence in
		// Update.
		pageIndex = pageNo;
		isResourceLoading = true;
		rdlStep = CDDefine.CDResourceLoadStep.initData;
	}


	// ページガイドを更新
	private void ReloadPagerGuideBtn()
	{
		// ページガイドの表示名
		int startNo = 0;
		// Here maxPageNum is the page count. With more than five pages, the head button appears
		// once page 0 has left the window (pageIndex above 2), and the tail button appears once
		// the last page is more than 2 pages after the current one.
		bool isSetPageNo = false;
		// 先頭ボタン
		if (pageIndex > 2 && maxPageNum>5) {
			pagerGuideHeadBtn.gameObject.SetActive (true);
		} else {
			pagerGuideHeadBtn.gameObject.SetActive (false);
		}

		// 末尾ボタン
		if (maxPageNum - 1 - pageIndex > 2 && maxPageNum>5) {
			pagerGuideTailBtn.gameObject.SetActive (true);
		} else {
			pagerGuideTailBtn.gameObject.SetActive (false);
		}

		// ページガイド更新
		if (maxPageNum > 5) {
			// Shows a five-button window centred on the current page, shifted at the ends. With 10
			// pages: pages 0 to 2 show 0 to 4, page 5 shows 3 to 7, and pages 7 to 9 show 5 to 9.
			// With five pages or fewer, the numbers set by SetPagerGuide are kept.
			if (pageIndex == 0) {
				startNo = 0;
				isSetPageNo = true;
			}
			if (pageIndex == maxPageNum - 1) {
				startNo = pageIndex - 4;
				isSetPageNo = true;
			}
			if (pageIndex > 0 && maxPageNum - 1 - pageIndex > 0) {
				isSetPageNo = true;
				startNo = pageIndex - 2;
				if (pageIndex == 1) {
					startNo = pageIndex - 1;
				}
				if (maxPageNum - 1 - pageIndex ==  1) {
					startNo = pageIndex - 3;
				}
			}
		}
		if (isSetPageNo) {
			foreach (PagerGuideBtn pg in PagerGuideBtn) {
				pg.PageNo = startNo;
				startNo++;
			}
		}
		// ページガイド色
		foreach (PagerGuideBtn pg in PagerGuideBtn) {
			// The button for the current page gets colour 1 and all others get colour 0.
			if (pg.PageNo == pageIndex) {
				pg.PagerColor = UODef.UnitAllPagerColor[1];
			} else {
				pg.PagerColor = UODef.UnitAllPagerColor[0];
			}
		}
	}
}
