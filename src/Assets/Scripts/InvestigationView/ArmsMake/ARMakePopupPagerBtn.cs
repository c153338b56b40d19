/*
 * Numbered page button in the plan popup's pager. ARMakePopupPlanList gives it a zero-based page
 * through SetInfo and sets its colour, and a press jumps the popup to that page.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class ARMakePopupPagerBtn : UGUIMenuButton
{
//--------------------------------------------------
//	フィールド
//--------------------------------------------------

	// PopupARMakeListスクリプトアタッチオブジェクト
	private ARMakePopupPlanList		arMakePopupPlanList;		// 武器製造選択プラン管理データ構造体

	// ページ数
	private int			pageNum;								// このボタンが示すページ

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
	
	// ページ数
	public int PageNum {
		get{ return pageNum; }
	}

//--------------------------------------------------
//	メソッド
//--------------------------------------------------

	public void SetInfo(int _pageNum)
	{
		// The page is stored zero-based but shown one-based, so page 0 reads "1".
		pageNum													= _pageNum;
		this.transform.Find("Text").GetComponent<Text>().text	=(pageNum + 1).ToString();
	}

	protected override void OnClickUp()
	{
		// Other clickable objects stay locked until ActionDone releases them.
		SetIsLockClickableObj(true);

		base.OnClickUp();
	}

	protected override void ActionDone()
	{
		// ARMakePopupPlanListスクリプトメソッドの実行
		if(_ARMakePopupPlanList != null)
			_ARMakePopupPlanList.SwitchDispPage(pageNum);

		SetIsLockClickableObj(false);
		base.Prepare();

		base.OnPointerEnter();
	}

	public void SetEnableColor(bool _isEnable)
	{
		// Passing true gives grey and false gives black; RenewPager passes false only for the page
		// being shown.
		if(_isEnable)
			this.transform.Find("Text").GetComponent<Text>().color	= new Color(0.5f, 0.5f, 0.5f, 1f);	// 灰色
		else
			this.transform.Find("Text").GetComponent<Text>().color	= new Color(0f, 0f, 0f, 1f);		// 黒色
	}
}
