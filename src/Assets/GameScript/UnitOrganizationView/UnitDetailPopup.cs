/*
 * Runs a unit detail popup as a per-frame state machine. Update switches on currentViewPhase: it
 * first preloads images through UnitDetailResourceManager, then fills the status, equipment and
 * button panels from selectedUnit, then polls buttons and any open child popup. Each child popup
 * (equipment, promotion, remodeling, discharge, purgation, item use, marriage) is instantiated
 * from Resources and watched through its IsClose flag until the matching Close method runs. Server
 * actions move to a Do phase whose UpdateLoadingPhase posts one request, waits for netManager,
 * parses the JSON reply into selectedUnit or other fields, and then hands off to SendFinish, which
 * applies the result. Init must run before Update reaches PrepareData, because selectedUnit and
 * equipList are read there.
 */
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// soundManager, netManager and mainFunction are used here without being declared in this class, so
/// they come from BaseView.
/// </summary>
public class UnitDetailPopup : BaseView
{
	/// <summary>
	/// Steps of UpdateResourceLoadingPhase: start the preload, poll until it finishes, then report
	/// completion once and reset to GetData.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End
	}

	/// <summary>
	/// The three-argument Init that takes a mode sets this value. Of the values, only
	/// SelectedBattalion is tested here, where it turns off the discharge button in changeBtnSet.
	/// </summary>
	public enum OpenMode
	{
		None,
		DefaultBattalion,
		SelectedBattalion,
		MakeWeaponGirl
	}

	/// <summary>
	/// Chooses which of the two panels under popup, statusArea or skillArea, SwitchStatusArea
	/// shows.
	/// </summary>
	public enum StatusAreaState
	{
		Status,
		Skill
	}

	/// <summary>
	/// Steps of UpdateLoadingPhase for one server call. LoadingEnd and End add two more calls after
	/// the reply before true is returned.
	/// </summary>
	private enum LoadStep
	{
		GetData,
		WaitResponce,
		LoadingEnd,
		End
	}

	/// <summary>
	/// Values of currentViewPhase that Update dispatches on. View phases wait on a child popup's
	/// IsClose, Do phases run one server call, and SendFinish applies the result, using
	/// currentViewPhaseBackup to tell which call it was. UseItemPopup and MariagePopup have no case
	/// in Update, so the loop does nothing until the modal's close callback resets the phase.
	/// </summary>
	public enum ViewPhase
	{
		None = -1,
		PopupIn = 0,
		PreLoadImageData = 1,
		PrepareData = 2,
		UnitDetailpopup = 3,
		ViewEquipmentPopup = 4,
		ViewPromotionPopup = 5,
		ViewPromotionResultPopup = 6,
		ViewRemodelingPopup = 7,
		GetDischargeInfoWait = 8,
		ViewDischargeCheckPopup = 9,
		ViewDischargeResultPopup = 10,
		ViewPurgationPopup = 11,
		ViewPurgationDonePopup = 12,
		DoLock = 13,
		DoDischarge = 14,
		DoEquipment = 15,
		DoReleaseEquipment = 16,
		DoPromotion = 17,
		DoPurgation = 18,
		UseItemPopup = 19,
		DoUseItem = 20,
		MariagePopup = 21,
		DoMariage = 22,
		ViewPvPRemodelingPopup = 23,
		SendFinish = 24,
		Finish = 25,
		FinishWait = 26
	}

	public enum LoadAct
	{
		None,
		Load
	}

	public const float TIME_PROMOTION_EFF = 5f;

	private const string TabActiveImagePath = "Images/UnitOrganizationView/PvP/UnitDetail/tab_on";

	private const string TabInActiveImagePath = "Images/UnitOrganizationView/PvP/UnitDetail/tab_off";

	private WWWDef.APIType api;

	/// <summary>
	/// Filled on first access by the BtnLockManager property from a component on the same object.
	/// </summary>
	private UnitOrganizationBtnLockManager btnLockManager;

	/// <summary>
	/// Parent for every child popup except the discharge check popup. TransPopupRoot resolves it
	/// lazily.
	/// </summary>
	private Transform transPopupRoot;

	[HeaderAttribute("Buttone")]
	[SerializeField]
	private UGUIMenuButton btnLock;

	[SerializeField]
	private UGUIMenuButton btnRemodeling;

	[SerializeField]
	private UGUIMenuButton btnPromotion;

	[SerializeField]
	private UGUIMenuButton btnMarriage;

	[SerializeField]
	private UGUIMenuButton btnUseItem;

	[SerializeField]
	private UGUIMenuButton btnDischarge;

	[SerializeField]
	private UGUIMenuButton btnPurgation;

	[SerializeField]
	private UGUIMenuButton btnPopupClose;

	[SerializeField]
	[HeaderAttribute("Paramater")]
	private Text nameVal;

	[SerializeField]
	private Text levelVal;

	[SerializeField]
	private Text prmVsSolVal;

	[SerializeField]
	private Text prmVsArmorVal;

	[SerializeField]
	private Text prmVsFlyVal;

	[SerializeField]
	private Text prmArmorVal;

	[SerializeField]
	private Text prmHitVal;

	[SerializeField]
	private Text prmEvasionVal;

	[SerializeField]
	private Text prmSearchVal;

	[SerializeField]
	private Text prmLuckVal;

	[SerializeField]
	private Text prmMoveVal;

	[SerializeField]
	private Text prmCostFuelVal;

	[SerializeField]
	private Text prmCostBulletVal;

	[SerializeField]
	private Text prmExpVal;

	[SerializeField]
	private Text prmHpVal;

	[SerializeField]
	private Text prmLoveVal;

	[SerializeField]
	private Text prmLoveInfo;

	[SerializeField]
	private Text prmSkillNameVal;

	[SerializeField]
	private Text prmSkillEffVal;

	[SerializeField]
	private Text prmSkillHeader;

	[SerializeField]
	private GameObject expBar;

	[SerializeField]
	private GameObject hpBar;

	[SerializeField]
	private Image charaKind;

	[SerializeField]
	private Image unitKindInfantry;

	[SerializeField]
	private Image unitKindArmar;

	[SerializeField]
	private Image unitKindAviation;

	[SerializeField]
	private Image unitKindMechanizedArmar;

	[SerializeField]
	private Image unitKindMechanizedAviation;

	[HeaderAttribute("Card")]
	[SerializeField]
	private Image cardBg;

	[SerializeField]
	private Image imgStriker;

	[SerializeField]
	private Image charaImg;

	[SerializeField]
	private Text txtSpUnitCaution;

	/// <summary>
	/// Standing sprite that SetUnitDetail shows. PrepareData sets it from
	/// UnitDetailResourceManager, and ClosePurgationDonePopup replaces it with the sprite from
	/// PurgationResourceManager.
	/// </summary>
	private Sprite charaImg_backUp;

	/// <summary>
	/// Live child popup instances. Each is set by its Create method and destroyed by its Close
	/// method, and Update reads its component only while the matching View phase is active.
	/// </summary>
	private GameObject dischargeCheckPopupObj;

	private GameObject dischargeResultPopupObj;

	private GameObject equipmentPopupObj;

	private GameObject promotionPopupObj;

	private GameObject promotionResultPopupObj;

	private GameObject purgationPopupObj;

	private GameObject purgationDonePopupObj;

	private GameObject remodelingPopupObj;

	public GameObject promotionEffectsPrefab;

	public GameObject promotionEffectsBtnPrefab;

	private LoadingView loadView;

	private bool isUseLoadingView;

	public TimeTrigger stepTimer;

	private UnitDetailPopup.OpenMode openMode;

	private UnitDetailPopup.ViewPhase currentViewPhase;

	/// <summary>
	/// Records which Do phase reached SendFinish, because that phase overwrites currentViewPhase
	/// before the result is applied.
	/// </summary>
	private UnitDetailPopup.ViewPhase currentViewPhaseBackup;

	/// <summary>
	/// Set only through the Init overload that takes isGirlsMake. When true, the action buttons,
	/// lock button, love area and slot controls are hidden, and the loading circle and close calls
	/// go to ShopView or InvestigationView instead of UnitOrganizationView.
	/// </summary>
	private bool isFromGirlsMake;

	/// <summary>
	/// Set in the FinishWait phase after the out animation ends. The owner polls it through
	/// IsClose.
	/// </summary>
	private bool isClose;

	/// <summary>
	/// Raised when remodeling consumed material units or after purgation, so the owner can see that
	/// the unit list changed.
	/// </summary>
	private bool isNeedReload;

	/// <summary>
	/// Uid of a unit discharged from this popup, or -1 when there is none. The getter hands it out
	/// once and then clears it.
	/// </summary>
	private int dischargeUid;

	private Animator animator;

	private BattalionMember selectedUnit;

	/// <summary>
	/// Slot and equipment for the equip request. The release button sends its slot with equipment
	/// uid 0.
	/// </summary>
	private int selectedSlotIdx;

	private int selectedEquipmentUid;

	/// <summary>
	/// Receives the second member of each equip reply for the owner to read. Nothing here clears
	/// it.
	/// </summary>
	private List<BattalionMember> equipRobbedUnitList = new List<BattalionMember>();

	private EquippedUnit equippedUnitJSONData;

	/// <summary>
	/// Reply of the discharge info call. Its dis_param values are copied onto selectedUnit before
	/// the check popup opens.
	/// </summary>
	private BattalionUnit dischargeJSONData;

	private LatestMaterials materialJSONData;

	private PromotedUnit promotedUnitJSONData;

	private PurgationUnit purgationUnitJSONData;

	/// <summary>
	/// Cost of the chosen promotion, taken from PromotionPopup while it is closing. SendFinish
	/// subtracts its ful, amm and stl from the shown materials.
	/// </summary>
	private Rank_Prm promotionRankData;

	/// <summary>
	/// Taken from PurgationPopup while it is closing. After a successful purgation, mat minus
	/// need_mat becomes the shown materials.
	/// </summary>
	private PurgationInfo purgationInfoData;

	/// <summary>
	/// Six slot rows built by MakeEquipList; the row at index i is slot i+1.
	/// </summary>
	private List<UnitDetailEquipObj> equipList = new List<UnitDetailEquipObj>();

	/// <summary>
	/// Slot type per row, parsed from equip_slot. Entries past the sixth are ignored.
	/// </summary>
	private int[] slotType = new int[6];

	private bool isFirstBattalionLeader;

	/// <summary>
	/// Layout of the slot rows: row i sits at startY - yGap * i. For example, row 5 is at 235.8 -
	/// 299.0 = -63.2.
	/// </summary>
	private float startX = -124.3945f;

	private float startY = 235.8f;

	private float yGap = 59.8f;

	[SerializeField]
	private UGUIMenuButton tabSkill;

	[SerializeField]
	private UGUIMenuButton tabStatus;

	private Sprite sprTabActive;

	private Sprite sprTabInActive;

	/// <summary>
	/// When true, UpdateLoadingPhase posts nothing and moves straight to LoadingEnd without reading
	/// a reply.
	/// </summary>
	private bool noConnectingMode;

	private GameObject debugBtn;

	private UnitDetailResourceManager unitDetailResources;

	private UnitDetailPopup.ResourceLoadStep resourceLoadStep;

	private UnitDetailPopup.LoadStep loadStep;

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
	/// Found by its scene path the first time and then cached. A UnitOrganizationView/Canvas object
	/// must exist in the scene when a child popup is created.
	/// </summary>
	private Transform TransPopupRoot
	{
		get
		{
			if (this.transPopupRoot == null)
			{
				this.transPopupRoot = GameObject.Find("UnitOrganizationView/Canvas").transform;
			}
			return this.transPopupRoot;
		}
	}

	public UnitDetailPopup.ViewPhase CurrentViewPhase
	{
		get
		{
			return this.currentViewPhase;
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

	public bool IsNeedReload
	{
		get
		{
			return this.isNeedReload;
		}
	}

	/// <summary>
	/// Read-once getter. After uid 42 is stored, the first read returns 42 and resets the field, so
	/// the next read returns -1.
	/// </summary>
	public int DischargeUid
	{
		get
		{
			int result = this.dischargeUid;
			this.dischargeUid = -1;
			return result;
		}
		set
		{
			this.dischargeUid = value;
		}
	}

	/// <summary>
	/// Returns the live list, not a copy, so the caller sees later additions.
	/// </summary>
	public List<BattalionMember> EquipRobbedUnitList
	{
		get
		{
			return this.equipRobbedUnitList;
		}
	}

	public BattalionMember SelectedUnit
	{
		get
		{
			return this.selectedUnit;
		}
	}

	/// <summary>
	/// Loaded from Resources on first use and then cached. The same holds for the inactive tab
	/// sprite below.
	/// </summary>
	private Sprite SpriteTabActive
	{
		get
		{
			if (this.sprTabActive == null)
			{
				this.sprTabActive = Resources.Load<Sprite>("Images/UnitOrganizationView/PvP/UnitDetail/tab_on");
			}
			return this.sprTabActive;
		}
	}

	private Sprite SpriteTabInActive
	{
		get
		{
			if (this.sprTabInActive == null)
			{
				this.sprTabInActive = Resources.Load<Sprite>("Images/UnitOrganizationView/PvP/UnitDetail/tab_off");
			}
			return this.sprTabInActive;
		}
	}

	/// <summary>
	/// On first access, instantiates the prefab under this popup at local position (136, 306) with
	/// unit scale.
	/// </summary>
	private GameObject DebugBtn
	{
		get
		{
			if (this.debugBtn == null)
			{
				this.debugBtn = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Debug/debugBtn"));
				this.debugBtn.transform.SetParent(base.transform);
				this.debugBtn.transform.localPosition = new Vector3(136f, 306f, 0f);
				this.debugBtn.transform.localScale = Vector3.one;
			}
			return this.debugBtn;
		}
	}

	/// <summary>
	/// Component on this object that runs the preload. PrepareData reads sprites and voice through
	/// UnitDetailResourceManager.Instance instead.
	/// </summary>
	public UnitDetailResourceManager UnitDetailResources
	{
		get
		{
			if (this.unitDetailResources == null)
			{
				this.unitDetailResources = base.GetComponent<UnitDetailResourceManager>();
			}
			return this.unitDetailResources;
		}
	}

	/// <summary>
	/// Asks Unity to unload assets no longer referenced once this popup is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Runs before the first Update. It starts the phase machine at PopupIn and shows the status
	/// tab by default.
	/// </summary>
	private void Start()
	{
		UAEventSender.SendViewCallEvent(base.GetType().FullName);
		this.currentViewPhase = UnitDetailPopup.ViewPhase.PopupIn;
		this.animator = base.GetComponent<Animator>();
		this.stepTimer = new TimeTrigger();
		this.SwitchStatusArea(UnitDetailPopup.StatusAreaState.Status);
	}

	/// <summary>
	/// Normal mode: isFromGirlsMake is false and openMode keeps its current value.
	/// </summary>
	public void Init(BattalionMember selUnit, bool isLeader)
	{
		this.Init(selUnit, isLeader, false);
	}

	/// <summary>
	/// Prepares the popup for selUnit. The skill tab is shown only when the unit has skills, and
	/// its label depends on the unit kind.
	/// </summary>
	public void Init(BattalionMember selUnit, bool isLeader, bool isGirlsMake)
	{
		if (!CommonDef.IsNullOrEmpty(selUnit.skill))
		{
			// kind is stored one higher than UnitDef.UnitKind, so kind 1 casts to enum value 0.
			// Kinds other than Garrison and Weapon keep the label from the prefab.
			UnitDef.UnitKind selUnitKind = (UnitDef.UnitKind)(selUnit.kind - 1);
			switch (selUnitKind)
			{
			case UnitDef.UnitKind.Garrison:
				this.tabSkill.Label.text = "職種";
				break;
			case UnitDef.UnitKind.Weapon:
				this.tabSkill.Label.text = "合成強化";
				break;
			}
			this.tabSkill.gameObject.SetActive(true);
		}
		else
		{
			this.tabSkill.gameObject.SetActive(false);
		}
		this.isFromGirlsMake = isGirlsMake;
		this.selectedUnit = selUnit;
		this.isFirstBattalionLeader = isLeader;
		// Each call instantiates and appends six more slot rows.
		this.MakeEquipList();
		// Goes through the setter, which clears any pending discharge uid.
		this.DischargeUid = -1;
		this.IsClose = false;
		this.isNeedReload = false;
	}

	/// <summary>
	/// Same as the bool overload, but it records mode and leaves isFromGirlsMake unchanged, so the
	/// popup runs in normal mode with the mode's discharge rule.
	/// </summary>
	public void Init(BattalionMember selUnit, bool isLeader, UnitDetailPopup.OpenMode mode)
	{
		if (!CommonDef.IsNullOrEmpty(selUnit.skill))
		{
			UnitDef.UnitKind selUnitKind = (UnitDef.UnitKind)(selUnit.kind - 1);
			switch (selUnitKind)
			{
			case UnitDef.UnitKind.Garrison:
				this.tabSkill.Label.text = "職種";
				break;
			case UnitDef.UnitKind.Weapon:
				this.tabSkill.Label.text = "合成強化";
				break;
			}
			this.tabSkill.gameObject.SetActive(true);
		}
		else
		{
			this.tabSkill.gameObject.SetActive(false);
		}
		this.openMode = mode;
		this.selectedUnit = selUnit;
		this.isFirstBattalionLeader = isLeader;
		this.MakeEquipList();
		this.DischargeUid = -1;
		this.IsClose = false;
		this.isNeedReload = false;
	}

	/// <summary>
	/// Recomputes which action buttons are usable from selectedUnit. Here IsEnable false together
	/// with IsUsed true greys a button out. Only the discharge button is ever switched back on, so
	/// the other buttons keep any disabled state from an earlier call.
	/// </summary>
	private void changeBtnSet()
	{
		if (!this.isFromGirlsMake)
		{
			this.btnRemodeling.gameObject.SetActive(true);
			this.btnPromotion.gameObject.SetActive(true);
			this.btnDischarge.gameObject.SetActive(true);
			this.btnUseItem.gameObject.SetActive(true);
			this.btnMarriage.gameObject.SetActive(true);
			// These two buttons act through onClick callbacks, while the others are polled with
			// ClickAction in Update.
			this.btnUseItem.onClick = new UGUIMenuButton.OnClickEvent(this.OnClickUseItem);
			this.btnMarriage.onClick = new UGUIMenuButton.OnClickEvent(this.OnClickMarriage);
			bool flag = false;
			// flag marks a unit whose cid is in UODef.UnmodifiableUnitID. Such a unit cannot use
			// items, marry, remodel, promote, discharge or purgate here.
			for (int i = 0; i < UODef.UnmodifiableUnitID.Length; i++)
			{
				if (this.selectedUnit.cid == UODef.UnmodifiableUnitID[i])
				{
					flag = true;
					this.btnUseItem.IsEnable = false;
					this.btnUseItem.IsUsed = true;
					this.btnMarriage.IsEnable = false;
					this.btnMarriage.IsUsed = true;
				}
			}
			// State 6 or 7, or an img that UODef counts as remodeling material, blocks remodeling.
			if (flag || this.selectedUnit.state == 7 || this.selectedUnit.state == 6 || UODef.IsRemodelingMaterialUnit(this.selectedUnit.img))
			{
				this.btnRemodeling.IsEnable = false;
				this.btnRemodeling.IsUsed = true;
			}
			// Same conditions as remodeling, plus rank 2 or higher blocks promotion.
			if (flag || this.selectedUnit.state == 7 || this.selectedUnit.state == 6 || this.selectedUnit.rank >= 2 || UODef.IsRemodelingMaterialUnit(this.selectedUnit.img))
			{
				this.btnPromotion.IsEnable = false;
				this.btnPromotion.IsUsed = true;
			}
			switch (this.selectedUnit.state)
			{
			case 6:
			case 7:
				this.btnUseItem.IsEnable = false;
				this.btnUseItem.IsUsed = true;
				this.btnMarriage.IsEnable = false;
				this.btnMarriage.IsUsed = true;
				break;
			default:
				if (UODef.IsRemodelingMaterialUnit(this.selectedUnit.img))
				{
					this.btnUseItem.IsEnable = false;
					this.btnUseItem.IsUsed = true;
					this.btnMarriage.IsEnable = false;
					this.btnMarriage.IsUsed = true;
				}
				break;
			}
			// mrg == 1 blocks marriage on top of the conditions above.
			if (this.SelectedUnit.mrg == 1)
			{
				this.btnMarriage.IsEnable = false;
				this.btnMarriage.IsUsed = true;
			}
			// Discharge is blocked for listed units, the first battalion leader, states 6 and 7,
			// and prt == 1, the value ChangeLockBtn draws as rock_on. The else-if is the exact
			// negation, so every other unit is re-enabled.
			if (flag || this.isFirstBattalionLeader || this.selectedUnit.state == 7 || this.selectedUnit.state == 6 || this.selectedUnit.prt == 1)
			{
				this.btnDischarge.IsEnable = false;
				this.btnDischarge.IsUsed = true;
			}
			else if (!flag && !this.isFirstBattalionLeader && this.selectedUnit.state != 7 && this.selectedUnit.state != 6 && this.selectedUnit.prt != 1)
			{
				this.btnDischarge.IsEnable = true;
				this.btnDischarge.IsUsed = false;
			}
			// Runs after the re-enable above, so SelectedBattalion mode always leaves discharge
			// off.
			if (this.openMode == UnitDetailPopup.OpenMode.SelectedBattalion)
			{
				this.btnDischarge.IsEnable = false;
				this.btnDischarge.IsUsed = true;
			}
			// The purgation button appears only when mg_f is 2, and this branch never hides it
			// again. ClosePurgationDonePopup hides it after a purgation.
			if (this.selectedUnit.mg_f == 2)
			{
				this.btnPurgation.gameObject.SetActive(true);
				if (flag || this.SelectedUnit.state == 7 || this.SelectedUnit.state == 6 || this.SelectedUnit.mrg == 1)
				{
					this.btnPurgation.IsEnable = false;
					this.btnPurgation.IsUsed = true;
				}
			}
			this.txtSpUnitCaution.gameObject.SetActive(false);
		}
		else
		{
			// Girls-make mode hides every action button and shows the caution text instead.
			this.btnRemodeling.gameObject.SetActive(false);
			this.btnPromotion.gameObject.SetActive(false);
			this.btnDischarge.gameObject.SetActive(false);
			this.btnPurgation.gameObject.SetActive(false);
			this.btnUseItem.gameObject.SetActive(false);
			this.btnMarriage.gameObject.SetActive(false);
			this.txtSpUnitCaution.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Hides the select and release controls on every slot row for listed units and in girls-make
	/// mode. Otherwise the rows keep the state their Init gave them.
	/// </summary>
	private void changeEquipBtnSet()
	{
		if (!this.isFromGirlsMake)
		{
			bool flag = false;
			for (int i = 0; i < UODef.UnmodifiableUnitID.Length; i++)
			{
				if (this.selectedUnit.cid == UODef.UnmodifiableUnitID[i])
				{
					flag = true;
				}
			}
			if (flag)
			{
				this.SetEquipBtnInactiveAll();
			}
		}
		else
		{
			this.SetEquipBtnInactiveAll();
		}
	}

	/// <summary>
	/// Looks up the children named ListBtn and btRelease on each row by name, so the row prefab
	/// must keep those names.
	/// </summary>
	private void SetEquipBtnInactiveAll()
	{
		List<UnitDetailEquipObj>.Enumerator enumerator = this.equipList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				UnitDetailEquipObj current = enumerator.Current;
				current.transform.FindChild("ListBtn").gameObject.SetActive(false);
				if (current.transform.FindChild("btRelease").gameObject.activeSelf)
				{
					current.transform.FindChild("btRelease").gameObject.SetActive(false);
				}
			}
		}
		finally
		{
			((IDisposable)enumerator).Dispose();
		}
	}

	/// <summary>
	/// Takes one phase step per frame. Most transitions take effect on the next frame, so a child
	/// popup is first polled on the frame after it opens.
	/// </summary>
	private void Update()
	{
		switch (this.currentViewPhase)
		{
		case UnitDetailPopup.ViewPhase.None:
			break;
		case UnitDetailPopup.ViewPhase.PopupIn:
			this.currentViewPhase = UnitDetailPopup.ViewPhase.PreLoadImageData;
			break;
		case UnitDetailPopup.ViewPhase.PreLoadImageData:
			// Stays here until UpdateResourceLoadingPhase returns true, which happens on its third
			// call at the earliest.
			if (this.UpdateResourceLoadingPhase())
			{
				this.currentViewPhase = UnitDetailPopup.ViewPhase.PrepareData;
			}
			break;
		// Runs once after the preload. The stand sprite is cached before ReloadUnitDetail because
		// SetUnitDetail reads charaImg_backUp.
		case UnitDetailPopup.ViewPhase.PrepareData:
			this.HideLoadCircle();
			this.charaImg_backUp = UnitDetailResourceManager.Instance.GetCharaStandLBSprite(this.SelectedUnit);
			this.ReloadUnitDetail();
			this.soundManager.PlayVoice(UnitDetailResourceManager.Instance.GetUnitVoice());
			this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
			break;
		case UnitDetailPopup.ViewPhase.UnitDetailpopup:
			// Slot rows are checked before the main buttons, and a slot click returns at once, so
			// at most one action starts per frame.
			this.BtnLockManager.CheckIsBlink();
		{
			List<UnitDetailEquipObj>.Enumerator enumerator = this.equipList.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					UnitDetailEquipObj current = enumerator.Current;
					// A release click sends the equip request for this slot with equipment uid 0.
					if (current.btnRelease.ClickAction())
					{
						this.selectedSlotIdx = current.GetComponent<UnitDetailEquipObj>().SlotIdx;
						this.selectedEquipmentUid = 0;
						this.currentViewPhase = UnitDetailPopup.ViewPhase.DoReleaseEquipment;
						return;
					}
					// When the pointer is over a visible release button, the select button is
					// reset with Prepare and its click is ignored, so one tap does not start both
					// actions.
					bool flag = true;
					if (current.btnRelease.gameObject.activeSelf && current.btnRelease.IsPointerIn())
					{
						if (current.btnSelect.gameObject.activeSelf)
						{
							current.btnSelect.Prepare();
						}
						flag = false;
					}
					if (flag && current.btnSelect.ClickAction())
					{
						this.OpenEquipmentPopup(current);
						return;
					}
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
			// The else-if chain handles one button per frame, in this order of priority.
			if (this.btnPopupClose.ClickAction())
			{
				this.currentViewPhase = UnitDetailPopup.ViewPhase.Finish;
			}
			else if (this.btnLock.ClickAction())
			{
				this.currentViewPhase = UnitDetailPopup.ViewPhase.DoLock;
			}
			else if (this.btnPromotion.ClickAction())
			{
				this.OpenPromotionPopup();
			}
			else if (this.btnRemodeling.ClickAction())
			{
				this.OpenRemodelingPopup();
			}
			else if (this.btnDischarge.ClickAction())
			{
				// Discharge first fetches discharge info from the server. The check popup opens
				// only after that reply arrives.
				this.currentViewPhase = UnitDetailPopup.ViewPhase.GetDischargeInfoWait;
			}
			else if (this.btnPurgation.ClickAction())
			{
				this.OpenPurgationPopup();
			}
			else if (this.tabStatus.ClickAction())
			{
				this.SwitchStatusArea(UnitDetailPopup.StatusAreaState.Status);
			}
			else if (this.tabSkill.ClickAction())
			{
				this.SwitchStatusArea(UnitDetailPopup.StatusAreaState.Skill);
			}
			break;
		}
		// Child popup phases: each waits for the popup's IsClose and passes its Select result to
		// the matching Close method.
		case UnitDetailPopup.ViewPhase.ViewEquipmentPopup:
			if (this.equipmentPopupObj.GetComponent<EquipmentPopup>().IsClose)
			{
				this.CloseEquipmentPopup(this.equipmentPopupObj.GetComponent<EquipmentPopup>().Select);
			}
			break;
		case UnitDetailPopup.ViewPhase.ViewPromotionPopup:
			if (this.promotionPopupObj.GetComponent<PromotionPopup>().IsClose)
			{
				this.ClosePromotionPopup(this.promotionPopupObj.GetComponent<PromotionPopup>().Select);
			}
			break;
		case UnitDetailPopup.ViewPhase.ViewPromotionResultPopup:
			if (this.promotionResultPopupObj.GetComponent<PromotionResultPopup>().IsClose)
			{
				this.ClosePromotionResultPopup();
			}
			break;
		case UnitDetailPopup.ViewPhase.ViewPvPRemodelingPopup:
			if (this.remodelingPopupObj.GetComponent<RemodelingPopup>().IsClose)
			{
				this.CloseRemodelingPopup(this.remodelingPopupObj.GetComponent<RemodelingPopup>().Select);
			}
			break;
		case UnitDetailPopup.ViewPhase.GetDischargeInfoWait:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeOne))
			{
				this.HideLoadCircle();
				this.OpenDischargeCheckPopup();
			}
			break;
		case UnitDetailPopup.ViewPhase.ViewDischargeCheckPopup:
			// Unlike the other popup phases, the discharge phases check the reference for null
			// first. A Unity object already destroyed also compares equal to null.
			if (this.dischargeCheckPopupObj != null && this.dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().IsClose)
			{
				this.CloseDischargeCheckPopup(this.dischargeCheckPopupObj.GetComponent<DischargeCheckPopup>().Select);
			}
			break;
		case UnitDetailPopup.ViewPhase.ViewDischargeResultPopup:
			if (this.dischargeResultPopupObj != null && this.dischargeResultPopupObj.GetComponent<DischargeResultPopup>().IsClose)
			{
				this.CloseDischargeResultPopup(this.dischargeResultPopupObj.GetComponent<DischargeResultPopup>().Select);
			}
			break;
		case UnitDetailPopup.ViewPhase.ViewPurgationPopup:
			if (this.purgationPopupObj.GetComponent<PurgationPopup>().IsClose)
			{
				this.ClosePurgationPopup(this.purgationPopupObj.GetComponent<PurgationPopup>().Select);
			}
			break;
		case UnitDetailPopup.ViewPhase.ViewPurgationDonePopup:
			if (this.purgationDonePopupObj.GetComponent<PurgationDonePopup>().IsClose)
			{
				this.ClosePurgationDonePopup();
			}
			break;
		// Do phases: UpdateLoadingPhase returns true only after a successful reply, or in
		// noConnectingMode. On a failed reply it sets the phase back to UnitDetailpopup itself.
		case UnitDetailPopup.ViewPhase.DoLock:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaProtect))
			{
				this.currentViewPhaseBackup = this.currentViewPhase;
				this.currentViewPhase = UnitDetailPopup.ViewPhase.SendFinish;
			}
			break;
		case UnitDetailPopup.ViewPhase.DoPromotion:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaRankupDo))
			{
				this.currentViewPhaseBackup = this.currentViewPhase;
				this.currentViewPhase = UnitDetailPopup.ViewPhase.SendFinish;
			}
			break;
		case UnitDetailPopup.ViewPhase.DoDischarge:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaDischargeDo))
			{
				this.currentViewPhaseBackup = this.currentViewPhase;
				this.currentViewPhase = UnitDetailPopup.ViewPhase.SendFinish;
			}
			break;
		// Release and equip use the same API. The requests differ only in selectedEquipmentUid.
		case UnitDetailPopup.ViewPhase.DoReleaseEquipment:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaEquipDo))
			{
				this.currentViewPhaseBackup = this.currentViewPhase;
				this.currentViewPhase = UnitDetailPopup.ViewPhase.SendFinish;
			}
			break;
		case UnitDetailPopup.ViewPhase.DoEquipment:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaEquipDo))
			{
				this.currentViewPhaseBackup = this.currentViewPhase;
				this.currentViewPhase = UnitDetailPopup.ViewPhase.SendFinish;
			}
			break;
		case UnitDetailPopup.ViewPhase.DoPurgation:
			if (this.UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaPurgationDo))
			{
				this.currentViewPhaseBackup = this.currentViewPhase;
				this.currentViewPhase = UnitDetailPopup.ViewPhase.SendFinish;
			}
			break;
		// Applies a finished call according to the backed-up Do phase.
		case UnitDetailPopup.ViewPhase.SendFinish:
			this.HideLoadCircle();
			if (this.netManager.Result == WWWDef.Result.Success)
			{
				switch (this.currentViewPhaseBackup)
				{
				case UnitDetailPopup.ViewPhase.DoLock:
					// Lock flips prt locally between 0 and 1 without reading the reply, then
					// refreshes the buttons and the lock icon.
					if (this.selectedUnit.prt == 0)
					{
						this.selectedUnit.prt = 1;
					}
					else
					{
						this.selectedUnit.prt = 0;
					}
					this.changeBtnSet();
					this.changeEquipBtnSet();
					this.ChangeLockBtn(this.selectedUnit.prt);
					this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
					break;
				case UnitDetailPopup.ViewPhase.DoDischarge:
					// Stores the uid for the owner to collect through DischargeUid. The result
					// popup then closes into Finish.
					this.DischargeUid = this.selectedUnit.uid;
					this.OpenDischargeResultPopup();
					break;
				case UnitDetailPopup.ViewPhase.DoEquipment:
				case UnitDetailPopup.ViewPhase.DoReleaseEquipment:
					// UpdateLoadingPhase has already replaced selectedUnit from the reply, so
					// ReloadUnitDetail draws the new equipment.
					this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
					this.ReloadUnitDetail();
					this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
					break;
				case UnitDetailPopup.ViewPhase.DoPromotion:
				{
					// Subtracts the promotion cost from the shown materials, and a value that is
					// not a number counts as 0. Fuel "500" with ful 120 gives "380"; fuel "abc"
					// gives "-120".
					int num2;
					if (!int.TryParse(this.mainFunction.PlayerFuel, out num2))
					{
						num2 = 0;
					}
					this.mainFunction.PlayerFuel = (num2 - this.promotionRankData.ful).ToString();
					if (!int.TryParse(this.mainFunction.PlayerAmmo, out num2))
					{
						num2 = 0;
					}
					this.mainFunction.PlayerAmmo = (num2 - this.promotionRankData.amm).ToString();
					if (!int.TryParse(this.mainFunction.PlayerSteel, out num2))
					{
						num2 = 0;
					}
					this.mainFunction.PlayerSteel = (num2 - this.promotionRankData.stl).ToString();
					this.OpenPromotionResultPopup();
					this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewPromotionResultPopup;
					break;
				}
				case UnitDetailPopup.ViewPhase.DoPurgation:
				{
					// Sets materials to the amounts PurgationPopup reported minus the amount
					// needed. mat.fuel 1000 with need_mat.fuel 300 gives "700".
					Materials mat = this.purgationInfoData.mat;
					Materials need_mat = this.purgationInfoData.need_mat;
					this.mainFunction.PlayerFuel = (mat.fuel - need_mat.fuel).ToString();
					this.mainFunction.PlayerAmmo = (mat.amm - need_mat.amm).ToString();
					this.mainFunction.PlayerSteel = (mat.steel - need_mat.steel).ToString();
					this.OpenPurgationDonePopup();
					this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewPurgationDonePopup;
					break;
				}
				}
			}
			else
			{
				this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			}
			break;
		case UnitDetailPopup.ViewPhase.Finish:
			// Stays in Finish and calls Play each frame until AnimationEnd_UnitDetailPopupOut
			// moves the phase to FinishWait.
			this.animator.Play("UnitDetailPopupOut");
			break;
		case UnitDetailPopup.ViewPhase.FinishWait:
			// The owner sees IsClose true from this frame on.
			this.IsClose = true;
			break;
		}
	}

	/// <summary>
	/// Callback on the item button, set in changeBtnSet. It resets the sender and then opens the
	/// item list modal.
	/// </summary>
	private void OnClickUseItem(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		this.OpenItemList();
	}

	private void OnClickMarriage(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		this.OpenMariagePopup();
	}

	/// <summary>
	/// Builds six rows under the child named popup at (startX, startY - yGap * i). Row 0 is at y
	/// 235.8 and row 1 at y 176.0.
	/// </summary>
	private void MakeEquipList()
	{
		for (int i = 0; i < 6; i++)
		{
			UnitDetailEquipObj unitDetailEquipObj = UnityEngine.Object.Instantiate<UnitDetailEquipObj>(Resources.Load<UnitDetailEquipObj>("Prefabs/UnitOrganizationView/Organization/UnitDetailEquip"));
			GameObject gameObject = this.transform.FindChild("popup").gameObject;
			unitDetailEquipObj.transform.SetParent(gameObject.transform);
			unitDetailEquipObj.transform.localPosition = new Vector3(this.startX, this.startY - this.yGap * (float)i, 0f);
			unitDetailEquipObj.transform.localScale = Vector3.one;
			unitDetailEquipObj.gameObject.SetActive(true);
			this.equipList.Add(unitDetailEquipObj);
		}
	}

	/// <summary>
	/// Fills the six rows from selectedUnit: slot types first, then arms, the vehicle, armored
	/// parts and items, each placed by its 1-based idx.
	/// </summary>
	private void SetEquipList()
	{
		// "1,2,3" sets slotType[0..2] to 1, 2 and 3. Later entries keep their old values because
		// slotType is not cleared, and int.Parse throws on an entry that is not a number.
		string[] array = this.selectedUnit.equip_slot.Split(new char[]
		{
			','
		});
		int num = 0;
		string[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			string s = array2[i];
			if (num < this.slotType.Length)
			{
				this.slotType[num] = int.Parse(s);
			}
			num++;
		}
		int num2 = 0;
		foreach (UnitDetailEquipObj current in this.equipList)
		{
			// Rows get slot numbers 1 to 6 and the kind made 0-based. Row i reads slotType[i], so
			// equipList must hold exactly six rows here.
			current.GetComponent<UnitDetailEquipObj>().Init(num2 + 1, this.slotType[num2], this.selectedUnit.kind - 1);
			num2++;
		}
		using (List<BattalionUnit_Equip_Arms>.Enumerator enumerator2 = this.selectedUnit.equip_arms.GetEnumerator())
		{
			while (enumerator2.MoveNext())
			{
				BattalionUnit_Equip_Arms current2 = enumerator2.Current;
				// An idx of 0 or less means the arm is not in a slot; idx n fills row n-1. An idx
				// above the row count would index past the list.
				if (current2.idx > 0)
				{
					this.equipList[current2.idx - 1].GetComponent<UnitDetailEquipObj>().SetEquipData(current2);
				}
			}
		}
		// For kind 1 (0-based 0), the first vehicle, if any, fills row 3, the fourth slot. It is
		// copied into an arms record because SetEquipData takes BattalionUnit_Equip_Arms.
		if (this.selectedUnit.kind - 1 == 0 && this.selectedUnit.equip_vhc.Count > 0)
		{
			this.equipList[3].GetComponent<UnitDetailEquipObj>().SetEquipData(new BattalionUnit_Equip_Arms
			{
				uid = this.selectedUnit.equip_vhc[0].uid,
				vid = this.selectedUnit.equip_vhc[0].vid,
				name = this.selectedUnit.equip_vhc[0].name,
				kind = this.selectedUnit.equip_vhc[0].kind,
				cls = this.selectedUnit.equip_vhc[0].cls,
				cost_fuel = this.selectedUnit.equip_vhc[0].cost_fuel,
				move = this.selectedUnit.equip_vhc[0].move,
				add_def = this.selectedUnit.equip_vhc[0].add_def,
				add_avo = this.selectedUnit.equip_vhc[0].add_avo,
				add_exh_amn = this.selectedUnit.equip_vhc[0].add_exh_amn,
				add_slot = this.selectedUnit.equip_vhc[0].add_slot,
				eq_flg = this.selectedUnit.equip_vhc[0].eq_flg,
				eq_uid = this.selectedUnit.equip_vhc[0].eq_uid
			});
		}
		// For kind 2 (0-based 1), armored parts are copied field by field into arms records and
		// placed by idx.
		if (this.selectedUnit.kind - 1 == 1)
		{
			using (List<BattalionUnit_Equip_Armored>.Enumerator enumerator3 = this.selectedUnit.equip_arm.GetEnumerator())
			{
				while (enumerator3.MoveNext())
				{
					BattalionUnit_Equip_Armored current3 = enumerator3.Current;
					if (current3.idx <= 0)
					{
						continue;
					}
					this.equipList[current3.idx - 1].GetComponent<UnitDetailEquipObj>().SetEquipData(new BattalionUnit_Equip_Arms
					{
						uid = current3.uid,
						aid = current3.aid,
						name = current3.name,
						cost_fuel = current3.cost_fuel,
						add_def = current3.add_def,
						add_avo = current3.add_avo,
						eff_kind = current3.eff_kind,
						eff_val1 = current3.eff_val1,
						eff_val2 = current3.eff_val2,
						eff_val3 = current3.eff_val3,
						vanish = current3.vanish,
						rpa_stl = current3.rpa_stl,
						eq_flg = current3.eq_flg,
						eq_uid = current3.eq_uid,
						info = current3.info,
						idx = current3.idx
					});
				}
			}
		}
		// Items are placed for every kind, with iid carried in aid. They are applied last, after
		// arms, vehicle and armor.
		using (List<BattalionUnit_Equip_Item>.Enumerator enumerator4 = this.selectedUnit.equip_itm.GetEnumerator())
		{
			while (enumerator4.MoveNext())
			{
				BattalionUnit_Equip_Item current4 = enumerator4.Current;
				if (current4.idx > 0)
				{
					this.equipList[current4.idx - 1].GetComponent<UnitDetailEquipObj>().SetEquipData(new BattalionUnit_Equip_Arms
					{
						uid = current4.uid,
						aid = current4.iid,
						name = current4.name,
						img = current4.img,
						kind = current4.kind,
						eff_val1 = current4.eff_val1,
						eff_val2 = current4.eff_val2,
						eff_val3 = current4.eff_val3,
						idx = current4.idx,
						info = current4.info
					});
				}
			}
		}
	}

	/// <summary>
	/// Writes every display field from selectedUnit. charaImg_backUp must already hold the stand
	/// sprite.
	/// </summary>
	public void SetUnitDetail()
	{
		this.cardBg.sprite = UnitDetailResourceManager.Instance.GetCardBgSprite(this.SelectedUnit);
		this.cardBg.GetComponent<Image>().enabled = true;
		if (this.imgStriker != null)
		{
			this.imgStriker.enabled = (this.selectedUnit.striker != 0);
		}
		this.charaImg.sprite = this.charaImg_backUp;
		this.charaImg.GetComponent<Image>().SetNativeSize();
		// Native size first, then a 1.2 scale on all axes.
		this.charaImg.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		this.charaImg.GetComponent<Image>().enabled = true;
		this.nameVal.text = this.selectedUnit.nickname;
		this.levelVal.text = this.selectedUnit.lv.ToString();
		this.prmVsSolVal.text = this.selectedUnit.atk_sol.ToString();
		this.prmVsArmorVal.text = this.selectedUnit.atk_amr.ToString();
		this.prmVsFlyVal.text = this.selectedUnit.atk_fly.ToString();
		this.prmArmorVal.text = this.selectedUnit.def.ToString();
		this.prmHitVal.text = this.selectedUnit.hit.ToString();
		this.prmEvasionVal.text = this.selectedUnit.avo.ToString();
		this.prmSearchVal.text = this.selectedUnit.search.ToString();
		this.prmLuckVal.text = this.selectedUnit.luck.ToString();
		this.prmMoveVal.text = this.selectedUnit.move.ToString();
		this.prmCostFuelVal.text = this.selectedUnit.cost_fel.ToString();
		this.prmCostBulletVal.text = this.selectedUnit.cost_amn.ToString();
		// Remaining exp is clamped at 0: exp 80 of exp_max 100 shows 20, and exp 120 shows 0. At
		// the maximum level the number is replaced by a dash.
		int num = this.selectedUnit.exp_max - this.selectedUnit.exp;
		if (num < 0)
		{
			num = 0;
		}
		this.prmExpVal.text = "次のLvまで " + num;
		if (this.selectedUnit.lv >= UnitDef.GetMaxLv(this.selectedUnit))
		{
			this.prmExpVal.text = "次のLvまで -";
		}
		this.prmHpVal.text = string.Concat(new object[]
		{
			this.selectedUnit.hp,
			"/",
			this.selectedUnit.hp_max
		});
		// When afct is null, the love fields keep their previous text.
		if (this.selectedUnit.afct != null)
		{
			this.prmLoveVal.text = this.selectedUnit.afct.now.ToString();
			this.prmLoveInfo.text = this.selectedUnit.afct.eff;
		}
		// The kind image depends on both the 0-based kind and mrg.
		string characterKindImagePath = UnitDef.GetCharacterKindImagePath(this.selectedUnit.kind - 1, this.selectedUnit.mrg);
		this.charaKind.GetComponent<Image>().sprite = Resources.Load<Sprite>(characterKindImagePath);
		this.charaKind.GetComponent<Image>().enabled = true;
		this.SetUnitKindIcon(this.selectedUnit.cls);
		this.expBar.GetComponent<HpBarCtrl>().setHp(this.selectedUnit.exp, this.selectedUnit.exp_max, true);
		this.hpBar.GetComponent<HpBarCtrl>().setHp(this.selectedUnit.hp, this.selectedUnit.hp_max);
		// Only the first skill entry is shown, with a header chosen by kind as in Init.
		if (!CommonDef.IsNullOrEmpty(this.selectedUnit.skill))
		{
			UnitDef.UnitKind selUnitKind = (UnitDef.UnitKind)(this.selectedUnit.kind - 1);
			switch (selUnitKind)
			{
			case UnitDef.UnitKind.Garrison:
				this.prmSkillHeader.text = "職種：";
				break;
			case UnitDef.UnitKind.Weapon:
				this.prmSkillHeader.text = "合成：";
				break;
			}
			this.prmSkillNameVal.text = this.selectedUnit.skill[0].title;
			this.prmSkillEffVal.text = this.selectedUnit.skill[0].info;
		}
		// Girls-make mode hides the love area.
		if (!this.isFromGirlsMake)
		{
		}
		else
		{
			this.transform.FindChild("popup/loveArea").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows exactly one of the five class icons. cls 1 to 5 each pick their own icon, and any
	/// other value falls back to unitKindInfantry.
	/// </summary>
	private void SetUnitKindIcon(int cls)
	{
		this.unitKindInfantry.gameObject.SetActive(false);
		this.unitKindArmar.gameObject.SetActive(false);
		this.unitKindAviation.gameObject.SetActive(false);
		this.unitKindMechanizedArmar.gameObject.SetActive(false);
		this.unitKindMechanizedAviation.gameObject.SetActive(false);
		switch (cls)
		{
		case 1:
			this.unitKindInfantry.gameObject.SetActive(true);
			break;
		case 2:
			this.unitKindArmar.gameObject.SetActive(true);
			break;
		case 3:
			this.unitKindAviation.gameObject.SetActive(true);
			break;
		case 4:
			this.unitKindMechanizedArmar.gameObject.SetActive(true);
			break;
		case 5:
			this.unitKindMechanizedAviation.gameObject.SetActive(true);
			break;
		default:
			this.unitKindInfantry.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// prt 0 loads rock_off and 1 loads rock_on, into both the button image and its imgOverlay
	/// child. Other values leave the path empty.
	/// </summary>
	private void ChangeLockBtn(int rock)
	{
		if (!this.isFromGirlsMake)
		{
			string path = string.Empty;
			switch (rock)
			{
			case 0:
				path = "Images/UnitOrganizationView/UnitDetailPopup/rock_off";
				break;
			case 1:
				path = "Images/UnitOrganizationView/UnitDetailPopup/rock_on";
				break;
			}
			this.btnLock.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
			this.btnLock.transform.FindChild("imgOverlay").gameObject.GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
		}
		else
		{
			this.btnLock.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sends the call to the view that owns the scene: UnitOrganizationView normally, ShopView in
	/// girls-make mode in the ShopView scene, and otherwise InvestigationView on MainCamera.
	/// HideLoadCircle uses the same routing, so show and hide reach the same view.
	/// </summary>
	private void ShowLoadCircle()
	{
		string name = SceneManager.GetActiveScene().name;
		if (!this.isFromGirlsMake)
		{
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
		}
		else if (name == "ShopView")
		{
			Camera.main.GetComponent<ShopView>().ShowLoadCircle();
		}
		else
		{
			GameObject.Find("MainCamera").GetComponent<InvestigationView>().ShowLoadCircle();
		}
	}

	private void HideLoadCircle()
	{
		string name = SceneManager.GetActiveScene().name;
		if (!this.isFromGirlsMake)
		{
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
		}
		else if (name == "ShopView")
		{
			Camera.main.GetComponent<ShopView>().HideLoadCircle();
		}
		else
		{
			GameObject.Find("MainCamera").GetComponent<InvestigationView>().HideLoadCircle();
		}
	}

	/// <summary>
	/// Moves to FinishWait, whose next Update sets IsClose. In girls-make mode it also asks the
	/// shop confirm popup or the investigation view to close this detail.
	/// </summary>
	public void AnimationEnd_UnitDetailPopupOut()
	{
		this.currentViewPhase = UnitDetailPopup.ViewPhase.FinishWait;
		string name = SceneManager.GetActiveScene().name;
		if (this.isFromGirlsMake)
		{
			if (name == "ShopView")
			{
				base.transform.parent.GetComponentInChildren<SHPConfirmPopup>().ClosePopupUnitDetail();
			}
			else
			{
				GameObject.Find("MainCamera").GetComponent<InvestigationView>().CloseCharaDetailPopup();
			}
		}
	}

	/// <summary>
	/// The chosen tab is disabled, gets the on sprite and is raised to y 40. The other tab is
	/// enabled, gets the off sprite and sits at y 38. Only the matching area object stays active.
	/// </summary>
	private void SwitchStatusArea(UnitDetailPopup.StatusAreaState state)
	{
		UnitDetailPopup.StatusAreaState statusAreaState = state;
		if (statusAreaState != UnitDetailPopup.StatusAreaState.Status)
		{
			if (statusAreaState == UnitDetailPopup.StatusAreaState.Skill)
			{
				this.tabStatus.IsEnable = true;
				this.tabStatus.ButtonImage.sprite = this.SpriteTabInActive;
				this.tabStatus.OverlaySprite.sprite = this.SpriteTabInActive;
				Vector2 anchoredPosition = this.tabStatus.GetComponent<RectTransform>().anchoredPosition;
				anchoredPosition.y = 38f;
				this.tabStatus.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
				this.tabSkill.IsEnable = false;
				this.tabSkill.ButtonImage.sprite = this.SpriteTabActive;
				this.tabSkill.OverlaySprite.sprite = this.SpriteTabActive;
				Vector2 anchoredPosition2 = this.tabSkill.GetComponent<RectTransform>().anchoredPosition;
				anchoredPosition2.y = 40f;
				this.tabSkill.GetComponent<RectTransform>().anchoredPosition = anchoredPosition2;
				base.transform.Find("popup/skillArea").gameObject.SetActive(true);
				base.transform.Find("popup/statusArea").gameObject.SetActive(false);
			}
		}
		else
		{
			this.tabSkill.IsEnable = true;
			this.tabSkill.ButtonImage.sprite = this.SpriteTabInActive;
			this.tabSkill.OverlaySprite.sprite = this.SpriteTabInActive;
			Vector2 anchoredPosition3 = this.tabSkill.GetComponent<RectTransform>().anchoredPosition;
			anchoredPosition3.y = 38f;
			this.tabSkill.GetComponent<RectTransform>().anchoredPosition = anchoredPosition3;
			this.tabStatus.IsEnable = false;
			this.tabStatus.ButtonImage.sprite = this.SpriteTabActive;
			this.tabStatus.OverlaySprite.sprite = this.SpriteTabActive;
			Vector2 anchoredPosition4 = this.tabStatus.GetComponent<RectTransform>().anchoredPosition;
			anchoredPosition4.y = 40f;
			this.tabStatus.GetComponent<RectTransform>().anchoredPosition = anchoredPosition4;
			base.transform.Find("popup/statusArea").gameObject.SetActive(true);
			base.transform.Find("popup/skillArea").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each Open method follows the same order: lock the local buttons, create the popup, then set
	/// the phase that polls it.
	/// </summary>
	public void OpenRemodelingPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreateRemodelingPopup();
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewPvPRemodelingPopup;
	}

	/// <summary>
	/// Takes the remodeled unit from the popup but keeps idx from the previous unit. isNeedReload
	/// is raised when any material unit was used, and sel is not read.
	/// </summary>
	public void CloseRemodelingPopup(UODef.SelectedPopUpBtn sel)
	{
		int idx = this.selectedUnit.idx;
		this.selectedUnit = this.remodelingPopupObj.GetComponent<RemodelingPopup>().RemodelingUnit;
		this.selectedUnit.idx = idx;
		this.isNeedReload = (this.remodelingPopupObj.GetComponent<RemodelingPopup>().MaterialUnitUid.Count > 0);
		UnityEngine.Object.Destroy(this.remodelingPopupObj);
		this.ReloadUnitDetail();
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
	}

	public void CreateRemodelingPopup()
	{
		RemodelingPopup remodelingPopup = UnityEngine.Object.Instantiate<RemodelingPopup>(Resources.Load<RemodelingPopup>("Prefabs/UnitOrganizationView/Organization/Popup/RemodelingPopup"));
		this.remodelingPopupObj = remodelingPopup.gameObject;
		this.remodelingPopupObj.transform.SetParent(this.TransPopupRoot);
		this.remodelingPopupObj.transform.localScale = Vector3.one;
		remodelingPopup.Init(this.selectedUnit, false);
		this.remodelingPopupObj.SetActive(true);
	}

	public void OpenPromotionPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreatePromotionPopup();
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewPromotionPopup;
	}

	/// <summary>
	/// Any answer other than No starts the promotion request. promotionRankData is copied here
	/// because SendFinish needs it after the popup is gone.
	/// </summary>
	public void ClosePromotionPopup(UODef.SelectedPopUpBtn sel)
	{
		if (sel != UODef.SelectedPopUpBtn.No)
		{
			this.promotionRankData = this.promotionPopupObj.GetComponent<PromotionPopup>().PromotionRankData;
			this.currentViewPhase = UnitDetailPopup.ViewPhase.DoPromotion;
		}
		else
		{
			this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
		}
		UnityEngine.Object.Destroy(this.promotionPopupObj);
	}

	public void CreatePromotionPopup()
	{
		this.promotionPopupObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/PromotionPopup")) as GameObject);
		this.promotionPopupObj.transform.SetParent(this.TransPopupRoot);
		this.promotionPopupObj.transform.localScale = Vector3.one;
		this.promotionPopupObj.transform.GetComponent<PromotionPopup>().Init(this.selectedUnit);
		this.promotionPopupObj.gameObject.SetActive(true);
	}

	public void OpenPromotionResultPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreatePromotionResultPopup();
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewPromotionResultPopup;
	}

	/// <summary>
	/// Redraws with the promoted unit that the rankup reply placed in selectedUnit.
	/// </summary>
	public void ClosePromotionResultPopup()
	{
		UnityEngine.Object.Destroy(this.promotionResultPopupObj);
		this.ReloadUnitDetail();
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
	}

	public void CreatePromotionResultPopup()
	{
		this.promotionResultPopupObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/PromotionResultPopup")) as GameObject);
		this.promotionResultPopupObj.transform.SetParent(this.TransPopupRoot);
		this.promotionResultPopupObj.transform.localScale = Vector3.one;
		this.promotionResultPopupObj.GetComponent<PromotionResultPopup>().Init(this.selectedUnit, this.promotionRankData);
		this.promotionResultPopupObj.SetActive(true);
	}

	public void OpenDischargeCheckPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreateDischargeCheckPopup();
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewDischargeCheckPopup;
	}

	/// <summary>
	/// A confirm starts DoDischarge and leaves the buttons locked until the result popup closes.
	/// </summary>
	public void CloseDischargeCheckPopup(UODef.SelectedPopUpBtn sel)
	{
		UnityEngine.Object.Destroy(this.dischargeCheckPopupObj);
		if (sel != UODef.SelectedPopUpBtn.No)
		{
			this.currentViewPhase = UnitDetailPopup.ViewPhase.DoDischarge;
		}
		else
		{
			this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
		}
	}

	public void CreateDischargeCheckPopup()
	{
		this.dischargeCheckPopupObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/DischargeCheckPopup")) as GameObject);
		// Unlike the other popups, this one is parented under the object that GameObject.Find
		// returns for "Canvas", not under TransPopupRoot.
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
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewDischargeResultPopup;
	}

	/// <summary>
	/// Always ends in Finish, which closes the detail popup; sel is not read.
	/// </summary>
	public void CloseDischargeResultPopup(UODef.SelectedPopUpBtn sel)
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		UnityEngine.Object.Destroy(this.dischargeResultPopupObj);
		this.currentViewPhase = UnitDetailPopup.ViewPhase.Finish;
	}

	public void CreateDischargeResultPopup()
	{
		this.dischargeResultPopupObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/DischargeResultPopup")) as GameObject);
		this.dischargeResultPopupObj.transform.SetParent(this.TransPopupRoot);
		this.dischargeResultPopupObj.transform.localScale = Vector3.one;
		this.dischargeResultPopupObj.GetComponent<DischargeResultPopup>().Init(this.selectedUnit);
		this.dischargeResultPopupObj.SetActive(true);
	}

	public void OpenPurgationPopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreatePurgationPopup();
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewPurgationPopup;
	}

	/// <summary>
	/// Any answer other than No starts the purgation request, after the purgation info is copied
	/// out of the popup.
	/// </summary>
	public void ClosePurgationPopup(UODef.SelectedPopUpBtn sel)
	{
		if (sel != UODef.SelectedPopUpBtn.No)
		{
			this.purgationInfoData = this.purgationPopupObj.GetComponent<PurgationPopup>().PurgationJSONData;
			this.currentViewPhase = UnitDetailPopup.ViewPhase.DoPurgation;
		}
		else
		{
			this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
		}
		UnityEngine.Object.Destroy(this.purgationPopupObj);
	}

	public void CreatePurgationPopup()
	{
		this.purgationPopupObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/PurgationPopup")) as GameObject);
		this.purgationPopupObj.transform.SetParent(this.TransPopupRoot);
		this.purgationPopupObj.transform.localScale = Vector3.one;
		this.purgationPopupObj.GetComponent<PurgationPopup>().Init(this.selectedUnit);
		this.purgationPopupObj.gameObject.SetActive(true);
	}

	public void OpenPurgationDonePopup()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreatePurgationDonePopup();
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewPurgationDonePopup;
	}

	/// <summary>
	/// Swaps in the stand sprite held by PurgationResourceManager, marks isNeedReload and hides the
	/// purgation button, which changeBtnSet never hides on its own.
	/// </summary>
	public void ClosePurgationDonePopup()
	{
		UnityEngine.Object.Destroy(this.purgationDonePopupObj);
		this.charaImg_backUp = PurgationResourceManager.Instance.GetCharaStandLBSprite();
		this.isNeedReload = true;
		this.ReloadUnitDetail();
		this.btnPurgation.gameObject.SetActive(false);
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
	}

	public void CreatePurgationDonePopup()
	{
		this.purgationDonePopupObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/PurgationDonePopup")) as GameObject);
		this.purgationDonePopupObj.transform.SetParent(this.TransPopupRoot);
		this.purgationDonePopupObj.transform.localScale = Vector3.one;
		this.purgationDonePopupObj.GetComponent<PurgationDonePopup>().Init(this.selectedUnit);
		this.purgationDonePopupObj.SetActive(true);
	}

	public void OpenEquipmentPopup(UnitDetailEquipObj equip)
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreateEquipmentPopup(equip);
		this.currentViewPhase = UnitDetailPopup.ViewPhase.ViewEquipmentPopup;
	}

	/// <summary>
	/// Only Yes starts equipping, while the other popups treat anything but No as a confirm.
	/// selectedUnit is replaced by the popup's unit before the request is built.
	/// </summary>
	public void CloseEquipmentPopup(UODef.SelectedPopUpBtn sel)
	{
		if (sel == UODef.SelectedPopUpBtn.Yes)
		{
			this.selectedUnit = this.equipmentPopupObj.GetComponent<EquipmentPopup>().SelectedUnit;
			this.selectedSlotIdx = this.equipmentPopupObj.GetComponent<EquipmentPopup>().SlotIdx;
			this.selectedEquipmentUid = this.equipmentPopupObj.GetComponent<EquipmentPopup>().SelectedEquipmentObj.EquipArmsData.uid;
			this.currentViewPhase = UnitDetailPopup.ViewPhase.DoEquipment;
		}
		else
		{
			this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
		}
		UnityEngine.Object.Destroy(this.equipmentPopupObj);
	}

	/// <summary>
	/// The popup gets the clicked row's current equipment, slot type and slot number together with
	/// the unit.
	/// </summary>
	public void CreateEquipmentPopup(UnitDetailEquipObj equip)
	{
		this.equipmentPopupObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UnitOrganizationView/Organization/Popup/EquipmentPopup")) as GameObject);
		this.equipmentPopupObj.transform.SetParent(this.TransPopupRoot);
		this.equipmentPopupObj.transform.localScale = Vector3.one;
		this.equipmentPopupObj.GetComponent<EquipmentPopup>().Init(equip.EquipArmsData, equip.SlotType, equip.SlotIdx, this.selectedUnit);
		this.equipmentPopupObj.SetActive(true);
	}

	/// <summary>
	/// UseItemPopup has no Update case, so only the modal's close callback moves the phase on.
	/// </summary>
	private void OpenItemList()
	{
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		this.CreateItemListModal();
		this.currentViewPhase = UnitDetailPopup.ViewPhase.UseItemPopup;
	}

	/// <summary>
	/// Closing goes through CloseItemList. The close act lets the modal hand back an updated unit
	/// through ReloadDetail.
	/// </summary>
	private void CreateItemListModal()
	{
		UseItemListModal useItemListModal = UnityEngine.Object.Instantiate<UseItemListModal>(Resources.Load<UseItemListModal>("Prefabs/UnitOrganizationView/Organization/Popup/ItemListModal"));
		useItemListModal.Show(this.TransPopupRoot, new BaseModal.OnCloseModal(this.CloseItemList));
		useItemListModal.SetCloseAct(new UseItemListModal.CloseAct(this.ReloadDetail));
		useItemListModal.SetSelectUnit(this.SelectedUnit, true);
	}

	private void CloseItemList(BaseModal closeModal)
	{
		UnityEngine.Object.Destroy(closeModal.gameObject);
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
	}

	/// <summary>
	/// A null mem keeps the current unit, and only act 1 redraws. With act 0 and a new mem, the
	/// unit is swapped but the panels are not redrawn until the next reload.
	/// </summary>
	private void ReloadDetail(int act, BattalionMember mem)
	{
		if (mem != null)
		{
			this.selectedUnit = mem;
		}
		if (act == 1)
		{
			this.ReloadUnitDetail();
		}
	}

	/// <summary>
	/// Sets the phase before creating the modal, the reverse of the other Open methods; all of it
	/// completes within one frame.
	/// </summary>
	private void OpenMariagePopup()
	{
		this.currentViewPhase = UnitDetailPopup.ViewPhase.MariagePopup;
		this.CreateMariggePopup();
		this.BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
	}

	private void CreateMariggePopup()
	{
		MariageModal mariageModal = UnityEngine.Object.Instantiate<MariageModal>(Resources.Load<MariageModal>("Prefabs/UnitOrganizationView/Organization/Popup/Marriage/MarriageModal"));
		// Uses CloseItemList as its close handler, which destroys the modal and returns to
		// UnitDetailpopup.
		mariageModal.Show(this.TransPopupRoot, new BaseModal.OnCloseModal(this.CloseItemList));
		mariageModal.SetCloseAct(new MariageModal.CloseAct(this.ReloadDetail));
		mariageModal.SetSelectUnit(this.SelectedUnit);
		mariageModal.StartConnect();
	}

	/// <summary>
	/// changeEquipBtnSet runs after SetEquipList so that its hiding applies to the rows just
	/// initialised.
	/// </summary>
	private void ReloadUnitDetail()
	{
		this.SetUnitDetail();
		this.SetEquipList();
		this.ChangeLockBtn(this.selectedUnit.prt);
		this.changeBtnSet();
		this.changeEquipBtnSet();
	}

	/// <summary>
	/// Returns true on the third call at the earliest (start, poll, end) and then resets, so a
	/// later load starts from scratch.
	/// </summary>
	private bool UpdateResourceLoadingPhase()
	{
		switch (this.resourceLoadStep)
		{
		case UnitDetailPopup.ResourceLoadStep.GetData:
			this.ShowLoadCircle();
			this.UnitDetailResources.StartPreloadAssetBundles();
			this.resourceLoadStep = UnitDetailPopup.ResourceLoadStep.WaitResponce;
			break;
		case UnitDetailPopup.ResourceLoadStep.WaitResponce:
			if (this.UnitDetailResources.IsPreloadFinished())
			{
				this.resourceLoadStep = UnitDetailPopup.ResourceLoadStep.End;
			}
			break;
		case UnitDetailPopup.ResourceLoadStep.End:
			this.resourceLoadStep = UnitDetailPopup.ResourceLoadStep.GetData;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Request bodies for each API. pid is fixed at 1, and the unit is sent as cid or uid depending
	/// on the call.
	/// </summary>
	private UODef.DischargeInfoOne WWWDischargeInfoOne()
	{
		return new UODef.DischargeInfoOne
		{
			pid = 1,
			cid = this.selectedUnit.cid
		};
	}

	private UODef.CharaEquipDo WWWCharaEquipDo()
	{
		return new UODef.CharaEquipDo
		{
			pid = 1,
			ucid = this.selectedUnit.uid,
			idx = this.selectedSlotIdx,
			eaid = this.selectedEquipmentUid
		};
	}

	private UODef.CharaDischargeDo MakeWWWCharaDischargeDo()
	{
		return new UODef.CharaDischargeDo
		{
			pid = 1,
			cids = this.selectedUnit.uid
		};
	}

	private UODef.CharaRankupDo MakeWWWCharaRankupDo()
	{
		return new UODef.CharaRankupDo
		{
			pid = 1,
			ucid = this.selectedUnit.uid
		};
	}

	/// <summary>
	/// The purgation body carries only the unit uid, with no pid.
	/// </summary>
	private UODef.CharaPurgationDo MakeWWWCharaPurgationDo()
	{
		return new UODef.CharaPurgationDo
		{
			ucid = this.selectedUnit.uid
		};
	}

	private UODef.CharaProtect MakeWWWCharaProtect()
	{
		return new UODef.CharaProtect
		{
			pid = 1,
			uid = this.selectedUnit.uid
		};
	}

	private void callback()
	{
	}

	/// <summary>
	/// Called once per frame by a Do phase with its API. It posts in GetData and polls in
	/// WaitResponce, and only End returns true, so the earliest true comes on the fourth call.
	/// </summary>
	private bool UpdateLoadingPhase(WWWDef.APIType api)
	{
		switch (this.loadStep)
		{
		case UnitDetailPopup.LoadStep.GetData:
			this.ShowLoadCircle();
			if (!this.noConnectingMode)
			{
				switch (api)
				{
				case WWWDef.APIType.OrganizationCharaDischargeOne:
					this.netManager.PostRequest<UODef.DischargeInfoOne>(api, this.WWWDischargeInfoOne());
					break;
				case WWWDef.APIType.OrganizationCharaEquipDo:
					this.netManager.PostRequest<UODef.CharaEquipDo>(api, this.WWWCharaEquipDo());
					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:
					this.netManager.PostRequest<UODef.CharaDischargeDo>(api, this.MakeWWWCharaDischargeDo());
					break;
				case WWWDef.APIType.OrganizationCharaRankupDo:
					this.netManager.PostRequest<UODef.CharaRankupDo>(api, this.MakeWWWCharaRankupDo());
					break;
				case WWWDef.APIType.OrganizationCharaPurgationDo:
					this.netManager.PostRequest<UODef.CharaPurgationDo>(api, this.MakeWWWCharaPurgationDo());
					break;
				case WWWDef.APIType.OrganizationCharaProtect:
					this.netManager.PostRequest<UODef.CharaProtect>(api, this.MakeWWWCharaProtect());
					break;
				// The item APIs are posted without a body.
				case WWWDef.APIType.OrganizationIetmList:
					this.netManager.PostRequest(api, (WWWManager.ErrorPopClosedCallBack)null);
					break;
				case WWWDef.APIType.OrganizationUseItem:
					this.netManager.PostRequest(api, (WWWManager.ErrorPopClosedCallBack)null);
					break;
				}
			}
			this.loadStep = UnitDetailPopup.LoadStep.WaitResponce;
			break;
		case UnitDetailPopup.LoadStep.WaitResponce:
			// In noConnectingMode no reply is read. Only discharge info calls the loader, which
			// parses nothing in this mode.
			if (this.noConnectingMode)
			{
				switch (api)
				{
				case WWWDef.APIType.OrganizationCharaDischargeOne:
					this.LoadRemodelingListData(string.Empty);
					break;
				case WWWDef.APIType.OrganizationCharaEquipDo:
					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:
					break;
				case WWWDef.APIType.OrganizationCharaRankupDo:
					break;
				case WWWDef.APIType.OrganizationCharaPurgationDo:
					break;
				case WWWDef.APIType.OrganizationCharaProtect:
					break;
				}
				this.loadStep = UnitDetailPopup.LoadStep.LoadingEnd;
			}
			else if (this.netManager.WWWState == WWWDef.WWWState.Finish)
			{
				// On failure it hides the circle, releases buttons through SetIsUsedUGUIBtnAll,
				// returns to UnitDetailpopup and resets loadStep, so the next call starts a new
				// request.
				if (this.netManager.Result != WWWDef.Result.Success)
				{
					this.HideLoadCircle();
					this.BtnLockManager.SetIsUsedUGUIBtnAll(false);
					switch (api)
					{
					case WWWDef.APIType.OrganizationCharaDischargeOne:
						this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
						break;
					case WWWDef.APIType.OrganizationCharaEquipDo:
						this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
						break;
					case WWWDef.APIType.OrganizationCharaDischargeDo:
						this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
						break;
					case WWWDef.APIType.OrganizationCharaRankupDo:
						this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
						break;
					case WWWDef.APIType.OrganizationCharaPurgationDo:
						this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
						break;
					case WWWDef.APIType.OrganizationCharaProtect:
						this.currentViewPhase = UnitDetailPopup.ViewPhase.UnitDetailpopup;
						break;
					}
					this.loadStep = UnitDetailPopup.LoadStep.GetData;
					return false;
				}
				// idx is kept because several replies replace selectedUnit, and the new object
				// gets the old position back.
				int idx = this.selectedUnit.idx;
				switch (api)
				{
				case WWWDef.APIType.OrganizationCharaDischargeOne:
					this.LoadRemodelingListData(this.netManager.GetReponsJSON());
					// Copies the discharge yields onto selectedUnit. add_arms is copied into a new
					// list only when the reply has one.
					this.selectedUnit.add_fel = this.dischargeJSONData.dis_param.add_fel;
					this.selectedUnit.add_amn = this.dischargeJSONData.dis_param.add_amn;
					this.selectedUnit.add_stl = this.dischargeJSONData.dis_param.add_stl;
					if (this.dischargeJSONData.dis_param.add_arms != null)
					{
						this.selectedUnit.add_arms = new List<Add_Arms>(this.dischargeJSONData.dis_param.add_arms);
					}
					break;
				case WWWDef.APIType.OrganizationCharaEquipDo:
					this.LoadEquippedUnitData(this.netManager.GetReponsJSON());
					// The first member of the reply is the equipped unit. LoadEquippedUnitData has
					// already added the second member to the robbed list.
					if (this.equippedUnitJSONData.mem.Count > 0)
					{
						this.selectedUnit = this.equippedUnitJSONData.mem[0];
						this.selectedUnit.idx = idx;
					}
					break;
				case WWWDef.APIType.OrganizationCharaDischargeDo:
					// Discharge updates the shown materials with the totals from the reply.
					this.LoadDischargeMaterialData(this.netManager.GetReponsJSON());
					break;
				case WWWDef.APIType.OrganizationCharaRankupDo:
					this.LoadPromotedUnitData(this.netManager.GetReponsJSON());
					this.selectedUnit = this.promotedUnitJSONData.mem;
					this.selectedUnit.idx = idx;
					break;
				case WWWDef.APIType.OrganizationCharaPurgationDo:
					this.LoadPurgationUnitData(this.netManager.GetReponsJSON());
					this.selectedUnit = this.purgationUnitJSONData.mem;
					this.selectedUnit.idx = idx;
					break;
				case WWWDef.APIType.OrganizationCharaProtect:
					break;
				}
				this.loadStep = UnitDetailPopup.LoadStep.LoadingEnd;
			}
			break;
		case UnitDetailPopup.LoadStep.LoadingEnd:
			// When a loading view is in use, it is told here that the load has ended.
			if (this.isUseLoadingView)
			{
				this.loadView.ToLoadEnd();
			}
			this.loadStep = UnitDetailPopup.LoadStep.End;
			break;
		case UnitDetailPopup.LoadStep.End:
			// loadStep is reset before returning, so the next Do phase starts with a new request.
			this.loadStep = UnitDetailPopup.LoadStep.GetData;
			if (this.isUseLoadingView)
			{
				if (this.loadView.LoadStepFinished)
				{
					UnityEngine.Object.Destroy(this.loadView.gameObject);
					return true;
				}
			}
			else
			{
				return true;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Parses the discharge info reply into dischargeJSONData. In noConnectingMode the field is
	/// left as it was.
	/// </summary>
	private void LoadRemodelingListData(string jsonStr)
	{
		if (this.noConnectingMode)
		{
		}
		else
		{
			this.dischargeJSONData = JsonUtil.Deserialize<BattalionUnit>(jsonStr);
		}
	}

	/// <summary>
	/// A reply with more than one member adds the second member to EquipRobbedUnitList.
	/// </summary>
	private void LoadEquippedUnitData(string jsonStr)
	{
		if (this.noConnectingMode)
		{
		}
		else
		{
			this.equippedUnitJSONData = JsonUtil.Deserialize<EquippedUnit>(jsonStr);
			if (this.equippedUnitJSONData.mem.Count > 1)
			{
				this.EquipRobbedUnitList.Add(this.equippedUnitJSONData.mem[1]);
			}
		}
	}

	/// <summary>
	/// Overwrites the shown fuel, ammo and steel with the totals from the discharge reply.
	/// </summary>
	private void LoadDischargeMaterialData(string jsonStr)
	{
		if (this.noConnectingMode)
		{
		}
		else
		{
			this.materialJSONData = JsonUtil.Deserialize<LatestMaterials>(jsonStr);
			this.mainFunction.PlayerFuel = this.materialJSONData.mat.fuel.ToString();
			this.mainFunction.PlayerAmmo = this.materialJSONData.mat.amm.ToString();
			this.mainFunction.PlayerSteel = this.materialJSONData.mat.steel.ToString();
		}
	}

	/// <summary>
	/// Parses the rankup reply, whose mem becomes selectedUnit.
	/// </summary>
	private void LoadPromotedUnitData(string jsonStr)
	{
		if (this.noConnectingMode)
		{
		}
		else
		{
			this.promotedUnitJSONData = JsonUtil.Deserialize<PromotedUnit>(jsonStr);
		}
	}

	/// <summary>
	/// Parses the purgation reply, whose mem becomes selectedUnit.
	/// </summary>
	private void LoadPurgationUnitData(string jsonStr)
	{
		if (this.noConnectingMode)
		{
		}
		else
		{
			this.purgationUnitJSONData = JsonUtil.Deserialize<PurgationUnit>(jsonStr);
		}
	}
}
