/*
 * The decide button on an opponent row. SetInfo stores the row index. A click locks clickable
 * objects, and when the base action finishes the button reports OPP_SEL_BTN_DECIDE with that index
 * to the OpponentSelect found by name, then calls Prepare and OnPointerEnter.
 */
using UnityEngine;

using Quarotor.Common.GUI;

//演習相手の選択ボタン
public class OpponentSelBtn : UGUIMenuButton
{
    protected GameObject env;

    private OpponentSelect opponentSelect;
    private OpponentSelect _OpponentSelect
    {
        get
        {
            if (opponentSelect == null)
            {
                env = GameObject.Find("OpponentSelect");
                if (env != null)
                {
                    opponentSelect = env.GetComponent<OpponentSelect>();
                }
            }
            return opponentSelect;
        }
    }

    //選択した演習相手のID
    private int selectedOpponentID;

    // ゲーム開始直後に実行される
    protected override void Start()
    {
        base.Start();
    }

    //演習相手のIDを設定
    public void SetInfo(int nodeID)
    {
        selectedOpponentID = nodeID;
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
        if (_OpponentSelect != null)
        {
            // OpponentSelect.ActionSelBtn writes these into ManeuverView's mnvstat and
            // selOpponentID, and opponent-selection step 14 picks them up on a later Update.
            _OpponentSelect.ActionSelBtn(OpponentSelect.OPP_SEL_BTN_DECIDE, selectedOpponentID);
        }

        Prepare();
        OnPointerEnter();
    }
}
