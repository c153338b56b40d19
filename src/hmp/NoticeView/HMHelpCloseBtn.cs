/*
 * Closes the help popup on click or when the device back button is pressed. It hides the
 * PopupHelpView on the grandparent and sets HomeView's hmstat to 6.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

// ヘルプ閉じるボタン
public class HMHelpCloseBtn : UGUIMenuButton {

    private HomeView main;

    // ======================プロパティ=======================

    private HomeView Main {
        get { return main ?? (main = GameObject.Find("HomeView").GetComponent<HomeView>()); }
    }

    // ======================メソッド=======================
    protected override void Update()
    {
        base.Update();

        if (CustomInputManager.Instance.GetBackButton())
        {
            ActionDone();
            // Only the back-button path locks the button; a click runs ActionDone without this
            // call.
            SetLock(true);
        }
    }
    protected override void ActionDone() {
        transform.parent.parent.GetComponent<PopupHelpView>().Hide();
        Main.hmstat = 6;
    }

    public void AnimationFinished()
    {
        Main.hmstat = 6;
    }
}
