/*
 * Credits popup with a single close button. GetComponentInsts starts it with input locked. Once
 * input is unlocked, a close click locks it again, reports action 0 (Close) and starts hiding.
 */
using UnityEngine;
using UnityEngine.UI;

using Quarotor.Common.GUI;

/// <summary>
/// クレジットポップアップ
/// </summary>
public class CreditPopup : BasePopup {

    public enum Action
    {
        Close = 0,
    }

    // 閉じるボタン
    UGUIMenuButton btnClose;

    /// <summary>
    /// コンポーネントの取得
    /// </summary>
    override protected void GetComponentInsts()
	{
        base.GetComponentInsts();

        Transform panelFront = transform.FindChild("imgPanelBack").FindChild("imgPanelFront");

        btnClose = panelFront.FindChild("btnClose").GetComponent<UGUIMenuButton>();

        // タッチ操作をロック
        isLockScreen = true;
    }

    void Update()
    {
        // タッチ操作がロックされていたら無視
        if (isLockScreen == true) return;

        if(btnClose.ClickAction())
        {
            isLockScreen = true;
            PopUpActCallBack(0);
            Hide();
        }
    }

    override public void FinishHideAnimation()
    {
        // The popup object is destroyed when its hide animation ends, so it cannot be shown again.
        Destroy(this.gameObject);
    }
}
