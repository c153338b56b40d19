/*
 * Tab button for the order panel; it carries a serialized tab number that other code can read or
 * set.
 */
using UnityEngine;

using Quarotor.Common.GUI;
using RKUtil;

public class OLOrderTabBtn : UGUIMenuButton {

    [SerializeField]
    private int refOrderPanelTabNo;

    public int OrderPanelTabNo
    {
        get { return refOrderPanelTabNo; }
        set { refOrderPanelTabNo = value; }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void ActionDone()
    {
        // Marks the tab selected before the base Prepare call.
        isSelect = true;

        base.Prepare();
    }
}
