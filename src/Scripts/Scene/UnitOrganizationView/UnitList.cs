/*
 * Drives the unit list screen through a phase machine polled from Update. Init builds one reusable
 * panel per row of UnitPanelPos plus the pager buttons; the screen then posts a list request,
 * waits for the response, preloads images, sorts the received members and shows them one page at a
 * time. The sort choice is read from and written back to SortData, so it survives leaving the
 * screen. The sort and detail popups each hold the list phase until they report closed. Closing
 * the detail popup reloads the whole list from the server when a unit may have changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// 隊員一覧の画面
/// 所持している隊員を1ページ10人ずつ表示し、ソートとページ送りを行う。
/// </summary>
public class UnitList : BaseView {
	// 画面フェーズ
	public enum ViewPhase {
		/// <summary>
		/// With None, Update does nothing; it is set before switching to another view so that no
		/// more input is read here.
		/// </summary>
		None = -1,
		LoadData,
		PreLoadImageData,
		PrepareData,
		UnitList,
		ViewUnitSortPopup,
		ViewUnitDetailPopup,
	}

	/// <summary>
	/// Sub-steps of the LoadData phase, advanced at most one per frame by UpdateLoadingPhase.
	/// </summary>
	private enum LoadStep {
		GetData,
		WaitResponce,
		End
	}

	// 隊員パネルの位置（2列×5行）
	private static readonly float[,] UnitPanelPos = new float[,] {
		{ -232f, 236f },
		{ 232f, 236f },
		{ -232f, 118f },
		{ 232f, 118f },
		{ -232f, 0f },
		{ 232f, 0f },
		{ -232f, -118f },
		{ 232f, -118f },
		{ -232f, -236f },
		{ 232f, -236f }
	};

	/// <summary>
	/// Pager buttons run left to right from PagerStartX, PagerStartXGap apart; for example, the
	/// third button (i = 2) sits at -112 + 56 * 2 = 0.
	/// </summary>
	private const float PagerStartX = -112f;
	private const float PagerStartXGap = 56f;

	// 部隊編成へ戻る
	[SerializeField] private UGUIMenuButton btnOrganization;
	[SerializeField] private SortBtn btnSort;
	[SerializeField] private UGUIMenuButton btnPrev;
	[SerializeField] private UGUIMenuButton btnNext;
	[SerializeField] private Text lblSortStr;
	[SerializeField] private Text lblUnitNum;

	/// <summary>
	/// Starts at None so Update stays idle until Init is called.
	/// </summary>
	private ViewPhase currentViewPhase = ViewPhase.None;
	private LoadStep loadStep;

	/// <summary>
	/// Last parsed list response; it is replaced on every reload and exposed through UnitJSONData.
	/// </summary>
	private UnitOrganizationJSONData unitJSONData;
	/// <summary>
	/// Set to the member list of unitJSONData in PrepareData, then to whatever UODef.SortUnitData
	/// returns.
	/// </summary>
	private List<BattalionMember> unitDataList = new List<BattalionMember>();
	/// <summary>
	/// The same panels are refilled for every page instead of being created per page.
	/// </summary>
	private List<UnitInfomationSmallObj> units = new List<UnitInfomationSmallObj>();
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();

	/// <summary>
	/// Int form of SortMenuList, also used as the index into SortMenuListStr.
	/// </summary>
	private int sortType;
	/// <summary>
	/// Zero-based page shown now.
	/// </summary>
	private int pageIndex;
	private int maxPage;
	private GameObject unitSortPopupObj;
	private UnitDetailPopup unitDetailPopup;

	// 改造の素材などで居なくなった隊員
	private List<int> deletedUnitUid = new List<int>();

	public UnitOrganizationJSONData UnitJSONData {
		get { return unitJSONData; }
	}

	/// <summary>
	/// Writable from outside. A non-empty list when the detail popup closes forces a reload, and
	/// each successful load resets it to empty.
	/// </summary>
	public List<int> DeletedUnitUid {
		get { return deletedUnitUid; }
		set { deletedUnitUid = value; }
	}

	private UnitOrganizationView view;
	/// <summary>
	/// Looked up by object name on first use and then cached, so an object named
	/// UnitOrganizationView with this component must exist.
	/// </summary>
	private UnitOrganizationView View {
		get {
			if (view == null) {
				view = GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>();
			}
			return view;
		}
	}

	private UnitOrganizationBtnLockManager btnLockManager;
	private UnitOrganizationBtnLockManager BtnLockManager {
		get {
			if (btnLockManager == null) {
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}

	private UnitListResourceManager unitListResources;
	private UnitListResourceManager UnitListResources {
		get {
			if (unitListResources == null) {
				unitListResources = GetComponent<UnitListResourceManager>();
			}
			return unitListResources;
		}
	}

	/// <summary>
	/// Frees assets left without references once this screen and its panels are gone.
	/// </summary>
	private void OnDestroy () {
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 画面の初期化（UnitOrganizationViewから生成直後に呼ばれる）
	/// </summary>
	public void Init () {
		// Restores the last sort chosen on this list from SortData.
		sortType = (int)SortData.Instance.unitListSortID;
		pageIndex = 0;
		// Panels and pager buttons are created only here, and later pages reuse them.
		MakeUnitPanels();
		MakePagerGuide();

		// Shows loading and locks the buttons until PrepareData unlocks them.
		View.ShowLoadCircle();
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		loadStep = LoadStep.GetData;
		currentViewPhase = ViewPhase.LoadData;
	}

	private void Update () {
		switch (currentViewPhase) {
		case ViewPhase.None:
			break;

		case ViewPhase.LoadData:
			// Preloading starts only in the frame the list has been received and parsed.
			if (UpdateLoadingPhase()) {
				UnitListResources.StartPreloadAssetBundles();
				currentViewPhase = ViewPhase.PreLoadImageData;
			}
			break;

		case ViewPhase.PreLoadImageData:
			if (UnitListResources.IsPreloadFinished()) {
				currentViewPhase = ViewPhase.PrepareData;
			}
			break;

		case ViewPhase.PrepareData:
			unitDataList = unitJSONData.ownlist_chara.member;
			// Shows owned count over the cap, e.g. 37 members with have_max 100 gives "37/100".
			lblUnitNum.text = unitDataList.Count + "/" + unitJSONData.ownlist_chara.have_max;
			DoSort();
			View.HideLoadCircle();
			BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			currentViewPhase = ViewPhase.UnitList;
			break;

		case ViewPhase.UnitList:
			UpdateUnitList();
			break;

		case ViewPhase.ViewUnitSortPopup:
			// Polled each frame; Select and SortType are read before CloseUnitSortPopup destroys
			// the popup.
			UnitSortPopup sortPopup = unitSortPopupObj.GetComponent<UnitSortPopup>();
			if (sortPopup.IsClose) {
				CloseUnitSortPopup(sortPopup.Select, sortPopup.SortType);
			}
			break;

		case ViewPhase.ViewUnitDetailPopup:
			if (unitDetailPopup != null && unitDetailPopup.IsClose) {
				CloseUnitDetailPopup();
			}
			break;
		}
	}

	/// <summary>
	/// 隊員一覧の操作
	/// </summary>
	private void UpdateUnitList () {
		// Called every frame while the list is active.
		BtnLockManager.CheckIsBlink();

		// Buttons are checked in this order and each branch returns, so at most one action runs
		// per frame.
		if (btnOrganization.ClickAction()) {
			currentViewPhase = ViewPhase.None;
			View.SwitchView(UnitOrganizationView.ViewPhase.Organization);
			return;
		}
		if (btnSort.ClickAction()) {
			OpenUnitSortPopup();
			return;
		}
		if (btnPrev.ClickAction()) {
			ChangePage(pageIndex - 1);
			return;
		}
		if (btnNext.ClickAction()) {
			ChangePage(pageIndex + 1);
			return;
		}
		foreach (PagerGuideBtn btn in pagerGuideBtn) {
			if (btn.ClickAction()) {
				ChangePage(btn.PageNo);
				return;
			}
		}
		// 隊員の詳細ボタン
		foreach (UnitInfomationSmallObj unitObj in units) {
			if (unitObj.IsSelect) {
				// The flag is cleared before the popup opens so that the same panel does not
				// reopen it after the popup closes.
				unitObj.IsSelect = false;
				OpenUnitDetailPopup(unitObj.UnitData);
				return;
			}
		}
	}

	/// <summary>
	/// 隊員パネルを10個作る
	/// </summary>
	private void MakeUnitPanels () {
		// Panels go under unitListArea and stay hidden until ChangePage fills them.
		Transform parent = transform.Find("unitListArea");
		for (int i = 0; i < UODef.MaxOfUnitAllList; i++) {
			UnitInfomationSmallObj unitObj = Instantiate(Resources.Load<UnitInfomationSmallObj>(UODef.OrganizationUnitSmallObjPrefabPath));
			unitObj.name = "unit" + (i + 1);
			unitObj.transform.SetParent(parent);
			unitObj.transform.localScale = Vector3.one;
			// Row i of UnitPanelPos gives x and y, two panels per row.
			unitObj.transform.localPosition = new Vector3(UnitPanelPos[i, 0], UnitPanelPos[i, 1], 0f);
			unitObj.gameObject.SetActive(false);
			units.Add(unitObj);
		}
	}

	/// <summary>
	/// ページャーのボタンを5つ作る
	/// </summary>
	private void MakePagerGuide () {
		Transform parent = transform.Find("unitListArea/Pager");
		for (int i = 0; i < UODef.MaxOfPagerGuide; i++) {
			PagerGuideBtn pagerGuideObj = Instantiate(Resources.Load<PagerGuideBtn>(UODef.PagerGuideBtnPrefabPath));
			pagerGuideObj.name = "pagerGuideBtn" + (i + 1);
			pagerGuideObj.transform.SetParent(parent);
			pagerGuideObj.transform.localScale = Vector3.one;
			pagerGuideObj.transform.localPosition = new Vector3(PagerStartX + PagerStartXGap * i, 0f, 0f);
			pagerGuideObj.gameObject.SetActive(false);
			pagerGuideBtn.Add(pagerGuideObj);
		}
	}

	/// <summary>
	/// 指定のページの隊員を表示する
	/// </summary>
	private void ChangePage (int pageNo) {
		// Ceiling division with a floor of one page; with 10 per page, 23 members give (23 + 9) /
		// 10 = 3 pages, and 0 members give 0, raised to 1.
		maxPage = Mathf.Max(1, (unitDataList.Count + UODef.MaxOfUnitAllList - 1) / UODef.MaxOfUnitAllList);
		// Clamping makes Prev on the first page and Next on the last page stay where they are.
		pageIndex = Mathf.Clamp(pageNo, 0, maxPage - 1);

		int start = pageIndex * UODef.MaxOfUnitAllList;
		for (int i = 0; i < units.Count; i++) {
			// Every panel is cleared first so that nothing from the previous page is left on it.
			units[i].ClearPanel();
			if (start + i < unitDataList.Count) {
				// start + i is the member's index in the whole sorted list, not its place on the
				// page.
				units[i].SetUnitData(unitDataList[start + i], start + i);
				units[i].gameObject.SetActive(true);
				units[i].MakePanel(0);
			} else {
				units[i].gameObject.SetActive(false);
			}
		}

		// Prev and Next are shown only when a page exists in that direction.
		btnPrev.gameObject.SetActive(pageIndex > 0);
		btnNext.gameObject.SetActive(pageIndex < maxPage - 1);
		ReloadPagerGuideBtn();
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
	}

	/// <summary>
	/// 今のページを中心にページャーの番号を振り、今のページの色を変える
	/// </summary>
	private void ReloadPagerGuideBtn () {
		// Shows up to one button per page and centres the window on the current page, clamped to
		// the ends; with 8 pages, 5 buttons and pageIndex 6, first = clamp(6 - 2, 0, 3) = 3, so
		// pages 3 to 7 are shown.
		int dispNum = Mathf.Min(maxPage, pagerGuideBtn.Count);
		int first = Mathf.Clamp(pageIndex - dispNum / 2, 0, maxPage - dispNum);
		for (int i = 0; i < pagerGuideBtn.Count; i++) {
			PagerGuideBtn btn = pagerGuideBtn[i];
			btn.gameObject.SetActive(i < dispNum);
			if (i < dispNum) {
				btn.PageNo = first + i;
				// The current page takes the HeadAndTail colour and every other page takes Active.
				btn.PagerColor = btn.PageNo == pageIndex ? UODef.UnitAllPagerColor[(int)UODef.PagerColorType.HeadAndTail] : UODef.UnitAllPagerColor[(int)UODef.PagerColorType.Active];
			}
		}
	}

	/// <summary>
	/// 今のソートで並び替え、最初のページを表示する
	/// </summary>
	private void DoSort () {
		unitDataList = UODef.SortUnitData(unitDataList, sortType);
		lblSortStr.text = UODef.SortMenuListStr[sortType];
		// Every re-sort goes back to the first page.
		ChangePage(0);
	}

	private void OpenUnitSortPopup () {
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		// Parented to this view's parent so the popup sits beside the list rather than inside it.
		unitSortPopupObj = Instantiate(Resources.Load<GameObject>(UODef.OrganizationUnitSortPopupPrefabPath));
		unitSortPopupObj.transform.SetParent(transform.parent);
		unitSortPopupObj.transform.localScale = Vector3.one;
		UnitSortPopup sortPopup = unitSortPopupObj.GetComponent<UnitSortPopup>();
		// SortType is set before Init so the popup opens with the current choice.
		sortPopup.SortType = sortType;
		sortPopup.Init(UODef.SortKind.Unit);
		currentViewPhase = ViewPhase.ViewUnitSortPopup;
	}

	private void CloseUnitSortPopup (UODef.SelectedPopUpBtn select, int newSortType) {
		Destroy(unitSortPopupObj);
		unitSortPopupObj = null;
		// The list is re-sorted and the choice saved only on Yes with a different sort; otherwise
		// the current page stays.
		if (select == UODef.SelectedPopUpBtn.Yes && newSortType != sortType) {
			sortType = newSortType;
			SortData.Instance.unitListSortID = (UODef.SortMenuList)sortType;
			DoSort();
		}
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		currentViewPhase = ViewPhase.UnitList;
	}

	/// <summary>
	/// 隊員の詳細を開く（第1大隊の隊長は外せない・解体できない）
	/// </summary>
	private void OpenUnitDetailPopup (BattalionMember unit) {
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		// The main menu is locked as well and released in CloseUnitDetailPopup.
		mainFunction.LockMenuBtn(true);
		// unit_no is compared with the enum value plus one, and idx 1 is taken as the leader slot;
		// this flag is passed to the popup.
		bool isFirstBattalionLeader = unit.unit_no == (int)UODef.BattalionNo.Battalion1 + 1 && unit.idx == 1;
		unitDetailPopup = Instantiate(Resources.Load<UnitDetailPopup>(UODef.OrganizationUnitDetailPopupPrefabPath));
		unitDetailPopup.transform.SetParent(transform.parent);
		unitDetailPopup.transform.localScale = Vector3.one;
		unitDetailPopup.transform.localPosition = Vector3.zero;
		unitDetailPopup.Init(unit, isFirstBattalionLeader, UnitDetailPopup.OpenMode.DefaultBattalion);
		currentViewPhase = ViewPhase.ViewUnitDetailPopup;
	}

	/// <summary>
	/// 隊員の詳細を閉じる。隊員が変わった（解体、改造の素材、浄化など）ときは一覧を読み直す
	/// </summary>
	private void CloseUnitDetailPopup () {
		// Reloads if the popup asks for it, a unit was discharged, or any unit uid was recorded as
		// deleted.
		bool isReload = unitDetailPopup.IsNeedReload || unitDetailPopup.DischargeUid != UODef.UnitDischargeUidNone || deletedUnitUid.Count > 0;
		Destroy(unitDetailPopup.gameObject);
		unitDetailPopup = null;
		mainFunction.LockMenuBtn(false);
		// On reload the local buttons stay locked; PrepareData unlocks them once the new list is
		// shown.
		if (isReload) {
			View.ShowLoadCircle();
			loadStep = LoadStep.GetData;
			currentViewPhase = ViewPhase.LoadData;
			return;
		}
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		currentViewPhase = ViewPhase.UnitList;
	}

	/// <summary>
	/// 隊員一覧を受け取る。終わったらtrue
	/// </summary>
	private bool UpdateLoadingPhase () {
		// Returns true on exactly one call, the one after the response is parsed, and resets to
		// GetData so the next load posts a new request.
		switch (loadStep) {
		case LoadStep.GetData:
			UODef.CharaList param = new UODef.CharaList();
			// The player id and index are fixed values here.
			param.pid = 1;
			param.idx = 0;
			netManager.PostRequest<UODef.CharaList>(WWWDef.APIType.OrganizationCharaList, param);
			loadStep = LoadStep.WaitResponce;
			break;

		case LoadStep.WaitResponce:
			if (netManager.WWWState == WWWDef.WWWState.Finish) {
				// On failure the view goes back to organization, and the phase is set to None so
				// Update stops; returning false keeps the LoadData branch from starting the
				// preload.
				if (netManager.Result != WWWDef.Result.Success) {
					// 読めなければ部隊編成に戻る
					View.HideLoadCircle();
					currentViewPhase = ViewPhase.None;
					View.SwitchView(UnitOrganizationView.ViewPhase.Organization);
					return false;
				}
				unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(netManager.GetReponsJSON());
				// Cleared because the fresh list already reflects any removed units.
				deletedUnitUid = new List<int>();
				loadStep = LoadStep.End;
			}
			break;

		case LoadStep.End:
			loadStep = LoadStep.GetData;
			return true;
		}
		return false;
	}
}
