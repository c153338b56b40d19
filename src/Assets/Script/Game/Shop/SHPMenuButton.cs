/*
 * Shop menu button that swaps between normal and focus sprites through SetFocus; a tap re-arms it,
 * restores hover state and has the panel at Canvas/ShopViewPanel, found lazily, log its page info.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class SHPMenuButton : UGUIMenuButton
{
	ShopListDisp panel;
	
	[SerializeField]
	private Sprite sprNormal;
	[SerializeField]
	private Sprite sprForcus;
	
	public ShopListDisp Panel
	{
		get
		{
			if(panel == null)
				panel = GameObject.Find("Canvas/ShopViewPanel").GetComponent<ShopListDisp>();
			return panel;
		}
	}

	public void SetFocus(bool flag)
	{
		GetComponent<Image>().sprite = (flag)? sprForcus : sprNormal;
	}
	
	protected override void ActionDone ()
	{
		base.Prepare();
		OnPointerEnter();
		
		Panel.DBGPageInfo();//Debug用
	}
}
