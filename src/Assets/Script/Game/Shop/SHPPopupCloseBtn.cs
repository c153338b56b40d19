/*
 * Popup close button: a tap sets the camera's ShopView sub-state back to shop-list display; the
 * view is looked up once and cached.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class SHPPopupCloseBtn : UGUIMenuButton
{
	private ShopView main;
	
	private ShopView Main
	{
		get
		{
			if(main == null)
				main = Camera.main.gameObject.GetComponent<ShopView>();
			return main;
		}
	}
	
	protected override void ActionDone ()
	{
		Main.shpstat = SHPDefine.SHPGS_SHP_LIST_DISP;
	}
}
