/*
 * Portal button that locks other clickable objects on click-up and, when its action finishes,
 * selects IV_PORTAL_BTN_AR_MAKE on the InvestigationPortal and unlocks them again.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using UnityEngine.Events;

public class PortalARMakeBtn : UGUIMenuButton {
	InvestigationPortal investigationPortal;
	/// <summary>
	/// Found by the scene object name "InvestigationPortal" on first use and cached.
	/// </summary>
	InvestigationPortal _InvestigationPortal {get {return investigationPortal?? (investigationPortal = GameObject.Find("InvestigationPortal").GetComponent<InvestigationPortal>()); } }

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone() {
		//弾種建造
		_InvestigationPortal.ActionSelBtn(InvestigationPortal.IV_PORTAL_BTN_AR_MAKE);
		SetIsLockClickableObj(false);
	}
}
