/*
 * Button for one order entry in the list; it holds the order number and passes it to an OLManager
 * once its click action completes.
 */
using UnityEngine;

using Quarotor.Common.GUI;

/// <summary>
/// 指令ボタン
/// </summary>
public class OLOrderBtn : UGUIMenuButton {

    [SerializeField]
    public int orderNum;                    // 指令書番号

    #region member
    private OLManager refOLManager;
    #endregion

    #region Property
    public OLManager OlManager {
        get {
            return refOLManager;
        }

        set {
            refOLManager = value;
        }
    }
    #endregion

    protected override void Awake() {
        base.Awake();
    
    }

    protected override void Start() {
        base.Start();
        
    }

	protected override void Update () {
        base.Update();

	}

    #region プロパティ

    protected override void OnClickUp()
    {
        // If the manager reports this order in the state it checks, other clickables are locked
        // before the base click handling runs.
        if (OlManager.IsOrderState(orderNum))
        {
            SetIsLockClickableObj(true);
        }

        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        // Unlocks and resets the button so it can be pressed again, then notifies the manager with
        // orderNum; OlManager must be assigned before any click reaches this point.
        SetIsLockClickableObj(false);
        IsEnable = true;                        // 使用可能状態
        IsUsed = false;                         // 非使用状態

        OlManager.OrderClick(orderNum);

    }

    #endregion

}
