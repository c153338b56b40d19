/*
 * Once its press completes, this button sends action code 2 with its lineNum to the WeaponGirlMake
 * on WeaponGirlMakeDisp, then restores its idle and hover look.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Check;
using Quarotor.Common.GUI;

/// <summary>
/// 武器ちゃん製造画面　合成ボタン
/// </summary>
public class WGMakeCompBtn : UGUIMenuButton
{
	private WeaponGirlMake weaponGirlMake;

	WeaponGirlMake _WeaponGirlMake {
		get {
			// Looked up by name once and cached in the field for later clicks.
			return weaponGirlMake ?? (weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>());
		}
	}

	public int lineNum{ get; set; }

	protected override void OnClickUp ()
	{
		SetIsLockClickableObj (true);
		base.OnClickUp ();
	}

	protected override void ActionDone ()
	{
		if (_WeaponGirlMake != null) {
			//合成
			_WeaponGirlMake.ActionSelBtn(2,lineNum);
		}
		base.Prepare ();
		base.OnPointerEnter ();
	}
}
