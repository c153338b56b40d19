/*
 * Runs a popup in which the player picks a replacement item for one equipment slot of a unit.
 * Update drives a phase machine: PopupIn moves to LoadData, where UpdateLoadingPhase posts a list
 * request and parses the reply. ResourceDataLoad then preloads asset bundles, after which the list
 * is filtered, sorted and paged onto eight fixed rows and five page buttons built in Start. The
 * EquipmentPopup phase polls buttons each frame, the sort phase waits on a child sort popup, and
 * Finish plays the out animation until AnimationEnd_EquipmentPopupOut leads to IsClose. Init
 * supplies the slot and current item used by the request, so it must run before the LoadData
 * phase.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// Uses the Animator, UnitOrganizationBtnLockManager and EquipmentResourceManager on its own
/// GameObject, and finds UI children by the fixed paths listArea, sourceArea and resultArea under
/// its transform.
/// </summary>
public class EquipmentPopup : MonoBehaviour {

	//////////////////////////////
	// サービス
	private WWWManager netManager;
	private WWWDef.APIType api;

	/////////////////////////////
	// ビュー状態
	// ビュー状態列挙型
	public enum ViewPhase {
		/// <summary>
		/// Idle phase reached after FinishWait; Update does nothing more once here.
		/// </summary>
		None = -1,			// 無効
		PopupIn,			// ポップアップイン
		LoadData,			// データ取得待ち
		EquipmentPopup,		// 確認ポップアップ
		ViewEquipmentsSortPopup,	// ソートポップアップ表示
		Finish,				// 終了処理
		/// <summary>
		/// Left only when AnimationEnd_EquipmentPopupOut is called; Update itself never advances
		/// this phase.
		/// </summary>
		FinishAnimation,	// 終了アニメーション待ち
		FinishWait,			// 終了待ち
	}
	// 装備一覧画面の状態
	private ViewPhase currentViewPhase;
	// ビュー状態バックアップ
	private ViewPhase currentViewPhaseBackup;

	/////////////////////////////
	// フラグ
	private bool isClose;
	/// <summary>
	/// Set true by the FinishWait phase, so an owner can poll it to learn that the popup has
	/// finished and Select is final.
	/// </summary>
	public bool IsClose {
		get { return isClose; }
		set { isClose = value; }
	}
	// 選択されたボタン
	private UODef.SelectedPopUpBtn select;
	/// <summary>
	/// Yes when the decide button ends the popup; No when the back button is pressed or the list
	/// request fails.
	/// </summary>
	public UODef.SelectedPopUpBtn Select {
		get { return select; }
	}

	/////////////////////////////
	// 共通
	// アニメーション
	Animator animator;
	// ロック管理
	UnitOrganizationBtnLockManager btnLockManager;
	/// <summary>
	/// Looked up lazily; GetComponent is repeated on each access while no component has been found.
	/// </summary>
	UnitOrganizationBtnLockManager BtnLockManager {
		get{
			if(btnLockManager == null) {
				btnLockManager = this.GetComponent<UnitOrganizationBtnLockManager>();
			}
			return btnLockManager;
		}
	}
	// ソートデータ
	GameObject sortDataObj;
	/// <summary>
	/// Found by object name and used only as a presence check before the SortData singleton is read
	/// or written.
	/// </summary>
	GameObject SortDataObj {
		get {
			if(sortDataObj == null) {
				sortDataObj = GameObject.Find("SortData");
			}
			return sortDataObj;
		}
	}
	// リソース
	EquipmentResourceManager resResourceManager;
	/// <summary>
	/// Lazy lookup, like BtnLockManager; ResourceDataLoad uses it for the asset bundle preload.
	/// </summary>
	public EquipmentResourceManager ResourceManager {
		get { 
			if(resResourceManager == null) {
				resResourceManager = GetComponent<EquipmentResourceManager>();
			}
			return resResourceManager;
		}
	}

	/////////////////////////////
	// ソート変更関係
	[SerializeField] private SortBtn btnSort = null;

	/////////////////////////////
	// 各種ボタン
	// 前ページへボタン
	[SerializeField] UGUIMenuButton btnPrev = null;
	// 次ページへボタン
	[SerializeField] UGUIMenuButton btnNext = null;
	// 確認ポップアップのいいえボタン
	[SerializeField] UGUIMenuButton btnPopupNo = null;
	// 確認ポップアップのはいボタン
	[SerializeField] BtnEquipmentPopupYes btnPopupYes = null;
	// 装備中表示/非表示切換ボタン
	[SerializeField] UGUIMenuButton btnDispEquipped = null;

	//////////////////////////////
	// 現在装備パネル
	[SerializeField] Image changeEquipmentKindIcon = null;
	[SerializeField] Text changeEquipmentKindStr = null;
	[SerializeField] Text changeEquipmentNameStr = null;
	[SerializeField] Text resultPanelTitle = null;
	[SerializeField] GameObject arrowObj = null;

	//////////////////////////////
	// 選択中の装備パネル
	[SerializeField] Image selectedEquipmentPanel = null;

	[SerializeField] Image selectedEquipmentKindIcon = null;
	[SerializeField] Text selectedEquipmentKindStr = null;
	[SerializeField] Text selectedEquipmentNameStr = null;

	//////////////////////////////
	// 共通パラメータ
	[SerializeField] Text commonParamStr1 = null;
	[SerializeField] Text commonParamStr2 = null;
	[SerializeField] Text commonParamStr3 = null;
	[SerializeField] Text commonParamStr4 = null;
	[SerializeField] Text commonParamStr5 = null;
	[SerializeField] Text commonParamStr6 = null;
	
	// 武器パラメータ
	[SerializeField] Text weaponParamCostStr = null;
	[SerializeField] Text weaponParamRangeShortStr = null;
	[SerializeField] Text weaponParamRangeLongStr = null;
	
	// 兵装パラメータ
	[SerializeField] Text VehicleParamCostStr = null;
	[SerializeField] Text VehicleKindStr1 = null;
	[SerializeField] Text VehicleKindStr2 = null;

	// 装甲パラメータ
	[SerializeField] Text ArmorParamCostStr = null;
	[SerializeField] Text ArmorInfoStr = null;

	// 道具パラメータ
	[SerializeField] Text ItemEffectStr = null;

	// 各装備画面の座標定数
	private const float startX = -285.8922f;	// 部隊アイテムリストの左端X座標
	/// <summary>
	/// Row i sits at startY + yGap * i, so row 0 is at y 169.5 and row 7 at 169.5 - 7 * 65.6 =
	/// -289.7.
	/// </summary>
	private const float startY = 169.5f;		// 部隊アイテムリストの上端Y座標
	private const float yGap = -65.6f;			// 部隊アイテムリストのY座標間隔

	// 選択状態を示す定数
	private const int selectedEquipmentUidNone = -1;		// 選択されていない状態

	// ページャ座標
	private const float PagerStartX = -129f; 		// ページ遷移ボタン集合の開始X座標
	/// <summary>
	/// Numbered page button i sits at x = -129 + 56 * i, so the five buttons run from -129 to 95;
	/// the head and tail jump buttons are placed outside that span at -185 and 151.
	/// </summary>
	private const float PagerStartY = 3.2f;		// ページ遷移ボタン集合のY座標
	private const float PagerStartXGap = 56f;		// ページ遷移ボタン集合のX座標間隔

	// 装備データリスト
	private BattalionMember equipmentJSONData;
	/// <summary>
	/// Holds arms_list from the parsed reply unchanged; equipmentDataList is rebuilt from it
	/// whenever the equipped filter changes, and only equipmentDataList is sorted and paged.
	/// </summary>
	private List<BattalionUnit_Equip_Arms> equipmentDataListAll;
	private List<BattalionUnit_Equip_Arms> equipmentDataList;

	// 現在の装備データ
	private BattalionUnit_Equip_Arms changeEquipmentData;

	// 装備スロット区分
	private int slotType;
	// 装備スロット番号
	private int slotIdx;
	/// <summary>
	/// Slot number from Init; this class only stores and exposes it.
	/// </summary>
	public int SlotIdx {
		get { return slotIdx; }
	}

	// 装備一覧に並んでいる装備オブジェクトのリスト
	private List<EquipmentObj> equipments = new List<EquipmentObj>();
	public List<EquipmentObj> Equipments {
		get { return equipments; }
	}

	// 選択されている装備オブジェクト
	private EquipmentObj selectedEquipmentObj;
	public EquipmentObj SelectedEquipmentObj {
		get { return selectedEquipmentObj; }
		// Stores a newly constructed EquipmentObj built from the given value, not the given
		// reference itself.
		set { selectedEquipmentObj = new EquipmentObj(value); }
	}
	// 選択されている装備UID
	private int selectedEquipmentUid;

	// 選択された部隊データ
	private BattalionMember selectedUnit;
	public BattalionMember SelectedUnit {
		get { return selectedUnit; }
	}

	// 装備中表示/非表示フラグ
	private bool isDispEquipped;

	// レスポンスを受けているフリをする動作モードフラグ
	public bool noConnectingMode = false;

	//-------------------------
	// ページャ関連
	// 最後のページ番号
	private int maxPage;
	// 現在何ページ目を表示しているか(0を起点とする)
	private int pageIndex;
	// パラメータ表示色
	private Color32 paramNormalColor = new Color32(255, 255, 255, 255);		// 通常
	/// <summary>
	/// Cyan marks a better value and orange-red a worse one; MakeParam swaps the two for cost and
	/// reload, where a higher number is worse.
	/// </summary>
	private Color32 paramPlusColor = new Color32(50, 255, 248, 255);		// ステータスアップ
	private Color32 paramMinusColor = new Color32(255, 112, 68, 255);		// ステータスダウン

	// ページ番号ボタンのリスト
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
	public List<PagerGuideBtn> PagerGuideBtn {
		get { return pagerGuideBtn; }
	}
	/// <summary>
	/// Jump buttons to the first and last page, shown by ReloadPagerGuideBtn only when more than
	/// five pages exist.
	/// </summary>
	PagerGuideBtn pagerGuideHeadBtn;
	PagerGuideBtn pagerGuideTailBtn;

	/////////////////////////////
	// ソートポップアップ
	// ソートポップアップのオブジェクト
	private GameObject sortPopupObj;
	// 選択されているソート
	private int sortType;
	/// <summary>
	/// Receives the sort popup's choice; CloseSortPopup compares it with sortType to decide whether
	/// to re-sort.
	/// </summary>
	private int sortTypeNew;
	public int SortTypeNew {
		get { return sortTypeNew; }
		set { sortTypeNew = value; }
	}

	// ロードフェイズ
	private enum LoadStep{
		GetData,
		WaitResponce,
		LoadingEnd,
		End,
	}
	/// <summary>
	/// Starts at GetData, the first member, and returns to GetData after End so that the same steps
	/// can run again.
	/// </summary>
	private LoadStep loadStep;

	// 装備資源読み込みフレーム
	public enum EqResourceLoadStep{
		getData,
		waitResponce,
		receiveData,
		initData,
	}
	/// <summary>
	/// Starts at getData, the first member; receiveData resets it to initData, so every later run
	/// spends one extra call passing through initData.
	/// </summary>
	private EqResourceLoadStep eqStep;

	/// <summary>
	/// Chooses how MakeParam colours a difference and whether a bullet count is shown as infinite.
	/// </summary>
	private enum ParamType{
		TypeNormal = 0,	// 通常
		TypeBallet = 1,	// 弾数
		TypeCost = 2,	// 消費補給
		TypeReload = 3,	// 再使用時間
	}

	// 初期化
	void Awake(){
		// サービスの掌握
		netManager = SingletonMonoBehaviour<WWWManager>.Instance;
		// ページ番号初期化
		pageIndex = 0;
	}

	// データ破棄
	void OnDestroy(){
		// Releases loaded assets that nothing references any more once the popup is destroyed.
		Resources.UnloadUnusedAssets();
	}

	// 開始処理
	void Start () {
        // Analytics計測
        UAEventSender.SendViewCallEvent(GetType().FullName);
		// 画面状態の更新
		currentViewPhase = ViewPhase.PopupIn;
		// アニメーションコンポーネント取得
		animator = this.GetComponent<Animator>();
		// 装備一覧パネルを生成
		MakeEquipmentListPanel();

		// ソート項目名
		transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = "";

		// ページャ生成処理
		MakePagerGuide();
	}

	// 初期化
	public void Init(BattalionUnit_Equip_Arms equip, int slot, int idx, BattalionMember unit){
		// 現在の装備データを格納
		changeEquipmentData = equip;
		// 装備対象のユニットデータを格納
		selectedUnit = unit;
		// 装備スロット区分を格納
		slotType = slot;
		// 装備スロット番号を格納
		slotIdx = idx;
		// 装備中表示フラグをON
		isDispEquipped = true;
		// 選択状態を解除
		selectedEquipmentUid = selectedEquipmentUidNone;
		// 決定ボタンを無効化する
		SetPopupYesEnable(false);
		// グレーアウト
		btnSort.IsUsed = true;
		// The sort button stays greyed out until loatSortType finds a stored sort choice for the
		// list's equipment kind.
		btnSort.IsEnable = false;
	}

	// ソートタイプ取得
	void loatSortType(WeaponDef.EquipKind type){
		// Reads the stored sort choice for the equipment kind from the SortData singleton. Only
		// when the SortData object exists and the kind is one of the four cases does the sort
		// button become usable; otherwise sortType keeps its earlier value and the button stays
		// disabled.
		bool isLoadType = false;
		if(SortDataObj != null) {
			switch(type){
				case WeaponDef.EquipKind.equip_kind_arms:		// 武器
					sortType = (int)SingletonMonoBehaviour<SortData>.Instance.armsSortID;
					isLoadType = true;
					break;
				case WeaponDef.EquipKind.equip_kind_vehicle:		// 兵装
					sortType = (int)SingletonMonoBehaviour<SortData>.Instance.vehicleSortID;
					isLoadType = true;
					break;
				case WeaponDef.EquipKind.equip_kind_armored:		// 装甲
					sortType = (int)SingletonMonoBehaviour<SortData>.Instance.armoredSortID;
					isLoadType = true;
					break;
				case WeaponDef.EquipKind.equip_kind_item:		// 道具
					sortType = (int)SingletonMonoBehaviour<SortData>.Instance.itemSortID;
					isLoadType = true;
					break;
			}
		}
		
		if(isLoadType){
			btnSort.IsUsed = false;
			btnSort.IsEnable = true;
		}
	}

	/// <summary>
	/// Writes sortType back into the SortData singleton under the same kind, so the next popup for
	/// that kind starts from this choice.
	/// </summary>
	void setSortType(WeaponDef.EquipKind type){
		if(SortDataObj != null) {
			switch(type){
			case WeaponDef.EquipKind.equip_kind_arms:		// 武器
				SingletonMonoBehaviour<SortData>.Instance.armsSortID = (UODef.EquipmentSortMenuList)sortType;
				break;
			case WeaponDef.EquipKind.equip_kind_vehicle:		// 兵装
				SingletonMonoBehaviour<SortData>.Instance.vehicleSortID = (UODef.EquipmentSortMenuList)sortType;
				break;
			case WeaponDef.EquipKind.equip_kind_armored:		// 装甲
				SingletonMonoBehaviour<SortData>.Instance.armoredSortID = (UODef.EquipmentSortMenuList)sortType;
				break;
			case WeaponDef.EquipKind.equip_kind_item:		// 道具
				SingletonMonoBehaviour<SortData>.Instance.itemSortID = (UODef.EquipmentSortMenuList)sortType;
				break;
			}
		}	
	}

	// 更新処理
	void Update () {
		// 画面の状態により処理分岐
		switch (currentViewPhase){
		// 初期状態
		case ViewPhase.None:
			// Nothing left to do after the popup has closed.
			break;
		// ポップアップイン演出再生
		case ViewPhase.PopupIn:
			// データロード待ち状態に遷移
			currentViewPhase = ViewPhase.LoadData;
			// Spends one frame in PopupIn before loading begins.
			break;
		// データロード待ち
		case ViewPhase.LoadData:
			// データロード
			if (UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaEquipList)) {
				// ロード完了後処理
				GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView> ().HideLoadCircle ();

				// 装備中表示/非表示フラグを装備中表示に設定
				isDispEquipped = true;
				// 装備中表示/非表示に応じたデータを生成
				MakeDispEquipmentData();
				// ページャーの初期化
				// - 装備一覧を生成
				SetPagerGuide(equipmentDataList.Count, 8, 5);
				// 現在装備パネルをセット
				SetSourcePanel();
				// 選択中の装備パネルをセット
				selectedEquipmentPanel.GetComponent<Image>().sprite = Resources.Load<Sprite>(UODef.GetEquipmentBasePanel(equipmentJSONData.type));
				// Without a current item the result area stays hidden and SetSourcePanel has
				// already shown the empty state. By this point SetPagerGuide has set maxPage from
				// the filtered count, which the ChangePage calls made by DoSort and the line after
				// it depend on.
				if(changeEquipmentData != null){
					// 変更後装備パネルをセット
					InitResultArea(changeEquipmentData);
				}

				// 装備データをソート
				DoSort();

				// 初期はページ番号0の装備一覧を表示
				ChangePage(pageIndex);

				// 画面状態の更新
				currentViewPhase = ViewPhase.EquipmentPopup;
			}
			// Until UpdateLoadingPhase returns true, this phase is re-entered every frame.
			break;
		// 部隊変更確認状態
		case ViewPhase.EquipmentPopup:
			// ボタンロック処理を更新
			BtnLockManager.CheckIsBlink();

			// ソート変更開始
			if(btnSort.ClickAction()) {
				// Switches to the sort phase; the return ends this frame so that no other button
				// is handled.
				OpenSortPopup();
				return;
			}

			// 装備中のものを表示/非表示ボタン
			if(btnDispEquipped.ClickAction()) {
				// 装備中のものを表示/非表示を変更
				ChangeDispEquipped();
				return;
			}
			
			// 装備リスト
			int i = 0;
			// The first clicked row is loaded into the result area; the break leaves only this
			// loop, so the pager and decide checks below still run in the same frame.
			foreach(EquipmentObj e in equipments) {
				if(e.btnSelect.ClickAction()) {
					ReloadResultArea(e);
					break;
				}
				i++;
			}
			
			// ページャ直指定ボタン
			if(pagerGuideHeadBtn.ClickAction()) {
				PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
				break;
			}
			if(pagerGuideTailBtn.ClickAction()) {
				PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
				break;
			}

			// ページャー - ページ戻るボタン
			if(btnPrev.ClickAction()) {
				PushPagerBtn(UODef.PagerBtn.Prev);
				return;
			}
			
			// ページャー - ページ送りボタン
			if(btnNext.ClickAction()) {
				PushPagerBtn(UODef.PagerBtn.Next);
				return;
			}
			
			// 決定ボタン
			if(btnPopupYes.ClickAction()) {
				select = UODef.SelectedPopUpBtn.Yes;
				// 画面状態の更新
				currentViewPhase = ViewPhase.Finish;
				break;
			}
			
			// 戻るボタン
			if(btnPopupNo.ClickAction()) {
				PushPopupYesNo(UODef.SelectedPopUpBtn.No);
				return;
			}

			// ページャ直指定ボタン
			foreach(PagerGuideBtn pgb in PagerGuideBtn) {
				if(pgb.ClickAction()) {
					PushPagerGuideBtn(pgb.PageNo);
					break;
				}
			}
			break;


		// Waits for the sort popup to set its IsClose, then copies its SortType before
		// CloseSortPopup destroys the popup object.
		case ViewPhase.ViewEquipmentsSortPopup:
			// ソートポップアップ処理
			if(sortPopupObj != null && sortPopupObj.GetComponent<UnitSortPopup>().IsClose == true){
				SortTypeNew = sortPopupObj.GetComponent<UnitSortPopup>().SortType;
				// ソートポップアップを閉じる
				CloseSortPopup(sortPopupObj.GetComponent<UnitSortPopup>().Select);
			}
			break;

		// 終了中
		case ViewPhase.Finish:
			// Plays the out animation once and moves straight on, so the animation is not
			// restarted on later frames.
			animator.Play ("EquipmentPopupOut");
			// 画面状態の更新
			currentViewPhase = ViewPhase.FinishAnimation;
			break;
		// 終了中のアニメーション待ち
		case ViewPhase.FinishAnimation:
			break;
		// 終了待ち
		case ViewPhase.FinishWait:
			// 画面状態の更新
			currentViewPhase = ViewPhase.None;
			// 終了
			IsClose = true;
			// Phase None stops further processing and IsClose signals the owner.
			break;
		}
	}

	// 装備一覧パネルを生成
	private void MakeEquipmentListPanel() {
		// Eight rows match the eight items per page used by ChangePage and SetPagerGuide.
		for (int i = 0; i < 8; i++) {
			EquipmentObj b = Instantiate<EquipmentObj>(Resources.Load<EquipmentObj>("Prefabs/UnitOrganizationView/Organization/Equipment"));
			GameObject listArea = base.gameObject.transform.FindChild("listArea").gameObject;
			b.transform.SetParent(listArea.transform);			// 親オブジェクトに格納
			b.transform.localPosition = new Vector3(startX, startY + (yGap * i), 0);
			b.transform.localScale = Vector3.one;

			// Rows stay hidden until ChangePage fills them.
			b.gameObject.SetActive(false);		// 停止状態で初期化
			equipments.Add(b);
		}
	}

	// 装備中表示/非表示に応じた装備データ作成
	private void MakeDispEquipmentData(){
		// When equipped items are shown the whole list is used; otherwise only entries with eq_flg
		// == 0 are kept, so 12 items of which 3 have a nonzero eq_flg leave 9.
		if(isDispEquipped){
			// A new list is built so that equipmentDataList and equipmentDataListAll are separate
			// list objects.
			equipmentDataList = new System.Collections.Generic.List<BattalionUnit_Equip_Arms>(equipmentDataListAll);
		}else{
			equipmentDataList = new List<BattalionUnit_Equip_Arms>();
			foreach(BattalionUnit_Equip_Arms b in equipmentDataListAll){
				if(b.eq_flg == 0){
					equipmentDataList.Add(b);
				}
			}
		}
	}
	
	// 装備中表示/非表示切換
	private void ChangeDispEquipped() {
		
		// フラグを反転
		isDispEquipped = !isDispEquipped;
		
		// アイコンのON/OFF切換
		transform.FindChild("listArea/equippedIcon").gameObject.SetActive(isDispEquipped);
		
		// 装備データ再生成
		MakeDispEquipmentData();
		// ページャを再生成
		SetPagerGuide(equipmentDataList.Count, 8, 5);
		// ページ番号が範囲外なら最終ページに合わせる
		if(pageIndex >= maxPage){
			// Keeps the page in range once the list shrinks: 20 items on page index 2 (3 pages)
			// drop to 10 items and 2 pages, so the index becomes 1.
			pageIndex = maxPage - 1;
		}
		// 装備データをソートして現在のページを表示
		DoSort();
	}
	
	// ページ変更処理
	private void ChangePage(int pageNo) {
		
		// ページに表示するリストのデータ数
		int pageCount = 8;	// 1ページのリスト数が8までの為、8で初期化
		// 表示するリストデータ数
		int dataCount = equipmentDataList.Count - (pageNo * 8);
		// On the last page fewer than eight rows are filled: with 19 items, page 2 gives 19 - 16 =
		// 3 rows taken from indexes 16 to 18; an empty list gives 0 rows.
		if(dataCount < 8){
			pageCount = equipmentDataList.Count - (8 * pageNo);
		}
		
		// 配列の参照開始インデックス位置
		int dataListIdx = 8 * pageNo;
		
		// データをリセット
		for(int i=0; i<8; i++){
			// Every row is cleared and hidden first, so nothing from the previous page stays
			// visible.
			equipments[i].ClearEquipDetail();
			equipments[i].gameObject.SetActive(false);
		}
		
		for(int j=0; j<pageCount; j++){
			// ページ番号に応じた装備リスト表示データを格納する
			equipments[j].SetEquipData(equipmentDataList[dataListIdx + j], equipmentJSONData.type);
			equipments[j].MakeEquipDetail();
			equipments[j].gameObject.SetActive(true);
		}

		// 装備中の装備にフレーム表示する
		setSelectedEquipmentFrame();
		
		// Prev/Next ボタンの表示制御
		ReloadPrevNextBtn();
		// Pagerのロード
		ReloadPagerGuideBtn();
	}
	
	// ページャボタン押下時の処理
	public void PushPagerBtn(UODef.PagerBtn btn){
		// Next/Prevボタンによるページ番号操作
		if(btn == UODef.PagerBtn.Next){
			// The index is not clamped here; ReloadPrevNextBtn deactivates the Prev and Next
			// objects on the first and last page.
			pageIndex++;
		}else if(btn == UODef.PagerBtn.Prev){
			pageIndex--;
		}
		// ページ変更する
		ChangePage(pageIndex);
	}
	
	// Prev/Nextボタンの再ロード処理
	private void ReloadPrevNextBtn() {
		// Uses the current fields; the overload below takes them as arguments.
		ReloadPrevNextBtn(this.maxPage, this.pageIndex);
	}
	// Prev/Nextボタンの再ロード処理
	private void ReloadPrevNextBtn(int maxPage, int pageIndex) {
		// 一番端ページの場合に"戻る"/"進む"ボタンを非表示
		if(pageIndex == 0) {	// 最初のページ
			transform.FindChild("listArea/PagerPrevBtn").gameObject.SetActive(false);
		}else {
			transform.FindChild("listArea/PagerPrevBtn").gameObject.SetActive(true);
		}
		// With a single page both checks match page 0, so Prev and Next are hidden together.
		if(pageIndex == maxPage-1) {	// 最後のページ
			transform.FindChild("listArea/PagerNextBtn").gameObject.SetActive(false);
		}else {
			transform.FindChild("listArea/PagerNextBtn").gameObject.SetActive(true);
		}
	}
	
	// 現在装備パネルロード処理
	private void SetSourcePanel() {

		// A current item shows its kind icon, kind label and name; an empty slot shows the
		// sourceNone object instead.
		if(changeEquipmentData != null){
			// 装備が選択されている時は表示
			transform.FindChild("sourceArea/sourceInfoPanel").gameObject.SetActive(true);
			// 現在装備中の装備種別アイコン
			changeEquipmentKindIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath((int)equipmentJSONData.type, changeEquipmentData.kind));
			// 現在装備中の装備種別ラベル
			changeEquipmentKindStr.text = WeaponDef.GetEquipKindStr((int)equipmentJSONData.type, changeEquipmentData.kind);
			// 現在装備中の装備名
			changeEquipmentNameStr.text = changeEquipmentData.name;
		}else{
			// 装備中の装備が無いときは表示
			transform.FindChild("sourceArea/sourceNone").gameObject.SetActive(true);
		}
	}
	
	// 装備パネル再ロード処理
	public void ReloadResultArea(EquipmentObj equipment) {
		// 装備オブジェクトを格納
		SelectedEquipmentObj = equipment;
		// 選択された装備UIDを格納
		selectedEquipmentUid = equipment.EquipArmsData.uid;
		// 変更後装備見出しロード
		resultPanelTitle.text = "変更後の装備詳細";
		// 変更後装備ウィンドウ表示
		transform.FindChild("resultArea/equipBase").gameObject.SetActive(true);
		// Resets the three result panels to opaque white now that a row has been picked.
		transform.FindChild("resultArea/resultPanel_name").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		transform.FindChild("resultArea/resultPanel").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		transform.FindChild("resultArea/resultPanel_in").GetComponent<Image>().color = new Color32(255, 255, 255, 255);
		
		// 装備種別アイコンロード
		selectedEquipmentKindIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(equipment.EquipmentType, equipment.EquipArmsData.kind));
		// 装備種別ラベルロード
		selectedEquipmentKindStr.text = WeaponDef.GetEquipKindStr(equipment.EquipmentType, equipment.EquipArmsData.kind);
		// 選択装備名ロード
		selectedEquipmentNameStr.text = equipment.EquipArmsData.name;

		// The comparison base from MakeBaseData is the current item when one exists and otherwise
		// zeroed stats, so against an empty slot each difference equals the new value.
		BattalionUnit_Equip_Arms unitData = new BattalionUnit_Equip_Arms();
		unitData = MakeBaseData();

		// 装備パラメータロード
		switch(equipmentJSONData.type){
		// The list type picks the panel: 1 weapon, 2 vehicle, 3 armor and 4 item, matching the
		// paths activated in each case.
		case 1:		// 武器
			transform.FindChild("resultArea/equipBase/paramBaseWeapon").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramWeapon").gameObject.SetActive(true);
			
			// Cost is passed as TypeCost, so a higher cost shows in the worse colour.
			weaponParamCostStr = MakeParam(weaponParamCostStr, unitData.add_cost_amn, equipment.EquipArmsData.add_cost_amn, ParamType.TypeCost);
			
			// 射程・近
			weaponParamRangeShortStr = MakeParam(weaponParamRangeShortStr, unitData.range_short, equipment.EquipArmsData.range_short);
			// 射程・遠
			weaponParamRangeLongStr = MakeParam(weaponParamRangeLongStr, unitData.range_long, equipment.EquipArmsData.range_long);
			// 共通パラメータ
			commonParamStr1 = MakeParam(commonParamStr1, unitData.atk_sol_max, equipment.EquipArmsData.atk_sol_max);
			commonParamStr2 = MakeParam(commonParamStr2, unitData.atk_amr_max, equipment.EquipArmsData.atk_amr_max);
			commonParamStr3 = MakeParam(commonParamStr3, unitData.atk_fly_max, equipment.EquipArmsData.atk_fly_max);
			commonParamStr4 = MakeParam(commonParamStr4, unitData.hit, equipment.EquipArmsData.hit);
			// Bullet uses TypeBallet, so a count of 999 or more is shown as the infinity sign.
			commonParamStr5 = MakeParam(commonParamStr5, unitData.bullet, equipment.EquipArmsData.bullet, ParamType.TypeBallet);
			commonParamStr6 = MakeParam(commonParamStr6, unitData.reload, equipment.EquipArmsData.reload, ParamType.TypeReload);
			break;
			
		case 2:		// 兵装
			transform.FindChild("resultArea/equipBase/paramBaseVehicle").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramVehicle").gameObject.SetActive(true);

			// Fuel cost is also treated as a cost; the two class labels show the unit's current
			// class and the class the vehicle would give.
			VehicleParamCostStr = MakeParam(VehicleParamCostStr, unitData.cost_fuel, equipment.EquipArmsData.cost_fuel, ParamType.TypeCost);

			// 種別・変更前
			VehicleKindStr1.text = UODef.GetUnitClassStr(selectedUnit.cls);
			
			// 種別・変更後
			VehicleKindStr2.text = UODef.GetUnitClassStr(equipment.EquipArmsData.cls);
			
			// 共通パラメータ
			commonParamStr1 = MakeParam(commonParamStr1, unitData.move, equipment.EquipArmsData.move);
			commonParamStr2 = MakeParam(commonParamStr2, unitData.add_def, equipment.EquipArmsData.add_def);
			commonParamStr4 = MakeParam(commonParamStr4, unitData.add_avo, equipment.EquipArmsData.add_avo);
			break;
			
		case 3:		// 装甲
			transform.FindChild("resultArea/equipBase/paramBaseArmor").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramArmor").gameObject.SetActive(true);

			// Armor shows fuel cost, the item's description text, defense and evasion.
			ArmorParamCostStr = MakeParam(ArmorParamCostStr, unitData.cost_fuel, equipment.EquipArmsData.cost_fuel, ParamType.TypeCost);

			// 解説
			ArmorInfoStr.text = equipment.EquipArmsData.info;

			// 共通パラメータ
			commonParamStr2 = MakeParam(commonParamStr2, unitData.add_def, equipment.EquipArmsData.add_def);
			commonParamStr5 = MakeParam(commonParamStr5, unitData.add_avo, equipment.EquipArmsData.add_avo);
			break;
			
		case 4:		// 道具
			// The item kind uses the Amulet panel objects and shows the effect text, defense and
			// evasion.
			transform.FindChild("resultArea/equipBase/paramBaseAmulet").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramAmulet").gameObject.SetActive(true);

			// 解説
			ItemEffectStr.text = equipment.EquipArmsData.info;

			// 共通パラメータ
			commonParamStr1 = MakeParam(commonParamStr1, unitData.add_def, equipment.EquipArmsData.add_def);
			commonParamStr4 = MakeParam(commonParamStr4, unitData.add_avo, equipment.EquipArmsData.add_avo);
			break;

		}
		
		// 決定ボタン有効値
		SetPopupYesEnable(true);

		// 装備中の装備にフレーム表示する
		setSelectedEquipmentFrame();
	}
	
	// 装備変更確認パネルのロード処理
	public void InitResultArea(BattalionUnit_Equip_Arms equipmentData) {
		// 装備ウィンドウ表示
		transform.FindChild("resultArea/equipBase").gameObject.SetActive(true);
		// 現在装備見出しロード
		resultPanelTitle.text = "現在の装備詳細";
		
		// 装備種別アイコンロード
		selectedEquipmentKindIcon.GetComponent<Image>().sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath((int)equipmentJSONData.type, equipmentData.kind));
		// 装備種別ラベルロード
		selectedEquipmentKindStr.text = WeaponDef.GetEquipKindStr((int)equipmentJSONData.type, equipmentData.kind);
		// 選択装備名ロード
		selectedEquipmentNameStr.text = equipmentData.name;
		
		// Shows the current item against MakeBaseData. It is called only with changeEquipmentData,
		// which MakeBaseData also returns as the base, so every value compares equal and shows ±0
		// in the normal colour.
		BattalionUnit_Equip_Arms baseData = new BattalionUnit_Equip_Arms();
		baseData = MakeBaseData();
		// 装備パラメータロード
		switch(equipmentJSONData.type){
		case 1:		// 武器
			transform.FindChild("resultArea/equipBase/paramBaseWeapon").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramWeapon").gameObject.SetActive(true);
			
			// The same fields and panels as the weapon case in ReloadResultArea.
			weaponParamCostStr = MakeParam(weaponParamCostStr, baseData.add_cost_amn, equipmentData.add_cost_amn, ParamType.TypeCost);
			
			// 射程・近
			weaponParamRangeShortStr = MakeParam(weaponParamRangeShortStr, baseData.range_short, equipmentData.range_short);
			// 射程・遠
			weaponParamRangeLongStr = MakeParam(weaponParamRangeLongStr, baseData.range_long, equipmentData.range_long);

			// 共通パラメータ
			commonParamStr1 = MakeParam(commonParamStr1, baseData.atk_sol_max, equipmentData.atk_sol_max);
			commonParamStr2 = MakeParam(commonParamStr2, baseData.atk_amr_max, equipmentData.atk_amr_max);
			commonParamStr3 = MakeParam(commonParamStr3, baseData.atk_fly_max, equipmentData.atk_fly_max);
			commonParamStr4 = MakeParam(commonParamStr4, baseData.hit, equipmentData.hit);
			commonParamStr5 = MakeParam(commonParamStr5, baseData.bullet, equipmentData.bullet, ParamType.TypeBallet);
			commonParamStr6 = MakeParam(commonParamStr6, baseData.reload, equipmentData.reload);
			break;
			
		case 2:		// 兵装
			transform.FindChild("resultArea/equipBase/paramBaseVehicle").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramVehicle").gameObject.SetActive(true);

			// Vehicle fields mirror ReloadResultArea, but this time they compare the current item
			// with itself.
			VehicleParamCostStr = MakeParam(VehicleParamCostStr, baseData.cost_fuel, equipmentData.cost_fuel, ParamType.TypeCost);

			// 種別・変更前
			VehicleKindStr1.text = UODef.GetUnitClassStr(selectedUnit.cls);
			
			// 種別・変更後
			VehicleKindStr2.text = UODef.GetUnitClassStr(equipmentData.cls);
			
			// 共通パラメータ
			commonParamStr1 = MakeParam(commonParamStr1, baseData.move, equipmentData.move);
			commonParamStr2 = MakeParam(commonParamStr2, baseData.add_def, equipmentData.add_def);
			commonParamStr4 = MakeParam(commonParamStr4, baseData.add_avo, equipmentData.add_avo);
			break;
			
		case 3:		// 装甲
			transform.FindChild("resultArea/equipBase/paramBaseArmor").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramArmor").gameObject.SetActive(true);

			// Armor fields as in ReloadResultArea.
			ArmorParamCostStr = MakeParam(ArmorParamCostStr, baseData.cost_fuel, equipmentData.cost_fuel, ParamType.TypeCost);

			// 解説
			ArmorInfoStr.text = equipmentData.info;

			// 共通パラメータ
			commonParamStr2 = MakeParam(commonParamStr2, baseData.add_def, equipmentData.add_def);
			commonParamStr5 = MakeParam(commonParamStr5, baseData.add_avo, equipmentData.add_avo);
			break;
			
		case 4:		// 道具
			// Item fields as in ReloadResultArea.
			transform.FindChild("resultArea/equipBase/paramBaseAmulet").gameObject.SetActive(true);
			transform.FindChild("resultArea/equipBase/paramAmulet").gameObject.SetActive(true);
		
			// 解説
			ItemEffectStr.text = equipmentData.info;

			// 共通パラメータ
			commonParamStr1 = MakeParam(commonParamStr1, baseData.add_def, equipmentData.add_def);
			commonParamStr4 = MakeParam(commonParamStr4, baseData.add_avo, equipmentData.add_avo);
			break;

		}

		// 決定ボタン無効
		SetPopupYesEnable(false);
	}

	/// <summary>
	/// Shorthand for a plain stat, where a higher value counts as better.
	/// </summary>
	private Text MakeParam(Text text, int basePrm, int newPrm) {
		return MakeParam(text, basePrm, newPrm, ParamType.TypeNormal);
	}

	/// <summary>
	/// Colours and formats one value against its base. Base 10 and new 14 give the better colour
	/// and "14(+4)"; a cost going from 3 to 5 gives the worse colour and "5(+2)"; equal values of 7
	/// give "7(±0)". A bullet count of 999 or more replaces the whole text with the infinity sign.
	/// </summary>
	private Text MakeParam(Text text, int basePrm, int newPrm, ParamType type) {
		// 比較結果に応じて色付け
		if(newPrm > basePrm) {		// ステータスアップ
			if(type == ParamType.TypeCost || type == ParamType.TypeReload){
				text.color = paramMinusColor;
			}else{
				text.color = paramPlusColor;
			}
		} else if (newPrm < basePrm) {	// ステータスダウン
			if(type == ParamType.TypeCost || type == ParamType.TypeReload){
				text.color = paramPlusColor;
			}else{
				text.color = paramMinusColor;
			}
		} else if (newPrm == basePrm) {	// ステータスのまま
			text.color = paramNormalColor;
		}

		// 新ステータスセット
		text.text = newPrm.ToString();
		text.text += "(";
		if(newPrm > basePrm) {
			text.text += "+";
			text.text += (newPrm - basePrm);
		} else if (newPrm < basePrm) {
			text.text += "-";
			text.text += (basePrm - newPrm);
		} else if (newPrm == basePrm) {
			text.text += "±";
			text.text += (basePrm - newPrm);
		}
		text.text += ")";
		if(type == ParamType.TypeBallet && newPrm >= 999){
			text.text = "∞";
		}
		// Returns the same Text it was given, so callers that assign the result back to their
		// field leave that field unchanged.
		return text;
	}
	
	// 装備データの基本データ作成
	private BattalionUnit_Equip_Arms MakeBaseData() {
		// Builds the comparison base that ReloadResultArea and InitResultArea diff against.
		BattalionUnit_Equip_Arms baseData = new BattalionUnit_Equip_Arms();

		baseData.eq_flg = 0;
		baseData.eq_uid = 0;

		// slotType decides which group of stat fields is set to zero.
		switch(slotType){
			case 1:
				baseData.add_cost_amn = 0;
				baseData.range_short = 0;
				baseData.range_long = 0;
				baseData.atk_sol_max = 0;
				baseData.atk_amr_max = 0;
				baseData.atk_fly_max = 0;
				baseData.hit = 0;
				baseData.bullet = 0;
				baseData.reload = 0;
				break;
			case 2:
				baseData.vid = 0;
				baseData.cls = 0;
				baseData.cost_fuel = 0;
				baseData.move = 0;
				baseData.add_def = 0;
				baseData.add_avo = 0;
				baseData.add_slot = 0;
				baseData.se = 0;
				break;
			case 3:
				baseData.aid = 0;
				baseData.eff_val1 = 0;
				baseData.eff_val2 = 0;
				baseData.eff_val3 = 0;
				baseData.vanish = 0;
				baseData.rpa_stl = 0;
				break;
			case 4:
				baseData.iid = 0;
				baseData.eff_val1 = 0;
				baseData.eff_val2 = 0;
				baseData.eff_val3 = 0;
				baseData.vanish = 0;
				baseData.rpa_stl = 0;
				break;
		}

		// When the slot has a current item, that object itself becomes the base and the zeroed one
		// is dropped.
		if(changeEquipmentData != null){
			baseData = changeEquipmentData;
		}
		
		return baseData;
	}
	
	// 装備中の装備にフレーム表示する
	private void setSelectedEquipmentFrame() {
		// Only the eight rows are checked and rows without data are skipped; a row gets the frame
		// when its uid equals selectedEquipmentUid, so the initial value -1 leaves every frame
		// off.
		for(int i = 0; i < 8; i++) {
			if(equipments[i].EquipArmsData != null) {
				if(equipments[i].EquipArmsData.uid == selectedEquipmentUid) {
					// 選択中の装備にフレーム表示
					equipments[i].transform.FindChild("listSelectFrame").gameObject.SetActive(true);
				} else {
					// 非選択中の装備は非表示
					equipments[i].transform.FindChild("listSelectFrame").gameObject.SetActive(false);
				}
			}
		}
	}
	
	// 確認の[はい]を有効化する
	public void SetPopupYesEnable(bool isEnable) {
		// IsUsed is always the opposite of IsEnable, which gives the greyed look while disabled.
		btnPopupYes.IsEnable = isEnable;
		btnPopupYes.IsUsed = !isEnable;
	}
	
	// 確認の[はい][いいえ]押下時の処理
	public void PushPopupYesNo(UODef.SelectedPopUpBtn sel) {
		// 決定したボタンを格納する
		select = sel;
		// 画面状態の更新
		currentViewPhase = ViewPhase.Finish;
	}
	
	// アニメーション終了比共通関数
	public void AnimationEnd_EquipmentPopupOut() {
		// The only code here that moves the phase to FinishWait, ending the FinishAnimation wait.
		currentViewPhase = ViewPhase.FinishWait;
	}
	
	// Pagerリストを生成
	public void MakePagerGuide() {
		// Five numbered buttons, the same count that SetPagerGuide and ReloadPagerGuideBtn use.
		int MaxGuideNum = 5;
		GameObject listArea = base.gameObject.transform.FindChild("listArea/Pager").gameObject;
		for(int i=0; i<MaxGuideNum; i++) {
			PagerGuideBtn p = Instantiate<PagerGuideBtn>(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			p.transform.SetParent(listArea.transform);			// 親オブジェクトに格納
			p.transform.localPosition = new Vector3(PagerStartX + (PagerStartXGap * i), PagerStartY, 0);
			p.transform.localScale = Vector3.one;
			
			p.gameObject.SetActive(false);		// 停止状態で初期化
			pagerGuideBtn.Add(p);
		}
		
		// 戻る・進むの飛ばし戻る/進むオブジェクト生成
		// -- 先頭
		pagerGuideHeadBtn = Instantiate<PagerGuideBtn>(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideHeadBtn.transform.SetParent(listArea.transform);			// 親オブジェクトに格納
		pagerGuideHeadBtn.transform.localScale = Vector3.one;
		// Placed to the left of the first numbered button at -129.
		pagerGuideHeadBtn.transform.localPosition = new Vector3(-185f, PagerStartY , 0);
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		pagerGuideHeadBtn.gameObject.SetActive(false);						// 停止状態で初期化
		pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];
		
		// -- 末尾
		pagerGuideTailBtn = Instantiate<PagerGuideBtn>(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		pagerGuideTailBtn.transform.SetParent(listArea.transform);			// 親オブジェクトに格納
		pagerGuideTailBtn.transform.localScale = Vector3.one;
		pagerGuideTailBtn.transform.localPosition = new Vector3(151f, PagerStartY, 0);
		// maxPage is still 0 when Start calls this, so the tail starts at page -1 until
		// SetPagerGuide sets it again.
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPage - 1;
		pagerGuideTailBtn.gameObject.SetActive(false);						// 停止状態で初期化
		pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}
	
	// Pagerの設定
	// (中間ボタンの個数とページングするリストの表示個数を指定する)
	public void SetPagerGuide(int dataNum, int listMax, int guideMax) {
		
		// Pages are rounded up: 17 items at 8 per page give ceil(2.125) = 3 pages.
		maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);		// リストが2件以上ある時初期化時に最大を見誤る対応
		// An empty list still counts as one page, so page 0 exists and Prev and Next are both
		// hidden.
		if(maxPage < 1) maxPage = 1;		// 最小0件の場合に強制で1ページとする
		
		// Pagerボタンの数..リストの最大値を超えない
		int PagerNum = 5;
		if(maxPage < PagerNum)
			PagerNum = maxPage;
		
		// 最大個数に満たない時にページ番号を強制設定して個数調整
		for(int i=0; i<pagerGuideBtn.Count; i++) {
			// With 3 pages, buttons 0 to 2 show pages 0 to 2 and buttons 3 and 4 are hidden.
			if(i < PagerNum) {
				pagerGuideBtn[i].gameObject.GetComponent<PagerGuideBtn>().PageNo = i;
				pagerGuideBtn[i].gameObject.SetActive(true);
			} else {
				pagerGuideBtn[i].gameObject.SetActive(false);
			}
		}
		
		// 戻る・進むのオブジェクトは面倒なので動的設定しなおさず汎用オブジェクトで帳尻を合わせる/飛ばし戻る
		pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		
		// 戻る・進むのオブジェクトは面倒なので動的設定しなおさず汎用オブジェクトで帳尻を合わせる/飛ばし進む
		pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPage - 1;
	}
	
	// PageGuideボタンを押下した時のページ再生成処理
	public void PushPagerGuideBtn(int pageNo) {
		// 押下したページ番号でページを再描画
		pageIndex = pageNo;
		ChangePage(pageIndex);
	}
	
	// ページガイドの表記リロード
	private void ReloadPagerGuideBtn() {
		// The first page number of the five-button window, used only when more than five pages
		// exist.
		int i = 0;
		bool isPagerNoConversion = false;		// 切換が必要か
		// ページ番号ボタンが最大値を超えるとき
		if(5 < maxPage) {
			
			// ページ表記開始(切り替え)判定
			if(pageIndex == 0) {	// 先頭ページ
				i = 0;		// 先頭0・末尾0
				isPagerNoConversion = true;
			}
			// The window ends on the last page: with 10 pages, page index 9 shows pages 5 to 9.
			if(pageIndex == maxPage-1) {	// 末尾ページ
				i = pageIndex - (5-1);	// 末尾が選ばれた場合の、選ばれた値から逆算した先頭値
				isPagerNoConversion = true;
			}
			// Interior pages centre the window: with 10 pages, page index 5 shows 3 to 7. Index 1
			// starts at 0 and the second-to-last index 8 starts at 5, so the window never runs
			// past either end.
			if(0 < pageIndex && 0 < (maxPage-1)-pageIndex) {
				isPagerNoConversion = true;
				i = pageIndex - 2;		// 現在ページを中心(丸め誤差が出ない様に)にして-2/+2してインクリメント
				if(pageIndex == 1) {		// 現在1ページ目のとき、左端密着配置にする
					i = pageIndex - 1;
				}
				if((maxPage-1)-pageIndex == 1) {		// 現在末尾ページのとき、右端密着配置にする
					i = pageIndex - 3;
				}
			}
			
			// 飛ばし戻る/進むガイドオブジェクトの可視判定
			// -- 先頭ページ
			if(pageIndex > 2) {
				// The head button shows once page 0 may have left the window, for example at page
				// index 3.
				pagerGuideHeadBtn.gameObject.SetActive(true);
			} else {
				pagerGuideHeadBtn.gameObject.SetActive(false);
			}
			// -- 末尾ページ
			if((maxPage-1)-pageIndex > 2) {
				// With 10 pages at index 5, 9 - 5 = 4 is greater than 2, so the tail button is
				// shown as well.
				pagerGuideTailBtn.gameObject.SetActive(true);
			} else {
				pagerGuideTailBtn.gameObject.SetActive(false);
			}
			
		}
		
		// ページ番号の表記に変更が必要な時にページを再計算して反映する
		if(isPagerNoConversion == true) {
			// Renumbers all five buttons in order starting from i.
			foreach(PagerGuideBtn pgb in PagerGuideBtn) {
				pgb.PageNo = i;		// 指定アドレスはプロパティアクセサ経由
				i++;
			}
		}

		// ページ番号を問わずにページが参照されている状態を強調表示して差別化
		foreach(PagerGuideBtn pgb in PagerGuideBtn) {
			// Highlights whichever button's number equals the current page.
			if(pgb.PageNo == pageIndex) {
				pgb.PagerColor = UODef.PagerColor[1];
			} else {
				pgb.PagerColor = UODef.PagerColor[0];
			}
		}
	}
	
	// 共通ソート変更ポップアップを開く
	public void OpenSortPopup() {
		// ロックを掛けて、ウィンドウを表示する
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		// Local buttons are locked first, so the list underneath does not react while the sort
		// popup is open.
		CreateSortPopup();
		// 画面状態の更新
		currentViewPhase = ViewPhase.ViewEquipmentsSortPopup;
	}
	
	// 共通ソート変更ポップアップを閉じる
	public void CloseSortPopup(UODef.SelectedPopUpBtn sel) {
		// Unlocks the local buttons and destroys the popup whichever button closed it.
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		// ウィンドウ情報を削除する
		Destroy(sortPopupObj);
		// No keeps the current order and sortType unchanged.
		if(sel == UODef.SelectedPopUpBtn.No){
			// 戻るボタン押下<=どちらのウィンドウもキャンセル
			currentViewPhase = ViewPhase.EquipmentPopup;
		}else{
			// ソートタイプが変更されていたら再ソート
			if(sortType != SortTypeNew){
				// A new choice is stored, saved to SortData for this kind and applied by DoSort;
				// an unchanged choice skips the re-sort.
				sortType = SortTypeNew;
				// ソートタイプデータの登録
				setSortType((WeaponDef.EquipKind)equipmentJSONData.type);
				// ソート
				DoSort();
			}
			currentViewPhase = ViewPhase.EquipmentPopup;
		}
	}

	// ソート変更ポップアップ生成処理
	private void CreateSortPopup() {
		// Loaded from Resources and placed under the object named Canvas. Its SortType is set
		// before Init so that the popup starts from the current choice.
		sortPopupObj = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
		GameObject parentObj = GameObject.Find("Canvas");
		sortPopupObj.GetComponent<UnitSortPopup>().SortType = sortType;
		sortPopupObj.GetComponent<UnitSortPopup>().Init(UODef.SortKind.Equipment, equipmentJSONData.type);
		sortPopupObj.transform.SetParent(parentObj.transform);
		sortPopupObj.transform.localScale = Vector3.one;
		sortPopupObj.gameObject.SetActive(true);
	}
	
	// ソート処理
	private void DoSort() {
		// 保有ユニットリストに対して選択キーでソートをかける
		equipmentDataList = UODef.SortEquipmentData(equipmentDataList, sortType, equipmentJSONData.type);
		// ソート項目名
		transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = UODef.EquipmentSortMenuListStr[sortType];
		// 現在のページを表示
		ChangePage(pageIndex);
	}

	// ELP-00400-A01 装備情報登録
	private UODef.EquipmentList WWWEquipmentList() {
		// Request body: pid is set to 1, slot is slotType, and buid is the current item's uid or 0
		// when the slot is empty.
		UODef.EquipmentList equipmentlist = new UODef.EquipmentList ();
		equipmentlist.pid = 1;		// プレイヤーID（ユーザーID）
		equipmentlist.slot = slotType;
		if (changeEquipmentData != null) {
			equipmentlist.buid = changeEquipmentData.uid;
		} else {
			equipmentlist.buid = 0;	// カラの場合 
		}
		return equipmentlist;
	}
	
	// WWWレスポンス後に呼ばれるコールバック
	private void callback(){
	}

	// ロード中処理
	private bool UpdateLoadingPhase(WWWDef.APIType api) {
		// 経過に応じて処理分岐
		switch(loadStep) {
		// Shows the load circle and posts the request, except in noConnectingMode where only the
		// step advances.
		case LoadStep.GetData:
			// ロード開始
			// - ロードサークル開始
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();

			// Only the OrganizationCharaEquipList API sends anything; any other API still moves on
			// to WaitResponce.
			if (!noConnectingMode) {
				// APIの選別
				switch(api) {
				case WWWDef.APIType.OrganizationCharaEquipList://ELP-00400-A01 装備情報登録
					netManager.PostRequest<UODef.EquipmentList>(api, WWWEquipmentList());
					break;
				default:
					break;
				}
			}

			// 次の準備(OKの返事を待つ)
			loadStep = LoadStep.WaitResponce;
			break;
		// Polled every frame until netManager reports Finish, or at once in noConnectingMode.
		case LoadStep.WaitResponce:

			// レスポンスが帰ってきているかどうかを判別する
			if(noConnectingMode) {
				// APIの選別
				switch(api) {
				case WWWDef.APIType.OrganizationCharaEquipList:
				// 初期化
					LoadEquipmentListData(string.Empty);
					equipmentDataListAll = equipmentJSONData.arms_list;

					break;
				default:
					break;
				}
				// 次の準備(受け取ったデータを処理する)
				loadStep = LoadStep.LoadingEnd;
			} else if(netManager.WWWState == WWWDef.WWWState.Finish) {
				// On failure the load circle is hidden, all buttons are unlocked, Select becomes
				// No and the popup moves to Finish; loadStep is reset so any later run starts with
				// a new request.
				if(netManager.Result != WWWDef.Result.Success) {
					GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView> ().HideLoadCircle ();
					// 全ボタンのロックを解除
					BtnLockManager.SetIsUsedUGUIBtnAll(false);
					switch(api) {
					case WWWDef.APIType.OrganizationCharaEquipList:
						PushPopupYesNo(UODef.SelectedPopUpBtn.No);
						break;
					}

					// 準備の再試行
					loadStep = LoadStep.GetData;
					return false;
				}
				// APIの選別
				switch(api) {
				case WWWDef.APIType.OrganizationCharaEquipList:
				// 受け取ったJSONをパース => 装備リストデータ初期化
					LoadEquipmentListData(netManager.GetReponsJSON());
					equipmentDataListAll = equipmentJSONData.arms_list;
					break;
			default:
				break;
				}
				
				// 次の準備(受け取ったデータを処理する)
				loadStep = LoadStep.LoadingEnd;
			}
			break;
		case LoadStep.LoadingEnd:
			// An empty list skips the bundle preload. Otherwise this step repeats each frame until
			// ResourceDataLoad returns true, which takes at least three calls: start the preload,
			// see it finish, then report done.
			if(equipmentDataListAll.Count > 0 && !ResourceDataLoad()){
					return false;
			}
			// [OK] 次の準備(処理後に開始に戻る)
			loadStep = LoadStep.End;
			break;
		// Returns true one call after LoadingEnd and resets the steps for reuse.
		case LoadStep.End:
			// 処理を最初からやり直す
			loadStep = LoadStep.GetData;
			// ロード後処理
			return true;
		}
		return false;
	}

	// 各リストデータをロードする
	private void LoadEquipmentListData(string jsonStr) {
		// ゲームマスタデータを読み込む
		if (noConnectingMode) {
		} else {
			// The reply is parsed into a BattalionMember whose type selects the equipment kind and
			// whose arms_list holds the items.
			equipmentJSONData = JsonUtil.Deserialize<BattalionMember>(jsonStr);

			// ソート初期化
			loatSortType((WeaponDef.EquipKind)equipmentJSONData.type);
		}
	}
	
	// リストデータからアセットバンドルをDL+Inst
		public bool ResourceDataLoad(){
		// Returns true only from receiveData, after IsPreloadFinished has been seen; every other
		// step returns false, so callers keep calling it frame by frame.
		switch(eqStep){
			case EqResourceLoadStep.initData:		// 初期化省略
				eqStep = EqResourceLoadStep.getData;
				break;
			case EqResourceLoadStep.getData:
				// Starts the preload for the whole unfiltered list, not just the current page.
				ResourceManager.StartPreloadAssetBundles(equipmentDataListAll);
				eqStep = EqResourceLoadStep.waitResponce;
				break;
			case EqResourceLoadStep.waitResponce:
				if(ResourceManager.IsPreloadFinished()){
					eqStep = EqResourceLoadStep.receiveData;
				}
				break;
			case EqResourceLoadStep.receiveData:
				eqStep = EqResourceLoadStep.initData;
				return true;
			default:
				break;
		}
		return false;
	}
}
