/*
 * Checkbox for using fast repair. Each completed press flips isCheck and shows or hides the check
 * mark to match, then resets the button through Prepare and OnPointerEnter so it can be pressed
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 修理確認ポップアップの高速修復チェックボックス
/// </summary>
public class RLCheckBoxBtn : UGUIMenuButton {
    [SerializeField] private Image checkImage;                  // チェックマーク画像
    private UGUIMenuButton refCheckBtn;

    public bool isCheck = false;                                // 高速修復を使うか

    // チェックボックスのボタン
    public UGUIMenuButton CheckBtn {
        get {
            if (refCheckBtn == null) {
                refCheckBtn = GetComponent<UGUIMenuButton>();
            }
            return refCheckBtn;
        }
    }

    protected override void ActionDone() {
        base.ActionDone();
        isCheck = !isCheck;
        // The image follows isCheck directly, so both always agree after a press.
        checkImage.enabled = isCheck;

        Prepare();
        OnPointerEnter();
    }
}
