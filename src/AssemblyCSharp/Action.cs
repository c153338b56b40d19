/*
 * Menu buttons and a slider that pass input either to the WeaponGirlMake component on the object
 * named "WeaponGirlMakeDisp" or to the InvestigationView on the main camera. Each button locks its
 * clickable state in OnClickUp before the base handler runs, and does its work in ActionDone. The
 * slider forwards its type through OnMove. Each target component is looked up on first use and
 * kept in a field.
 */
using UnityEngine;

public class WGAddMaterialBtn : Quarotor.Common.GUI.UGUIMenuButton {
	// 石材研究デバッグ用ボタンクラス

	WeaponGirlMake weaponGirlMake;
	/// <summary>
	/// Searches the scene only while the cached field is null; once a component is found, later
	/// calls reuse it without another lookup.
	/// </summary>
	private WeaponGirlMake _WeaponGirlMake { get { return weaponGirlMake = weaponGirlMake == null ? GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>() : weaponGirlMake; } }

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);

		base.OnClickUp();
	}

	protected override void ActionDone() {
		if(_WeaponGirlMake != null)
			_WeaponGirlMake.AddMaterial(8);

		// Prepare runs after the action. If the pointer is still over the button, OnPointerEnter
		// is called by hand, since no new enter event would fire to restore the hover state.
		Prepare();
		if(IsPointerIn() == true)
			OnPointerEnter();
	}
}

public class WGAddMaterialDoneBtn : Quarotor.Common.GUI.UGUIMenuButton {
	// 研究完了

	InvestigationView main;
	private InvestigationView Main { get { return main = main == null ? Camera.main.gameObject.GetComponent<InvestigationView>() : main; } }	

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);

		base.OnClickUp();
	}

	protected override void ActionDone() {
		Main.ivstat = ( int )InvestigationView.InvState.WG_MakeRefine;
	}
}

public class WGBuyMaterialBtn : Quarotor.Common.GUI.UGUIMenuButton {
	InvestigationView main;
	private InvestigationView Main { get { return main = main == null ? Camera.main.gameObject.GetComponent<InvestigationView>() : main; } }	

	public int itemNum;

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);

		base.OnClickUp();
	}
   //buyItemIdにitemNumを入れる
	protected override void ActionDone() {
		// Both writes go to the same cached view, so the state and the chosen item are set
		// together in one click.
		Main.ivstat = ( int )InvestigationView.InvState.WG_MakeRefine;

		Main.buyItemId = itemNum;
	}
}

public class WGCharaDetailBtn : Quarotor.Common.GUI.UGUIMenuButton {
	WeaponGirlMake weaponGirlMake;
	private WeaponGirlMake _WeaponGirlMake { get { return weaponGirlMake = weaponGirlMake == null ? GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>() : weaponGirlMake; } }

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);

		base.OnClickUp();
	}

	protected override void ActionDone() {
		if(_WeaponGirlMake != null)
			_WeaponGirlMake.AddMaterial(9);

		Prepare();
		if(IsPointerIn() == true)
			OnPointerEnter();
	}
}

public class WGInvestSlider : MonoBehaviour {
	WeaponGirlMake weaponGirlMake;
	private WeaponGirlMake _WeaponGirlMake { get { return weaponGirlMake = weaponGirlMake == null ? GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>() : weaponGirlMake; } }

	public int type;

	public void OnMove() {
		// Sends only the type set in the inspector; no slider value is passed to InputInvestVal.
		_WeaponGirlMake.InputInvestVal(type);
	}
}
