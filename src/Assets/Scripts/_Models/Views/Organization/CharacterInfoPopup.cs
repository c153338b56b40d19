/*
 * Shows a detail popup for one character chosen from an item's detail entries: the character's
 * data is requested from the server, its assets are preloaded, and then the view is filled in.
 * Init clones the item and keeps only the entries that pass filtering. It then builds six
 * equipment slot objects and starts WaitForRequest for the entry at charaIdx. That coroutine
 * stores the response in selectedUnit and moves currentViewPhase to PreLoadImageData. Update then
 * runs a phase machine: preload resources, fill texts, slots and buttons, and handle close,
 * next/prev and tab clicks. Closing plays an out animation; AnimationEnd_UnitDetailPopupOut then
 * sets FinishWait and tells the owning view, which depends on the active scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
/// <summary>
/// 隊編成内容Popupの制御関数
/// </summary>
public class CharacterInfoPopup : BaseView
{
	//! タブの切替制御用
	public enum StatusAreaState
	{
		/// <summary>
		/// Status shows popup/statusArea and Skill shows popup/skillArea; SwitchStatusArea applies
		/// the choice.
		/// </summary>
		Status,
		Skill,
	};

	private enum LoadStep
	{
		GetData,
		WaitResponce,
		LoadingEnd,
		End,
	}

	/// <summary>
	/// Steps of UpdateResourceLoadingPhase, which cycles GetData, WaitResponce, End and then back
	/// to GetData, so the next load starts over.
	/// </summary>
	private enum ResourceLoadStep
	{
		GetData,
		WaitResponce,
		End,
	}

	/// <summary>
	/// Body posted to the CharacterInfo API; it carries only the cid of the detail entry at
	/// charaIdx.
	/// </summary>
	private class CharacterInfoRequestParam
	{
		public int cid;
	}

	/// <summary>
	/// Shape of the JSON that SuccessResponse deserializes; info becomes selectedUnit.
	/// </summary>
	private class CharacterInfoResponseParam
	{
		public BattalionMember info{ get; set; }
	}

	/// <summary>
	/// Paths relative to a Resources folder; SpriteTabActive and SpriteTabInActive load them on
	/// first use.
	/// </summary>
	private const string TabActiveImagePath = "Images/UnitOrganizationView/PvP/UnitDetail/tab_on";
	private const string TabInActiveImagePath = "Images/UnitOrganizationView/PvP/UnitDetail/tab_off";

	//! リクエスト用の情報値
	//! リクエスト用のAPI種別
	private WWWDef.APIType api;

	// ボタンロック制御
	private UnitOrganizationBtnLockManager btnLockManager;

	/// <summary>
	/// Fetched lazily from the same GameObject; its CheckIsBlink runs every frame while the phase
	/// is UnitDetailpopup.
	/// </summary>
	UnitOrganizationBtnLockManager BtnLockManager
	{
		get
		{
			if (btnLockManager == null) {
				btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}

	// Popup表示の際に表示されるCanvasのカメラ
	private Transform transPopupRoot;

	Transform TransPopupRoot
	{
		get
		{
			if (transPopupRoot == null) {
				transPopupRoot = GameObject.Find("UnitOrganizationView/Canvas").transform;
			}
			return transPopupRoot;
		}
	}

	//----------------------------------------------------------------------
	//------------------------------Buttons---------------------------------
	//----------------------------------------------------------------------

	[Header("Buttone")]
	[SerializeField]
	UGUIMenuButton btnPopupClose;
	[SerializeField]
	UGUIMenuButton btnPromotion;
	[SerializeField]
	UGUIMenuButton btnRemodeling;
	[SerializeField]
	UGUIMenuButton btnDischarge;
	[SerializeField]
	UGUIMenuButton btnLock;
	[SerializeField]
	UGUIMenuButton btnPurgation;

	//----------------------------------------------------------------------
	//-----------------------------Paramaters-------------------------------
	//----------------------------------------------------------------------

	// キャラクター情報
	[Header("Paramater")]
	[SerializeField]
	Text nameVal;
	[SerializeField]
	Text levelVal;
	[SerializeField]
	Text prmVsSolVal;
	[SerializeField]
	Text prmVsArmorVal;
	[SerializeField]
	Text prmVsFlyVal;
	[SerializeField]
	Text prmArmorVal;
	[SerializeField]
	Text prmHitVal;
	[SerializeField]
	Text prmEvasionVal;
	[SerializeField]
	Text prmSearchVal;
	[SerializeField]
	Text prmLuckVal;
	[SerializeField]
	Text prmMoveVal;
	[SerializeField]
	Text prmCostFuelVal;
	[SerializeField]
	Text prmCostBulletVal;
	[SerializeField]
	Text prmExpVal;
	[SerializeField]
	Text prmHpVal;
	[SerializeField]
	Text prmLoveVal;
	[SerializeField]
	Text prmLoveInfo;
	[SerializeField]
	Text prmSkillNameVal;
	[SerializeField]
	Text prmSkillEffVal;
	[SerializeField]
	Text prmSkillHeader;
	[SerializeField]
	GameObject expBar;
	[SerializeField]
	GameObject hpBar;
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

	// キャラクターのカード情報
	[Header("Card")]
	[SerializeField]
	Image cardBg;
	[SerializeField]
	private Image imgStriker;
	[SerializeField]
	private Image charaImg;
	private Sprite charaImg_backUp = null;
	[SerializeField]
	private Text txtSpUnitCaution;

	//----------------------------------------------------------------------
	//-----------------------------Main Process-----------------------------
	//----------------------------------------------------------------------

	public enum ViewPhase
	{
		None = -1,
		PopupIn = 0,
		PreLoadImageData,
		PrepareData,
		UnitDetailpopup,
		SendFinish,
		Finish,
		FinishWait,
	}

	/// <summary>
	/// Driven by Update. In None, Update does nothing until WaitForRequest or an error path sets a
	/// later phase.
	/// </summary>
	ViewPhase currentViewPhase = ViewPhase.None;
	public ViewPhase CurrentViewPhase
	{
		get { return currentViewPhase; }
	}

	ViewPhase currentViewPhaseBackup = ViewPhase.None;

	/// <summary>
	/// Set false at the start of each load and set true every frame once FinishWait is reached, so
	/// other code can poll it to know the popup has closed.
	/// </summary>
	bool isClose = false;
	public bool IsClose
	{
		get
		{
			return isClose;
		}
		set
		{
			isClose = value;
		}
	}


	/// <summary>
	/// Filled by MakeEquipList; the object at index i shows slot number i + 1.
	/// </summary>
	List<UnitDetailEquipObj> equipList = new List<UnitDetailEquipObj>();

	/// <summary>
	/// Slot types parsed from selectedUnit.equip_slot. Entries past the sixth are ignored, and
	/// positions the string doesn't reach keep their earlier values.
	/// </summary>
	int[] slotType = new int[6];

	// 外部制御用
	private Animator animator;

	BattalionMember selectedUnit;
	public BattalionMember SelectedUnit
	{
		get
		{
			return selectedUnit;
		}
	}


	//装備オブジェクト初期位置
	float startX = -124.3945f;
	/// <summary>
	/// Slot i is placed at y = startY - yGap * i; for example, i = 2 gives 235.8 - 119.6 = 116.2.
	/// </summary>
	float startY = 235.8f;
	float yGap = 59.8f;
	//装備オブジェクトのmarginY
	int selectedSlotIdx;
	//選択されている装備スロットのインデックス
	int selectedEquipmentUid;
	//選択されている装備の個体ID
	[SerializeField]
	private UGUIMenuButton btnNext;
	[SerializeField]
	private UGUIMenuButton btnPrev;
	[SerializeField]
	private UGUIMenuButton tabSkill;
	[SerializeField]
	private UGUIMenuButton tabStatus;

	private Sprite sprTabActive;

	/// <summary>
	/// Loaded from Resources on first access and cached in sprTabActive after that.
	/// </summary>
	private Sprite SpriteTabActive
	{
		get
		{
			if (sprTabActive == null)
			{
				sprTabActive = Resources.Load<Sprite>(TabActiveImagePath);
			}
			return sprTabActive;
		}
	}

	private Sprite sprTabInActive;

	private Sprite SpriteTabInActive
	{
		get
		{
			if (sprTabInActive == null)
			{
				sprTabInActive = Resources.Load<Sprite>(TabInActiveImagePath);
			}
			return sprTabInActive;
		}
	}

	private GameObject debugBtn;

	private GameObject DebugBtn
	{
		get
		{
			if (debugBtn == null)
			{
				debugBtn = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Debug/debugBtn"));
				debugBtn.transform.SetParent(this.transform);
				debugBtn.transform.localPosition = new Vector3(136f, 306f, 0);
				debugBtn.transform.localScale = Vector3.one;
			}
			return debugBtn;
		}
	}

	//! [charaInfoをタッチしたときの制御用のアイテムへの参照]
	SHPItem refItem;

	//! [表示中のキャラクターのインデックス]
	int charaIdx = 0;

	/// <summary>
	/// Looked up lazily on this GameObject and used for preloading, while PrepareData and
	/// SetUnitDetail read sprites and voice through CharacterInfoResourceManager.Instance.
	/// </summary>
	CharacterInfoResourceManager charaInfoResources;

	public CharacterInfoResourceManager CharaInfoResources
	{
		get
		{
			if (charaInfoResources == null)
			{
				charaInfoResources = GetComponent<CharacterInfoResourceManager>();
			}
			return charaInfoResources;
		}
	}

	/// <summary>
	/// Reset to GetData by WaitForRequest and by the End step, so each page load preloads again.
	/// </summary>
	ResourceLoadStep resourceLoadStep = ResourceLoadStep.GetData;

	LoadStep loadStep = LoadStep.GetData;

	/// <summary>
	/// Unloads assets no longer referenced, including sprites this popup loaded through Resources.
	/// </summary>
	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Sends the view-call event, caches the Animator used by the Finish phase, and shows the
	/// Status tab first.
	/// </summary>
	void Start()
	{

		UAEventSender.SendViewCallEvent(GetType().FullName);
		animator = GetComponent<Animator>();
		currentViewPhase = ViewPhase.None;

		SwitchStatusArea(StatusAreaState.Status);
	}

	/// <summary>
	/// Init the specified item.
	/// 対象となるアイテムをセットし制御を開始する関数
	/// </summary>
	/// <returns>The init.</returns>
	/// <param name="item">Item.</param>
	public void Init(SHPItem item)
	{
		// A null item starts nothing and leaves the phase unchanged.
		if (item == null)
		{
			return;
		}

		// Works on item.Clone() and replaces that clone's detail array with the filtered entries,
		// so charaIdx indexes the filtered list.
		refItem = item.Clone();
		refItem.detail = ExtractAvailableDetail(refItem).ToArray();

		IsClose = false;
		SetButtonsLock();
		// Init always creates six new slot objects, whereas Reload creates them only when
		// equipList is empty.
		MakeEquipList();

		// charaIdx is not reset here, so the request uses the current index, which is 0 the first
		// time.
		StartCoroutine(WaitForRequest(refItem.detail[charaIdx].cid));
	}

	public void Reload()
	{
		// Same as Init but reuses refItem, so it needs a prior successful Init.
		IsClose = false;
		SetButtonsLock();
		if (equipList.Count == 0)
		{
			MakeEquipList();
		}

		StartCoroutine(WaitForRequest(refItem.detail[charaIdx].cid));
	}

	/// <summary>
	/// ページのみ再ロードを行う
	/// </summary>
	/// <returns>The reload page.</returns>
	void ReloadPage()
	{
		// Used by next/prev: re-requests the entry at the new charaIdx without touching the slot
		// objects.
		IsClose = false;
		SetButtonsLock();

		StartCoroutine(WaitForRequest(refItem.detail[charaIdx].cid));
	}

	/// <summary>
	/// [チーム編成詳細情報で無視するデータを取り除く]
	/// </summary>
	/// <returns><c>true</c>, if available detail was extracted, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	List<SHPItemDetail> ExtractAvailableDetail(SHPItem item)
	{
		// Keeps an entry only if its kind is 5, UODef does not mark its img_cid as remodeling
		// material, and its cid is not already kept; the first occurrence wins. Example: entries
		// (kind 5, cid 10), (kind 3, cid 11), (kind 5, cid 10) yield one entry with cid 10.
		List<SHPItemDetail> resultList = new List<SHPItemDetail>();

		foreach (var detail in item.detail)
		{
			if (detail.kind != 5)
			{
				continue;
			}

			if (UODef.IsRemodelingMaterialUnit(detail.img_cid))
			{
				continue;
			}

			if (resultList.Find(i => i.cid == detail.cid) != null)
			{
				continue;
			}

			resultList.Add(detail);
		}

		return resultList;
	}

	IEnumerator WaitForRequest(int cid)
	{

		// The load panel stays up until the request ends; PostRequest is followed by polling once
		// per frame while the state is Connecting.
		loadPanel.ShowUp(0);

		CharacterInfoRequestParam param = new CharacterInfoRequestParam();
		param.cid = cid;
		netManager.PostRequest<CharacterInfoRequestParam>(WWWDef.APIType.CharacterInfo, param);

		while (netManager.WWWState == WWWDef.WWWState.Connecting)
		{
			yield return null;
		}

		switch (netManager.Result)
		{
		// Success fills selectedUnit; TimeOut and SurverError hide the panel and jump to Finish,
		// skipping the preload phase.
		case WWWDef.Result.Success:
			{
				yield return SuccessResponse();
			}
			break;
		case WWWDef.Result.TimeOut:
		case WWWDef.Result.SurverError:
			{
				yield return ErrorResponse();
				loadPanel.Hide(0);
				currentViewPhase = ViewPhase.Finish;
				yield break;
			}
		}

		loadPanel.Hide(0);

		// Setting PreLoadImageData with resourceLoadStep at GetData makes the next Update start
		// the resource preload.
		currentViewPhase = ViewPhase.PreLoadImageData;
		resourceLoadStep = ResourceLoadStep.GetData;
	}

	IEnumerator SuccessResponse()
	{
		string resJsonString = netManager.GetReponsJSON();

		// The response JSON is deserialized into CharacterInfoResponseParam and its info replaces
		// selectedUnit.
		CharacterInfoResponseParam charaInfo = JsonUtil.Deserialize<CharacterInfoResponseParam>(resJsonString);
		selectedUnit = charaInfo.info;

		yield break;
	}

	IEnumerator ErrorResponse()
	{
		yield break;
	}

	/// <summary>
	/// unit detail popupのボタンロック制御関数
	/// </summary>
	/// <returns>The buttons lock.</returns>
	void SetButtonsLock()
	{
		// The action buttons are hidden and the caution text shown on every load. Next/prev follow
		// charaIdx: with 3 entries, index 0 shows only next and index 2 shows only prev.
		btnRemodeling.gameObject.SetActive(false);
		btnPromotion.gameObject.SetActive(false);
		btnDischarge.gameObject.SetActive(false);
		btnPurgation.gameObject.SetActive(false);
		btnLock.gameObject.SetActive(false);
		txtSpUnitCaution.gameObject.SetActive(true);

		btnNext.gameObject.SetActive(charaIdx < refItem.detail.Length - 1);
		btnPrev.gameObject.SetActive(charaIdx > 0);

	}

	private void SetEquipBtnInactiveAll()
	{
		foreach (var eObj in equipList)
		{
			// Hides the ListBtn and btRelease children of every slot object.
			eObj.transform.FindChild("ListBtn").gameObject.SetActive(false);
			if (eObj.transform.FindChild("btRelease").gameObject.activeSelf)
			{
				eObj.transform.FindChild("btRelease").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Update this instance.
	/// ViewのMainループ
	/// </summary>
	/// <returns>The update.</returns>
	void Update()
	{
		// 踏んだボタンを制御
		switch (currentViewPhase)
		{
		// None waits; PopupIn moves on to preloading at once.
		case ViewPhase.None:
			break;
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.PreLoadImageData;
			break;
		case ViewPhase.PreLoadImageData:

			// UpdateResourceLoadingPhase returns true only from its End step, so this phase lasts
			// at least three frames.
			if (UpdateResourceLoadingPhase())
			{
				currentViewPhase = ViewPhase.PrepareData;
			}
			break;
		case ViewPhase.PrepareData:

			// The stand sprite is fetched before ReloadUnitDetail because SetUnitDetail assigns
			// charaImg_backUp to charaImg.
			charaImg_backUp = CharacterInfoResourceManager.Instance.GetCharaStandLBSprite(SelectedUnit);

			//subViewにデータを表示する
			ReloadUnitDetail();

			// ボイス再生
			soundManager.PlayVoice(CharacterInfoResourceManager.Instance.GetUnitVoice());

			currentViewPhase = ViewPhase.UnitDetailpopup;
			break;
		case ViewPhase.UnitDetailpopup:
			// Each branch returns after one click, so at most one button is handled per frame,
			// checked in this order: close, next, prev, status tab, skill tab.
			BtnLockManager.CheckIsBlink();

			// 閉じるボタン処理
			if (btnPopupClose.ClickAction())
			{
				currentViewPhase = ViewPhase.Finish;
				return;
			}
			else if (btnNext.ClickAction())
			{
				// Bounds check on the filtered list; SetButtonsLock also hides next at the last
				// entry.
				if (refItem.detail.Length > charaIdx + 1)
				{

					charaIdx++;
					// The phase stays UnitDetailpopup until the new response arrives and
					// WaitForRequest sets PreLoadImageData.
					ReloadPage();
				}
				return;
			}
			else if (btnPrev.ClickAction())
			{
				if (charaIdx - 1 >= 0)
				{

					charaIdx--;
					ReloadPage();
				}
				return;
			}
			else if (tabStatus.ClickAction())
			{
				SwitchStatusArea(StatusAreaState.Status);

				return;
			}
			else if (tabSkill.ClickAction())
			{
				SwitchStatusArea(StatusAreaState.Skill);

				return;
			}
			break;
		case ViewPhase.Finish:

			// アウトアニメーションを再生
			animator.Play("UnitDetailPopupOut");

			break;
		case ViewPhase.FinishWait:
			// Stays in FinishWait, so IsClose keeps being set true.
			IsClose = true;
			break;
		}
	}

	//装備オブジェクトを作成
	void MakeEquipList()
	{
		for (int i = 0; i < 6; i++)
		{
			// Loads the slot prefab and parents each copy under the child named popup at the
			// computed position, six in total.
			UnitDetailEquipObj eqObj = Instantiate(Resources.Load<UnitDetailEquipObj>("Prefabs/UnitOrganizationView/Organization/UnitDetailEquip"));
			GameObject root = transform.FindChild("popup").gameObject;
			eqObj.transform.SetParent(root.transform);
			eqObj.transform.localPosition = new Vector3(startX, startY - yGap * i, 0);
			eqObj.transform.localScale = Vector3.one;
			eqObj.gameObject.SetActive(true);
			equipList.Add(eqObj);
		}
	}

	//装備オブジェクトを更新
	void SetEquipList()
	{
		// equip_slot is comma-separated integers; int.Parse throws on any non-numeric part, e.g.
		// "1,2,3,4,5,6" gives slot types 1 to 6.
		string[] slotTextList = selectedUnit.equip_slot.Split(',');

		int idx = 0;
		foreach (var num in slotTextList)
		{
			if (idx < slotType.Length)
			{
				slotType[idx] = int.Parse(num);
			}
			idx++;
		}

		int tmpIdx = 0;
		foreach (var eqObj in equipList)
		{
			// Each slot receives its 1-based number, its parsed type and kind - 1.
			eqObj.GetComponent<UnitDetailEquipObj>().Init(tmpIdx + 1, slotType[tmpIdx], selectedUnit.kind - 1);
			tmpIdx++;
		}

		foreach (BattalionUnit_Equip_Arms eqArms in selectedUnit.equip_arms)
		{
			// idx is 1-based; idx 3 goes to equipList[2], and entries with idx 0 or less are not
			// placed.
			if (eqArms.idx > 0)
			{
				equipList[eqArms.idx - 1].GetComponent<UnitDetailEquipObj>().SetEquipData(eqArms);
			}
		}

		// When kind - 1 is 0 and a vehicle is equipped, only the first vehicle is copied into an
		// Arms object and shown in the fourth slot, equipList[3].
		if (selectedUnit.kind - 1 == 0 && selectedUnit.equip_vhc.Count > 0)
		{
			BattalionUnit_Equip_Arms vehicle = new BattalionUnit_Equip_Arms();
			vehicle.uid = selectedUnit.equip_vhc[0].uid;
			vehicle.vid = selectedUnit.equip_vhc[0].vid;
			vehicle.name = selectedUnit.equip_vhc[0].name;
			vehicle.kind = selectedUnit.equip_vhc[0].kind;
			vehicle.cls = selectedUnit.equip_vhc[0].cls;
			vehicle.cost_fuel = selectedUnit.equip_vhc[0].cost_fuel;
			vehicle.move = selectedUnit.equip_vhc[0].move;
			vehicle.add_def = selectedUnit.equip_vhc[0].add_def;
			vehicle.add_avo = selectedUnit.equip_vhc[0].add_avo;
			vehicle.add_exh_amn = selectedUnit.equip_vhc[0].add_exh_amn;
			vehicle.add_slot = selectedUnit.equip_vhc[0].add_slot;
			vehicle.eq_flg = selectedUnit.equip_vhc[0].eq_flg;
			vehicle.eq_uid = selectedUnit.equip_vhc[0].eq_uid;
			equipList[3].GetComponent<UnitDetailEquipObj>().SetEquipData(vehicle);
		}

		// When kind - 1 is 1, each armored entry is copied into an Arms object and placed by its
		// 1-based idx.
		if (selectedUnit.kind - 1 == 1)
		{
			foreach (BattalionUnit_Equip_Armored eqArm in selectedUnit.equip_arm)
			{
				BattalionUnit_Equip_Arms armored = new BattalionUnit_Equip_Arms();
				armored.uid = eqArm.uid;
				armored.aid = eqArm.aid;
				armored.name = eqArm.name;
				armored.cost_fuel = eqArm.cost_fuel;
				armored.add_def = eqArm.add_def;
				armored.add_avo = eqArm.add_avo;
				armored.eff_kind = eqArm.eff_kind;
				armored.eff_val1 = eqArm.eff_val1;
				armored.eff_val2 = eqArm.eff_val2;
				armored.eff_val3 = eqArm.eff_val3;
				armored.vanish = eqArm.vanish;
				armored.rpa_stl = eqArm.rpa_stl;
				armored.eq_flg = eqArm.eq_flg;
				armored.eq_uid = eqArm.eq_uid;
				armored.info = eqArm.info;

				armored.idx = eqArm.idx;

				if (armored.idx > 0)
				{
					equipList[armored.idx - 1].GetComponent<UnitDetailEquipObj>().SetEquipData(armored);
				}
			}
		}

		// Items are copied into Arms objects, with iid stored in aid, and placed by their 1-based
		// idx.
		foreach (BattalionUnit_Equip_Item eqItem in selectedUnit.equip_itm)
		{
			if (eqItem.idx > 0)
			{
				BattalionUnit_Equip_Arms item = new BattalionUnit_Equip_Arms();
				item.uid = eqItem.uid;
				item.aid = eqItem.iid;
				item.name = eqItem.name;
				item.img = eqItem.img;
				item.kind = eqItem.kind;
				item.eff_val1 = eqItem.eff_val1;
				item.eff_val2 = eqItem.eff_val2;
				item.eff_val3 = eqItem.eff_val3;
				item.idx = eqItem.idx;
				item.info = eqItem.info;
				equipList[eqItem.idx - 1].GetComponent<UnitDetailEquipObj>().SetEquipData(item);
			}
		}
	}

	/// <summary>
	/// ユニット詳細表示を制御する関数
	/// </summary>
	/// <returns>The unit detail.</returns>
	public void SetUnitDetail()
	{
		// カードBG類の再設定(カードに依存するので、カードを更新した時はこちらも併せて更新してあげる
		cardBg.sprite = CharacterInfoResourceManager.Instance.GetCardBgSprite(SelectedUnit);
		// The card background is set before the stand image because it depends on the card.
		cardBg.GetComponent<Image>().enabled = true;

		// カード上部の"行動中戦友"の表示非表示を切り替え
		if (imgStriker != null)
		{
			// A non-zero striker value shows the striker image.
			imgStriker.enabled = selectedUnit.striker != 0;
		}

		// キャラの立ち絵のスプライトセット
		charaImg.sprite = charaImg_backUp;
		// SetNativeSize followed by a 1.2 scale shows the sprite at 1.2 times its pixel size.
		charaImg.SetNativeSize();
		charaImg.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

		charaImg.enabled = true;

		nameVal.text = selectedUnit.nickname;
		levelVal.text = selectedUnit.lv.ToString();
		prmVsSolVal.text = selectedUnit.atk_sol.ToString();
		prmVsArmorVal.text = selectedUnit.atk_amr.ToString();
		prmVsFlyVal.text = selectedUnit.atk_fly.ToString();
		prmArmorVal.text = selectedUnit.def.ToString();
		prmHitVal.text = selectedUnit.hit.ToString();
		prmEvasionVal.text = selectedUnit.avo.ToString();
		prmSearchVal.text = selectedUnit.search.ToString();
		prmLuckVal.text = selectedUnit.luck.ToString();
		prmMoveVal.text = selectedUnit.move.ToString();
		prmCostFuelVal.text = selectedUnit.cost_fel.ToString();
		prmCostBulletVal.text = selectedUnit.cost_amn.ToString();
		// Clamped at 0: with exp_max 100 and exp 120 the text shows 0.
		int toNextExp = selectedUnit.exp_max - selectedUnit.exp;
		if (toNextExp < 0)
		{
			toNextExp = 0;
		}

		prmExpVal.text = "次のLvまで " + toNextExp.ToString();

		// At or above UnitDef's maximum level, the remaining-exp text becomes a dash.
		if (selectedUnit.lv >= UnitDef.GetMaxLv(selectedUnit))
		{
			prmExpVal.text = "次のLvまで -";
		}

		prmHpVal.text = selectedUnit.hp.ToString() + "/" + selectedUnit.hp_max.ToString();

		// When afct is null, both love texts keep whatever they showed before.
		if (selectedUnit.afct != null)
		{
			prmLoveVal.text = selectedUnit.afct.now.ToString();
			prmLoveInfo.text = selectedUnit.afct.eff;
		}

		// The kind image path comes from kind - 1 together with mrg.
		string charaKindPath = UnitDef.GetCharacterKindImagePath(selectedUnit.kind - 1, SelectedUnit.mrg);
		charaKind.GetComponent<Image>().sprite = Resources.Load<Sprite>(charaKindPath) as Sprite;
		charaKind.GetComponent<Image>().enabled = true;

		//ユニットの対として表示しているアイコンの制御
		SetUnitKindIcon(selectedUnit.cls);

		// 経験値と、耐久値の更新
		expBar.GetComponent<HpBarCtrl>().setHp(selectedUnit.exp, selectedUnit.exp_max, true);
		hpBar.GetComponent<HpBarCtrl>().setHp(selectedUnit.hp, selectedUnit.hp_max);

		//[職種のタブ表記]
		if (!CommonDef.IsNullOrEmpty(selectedUnit.skill))
		{
			// The label is set only for Garrison and Weapon; other kinds keep the earlier label.
			// When skill is null or empty, the tab is hidden.
			switch ((UnitDef.UnitKind)(selectedUnit.kind - 1))
			{
			case UnitDef.UnitKind.Garrison:

				tabSkill.Label.text = "職種";
				break;

			case UnitDef.UnitKind.Weapon:

				tabSkill.Label.text = "合成強化";
				break;
			}

			tabSkill.gameObject.SetActive(true);
		}
		else
		{
			tabSkill.gameObject.SetActive(false);
		}

		//[職種の内容部表記]
		if (!CommonDef.IsNullOrEmpty(selectedUnit.skill))
		{
			switch ((UnitDef.UnitKind)(selectedUnit.kind - 1))
			{
			case UnitDef.UnitKind.Garrison:
				prmSkillHeader.text = "職種：";
				break;
			case UnitDef.UnitKind.Weapon:
				prmSkillHeader.text = "合成：";
				break;
			}
			// Only the first skill's title and info are shown.
			prmSkillNameVal.text = selectedUnit.skill[0].title;
			prmSkillEffVal.text = selectedUnit.skill[0].info;
		}
		// The love area is hidden on every refresh.
		transform.FindChild("popup/loveArea").gameObject.SetActive(false);
	}

	/// <summary>
	/// 兵科アイコンを表示する
	/// </summary>
	/// <param name="cls">Class.</param>
	private void SetUnitKindIcon(int cls)
	{
		// All five icons are hidden first, so exactly one ends up shown.
		unitKindInfantry.gameObject.SetActive(false);
		unitKindArmar.gameObject.SetActive(false);
		unitKindAviation.gameObject.SetActive(false);
		unitKindMechanizedArmar.gameObject.SetActive(false);
		unitKindMechanizedAviation.gameObject.SetActive(false);

		switch (cls)
		{
		case 1:
			unitKindInfantry.gameObject.SetActive(true);
			break;
		case 2:
			unitKindArmar.gameObject.SetActive(true);
			break;
		case 3:
			unitKindAviation.gameObject.SetActive(true);
			break;
		case 4:
			unitKindMechanizedArmar.gameObject.SetActive(true);
			break;
		case 5:
			unitKindMechanizedAviation.gameObject.SetActive(true);
			break;
		// Any cls outside 1 to 5 shows the infantry icon.
		default:
			unitKindInfantry.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// アウトアニメーション終了後、親のオブジェクトのリセットを行う関数
	/// </summary>
	/// <returns>The E nd_ unit detail popup out.</returns>
	public void AnimationEnd_UnitDetailPopupOut()
	{
		// Setting FinishWait stops the out animation replaying from Finish.
		currentViewPhase = ViewPhase.FinishWait;

		string sceneName = SceneManager.GetActiveScene().name;

		// In ShopView the popup is closed through the SHPConfirmPopup under this object's parent;
		// otherwise through the InvestigationView on MainCamera.
		if (sceneName == "ShopView")
		{
			transform.parent.GetComponentInChildren<SHPConfirmPopup>().ClosePopupUnitDetail();
		}
		else
		{
			GameObject.Find("MainCamera").GetComponent<InvestigationView>().CloseCharaDetailPopup();
		}
	}

	/// <summary>
	/// Status表示領域の切り替え
	/// </summary>
	/// <param name="state">State.</param>
	private void SwitchStatusArea(StatusAreaState state)
	{
		switch (state)
		{
		// The chosen tab is disabled, given the active sprite and raised to y 40; the other tab is
		// enabled, given the inactive sprite and set to y 38.
		case StatusAreaState.Status:
			{
				// スキルのタブを有効化して、ボタンを手前にセット
				tabSkill.IsEnable = true;
				tabSkill.ButtonImage.sprite = SpriteTabInActive;
				tabSkill.OverlaySprite.sprite = SpriteTabInActive;
				Vector2 skillTabPos = tabSkill.GetComponent<RectTransform>().anchoredPosition;
				skillTabPos.y = 38.0f;
				tabSkill.GetComponent<RectTransform>().anchoredPosition = skillTabPos;

				// ステータスのタブを非活性化して、ボタンを後方へ移動
				tabStatus.IsEnable = false;
				tabStatus.ButtonImage.sprite = SpriteTabActive;
				tabStatus.OverlaySprite.sprite = SpriteTabActive;
				Vector2 statusTabPos = tabStatus.GetComponent<RectTransform>().anchoredPosition;
				statusTabPos.y = 40.0f;
				tabStatus.GetComponent<RectTransform>().anchoredPosition = statusTabPos;

				transform.Find("popup/statusArea").gameObject.SetActive(true);
				transform.Find("popup/skillArea").gameObject.SetActive(false);
			}
			break;
		case StatusAreaState.Skill:
			{
				// ステータスのタブを有効化して、ボタンを手前にセット
				tabStatus.IsEnable = true;
				tabStatus.ButtonImage.sprite = SpriteTabInActive;
				tabStatus.OverlaySprite.sprite = SpriteTabInActive;
				Vector2 statusTabPos = tabStatus.GetComponent<RectTransform>().anchoredPosition;
				statusTabPos.y = 38.0f;
				tabStatus.GetComponent<RectTransform>().anchoredPosition = statusTabPos;

				// スキルのタブを非活性化して、ボタンを後方へ移動
				tabSkill.IsEnable = false;
				tabSkill.ButtonImage.sprite = SpriteTabActive;
				tabSkill.OverlaySprite.sprite = SpriteTabActive;
				Vector2 skillTabPos = tabSkill.GetComponent<RectTransform>().anchoredPosition;
				skillTabPos.y = 40.0f;
				tabSkill.GetComponent<RectTransform>().anchoredPosition = skillTabPos;

				transform.Find("popup/skillArea").gameObject.SetActive(true);
				transform.Find("popup/statusArea").gameObject.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// ユニット詳細情報を再ロードする
	/// </summary>
	/// <returns>The unit detail.</returns>
	private void ReloadUnitDetail()
	{
		// SetUnitDetail and SetEquipList both read selectedUnit; SetEquipBtnInactiveAll runs last
		// so it acts on the slots after SetEquipList refreshes them.
		SetUnitDetail();
		SetEquipList();
		SetButtonsLock();

		SetEquipBtnInactiveAll();
	}

	private bool UpdateResourceLoadingPhase()
	{
		switch (resourceLoadStep)
		{
		// Shows the load panel and starts the asset bundle preload once, then waits.
		case ResourceLoadStep.GetData:
			loadPanel.ShowUp(0);
			CharaInfoResources.StartPreloadAssetBundles();
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;

		case ResourceLoadStep.WaitResponce:
			// Polled once per frame until the preload reports finished.
			if (CharaInfoResources.IsPreloadFinished())
			{
				resourceLoadStep = ResourceLoadStep.End;
			}
			break;

		case ResourceLoadStep.End:
			loadPanel.Hide(0);
			// Resets to GetData before returning true, so the next page load preloads from the
			// start.
			resourceLoadStep = ResourceLoadStep.GetData;
			return true;
		}

		return false;
	}
}
