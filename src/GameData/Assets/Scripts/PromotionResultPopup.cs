/*
 * Shows the result of a rank promotion as a popup, driven by a phase machine that Update advances.
 * Init must supply the promoted unit and its rank data before the second Update, because the
 * PrepareData phase fills the card image and ten stat labels from them and plays a sound effect
 * and a voice. The popup then waits for the confirm button and plays the out animation. The
 * animation event AnimationEnd_PromotionResultPopupOut then moves it to FinishWait, where IsClose
 * turns true.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

//======================================================================
// Class    : PromotionResultPopup.cs
// Summary  : 戦術画面-編成画面_佐官進級の結果表示
//======================================================================

public class PromotionResultPopup : BaseView {
//---------------------------------------------------------------
// 定数・構造体
//---------------------------------------------------------------
	public enum ViewPhase
	{
		/// <summary>
		/// Update does nothing while in this phase.
		/// </summary>
		None = -1,
		PopupIn,
		PrepareData,
		PromotionResultPopup,
		Finish,
		FinishWait,
	}
//---------------------------------------------------------------
// 変数
//---------------------------------------------------------------
	[SerializeField] UGUIMenuButton btnPopupYes;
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
	/// <summary>
	/// Start also resets this, so a new popup always passes through PrepareData once before waiting
	/// for input.
	/// </summary>
	private ViewPhase currentViewPhase = ViewPhase.PopupIn;

	/// <summary>
	/// Set to true only in the FinishWait phase, so reading IsClose tells whether the out animation
	/// has finished.
	/// </summary>
	private bool isClose = false;
	public bool IsClose { get { return this.isClose; } set { this.isClose = value; } }

	private Animator animator;
	// 進級後のユニット
	private BattalionMember selectedUnit;
	// 進級で上がったパラメータ
	private Rank_Prm promotionRankData;

	/// <summary>
	/// Colour for labels whose stat rose with the promotion.
	/// </summary>
	private static readonly Color32 paramPlusColor = new Color32(50, 255, 248, 255);

//---------------------------------------------------------------
// 関数:メンバー
//---------------------------------------------------------------
	//デストラクタ
	private void OnDestroy() {
		// Unloads assets that are no longer referenced once this popup is destroyed.
		Resources.UnloadUnusedAssets();
	}

	//初期化関数
	void Start () {
		UAEventSender.SendViewCallEvent(GetType().FullName);
		this.currentViewPhase = ViewPhase.PopupIn;
		this.animator = GetComponent<Animator>();
		IsClose = false;
	}

	//初期化関数
	public void Init( BattalionMember selUnit, Rank_Prm rankPrm ){
		this.selectedUnit = selUnit;
		this.promotionRankData = rankPrm;
	}

	//更新関数
	void Update () {
		switch( this.currentViewPhase ){
		case ViewPhase.None:
			break;

		// PopupIn lasts a single frame, so the data is prepared on the following Update.
		case ViewPhase.PopupIn:
			currentViewPhase = ViewPhase.PrepareData;
			break;

		// Runs once, because it moves straight on to the next phase. It needs a scene object named
		// UnitOrganizationSoundManager carrying that component, and it plays the promotion sound
		// effect and the unit voice from PromotionResourceManager.
		case ViewPhase.PrepareData:
			this.MakePromotionResultPanel();
			UnitOrganizationSoundManager unitSound = GameObject.Find("UnitOrganizationSoundManager").GetComponent<UnitOrganizationSoundManager>();
			soundManager.PlaySE(unitSound.SEClips[(int)UODef.SEClips.RemodelingAndPromotion]);
			soundManager.PlayVoice(PromotionResourceManager.Instance.GetUnitVoice());
			this.currentViewPhase = ViewPhase.PromotionResultPopup;
			break;

		case ViewPhase.PromotionResultPopup:
			// Stays in this phase until the confirm button reports a click.
			if( btnPopupYes.ClickAction() ) {
				this.currentViewPhase = ViewPhase.Finish;
			}
			break;

		case ViewPhase.Finish:
			// Remains in Finish until the end event of the out animation changes the phase.
			animator.Play("PromotionResultPopupOut");
			break;

		case ViewPhase.FinishWait:
			IsClose = true;
			break;
		}
	}

	//進級後のカードとパラメータを表示する
	private void MakePromotionResultPanel(){
		// The card sprite for the promoted unit comes from PromotionResourceManager, and the image
		// is enabled only once the sprite is set.
		cardImage.sprite = PromotionResourceManager.Instance.GetCardSprite(selectedUnit);
		cardImage.GetComponent<Image>().enabled = true;

		// Each label shows the unit's stat after promotion, paired with the matching up_ value
		// from the rank data. For example, hp_max 120 with up_life 5 shows 120 in the plus colour,
		// while up_move 0 leaves the move label in its existing colour.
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
	}

	//進級後のパラメータ（上がったものは色を変える）
	private Text MakePromotionedParram( Text text, int prmNew, int prmAdd ){
		// Shows prmNew, the value after promotion, and not the increase itself.
		text.text = prmNew.ToString();
		// Only a positive increase recolours the label, so zero or negative leaves its current
		// colour.
		if( prmAdd > 0 ) {
			text.color = paramPlusColor;
		}
		// Returns the same Text it was given, so the reassignments in MakePromotionResultPanel
		// leave the fields unchanged.
		return text;
	}

	//ポップアウトアニメーション終了時
	public void AnimationEnd_PromotionResultPopupOut() {
		// Called by the animation event at the end of PromotionResultPopupOut, so the next Update
		// sets IsClose.
		this.currentViewPhase = ViewPhase.FinishWait;
	}
}
