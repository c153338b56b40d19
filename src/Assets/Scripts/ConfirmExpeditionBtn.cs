/*
 * Confirm button for the expedition selection screen, working as a one-way toggle. On its first
 * completed action it switches to its on sprite, hides the hover overlay and reports
 * EXPD_AREA_BTN_CONFIRM to ExpeditionAreaSel. ExpeditionAreaSel is looked up once in Start by
 * object name; if none exists, the button still toggles but reports nothing. Hover enter and exit
 * effects are suppressed while the button is on.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ConfirmExpeditionBtn : SpriteMenuButton
{
    protected GameObject env;
    ExpeditionAreaSel expdAreaSel;

    [SerializeField]
    private Sprite onSprite;
    [SerializeField]
    private Sprite offSprite;
    private bool isOn;

    protected override void Awake()
    {
        base.Awake();

        Label.GetComponent<Renderer>().sortingLayerName = "UI";
    }

    protected override void Start()
    {
        base.Start();

        env = GameObject.Find("ExpeditionAreaSelect");

        if (env != null)
        {
            expdAreaSel = env.GetComponent<ExpeditionAreaSel>();
        }
    }


    public bool IsOn
    {
        get { return this.isOn; }
        set
        {
            this.isOn = value;
            // Turning on also zeroes the overlay's alpha, so no hover tint covers the on sprite.
            // Turning off only swaps the sprite.
            if (this.isOn)
            {
                this.ButtonImage.sprite = this.onSprite;
                Color color = this.OverlaySprite.color;
                color.a = 0;
                this.OverlaySprite.color = color;
            }
            else
            {
                this.ButtonImage.sprite = this.offSprite;
            }
        }
    }

    protected override void OnClickUp()
    {
        SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        // Once on, later actions return here, so the confirm code is sent at most once per
        // instance.
        if (this.isOn) return;
        this.isFocuce = false;

        this.IsOn = !this.isOn;

        if (expdAreaSel != null)
        {
            expdAreaSel.ActionSelBtn(ExpeditionAreaSel.EXPD_AREA_BTN_CONFIRM);
        }
    }

    protected override void OnPointerEnter()
    {
        if (!this.isOn)
        {
            base.OnPointerEnter();
        }
    }

    protected override void OnPointerExit()
    {
        if (!this.isOn) base.OnPointerExit();
    }
}
