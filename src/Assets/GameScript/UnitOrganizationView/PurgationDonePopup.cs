/*
 * Shows the result of a purgation. Update steps a phase machine that fills the card image and name
 * from the unit given to Init, plays a sound effect and a voice clip from
 * PurgationResourceManager, and then waits for OK. After OK the out animation plays, and its event
 * AnimationEnd_PurgationDonePopupOut moves to FinishWait, where IsClose becomes true for the owner
 * to poll. Init must run before the PrepareData frame because that phase reads selectedUnit.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;
using Quarotor.Common.Audio;

/// <summary>
/// 浄化の完了ポップアップ
/// 浄化後のカードを表示して浄化後の音声を流し、OKで閉じる。
/// </summary>
public class PurgationDonePopup : BaseView
{
	public enum ViewPhase
	{
		None = -1,
		PopupIn,
		PrepareData,
		PurgationDonePopup,
		Finish,
		FinishWait
	}

	[SerializeField]
	private UGUIMenuButton btnPopupYes;

	[SerializeField]
	private Image cardImage;

	[SerializeField]
	private Text charaNameVal;

	private ViewPhase currentViewPhase;

	private bool isClose;

	private Animator animator;

	private BattalionMember selectedUnit;

	public bool IsClose
	{
		get { return this.isClose; }
		set { this.isClose = value; }
	}

	private void OnDestroy()
	{
		// Frees assets that are no longer referenced once this popup is destroyed.
		Resources.UnloadUnusedAssets();
	}

	private void Start()
	{
		UAEventSender.SendViewCallEvent(base.GetType().FullName);
		this.currentViewPhase = ViewPhase.PopupIn;
		this.animator = base.GetComponent<Animator>();
		this.IsClose = false;
	}

	/// <summary>
	/// 浄化後のユニット
	/// </summary>
	public void Init(BattalionMember selUnit)
	{
		this.selectedUnit = selUnit;
	}

	private void Update()
	{
		switch (this.currentViewPhase)
		{
		case ViewPhase.None:
			break;
		case ViewPhase.PopupIn:
			this.currentViewPhase = ViewPhase.PrepareData;
			break;
		case ViewPhase.PrepareData:
			this.cardImage.sprite = PurgationResourceManager.Instance.GetCardSprite(this.selectedUnit, false);
			this.charaNameVal.text = this.selectedUnit.nickname;
			// The object is looked up by name in the scene while this phase runs, and the sound
			// effect is taken from the RemodelingAndPromotion slot of its clip array.
			UnitOrganizationSoundManager unitSound = GameObject.Find("UnitOrganizationSoundManager").GetComponent<UnitOrganizationSoundManager>();
			this.soundManager.PlaySE(unitSound.SEClips[(int)UODef.SEClips.RemodelingAndPromotion]);
			this.soundManager.PlayVoice(PurgationResourceManager.Instance.GetUnitVoice());
			this.currentViewPhase = ViewPhase.PurgationDonePopup;
			break;
		case ViewPhase.PurgationDonePopup:
			if (this.btnPopupYes.ClickAction())
			{
				this.currentViewPhase = ViewPhase.Finish;
			}
			break;
		case ViewPhase.Finish:
			this.animator.Play("PurgationDonePopupOut");
			break;
		case ViewPhase.FinishWait:
			this.IsClose = true;
			break;
		}
	}

	/// <summary>
	/// ポップアウトアニメーション終了時
	/// </summary>
	public void AnimationEnd_PurgationDonePopupOut()
	{
		// Called from the out animation; until it fires, the Finish phase keeps running.
		this.currentViewPhase = ViewPhase.FinishWait;
	}
}
