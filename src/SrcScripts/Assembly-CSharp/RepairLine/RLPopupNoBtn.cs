/*
 * No button of the repair popup. A press passes the NO code to RepairCharaDisp. ChangeEnable keeps
 * IsEnable and IsUsed opposite, so the button is either pressable or marked used.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 修理画面のポップアップの「いいえ」ボタン
/// </summary>
public class RLPopupNoBtn : UGUIMenuButton {
    private RepairCharaDisp refRepairCharaDisp;

    private RepairCharaDisp CharaDisp {
        get {
            if (refRepairCharaDisp == null) {
                // Found by object name on first use and then cached.
                refRepairCharaDisp = GameObject.Find("RepairCharaDisp").GetComponent<RepairCharaDisp>();
            }
            return refRepairCharaDisp;
        }
    }

    /// <summary>
    /// ボタンを押せるかどうかを切り替える
    /// </summary>
    /// <param name="possibleInput">有効/無効：true/false</param>
    public void ChangeEnable(bool possibleInput) {
        IsEnable = possibleInput;
        IsUsed = !possibleInput;
    }

    protected override void ActionDone() {
        CharaDisp.ActionSelBtn(RepairCharaDisp.REPAIR_CHARA_DISP_BTN_NO, -1);
    }
}
