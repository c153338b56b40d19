/*
 * Scrolls a vertical ScrollRect so that a chosen child item sits as near the viewport centre as
 * the content allows, treating all items as equal in height.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollController : MonoBehaviour {

    /// <summary>
    /// スクロールのCenterに表示したいitemの番号を入力する
    /// </summary>
    public void SetCenterItem(int index)
    {
        RectTransform viewportRT = transform.parent as RectTransform;
        float viewportHeight = viewportRT.sizeDelta.y;

        // Despite its name this holds the content height; content no taller than the viewport
        // needs no scrolling.
        float contentWidth = (transform as RectTransform).sizeDelta.y;

        if (contentWidth <= viewportHeight) return;

        int count = transform.childCount;

        float contentPos = (index + 0.5f) / count;                  //中央に持って来たいItemのtransform.localPositionの目標割合pos/countのinvLerp
        float normalizedPosition1 = contentPos - 0.5f * viewportHeight / contentWidth;
        float normalizedPosition2 = normalizedPosition1 / (1 - viewportHeight / contentWidth);  //scrollRectのnormalizedPositionに入れるべき数値（割合）になるはず
        ScrollRect scrollRect = viewportRT.GetComponent<ScrollRect>();
        // Example: index 2 of 10 items, viewport 300, content 1000 gives 0.25, then 0.1, then
        // 0.1/0.7 ≈ 0.143, so the position is about 0.857; the value is inverted because 1 means
        // the top.
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(1 - normalizedPosition2, 0, 1);
    }

}
