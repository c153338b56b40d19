/*
 * Drives one side's strength-ratio gauge at the top of the screen: fill amount, name text and
 * colour, frame colour, state icon and symbol sprite. Each child Image or Text is found by name on
 * first use and cached. The prefab therefore needs children named imgGauge, imgFrame, imgSymbol,
 * imgState and lblName.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面上部の戦力比ゲージ(残り耐久の割合)
/// 自軍・敵軍に1つずつある
/// </summary>
public class RossRatioGauge : MonoBehaviour
{
    private Image imgGauge;
    private Image ImageGauge
    {
        get
        {
            if (imgGauge == null)
                imgGauge = transform.FindChild("imgGauge").GetComponent<Image>();
            return imgGauge;
        }
    }

    private Image imgFrame;
    private Image ImageFrame
    {
        get
        {
            if (imgFrame == null)
                imgFrame = transform.FindChild("imgFrame").GetComponent<Image>();
            return imgFrame;
        }
    }

    private Image imgSymbol;
    private Image ImageSymbol
    {
        get
        {
            if (imgSymbol == null)
                imgSymbol = transform.FindChild("imgSymbol").GetComponent<Image>();
            return imgSymbol;
        }
    }

    private Image imgState;
    private Image ImageState
    {
        get
        {
            if (imgState == null)
                imgState = transform.FindChild("imgState").GetComponent<Image>();
            return imgState;
        }
    }

    private Text lblName;
    private Text LabelName
    {
        get
        {
            if (lblName == null)
                lblName = transform.FindChild("lblName").GetComponent<Text>();
            return lblName;
        }
    }

    //残りの割合(0～1)をゲージに反映する
    public void SetPerValue(float per)
    {
        // Out-of-range values are clamped rather than rejected: 1.3 fills fully and -0.2 empties
        // the gauge.
        ImageGauge.fillAmount = Mathf.Clamp01(per);
    }

    //状態アイコンを表示する(健全なら表示しない)
    public void SetUnitState(UnitDef.UnitState state)
    {
        // The state is passed as its int value; a null or empty path hides the icon instead of
        // loading anything.
        string path = UnitDef.GetUnitStateIconPath((int)state);
        if (string.IsNullOrEmpty(path))
        {
            ImageState.enabled = false;
            return;
        }
        // Loaded from Resources on every call with no caching.
        ImageState.sprite = Resources.Load<Sprite>(path);
        ImageState.enabled = true;
    }

    public void SetName(string name)
    {
        LabelName.text = name;
    }

    public void SetLabelColor(Color color)
    {
        LabelName.color = color;
    }

    public void SetFrameColor(Color color)
    {
        ImageFrame.color = color;
    }

    //敵のシンボルをユニットのSDにする(レイドボス)
    public void SetEnemySymbol(Sprite sprite)
    {
        // Replaces the symbol image outright; nothing here restores the original sprite.
        ImageSymbol.sprite = sprite;
    }
}
