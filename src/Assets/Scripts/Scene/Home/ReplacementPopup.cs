/*
 * Drives a popup that swaps the unit in one battalion slot. Update advances a ViewPhase state
 * machine: it requests the candidate list, preloads banner assets, fills five list rows and a
 * pager, then polls buttons each frame. The creator must call init before Start runs, because
 * Start builds the candidate panel according to the PvP flag that init stores. Picking a row fills
 * the candidate panel and enables Yes. Yes, No or Release moves to Finish, which hands a member to
 * the parent Organization, may play a voice, plays the out animation, and waits for its animation
 * event before the parent closes the popup.
 */
using System.Collections.Generic;
using Quarotor.Common;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

public class ReplacementPopup : BaseView
{
	/// <summary>
	/// Request type last posted; UpdateLoadingPhase sets it just before posting, so PvP and normal
	/// popups use different request types.
	/// </summary>
	private WWWDef.APIType api;

	/// <summary>
	/// Local x,y of the five list rows, one row per slot index, sharing one x and spaced 106.2
	/// apart vertically; MakeUnitsListPanel reads row i for Units[i].
	/// </summary>
	public static readonly float[,] CHARA_UNIT_PANEL_POS = new float[,] {
		{ -249f, 117.1f },
		{ -249f, 10.9f },
		{ -249f, -95.3f },
		{ -249f, -201.5f },
		{ -249f, -307.7f }
	};

	/// <summary>
	/// Guide button i sits at x = -129 + 56*i, giving -129, -73, -17, 39 and 95; the head and tail
	/// buttons at -185 and 151 sit one gap beyond each end.
	/// </summary>
	private const float PagerStartX = -129f;
	private const float PagerStartY = 3.2f;
	private const float PagerStartXGap = 56f;

	private GameObject sortDataObj;
	/// <summary>
	/// Found by name on first use and cached. When no SortData object exists, the lookup repeats on
	/// each access, the sort falls back to a fixed order and the choice is not saved.
	/// </summary>
	private GameObject SortDataObj {
		get {			
			if(sortDataObj == null) {
				sortDataObj = GameObject.Find("SortData");
			}
			return sortDataObj;
		}
	}
		
	private UnitOrganizationBtnLockManager btnLockManager;
	/// <summary>
	/// Cached after the first GetComponent call; locks buttons while the sort popup is open and
	/// unlocks them after a failed load.
	/// </summary>
	private UnitOrganizationBtnLockManager BtnLockManager {
		get {
			if(btnLockManager == null) {
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}

	[SerializeField] private SortBtn btnSort;
	[SerializeField] private UGUIMenuButton btnPrev;
	[SerializeField] private UGUIMenuButton btnNext;
	[SerializeField] private UGUIMenuButton btnRelease;
	[SerializeField] private UGUIMenuButton btnPopupNo;
	[SerializeField] private BtnReplacementPopupYes btnPopupYes;

	private ViewPhase currentViewPhase;

	private UODef.SelectedPopUpBtn select;
	private Animator animator;

	private UnitOrganizationJSONData unitJSONData;
	public UnitOrganizationJSONData UnitJSONData {
		get {
			return unitJSONData;
		}
	}

	private PvPUnitOrganizationJSONData pvpUnitJSONData;
	public PvPUnitOrganizationJSONData PvPUnitJSONData {
		get {
			return pvpUnitJSONData;
		}
	}

	private List<UnitInformationLongObj> units = new List<UnitInformationLongObj>();
	public List<UnitInformationLongObj> Units {
		get {
			return units;
		}
	}

	/// <summary>
	/// fixUnit shows the member already in the slot and fixingUnit the candidate picked from the
	/// list; Finish reads one of them depending on isRelease. Only this pair is built when
	/// isPvPReplacement is false, and only the PvP pair below otherwise.
	/// </summary>
	private UnitInformationLongObj fixUnit;
	private UnitInformationLongObj fixingUnit;
	public UnitInformationLongObj FixingUnit {
		get {
			return fixingUnit;
		}
	}

	private PvPUnitInformationLongObj pvpFixUnit;
	private PvPUnitInformationLongObj pvpFixingUnit;
	public PvPUnitInformationLongObj PvPFixingUnit {
		get {
			return pvpFixingUnit;
		}
	}

	/// <summary>
	/// Candidates from the loaded JSON, reordered by DoSort; selection indexes point into this
	/// list, and unitDataListCount is fixed when the list is loaded.
	/// </summary>
	private List<BattalionMember> unitDataList;
	private int unitDataListCount;
	private BattalionMember battalionUnit;
	public BattalionMember BattalionUnit {
		get {
			return battalionUnit;
		}
	}
	/// <summary>
	/// Slot number from init; the non-PvP change-list request sends it one higher as idx.
	/// </summary>
	private int battalionNo;

	/// <summary>
	/// uid of the picked candidate; it survives page changes so setSelectedUnitFrame can mark the
	/// row again when its page comes back.
	/// </summary>
	private int selectedUnitUid;
	/// <summary>
	/// Set only by PushRelase; makes Finish pass the current member instead of the candidate and
	/// skip the voice.
	/// </summary>
	private bool isRelease;
	private bool noConnectingMode;

	/// <summary>
	/// maxPage is computed in SetPagerGuide. pageIndex is the zero-based page shown; it stays
	/// within 0..maxPage-1 because ReloadPrevNextBtn hides Prev and Next at the ends.
	/// </summary>
	private int maxPage;
	private int pageIndex;
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
	public List<PagerGuideBtn> PagerGuideBtn {
		get {
			return pagerGuideBtn;
		}
	}

	/// <summary>
	/// Jump buttons to the first and last page, shown only when there are more than five pages and
	/// the current page is more than two pages from that end.
	/// </summary>
	private PagerGuideBtn pagerGuideHeadBtn;
	private PagerGuideBtn pagerGuideTailBtn;

	private GameObject unitSortPopup;
	/// <summary>
	/// The order currently in force; SortTypeNew receives the sort popup's choice and replaces it
	/// only when the choice is confirmed and different.
	/// </summary>
	private int sortType;

	private int sortTypeNew;
	public int SortTypeNew {
		get {
			return sortTypeNew;
		}
		set {
			sortTypeNew = value;
		}
	}

	/// <summary>
	/// Must carry an Organization component; Finish and FinishWait report the chosen member and the
	/// close to it.
	/// </summary>
	private GameObject parentObj;
	public GameObject ParentObj {
		get {
			return parentObj;
		}
		set {
			parentObj = value;
		}
	}

	private ReplacementResourceManager replacementResources;
	public ReplacementResourceManager ReplacementResources {
		get {
			if(replacementResources == null) {
				replacementResources = GetComponent<ReplacementResourceManager>();
			}
			return replacementResources;
		}
	}
	
	private bool isPvPReplacement;
	public bool IsPvPReplacement {
		get{ return isPvPReplacement; }
	}

	protected override void Awake()
	{
		base.Awake();
		pageIndex = 0;
	}


	private void OnDestroy()
	{
		// Lets the assets loaded through Resources for this popup's panels be freed once nothing
		// else references them.
		Resources.UnloadUnusedAssets();
	}

	private void Start()
	{
		UAEventSender.SendViewCallEvent(GetType().FullName);
		currentViewPhase = ViewPhase.PopupIn;
		animator = GetComponent<Animator>();
		// Rows and the candidate panel are built before any data arrives and stay hidden until
		// ChangePage or a selection fills them.
		MakeUnitsListPanel();
		MakeFixingUnitPanel();

		// Stays empty until DoSort writes the active sort name.
		transform.FindChild ("unitListArea/sortStr").GetComponent<Text> ().text = string.Empty;

		// The guide buttons must exist before PrepareData calls SetPagerGuide, which indexes them.
		MakePagerGuide ();
	}

	/// <summary>
	/// Steps of UpdateLoadingPhase: post the request, wait for it, copy the list, report done.
	/// </summary>
	private enum LoadStep
	{
		GetData,
		WaitResponce,
		CreateUnitData,
		End
	}

	/// <summary>
	/// Request body for the non-PvP change list: the uid of the member in the slot, 0 when the slot
	/// is empty, and the slot number plus one.
	/// </summary>
	private class UnitMemberChangeList
	{
		public int ucid;
		public int idx;
	}

	public enum ViewPhase
	{
		None = -1,
		PopupIn,
		LoadData,
		PreLoadImageData,
		PrepareData,
		PreLoadVoiceData,
		ReplacementPopup,
		ViewUnitSortPopup,
		Finish,
		FinishAnimation,
		FinishWait
	}

	/// <summary>
	/// Must be called by the creator before Start. A first-battalion leader gets Release disabled
	/// and marked used, so that member cannot be released. The sort order comes from the saved
	/// SortData when that object exists, otherwise MembersNo.
	/// </summary>
	public void init(BattalionMember unit, int bNo, bool isFirstBattalionLeader, bool isPvPReplacement_ = false)
	{
		isPvPReplacement = isPvPReplacement_;
		battalionUnit = unit;
		battalionNo = bNo;
		if (isFirstBattalionLeader) {
			btnRelease.IsEnable = false;
			btnRelease.IsUsed = true;
		}

		if (SortDataObj != null) {
			sortType = (int)SortData.Instance.replacementSortID;
		} else {
			sortType = (int)UODef.SortMenuList.MembersNo;
		}

		isRelease = false;
	}

	private void Update()
	{
		switch(currentViewPhase) {
			case ViewPhase.None:
				break;

			case ViewPhase.PopupIn:
				// ポップアップアニメは短いので無視
				currentViewPhase = ViewPhase.LoadData;
				break;

			case ViewPhase.LoadData:
				// On a failed request, UpdateLoadingPhase itself switches the phase to Finish with
				// No. That switch holds, because this branch only overwrites the phase on success.
				if(UpdateLoadingPhase()) {
					currentViewPhase = ViewPhase.PreLoadImageData;
				}
				break;

			case ViewPhase.PreLoadImageData:
				if(UpdateResourceLoadingPhase()) {
					currentViewPhase = ViewPhase.PrepareData;
				}
				break;

			case ViewPhase.PrepareData:
				// Runs once: hides the loading indicator shown during loading, sizes the pager
				// from the candidate count, builds the current-member panel, then sorts and shows
				// page pageIndex.
				GameObject orgObj = GameObject.Find("UnitOrganizationView");
				orgObj.GetComponent<UnitOrganizationView>().HideLoadCircle();
				SetPagerGuide(unitDataListCount, UODef.PagerLineMax, UODef.PagerGuideMax);
				MakeFixUnitPanel(battalionUnit);
				DoSort();
				ChangePage(pageIndex);
				currentViewPhase = ViewPhase.ReplacementPopup;
				break;

			case ViewPhase.ReplacementPopup:
				// Buttons are checked in a fixed order and the first click found ends the frame,
				// so only one action runs per frame: sort, rows, head, tail, Prev, Next, Release,
				// Yes, No, then the numbered guides.
				BtnLockManager.CheckIsBlink();
				if(btnSort.ClickAction()) {
					OpenUnitSortPopup();
					return;
				}

				foreach(var unitObj in Units) {
					if(unitObj.btnListSelect.ClickAction()) {
						SelectedUnit(unitObj.unitIndex, unitObj.Data.uid);
						return;
					}
				}


				if(pagerGuideHeadBtn.ClickAction()) {
					PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
					return;
				}

				if(pagerGuideTailBtn.ClickAction()) {
					PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
					return;
				}

				if(btnPrev.ClickAction()) {
					PushPagerBtn(UODef.PagerBtn.Prev);
					return;
				}
				if(btnNext.ClickAction()) {
					PushPagerBtn(UODef.PagerBtn.Next);
					return;
				}

				if(btnRelease.ClickAction()) {
					PushRelase(UODef.SelectedPopUpBtn.Yes);
					return;
				}

				if(btnPopupYes.ClickAction()) {
					PushPopupYesNo(UODef.SelectedPopUpBtn.Yes);
					return;
				}
				if(btnPopupNo.ClickAction()) {
					PushPopupYesNo(UODef.SelectedPopUpBtn.No);
					return;
				}

				foreach(var btn in PagerGuideBtn) {
					if(btn.ClickAction()) {
						PushPagerGuideBtn(btn.PageNo);
						return;
					}
				}
				break;

			case ViewPhase.ViewUnitSortPopup:
				// Polled each frame until the sort popup reports it is closed; its type and choice
				// are read before CloseUnitSortPopup destroys it.
				if(unitSortPopup != null) {
					if(unitSortPopup.GetComponent<UnitSortPopup>().IsClose) {
						SortTypeNew = unitSortPopup.GetComponent<UnitSortPopup>().SortType;
						CloseUnitSortPopup(unitSortPopup.GetComponent<UnitSortPopup>().Select);
					}
				}
				break;

			case ViewPhase.Finish:
				// Yes or No passes the candidate's data and Release passes the member already in
				// the slot; the parent gets it whichever button was pressed, and select is
				// reported later in FinishWait.
				BattalionMember tmp;
				if(!isRelease) {
					if (isPvPReplacement) {
						tmp = pvpFixingUnit.Data;
					} else {
						tmp = fixingUnit.Data;
					}
				} else {
					if (isPvPReplacement) {
						tmp = pvpFixUnit.Data;
					} else {
						tmp = fixUnit.Data;
					}
				}

				if (isPvPReplacement) {
					parentObj.GetComponent<Organization>().SetPvPReplacementUnit(tmp);
				} else {
					parentObj.GetComponent<Organization>().SetReplacementUnit(tmp);
				}

				// Only a confirmed replacement loads and plays the voice; Release and No go
				// straight to the out animation.
				if(select == UODef.SelectedPopUpBtn.Yes && !isRelease) {
					// ボイス
					currentViewPhase = ViewPhase.PreLoadVoiceData;
				} else {
					currentViewPhase = ViewPhase.FinishAnimation;
					animator.Play("ReplacementPopupOut");
				}
				break;
			case ViewPhase.PreLoadVoiceData:
				// Polled each frame; the voice plays once its bundles have finished loading.
				if(UpdateVoiceResourceLoadingPhase()) {
					// ボイス処理
					soundManager.PlayVoice(ReplacementResourceManager.Instance.GetUnitVoice());
					currentViewPhase = ViewPhase.FinishAnimation;
					animator.Play("ReplacementPopupOut");
				}
				break;

			case ViewPhase.FinishAnimation:
				// Animationのイベントから取る為、何もしない
				break;

			case ViewPhase.FinishWait:
				// Reported once; None then stops all further work in Update.
				parentObj.GetComponent<Organization>().CloseReplacementPopup(select);
				currentViewPhase = ViewPhase.None;
				break;
		}
	}

	/// <summary>
	/// Takes at least three calls: the first starts the preload, the next ones wait for it, and the
	/// call after that returns true and resets the step to GetData. The reset matters because
	/// UpdateVoiceResourceLoadingPhase shares resourceLoadStep and must start from GetData.
	/// </summary>
	private bool UpdateResourceLoadingPhase()
	{
		switch(resourceLoadStep) {
			case ResourceLoadStep.GetData:
				ReplacementResources.StartPreloadAssetBundles();
				resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if(ReplacementResources.IsPreloadFinished()) {
					resourceLoadStep = ResourceLoadStep.End;
				}
				break;
			case ResourceLoadStep.End:
				resourceLoadStep = ResourceLoadStep.GetData;
				return true;
		}
		return false;
	}

	/// <summary>
	/// Same three-step pattern on the shared step, but for voice bundles, and it shows the loading
	/// indicator before starting.
	/// </summary>
	private bool UpdateVoiceResourceLoadingPhase()
	{
		switch(resourceLoadStep) {
			case ResourceLoadStep.GetData:
				GameObject orgObj = GameObject.Find("UnitOrganizationView");
				orgObj.GetComponent<UnitOrganizationView>().ShowLoadCircle();
				ReplacementResources.StartPreloadVoiceAssetBundles();
				resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if(ReplacementResources.IsPreloadVoiceFinished()) {
					resourceLoadStep = ResourceLoadStep.End;
				}
				break;
			case ResourceLoadStep.End:
				resourceLoadStep = ResourceLoadStep.GetData;
				return true;
		}
		return false;
	}

	/// <summary>
	/// 一番左の編成を追加する.
	/// 5つ並ぶ.
	/// </summary>
	private void MakeUnitsListPanel()
	{
		// Five rows, matching CHARA_UNIT_PANEL_POS and the Units indexes used by ChangePage and
		// setSelectedUnitFrame.
		int listCount = 5;
		for(int i=0;i<listCount;i++) {
			UnitInformationLongObj unitObj = (UnitInformationLongObj)Instantiate(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
			Transform parent = transform.FindChild("unitListArea");

			unitObj.transform.SetParent(parent);
			unitObj.transform.localScale = Vector3.one;
			unitObj.transform.localPosition = new Vector3(CHARA_UNIT_PANEL_POS[i,0],CHARA_UNIT_PANEL_POS[i,1],0);
			unitObj.transform.GetComponent<UnitInformationLongObj>().Init(UODef.UnitInfoLongType.infoList);
			// Rows start hidden; ChangePage activates only the rows it fills.
			unitObj.gameObject.SetActive(false);

			Units.Add(unitObj);
		}
	}

	/// <summary>
	/// ユニットを読み込んで表示する.
	/// </summary>
	/// <param name='pageNo'>
	/// ページ番号. 0～sortedListCounterの値.
	/// </param>
	private void ChangePage(int pageNo)
	{
		// 表示する数を算出
		int num = UODef.PagerLineMax;
		// The last page holds the remainder. With 12 units and a line max of 5, page 2 starts at
		// index 10 and shows 12 - 10 = 2 rows, while pages 0 and 1 show 5 each.
		if(unitDataListCount - (pageNo * UODef.PagerLineMax) < UODef.PagerLineMax) {
			num = unitDataListCount - (UODef.PagerLineMax * pageNo);
		}

		// 表示開始位置算出
		int start = UODef.PagerLineMax * pageNo;

		// リストを更新(非表示にしてから表示させる)
		for(int i=0;i<UODef.PagerLineMax;i++) {
			// Every row is cleared first, so rows past num on a short last page don't keep units
			// from the previous page.
			Units[i].ClearPanel();
			Units[i].gameObject.SetActive(false);
		}

		for(int i=0;i<num;i++) {
			Units[i].SetUnitData(unitDataList[start+i], start+i);
			Units[i].MakePanel(0, ReplacementResourceManager.Instance.GetBannerSprite(Units[i]));
			Units[i].gameObject.GetComponent<UnitInformationLongObj>().OpenInfo();
			Units[i].gameObject.SetActive(true);
		}

		// The selection frame, Prev/Next and guide numbers all depend on pageIndex, so they are
		// refreshed after each page change.
		setSelectedUnitFrame();
		ReloadPrevNextBtn();
		ReloadPagerGuideBtn ();
	}

	public void PushPagerBtn(UODef.PagerBtn btn)
	{
		switch(btn) {
			case UODef.PagerBtn.Next:
				// pageIndex moves by one before the redraw; the end buttons are hidden, so it
				// can't step past the first or last page.
				pageIndex ++;
				break;
			case UODef.PagerBtn.Prev:
				pageIndex --;
				break;
		}
		ChangePage(pageIndex);
	}

	private void ReloadPrevNextBtn()
	{
		ReloadPrevNextBtn(maxPage, pageIndex);
	}

	private void ReloadPrevNextBtn(int maxPage, int pageIndex)
	{
		// With a single page both buttons are hidden, since page 0 is also page maxPage - 1.
		if(pageIndex == 0) {
			transform.FindChild("unitListArea/PagerPrevBtn").gameObject.SetActive(false);
		} else {
			transform.FindChild("unitListArea/PagerPrevBtn").gameObject.SetActive(true);
		}

		if(pageIndex == maxPage - 1) {
			transform.FindChild("unitListArea/PagerNextBtn").gameObject.SetActive(false);
		} else {
			transform.FindChild("unitListArea/PagerNextBtn").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the current-member panel at a fixed position in unitFixArea. With no member, the
	/// panel object still exists but stays unfilled, the not-assigned placeholder is shown instead
	/// and the Yes button's label is replaced with fixed text.
	/// </summary>
	private void MakeFixUnitPanel(BattalionMember member)
	{
		if (isPvPReplacement) {
			pvpFixUnit = (PvPUnitInformationLongObj)Instantiate (Resources.Load<PvPUnitInformationLongObj> ("Prefabs/UnitOrganizationView/Organization/PvP/PvPUnitInformationLong"));
			Transform parent = gameObject.transform.FindChild ("unitFixArea");
			pvpFixUnit.transform.SetParent (parent);
			pvpFixUnit.transform.localScale = Vector3.one;
			pvpFixUnit.transform.localPosition = new Vector3 (323.7001f, 164.4001f, 0);
		} else {
			fixUnit = (UnitInformationLongObj)Instantiate (Resources.Load<UnitInformationLongObj> ("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
			Transform parent = gameObject.transform.FindChild ("unitFixArea");
			fixUnit.transform.SetParent (parent);
			fixUnit.transform.localScale = Vector3.one;
			fixUnit.transform.localPosition = new Vector3 (323.7001f, 164.4001f, 0);
		}
		// The Release button is activated only for an occupied slot.
		if(member != null) {
			if (isPvPReplacement) {
				pvpFixUnit.Init (UODef.UnitInfoLongType.infoFix);
				pvpFixUnit.SetUnitData (member);
				pvpFixUnit.MakePanel (0, ReplacementResourceManager.Instance.GetBannerSprite (pvpFixUnit), true);
				pvpFixUnit.OpenInfo ();
				pvpFixUnit.gameObject.SetActive (true);
			} else {
				fixUnit.Init (UODef.UnitInfoLongType.infoFix);
				fixUnit.SetUnitData (member);
				fixUnit.MakePanel (0, ReplacementResourceManager.Instance.GetBannerSprite (fixUnit));
				fixUnit.OpenInfo ();
				fixUnit.gameObject.SetActive (true);
			}
			// リリースが押せるように
			transform.FindChild("unitFixArea/ReleaseBtn").gameObject.SetActive(true);
		} else {
			GameObject prefabPanel = transform.FindChild("unitFixArea/unitFixPanel").gameObject;
			prefabPanel.SetActive(false);
			prefabPanel = transform.FindChild("unitFixArea/unitFixPanel_NotAssigned").gameObject;
			prefabPanel.SetActive(true);

			GameObject textObj = transform.FindChild("unitFixingArea/popupYesBtn/Text").gameObject;
			textObj.GetComponent<Text>().text = "追加";
		}
	}

	/// <summary>
	/// Records the uid for the frame, then fills the candidate panel from unitDataList at
	/// unitDataIndex.
	/// </summary>
	public void SelectedUnit(int unitDataIndex, int uid)
	{
		selectedUnitUid = uid;
		setSelectedUnitFrame();
		ReloadFixingUnitPanel(unitDataIndex);
	}

	private void setSelectedUnitFrame()
	{
		for(int i=0;i<UODef.PagerLineMax;i++) {
			// Matching is by uid, so the frame follows the unit across page changes and sorts
			// rather than a row position; rows whose Data is null are skipped.
			if(Units[i].Data != null) {
				if(Units[i].Data.uid == selectedUnitUid) {
					Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(true);
				} else {
					Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Built once from Start and left hidden; Yes stays disabled until ReloadFixingUnitPanel shows
	/// a candidate.
	/// </summary>
	public void MakeFixingUnitPanel()
	{
		// ポップアップにはめ込む.
		if (isPvPReplacement) {
			pvpFixingUnit = (PvPUnitInformationLongObj)Instantiate (Resources.Load<PvPUnitInformationLongObj> ("Prefabs/UnitOrganizationView/Organization/PvP/PvPUnitInformationLong"));
			GameObject parent = (gameObject.transform.FindChild ("unitFixingArea")).gameObject;
			pvpFixingUnit.transform.SetParent (parent.transform);
			pvpFixingUnit.transform.localScale = Vector3.one;
			pvpFixingUnit.transform.localPosition = new Vector3 (323.7f, -183.4f, 0);
			pvpFixingUnit.gameObject.SetActive (false);
		} else {
			fixingUnit = (UnitInformationLongObj)Instantiate (Resources.Load<UnitInformationLongObj> ("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
			GameObject parent = (gameObject.transform.FindChild ("unitFixingArea")).gameObject;
			fixingUnit.transform.SetParent (parent.transform);
			fixingUnit.transform.localScale = Vector3.one;
			fixingUnit.transform.localPosition = new Vector3 (323.7f, -183.4f, 0);
			fixingUnit.gameObject.SetActive (false);
		}

		SetPopupYesEnable (false);
	}

	/// <summary>
	/// Refills the same candidate panel on each pick instead of creating a new one. In PvP,
	/// MakePanel is also told whether the candidate's selected value is above zero.
	/// </summary>
	public void ReloadFixingUnitPanel(int index)
	{
		if (isPvPReplacement) {
			pvpFixingUnit.Init (UODef.UnitInfoLongType.infoFixing);
			pvpFixingUnit.SetUnitData (unitDataList [index]);
			bool isAlradyAssigned = (pvpFixingUnit.Data.selected > 0) ? true : false;
			pvpFixingUnit.MakePanel (0, ReplacementResourceManager.Instance.GetBannerSprite (pvpFixingUnit), isAlradyAssigned);
			pvpFixingUnit.OpenInfo ();
			pvpFixingUnit.gameObject.SetActive (true);
		} else {
			fixingUnit.Init (UODef.UnitInfoLongType.infoFixing);
			fixingUnit.SetUnitData (unitDataList [index]);
			fixingUnit.MakePanel(0, ReplacementResourceManager.Instance.GetBannerSprite(fixingUnit));
			fixingUnit.OpenInfo ();
			fixingUnit.gameObject.SetActive (true);
		}

		SetPopupYesEnable (true);
	}

	/// <summary>
	/// IsUsed is always set to the opposite of IsEnable.
	/// </summary>
	public void SetPopupYesEnable(bool isEnable)
	{
		btnPopupYes.IsEnable = isEnable;
		btnPopupYes.IsUsed = !isEnable;
	}

	/// <summary>
	/// Only records the choice; the Finish phase of Update does the work on the next frame.
	/// </summary>
	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		select = sel;
		currentViewPhase = ViewPhase.Finish;
	}

	/// <summary>
	/// Release is recorded as Yes with isRelease set, so Finish passes the current member and skips
	/// the voice.
	/// </summary>
	public void PushRelase(UODef.SelectedPopUpBtn sel)
	{
		select = sel;
		currentViewPhase = ViewPhase.Finish;
		isRelease = true;
	}

	// アニメーション終了時に呼ばれる.
	public void AnimationEnd_ReplacementPopup()
	{
		// FinishAnimation does nothing but wait for this animation event.
		currentViewPhase = ViewPhase.FinishWait;
	}

	/// <summary>
	/// ページャ用プレハブを作り5つのリストを作る。
	/// </summary>
	public void MakePagerGuide()
	{
		// Creates five numbered guides plus a head and a tail button, all hidden; SetPagerGuide
		// and ReloadPagerGuideBtn number and show them.
		int listCount = 5;
		Transform parent = gameObject.transform.FindChild("unitListArea/Pager");

		for (int i = 0; i < listCount; i++) {
			PagerGuideBtn pagerGuideObj =
				(PagerGuideBtn)Instantiate(
						Resources.Load<PagerGuideBtn>(
							"Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));

			pagerGuideObj.transform.SetParent(parent);
			pagerGuideObj.transform.localScale = Vector3.one;
			pagerGuideObj.transform.localPosition =
				new Vector3(PagerStartX + PagerStartXGap * i, PagerStartY, 0);
			pagerGuideObj.gameObject.SetActive(false);

			pagerGuideBtn.Add(pagerGuideObj);

		}

		pagerGuideHeadBtn =
			(PagerGuideBtn)Instantiate(
					Resources.Load<PagerGuideBtn>(
						"Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));

		pagerGuideHeadBtn.transform.SetParent(parent);
		pagerGuideHeadBtn.transform.localScale = Vector3.one;
		pagerGuideHeadBtn.transform.localPosition =
			new Vector3(-185f, PagerStartY, 0);
		pagerGuideHeadBtn.PageNo = 0;
		pagerGuideHeadBtn.gameObject.SetActive(false);
		pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];

		pagerGuideTailBtn =
			(PagerGuideBtn)Instantiate(
					Resources.Load<PagerGuideBtn>(
						"Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));

		pagerGuideTailBtn.transform.SetParent(parent);
		pagerGuideTailBtn.transform.localScale = Vector3.one;
		pagerGuideTailBtn.transform.localPosition =
			new Vector3(151f, PagerStartY, 0);
		// maxPage is still 0 when Start calls this, giving -1; SetPagerGuide sets the real last
		// page before the ReplacementPopup phase checks any click.
		pagerGuideTailBtn.PageNo = maxPage - 1;
		pagerGuideTailBtn.gameObject.SetActive(false);
		pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}

	/// <summary>
	/// ページャガイドを表示する.
	/// ５ユニット表示とガイド５つ.両面のページャ.
	/// </summary>
	public void SetPagerGuide(int dataNum, int listMax, int guideMax)
	{
		// 全ページ最大数算出
		maxPage = (int)Mathf.Ceil(dataNum / (float)listMax);

		// 最低一ページはある
		if(maxPage < 1) {
			// 12 units at 5 per page give ceil(2.4) = 3 pages; 0 units give 0, which is raised to
			// 1 so that page 0 still exists.
			maxPage = 1;
		}

		// ガイドは５固定
		int dispNum = 5;

		// ガイドのページ最大数が、全ページ最大数以上の場合は、ページャの数を抑える
		if(maxPage < dispNum) {
			// With 3 pages only guides 0 to 2 are shown; the rest stay hidden.
			dispNum = maxPage;
		}

		// ページの数だけ基本を表示
		for(int i=0;i<dispNum;i++) {
			pagerGuideBtn[i].PageNo = i;
			pagerGuideBtn[i].gameObject.SetActive(true);
		}

		// Head and tail are numbered here but only made visible by ReloadPagerGuideBtn.
		pagerGuideHeadBtn.PageNo = 0;
		pagerGuideTailBtn.PageNo = maxPage-1;
	}

	public void PushPagerGuideBtn(int pageNo)
	{
		pageIndex = pageNo;
		ChangePage(pageIndex);
	}

	/// <summary>
	/// ページャガイドの更新.
	/// 現在のページを元にページャの内容を決定する.
	/// </summary>
	private void ReloadPagerGuideBtn()
	{
		// With more than five pages, the five guides show a window around pageIndex that is
		// clamped at both ends. With maxPage 10, pages 0 and 1 show 0-4, page 5 shows 3-7, and
		// pages 8 and 9 show 5-9. Head appears when pageIndex > 2 and tail when more than two
		// pages follow, so page 5 of 10 shows both. With five or fewer pages, the numbers from
		// SetPagerGuide are kept.
		int setPNumber = 0;
		bool changeNumberFlg = false;

		// ページャガイドの各値を変更する必要が無ければ更新処理を行わない。
		if (maxPage > 5) {
			if (pageIndex == 0) {				// <>>>	0 1 2 3 4	
				setPNumber = 0;
				changeNumberFlg = true;
			}

			if (pageIndex == (maxPage - 1)) {	// <>>>	x 3 4 ... n
				setPNumber = pageIndex - 4;
				changeNumberFlg = true;
			}

			if (pageIndex > 0 &&
				(maxPage - 1) - pageIndex > 0) {	// <>>>	x 1 2 3 4 y
				changeNumberFlg = true;

				setPNumber = pageIndex - 2;
				if (pageIndex == 1) {
					setPNumber = pageIndex - 1;
				}
				if (((maxPage - 1) - pageIndex) == 1) {
					setPNumber = pageIndex - 3;
				}
			}

			if (pageIndex > 2) {
				pagerGuideHeadBtn.gameObject.SetActive (true);
			} else {
				pagerGuideHeadBtn.gameObject.SetActive (false);
			}

			if ((maxPage - 1) - pageIndex > 2) {
				pagerGuideTailBtn.gameObject.SetActive (true);
			} else {
				pagerGuideTailBtn.gameObject.SetActive (false);
			}
		}

		if (changeNumberFlg) {
			// Numbers run consecutively from setPNumber across all five guides.
			foreach (var ui in PagerGuideBtn) {
				ui.PageNo = setPNumber;
				setPNumber++;
			}
		}

		// ページングを赤くする
		foreach(var ui in PagerGuideBtn) {
			// Only the guide whose number matches pageIndex gets color index 1; hidden guides are
			// recolored as well.
			if(ui.PageNo == pageIndex) {
				ui.PagerColor = UODef.PagerColor[1];
			} else {
				ui.PagerColor = UODef.PagerColor[0];
			}
		}
	}

	public void OpenUnitSortPopup()
	{
		// Locks this popup's buttons while the sort popup is open; CloseUnitSortPopup unlocks
		// them.
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		CreateUnitSortPopup();
		currentViewPhase = ViewPhase.ViewUnitSortPopup;
	}

	public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel)
	{
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		Destroy(unitSortPopup);

		// No keeps the old order. Any other choice re-sorts only when the type changed, and saves
		// it to SortData when that object exists.
		if(sel != UODef.SelectedPopUpBtn.No) {
			if(sortType != SortTypeNew) {
				sortType = SortTypeNew;

				if(SortDataObj != null) {
					SortData.Instance.replacementSortID = (UODef.SortMenuList)sortType;
				}

				DoSort();
			}
			currentViewPhase = ViewPhase.ReplacementPopup;
		} else {
			currentViewPhase = ViewPhase.ReplacementPopup;
		}
	}

	private void CreateUnitSortPopup()
	{
		// Parented to the object named Canvas and given the current sortType, so it opens on the
		// active order.
		unitSortPopup = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
		GameObject parent = GameObject.Find("Canvas");
		unitSortPopup.GetComponent<UnitSortPopup>().SortType = sortType;
		unitSortPopup.GetComponent<UnitSortPopup>().Init(UODef.SortKind.Unit);
		unitSortPopup.transform.SetParent(parent.transform);
		unitSortPopup.transform.localScale = Vector3.one;
		unitSortPopup.gameObject.SetActive(true);
	}

	/// <summary>
	/// 妥当の並び替えを行う
	/// </summary>
	private void DoSort()
	{
		// Sorts the whole candidate list, not just the visible page, and redraws page pageIndex;
		// SortMenuListStr is indexed by the sort type.
		unitDataList = UODef.SortUnitData(unitDataList, sortType);
		transform.FindChild("unitListArea/sortStr").gameObject.GetComponent<Text>().text = UODef.SortMenuListStr[(int)sortType];
		ChangePage(pageIndex);
	}


	/// <summary>
	/// データロードの処理.
	/// </summary>
	private ResourceLoadStep resourceLoadStep;
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End
	}

	private LoadStep loadStep;
	private UnitMemberChangeList unitMemberChangeList;
	/// <summary>
	/// Returns true only from End, one call after CreateUnitData. On a non-success result it hides
	/// the indicator, unlocks the buttons, routes the popup to Finish with No, resets to GetData
	/// and returns false.
	/// </summary>
	private bool UpdateLoadingPhase()
	{
		switch(loadStep) {
			case LoadStep.GetData:
				GameObject orgObj = GameObject.Find("UnitOrganizationView");
				orgObj.GetComponent<UnitOrganizationView>().ShowLoadCircle();

				if(!noConnectingMode) {
					if (isPvPReplacement) {
						api = WWWDef.APIType.PvPOrganizationUnitMemberChangeList;
						netManager.PostRequest (api);
					} else {
						api = WWWDef.APIType.OrganizationUnitMemberChangeList;
						unitMemberChangeList = new UnitMemberChangeList ();
						// An empty slot sends 0 as ucid.
						unitMemberChangeList.ucid = battalionUnit != null ? battalionUnit.uid : 0;
						unitMemberChangeList.idx = battalionNo + 1;
						netManager.PostRequest<UnitMemberChangeList> (api, unitMemberChangeList);
					}
				}
				loadStep = LoadStep.WaitResponce;
				break;

			case LoadStep.WaitResponce:
				// 通信中止
				if(noConnectingMode) {
					// Without a connection, the list comes from a bundled JSON resource instead of
					// a response.
					LoadMemberChangeListData(string.Empty);
					loadStep = LoadStep.CreateUnitData;
				} else {
					// 通信完了待機
					if(netManager.WWWState == WWWDef.WWWState.Finish) {
						if (netManager.Result != WWWDef.Result.Success) {
							GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
							BtnLockManager.SetIsUsedUGUIBtnAll (false);

							PushPopupYesNo (UODef.SelectedPopUpBtn.No);
							loadStep = LoadStep.GetData;
							return false;
						}
						LoadMemberChangeListData(netManager.GetReponsJSON());
						loadStep = LoadStep.CreateUnitData;
					}
				}
				break;

			case LoadStep.CreateUnitData:
				if (isPvPReplacement) {
					// The count is taken once here and drives paging from then on.
					unitDataList = pvpUnitJSONData.ownlist_chara.member;
					unitDataListCount = pvpUnitJSONData.ownlist_chara.member.Count;
				} else {
					unitDataList = unitJSONData.ownlist_chara.member;
					unitDataListCount = unitJSONData.ownlist_chara.member.Count;
				}

				loadStep = LoadStep.End;
				break;

			case LoadStep.End:
				return true;
		}
		return false;
	}

	// member change list json.
	private void LoadMemberChangeListData(string jsonStr)
	{
		// 通信 or ローカル
		if (isPvPReplacement) {
			// Deserializes either the response text or, in noConnectingMode, a bundled JSON
			// resource into the PvP or normal type, matching the field that CreateUnitData reads
			// next.
			if (noConnectingMode) {
				pvpUnitJSONData = new PvPUnitOrganizationJSONData ();
				// 3人(ブリタニア村人30.0倍)
				jsonStr = Resources.Load<TextAsset> ("Data/JSON/unit_ownlist_chara_3").text;

				pvpUnitJSONData = JsonUtil.Deserialize<PvPUnitOrganizationJSONData> (jsonStr);
			} else {
				pvpUnitJSONData = JsonUtil.Deserialize<PvPUnitOrganizationJSONData> (jsonStr);
			}
		} else {
			if(noConnectingMode) {
				// データローカルから取得
				unitJSONData = new UnitOrganizationJSONData();
				// 3人(ブリタニア村人30.0倍)
				jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_ownlist_chara_3").text;
				unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(jsonStr);
			} else {
				// unit ownlist json deserialize
				unitJSONData = JsonUtil.Deserialize<UnitOrganizationJSONData>(jsonStr);
			}
		}
	}
}
