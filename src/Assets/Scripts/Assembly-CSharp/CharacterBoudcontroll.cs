/*
 * Makes the character bounce once along a half sine wave, ending exactly back at the position it
 * had before the bounce.
 */
using UnityEngine;

/// <summary>
/// ホームのキャラクター立ち絵を弾ませる(タッチした時).
/// StartBound()で元の位置から一度跳ねて戻る. 跳ねている途中で呼ばれたら最初から跳ね直す.
/// </summary>
public class CharacterBoudcontroll : MonoBehaviour
{
    /// <summary>跳ねる高さ</summary>
    [SerializeField]
    private float boundHeight = 0.2f;

    /// <summary>跳ねる時間(秒)</summary>
    [SerializeField]
    private float boundTime = 0.25f;

    private Vector3 basePosition = Vector3.zero;
    private float boundCount = 0.0f;
    private bool isBound = false;

    /// <summary>
    /// 跳ねさせる
    /// </summary>
    public void StartBound()
    {
        // The base position is captured only when idle, so a retrigger mid-bounce restarts from
        // the resting position, not from a raised one.
        if (!isBound)
        {
            basePosition = transform.localPosition;
        }
        boundCount = 0.0f;
        isBound = true;
    }

    private void Update()
    {
        if (!isBound)
        {
            return;
        }
        boundCount += Time.deltaTime;
        if (boundCount >= boundTime)
        {
            transform.localPosition = basePosition;
            isBound = false;
            return;
        }
        Vector3 pos = basePosition;
        // With the defaults, the offset is 0 at the start, 0.2 at 0.125 seconds and 0 again at
        // 0.25 seconds.
        pos.y += boundHeight * Mathf.Sin(Mathf.PI * boundCount / boundTime);
        transform.localPosition = pos;
    }
}
