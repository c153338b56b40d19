/*
 * Yes button of the repair popup. A press passes the YES code to RepairCharaDisp; during the
 * tutorial it first moves the tutorial to waiting for the repair effect and hides the arrow.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 修理画面のポップアップの「はい」ボタン
/// </summary>
public class RLPopupYesBtn : UGUIMenuButton {
    private RepairLineView refLineView;
    private RepairCharaDisp refRepairCharaDisp;

    private RepairLineView LineView {
        get {
            if (refLineView == null) {
                // RepairLineView is taken from the main camera's object.
                refLineView = Camera.main.gameObject.GetComponent<RepairLineView>();
            }
            return refLineView;
        }
    }

    private RepairCharaDisp CharaDisp {
        get {
            if (refRepairCharaDisp == null) {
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
        // Enabled and used are always set opposite to each other.
        IsUsed = !possibleInput;
    }

    protected override void ActionDone() {
        // チュートリアルでは修理開始後、修理演出を待つ
        if (LineView.tutorialFlag) {
            LineView.rlTutorialStep = RLDefine.RLTutorialStep.repairWait;
            LineView.tutorialArrowObj.SetActive(false);
        }
        CharaDisp.ActionSelBtn(RepairCharaDisp.REPAIR_CHARA_DISP_BTN_YES, -1);
    }
}
