/*
 * Keeps the button's animator running only while the button is enabled, and shows a count balloon
 * that hides whenever the count is not positive. The animator, balloon image and text are found on
 * first use and cached.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 六角形のアニメーション付きのホームボタン(報酬ボタン).
/// 押せる間だけボタンのアニメーション(六角形)を動かし、吹き出し(baloon)に件数を出す. 件数が0なら吹き出しを消す.
/// </summary>
public class HomeButtonWithHexAnimation : UGUIMenuButton
{
    private Animator hexAnimator = null;
    private Image imgBaloon = null;
    private Text txtNumber = null;
    private int number = 0;

    /// <summary>六角形のアニメーション</summary>
    private Animator HexAnimator
    {
        get { return hexAnimator ?? (hexAnimator = GetComponent<Animator>()); }
    }

    /// <summary>件数の吹き出し</summary>
    private Image ImageBaloon
    {
        get { return imgBaloon ?? (imgBaloon = transform.FindChild("baloon").GetComponent<Image>()); }
    }

    /// <summary>件数</summary>
    private Text TextNumber
    {
        get { return txtNumber ?? (txtNumber = ImageBaloon.transform.FindChild("dispNumText").GetComponent<Text>()); }
    }

    /// <summary>
    /// 件数を表示する
    /// </summary>
    public void SetNumber(int num)
    {
        number = num;
        // A count of zero or less hides both the balloon and the text, but the text is still
        // updated.
        ImageBaloon.enabled = number > 0;
        TextNumber.enabled = number > 0;
        TextNumber.text = number.ToString();
    }

    /// <summary>
    /// 件数を増やす
    /// </summary>
    public void AddNumber(int num)
    {
        SetNumber(number + num);
    }

    protected override void SetIsEnable()
    {
        base.SetIsEnable();
        // The animator follows isEnable each time the base class updates the enabled state.
        HexAnimator.enabled = isEnable;
    }
}
