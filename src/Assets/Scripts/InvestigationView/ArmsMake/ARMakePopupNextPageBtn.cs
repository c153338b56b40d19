/*
 * Page-forward button of the weapon plan popup. A press locks the other clickable objects while
 * the button's action plays; on completion the button resets itself, unlocks, and asks
 * ARMakePopupPlanList to advance one page.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class ARMakePopupNextPageBtn : UGUIMenuButton
{
//--------------------------------------------------
//	フィールド
//--------------------------------------------------

	// PopupARMakeListスクリプトアタッチオブジェクト
	private ARMakePopupPlanList		arMakePopupPlanList;		// 武器製造選択プラン管理データ構造体

//--------------------------------------------------
//	プロパティ
//--------------------------------------------------

	private ARMakePopupPlanList _ARMakePopupPlanList {
		get {
			if(arMakePopupPlanList == null)
				arMakePopupPlanList = GameObject.Find("PopupARMakeList").GetComponent<ARMakePopupPlanList>();
			return arMakePopupPlanList;
		}
	}

//--------------------------------------------------
//	メソッド
//--------------------------------------------------

	protected override void OnClickUp()
	{
		SetIsLockClickableObj(true);

		base.OnClickUp();
	}

	protected override void ActionDone()
	{
		base.Prepare();

		base.OnPointerEnter();

		SetIsLockClickableObj(false);

		// ARMakePopupPlanListスクリプトメソッドの実行
		if(_ARMakePopupPlanList != null)
			_ARMakePopupPlanList.ActionPageBtn(1);
	}
}
