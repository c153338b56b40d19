/*
 * Level-up button whose clickability SetPortalLevelUpBtnEnabled controls; clicking locks other
 * clickables, and finishing reports IV_PORTAL_BTN_LV_UP, unlocks them and resets the button.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using UnityEngine.Events;

public class PortalLevelUpBtn : UGUIMenuButton {
	InvestigationPortal investigationPortal;
	InvestigationPortal _InvestigationPortal { get { return investigationPortal ?? (investigationPortal = GameObject.Find("InvestigationPortal").GetComponent<InvestigationPortal>()); } }

	protected override void OnClickUp() {
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	protected override void ActionDone() {
		//技研Lv
		_InvestigationPortal.ActionSelBtn(InvestigationPortal.IV_PORTAL_BTN_LV_UP);
		SetIsLockClickableObj(false);

		Prepare();
		// If the pointer stayed over the button through the action, OnPointerEnter runs again
		// after Prepare.
		if(IsPointerIn()) {
			OnPointerEnter();
		}
	}
}
