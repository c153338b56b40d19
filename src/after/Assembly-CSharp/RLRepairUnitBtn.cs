/*
 * Menu button that is clickable only while at least one repair line has state 1, the parent
 * RLUnitSet has no UnitOverObj, and any active tutorial is at its wait step. A click calls
 * SetIsLockClickableObj(true), and ActionDone releases it. ActionDone first advances an active
 * tutorial, passes the parent's name to RLUnitSet.ClickUnit and calls CharaDisp.ActionSelBtn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Quarotor.Common.GUI;

public class RLRepairUnitBtn : UGUIMenuButton
{
    private RepairLineView refLineView;
    private RepairCharaDisp refRepairCharaDisp;
    private GameObject refUnitOverObj;

    private RepairLineView LineView{
        get{
            if (refLineView == null) {

                refLineView = GameObject.Find ("MainCamera").gameObject.GetComponent<RepairLineView> ();
            }

            return refLineView;
        }
    }

    public RepairCharaDisp CharaDisp{
        get{
            if (refRepairCharaDisp == null) {
                refRepairCharaDisp = GameObject.Find ("RepairCharaDisp").GetComponent<RepairCharaDisp> ();
            }
            return refRepairCharaDisp;
        }
    }

    public GameObject UnitOverObj{
        get{
            if (refUnitOverObj == null) {
                refUnitOverObj = transform.parent.parent.GetComponent<RLUnitSet> ().UnitOverObj;
            }
            return refUnitOverObj;
        }
    }
    protected override void Awake ()
    {
        // 特に無し
        base.Awake ();
    }

    protected override void Start ()
    {
        // 特に無し
        base.Start ();
    }

    protected override void Update ()
    {
        // During the tutorial, only the wait step leaves the button usable; the early return also
        // skips base.Update.
        if (LineView.tutorialFlag && LineView.rlTutorialStep != RLDefine.RLTutorialStep.wait) {
            IsEnable = false;
            return;
        }
        bool findFlag = false;

        for (int i = 0; i < LineView.ReadWriteJSON().repair_info.lines.Count; i++) {
            if (LineView.ReadWriteJSON().repair_info.lines [i].state == 1) {
                findFlag = true;
                break;
            }
        }

        if (UnitOverObj != null) {
            findFlag = false;
        }


        // The enable branch runs only when the button changes from disabled to enabled, so IsUsed
        // is left alone on frames where it was already enabled.
        if (!findFlag) {

            IsEnable = false;
            IsUsed = true;

        } else if (!IsEnable) {

            IsEnable = true;
            IsUsed = false;
        }

        base.Update ();
    }

    protected override void OnClickUp ()
    {
        if (IsEnable && !IsUsed) {
            SetIsLockClickableObj (true);
        }
        base.OnClickUp ();
    }

    protected override void ActionDone ()
    {
        if (LineView.tutorialFlag) {
            LineView.rlTutorialStep = RLDefine.RLTutorialStep.popupChackWait;
            LineView.tutorialArrowObj.SetActive(false);
            LineView.tutorialPanel.Show(2);
        }
        // The grandparent RLUnitSet identifies the clicked unit by the name of this button's
        // parent object.
        transform.parent.parent.GetComponent<RLUnitSet>().ClickUnit(transform.parent.name);

        CharaDisp.ActionSelBtn (1, -1);
        SetIsLockClickableObj (false);
        IsUsed = false;
        IsEnable = true;
        base.ActionDone ();
    }

}
