/*
 * Polls the pointer every frame and fires onMouseEnter or onMouseExit only when it moves between
 * inside and outside.
 */
using Quarotor.Common.GUI;

/// <summary>
/// uGUIのフォーカス検出
/// ポインタが乗った時・離れた時にコールバックを呼ぶ
/// </summary>
public class UGUIFocus : ClickableObj
{
    /// <summary>ポインタが乗った時</summary>
    public OnClickEvent onMouseEnter;

    /// <summary>ポインタが離れた時</summary>
    public OnClickEvent onMouseExit;

    private bool wasPointerIn = false;

    private void Update()
    {
        bool pointerIn = IsPointerIn();
        if (pointerIn == wasPointerIn)
        {
            return;
        }
        // The state is recorded even while lockFlag is set, so a change during the lock fires
        // nothing and is not replayed afterwards.
        wasPointerIn = pointerIn;

        if (lockFlag)
        {
            return;
        }

        if (pointerIn)
        {
            if (onMouseEnter != null)
            {
                onMouseEnter(this);
            }
        }
        else
        {
            if (onMouseExit != null)
            {
                onMouseExit(this);
            }
        }
    }
}
