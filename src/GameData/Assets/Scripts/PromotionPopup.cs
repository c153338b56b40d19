/*
 * Runs the confirmation popup for promoting a selected unit: Init receives the unit, then Update
 * steps through a phase machine that posts a request for the unit's promotion data, waits for
 * asset preloading, fills the panel and waits for Yes or No. The required level and resources are
 * compared with the unit's and player's values, and any shortfall or missing rank data leaves Yes
 * disabled. AnimationEnd_PromotionPopupIn gates the extra increase labels, and
 * AnimationEnd_PromotionPopupOut leads to IsClose becoming true. Select keeps the button that was
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.Manager;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.NMA.Manager;
using Quarotor.Common.GUI;

//======================================================================
// Class    : PromotionPopup.cs
// Summary  : 戦術画面-編成画面_佐官進級時の確認メッセージ表示
//======================================================================

public class PromotionPopup : BaseView {
//---------------------------------------------------------------
// 定数・構造体
//---------------------------------------------------------------
	private class PromotionUnit{
		/// <summary>
		/// Request body posted with the OrganizationCharaRankup API; ucid is copied from the
		/// selected unit's uid.
		/// </summary>
		public int pid;
		public int ucid;
	}

	/// <summary>
	/// Steps of UpdateLoadingPhase: send the request, wait for the reply, copy the rank data out of
	/// the parsed reply, then report completion.
	/// </summary>
	private enum LoadStep {
		GetData = 0,
		WaitResponce,
		// ロボ情報の取得後に追加でやるとこ
		CreateUnitData,
		End,
	}

	/// <summary>
	/// Steps of UpdateResourceLoadingPhase; End reports completion once and rewinds to GetData.
	/// </summary>
	private enum ResourceLoadStep {
		GetData = 0,
		WaitResponce,
		End,
	}
//---------------------------------------------------------------
// 変数
//---------------------------------------------------------------
	// APIの種別
	private WWWDef.APIType api;
	/// <summary>
	/// Filled on first use by the BtnLockManager property, which looks the component up on this
	/// same GameObject.
	/// </summary>
	private UnitOrganizationBtnLockManager btnLockManager;
	private UnitOrganizationBtnLockManager BtnLockManager {	get { if (btnLockManager == null) { btnLockManager = this.GetComponent<UnitOrganizationBtnLockManager>(); } return btnLockManager; } }
	/// <summary>
	/// Update walks these from PopupIn to PromotionPopup in order; PushPopupYesNo jumps to Finish,
	/// and AnimationEnd_PromotionPopupOut moves Finish to FinishWait. Update does nothing in None.
	/// </summary>
	public enum ViewPhase
	{
		None = -1,
		PopupIn,
		LoadData,
		PreLoadImageData,
		PrepareData,
		PromotionPopup,
		Finish,
		FinishWait,
	}
	[SerializeField] UGUIMenuButton btnPopupYes;
	[SerializeField] UGUIMenuButton btnPopupNo;
	[SerializeField] Text needLevelStr;
	[SerializeField] Text needFuelStr;
	[SerializeField] Text needSteelStr;
	[SerializeField] Text needBulletStr;
	[SerializeField] Text prmLifeStr;
	[SerializeField] Text prmVsSolStr;
	[SerializeField] Text prmVsArmorStr;
	[SerializeField] Text prmVsFlyStr;
	[SerializeField] Text prmArmorStr;
	[SerializeField] Text prmHitStr;
	[SerializeField] Text prmEvaStr;
	[SerializeField] Text prmSearchStr;
	[SerializeField] Text prmLuckStr;
	[SerializeField] Text prmMoveStr;
	[SerializeField] Text prmNewLifeStr;
	[SerializeField] Text prmNewVsSolStr;
	[SerializeField] Text prmNewVsArmorStr;
	[SerializeField] Text prmNewVsFlyStr;
	[SerializeField] Text prmNewArmorStr;
	[SerializeField] Text prmNewHitStr;
	[SerializeField] Text prmNewEvaStr;
	[SerializeField] Text prmNewSearchStr;
	[SerializeField] Text prmNewLuckStr;
	[SerializeField] Text prmNewMoveStr;
	[SerializeField] Image cardImage;
	private ViewPhase currentViewPhase = ViewPhase.PopupIn;
	public ViewPhase CurrentViewPhase { get { return this.currentViewPhase; } }
	/// <summary>
	/// Stays Max until PushPopupYesNo records a choice.
	/// </summary>
	private UODef.SelectedPopUpBtn select = UODef.SelectedPopUpBtn.Max;
	public UODef.SelectedPopUpBtn Select { get { return this.select; } }

	/// <summary>
	/// Becomes true only when Update reaches FinishWait, after the out-animation has ended.
	/// </summary>
	private bool isClose = false;
	public bool IsClose { get { return this.isClose; } set { this.isClose = value; } }

	/// <summary>
	/// These flags are reset in Awake; isStartAnimationEnd and isLoadEnd together gate MakeUpParam,
	/// and isDispUpParam limits it to one call.
	/// </summary>
	private bool isStartAnimationEnd = false;
	private bool isLoadEnd = false;
	private bool isDispUpParam = false;
	/// <summary>
	/// Built up by MakePromotionInfoPanel and MakeNeedParam, then applied to the Yes button in
	/// PrepareData.
	/// </summary>
	private bool isEnableYesBtn = false;

	private Animator animator;
	private BattalionMember selectedUnit;
	public BattalionMember SelectedUnit { get { return this.selectedUnit; } }
	private RankUpMember promotionJSONData;
	private Rank_Prm promotionRankData;
	public Rank_Prm PromotionRankData { get { return this.promotionRankData; } }
	/// <summary>
	/// When true, no request is posted and no reply is parsed.
	/// </summary>
	public bool noConnectingMode = false;
	public bool noNeedConditionsMode = false;

	private PromotionResourceManager promotionResources;
	public PromotionResourceManager PromotionResources { get { if (promotionResources == null) { promotionResources = this.GetComponent<PromotionResourceManager>(); } return promotionResources; } }

	private ResourceLoadStep resourceLoadStep = ResourceLoadStep.GetData;
	private PromotionUnit promotionUnit;
	private LoadStep loadStep = LoadStep.GetData;

	/// <summary>
	/// Colour for stat increases; the next one marks unmet requirements and stat decreases.
	/// </summary>
	private static readonly Color32 paramPlusColor = new Color32(50, 255, 248, 255);
	private static readonly Color32 paramNotEnableColor = new Color32(255, 112, 68, 255);

//---------------------------------------------------------------
// 関数:メンバー
//---------------------------------------------------------------
	//デストラクタ
	private void OnDestroy() {
		// Asks Unity to unload assets that are no longer referenced once the popup is destroyed.
		Resources.UnloadUnusedAssets();
	}

	protected override void Awake(){
		base.Awake ();
		isStartAnimationEnd = false;
		isLoadEnd			= false;
		isDispUpParam		= false;
		isEnableYesBtn		= false;
	}

	//初期化関数
	void Start () {
		UAEventSender.SendViewCallEvent(GetType().FullName);
		this.currentViewPhase = ViewPhase.PopupIn;
		this.animator = GetComponent<Animator>();
		IsClose = false;
	}

	//初期化関数
	public void Init( BattalionMember selUnit ){
		this.selectedUnit = selUnit;
		// Yes stays disabled until PrepareData has checked the requirements.
		SetPopupYesEnable( false );
		// Passed true here and false in PrepareData, so the loading phases are bracketed by these
		// two calls.
		BtnLockManager.SetIsUsedUGUILocalBtnAll( true );
	}

	//更新関数
	void Update () {
		switch( this.currentViewPhase ){
		case ViewPhase.None:
			break;

		case ViewPhase.PopupIn:
			// PopupIn lasts a single frame before loading starts.
			currentViewPhase = ViewPhase.LoadData;
			break;

		case ViewPhase.LoadData:
			// isLoadEnd is one of the two conditions for showing the increase labels.
			if (UpdateLoadingPhase()) {
				isLoadEnd = true;
				currentViewPhase = ViewPhase.PreLoadImageData;
			}
			break;
			
		case ViewPhase.PreLoadImageData:
			// Asset preloading begins only after the server data has been handled, because the
			// phases run one after another.
			if ( UpdateResourceLoadingPhase() ) {
				currentViewPhase = ViewPhase.PrepareData;
			}
			break;

		case ViewPhase.PrepareData:
			// The loading circle shown when the request starts is hidden here, once both the data
			// and the assets are ready.
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
			BtnLockManager.SetIsUsedUGUILocalBtnAll( false );
			this.MakePromotionInfoPanel();
			// Applied after MakePromotionInfoPanel, which may have cleared isEnableYesBtn.
			SetPopupYesEnable( isEnableYesBtn );
			this.currentViewPhase = ViewPhase.PromotionPopup;
			break;
		
		case ViewPhase.PromotionPopup:
			BtnLockManager.CheckIsBlink();
			// Waits for both the in-animation end and the loaded data; isDispUpParam stops a
			// second set of label clones from being made.
			if( this.isStartAnimationEnd && isLoadEnd && !isDispUpParam){
				this.MakeUpParam();
				isDispUpParam = true;
			}
			// Yes is checked first, so if both buttons report a click in the same frame, Yes is
			// taken.
			if( btnPopupYes.ClickAction() ) {
				this.PushPopupYesNo( UODef.SelectedPopUpBtn.Yes );
			}
			else if( btnPopupNo.ClickAction() ) {
				this.PushPopupYesNo( UODef.SelectedPopUpBtn.No );
			}
			break;

		case ViewPhase.Finish:
			// Stays in Finish until AnimationEnd_PromotionPopupOut moves the phase on.
			animator.Play("PromotionPopupOut");
			break;

		case ViewPhase.FinishWait:
			IsClose = true;
			break;
		}
	}

	//プロモーションの条件を表示する
	private void MakePromotionInfoPanel(){
		// Starts true and is cleared by any unmet requirement; with no rank data the else branch
		// clears it, so Yes stays disabled.
		isEnableYesBtn = true;
		if( promotionRankData != null ) {
			needLevelStr	= MakeNeedParam( needLevelStr,	promotionRankData.up_lv,					selectedUnit.lv );

			int prmNowInt = 0;
			// Player resources are held as strings; a value that fails to parse counts as 0, so
			// any positive cost then blocks Yes.
			if ( !int.TryParse(mainFunction.PlayerFuel, out prmNowInt) ) {
				prmNowInt = 0;
			}
			needFuelStr		= MakeNeedParam( needFuelStr,	promotionRankData.ful,						prmNowInt );
			if ( !int.TryParse(mainFunction.PlayerSteel, out prmNowInt) ) {
				prmNowInt = 0;
			}
			needSteelStr	= MakeNeedParam( needSteelStr,	promotionRankData.stl,						prmNowInt );
			if ( !int.TryParse(mainFunction.PlayerAmmo, out prmNowInt) ) {
				prmNowInt = 0;
			}
			needBulletStr	= MakeNeedParam( needBulletStr, promotionRankData.amm,						prmNowInt );

			//カードイメージ
			cardImage.sprite = PromotionResourceManager.Instance.GetCardSprite(SelectedUnit);
			cardImage.GetComponent<Image>().enabled = true;

			//現在のパラメータ
			prmLifeStr.text		= selectedUnit.hp_max.ToString();
			prmVsSolStr.text	= selectedUnit.atk_sol.ToString();
			prmVsArmorStr.text	= selectedUnit.atk_amr.ToString();
			prmVsFlyStr.text	= selectedUnit.atk_fly.ToString();
			prmArmorStr.text	= selectedUnit.def.ToString();
			prmHitStr.text		= selectedUnit.hit.ToString();
			prmEvaStr.text		= selectedUnit.avo.ToString();
			prmSearchStr.text	= selectedUnit.search.ToString();
			prmLuckStr.text		= selectedUnit.luck.ToString();
			prmMoveStr.text		= selectedUnit.move.ToString();

			//プロモーションした時のパラメータ
			prmNewLifeStr	= MakePromotionedParram( prmNewLifeStr,		selectedUnit.hp_max,	promotionRankData.up_life );
			prmNewVsSolStr	= MakePromotionedParram( prmNewVsSolStr,	selectedUnit.atk_sol,	promotionRankData.up_sol );
			prmNewVsArmorStr= MakePromotionedParram( prmNewVsArmorStr,	selectedUnit.atk_amr,	promotionRankData.up_amr );
			prmNewVsFlyStr	= MakePromotionedParram( prmNewVsFlyStr,	selectedUnit.atk_fly,	promotionRankData.up_fly );
			prmNewArmorStr	= MakePromotionedParram( prmNewArmorStr,	selectedUnit.def,		promotionRankData.up_def );
			prmNewHitStr	= MakePromotionedParram( prmNewHitStr,		selectedUnit.hit,		promotionRankData.up_hit );
			prmNewEvaStr	= MakePromotionedParram( prmNewEvaStr,		selectedUnit.avo,		promotionRankData.up_avo );
			prmNewSearchStr	= MakePromotionedParram( prmNewSearchStr,	selectedUnit.search,	promotionRankData.up_srch );
			prmNewLuckStr	= MakePromotionedParram( prmNewLuckStr,		selectedUnit.luck,		promotionRankData.up_luck );
			prmNewMoveStr	= MakePromotionedParram( prmNewMoveStr,		selectedUnit.move,		promotionRankData.up_move );
		} else {
			isEnableYesBtn = false;
		}
	}

	//プロモーションの条件を作る
	private Text MakeNeedParam( Text text, int prmNeed, int prmNow ){
		// Example: need 20 with unit level 15 shows 20 in the unmet colour and disables Yes; level
		// 20 passes, since only a strictly lower value fails.
		text.text = prmNeed.ToString();
		if( prmNow < prmNeed ) {
			text.color = paramNotEnableColor;
			isEnableYesBtn = false;
		}
		return text;
	}

	//プロモーションした時のパラメータを作る
	private Text MakePromotionedParram( Text text, int prmBase, int prmAdd ){
		// Example: base 120 with add 15 shows 135 in the plus colour; add -5 shows 115 in the
		// unmet colour; add 0 keeps the text's existing colour.
		text.text = (prmBase + prmAdd).ToString();
		if( prmAdd > 0 ) {
			text.color = paramPlusColor;
		}
		if( prmAdd < 0 ) {
			text.color = paramNotEnableColor;
		}
		return text;
	}

	//プロモーション時の上昇パラメータ表示
	private void MakeUpParam(){
		// Runs once from Update; only positive increases get a label.
		if ( promotionRankData != null ) {
			CreateUpParam(prmNewLifeStr, promotionRankData.up_life);
			CreateUpParam(prmNewVsSolStr, promotionRankData.up_sol);
			CreateUpParam(prmNewVsArmorStr, promotionRankData.up_amr);
			CreateUpParam(prmNewVsFlyStr, promotionRankData.up_fly);
			CreateUpParam(prmNewArmorStr, promotionRankData.up_def);
			CreateUpParam(prmNewHitStr, promotionRankData.up_hit);
			CreateUpParam(prmNewEvaStr, promotionRankData.up_avo);
			CreateUpParam(prmNewSearchStr, promotionRankData.up_srch);
			CreateUpParam(prmNewLuckStr, promotionRankData.up_luck);
			CreateUpParam(prmNewMoveStr, promotionRankData.up_move);
		}
	}
	//UpParam生成
	private void CreateUpParam(Text text, int prmAdd) {
		// Each call loads and instantiates the UpParam prefab under popup/statusListPanelNew and
		// writes the increase in brackets, for example (15).
		if (prmAdd > 0) {
			// コピー
			GameObject clone = Instantiate(Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/UpParam")) as GameObject;
			// 親をステータス一覧パネルに設定
			clone.transform.SetParent(this.transform.FindChild("popup/statusListPanelNew").gameObject.transform);
			// 表示する。
			clone.transform.FindChild("prmUpVal").gameObject.GetComponent<Text>().text = "(" + prmAdd.ToString() + ")";
			// 位置
			clone.transform.localPosition = new Vector3(text.transform.localPosition.x + 73.0f, text.transform.localPosition.y, text.transform.localPosition.z);
			clone.transform.localScale = Vector3.one;
		}
	}

	public void SetPopupYesEnable( bool isEnable ){
		// IsUsed is always set to the opposite of IsEnable.
		btnPopupYes.IsEnable = isEnable;
		btnPopupYes.IsUsed = !isEnable;
	}

	//ポップアップのYes/Noボタン操作
	public void PushPopupYesNo( UODef.SelectedPopUpBtn sel ){
		// Also used when the request fails, recording No; the out-animation starts on the next
		// Update.
		this.select = sel;
		this.currentViewPhase = ViewPhase.Finish;
	}

	//ポップインアニメーション終了時
	public void AnimationEnd_PromotionPopupIn() {
		// Sets the flag that MakeUpParam waits on.
		this.isStartAnimationEnd = true;
	}

	//ポップアウトアニメーション終了時
	public void AnimationEnd_PromotionPopupOut() {
		// Ends Finish, so the next Update sets IsClose.
		this.currentViewPhase = ViewPhase.FinishWait;
	}

	/// <summary>
	/// リソースのロード
	/// </summary>
	/// <returns>The resource.</returns>
	private bool UpdateResourceLoadingPhase() {
		// Returns true on the call after preloading finishes, then rewinds to GetData so a later
		// run starts a fresh preload.
		switch (resourceLoadStep) {
		case ResourceLoadStep.GetData:
			PromotionResources.StartPreloadAssetBundles();
			resourceLoadStep = ResourceLoadStep.WaitResponce;
			break;

		case ResourceLoadStep.WaitResponce:
			if ( PromotionResources.IsPreloadFinished() ) {
				resourceLoadStep = ResourceLoadStep.End;
			}
			break;

		case ResourceLoadStep.End:
			resourceLoadStep = ResourceLoadStep.GetData;
			return true;
		}

		return false;
	}

    private void callback()
    {

    }

    //毎回respコード生成して、switch地獄になりそうなので、ここで終わらせる。
    private bool UpdateLoadingPhase() {
		switch (loadStep) {
		case LoadStep.GetData:
			// The circle is hidden again in PrepareData, or here on request failure.
			GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().ShowLoadCircle();
			if (!noConnectingMode)
			{
				api = WWWDef.APIType.OrganizationCharaRankup;
				promotionUnit = new PromotionUnit();
				promotionUnit.pid = 1;
				promotionUnit.ucid = selectedUnit.uid;
				// The reply is not awaited here; WaitResponce polls netManager on later frames.
				netManager.PostRequest<PromotionUnit>(api, promotionUnit);
			}
			this.loadStep = LoadStep.WaitResponce;
			break;
			
		case LoadStep.WaitResponce:
			// No request was posted in this mode, so the parser gets an empty string and returns
			// without changing promotionJSONData.
			if (noConnectingMode)
			{
				LoadPromotionUnitData(string.Empty);
				loadStep = LoadStep.CreateUnitData;
			}
			else if  (netManager.WWWState == WWWDef.WWWState.Finish)
			{
				// On failure the popup closes as if No were pressed: the circle is hidden, the
				// buttons are released and loadStep is rewound. Returning false leaves the Finish
				// phase that PushPopupYesNo set.
				if (netManager.Result != WWWDef.Result.Success)
				{
					GameObject.Find("UnitOrganizationView").GetComponent<UnitOrganizationView>().HideLoadCircle();
					BtnLockManager.SetIsUsedUGUIBtnAll( false );
					this.PushPopupYesNo( UODef.SelectedPopUpBtn.No );
					loadStep = LoadStep.GetData;
					return false;
				}
				this.LoadPromotionUnitData(this.netManager.GetReponsJSON());
				loadStep = LoadStep.CreateUnitData;
			}
			break;

		case LoadStep.CreateUnitData:
			// A missing reply gives null rank data, which MakePromotionInfoPanel treats as not
			// promotable.
			promotionRankData = (promotionJSONData != null) ? promotionJSONData.rank_prm : null;
			loadStep = LoadStep.End;
			break;

		case LoadStep.End:
			return true;
		}

		return false;
	}

	//JSON処理
	private void LoadPromotionUnitData( string jsonStr ){

		if (noConnectingMode) {
			return;
		}
		promotionJSONData = (RankUpMember)JsonUtil.Deserialize<RankUpMember>( jsonStr );
	}
}
