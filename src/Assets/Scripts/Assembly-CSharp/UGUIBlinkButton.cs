/*
 * Pulses the alpha of the child image "imgBlink" every frame while the button is enabled, as a
 * triangle wave over blinkCycle seconds scaled by blinkMaxAlpha; once SetIsEnable leaves it
 * disabled, the phase resets and the image goes fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 点滅する画像(imgBlink)を持つメニューボタン.
/// 押せる間は imgBlink のアルファをゆっくり明滅させて注目させる. 色(RGB)は外から変えられる.
/// </summary>
public class UGUIBlinkButton : UGUIMenuButton
{
    /// <summary>明滅の周期(秒)</summary>
    [SerializeField]
    private float blinkCycle = 1.5f;

    /// <summary>明滅の最大アルファ</summary>
    [SerializeField]
    private float blinkMaxAlpha = 1.0f;

    private Image imgBlink = null;
    private float blinkCount = 0.0f;

    /// <summary>明滅する画像</summary>
    public Image ImageBlink
    {
        get { return imgBlink ?? (imgBlink = transform.FindChild("imgBlink").GetComponent<Image>()); }
    }

    protected override void Update()
    {
        base.Update();

        if (!isEnable)
        {
            return;
        }
        blinkCount += Time.deltaTime;
        if (blinkCount >= blinkCycle)
        {
            // Subtracting the cycle rather than zeroing the counter keeps the overshoot of a long
            // frame, so the pulse phase stays continuous.
            blinkCount -= blinkCycle;
        }
        // 周期の前半で明るく、後半で暗くする
        float rate = blinkCount / blinkCycle;
        // With blinkCycle 1.5 and blinkCount 0.375, rate is 0.25 and alpha 0.5; at blinkCount
        // 0.75, rate 0.5 takes the second branch and gives 1.0.
        float alpha = rate < 0.5f ? rate * 2.0f : (1.0f - rate) * 2.0f;
        ImageBlink.SetAlpha(alpha * blinkMaxAlpha);
    }

    protected override void SetIsEnable()
    {
        base.SetIsEnable();
        if (!isEnable)
        {
            blinkCount = 0.0f;
            ImageBlink.SetAlpha(0.0f);
        }
    }
}
