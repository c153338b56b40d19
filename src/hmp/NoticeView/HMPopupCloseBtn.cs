/*
 * Close button that sets HomeView's hmstat to 6 and plays the BattalionDissolvePopupOut state on
 * the grandparent's Animator. HomeView is found by object name once and cached.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class HMPopupCloseBtn : UGUIMenuButton {

    private HomeView main;

    // ======================プロパティ=======================

    private HomeView Main {
        get { return main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>()); }
    }

    // ======================メソッド=======================

    protected override void ActionDone() 
    {
        Main.hmstat = 6;
        transform.parent.parent.GetComponent<Animator>().Play("BattalionDissolvePopupOut");
    }
	
}
