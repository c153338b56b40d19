/*
 * When it starts, this popup shows the product currently selected in the shop list in its first
 * row, then locks the screen and refreshes the list's font texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class SHPVMBuyDone : BasePopup
{
    [SerializeField]
    List<SHPRowButton> rowList;

    ShopListDisp panel;
    ShopListDisp Panel
    {
        get
        {
            return panel ??
                   (panel = Camera.main.GetComponent<ShopView>().WinShopListDisp);
        }
    }

    void Start()
    {
        // The selected item must have a non-empty detail array for SetItemDoneValue.
        SHPItem item = Panel.GetSelectedItem();
        rowList[0].SetItemDoneValue( item );

        IsLockScreen = true;

        Panel.RefreshFontTexture();
    }

    protected override void GetComponentInsts()
    {

    }
}
