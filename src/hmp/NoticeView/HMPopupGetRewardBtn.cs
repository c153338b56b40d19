/*
 * Button that only sets HomeView's hmstat to 2 when its action completes, without calling the base
 * ActionDone. HomeView is found by name once and cached.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class HMPopupGetRewardBtn : UGUIMenuButton {

    private HomeView main;

    // ======================プロパティ=======================

    private HomeView Main {
        get { return main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>()); }
    }

    // ======================メソッド=======================

    protected override void ActionDone() 
    {
		Main.hmstat = 2;
    }
	
}
