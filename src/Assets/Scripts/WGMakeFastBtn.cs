/*
 * Sends action code 3 with its lineNum to the WeaponGirlMake on WeaponGirlMakeDisp, with its own
 * press tracking. The isClickDown flag must be set by a press on this button before the overlay
 * shows or the release fires, so a release without a matching press here does nothing.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Check;
using Quarotor.Common.GUI;

/// <summary>
/// 武器ちゃん製造画面　即ねびきボタン
/// </summary>
public class WGMakeFastBtn : UGUIMenuButton
{
	private WeaponGirlMake weaponGirlMake;

	WeaponGirlMake _WeaponGirlMake {
		get {
			return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>());
		}
	}

	/// <summary>
	/// クリックダウンロックビット(複数考慮していないためランチャー、ポップアップ時に発動しない処置)
	/// </summary>
	bool isClickDown = false;

	public int lineNum{ get; set; }

	protected override void OnClickDown ()
	{
		// Ignores the press while the button is blinking, used or disabled, or when a press is
		// already recorded.
		if(isBlink || isUsed || !isEnable || isClickDown)
			return;

		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
		isClickDown = true;
	}

	protected override void OnClicking ()
	{
		// Keeps the overlay shown only during a press that started on this button.
		if(isBlink || isUsed || !isEnable || !isClickDown)
			return;

		overlayColor.a = overlayAlpha;
		OverlaySprite.color = overlayColor;
	}

	protected override void OnClickUp ()
	{
		// Clearing the flag before dispatch means each press fires at most once.
		if(!isClickDown)
			return;

		isClickDown = false;
		SetIsLockClickableObj (true);
		base.OnClickUp ();
	}

	protected override void ActionDone ()
	{
		if (_WeaponGirlMake != null) {
			//即合成
			_WeaponGirlMake.ActionSelBtn(3,lineNum);
		}
		SetIsLockClickableObj (false);
		base.Prepare ();
		base.OnPointerEnter ();
	}


}
