/*
 * Shows a help text in a popup and closes it from the close button; once the hide animation has
 * finished it reports `FriendDef.Action.none` back to whoever opened the popup.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 戦友の説明のポップアップ
/// </summary>
public class FriendHelpPopup : BasePopup
{
    [SerializeField]
    Text lblHelp;

    [SerializeField]
    UGUIMenuButton btnClose;

    #region Unity Event
    void Start()
    {
        FindLockClick();
        btnClose.onClick = OnClickClose;
    }
    #endregion

    #region Method
    public void SetHelp(string help)
    {
        lblHelp.text = help;
    }
    #endregion

    #region Button Callback
    void OnClickClose(ClickableObj sender)
    {
        // Clicks stay locked while the hide animation plays, until `FinishHideAnimProcess` reports
        // back.
        LockClick();
        Hide();
    }
    #endregion

    protected override void FinishHideAnimProcess()
    {
        PopUpActCallBack((int)FriendDef.Action.none);
    }
}
