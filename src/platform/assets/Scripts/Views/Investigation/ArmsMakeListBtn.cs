/*
 * Menu button for the arms-make list. It locks clickable objects on release. When its action
 * completes, it reports IV_AR_MAKE_BTN_LIST to the ArmsMake on the ArmsMakeDisp object and
 * re-enters hover if the pointer is still inside.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class ArmsMakeListBtn : UGUIMenuButton
{
    private ArmsMake armsMake;
    private ArmsMake _ArmsMake
    {
        get { return armsMake = armsMake ?? GameObject.Find("ArmsMakeDisp").GetComponent<ArmsMake>(); }
    }
    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }
    // @Override
    protected override void ActionDone()
    {
        if (_ArmsMake != null)
        {
            _ArmsMake.ActionSelBtn(ArmsMake.IV_AR_MAKE_BTN_LIST);
        }
        //指が離れた時にキャプチャ状態にして、でﾎｰﾊﾞｰ状態でヘルプを表示する
        Prepare();
        if (IsPointerIn())
        {
            OnPointerEnter();
        }
    }
}
