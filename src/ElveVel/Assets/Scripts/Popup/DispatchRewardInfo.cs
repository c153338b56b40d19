/*
 * One reward row in the dispatch result popup, exposing its description label and its icon. Each
 * is found by child name (lblDesc, imgIcon) on first access and then cached, so a missing child
 * makes that first access fail.
 */
using UnityEngine;
using UnityEngine.UI;

public class DispatchRewardInfo : MonoBehaviour {

    /// <summary>
    /// 報酬の説明文ラベル
    /// </summary>
    Text lblRewardDesc;
    public Text LabelRewardDesc
    {
        get
        {
            if (lblRewardDesc == null)
            {
                lblRewardDesc = transform.FindChild ("lblDesc").GetComponent<Text>();
            }
            return lblRewardDesc;
        }
    }
    /// <summary>
    /// 報酬のアイコン
    /// </summary>
    Image imgIcon;
    public Image ImageIcon
    {
        get
        {
            if(imgIcon == null)
            {
                imgIcon = transform.FindChild ("imgIcon").GetComponent<Image>();
            }
            return imgIcon;
        }
    }
}
