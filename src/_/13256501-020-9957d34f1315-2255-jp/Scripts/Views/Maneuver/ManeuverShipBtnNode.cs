/*
 * A unit cell for the maneuver unit-selection window. A click locks clickable objects. When the
 * base button's action finishes, the cell passes 1 and its maneuverUnitID to the OpponentUnitDisp
 * found by object name, then calls Prepare and OnPointerEnter.
 */
using UnityEngine;

using Quarotor.Common.GUI;

//シップ一部
public class ManeuverUnitCell : UGUIMenuButton
{
    public int maneuverUnitID;
    // ボタンがクリックされた時に飛ぶ場所
    protected GameObject env;

    private OpponentUnitDisp opponentUnitDisp;
    private OpponentUnitDisp _OpponentUnitDisp
    {
        get
        {
            if (opponentUnitDisp == null)
            {
                env = GameObject.Find("OpponentUnitDisp");
                if (env != null)
                {
                    opponentUnitDisp = env.GetComponent<OpponentUnitDisp>();
                }
            }
            return opponentUnitDisp;
        }
    }

    // ##### ボタンを押した時の挙動
    protected override void OnClickUp()
    {
        // ボタンを押せないようにする
        SetIsLockClickableObj(true);

        // ボタンを押した時の挙動を動くようにする
        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        if (_OpponentUnitDisp != null)
        {
            // Code 1 is the same value that ManeuverView's unit step 23 answers by requesting the
            // unit list again for the current selUnitID.
            _OpponentUnitDisp.ActionSelBtn(1, maneuverUnitID);
        }

        Prepare();
        OnPointerEnter();
    }
}
