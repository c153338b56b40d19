/*
 * Back button for the PVP screens: a click locks the button until its action finishes, then
 * ActionDone tells PVPView to go back and restores the button for the next press.
 */
using UnityEngine;

/// <summary>
/// 戻るボタン
/// </summary>
public class PVPBackHomeBtn : Quarotor.Common.GUI.UGUIMenuButton {

    /// <summary>
	/// PVPView
	/// </summary>
	private PVPView main;
    /// <summary>
    /// PVPView
    /// </summary>
    public PVPView Main
    {
        get
        {
            if (main == null)
            {
                // Found by object name, not by the MainCamera tag that the popups search for.
                main = GameObject.Find("MainCamera").GetComponent<PVPView>();
            }
            return main;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// ボタン押された
    /// </summary>
    protected override void OnClickUp()
    {
        // The lock is taken only for an enabled, unused press, and ActionDone releases it.
        if (IsEnable && !IsUsed)
        {
            SetIsLockClickableObj(true);
        }
        base.OnClickUp();
    }

    /// <summary>
    /// 画面を戻した事を通知
    /// </summary>
    protected override void ActionDone()
    {
        if (Main != null)
        {
            Main.DoBackView();
        }
        SetIsLockClickableObj(false);
        // Re-prepares the button and, if the pointer is still over it, restores the hover state.
        Prepare();
        if (IsPointerIn())
        {
            OnPointerEnter();
        }
    }
}
