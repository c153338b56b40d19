/*
 * Closes the news popup by calling NotifyExit on the HMPopupNews component of this button's
 * grandparent, which is found once and cached; the base ActionDone is not called.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class HMCCloseBtn : UGUIMenuButton {

    private HomeView main;

    private HMPopupNews popup;

    // ======================プロパティ=======================
    private HomeView Main
    {
        get { return main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>()); }
    }

    private HMPopupNews Popup
    {
        get { return popup ?? (popup = transform.parent.parent.GetComponent<HMPopupNews>()); }
    }

    // ======================メソッド=======================
    protected override void ActionDone()
    {
        Popup.NotifyExit();
    }
}
