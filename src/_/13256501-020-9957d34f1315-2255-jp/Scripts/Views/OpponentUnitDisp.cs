/*
 * A start button for the unit window. A click locks clickable objects, and when the base action
 * finishes the button passes 2 and -1 to the OpponentUnitDisp found by name, then calls Prepare
 * and OnPointerEnter. Code 2 is the value ManeuverView's unit step 23 answers by posting the start
 * request.
 */
using UnityEngine;

using Quarotor.Common.GUI;

//演習に行く部隊を指定
public class ManeuverStartBtn : UGUIMenuButton
{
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

    // ゲーム開始直後に実行される
    protected override void Start()
    {
        base.Start();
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
            _OpponentUnitDisp.ActionSelBtn(2, -1);
        }

        Prepare();
        OnPointerEnter();
    }
}
