/*
 * Purchase-complete popup: on Start it shows the shop list panel's selected item in its first row,
 * locks the screen and has the panel refresh its font texture; the panel is fetched lazily from
 * the main camera's ShopView and cached.
 */
using UnityEngine;

public class SHPBuyDone : BasePopup
{
	[SerializeField]
	private System.Collections.Generic.List<SHPRowButton> rowList;
	
	private ShopListDisp panel;
	
	private ShopListDisp Panel
	{
		get
		{
			if(panel == null)
				panel = Camera.main.GetComponent<ShopView>().WinShopListDisp;
			return panel;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		SHPItem item = Panel.GetSelectedItem();
		rowList[0].SetItemDoneValue(item);
		
		IsLockScreen = true;
		
		Panel.RefreshFontTexture();
	}
	protected override void GetComponentInsts ()
	{
		//ダミー
	}	
}
