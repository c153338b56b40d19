/*
 * Drives a Unity popup where the player picks up to six material units from a list paged five at a
 * time, previews how they would raise a chosen unit's stats, level and skill, and then asks the
 * server to apply them. Init stores the target unit, Start builds pooled list rows, material slots
 * and pager buttons, and Update steps through ViewPhase once per frame. The phases load the
 * material list, preload images, fill the panels, poll button clicks, and wait on sort, confirm
 * and result popups, each polled through its IsClose flag. The selection list, the AddParam
 * accumulators and the on-screen level, exp and skill labels together hold the running preview:
 * several methods parse a label back with int.Parse and apply a delta to it. Closing plays an out
 * animation and waits for AnimationEnd_RemodelingPopupOut before raising IsClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using Quarotor.Common;

public class RemodelingPopup : MonoBehaviour {
	/// <summary>
	/// Set once in Awake; UpdateLoadingPhase posts through it and polls its WWWState and Result
	/// fields to learn when a request has ended.
	/// </summary>
	private WWWManager netManager;
	private WWWDef.APIType api;
	
	private UnitOrganizationBtnLockManager btnLockManager;
    /// <summary>
    /// Looked up once on this GameObject and then cached; the popup-open methods use it to lock the
    /// local buttons and the close methods unlock them.
    /// </summary>
    private UnitOrganizationBtnLockManager BtnLockManager
    {
        get
        {
			if(this.btnLockManager == null)
			{
				this.btnLockManager = GetComponent<UnitOrganizationBtnLockManager>();
			}
            return this.btnLockManager;
        }
	}
	
	#region Sortデータ取得用
	private GameObject sortDataObj;
	/// <summary>
	/// Found by name and cached once found; while it is missing, Find runs again on every access.
	/// If it exists, the sort choice is read from the SortData singleton in Init and written back
	/// in CloseUnitSortPopup.
	/// </summary>
	private GameObject SortDataObj   // SortData機能付加版を判別する用
	{
		get{
			if(this.sortDataObj == null){
				this.sortDataObj = GameObject.Find("SortData");
			}
			return this.sortDataObj;
		}
	}
	#endregion
	
	/// <summary>
	/// Pager guide button i is placed at x = PagerStartX + PagerStartXGap * i, so the fifth button
	/// (i = 4) sits at -129 + 224 = 95.
	/// </summary>
	private const float PagerStartX = -129f;
	private const float PagerStartY = 3.2f;
	private const float PagerStartXGap = 56f;
	
	/// <summary>
	/// Local positions of the five list rows under listArea, indexed by row in MakeUnitsListPanel;
	/// paging assumes exactly five rows per page.
	/// </summary>
	public static float[,] CHARA_UNIT_PANEL_POS = new float[5,2]{
		{-267.1939f,126.4f},	 			// ユニット①
		{-267.1939f,19.5F},					// ユニット②
		{-267.1939f,-87.4F},				// ユニット③
		{-267.1939f,-194.3F},				// ユニット④
		{-267.1939f,-301.2F}}; 				// ユニット⑤
		
	/// <summary>
	/// Local positions of the six material slots under sourceArea; the row count matches the cap of
	/// six selected materials in SelectedMaterialUnit.
	/// </summary>
	public static float[,] CHARA_SELECTEDUNIT_PANEL_POS = new float[6,2]{
		{158.7939f,216.2072f},		   		// ユニット③
		{323.3F,216.2072f},					// ユニット④
		{487.8061f,216.2072f},				// ユニット⑤   
		{158.7939F,125.4f},			   		// ユニット①
		{323.3F,125.4f},					// ユニット②
		{487.8061F,125.4f}};
	
    /// <summary>
    /// Update's state machine; every transition is assigned explicitly, so the order of the values
    /// does not make them advance.
    /// </summary>
    public enum ViewPhase
    {
        None = -1,
        PopupIn = 0,			// Popupのアニメーション終了
		LoadData,				// データロード(WWW)開始
		PreLoadImageData,		// 画像データ事前読込
		PrepareData,			// 取得データを元にConf,描画準備
		RemodelingPopup,		// Popup一覧を表示・魂武器ガチャ
		ViewUnitSortPopup,		// ユニットソートポップアップ表示中
		ViewRemodelingCheckPopup,	// 魂進化チェックポップアップ表示中
		ViewRemodelingResultPopup,	// 魂進化結果ポップアップ表示中
		DoRemodeling,			// 魂進化
		SendFinish,				// データロード(WWW)終了
        Finish,					// 終了処理開始
        FinishAnimation,		// 閉じるAnim再生中
        FinishWait,				// Animation終了
    }

	private ViewPhase currentViewPhase;		// 現在の表示フェイズ
	/// <summary>
	/// Records which request phase has just finished so that SendFinish can branch on it; only
	/// DoRemodeling is stored here.
	/// </summary>
	private ViewPhase currentViewPhaseBackup;		// 現在の表示フェイズ
	
	
	// imports * 
	private bool isClose = false;
	/// <summary>
	/// Becomes true only in the FinishWait phase, after the out animation has ended and the state
	/// machine has gone idle.
	/// </summary>
	public bool IsClose{
		get {return this.isClose;}
		set {this.isClose = value;}
	}
		
	// exports * 
	private UODef.SelectedPopUpBtn selectedPopUpBtn;
	/// <summary>
	/// The last choice stored: No from PushPopupYesNo, the confirm popup's choice, or Yes after the
	/// result popup closes.
	/// </summary>
	public UODef.SelectedPopUpBtn Select{
		get {return this.selectedPopUpBtn;}
	}
		
	/// <summary>
	/// Five pooled row panels, created once in Start and refilled for each page by ChangePage.
	/// </summary>
	private List<UnitInfomationMaterialObj> units = new List<UnitInfomationMaterialObj>();
	public List<UnitInfomationMaterialObj> Units{
		get {return this.units;}
	}
	
	/// <summary>
	/// Gets the uids of the materials each successful remodel consumes; it is never cleared, so
	/// several remodels in one session add up, and Finish hands the whole list to UnitList.
	/// </summary>
	private List<int> materialUnitUid = new List<int>();
	public List<int> MaterialUnitUid{
		get {return this.materialUnitUid;}
	}
	
	/// <summary>
	/// The unit being strengthened; Init sets it, and after each remodel DoRemodelingLocalUnitParam
	/// replaces it with the server's returned member.
	/// </summary>
	private BattalionMember remodelingUnit;
	public BattalionMember RemodelingUnit{
		get {return this.remodelingUnit;}
	}
	
	//* local
	[SerializeField] private SortBtn btnSort;
	[SerializeField] private UGUIMenuButton btnPrev;
	[SerializeField] private UGUIMenuButton btnNext;
	[SerializeField] private UGUIMenuButton btnPopupNo;
	[SerializeField] private UGUIMenuButton btnPopupYes;
	
    private Animator animator;
	
    /// <summary>
    /// Response of the list request, which supplies mat_list, ext, the cut_ values, skill data and
    /// next_exp; after a remodel its cut_ values and skill are overwritten from the remodel
    /// response.
    /// </summary>
    private PvPBattalionUnit unitJSONData;
	public PvPBattalionUnit UnitJSONData{
		get {return this.unitJSONData;}
	}
    /// <summary>
    /// Response of the remodel request; its mem becomes the new target, and its skill and cut_
    /// values are copied into unitJSONData.
    /// </summary>
    private PvPRemodeledUnit pvpRemodeledJSONData;
	
	[SerializeField] private Image charaBanner;
	[SerializeField] private Text remodelingUnitName;
	[SerializeField] private Text remodelingUnitLevel;
	[SerializeField] private Text remodelingUnitSkillName;
	[SerializeField] private Text remodelingUnitSkillLvCurrent;
	[SerializeField] private Text remodelingUnitSkillLvResult;
	[SerializeField] private Text remodelingUnitSkillExpResult;
	[SerializeField] private Text remodelingUnitSkillExpNextLvUp;
	[SerializeField] private Text lblSkillMax;
	[SerializeField] private Text remodelingUnitArmorStr;
	[SerializeField] private Text remodelingUnitVsInfantryStr;
	[SerializeField] private Text remodelingUnitVsArmorStr;
	[SerializeField] private Text remodelingUnitVsAviationStr;
	[SerializeField] private Text remodelingUnitArmorPlusStr;
	[SerializeField] private Text remodelingUnitVsInfantryPlusStr;
	[SerializeField] private Text remodelingUnitVsArmorPlusStr;
	[SerializeField] private Text remodelingUnitVsAviationPlusStr;
	[SerializeField] private Text remodelingUnitArmorResultStr;
	[SerializeField] private Text remodelingUnitVsInfantryResultStr;
	[SerializeField] private Text remodelingUnitVsArmorResultStr;
	[SerializeField] private Text remodelingUnitVsAviationResultStr;
	[SerializeField] private Text remodelingUnitArmorMaxStr;
	[SerializeField] private Text remodelingUnitVsInfantryMaxStr;
	[SerializeField] private Text remodelingUnitVsArmorMaxStr;
	[SerializeField] private Text remodelingUnitVsAviationMaxStr;
	[SerializeField] private Text remodelingUnitSkillMaxStr;
		
	[SerializeField] private Image remodelingSkillExpCurrentGauge;
	[SerializeField] private Image remodelingSkillExpResultGauge;
	[SerializeField] private Text remodelingUnitExpGet;
	[SerializeField] private Image remodelingUnitExpGauge;
	
	[SerializeField] private GameObject skillPanelBlinder;

	/// <summary>
	/// One accumulator per stat plus two for the skill; ResetAddParam replaces all of them except
	/// addParamVsSkillExpResult with fresh instances.
	/// </summary>
	private AddParam addParamArmor = new AddParam();
	private AddParam addParamVsInfantry = new AddParam();
	private AddParam addParamVsArmor = new AddParam();
	private AddParam addParamVsAviation = new AddParam();
	private AddParam addParamVsSkillLvResult = new AddParam();
	private AddParam addParamVsSkillExpResult = new AddParam();
	/// <summary>
	/// Colours for an unchanged value, a value with a pending gain, and a value at its cap.
	/// </summary>
	private Color32 paramNormalColor = new Color32(255,255,255,255);
	private Color32 paramPlusColor = new Color32(50,255,248,255);
	private Color32 paramMaxColor = new Color32(255,112,68,255);
	
	private GameObject remodelingCheckPopupObj;
	private GameObject remodelingResultPopupObj;
	private GameObject remodelingEffectsObj;
	private GameObject resultBtnObj;
	
	public GameObject remodelingEffectsPrefab;
	public GameObject resultBtnPrefab;
	
	/// <summary>
	/// Decoded from skill.next_exp; element 0 is the exp the skill needs for its next level, and 0
	/// there marks the skill as maxed.
	/// </summary>
	private List<int> nextLvExps;
	
	/// <summary>
	/// When true, no requests are posted and the list data comes from a bundled JSON resource
	/// instead.
	/// </summary>
	private bool noConnectingMode;
	/// <summary>
	/// Candidate materials, taken from mat_list; DoSort reorders it, DeleteMaterialUnit removes
	/// consumed entries, and ChangePage shows five at a time from it.
	/// </summary>
	private List<BattalionMember> unitDataList;
	/// <summary>
	/// Picked materials in the order they were picked; that order sets their slot index in
	/// ReloadSourceArea and their order in the remodel request.
	/// </summary>
	private List<BattalionMember> selectedMaterialUnit = new List<BattalionMember>();
	private List<MaterialPanel> selectedMaterialUnitObj = new List<MaterialPanel>();
	
	private int maxPage = 0;
	/// <summary>
	/// Zero-based page currently shown; maxPage is computed by SetPagerGuide.
	/// </summary>
	private int pageIndex = 0;
	private List<PagerGuideBtn> pagerGuideBtn = new List<PagerGuideBtn>();
	public List<PagerGuideBtn> PagerGuideBtn{
		get {return this.pagerGuideBtn;}
	}
	/// <summary>
	/// Buttons that jump to the first or last page; they are shown only when there are more than
	/// five pages.
	/// </summary>
	private PagerGuideBtn pagerGuideHeadBtn;
	private PagerGuideBtn pagerGuideTailBtn;
	
	private GameObject unitSortPopupObj;
	private GameObject dischargeCheckPopupObj;
	private GameObject dischargeResultPopupObj;
	private int sortType = 0;
	/// <summary>
	/// Holds the sort popup's choice; CloseUnitSortPopup compares it with sortType so that an
	/// unchanged choice does not sort again.
	/// </summary>
	private int sortTypeNew;
	public int SortTypeNew{ 
	    get { return this.sortTypeNew; }
		set { this.sortTypeNew = value;}
	}
	
	private RemodelingResourceManager remodelingResources;
	/// <summary>
	/// Looked up once on this GameObject and then cached; UpdateResourceLoadingPhase starts and
	/// polls the asset preload through it.
	/// </summary>
	public RemodelingResourceManager RemodelingResources
	{
		get
		{
			if(this.remodelingResources == null){
				this.remodelingResources = GetComponent<RemodelingResourceManager>();
			}
			return this.remodelingResources;
		}
	}
	
	// Load
    private enum ResourceLoadStep
    {
		GetData = 0,			// 1秒魂武器データ取得開始
		WaitResponce,			// 1秒魂武器データ取得終了待ち
		End,					// 終了処理
    }
	/// <summary>
	/// End resets this to GetData, so a later preload starts from the beginning again.
	/// </summary>
	private ResourceLoadStep resourceLoadStep = ResourceLoadStep.GetData;
	private enum LoadStep
    {
		GetData = 0,			// 魂武器データ取得開始
		WaitResponce,			// 魂武器データ取得終了待ち
        LoadingEnd,				// 読込終了
		End,					// 終了処理
    }
	/// <summary>
	/// End resets this to GetData, which lets the list request and the remodel request both run
	/// through UpdateLoadingPhase.
	/// </summary>
	private LoadStep loadStep = LoadStep.GetData;

	private void Awake(){
		// Fetched here so the network manager is ready before Update reaches LoadData.
		this.netManager = Quarotor.Foundation.SingletonMonoBehaviour<WWWManager>.Instance;
		pageIndex = 0;
	}
	
    private void OnDestroy()
    {
        // Frees assets that are no longer referenced, such as the prefabs and banners this popup
        // loaded, once it is destroyed.
        Resources.UnloadUnusedAssets();
    }    
    
	
	/// <summary>
	/// Builds all pooled UI before the first Update; PopupIn then moves to LoadData on the next
	/// frame, and that request reads remodelingUnit, so Init must have run by then.
	/// </summary>
	void Start() {

		UAEventSender.SendViewCallEvent (this.GetType().FullName);
		
		currentViewPhase = ViewPhase.PopupIn;
        this.animator = this.GetComponent<Animator>();
		
		MakeUnitsListPanel();
		MakeSourceArea();

        // Left blank until DoSort writes the name of the active sort during PrepareData.
        this.transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = string.Empty;

        MakePagerGuide();
	} 

    /// <summary>
    /// Stores the target, picks the starting sort, resets the accumulators, shows the skill panel
    /// only if the unit has a skill, and disables Yes until a material is picked.
    /// </summary>
    public void Init(BattalionMember unit, bool isPvPReplacement_=false)
    {
        // ユーザーが選んだ魂武器データをセットする
        this.remodelingUnit = unit;
        
        
        // With SortData present, the saved sort is reused; otherwise sort type 2 is used.
        if (this.SortDataObj != null)
        {
        	sortType = (int)Quarotor.Foundation.SingletonMonoBehaviour<SortData>.Instance.remodelingSortID;
        }
        else
        {
        	sortType = 2;
        }

        // If the list has not loaded yet, this yields only zeroed accumulators; PrepareData calls
        // it again once the caps can be applied.
        ResetAddParam();

        SetSkillPanel(!CommonDef.IsNullOrEmpty(unit.skill));

        SetPopupYesEnable(false);
    }
    
	private void SetSkillPanel(bool isActive) {
        // The blinder is the inverse of isActive: it covers the panel only when there is no skill.
        this.skillPanelBlinder.SetActive(!isActive);
	}
	
	void Update() {
		// Runs at most one phase step per frame; the interactive phase handles the sort button, a
		// row, a slot, and then one button from the pager/Yes/No chain.
		switch(currentViewPhase){
			// 初期化処理
			case ViewPhase.None:
				break;			
			case ViewPhase.PopupIn:
				currentViewPhase = ViewPhase.LoadData;
				break;
			case ViewPhase.LoadData:
				// UpdateLoadingPhase returns true only from its End step, so this phase spans
				// several frames; if the request fails, the helper calls PushPopupYesNo and the
				// phase jumps to Finish.
				if(UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaCustomList)){
					currentViewPhase = ViewPhase.PreLoadImageData;
				}
				break;
			case ViewPhase.PreLoadImageData:
				// The preload helper needs at least three frames: start, wait, end.
				if(UpdateResourceLoadingPhase()){
					currentViewPhase = ViewPhase.PrepareData;
				}
				break;
			case ViewPhase.PrepareData:
				// Runs once. SetPagerGuide must come before DoSort and ChangePage because the
				// prev/next and guide buttons read maxPage.
				GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView> ().HideLoadCircle ();
				SetResultPanel();
				// unitJSONData is loaded by now, so this pass applies the ext minus cut caps to
				// each stat.
				ResetAddParam();
				DebugEx.Log("UPDATE_PREPARE_DATA");
				ReloadResultArea();
				ReloadExpGauge(remodelingUnitExpGauge,remodelingUnit.exp,remodelingUnit.exp_max);
				SetPagerGuide(unitDataList.Count, 5, 5);
				DoSort();
				ChangePage(pageIndex);
				currentViewPhase = ViewPhase.RemodelingPopup;
				break;
			
			// 一覧表示
			case ViewPhase.RemodelingPopup:
				BtnLockManager.CheckIsBlink();
				// The break leaves the switch, so no other click is handled in the same frame.
				if(btnSort.ClickAction()){
					OpenUnitSortPopup();
					break;
				}
				// This break only leaves the loop; the slot and pager checks below still run in
				// the same frame.
				foreach(UnitInfomationMaterialObj unitObj in Units){
					if(unitObj.btnListSelect.ClickAction()){
						SelectedMaterialUnit(unitObj.Data,unitObj.unitIndex);
						break;
					}
				}
				// A released slot hands back its unit, and SelectedMaterialUnit removes it because
				// it is already picked; the index argument is not used there.
				foreach(MaterialPanel matUnitObj in this.selectedMaterialUnitObj){
					if(matUnitObj.gameObject.GetComponent<MaterialPanel>().IsRelease){
						SelectedMaterialUnit(matUnitObj.Data,0);
						break;
					}
				}
				// Only one of these buttons is handled per frame, and the numbered guide buttons
				// are checked only when none of the others fired.
				if(this.pagerGuideHeadBtn.ClickAction()){
					this.PushPagerGuideBtn(pagerGuideHeadBtn.PageNo);
				}
				else if(this.pagerGuideTailBtn.ClickAction()){
					this.PushPagerGuideBtn(pagerGuideTailBtn.PageNo);
				}
				else if(this.btnPrev.ClickAction()){
					PushPagerBtn(UODef.PagerBtn.Prev);
				}
				else if(this.btnNext.ClickAction()){
					PushPagerBtn(UODef.PagerBtn.Next);
				}
				else if(btnPopupYes.ClickAction()){
					OpenRemodelingCheckPopup();
				}
				else if(btnPopupNo.ClickAction()){
					PushPopupYesNo(UODef.SelectedPopUpBtn.No);
				}
				else{
					foreach(PagerGuideBtn btn in this.PagerGuideBtn){
						if(btn.ClickAction()){
							PushPagerGuideBtn(btn.PageNo);
							break;
						}
					}
				}
				break;
			case ViewPhase.ViewUnitSortPopup:
				// The popup's sort type is read before CloseUnitSortPopup destroys the popup.
				if(this.unitSortPopupObj != null && this.unitSortPopupObj.GetComponent<UnitSortPopup>().IsClose){
					SortTypeNew = this.unitSortPopupObj.GetComponent<UnitSortPopup>().SortType;
					CloseUnitSortPopup(this.unitSortPopupObj.GetComponent<UnitSortPopup>().Select);
				}
				break;
			case ViewPhase.ViewRemodelingCheckPopup:
				// The confirm popup's choice decides between sending the remodel and returning to
				// the list.
				if(this.remodelingCheckPopupObj != null && this.remodelingCheckPopupObj.GetComponent<RemodelingCheckPopup>().IsClose){
					CloseRemodelingCheckPopup(this.remodelingCheckPopupObj.GetComponent<RemodelingCheckPopup>().Select);
				}
				break;
			case ViewPhase.ViewRemodelingResultPopup:
				if(this.remodelingResultPopupObj.GetComponent<RemodelingResultPopup>().IsClose){
					// Closing the result popup always counts as Yes.
					CloseRemodelingResultPopup(UODef.SelectedPopUpBtn.Yes);
				}
				break;
			case ViewPhase.DoRemodeling:
				// A failed remodel request puts the phase back to RemodelingPopup inside
				// UpdateLoadingPhase, so the backup is written only on success.
				if(UpdateLoadingPhase(WWWDef.APIType.OrganizationCharaCustomDo)){
					this.currentViewPhaseBackup = currentViewPhase;
					currentViewPhase = ViewPhase.SendFinish;
				}
				break;
			case ViewPhase.SendFinish:
				GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView> ().HideLoadCircle ();
				switch(currentViewPhaseBackup){
					case ViewPhase.DoRemodeling:
						// Consumed uids are recorded here; the selection itself is cleared later,
						// in DeleteMaterialUnit, when the result popup closes.
						foreach(BattalionMember material in this.selectedMaterialUnit){
							this.MaterialUnitUid.Add(material.uid);
						}
						OpenRemodelingResultPopup();
						currentViewPhase = ViewPhase.ViewRemodelingResultPopup;
						break;
				}
				break; 
			case ViewPhase.Finish:
                // Passes the accumulated consumed uids to the UnitList under Canvas, if there is
                // one, before the out animation starts.
                if (GameObject.Find("Canvas").GetComponentInChildren<UnitList>() != null)
                {
                    GameObject.Find("Canvas").GetComponentInChildren<UnitList>().DeletedUnitUid = this.materialUnitUid;
                }
                this.animator.Play("RemodelingPopupOut");
                currentViewPhase = ViewPhase.FinishAnimation;
				break;

            // Animation中
            case ViewPhase.FinishAnimation:
                break;

            case ViewPhase.FinishWait:
				// Goes idle first so no later frame repeats the close, then raises IsClose.
				currentViewPhase = ViewPhase.None;
                this.IsClose = true;
                break;
		}
	}
	
	/// <summary>
	/// Creates the five row panels from a prefab under listArea; they stay hidden until ChangePage
	/// fills them.
	/// </summary>
	private void MakeUnitsListPanel(){
		for(int i = 0;i < 5;i++){
			UnitInfomationMaterialObj obj = (UnitInfomationMaterialObj)Instantiate(Resources.Load<UnitInfomationMaterialObj>("Prefabs/UnitOrganizationView/Organization/UnitInfomationMaterial"));
			GameObject listObj = base.gameObject.transform.FindChild("listArea").gameObject;
			obj.transform.SetParent(listObj.transform);
			obj.transform.localPosition = new Vector3(
	            CHARA_UNIT_PANEL_POS[i,0],CHARA_UNIT_PANEL_POS[i,1], 0
	        );
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive(false);
			Units.Add(obj);
		}
	}
	
	// ページ送り処理
	private void ChangePage(int pageNo)
	{
		// Rows shown = min(5, units left from this page on); with 12 units, page 2 gives num = 2,
		// so rows 0 and 1 show entries 10 and 11. With an empty list, page 0 shows nothing.
		int setNum = 5;
		int num = unitDataList.Count - pageNo * 5;
		if(num < 5)
		setNum = unitDataList.Count - 5 * pageNo ;
		int j = 5 * pageNo;
		
		// All rows are cleared first so that a shorter page does not keep rows from the one
		// before.
		for(int i = 0 ;  i < 5 ; i++){
			Units[i].ClearPanel();
			Units[i].transform.gameObject.SetActive(false);
		}
		
		for(int i = 0 ; i < setNum ; i++){
			// Each row gets the absolute list index j+i, not the row number.
			Units[i].SetUnitData(unitDataList[j+i],j+i);
			Units[i].MakePanel(0);
			Units[i].transform.gameObject.SetActive(true);
		}
		// Selection frames, prev/next and guide buttons all depend on the new page and are
		// refreshed after the rows.
		setSelectedMaterialUnitFrame();
		ReloadPrevNextBtn();
		ReloadPagerGuideBtn();
	}
	
	//* 送り/戻るボタン 送りフラグ設定
	public void PushPagerBtn( UODef.PagerBtn btn ){
		// Moves one page with no clamping here before ChangePage runs.
		if(btn == UODef.PagerBtn.Next)
			this.pageIndex++;
		if(btn == UODef.PagerBtn.Prev)
			this.pageIndex--;
		
		this.ChangePage(pageIndex);
	}
	//* 送り/戻りボタンのリロード
	void ReloadPrevNextBtn()
	{
		// Uses the current fields: Prev is hidden on page 0 and Next on page maxPage-1, so with a
		// single page both are hidden.
		ReloadPrevNextBtn(this.maxPage,this.pageIndex);
	}
	//* 送り/戻りボタンのリロード
	void ReloadPrevNextBtn(int maxPage,int pageIndex)
	{
		// Prev-------------------------------->
		if(pageIndex == 0)
			this.gameObject.transform.FindChild("listArea/PagerPrevBtn").gameObject.SetActive(false);
		else
			this.gameObject.transform.FindChild("listArea/PagerPrevBtn").gameObject.SetActive(true);
		// Next-------------------------------->
		if(pageIndex == maxPage-1)
			this.gameObject.transform.FindChild("listArea/PagerNextBtn").gameObject.SetActive(false);
		else
			this.gameObject.transform.FindChild("listArea/PagerNextBtn").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Creates the six material slots from a prefab under sourceArea; they are active from the
	/// start and show as empty until ReloadSourceArea fills them.
	/// </summary>
	private void MakeSourceArea(){
		for(int i = 0;i < 6;i++){
			MaterialPanel obj = (MaterialPanel)Instantiate(Resources.Load<MaterialPanel>("Prefabs/UnitOrganizationView/Organization/MaterialPanel"));
			GameObject sourceObj = base.gameObject.transform.FindChild("sourceArea").gameObject;
			obj.transform.SetParent(sourceObj.transform);
			obj.transform.localPosition = new Vector3(
	            CHARA_SELECTEDUNIT_PANEL_POS[i,0],CHARA_SELECTEDUNIT_PANEL_POS[i,1], 0
	        );
			obj.transform.localScale = Vector3.one;
			obj.gameObject.SetActive(true);
			selectedMaterialUnitObj.Add(obj);
		}
	}
	
	//* MemberがselectedMaterialUnitにあるかターン
	public void SelectedMaterialUnit(BattalionMember member,int index){
		bool exists = false;
		int count = 0;
		foreach(BattalionMember mem in selectedMaterialUnit){
			if(mem.uid == member.uid){
				exists = true;
				break;
			}
			// When a match is found, count is its index in selectedMaterialUnit, which RemoveAt
			// uses.
			++count;
		}
		
		if(!exists){
				if(this.selectedMaterialUnit.Count < 6){
					selectedMaterialUnit.Add(member);
					// Stats, level/exp labels and skill labels are each updated by a delta from
					// this material, so a later removal undoes exactly the same amounts.
					ReloadAddParam(member,true);
					ReloadAddExpAndLv(this.remodelingUnit,member,false);
					ReloadSkillParamResult(false, member);
				}
		}else{
			selectedMaterialUnit.RemoveAt(count);
			ReloadAddParam(member,false);
			ReloadAddExpAndLv(this.remodelingUnit,member,true);
			ReloadSkillParamResult(true,member);
		}
		setSelectedMaterialUnitFrame();
		ReloadSourceArea();
		ReloadResultArea();

        SetPopupYesEnable(this.selectedMaterialUnit.Count > 0);
	}
	
	//* list上の対象ユニットのフレームをアクティブにする
	private void setSelectedMaterialUnitFrame(){
		for(int i = 0;i < 5;i++){
			if(Units[i].Data != null){
				Units[i].transform.Find("listSelectFrame").gameObject.SetActive(false);
				Units[i].btnListSelect.GetComponent<RemodelingListBtn>().ActPlaySound = GenAudioRes.SEClips.DecideNormal;
				if(this.selectedMaterialUnit.Count >= 6){
					Units[i].btnListSelect.ActPlaySound = GenAudioRes.SEClips.NGAct;
				}
				foreach(BattalionMember member in selectedMaterialUnit){
					if(Units[i].Data.uid == member.uid){
						Units[i].transform.Find("listSelectFrame").gameObject.SetActive(true);
						Units[i].btnListSelect.ActPlaySound = GenAudioRes.SEClips.Cancel;
					}
				}
			}
		}
	}
	
	//* リストで魂武器の素材を選択した際に、パラメータ表示にプラスアルファする・ジャンプする値を取得
	public void ReloadAddParam(BattalionMember material,bool isAdd)
	{
		// Adds or subtracts the material's four stat bonuses; the skill accumulators are not
		// touched here.
		this.addParamArmor.setParam(material.add_def,isAdd);
		this.addParamVsInfantry.setParam(material.add_sol,isAdd);
		this.addParamVsArmor.setParam(material.add_amr,isAdd);
		this.addParamVsAviation.setParam(material.add_fly,isAdd);
	}

	//* 魂武器レベル・士官レベルのリセット
	public void ResetAddParam()
	{
		// Fresh accumulators. If list data is loaded, each stat's headroom is ext minus its cut;
		// for example ext 30 and cut_def 12 gives addParamMax 18, and ext equal to cut gives 0,
		// which marks that stat as maxed.
		this.addParamArmor = new AddParam();
		this.addParamVsInfantry = new AddParam();
		this.addParamVsArmor = new AddParam();
		this.addParamVsAviation = new AddParam();
		this.addParamVsSkillLvResult = new AddParam();
		
		if(unitJSONData != null){
			this.addParamArmor.init(unitJSONData.ext,unitJSONData.cut_def);
			this.addParamVsInfantry.init(unitJSONData.ext,unitJSONData.cut_sol);
			this.addParamVsArmor.init(unitJSONData.ext,unitJSONData.cut_amr);
			this.addParamVsAviation.init(unitJSONData.ext,unitJSONData.cut_fly);
			// The skill accumulators are set up only when kind is 1.
			if( remodelingUnit.kind-1 == 0){
				this.addParamVsSkillExpResult.init(100,unitJSONData.skill.add_exp);
				this.addParamVsSkillLvResult.init(unitJSONData.skill.lv, unitJSONData.skill.lv);
			}
		}

		if(unitJSONData != null){
			this.addParamArmor.setParamMax(unitJSONData.ext - unitJSONData.cut_def,remodelingUnit.def);
			this.addParamVsInfantry.setParamMax(unitJSONData.ext - unitJSONData.cut_sol,remodelingUnit.atk_sol);
			this.addParamVsArmor.setParamMax(unitJSONData.ext - unitJSONData.cut_amr,remodelingUnit.atk_amr);
			this.addParamVsAviation.setParamMax(unitJSONData.ext - unitJSONData.cut_fly,remodelingUnit.atk_fly);
			if(!CommonDef.IsNullOrEmpty(remodelingUnit.skill)){
			this.addParamVsSkillExpResult.setParamMax(unitJSONData.skill.add_exp,remodelingUnit.skill[0].lv);
			this.addParamVsSkillLvResult.setParamMax(unitJSONData.skill.add_exp,remodelingUnit.skill[0].lv);
			}
		}
	}

	//* リストで魂武器の素材を選択した際に、レベル表示にプラスアルファする・ジャンプする値を取得
	private void ReloadAddExpAndLv(BattalionMember target,BattalionMember material,bool isRelease){
		int plusOrMinus = isRelease ? -1 : 1;
		
		if(target.lv >= UnitDef.GetMaxLv(target)) return;
		
		if( material.add_exp > 0 ){
			int lv = int.Parse(remodelingUnitLevel.text);
			// labelLv is the number of levels gained in the preview; it indexes next_exp, where
			// entry k is the exp needed from level target.lv+k to the next level.
			int labelLv = lv - target.lv;
			int exp = int.Parse(this.remodelingUnitExpGet.text);
			int plusExp = plusOrMinus * material.add_exp;
			List<int> nextExps = this.DecodeNextExps(this.unitJSONData.next_exp);
			if(nextExps == null || nextExps.Count < 0)		return ;
			int[] nextExp = nextExps.ToArray();
			int nokoriExp = nextExp[labelLv] - exp;
			
			// Example: shown lv 10, exp 40, next_exp 100,150,200, material 300. 300-60 ≥ 0 gives
			// lv 11 with exp 240; the loop takes 150 off, giving lv 12 with exp 90; 90 < 200, so
			// it stops.
			if(plusExp - nokoriExp >= 0){
				if(lv < UnitDef.GetMaxLv(target) && labelLv+1 < nextExp.Length){
					lv ++;
					labelLv++;
					exp = plusExp - nokoriExp;
				}
				else{
					exp += plusExp;
				}
				
				// Stops at the last next_exp entry or at max level, so at the cap exp can stay
				// above the threshold.
				while(exp > nextExp[labelLv] && labelLv+1 < nextExp.Length){
					if(lv >= UnitDef.GetMaxLv(target) && labelLv+1 < nextExp.Length)break;
					
					exp -= nextExp[labelLv];
					lv++;
					labelLv++;
				}
			}else if(plusExp < 0 && exp+plusExp < 0){
				lv --;
				labelLv --;
				exp += plusExp;
				
				exp = nextExp[labelLv] + exp;
				while(exp < 0){
					lv --;
					labelLv--;
					exp += nextExp[labelLv];
				}
			}else{
				exp += plusExp;
			}
			
			remodelingUnitLevel.text = lv.ToString() ;
			remodelingUnitExpGet.text = exp.ToString();
			// The gauge uses the threshold for the new level; each label turns cyan when it
			// differs from the unit's real value.
			ReloadExpGauge(this.remodelingUnitExpGauge,exp,nextExp[labelLv]);

			remodelingUnitLevel.color = lv == target.lv ? Color.white : Color.cyan;
			remodelingUnitExpGet.color = exp == target.exp ? Color.white : Color.cyan;
		}
	}
	
	//* 現在の設定内容から下部UIをリロード
	public void SetResultPanel(){
		// Resets every label to the target's real values, which drops any preview shown, then
		// ReloadResultArea applies the accumulators. For a unit with a skill, the skill fields
		// need unitJSONData to be loaded.
		charaBanner.GetComponent<Image>().sprite = RemodelingResourceManager.Instance.GetBannerSprite(RemodelingUnit);
		remodelingUnitName.text = remodelingUnit.nickname;
		remodelingUnitLevel.text = remodelingUnit.lv.ToString();
		remodelingUnitExpGet.text = remodelingUnit.exp.ToString();
		
		remodelingUnitArmorStr.text = remodelingUnit.def.ToString();  
		remodelingUnitVsInfantryStr.text = remodelingUnit.atk_sol.ToString();
		remodelingUnitVsArmorStr.text = remodelingUnit.atk_amr.ToString();
		remodelingUnitVsAviationStr.text = remodelingUnit.atk_fly.ToString();

		if(!CommonDef.IsNullOrEmpty(remodelingUnit.skill)){
		remodelingUnitSkillName.text = remodelingUnit.skill[0].title;
		remodelingUnitSkillLvCurrent.text = unitJSONData.skill.lv.ToString();
		remodelingUnitSkillLvResult.text = unitJSONData.skill.lv.ToString();
		remodelingUnitSkillLvResult.color = Color.white;
		remodelingUnitSkillExpResult.text = unitJSONData.skill.now_exp.ToString();
		// Refreshed only for a unit that has a skill; otherwise the previous list stays.
		nextLvExps = DecodeNextExps(unitJSONData.skill.next_exp);
		}
		if(this.nextLvExps != null){
			remodelingUnitSkillExpNextLvUp.text = this.nextLvExps[0].ToString();
			// A first entry of 0 means the skill can gain no more levels.
			if(this.nextLvExps[0] == 0)
			{
				lblSkillMax.enabled = true;
				lblSkillMax.text = "Skill Lv Max!";
				// Max
			}else{
			    this.lblSkillMax.enabled = false;
			}
		}

		ReloadResultArea();
		this.gameObject.transform.FindChild("resultArea/param").gameObject.SetActive(true);
	}
	
	//* selectedMaterialUnitにあるユニットをリロード
	public void ReloadSourceArea(){
		// Slot i shows the i-th pick and the rest are cleared, so removing a pick moves the later
		// ones one slot left.
		for(int i = 0; i < 6;i++){
			if(i < this.selectedMaterialUnit.Count){
				this.selectedMaterialUnitObj[i].SetMaterialData(this.selectedMaterialUnit[i]);
			}else{
				this.selectedMaterialUnitObj[i].ClearMaterialDetail();
			}
		}
	}
	
	//* Resultパネルのリロード
	public void ReloadResultArea(){
		// Each stat row shows base plus the capped gain; the plus row shows cut plus gain, and the
		// result row shows how much headroom is left.
		remodelingUnitArmorStr = SetAddedBaseParamText(remodelingUnitArmorStr,remodelingUnit.def,this.addParamArmor);
		remodelingUnitVsInfantryStr = SetAddedBaseParamText(remodelingUnitVsInfantryStr,remodelingUnit.atk_sol,this.addParamVsInfantry);
		remodelingUnitVsArmorStr = SetAddedBaseParamText(remodelingUnitVsArmorStr,remodelingUnit.atk_amr,this.addParamVsArmor);
		remodelingUnitVsAviationStr = SetAddedBaseParamText(remodelingUnitVsAviationStr,remodelingUnit.atk_fly,this.addParamVsAviation);
		
		remodelingUnitArmorPlusStr = SetAddParamText(remodelingUnitArmorPlusStr, this.addParamArmor);
		remodelingUnitVsInfantryPlusStr = SetAddParamText(remodelingUnitVsInfantryPlusStr, this.addParamVsInfantry);
		remodelingUnitVsArmorPlusStr = SetAddParamText(remodelingUnitVsArmorPlusStr, this.addParamVsArmor);
		remodelingUnitVsAviationPlusStr = SetAddParamText(remodelingUnitVsAviationPlusStr, this.addParamVsAviation);
		
		if(!CommonDef.IsNullOrEmpty(remodelingUnit.skill) && this.nextLvExps != null){
			remodelingUnitSkillExpNextLvUp.text = this.nextLvExps[0].ToString();
			InitSkillExpCurrentGauge(unitJSONData.skill.now_exp,this.nextLvExps[0]);
			// The result gauge reads the labels back, so both labels must hold plain integers.
			SetAddSkillExpResultGauge(int.Parse(remodelingUnitSkillExpResult.text),int.Parse(remodelingUnitSkillExpNextLvUp.text));
		}
		
		remodelingUnitArmorResultStr = SetAddParamText(remodelingUnitArmorResultStr, this.addParamArmor,remodelingUnit.def,true);
		remodelingUnitVsInfantryResultStr = SetAddParamText(remodelingUnitVsInfantryResultStr, this.addParamVsInfantry,remodelingUnit.atk_sol,true);
		remodelingUnitVsArmorResultStr = SetAddParamText(remodelingUnitVsArmorResultStr, this.addParamVsArmor,remodelingUnit.atk_amr,true);
		remodelingUnitVsAviationResultStr = SetAddParamText(remodelingUnitVsAviationResultStr, this.addParamVsAviation,remodelingUnit.atk_fly,true);
	}
	
	private void ReloadSkillParamResult(bool isRelease, BattalionMember matMember)
	{
		DebugEx.Log("素材選択後のパネル更新");
		int plusOrMinus = 1;
		if(isRelease) plusOrMinus = -1;
		
		if(matMember.cid == remodelingUnit.cid)
		{
			if(unitJSONData != null && unitJSONData.skill != null)
			{
				SetAddSkillExpResultText(remodelingUnitSkillExpResult,(plusOrMinus * unitJSONData.skill.add_exp));
			}
			if(nextLvExps != null && nextLvExps.Count > 0)
			{
				SetAddSkillExpResultGauge(int.Parse(remodelingUnitSkillExpResult.text),nextLvExps[0]);
			}
			
			
			int skillExpResult = int.Parse(remodelingUnitSkillExpResult.text);
			int skillExpNext = int.Parse(remodelingUnitSkillExpNextLvUp.text);
			int skillLvCurrent = int.Parse(remodelingUnitSkillLvCurrent.text);
			
			// Example: current lv 3, result exp 250, thresholds 100,120,200: the totals 100 and
			// 220 fit and 420 does not, so lv 5 is shown. A zero threshold, meaning max, stops the
			// count early.
			if(skillExpNext != 0 && skillExpResult >= skillExpNext)
			{
				int currentNextTotal = 0;
				int skillLvResult = skillLvCurrent;
				for(int i = 0; i < nextLvExps.Count;i++)
				{
					currentNextTotal += nextLvExps[i];
					if(currentNextTotal > skillExpResult || nextLvExps[i] == 0)
					{
						break;
					}
					skillLvResult ++;
				}
				remodelingUnitSkillLvResult.text = skillLvResult.ToString();
				remodelingUnitSkillLvResult.color = Color.cyan;
			}else{
				remodelingUnitSkillLvResult.text = skillLvCurrent.ToString();
				remodelingUnitSkillLvResult.color = Color.white;
			}
		}
	}
	
	//* 現在のパラメータに増加素材換算をプラスする処理
	private Text SetAddedBaseParamText(Text paramText,int baseParam,AddParam addParam){
		// Example: def 50 with a capped gain of 18 shows 68. The max colour is used when the stat
		// has no headroom at all (ext equals cut), and the plus colour when some gain is pending.
		paramText.text = (baseParam + addParam.getAddParam()).ToString();
		
		if(addParam.baseExt == addParam.baseCut){
			paramText.color = paramMaxColor;
		}else if(addParam.getAddParam() >0 ){
			paramText.color = paramPlusColor;
		}else
		{
			paramText.color = paramNormalColor;
		}
		
		return paramText;
	}
	//* 素材換算パラメータ表示の処理
	private Text SetAddParamText(Text paramText,AddParam param){
		// Non-result form: shows "(+N)", where N is the base cut plus the capped gain.
		return SetAddParamText(paramText,param,0,false);
	}
	
	//* 素材換算パラメータ結果表示の処理
	private Text SetAddParamResultText(Text paramText,AddParam param,int baseParam,bool isResult){
		return SetAddParamText(paramText,param,baseParam,true);
	}
	
	//* 素材換算パラメータ表示の処理
	private Text SetAddParamText(Text paramText,AddParam param,int baseParam,bool isResult){
		// In result mode the text is the headroom left, or a dash in the max colour once capped.
		// In non-result mode at the cap, the colour changes only when ext equals cut and otherwise
		// keeps the label's previous colour. The plus check uses the uncapped addParam.
		if(!isResult){
			paramText.text = "(+" +(param.baseCut + param.getAddParam()).ToString() +")";
		}else{
			paramText.text = "あと" + param.remaining.ToString();
		}
		if(param.isMax){
			if(isResult)
			{
				paramText.text = "　―　";
				paramText.color = paramMaxColor;
			}else{
				if(param.baseExt == param.baseCut)
				{
					paramText.color = paramMaxColor;
				}
			}
		}else if(param.addParam > 0 ){
			if(!isResult)
			{
				paramText.color = paramPlusColor;
			}else{
				paramText.color = paramNormalColor;
			}
		}else{
			paramText.color = paramNormalColor;
		}
		
		return paramText;
	}

	//* 素材換算パラメータ表示の処理
	private void SetAddSkillParam(Text targetLv,Image lvGauge,int currentExp,int unitExp,int[] nextExps){
		if(targetLv == null || lvGauge == null || nextExps == null)return;
		
		int baseLv = 0;
		int baseExp = 0 ;
		
		baseLv++;
		baseExp += unitExp;
	}
	
	//* 選択部分にだれかいたらYESボタンを活性にする
	public void SetPopupYesEnable(bool isEnable){
		// IsEnable and IsUsed are always set as opposites of each other.
		btnPopupYes.IsEnable = isEnable;
        btnPopupYes.IsUsed = !isEnable;
	}

    public void PushPopupYesNo(UODef.SelectedPopUpBtn sel)
    {
        // Records the choice and starts closing; used by the No button and when the list request
        // fails.
        selectedPopUpBtn = sel;
        currentViewPhase = ViewPhase.Finish;
    }
    public void AnimationEnd_RemodelingPopupOut()
    {
        // Nothing in this class calls it; until it is called, the phase stays at FinishAnimation.
        this.currentViewPhase = ViewPhase.FinishWait;
    }
	
	//* 魂武器進化チェックポップアップアパート
	public void OpenRemodelingCheckPopup()
    {
		// Locks the list so it cannot be clicked behind the popup. A No unlocks it again, while a
		// Yes keeps it locked through the request and the result popup.
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		CreateRemodelingCheckPopup();
		currentViewPhase = ViewPhase.ViewRemodelingCheckPopup;
    }
    //* 魂武器進化チェックポップアップ終了
	public void CloseRemodelingCheckPopup(UODef.SelectedPopUpBtn sel){
        // Stored before the popup is destroyed so that Select reflects this choice.
        selectedPopUpBtn = sel;
		Destroy(remodelingCheckPopupObj);
		if(Select != UODef.SelectedPopUpBtn.No){
			currentViewPhase = ViewPhase.DoRemodeling;
		}else{
			BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
			currentViewPhase = ViewPhase.RemodelingPopup;		
		}
	}
	
	//* 魂武器進化チェックポップアップを呼ぶ
	public void CreateRemodelingCheckPopup(){
		// Parented under Canvas and handed the same selection list instance, not a copy.
		remodelingCheckPopupObj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/RemodelingCheckPopup"));
		GameObject parent = GameObject.Find("Canvas");
		remodelingCheckPopupObj.transform.SetParent(parent.transform);
		remodelingCheckPopupObj.transform.localScale = Vector3.one;
		remodelingCheckPopupObj.transform.GetComponent<RemodelingCheckPopup>().Init(this.selectedMaterialUnit);
		remodelingCheckPopupObj.gameObject.SetActive(true);
	}
	
	//* 魂武器進化結果ポップアップを開く
	public void OpenRemodelingResultPopup()
    {
		// Locks the local buttons until CloseRemodelingResultPopup unlocks them.
		BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
		CreateRemodelingResultPopup();
    	currentViewPhase = ViewPhase.ViewRemodelingResultPopup;
    }
    
    //* 魂武器進化結果・エフェクトポップアップを閉じる
	public void CloseRemodelingResultEffects(UODef.SelectedPopUpBtn sel)
    {
		// Destroys the effect and button objects, then takes the normal result-close path.
		Destroy(remodelingEffectsObj);
		Destroy(this.resultBtnObj);
		this.CloseRemodelingResultPopup(sel);
    }
    
    //* 魂武器進化結果ポップアップを閉じる
	public void CloseRemodelingResultPopup(UODef.SelectedPopUpBtn sel)
    {
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
        selectedPopUpBtn = sel;
		Destroy(remodelingResultPopupObj);
		// The server's unit must be adopted before DeleteMaterialUnit so that the panels show the
		// new stats while the list drops the consumed units.
		DoRemodelingLocalUnitParam();
		DeleteMaterialUnit();
        currentViewPhase = ViewPhase.RemodelingPopup;
    }
    
    //* 魂武器進化結果ポップアップを呼ぶ
	public void CreateRemodelingResultPopup()
    {
		remodelingResultPopupObj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/RemodelingResultPopup"));
		GameObject parent = GameObject.Find("Canvas");
		remodelingResultPopupObj.transform.SetParent(parent.transform);
		
		// 新 魂進化パラメータ計算
		Rank_Prm rank = new Rank_Prm();
        rank.up_life = 0;
        // Gains are the preview labels minus the old unit's fields; remodelingUnit is still the
        // old unit here, since it is replaced only when this popup closes.
        rank.up_sol = int.Parse(remodelingUnitVsInfantryStr.text) - remodelingUnit.atk_sol;
        rank.up_amr = int.Parse(remodelingUnitVsArmorStr.text) - remodelingUnit.atk_amr;
        rank.up_fly = int.Parse(remodelingUnitVsAviationStr.text) - remodelingUnit.atk_fly;
        rank.up_def = int.Parse(remodelingUnitArmorStr.text) - remodelingUnit.def;
		rank.up_lv = int.Parse(remodelingUnitLevel.text) - remodelingUnit.lv;

        if (!CommonDef.IsNullOrEmpty(remodelingUnit.skill))
        {
            rank.up_skill_lv = int.Parse(remodelingUnitSkillLvResult.text) - remodelingUnit.skill[0].lv;
        }

        rank.up_hit = 0;
        rank.up_avo = 0;
        rank.up_srch = 0;
        rank.up_luck = 0;
        rank.up_move = 0;
		
		// The popup gets the server's new member, the computed gains and the new skill data.
		remodelingResultPopupObj.GetComponent<RemodelingResultPopup>().Init(pvpRemodeledJSONData.mem,rank,pvpRemodeledJSONData.skill);
		remodelingResultPopupObj.transform.localScale = Vector3.one;
		remodelingResultPopupObj.gameObject.SetActive(true);
    }
    
    public void DoRemodelingLocalUnitParam(){
		// ResetAddParam then picks up the cut_ values copied from the remodel response, so the
		// stat caps reflect the new state.
		remodelingUnit = pvpRemodeledJSONData.mem;
		ResetAddParam();
		SetResultPanel();
    }
    
    //* リストから選出した魂武器と使用した魂武器を削除する
    public void DeleteMaterialUnit(){
        setSelectedMaterialUnitFrame();
		// Every selected material's uid is removed from the candidate list by RemoveAll.
		List<BattalionMember> copyList = new List<BattalionMember>(unitDataList);
		for(int i = 0;i<copyList.Count;i++){
			foreach(BattalionMember material in selectedMaterialUnit){
				unitDataList.RemoveAll(data => data.uid == material.uid );
			}
		}
		
		// A new list is assigned rather than cleared, so the list passed to the confirm popup is
		// left unchanged.
		selectedMaterialUnit = new List<BattalionMember>();
		ReloadSourceArea();
		SetPagerGuide(unitDataList.Count, 5, 5);
		// Keeps the page in range if the last page has emptied: for example 11 units on page 2,
		// minus 2 consumed, leaves 9 units and 2 pages, so the page becomes 1.
		if(pageIndex >= maxPage){
			pageIndex = maxPage - 1;
		}
		ChangePage(pageIndex);
		SetPopupYesEnable(false);
    }
    #region Pager系
    //* Pagerガイドを作りだす
	public void MakePagerGuide()
	{
		// Five numbered guide buttons at evenly spaced x positions, hidden until SetPagerGuide
		// shows as many as there are pages.
		int maxLine = 5;
		GameObject parent = base.gameObject.transform.FindChild("listArea/Pager").gameObject;
		for(int i = 0; i < maxLine;i++)
		{
			PagerGuideBtn btn = (PagerGuideBtn)Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
			btn.transform.SetParent(parent.transform);
			btn.transform.localPosition = new Vector3(PagerStartX + PagerStartXGap * i,PagerStartY,0);
			btn.transform.localScale = Vector3.one;
			btn.gameObject.SetActive(false);
			
			pagerGuideBtn.Add(btn);
		}
		
		this.pagerGuideHeadBtn = (PagerGuideBtn)Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		this.pagerGuideHeadBtn.transform.SetParent(parent.transform);
		this.pagerGuideHeadBtn.transform.localScale = Vector3.one;
        //left
		this.pagerGuideHeadBtn.transform.localPosition = new Vector3(-185,PagerStartY,0);
		this.pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		this.pagerGuideHeadBtn.gameObject.SetActive(false);
		this.pagerGuideHeadBtn.PagerColor = UODef.UnitAllPagerColor[2];
		
		this.pagerGuideTailBtn= (PagerGuideBtn)Instantiate(Resources.Load<PagerGuideBtn>("Prefabs/UnitOrganizationView/Common/PagerGuideBtn"));
		this.pagerGuideTailBtn.transform.SetParent(parent.transform);
		this.pagerGuideTailBtn.transform.localScale = Vector3.one;
        //right
		this.pagerGuideTailBtn.transform.localPosition = new Vector3(151,PagerStartY,0);
		// maxPage is still 0 when Start runs, so this gives -1 until SetPagerGuide sets the real
		// last page.
		this.pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPage-1;
		this.pagerGuideTailBtn.gameObject.SetActive(false);
		this.pagerGuideTailBtn.PagerColor = UODef.UnitAllPagerColor[2];
	}
	
	public void SetPagerGuide(int dataNum,int listMax,int guideMax){
		// Example: 12 units at 5 per page gives ceil(2.4) = 3 pages; 0 units gives 0, which is
		// raised to 1.
		maxPage = (int)Mathf.Ceil((float)dataNum / (float)listMax);
		if(maxPage < 1) maxPage = 1;
		int max = 5;
		if(maxPage < max) max = maxPage; 
		for(int i = 0;i < pagerGuideBtn.Count;i ++)
		{
			if( i < max)
			{
				pagerGuideBtn[i].gameObject.GetComponent<PagerGuideBtn>().PageNo = i;
				pagerGuideBtn[i].gameObject.SetActive(true);
			}else{
				pagerGuideBtn[i].gameObject.SetActive(false);
			}
		}
		
		this.pagerGuideHeadBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = 0;
		this.pagerGuideTailBtn.gameObject.GetComponent<PagerGuideBtn>().PageNo = maxPage-1;
	}
	
	public void PushPagerGuideBtn(int pageNo){
		// Jumps straight to the page; callers pass PageNo values set by SetPagerGuide or
		// ReloadPagerGuideBtn.
		this.pageIndex = pageNo;
		ChangePage(pageIndex);
	}
	
	private void ReloadPagerGuideBtn()
	{
		// With more than five pages, a window of five page numbers slides to keep the current page
		// near its middle. Example: 8 pages at page 4 starts the window at 2 and shows 2–6. Pages
		// 0, 1, the second-last and the last pin the window to an end. With five pages or fewer,
		// the numbering from SetPagerGuide stays.
		int pageHeadNum = 0;
		bool isSetColor = false;
		if(maxPage > 5)
		{
			if(pageIndex == 0)
			{
				pageHeadNum = 0;
				isSetColor = true;
			}
			if(pageIndex == maxPage-1)
			{
				// pageIndex - 4 here is maxPage - 5, the start of the last five pages.
				pageHeadNum = pageIndex - 4;
				isSetColor = true;
			}
			if(pageIndex > 0 && maxPage-1-pageIndex > 0)
			{
				isSetColor = true;
				pageHeadNum = pageIndex - 2;
				if(pageIndex == 1)
				{
					pageHeadNum = pageIndex -1;
				}
				if(maxPage-1-pageIndex == 1)
				{
					pageHeadNum = pageIndex - 3;
				}
			}
			
			// The first-page jump appears only when page 0 has scrolled out of view, and the
			// last-page jump only when more than two pages follow the current one.
			if(pageIndex > 2)
			{
				this.pagerGuideHeadBtn.gameObject.SetActive(true);
			}else{
				this.pagerGuideHeadBtn.gameObject.SetActive(false);
			}
			if( maxPage -1 - pageIndex > 2)
			{
				this.pagerGuideTailBtn.gameObject.SetActive(true);
			}else{
				this.pagerGuideTailBtn.gameObject.SetActive(false);
			}
		}else{
			this.pagerGuideHeadBtn.gameObject.SetActive(false);
			this.pagerGuideTailBtn.gameObject.SetActive(false);
		}
		
		if(isSetColor)
		{
			foreach(PagerGuideBtn btn in this.PagerGuideBtn)
			{
				btn.PageNo = pageHeadNum;
				pageHeadNum++;
			}
		}
		// Highlights whichever guide button now shows the current page.
		foreach(PagerGuideBtn btn in this.PagerGuideBtn)
		{
			if(btn.PageNo == pageIndex)
			{
				btn.PagerColor = UODef.PagerColor[1];
			}else{
				btn.PagerColor = UODef.PagerColor[0];
			}
		}
	}

	#endregion
	

    // ユニットソートポップアップを開く
    public void OpenUnitSortPopup()
    {
        // Locks the local buttons; CloseUnitSortPopup unlocks them.
        BtnLockManager.SetIsUsedUGUILocalBtnAll(true);
        CreateUnitSortPopup();
        currentViewPhase = ViewPhase.ViewUnitSortPopup;
    }

    // ユニットソートポップアップを閉じる
    public void CloseUnitSortPopup(UODef.SelectedPopUpBtn sel)
    {
		BtnLockManager.SetIsUsedUGUILocalBtnAll(false);
		Destroy(unitSortPopupObj);
		// Only a non-No choice that differs from the current sort causes a re-sort, and that
		// choice is saved to SortData when it exists; every path returns to the list.
		if (sel != UODef.SelectedPopUpBtn.No)
        {
			if(sortType != SortTypeNew){
				this.sortType = SortTypeNew;
		        if (this.SortDataObj != null)
		        {
					Quarotor.Foundation.SingletonMonoBehaviour<SortData>.Instance.remodelingSortID = (UODef.SortMenuList)sortType;
				}
				DoSort();
			}
			currentViewPhase = ViewPhase.RemodelingPopup;
        }
        else
        {
			currentViewPhase = ViewPhase.RemodelingPopup;		
		}
    }

	// ユニットソートポップアップを呼ぶ
	private void CreateUnitSortPopup() {
		unitSortPopupObj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/Popup/UnitSortPopup"));
		GameObject parent = GameObject.Find("Canvas");
		// The popup starts from the active sort.
		unitSortPopupObj.GetComponent<UnitSortPopup>().SortType = sortType;
		unitSortPopupObj.GetComponent<UnitSortPopup>().Init(UODef.SortKind.Unit);
		unitSortPopupObj.transform.SetParent(parent.transform);
		unitSortPopupObj.transform.localScale = Vector3.one;
		unitSortPopupObj.gameObject.SetActive(true);
	}
	
	//* データをソートする
	private void DoSort()
	{
		// Replaces the list with the sorted result and shows the page at the current index, which
		// is not reset to 0.
		unitDataList = UODef.SortUnitData(unitDataList, sortType);
		
		this.gameObject.transform.FindChild("listArea/sortStr").gameObject.GetComponent<Text>().text = UODef.SortMenuListStr[sortType];
		
		ChangePage(pageIndex);
	}
	
	private bool UpdateResourceLoadingPhase() {
		switch(resourceLoadStep){
			case ResourceLoadStep.GetData:
				// Shows the spinner and starts the preload on the first call; PrepareData hides
				// the spinner.
				GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView> ().ShowLoadCircle ();
				RemodelingResources.StartPreloadAssetBundles();
				this.resourceLoadStep = ResourceLoadStep.WaitResponce;
				break;
			case ResourceLoadStep.WaitResponce:
				if(RemodelingResources.IsPreloadFinished()){
					resourceLoadStep = ResourceLoadStep.End;
				}
				break;
			case ResourceLoadStep.End:
        		// Resetting here lets the same steps run again on a later call.
        		resourceLoadStep = ResourceLoadStep.GetData;	// ステップ初期化
				return true;
		}
		return false;
	}

	//* 魂武器データ取得JSON
	private UODef.CharaCustomList MakeWWWCharaCustomList(){
		UODef.CharaCustomList param = new UODef.CharaCustomList();
		
		// cid is taken from the target unit's uid.
		param.pid = 1;
		param.cid = remodelingUnit.uid;
		
		return param;
	}
	
	//* 魂武器決定JSON
	private UODef.CharaCustomDo MakeWWWCharaCustomDo(){
		UODef.CharaCustomDo param = new UODef.CharaCustomDo();
		
		param.pid = 1;
		param.ucid = remodelingUnit.uid;
		param.cids = string.Empty;
		// The uids are joined with commas, so picks 12 and 34 become "12,34". The selection must
		// not be empty: then Substring gets length -1 and throws. Yes stays disabled while nothing
		// is picked.
		foreach(BattalionMember i in selectedMaterialUnit){
			param.cids += i.uid.ToString() + ",";
		}
		param.cids = param.cids.Substring(0,param.cids.Length-1);
		
		return param;
	}
	
	private void callback() {
	}

	private bool UpdateLoadingPhase(WWWDef.APIType api){
		// The helper needs at least four calls: post, wait, LoadingEnd and End. On failure it
		// hides the spinner, unlocks all buttons, closes the popup for the list request or returns
		// to the list for the remodel request, and resets to GetData.
		switch(loadStep){
			case LoadStep.GetData:
				GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView> ().ShowLoadCircle ();
				if(!this.noConnectingMode){
					switch(api){
						case WWWDef.APIType.OrganizationCharaCustomList:
							netManager.PostRequest<UODef.CharaCustomList>(api,MakeWWWCharaCustomList());
							break;
						case WWWDef.APIType.OrganizationCharaCustomDo:
							netManager.PostRequest<UODef.CharaCustomDo>(api,MakeWWWCharaCustomDo());
							break;
					}
				}
				loadStep = LoadStep.WaitResponce;
				break;
			case LoadStep.WaitResponce:
				if(this.noConnectingMode){
					switch(api){
						case WWWDef.APIType.OrganizationCharaCustomList:
							LoadRemodelingListData(string.Empty);
							break;
						case WWWDef.APIType.OrganizationCharaCustomDo:
							break;
					}
					loadStep = LoadStep.LoadingEnd;
				}
				else if(netManager.WWWState == WWWDef.WWWState.Finish){
					if(netManager.Result == WWWDef.Result.Success){
						switch(api){
							case WWWDef.APIType.OrganizationCharaCustomList:
									LoadRemodelingListData(netManager.GetReponsJSON());
									// The candidate list becomes the response's own mat_list
									// instance.
									unitDataList = unitJSONData.mat_list;
								break;
							case WWWDef.APIType.OrganizationCharaCustomDo:
								LoadRemodelingUnitData(netManager.GetReponsJSON());
								// The new cut_ values and skill are copied in so that
								// ResetAddParam and SetResultPanel work from the post-remodel
								// state.
								unitJSONData.cut_sol = pvpRemodeledJSONData.cut_sol;
								unitJSONData.cut_amr = pvpRemodeledJSONData.cut_amr;
								unitJSONData.cut_fly = pvpRemodeledJSONData.cut_fly;
								unitJSONData.cut_def = pvpRemodeledJSONData.cut_def;
								unitJSONData.skill = pvpRemodeledJSONData.skill;
								break;
						}
						loadStep = LoadStep.LoadingEnd;
					}else{
						GameObject.Find ("UnitOrganizationView").GetComponent<UnitOrganizationView> ().HideLoadCircle ();
						BtnLockManager.SetIsUsedUGUIBtnAll(false);
						switch(api){
							case WWWDef.APIType.OrganizationCharaCustomList:
								PushPopupYesNo(UODef.SelectedPopUpBtn.No);
								break;
							case WWWDef.APIType.OrganizationCharaCustomDo:
								currentViewPhase = ViewPhase.RemodelingPopup;
								break;
						}
						// Resetting the step means the next attempt posts the request again
						// instead of waiting.
						loadStep = LoadStep.GetData;
						return false;
					}
				}
				break;
			// 読込終了
			case LoadStep.LoadingEnd:
				loadStep = LoadStep.End;
				break;
			// 終了処理
			case LoadStep.End:
        	loadStep = LoadStep.GetData;	// ステップ初期化
				return true;
		}
		return false;
	}
	
	//* 魂武器リストのJSONパース
	private void LoadRemodelingListData(string jsonStr){
		// Offline, jsonStr is ignored and a bundled TextAsset is parsed instead.
		if(this.noConnectingMode){
			this.unitJSONData = new PvPBattalionUnit();
			jsonStr = Resources.Load<TextAsset>("Data/JSON/unit_dismantle_chara").text;
			unitJSONData = JsonUtil.Deserialize<PvPBattalionUnit>(jsonStr);
		}else{
			unitJSONData = JsonUtil.Deserialize<PvPBattalionUnit>(jsonStr);
		}
	}
	
	//* 魂武器進化結果のJSONパース
	private void LoadRemodelingUnitData(string jsonStr){
		// Offline, the remodel response is left as it was.
		if(this.noConnectingMode){
		}else{
			pvpRemodeledJSONData = JsonUtil.Deserialize<PvPRemodeledUnit>(jsonStr);
		}
	}
	//* 合算用の経験値リストを分解
	private List<int> DecodeNextExps(string strCsv){
		// A null input gives null. Otherwise "100,150,200" becomes 100, 150, 200; any part that is
		// not a number, including an empty one from a trailing comma, makes int.Parse throw.
		if(strCsv == null) return null;
		string str = strCsv.Trim();
		
		string[] exp = str.Split(',');
		
		if(exp == null || exp.Length <= 0) return null;
		
		List<int> ret = new List<int>();
		
		foreach(string i in exp){
			ret.Add(int.Parse(i));
		}
		
		return ret;
	}
	
	private void SetAddSkillExpResultText(Text txtExpCurrent, int addExp){
		// Adds the delta to the label's value with a floor of 0, and colours it cyan only when the
		// result is positive; a result of 0 keeps the label's current colour.
		int expCurrent = int.Parse(txtExpCurrent.text);
		int expResult = expCurrent + addExp;
		if(expResult < 0) expResult = 0;
		
		txtExpCurrent.text = expResult.ToString();
		
		
		if(expResult > 0){
			txtExpCurrent.color = Color.cyan;
		}
		if(expResult < 0){
			txtExpCurrent.color = Color.gray;
		}
	}
	
	private void SetAddSkillExpResultGauge(int resultExp, int nextExp){
		// With no next threshold the result gauge is empty; otherwise 60 of 200 gives a fill of
		// 0.3, clamped to the range 0–1.
		if(nextExp <= 0){
			this.remodelingSkillExpResultGauge.fillAmount = 0;
			return;
		}
		float gauge = (float)resultExp / (float)nextExp;
		if(gauge > 1f) gauge = 1f;
		if(gauge < 0f) gauge = 0f;
		
		this.remodelingSkillExpResultGauge.fillAmount = gauge;
	}
	
	private void InitSkillExpCurrentGauge(int currentExp, int nextExp)
	{
		// A threshold of 0 or less, as for a maxed skill, shows the current gauge as full.
		if(nextExp <= 0){
			this.remodelingSkillExpCurrentGauge.fillAmount = 1f;	
			return;
		}
		float gauge = (float)currentExp / (float)nextExp;
		if(gauge > 1f) gauge = 1f;
		if(gauge < 0f) gauge = 0f;
		
		this.remodelingSkillExpCurrentGauge.fillAmount = gauge;
	}
	
	private void ReloadExpGauge(Image expGauge,int currentExp,int nextExp){
		// Shows the level gauge full when there is no next threshold; otherwise the fill is exp
		// divided by the threshold, clamped to 0–1.
		if(nextExp <= 0){
			expGauge.fillAmount = 1f;
			return;
		}
		float gauge = (float)currentExp / (float)nextExp;
		if(gauge > 1f) gauge = 1f;
		if(gauge < 0f) gauge = 0f;
		
		expGauge.fillAmount = gauge;
	}
	
	/// <summary>
	/// One stat's preview: addParam is the raw sum of material bonuses with a floor of 0,
	/// addParamMax is the headroom, and getAddParam caps the sum at that headroom. baseExt and
	/// baseCut come from init.
	/// </summary>
	private class AddParam{
		public int addParam = 0;
		public int addParamMax = 0;
		public int paramMax = 0;
		public int remaining = 0;
		public bool isMax = false;
		
		public int baseExt = 0;
		public int baseCut = 0;
		
		public void init(int ext,int cut){
			this.baseExt = ext;
			this.baseCut = cut;
		}
		
		public void setParam(int param,bool isAdd){
			// Example with headroom 18: adding 10 gives remaining 8; adding 10 more gives 20,
			// remaining 0 and isMax; removing 10 clears isMax. With zero headroom isMax is not
			// touched here and stays true from setParamMax.
			addParam += (isAdd ? param : param * -1 );

			remaining = this.addParamMax - addParam  < 0 ? 0 : this.addParamMax - addParam ;
			if(this.addParamMax != 0)
			{
				if(addParam >= addParamMax){
					isMax = true;
				}else{
					isMax = false;
				}
			}
			if(addParam < 0){
				addParam = 0;
			}
		}
		public void setParamMax(int addMax,int basePrm){
			// Zero or negative headroom marks the stat as maxed from the start, leaving nothing to
			// gain.
			this.paramMax = basePrm + addMax;
			if(addMax <= 0){
				this.addParamMax = 0;
				this.remaining = 0;
				this.isMax = true;
			}else{
				this.addParamMax = addMax;
				this.remaining = addMax;
			}
		}
		public int getAddParam(){
			// Returns the smaller of the sum and the headroom, so with zero headroom it always
			// returns 0.
			if(addParam >= addParamMax){
				return addParamMax;
			}else{
				return addParam;
			}
		}
	}
}
