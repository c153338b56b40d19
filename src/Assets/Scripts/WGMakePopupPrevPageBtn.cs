/*
 * Once its press completes, this button tells the PopupWGMakeList list to go to the previous page.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Check;
using Quarotor.Common.GUI;

/// <summary>
/// 武器ちゃん製造画面　ポップアップリストの前ページ戻るボタン
/// </summary>
public class WGMakePopupPrevPageBtn : UGUIMenuButton
{
	private WGMakePopupPlanList wgMakePopupPlanList;
	
	WGMakePopupPlanList _WGMakePopupPlanList {
		get {
			return wgMakePopupPlanList ?? (wgMakePopupPlanList = GameObject.Find("PopupWGMakeList").GetComponent<WGMakePopupPlanList>());
		}
	}

	protected override void OnClickUp ()
	{
		SetIsLockClickableObj (true);
		base.OnClickUp ();
	}
	
	protected override void ActionDone ()
	{
		// Resets the button and lifts the click lock before the list handles the page change, so
		// this button is already clickable again while that runs.
		base.Prepare ();
		base.OnPointerEnter ();
		SetIsLockClickableObj (false);
		
		if (_WGMakePopupPlanList != null) {
			//前ページ
			_WGMakePopupPlanList.ActionPageBtn(WGMakePopupPlanList.IV_WG_MAKE_POPUP_BTN_PAGE_PREV);
		}
	}
}
