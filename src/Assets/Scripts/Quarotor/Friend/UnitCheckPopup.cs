/*
 * A popup that exposes a player unit row and a unit banner for other code to fill, and shows a
 * caution when CheckUnitNum gets a count of zero. The close button locks clicks and starts Hide;
 * when the hide animation finishes, it reports Action.none through PopUpActCallBack.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class UnitCheckPopup : BasePopup
{
    [SerializeField]
    Text lblCaution;

    [SerializeField]
    protected UGUIMenuButton btnClose;

    [SerializeField]
    PVPUnitRow playerUnitRow;
    public PVPUnitRow PlayerUnitRow
    {
        get
        {
            return playerUnitRow;
        }
    }

    [SerializeField]
    CreateUnitBanner pnlBanner;
    public CreateUnitBanner PnlBanner
    {
        get
        {
            return pnlBanner;
        }
    }

    #region Unity Event
    protected virtual void Start()
    {
        FindLockClick();

        if (btnClose != null)
        {
            btnClose.onClick = OnClickClose;
        }
    }
    #endregion

    #region Button Callback

    protected virtual void OnClickClose(ClickableObj sender)
    {
        LockClick();
        Hide();
    }
    #endregion
    #region Method
    /// <summary>
    /// Only a count of zero touches the label; any other count leaves it as it was, so a caution
    /// shown earlier is not hidden.
    /// </summary>
    public void CheckUnitNum(int unitNum)
    {
        if (unitNum == 0)
        {
            lblCaution.enabled = true;
            lblCaution.text = FriendDef.NotInSelecUnitMsg;
        }
    }

    #endregion
    #region Coroutine
    /// <summary>
    /// Runs after the hide animation ends, so the act callback fires only once the popup is fully
    /// hidden.
    /// </summary>
    protected override void FinishHideAnimProcess()
    {
        PopUpActCallBack((int)FriendDef.Action.none);
    }
    #endregion

}
