/*
 * Wraps one monitor area entry: passes an area ID to its button and, on enabling, shows the blur,
 * restarts the Active animation and enables the button. Each step is skipped when its reference is
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class AreaInMonitorBtn : MonoBehaviour
{
    [SerializeField] private Image imgBlur;
    [SerializeField] private JurisdictionAreaBtn btnArea;
    [SerializeField] private Animator animator;
    private readonly int HashIDActive = Animator.StringToHash("Active");
    private readonly int HashIDInActive = Animator.StringToHash("Inactive");

    public void SetBtnID(int areaID)
    {
        if (this.btnArea != null) { this.btnArea.SetInfo(areaID); }
    }

    public void ChangeEnable()
    {
        if (this.imgBlur != null) { this.imgBlur.enabled = true; }
        // Layer 0 at normalized time 0 restarts the state from its beginning.
        if (this.animator != null) { this.animator.Play(this.HashIDActive, 0, 0); }
        if (this.btnArea != null) { this.btnArea.SetBtnEnabled(true); }
    }

    public void InactiveAnimPlay()
    {
        if (this.animator != null) { this.animator.Play(this.HashIDInActive, 0, 0); }
    }
}
