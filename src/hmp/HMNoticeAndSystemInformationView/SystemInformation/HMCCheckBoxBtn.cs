/*
 * Toggles a checkbox on each completed button action, showing or hiding the checkmark image and
 * pushing the new state to the HMPopupNews component on the button's grandparent. Each component
 * is looked up on first access and cached in its backing field.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class HMCCheckBoxBtn : UGUIMenuButton {

    private UGUIMenuButton refCheckBtn;

    private Image refCheckImage;

    private Image refPanelImage;

    private HMPopupNews refHMPopupNews;

    /// <summary>
    /// Starts unchecked, so the first action turns the checkmark on.
    /// </summary>
    private bool isCheck = false;

    // ======================プロパティ=======================

    public UGUIMenuButton CheckBtn {
        get {
            return refCheckBtn ?? (refCheckBtn = GetComponent<UGUIMenuButton>());
        }
    }

    private Image CheckImage
    {
        // This path is relative to the button's own transform, while the HMPopupNews component is
        // looked up on the grandparent.
        get { return refCheckImage ?? (refCheckImage = transform.FindChild("checkArea/imgCheck").gameObject.GetComponent<Image>()); }
    }

    private Image PanelImage
    {
        get { return refPanelImage ?? (refPanelImage = transform.parent.FindChild("checkArea/btnCheckBox").gameObject.GetComponent<Image>()); }
    }

    private HMPopupNews HMPopupNews
    {
        get { return refHMPopupNews ?? (refHMPopupNews = transform.parent.parent.GetComponent<HMPopupNews>()); }
    }

    public bool IsCheck { get; set; }


    // === 通常メソッド ===

    protected override void ActionDone()
    {
        base.ActionDone();
        isCheck = !isCheck;

        CheckImage.enabled = isCheck;
        HMPopupNews.IsCheck = isCheck;

        Prepare();
        OnPointerEnter();
    }

}
