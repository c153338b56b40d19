/*
 * Menu button with a child sublabel text and a circle effect whose active state follows the
 * enabled state.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class SubLabelButton : UGUIMenuButton
{
    private Transform circleEffect;

    private Transform CircleEffect
    {
        get
        {
            // The lookup uses the property name, so the child must be named CircleEffect; the
            // result is cached after the first find.
            if (this.circleEffect == null)
                this.circleEffect = this.transform.FindChild(nameof(CircleEffect));
            return this.circleEffect;
        }
    }

    private UnityEngine.UI.Text lblSub;
    public UnityEngine.UI.Text SubLabel
    {
        get
        {
            if (this.lblSub == null)
                this.lblSub = this.transform.FindChild("lblSub").GetComponent<UnityEngine.UI.Text>();
            return this.lblSub;
        }
    }

    protected override void SetIsEnable()
    {
        base.SetIsEnable();
        // Runs after the base update so the effect reflects the newly set isEnable.
        this.CircleEffect.gameObject.SetActive (this.isEnable);
    }
}
