/*
 * Drives a popup that lists units that can be discharged, five per page, and lets the player sort
 * them, pick one, confirm, and send the discharge request. Update runs a phase machine: it fetches
 * the list through UpdateLoadingPhase, preloads banner assets through UpdateResourceLoadingPhase,
 * then polls buttons each frame in the DischargePopup phase. The sort, confirm and result dialogs
 * are instantiated under the scene's Canvas, the popup's own buttons are locked while they are
 * open, and each dialog's IsClose flag is polled to hand control back. Init should run before the
 * first Update so the sort type and the empty selection are set; Start builds the five list
 * panels, the selected-unit panel and the pager buttons that ChangePage later fills. Closing plays
 * an exit animation whose end callback leads to IsClose, which the owner reads along with Select,
 * IsDischarge and the discharged uids.
 */
using LitJson;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockBaggageSlotResultPopup : MonoBehaviour
{
	/// <summary>
	/// Phases Update steps through. PopupIn, LoadData, PreLoadImageData and PrepareData run once in
	/// that order; DischargePopup is the idle input phase that each dialog returns to; Finish,
	/// FinishAnimation and FinishWait close the popup; None stops all per-frame work.
	/// </summary>
	public enum ViewPhase
	{
		None = -1,
		PopupIn,
		LoadData,
		PreLoadImageData,
		PrepareData,
		DischargePopup,
		ViewUnitSortPopup,
		ViewDischargeCheckPopup,
		ViewDischargeResultPopup,
		DoDischarge,
		SendFinish,
		Finish,
		FinishAnimation,
		FinishWait
	}

	/// <summary>
	/// Sub-steps of UpdateLoadingPhase, shared by both network requests, so only one request can be
	/// in flight at a time.
	/// </summary>
	private enum LoadStep
	{
		GetData,
		WaitResponce,
		LoadingEnd,
		End
	}

	/// <summary>
	/// Sub-steps of UpdateResourceLoadingPhase; End resets to GetData so the preload could be run
	/// again.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End
	}

	/// <summary>
	/// Value that selectedUnitIndex holds when nothing is selected; the code compares against the
	/// literal -1.
	/// </summary>
	private const int selectedUnitIndexNone = -1;

	private const float PagerStartX = -129f;

	private const float PagerStartY = 3.2f;

	private const float PagerStartXGap = 56f;

	/// <summary>
	/// Local x,y of the five list panels in listArea, one row per slot on a page; every row shares
	/// x = -249 and each row sits 106.2 below the previous one (117.1, 10.9, -95.3, ...).
	/// </summary>
	public static float[,] CHARA_UNIT_PANEL_POS = new float[,]
	{
		{
			-249f,
			117.1f
		},
		{
			-249f,
			10.9f
		},
		{
			-249f,
			-95.3f
		},
		{
			-249f,
			-201.5f
		},
		{
			-249f,
			-307.7f
		}
	};

	[SerializeField]
	private SortBtn btnSort;

	[SerializeField]
	private UGUIMenuButton btnPrev;

	[SerializeField]
	private UGUIMenuButton btnNext;

	[SerializeField]
	private UGUIMenuButton btnPopupNo;

	[SerializeField]
	private UGUIMenuButton btnPopupYes;

	[SerializeField]
	private Text fuelVal;

	[SerializeField]
	private Text SteelVal;

	[SerializeField]
	private Text AmmunitionVal;

	[SerializeField]
	private Image weponIcon1;

	[SerializeField]
	private Image weponIcon2;

	[SerializeField]
	private Text weponName1;

	[SerializeField]
	private Text weponName2;

	private WWWManager netManager;

	private WWWDef.APIType api;

	private MainFunction mainFunction;

	private UnitOrganizationBtnLockManager btnLockManager;

	private GameObject sortDataObj;

	/// <summary>
	/// The five reusable list panels made in MakeUnitsListPanel; ChangePage refills them, so their
	/// count is fixed regardless of how many units exist.
	/// </summary>
	private List<UnitInformationLongObj> units = new List<UnitInformationLongObj>();

	private UnlockBaggageSlotResultPopup.ViewPhase currentViewPhase;

	/// <summary>
	/// Phase recorded when the discharge request completes, so SendFinish can tell which request
	/// led there.
	/// </summary>
	private UnlockBaggageSlotResultPopup.ViewPhase currentViewPhaseBackup;

	/// <summary>
	/// Set to true only in the FinishWait phase; the owner polls it to know the exit animation is
	/// done.
	/// </summary>
	private bool isClose;

	/// <summary>
	/// Becomes true after the first successful discharge and is never reset here except by Init.
	/// </summary>
	private bool isDischarge;

	/// <summary>
	/// Last button choice, overwritten by each dialog close and by PushPopupYesNo before the popup
	/// finishes.
	/// </summary>
	private UODef.SelectedPopUpBtn select;

	/// <summary>
	/// Uids of units discharged successfully during this popup's life, appended in SendFinish.
	/// </summary>
	private List<int> dischargedUnitUid = new List<int>();

	private Animator animator;

	private BattalionUnit unitJSONData;

	private LatestMaterials materialJSONData;

	private UnitInformationLongObj selectedUnitObj;

	/// <summary>
	/// Working list shown in the pages; it starts as the response's dis_list, DoSort replaces it
	/// with the sorted result, and DischargeUnit removes the discharged entry.
	/// </summary>
	private List<BattalionMember> unitDataList;

	private int unitDataListCount;

	/// <summary>
	/// Index into unitDataList of the selected unit, or -1; it is re-found by uid after a sort
	/// because the order changes.
	/// </summary>
	private int selectedUnitIndex;

	private BattalionMember selectedUnit;

	/// <summary>
	/// Uid of the selected unit; it outlives page changes so setSelectedUnitFrame can highlight the
	/// right panel on any page.
	/// </summary>
	private int selectedUnitUid;

	/// <summary>
	/// When true, requests are skipped and the list is read from a bundled JSON resource instead.
	/// </summary>
	private bool noConnectingMode;

	/// <summary>
	/// Page count from SetPagerGuide, at least 1 even when the list is empty.
	/// </summary>
	private int maxPage;

	/// <summary>
	/// Zero-based current page; ChangePage shows units pageIndex*5 through pageIndex*5+4.
	/// </summary>
	private int pageIndex;

	/// <summary>
	/// Five numbered page buttons; ReloadPagerGuideBtn renumbers them as a sliding window when
	/// there are more than five pages.
	/// </summary>
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();

	/// <summary>
	/// Jump-to-first and jump-to-last buttons, shown only when the window of numbered buttons does
	/// not already reach that end.
	/// </summary>
	private PagerGuideBtn pagerGuideHeadBtn;

	private PagerGuideBtn pagerGuideTailBtn;

	private GameObject unitSortPopupObj;

	private GameObject dischargeCheckPopupObj;

	private GameObject dischargeResultPopupObj;

	/// <summary>
	/// sortType is the order currently applied; sortTypeNew receives the sort dialog's choice so
	/// CloseUnitSortPopup can tell whether anything changed.
	/// </summary>
	private int sortType;

	private int sortTypeNew;

	private DischargeResourceManager dischargeResources;

	private UnlockBaggageSlotResultPopup.ResourceLoadStep resourceLoadStep;

	private UnlockBaggageSlotResultPopup.LoadStep loadStep;

	/// <summary>
	/// Fetched lazily from this GameObject and cached; it locks and unlocks the buttons while
	/// dialogs or requests are active.
	/// </summary>
	private UnitOrganizationBtnLockManager BtnLockManager
	{
		get
		{
			if (this.btnLockManager == null)
			{
				this.btnLockManager = base.GetComponent<UnitOrganizationBtnLockManager>();
			}
			return this.btnLockManager;
		}
	}

	/// <summary>
	/// Found by scene name and cached; when absent, Init falls back to sort type 2 and sort changes
	/// are not saved to SortData.
	/// </summary>
	private GameObject SortDataObj
	{
		get
		{
			if (this.sortDataObj == null)
			{
				this.sortDataObj = GameObject.Find("SortData");
			}
			return this.sortDataObj;
		}
	}

	public bool IsClose
	{
		get
		{
			return this.isClose;
		}
		set
		{
			this.isClose = value;
		}
	}

	public bool IsDischarge
	{
		get
		{
			return this.isDischarge;
		}
		set
		{
			this.isDischarge = value;
		}
	}

	public UODef.SelectedPopUpBtn Select
	{
		get
		{
			return this.select;
		}
	}

	public BattalionUnit UnitJSONData
	{
		get
		{
			return this.unitJSONData;
		}
	}

	public List<UnitInformationLongObj> Units
	{
		get
		{
			return this.units;
		}
	}

	/// <summary>
	/// Returns the live list; Start assigns a fresh list, so a reference taken before Start will
	/// not see later discharges.
	/// </summary>
	public List<int> DIschargedUnitUid
	{
		get
		{
			return this.dischargedUnitUid;
		}
	}

	public List<PagerGuideBtn> PagerGuideBtn
	{
		get
		{
			return this.pagerGuideBtn;
		}
	}

	public int SortTypeNew
	{
		get
		{
			return this.sortTypeNew;
		}
		set
		{
			this.sortTypeNew = value;
		}
	}

	public DischargeResourceManager DischargeResources
	{
		get
		{
			if (this.dischargeResources == null)
			{
				this.dischargeResources = base.GetComponent<DischargeResourceManager>();
			}
			return this.dischargeResources;
		}
	}

	private void Awake()
	{
		this.netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		this.mainFunction = SingletonMonoBehaviour<MainFunction>.Instance;
		this.pageIndex = 0;
	}

	/// <summary>
	/// Frees assets loaded through Resources.Load, such as weapon icon sprites, once the popup is
	/// gone.
	/// </summary>
	private void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Builds all reusable UI objects before the first Update reaches PrepareData, which expects
	/// the panels and pager buttons to exist.
	/// </summary>
	private void Start()
	{
		UAEventSender.SendViewCallEvent(base.GetType().FullName);
		this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.PopupIn;
		this.animator = base.GetComponent<Animator>();
		// Clears the sort label until DoSort fills it in PrepareData.
		this.MakeUnitsListPanel();
		this.MakeSourceArea(this.selectedUnit);
		this.MakeResultPanel();
		base.transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = string.Empty;
		this.MakePagerGuide();
		this.dischargedUnitUid = new List<int>();
	}

	/// <summary>
	/// Takes the saved discharge sort order from the SortData singleton when its scene object
	/// exists, otherwise uses order 2, and clears the selection and discharge flag.
	/// </summary>
	public void Init()
	{
		if (this.SortDataObj != null)
		{
			this.sortType = (int)SingletonMonoBehaviour<SortData>.Instance.dischargeSortID;
		}
		else
		{
			this.sortType = 2;
		}
		this.selectedUnitIndex = -1;
		this.IsDischarge = false;
	}

	/// <summary>
	/// One step of the popup's phase machine per frame; phases that wait on a request, preload,
	/// dialog or animation simply return until their condition holds.
	/// </summary>
	private void Update()
	{
		switch (this.currentViewPhase)
		{
		case UnlockBaggageSlotResultPopup.ViewPhase.None:
			break;
		// PopupIn only moves on, so loading starts on the following frame.
		case UnlockBaggageSlotResultPopup.ViewPhase.PopupIn:
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.LoadData;
			break;
		case UnlockBaggageSlotResultPopup.ViewPhase.LoadData:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeList))
			{
				this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.PreLoadImageData;
			}
			break;
		case UnlockBaggageSlotResultPopup.ViewPhase.PreLoadImageData:
			if (this.UpdateResourceLoadingPhase())
			{
				this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.PrepareData;
			}
			break;
		// Runs once after data and banners are ready: the pager is sized from the unit count with
		// five units per page, then the list is sorted and the current page drawn.
		case UnlockBaggageSlotResultPopup.ViewPhase.PrepareData:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
			this.SetPagerGuide(this.unitDataListCount, 5, 5);
			this.DoSort();
			this.ChangePage(this.pageIndex);
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.DischargePopup;
			break;
		// Idle input phase. The sort button takes priority; otherwise a clicked unit panel is
		// handled, and then at most one pager, Yes or No button, tested in the order written.
		case UnlockBaggageSlotResultPopup.ViewPhase.DischargePopup:
			this.BtnLockManager.CheckIsBlink();
			if (this.btnSort.ClickAction())
			{
				this.OpenUnitSortPopup();
			}
			else
			{
				// Stops at the first clicked panel; the selection and the Yes button are updated
				// through SelectedUnit.
				using (List<UnitInformationLongObj>.Enumerator enumerator = this.Units.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						UnitInformationLongObj current = enumerator.Current;
						if (current.btnListSelect.ClickAction())
						{
							this.selectedUnit = current.Data;
							this.SelectedUnit(current.unitIndex, current.Data.uid);
							break;
						}
					}
				}
				if (this.pagerGuideHeadBtn.ClickAction())
				{
					this.PushPagerGuideBtn(this.pagerGuideHeadBtn.PageNo);
				}
				else if (this.pagerGuideTailBtn.ClickAction())
				{
					this.PushPagerGuideBtn(this.pagerGuideTailBtn.PageNo);
				}
				else if (this.btnPrev.ClickAction())
				{
					this.PushPagerBtn(UODef.PagerBtn.Prev);
				}
				else if (this.btnNext.ClickAction())
				{
					this.PushPagerBtn(UODef.PagerBtn.Next);
				}
				else if (this.btnPopupYes.ClickAction())
				{
					this.OpenDischargeCheckPopup();
				}
				else if (this.btnPopupNo.ClickAction())
				{
					this.PushPopupYesNo(UODef.SelectedPopUpBtn.No);
				}
				else
				{
					foreach (PagerGuideBtn current2 in this.PagerGuideBtn)
					{
						if (current2.ClickAction())
						{
							this.PushPagerGuideBtn(current2.PageNo);
							break;
						}
					}
				}
			}
			break;
		// The dialog phases only wait; the object check guards against polling before the dialog
		// exists.
		case UnlockBaggageSlotResultPopup.ViewPhase.ViewUnitSortPopup:
			if (this.unitSortPopupObj != null && this.unitSortPopupObj.GetComponent<UnitSortPopup>().IsClose)
			{
				this.SortTypeNew = this.unitSortPopupObj.GetComponent<UnitSortPopup>().SortType;
				this.CloseUnitSortPopup(this.unitSortPopupObj.GetComponent<UnitSortPopup>().Select);
			}
			break;
		case UnlockBaggageSlotResultPopup.ViewPhase.ViewDischargeCheckPopup:
			if (this.dischargeCheckPopupObj != null && this.dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().IsClose)
			{
				this.CloseDischargeCheckPopup(this.dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().Select);
			}
			break;
		case UnlockBaggageSlotResultPopup.ViewPhase.ViewDischargeResultPopup:
			if (this.dischargeResultPopupObj != null && this.dischargeResultPopupObj.GetComponent<DischargeResultPopup>().IsClose)
			{
				this.CloseDischargeResultPopup(this.dischargeResultPopupObj.GetComponent<DischargeResultPopup>().Select);
			}
			break;
		// Calls the shared loader with the discharge API every frame until it reports completion;
		// on a failed response the loader sets the phase back to DischargePopup itself.
		case UnlockBaggageSlotResultPopup.ViewPhase.DoDischarge:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeDo))
			{
				// Records that the discharge request finished, since SendFinish depends on it.
				this.currentViewPhaseBackup = this.currentViewPhase;
				this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.SendFinish;
			}
			break;
		case UnlockBaggageSlotResultPopup.ViewPhase.SendFinish:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
			// A successful discharge marks the popup as having discharged, remembers the uid and
			// shows the result dialog, which also moves the phase on.
			if (this.netManager.Result == WWWDef.Result.Success)
			{
				if (this.currentViewPhaseBackup == UnlockBaggageSlotResultPopup.ViewPhase.DoDischarge)
				{
					this.IsDischarge = true;
					this.dischargedUnitUid.Add(this.selectedUnitUid);
					this.OpenDischargeResultPopup();
				}
			}
			else
			{
				// Unlocks the popup's own buttons when the response was not a success.
				this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			}
			break;
		// Starts the exit animation once; FinishAnimation then waits for
		// AnimationEnd_DischargePopupOut to be called.
		case UnlockBaggageSlotResultPopup.ViewPhase.Finish:
			this.animator.Play("DischargePopupOut");
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.FinishAnimation;
			break;
		case UnlockBaggageSlotResultPopup.ViewPhase.FinishAnimation:
			break;
		// Stops the phase machine before raising IsClose, so nothing runs after the owner is told
		// the popup is done.
		case UnlockBaggageSlotResultPopup.ViewPhase.FinishWait:
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.None;
			this.IsClose = true;
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Creates the five list panels once, positioned from CHARA_UNIT_PANEL_POS and hidden until
	/// ChangePage fills them.
	/// </summary>
	private void MakeUnitsListPanel()
	{
		for (int i = 0; i < 5; i++)
		{
			UnitInformationLongObj unitInformationLongObj = UnityEngine.Object.Instantiate<UnitInformationLongObj>(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
			GameObject gameObject = base.gameObject.transform.FindChild("listArea").gameObject;
			unitInformationLongObj.transform.SetParent(gameObject.transform);
			unitInformationLongObj.transform.localPosition = new Vector3(UnlockBaggageSlotResultPopup.CHARA_UNIT_PANEL_POS[i, 0], UnlockBaggageSlotResultPopup.CHARA_UNIT_PANEL_POS[i, 1], 0f);
			unitInformationLongObj.transform.localScale = Vector3.one;
			unitInformationLongObj.transform.GetComponent<UnitInformationLongObj>().Init(UODef.UnitInfoLongType.infoList);
			unitInformationLongObj.gameObject.SetActive(false);
			this.Units.Add(unitInformationLongObj);
		}
	}

	/// <summary>
	/// Shows one page: all five panels are cleared and hidden, then the first num are filled from
	/// unitDataList starting at pageNo*5. Example with 12 units: page 2 gives num = 12 - 10 = 2,
	/// filling panels 0 and 1 with units 10 and 11. With an empty list, page 0 gives num = 0 and
	/// all panels stay hidden.
	/// </summary>
	private void ChangePage(int pageNo)
	{
		int num = 5;
		int num2 = this.unitDataListCount - pageNo * 5;
		if (num2 < 5)
		{
			num = this.unitDataListCount - 5 * pageNo;
		}
		int num3 = 5 * pageNo;
		for (int i = 0; i < 5; i++)
		{
			this.Units[i].ClearPanel();
			this.Units[i].transform.gameObject.SetActive(false);
		}
		for (int j = 0; j < num; j++)
		{
			this.Units[j].SetUnitData(this.unitDataList[num3 + j], num3 + j);
			this.Units[j].MakePanel(0, DischargeResourceManager.Instance.GetBannerSprite(this.Units[j]));
			this.Units[j].transform.gameObject.GetComponent<UnitInformationLongObj>().OpenInfo();
			this.Units[j].transform.gameObject.SetActive(true);
		}
		// Highlight, Prev/Next visibility and pager numbering are refreshed after every page
		// change because all three depend on pageIndex.
		this.setSelectedUnitFrame();
		this.ReloadPrevNextBtn();
		this.ReloadPagerGuideBtn();
	}

	/// <summary>
	/// Moves one page; Prev and Next are hidden at the ends by ReloadPrevNextBtn, which keeps
	/// pageIndex within 0..maxPage-1.
	/// </summary>
	public void PushPagerBtn(UODef.PagerBtn btn)
	{
		if (btn == UODef.PagerBtn.Next)
		{
			this.pageIndex++;
		}
		if (btn == UODef.PagerBtn.Prev)
		{
			this.pageIndex--;
		}
		this.ChangePage(this.pageIndex);
	}

	private void ReloadPrevNextBtn()
	{
		this.ReloadPrevNextBtn(this.maxPage, this.pageIndex);
	}

	/// <summary>
	/// Prev is hidden on page 0 and Next on the last page; with a single page both are hidden.
	/// </summary>
	private void ReloadPrevNextBtn(int maxPage, int pageIndex)
	{
		if (pageIndex == 0)
		{
			base.transform.FindChild("listArea/PagerPrevBtn").gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("listArea/PagerPrevBtn").gameObject.SetActive(true);
		}
		if (pageIndex == maxPage - 1)
		{
			base.transform.FindChild("listArea/PagerNextBtn").gameObject.SetActive(false);
		}
		else
		{
			base.transform.FindChild("listArea/PagerNextBtn").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Creates the hidden panel in sourceArea that shows the chosen unit; the argument is not read
	/// here.
	/// </summary>
	private void MakeSourceArea(BattalionMember menber)
	{
		this.selectedUnitObj = UnityEngine.Object.Instantiate<UnitInformationLongObj>(Resources.Load<UnitInformationLongObj>("Prefabs/UnitOrganizationView/Organization/unitInformationLong"));
		GameObject gameObject = base.gameObject.transform.FindChild("sourceArea").gameObject;
		this.selectedUnitObj.transform.SetParent(gameObject.transform);
		this.selectedUnitObj.transform.localPosition = new Vector3(323.7001f, 137f, 0f);
		this.selectedUnitObj.transform.localScale = Vector3.one;
		this.selectedUnitObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stores the chosen uid and list index, then updates the highlight, the source panel, the
	/// gains shown and enables Yes; Update sets selectedUnit before calling this.
	/// </summary>
	public void SelectedUnit(int index, int uid)
	{
		this.selectedUnitUid = uid;
		this.selectedUnitIndex = index;
		this.setSelectedUnitFrame();
		this.ReloadSourceArea(this.selectedUnitIndex);
		this.ReloadResultArea();
		this.SetPopupYesEnable(true);
	}

	/// <summary>
	/// Shows the selection frame only on a filled panel whose unit uid matches selectedUnitUid;
	/// panels without data are left as they are.
	/// </summary>
	private void setSelectedUnitFrame()
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.Units[i].Data != null)
			{
				if (this.Units[i].Data.uid == this.selectedUnitUid)
				{
					this.Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(true);
				}
				else
				{
					this.Units[i].transform.FindChild("unitParameter/listSelectFrame").gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Only disables Yes, since no unit is selected yet.
	/// </summary>
	public void MakeResultPanel()
	{
		this.SetPopupYesEnable(false);
	}

	/// <summary>
	/// Draws unitDataList[index] in the source panel while a unit is selected; with index -1 the
	/// panel is hidden instead.
	/// </summary>
	public void ReloadSourceArea(int index)
	{
		if (this.selectedUnitIndex != -1)
		{
			this.selectedUnitObj.transform.GetComponent<UnitInformationLongObj>().Init(UODef.UnitInfoLongType.infoFixing);
			this.selectedUnitObj.GetComponent<UnitInformationLongObj>().SetUnitData(this.unitDataList[index]);
			this.selectedUnitObj.GetComponent<UnitInformationLongObj>().MakePanel(0, DischargeResourceManager.Instance.GetBannerSprite(this.selectedUnitObj));
			this.selectedUnitObj.GetComponent<UnitInformationLongObj>().OpenInfo();
			this.selectedUnitObj.gameObject.SetActive(true);
		}
		else
		{
			this.selectedUnitObj.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the fuel, steel and ammunition gain of the selected unit and up to two weapons. The
	/// first entry in add_arms fills slot 1 and each later entry overwrites slot 2, so with three
	/// entries slot 2 shows the third. With no selection the NotSelect panel is shown instead.
	/// </summary>
	public void ReloadResultArea()
	{
		if (this.selectedUnit != null)
		{
			this.fuelVal.text = this.selectedUnit.add_fel.ToString();
			this.SteelVal.text = this.selectedUnit.add_stl.ToString();
			this.AmmunitionVal.text = this.selectedUnit.add_amn.ToString();
			this.weponIcon1.enabled = false;
			this.weponName1.enabled = false;
			this.weponIcon2.enabled = false;
			this.weponName2.enabled = false;
			int num = 0;
			if (this.selectedUnit.add_arms != null)
			{
				foreach (Add_Arms current in this.selectedUnit.add_arms)
				{
					if (num == 0)
					{
						this.weponIcon1.enabled = true;
						this.weponIcon1.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(current.type, current.kind));
						this.weponName1.text = current.name;
						this.weponName1.enabled = true;
					}
					else
					{
						this.weponIcon2.enabled = true;
						this.weponIcon2.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(current.type, current.kind));
						this.weponName2.text = current.name;
						this.weponName2.enabled = true;
					}
					num++;
				}
			}
			base.transform.FindChild("resultArea/getMaterialPanel/NotSelect").gameObject.SetActive(false);
			base.transform.FindChild("resultArea/getMaterialPanel/materialInfo").gameObject.SetActive(true);
		}
		else
		{
			base.transform.FindChild("resultArea/getMaterialPanel/NotSelect").gameObject.SetActive(true);
			base.transform.FindChild("resultArea/getMaterialPanel/materialInfo").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// IsUsed is always the opposite of IsEnable, so a disabled Yes also stops accepting clicks.
	/// </summary>
	public void SetPopupYesEnable(bool isEnable)
	{
		this.btnPopupYes.IsEnable = isEnable;
		this.btnPopupYes.IsUsed = !isEnable;
	}

	/// <summary>
	/// Records the choice and starts the close sequence; this is the only shown way to reach the
	/// Finish phase.
	/// </summary>
	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
	{
		this.select = sel;
		this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.Finish;
	}

	/// <summary>
	/// Called when the exit animation ends; advances the phase so the next Update raises IsClose.
	/// </summary>
	public void AnimationEnd_DischargePopupOut()
	{
		this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.FinishWait;
	}

	/// <summary>
	/// Locks the popup's buttons, shows the confirm dialog for selectedUnit and waits for it to
	/// close.
	/// </summary>
	public void OpenDischargeCheckPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreateDischargeCheckPopup();
		this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.ViewDischargeCheckPopup;
	}

	/// <summary>
	/// No returns to the list and unlocks buttons; any other answer starts the discharge request
	/// with buttons still locked.
	/// </summary>
	public void CloseDischargeCheckPopup(UODef.SelectedPopUpBtn sel)
	{
		this.select = sel;
		UnityEngine.Object.Destroy(this.dischargeCheckPopupObj);
		if (this.Select == UODef.SelectedPopUpBtn.No)
		{
			this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.DischargePopup;
		}
		else
		{
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.DoDischarge;
		}
	}

	public void CreateDischargeCheckPopup()
	{
		this.dischargeCheckPopupObj = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/DischargeCheckPopup"));
		GameObject gameObject = GameObject.Find("Canvas");
		this.dischargeCheckPopupObj.transform.SetParent(gameObject.transform);
		this.dischargeCheckPopupObj.transform.localScale = Vector3.one;
		this.dischargeCheckPopupObj.transform.GetComponent<DischargeCheckPopup>().Init(this.selectedUnit);
		this.dischargeCheckPopupObj.gameObject.SetActive(true);
	}

	public void OpenDischargeResultPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreateDischargeResultPopup();
		this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.ViewDischargeResultPopup;
	}

	/// <summary>
	/// Unlocks buttons, removes the discharged unit from the list and returns to input.
	/// </summary>
	public void CloseDischargeResultPopup(UODef.SelectedPopUpBtn sel)
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		this.select = sel;
		UnityEngine.Object.Destroy(this.dischargeResultPopupObj);
		this.DischargeUnit();
		this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.DischargePopup;
	}

	public void CreateDischargeResultPopup()
	{
		this.dischargeResultPopupObj = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/DischargeResultPopup"));
		GameObject gameObject = GameObject.Find("Canvas");
		this.dischargeResultPopupObj.transform.SetParent(gameObject.transform);
		this.dischargeResultPopupObj.transform.localScale = Vector3.one;
		this.dischargeResultPopupObj.transform.GetComponent<DischargeResultPopup>().Init(this.selectedUnit);
		this.dischargeResultPopupObj.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears the selection and the gains area, removes the unit at selectedUnitIndex, rebuilds the
	/// pager and keeps pageIndex in range. Example: 11 units with page 2 showing only the 11th;
	/// after removal 10 units give maxPage 2, so pageIndex drops to 1.
	/// </summary>
	public void DischargeUnit()
	{
		this.setSelectedUnitFrame();
		this.selectedUnit = null;
		this.ReloadResultArea();
		this.unitDataList.RemoveAt(this.selectedUnitIndex);
		this.unitDataListCount = this.unitJSONData.dis_list.Count;
		this.selectedUnitIndex = -1;
		this.ReloadSourceArea(this.selectedUnitIndex);
		this.SetPagerGuide(this.unitDataListCount, 5, 5);
		if (this.pageIndex >= this.maxPage)
		{
			this.pageIndex = this.maxPage - 1;
		}
		this.ChangePage(this.pageIndex);
		this.SetPopupYesEnable(false);
	}

	/// <summary>
	/// Creates five numbered page buttons at x = -129 + 56*i (-129, -73, -17, 39, 95) plus head and
	/// tail buttons at -185 and 151; the tail's page number is set again by SetPagerGuide once the
	/// unit count is known.
	/// </summary>
	public void MakePagerGuide()
	{
		int num = 5;
		GameObject gameObject = base.gameObject.transform.FindChild("listArea/Pager").gameObject;
		for (int i = 0; i < num; i++)
		{
			PagerGuideBtn pagerGuideBtn = UnityEngine.Object.Instantiate<PagerGuideBtn>(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			pagerGuideBtn.transform.SetParent(gameObject.transform);
			pagerGuideBtn.transform.localPosition = new Vector3(-129f + 56f * (float)i, 3.2f, 0f);
			pagerGuideBtn.transform.localScale = Vector3.one;
			pagerGuideBtn.gameObject.SetActive(false);
			this.PagerGuideBtn.Add(pagerGuideBtn);
		}
		this.pagerGuideHeadBtn = UnityEngine.Object.Instantiate<PagerGuideBtn>(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		this.pagerGuideHeadBtn.transform.SetParent(gameObject.transform);
		this.pagerGuideHeadBtn.transform.localScale = Vector3.one;
		this.pagerGuideHeadBtn.transform.localPosition = new Vector3(-185f, 3.2f, 0f);
		this.pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		this.pagerGuideHeadBtn.gameObject.SetActive(false);
		this.pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];
		this.pagerGuideTailBtn = UnityEngine.Object.Instantiate<PagerGuideBtn>(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		this.pagerGuideTailBtn.transform.SetParent(gameObject.transform);
		this.pagerGuideTailBtn.transform.localPosition = new Vector3(151f, 3.2f, 0f);
		this.pagerGuideTailBtn.transform.localScale = Vector3.one;
		this.pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = this.maxPage - 1;
		this.pagerGuideTailBtn.gameObject.SetActive(false);
		this.pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}

	/// <summary>
	/// Computes maxPage as ceil(dataNum / listMax), with a minimum of 1. Example: 23 units and 5
	/// per page give ceil(4.6) = 5 pages. Then it numbers and shows min(5, maxPage) page buttons
	/// from 0 and points head and tail at the first and last pages.
	/// </summary>
	public void SetPagerGuide(int dataNum, int listMax, int guideMax)
	{
		this.maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);
		if (this.maxPage < 1)
		{
			this.maxPage = 1;
		}
		int num = 5;
		if (this.maxPage < num)
		{
			num = this.maxPage;
		}
		for (int i = 0; i < this.pagerGuideBtn.Count; i++)
		{
			if (i < num)
			{
				this.pagerGuideBtn[i].gameObject.GetComponent<PagerGuideBtn>().PageNo = i;
				this.pagerGuideBtn[i].gameObject.SetActive(true);
			}
			else
			{
				this.pagerGuideBtn[i].gameObject.SetActive(false);
			}
		}
		this.pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		this.pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = this.maxPage - 1;
	}

	public void PushPagerGuideBtn(int pageNo)
	{
		this.pageIndex = pageNo;
		this.ChangePage(this.pageIndex);
	}

	/// <summary>
	/// Renumbers the five page buttons as a window around pageIndex when there are more than five
	/// pages and colours the current page. With 10 pages: page 0 or 1 shows 0-4, page 5 shows 3-7,
	/// page 8 or 9 shows 5-9. Head appears from page 3 on, and tail appears while more than two
	/// pages follow the current one.
	/// </summary>
	private void ReloadPagerGuideBtn()
	{
		int num = 0;
		bool flag = false;
		if (this.maxPage > 5)
		{
			if (this.pageIndex == 0)
			{
				num = 0;
				flag = true;
			}
			if (this.pageIndex == this.maxPage - 1)
			{
				num = this.pageIndex - 4;
				flag = true;
			}
			if (this.pageIndex > 0 && this.maxPage - 1 - this.pageIndex > 0)
			{
				flag = true;
				num = this.pageIndex - 2;
				if (this.pageIndex == 1)
				{
					num = this.pageIndex - 1;
				}
				if (this.maxPage - 1 - this.pageIndex == 1)
				{
					num = this.pageIndex - 3;
				}
			}
			if (this.pageIndex > 2)
			{
				this.pagerGuideHeadBtn.gameObject.SetActive(true);
			}
			else
			{
				this.pagerGuideHeadBtn.gameObject.SetActive(false);
			}
			if (this.maxPage - 1 - this.pageIndex > 2)
			{
				this.pagerGuideTailBtn.gameObject.SetActive(true);
			}
			else
			{
				this.pagerGuideTailBtn.gameObject.SetActive(false);
			}
		}
		if (flag)
		{
			foreach (PagerGuideBtn current in this.PagerGuideBtn)
			{
				current.PageNo = num;
				num++;
			}
		}
		// Highlighting matches by page number, so it also works when the window was not renumbered
		// (five pages or fewer).
		foreach (PagerGuideBtn current2 in this.PagerGuideBtn)
		{
			if (current2.PageNo == this.pageIndex)
			{
				current2.PagerColor = UODef.PagerColor[1];
			}
			else
			{
				current2.PagerColor = UODef.PagerColor[0];
			}
		}
	}

	/// <summary>
	/// Locks buttons, opens the sort dialog preset with the current order and waits for it to
	/// close.
	/// </summary>
	public void OpenUnitSortPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreateUnitSortPopup();
		this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.ViewUnitSortPopup;
	}

	/// <summary>
	/// Applies a changed order only when the dialog was not cancelled: it saves the order to
	/// SortData when available, re-sorts, and re-finds the selected unit's index by uid because
	/// sorting moves it.
	/// </summary>
	public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel)
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		UnityEngine.Object.Destroy(this.unitSortPopupObj);
		if (sel != UODef.SelectedPopUpBtn.No)
		{
			if (this.sortType != this.SortTypeNew)
			{
				this.sortType = this.SortTypeNew;
				if (this.SortDataObj != null)
				{
					SingletonMonoBehaviour<SortData>.Instance.dischargeSortID = (UODef.SortMenuList)this.sortType;
				}
				this.DoSort();
				if (this.selectedUnitIndex != -1)
				{
					this.selectedUnitIndex = this.unitDataList.FindIndex((BattalionMember m) => m.uid == this.selectedUnitUid);
				}
			}
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.DischargePopup;
		}
		else
		{
			this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.DischargePopup;
		}
	}

	private void CreateUnitSortPopup()
	{
		this.unitSortPopupObj = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
		GameObject gameObject = GameObject.Find("Canvas");
		this.unitSortPopupObj.GetComponent<UnitSortPopup>().SortType = this.sortType;
		this.unitSortPopupObj.GetComponent<UnitSortPopup>().Init(UODef.SortKind.Unit);
		this.unitSortPopupObj.transform.SetParent(gameObject.transform);
		this.unitSortPopupObj.transform.localScale = Vector3.one;
		this.unitSortPopupObj.gameObject.SetActive(true);
	}

	/// <summary>
	/// Replaces unitDataList with the sorted list, updates the sort label and redraws the current
	/// page.
	/// </summary>
	private void DoSort()
	{
		this.unitDataList = UODef.SortUnitData(this.unitDataList, this.sortType);
		base.transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = UODef.SortMenuListStr[this.sortType];
		this.ChangePage(this.pageIndex);
	}

	/// <summary>
	/// Starts the banner preload, then returns true exactly once, on the call after it finishes,
	/// and resets for reuse.
	/// </summary>
	private bool UpdateResourceLoadingPhase()
	{
		switch (this.resourceLoadStep)
		{
		case UnlockBaggageSlotResultPopup.ResourceLoadStep.GetData:
			this.DischargeResources.StartPreloadAssetBundles();
			this.resourceLoadStep = UnlockBaggageSlotResultPopup.ResourceLoadStep.WaitResponce;
			break;
		case UnlockBaggageSlotResultPopup.ResourceLoadStep.WaitResponce:
			if (this.DischargeResources.IsPreloadFinished())
			{
				this.resourceLoadStep = UnlockBaggageSlotResultPopup.ResourceLoadStep.End;
			}
			break;
		case UnlockBaggageSlotResultPopup.ResourceLoadStep.End:
			this.resourceLoadStep = UnlockBaggageSlotResultPopup.ResourceLoadStep.GetData;
			return true;
		}
		return false;
	}

	private UODef.DischargeList MakeWWWDischargeList()
	{
		return new UODef.DischargeList
		{
			pid = 1
		};
	}

	/// <summary>
	/// Needs selectedUnit to be set; Yes, which leads here, is only enabled after a selection.
	/// </summary>
	private UODef.CharaDischargeDo MakeWWWCharaDischargeDo()
	{
		return new UODef.CharaDischargeDo
		{
			pid = 1,
			cids = this.selectedUnit.uid
		};
	}

	private void callback()
	{
	}

	/// <summary>
	/// Shared per-frame loader for the list and discharge requests. The first call shows the load
	/// circle and posts, later calls wait for the response and parse it, and two more calls
	/// (LoadingEnd, End) pass before it returns true, so a success takes at least four frames. On
	/// failure it hides the circle, unlocks buttons, changes the phase itself and returns false.
	/// </summary>
	private bool UpdateLoadingPhase(WWWDef.APIType api)
	{
		switch (this.loadStep)
		{
		case UnlockBaggageSlotResultPopup.LoadStep.GetData:
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
			if (!this.noConnectingMode)
			{
				switch (api)
				{
				case WWWDef.APIType.OrganizationCharaDischargeList:
					this.netManager.PostRequest<UODef.DischargeList>(api, this.MakeWWWDischargeList());
					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:
					this.netManager.PostRequest<UODef.CharaDischargeDo>(api, this.MakeWWWCharaDischargeDo());
					break;
				}
			}
			this.loadStep = UnlockBaggageSlotResultPopup.LoadStep.WaitResponce;
			break;
		case UnlockBaggageSlotResultPopup.LoadStep.WaitResponce:
			// Without a connection the list is loaded from the bundled JSON, and nothing is sent
			// for a discharge.
			if (this.noConnectingMode)
			{
				switch (api)
				{
				case WWWDef.APIType.OrganizationCharaDischargeList:
					this.LoadDischargeListData(string.Empty);
					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:
					break;
				}
				this.loadStep = UnlockBaggageSlotResultPopup.LoadStep.LoadingEnd;
			}
			else if (this.netManager.WWWState == WWWDef.WWWState.Finish)
			{
				if (this.netManager.Result != WWWDef.Result.Success)
				{
					GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
					this.BtnLockManager.SetIsUsedUGUIBtnAll(false);
					switch (api)
					{
					case WWWDef.APIType.OrganizationCharaDischargeList:
						// A failed list request closes the popup through the No path, since there
						// is nothing to show.
						this.PushPopupYesNo(UODef.SelectedPopUpBtn.No);
						break;
					case WWWDef.APIType.OrganizationCharaDischargeDo:
						this.currentViewPhase = UnlockBaggageSlotResultPopup.ViewPhase.DischargePopup;
						break;
					}
					this.loadStep = UnlockBaggageSlotResultPopup.LoadStep.GetData;
					return false;
				}
				switch (api)
				{
				case WWWDef.APIType.OrganizationCharaDischargeList:
					this.LoadDischargeListData(this.netManager.GetReponsJSON());
					// The list shown comes from the response's dis_list; its count drives paging.
					this.unitDataList = this.unitJSONData.dis_list;
					this.unitDataListCount = this.unitJSONData.dis_list.Count;
					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:
					this.LoadDischargeMaterialData(this.netManager.GetReponsJSON());
					break;
				}
				this.loadStep = UnlockBaggageSlotResultPopup.LoadStep.LoadingEnd;
			}
			break;
		case UnlockBaggageSlotResultPopup.LoadStep.LoadingEnd:
			this.loadStep = UnlockBaggageSlotResultPopup.LoadStep.End;
			break;
		case UnlockBaggageSlotResultPopup.LoadStep.End:
			this.loadStep = UnlockBaggageSlotResultPopup.LoadStep.GetData;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Parses the unit list response, or the bundled JSON when noConnectingMode is set.
	/// </summary>
	private void LoadDischargeListData(string jsonStr)
	{
		if (this.noConnectingMode)
		{
			this.unitJSONData = new BattalionUnit();
			jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_dismantle_chara").text;
			this.unitJSONData = JsonUtil.Deserialize<BattalionUnit>(jsonStr);
		}
		else
		{
			this.unitJSONData = JsonUtil.Deserialize<BattalionUnit>(jsonStr);
		}
	}

	/// <summary>
	/// Copies the player's updated fuel, ammo and steel from the discharge response into
	/// MainFunction as strings.
	/// </summary>
	private void LoadDischargeMaterialData(string jsonStr)
	{
		if (!this.noConnectingMode)
		{
			this.materialJSONData = JsonUtil.Deserialize<LatestMaterials>(jsonStr);
			this.mainFunction.PlayerFuel = this.materialJSONData.mat.fuel.ToString();
			this.mainFunction.PlayerAmmo = this.materialJSONData.mat.amm.ToString();
			this.mainFunction.PlayerSteel = this.materialJSONData.mat.steel.ToString();
		}
	}
}
