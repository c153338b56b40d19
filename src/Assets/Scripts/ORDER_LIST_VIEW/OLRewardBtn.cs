/*
 * Reward button that locks clickable objects on release while it is enabled and unused. On
 * ActionDone it unlocks them and sets the order list view, found through the MainCamera object, to
 * the reward state.
 */
using UnityEngine;

using Quarotor.Common.GUI;

/// <summary>
/// 指令の概要ポップアップの報酬受け取りボタン
/// </summary>
public class OLRewardBtn : UGUIMenuButton {

    #region member
    private OrderListView main;
    #endregion

    #region property
    private OrderListView Main
    {
        get
        {
            if (this.main == null)
            {
                this.main = GameObject.Find("MainCamera").GetComponent<OrderListView>();
            }
            return this.main;
        }
    }
    #endregion

    protected override void OnClickUp()
    {
        if (IsEnable && !IsUsed)
        {
            SetIsLockClickableObj(true);
        }

        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        SetIsLockClickableObj(false);
        Main.olstat = OrderListView.OL_STAT_REWARD;
    }

}
