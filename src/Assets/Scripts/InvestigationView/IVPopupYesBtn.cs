/*
 * Popup "yes" button: it locks further clicks on release, then its action sets the
 * InvestigationView found through Camera.main to IVGS_PORTAL_INIT.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class IVPopupYesBtn : UGUIMenuButton
{

    private InvestigationView main;
    InvestigationView Main
    {
        get
        {
            if (main == null) { main = Camera.main.gameObject.GetComponent<InvestigationView>(); }
            return main;
        }
    }

    protected override void OnClickUp()
    {
        // ローディング中に分隊ボタンをクリックされないようにロック
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    //アクション処理
    protected override void ActionDone()
    {
        Main.ivstat = IVDefine.IVGS_PORTAL_INIT;
    }
}
