/*
 * Menu button that flips an on/off flag each time the base click action succeeds, and swaps its
 * icon to match.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// アイコンでオン・オフを表すスイッチボタン(早送りボタン)
/// 押すたびにオン・オフが切り替わり、アイコンが変わる
/// </summary>
public class OnOffSwitchIconButton : UGUIMenuButton
{
    [SerializeField]
    private Sprite onIcon;        //オンの時のアイコン
    [SerializeField]
    private Sprite offIcon;        //オフの時のアイコン

    /// <summary>
    /// Starts off, but the icon sprite is not set until IsOn is first assigned.
    /// </summary>
    private bool isOn = false;

    private Image imgIcon;
    private Image ImageIcon
    {
        get { return imgIcon ?? (imgIcon = transform.FindChild("imgIcon").GetComponent<Image>()); }
    }

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            isOn = value;
            // Assigning through IsOn keeps the icon in step with the flag; writing isOn directly
            // would not update it.
            ImageIcon.sprite = isOn ? onIcon : offIcon;
        }
    }

    /// <summary>
    /// 押された(点滅が終わった)時にオン・オフを切り替え、また押せるようにする
    /// </summary>
    public override bool ClickAction()
    {
        // A click the base class rejects leaves the state unchanged.
        if (!base.ClickAction())
        {
            return false;
        }
        IsOn = !IsOn;
        Prepare();
        return true;
    }
}
