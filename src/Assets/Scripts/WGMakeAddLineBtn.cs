/*
 * Once its press completes, this button asks the WeaponGirlMake component on the object named
 * WeaponGirlMakeDisp to run action code 4 for its lineNum. Clicks stay locked from release until
 * that call returns.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Check;
using Quarotor.Common.GUI;

/// <summary>
/// 武器ちゃん製造画面　ラインねびきボタン
/// </summary>
public class WGMakeAddLineBtn : UGUIMenuButton
{
	private WeaponGirlMake weaponGirlMake;

	WeaponGirlMake _WeaponGirlMake {
		get {
			// Found by object name on first use and cached, so later clicks skip the scene search.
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
			_WeaponGirlMake.ActionSelBtn(4,lineNum);
		}
		SetIsLockClickableObj (false);

		// Re-prepares the button and replays the hover state after the action.
		base.Prepare ();
		base.OnPointerEnter ();
	}

}
