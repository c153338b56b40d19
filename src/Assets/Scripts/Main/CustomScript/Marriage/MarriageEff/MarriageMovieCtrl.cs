/*
 * Plays the marriage effect for a unit. The caller sets the sprite, the label text and the voice
 * clip, then PlayAnimation starts the "Marriage" state. An animation event calls PlayVoiceEvent to
 * play the stored clip. When the base class reports that the hide animation has finished, the
 * close button that Start hid becomes visible, and clicking it passes 0 to PopUpActCallBack.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class MarriageMovieCtrl : EffCtrl {

	// ユニット表示
	[SerializeField] private SpriteRenderer imgUnit;
	[SerializeField] private SpriteRenderer imgUnitBlink;
	// 名前
	[SerializeField] private TextMesh lblMessage;
	[SerializeField] private TextMesh lblMessage1;
	// Close
	[SerializeField] private SpriteMenuButton btnCancel;

	// Voice
	private AudioClip marriageVoice;


	//----------------------------------------------
	// 継承
	//----------------------------------------------
	protected override void Start() {
		if (btnCancel != null) {
			btnCancel.onClick = OnClickClose;
			// Kept hidden so the effect cannot be closed before FinishHideAnimProcess shows the
			// button again.
			btnCancel.gameObject.SetActive(false);
		}
		base.Start();
	}

	private void OnClickClose(ClickableObj sender) {
		if (PopUpActCallBack != null) {
			// Act code 0 is the only value this control ever reports.
			PopUpActCallBack(0);
		}
	}

	public void SetUnitSprite(Sprite unitSprite) {
		if (imgUnit != null) {
			// Both renderers get the same sprite, so the blink layer lines up with the base image.
			imgUnit.sprite = unitSprite;
		}
		if (imgUnitBlink != null) {
			imgUnitBlink.sprite = unitSprite;
		}
	}

	public void SetUnitName(string nemeStr) {
		if (lblMessage != null) {
			lblMessage.text = "陸自嫁になりました！";
		}
		if (lblMessage1 != null) {
			// Copies the first label, so the two labels always show the same text.
			lblMessage1.text = lblMessage.text;
		}
	}

	public void SetUnitVoice(AudioClip voice) {
		// Only stored here, so it must be set before the animation reaches the event that calls
		// PlayVoiceEvent.
		marriageVoice = voice;
	}

	//--------------------------------------
	// アニメイベント
	//--------------------------------------
	public void PlayVoiceEvent() {
		soundManager.PlayVoice(marriageVoice);
	}
		
	//--------------------------------------
	// anim
	//--------------------------------------
	private readonly int HashIDMarriage = Animator.StringToHash("Marriage");

	// anim start
	public override void PlayAnimation() {
		// The state hash is computed once per instance in the field initializer.
		animator.Play(HashIDMarriage);
	}

	// finishAnim
	protected override void FinishHideAnimProcess() {
		// Shows the close button that Start hid.
		btnCancel.gameObject.SetActive(true);
	}
}
