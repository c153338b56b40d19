/*
 * Button that, when released, locks clickable objects before the base click handling runs, and
 * when its action completes sets the main camera's ShopView to the THX state.
 */
using Quarotor.Common.GUI;
using UnityEngine;
public class SHPArmsOKBtn : UGUIMenuButton
{
    ShopView main;
    ShopView Main
    {
        get
        {
            if (main == null)
            {
                main = Camera.main.gameObject.GetComponent<ShopView>();
            }
            return main;
        }
    }
    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }
    protected override void ActionDone()
    {
        Main.shpstat = ShopView.ShopStat.THX;
    }
}
