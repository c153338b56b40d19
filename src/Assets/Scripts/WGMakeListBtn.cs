/*
 * Once its press completes, this button sends action code 5 with -1 in place of a line number to
 * the WeaponGirlMake on WeaponGirlMakeDisp, then resets itself.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Check;
using Quarotor.Common.GUI;

/// <summary>
/// 武器ちゃん製造画面　進化素材リストボタン
/// </summary>
public class WGMakeListBtn : UGUIMenuButton
{
	private WeaponGirlMake weaponGirlMake;

	WeaponGirlMake _WeaponGirlMake {
		get {
			return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>());
		}
	}

	protected override void OnClickUp ()
	{
		SetIsLockClickableObj (true);
		base.OnClickUp ();
	}

	protected override void ActionDone ()
	{
		if (_WeaponGirlMake != null) {
			_WeaponGirlMake.ActionSelBtn(5,-1);
		}
		
		base.Prepare ();
		
		// The hover state is restored only if the pointer is still over the button.
		if(IsPointerIn())
			base.OnPointerEnter ();
	}

}
