/*
 * A numbered pager button for the list popup named PopupWGMakeList. SetInfo stores a zero-based
 * page and shows it one-based, a click switches the list to that page, and SetEnableColor greys or
 * blackens the label.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Foundation;
using Quarotor.Common.Check;
using Quarotor.Common.GUI;

/// <summary>
/// 武器ちゃん製造画面　ポップアップリストのページャーの数字ボタンで、数値によって指定するページに移行
/// </summary>
public class WGMakePopupPagerBtn : UGUIMenuButton
{
	private WGMakePopupPlanList wgMakePopupPlanList;
	
	WGMakePopupPlanList _WGMakePopupPlanList {
		get {
			return wgMakePopupPlanList ?? (wgMakePopupPlanList = GameObject.Find("PopupWGMakeList").GetComponent<WGMakePopupPlanList>());
		}
	}

	private int pageNum;

	public int PageNum{
		get { return pageNum; }
	}
	public void SetInfo(int _pageNum){
		pageNum = _pageNum;
		// Stores the page zero-based but displays it one-based, so page 0 shows "1".
		transform.FindChild("Text").GetComponent<Text>().text = (pageNum+1).ToString ();
	}
	
	protected override void OnClickUp ()
	{
		SetIsLockClickableObj (true);
		base.OnClickUp ();
	}
	
	protected override void ActionDone ()
	{
		if (_WGMakePopupPlanList != null) {
			//リストで指定されたページへ行く
			_WGMakePopupPlanList.SwitchDispPage(pageNum);
		}

		SetIsLockClickableObj (false);
		base.Prepare ();
		base.OnPointerEnter ();
	}

	public void SetEnableColor(bool _isEnable){
		if (_isEnable) {
			// True gives mid grey and false gives black. The Text child is looked up again on
			// every call.
			transform.FindChild("Text").GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}else{
			transform.FindChild("Text").GetComponent<Text>().color = new Color(0f, 0f, 0f, 1.0f);
		}
	}
}
