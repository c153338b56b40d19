/*
 * A menu button that reports a completed click only after a blink period ends. Awake and Update
 * just delegate to the base class.
 */
using UnityEngine;
using Quarotor.Common.GUI;

// ボイス再生ボタンクラス
public class BtnPlayVoice : UGUIMenuButton {

	protected override void Awake() {
		base.Awake();
	}

	protected override void Update () {
		base.Update ();
	}

	#region オーバーライドメソッド


	/// <summary>
	/// アクション
	/// </summary>
	public override bool ClickAction() 
	{
		// ボタン使用済み
		if (IsUsed || ! isEnable) {
			return false;
		}

		if (isBlink) {

			// 点滅時間超過
			if (blinkLeftTime <= 0) {
				isBlink = false;
				return true;
			}
			return false;

		}

		// 離された
		if (ActionClickUp()) {

			isFocuce = false;
			isSelect = false;

			ChangeColorWithState();

			// Release starts the blink; later calls return true once blinkLeftTime has reached
			// zero or below.
			isBlink = true;
			blinkLeftTime = blinkTime;
			nextBlinkTime = blinkTime - blinkInterval;

			// A blinkTime of zero or less makes the release itself count as completed.
			if (blinkLeftTime <= 0) {
				return true;
			}
			return false;
		}
		
		
		// Press and release without a click only toggle selection and recolour; they return false.
		if (! isSelect && ActionClickOn()) {
			// 押された
			isSelect = true;
			ChangeColorWithState();
			return false;
		}
		else if (isSelect && ! ActionClickOn()) {
			// 押されていたのが離された
			isSelect = false;
			ChangeColorWithState();
			return false;
		}
		
		return false;
	}

	#endregion
}
