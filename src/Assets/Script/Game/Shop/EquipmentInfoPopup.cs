/*
 * A popup that lists the equipment inside a shop item: Init builds one text block from the item's
 * details, and the close button asks the sibling purchase-confirm popup to close this view.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.GUI;

// 購入確認ポップアップから開く、商品に含まれる装備の詳細ポップアップ
public class EquipmentInfoPopup : BasePopup
{
	[SerializeField]
	private Text txtEquipInfo;
	
	[SerializeField]
	private UGUIMenuButton btnClose;
	
	private void Start ()
	{
		GetComponentInsts();
	}
	
	protected override void GetComponentInsts ()
	{
		base.GetComponentInsts ();
		
		if (btnClose != null)
			btnClose.onClick = OnClickClose;
	}
	
	// 商品の内容物のうち装備の名前・個数・説明を表示する
	public void Init(SHPItem item)
	{
		string info = string.Empty;
		
		foreach(SHPItemDetail d in item.detail) {
			// Only the arms, skill and two pet kinds are listed; entries of any other kind are
			// skipped.
			if(d.kind != eEquipKind.ARMS &&
				d.kind != eEquipKind.SKILL &&
				d.kind != eEquipKind.PETBASIS &&
				d.kind != eEquipKind.PETAUXIILIARY) {
				continue;
			}
			// The newline goes before every entry after the first, so the text does not start with
			// a blank line.
			if(info.Length > 0)
				info += "\n";
			info += d.name+" "+d.num+"個";
			if(!string.IsNullOrEmpty(d.content))
				info += "\n"+d.content;
		}
		
		txtEquipInfo.text = info;
	}
	
	private void OnClickClose(ClickableObj sender)
	{
		// Looks for SHPConfirmPopup among the parent's children, so this popup must share a parent
		// with it.
		transform.parent.GetComponentInChildren<SHPConfirmPopup>().ClosePopupEquipDetail();
	}
}
