/*
 * Button on a line that is not yet unlocked. A press asks RepairCharaDisp to add a line.
 * SetLockBtn sets IsEnable and IsUsed as opposites.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 未解放ラインのライン追加ボタン
/// </summary>
public class RLAddLineBtn : UGUIMenuButton
{
    private RepairCharaDisp refRepairCharaDisp;

    public RepairCharaDisp CharaDisp{
        get{
            if (refRepairCharaDisp == null) {
                refRepairCharaDisp = GameObject.Find ("RepairCharaDisp").GetComponent<RepairCharaDisp> ();
            }
            return refRepairCharaDisp;
        }
    }

    /// <summary>
    /// ボタンのロックを切り替える
    /// </summary>
    /// <param name="isUnlock">true:押せる false:ロック</param>
    public void SetLockBtn (bool isUnlock)
    {
        IsEnable = isUnlock;
        IsUsed = !isUnlock;
    }

    protected override void ActionDone ()
    {
        CharaDisp.ActionSelBtn (RepairCharaDisp.REPAIR_CHARA_DISP_BTN_ADD_LINE, -1);
        // IsUsed is cleared after the add-line request and before the base ActionDone runs.
        IsUsed = false;
        base.ActionDone ();
    }
}
