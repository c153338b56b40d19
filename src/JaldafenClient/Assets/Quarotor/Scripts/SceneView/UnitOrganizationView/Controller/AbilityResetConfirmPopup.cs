/*
 * A yes/no confirmation popup that records which button was pressed and reports it only after its
 * hide animation ends. Start wires both buttons. Each click stores OK or Cancel in selectedAction,
 * locks clicks and calls Hide, and FinishHideAnimProcess then passes the stored choice as an int
 * to PopUpActCallBack. Because selectedAction starts as Cancel, a hide that no button click set up
 * reports Cancel.
 */
using DataDef;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;
using Quarotor.Foundation;
using UnityEngine;
using UnityEngine.UI;
using System;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;
using Quarotor.Common.Util;

public class AbilityResetConfirmPopup : BasePopup
{
    [HeaderAttribute("Buttons")]

    /// <summary>
    /// 「はい」ボタン
    /// </summary>
    [SerializeField]
    private UGUIMenuButton btnYes;

    /// <summary>
    /// 「いいえ」ボタン
    /// </summary>
    [SerializeField]
    private UGUIMenuButton btnNo;

    /// <summary>
    /// 親のクラス
    /// </summary>
    private PlayerAbilityPopup root;

    /// <summary>
    /// 親のクラス
    /// </summary>
    private PlayerAbilityPopup Root
    {
        get
        {
            // The PlayerAbilityPopup is looked up among the children of this popup's parent on
            // first access, and later reads reuse the cached reference.
            if (root == null)
            {
                root = this.transform.parent.GetComponentInChildren<PlayerAbilityPopup>();
            }
            return root;
        }
    }

    //アニメーション終了時に呼ばれる
    //どのボタンが押されたかを通知する
    public enum Action
    {
        OK,
        Cancel
    }

    public Action selectedAction = Action.Cancel;

    private void Start()
    {
        FindLockClick();
        InitBtns();
    }

    public void Init()
    {

    }

    protected override void FinishHideAnimProcess()
    {
        // The int cast follows declaration order, so OK is reported as 0 and Cancel as 1.
        PopUpActCallBack(((int)selectedAction));
    }

    private void InitBtns()
    {
        // Each button is wired only if it is assigned, so a missing button leaves the other
        // usable.
        if (btnYes != null) { btnYes.onClick = OnClickYes; }
        if (btnNo != null) { btnNo.onClick = OnClickNo; }
    }

    private void OnClickYes(ClickableObj sender)
    {
        selectedAction = Action.OK;
        // Clicks are locked before Hide starts the exit animation, and the end of that animation
        // reports selectedAction.
        LockClick();
        Hide();
    }

    private void OnClickNo(ClickableObj sender)
    {
        selectedAction = Action.Cancel;
        LockClick();
        Hide();
    }
}
