/*
 * Back button for the area-select view that finds an AreaSelectView on the MainCamera object at
 * Start and forwards clicks to it. A click locks clickable objects and calls ClickUpBackBtn. When
 * the base action completes, DoBackView runs and the button is prepared again. While IsOn is set,
 * ActionDone returns early and pointer hover effects are suppressed.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class ASBackBtn : SpriteMenuButton
{
    protected GameObject env;
	private AreaSelectView areaSelectView;
    [SerializeField] private Sprite onSprite;
    [SerializeField] private Sprite offSprite;
    private bool isOn = false;

    protected override void Awake()
    {
        base.Awake();

        //背景の暗幕にラベルが隠れないように
        this.Label.GetComponent<Renderer>().sortingLayerName = "UI";
    }

    protected override void Start()
    {
        base.Start();
        this.env = GameObject.Find("MainCamera");
        // The view stays null when MainCamera is missing, and both callbacks then skip it.
        if (this.env != null)
        {
            this.areaSelectView = env.GetComponent<AreaSelectView>();
        }
    }

    /// <summary>
    /// OnでTrueをセットし、表示変更。Offならボタンも消えるけど一応解除と表示変更
    /// </summary>
    public bool IsOn
    {
        get
        {
            return this.isOn;
        }
        set
        {
            this.isOn = value;
            if (this.isOn)
            {
                this.ButtonImage.sprite = this.onSprite;
                var color = this.OverlaySprite.color;
                // Clearing the overlay alpha hides any hover highlight, since hover enter and exit
                // are ignored while On.
                color.a = 0f;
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
        if (!this.IsEnable || this.IsUsed) { return; }
        if (this.areaSelectView != null) { this.areaSelectView.ClickUpBackBtn(); }
        this.SetIsLockClickableObj(true);
        base.OnClickUp();
    }

    protected override void ActionDone()
    {
        if (this.isOn) { return; }
        if (this.areaSelectView != null) { this.areaSelectView.DoBackView(); }

        base.Prepare();

        // ボタンマウスオーバー
        if (this.IsPointerIn())
        {
            // Reapplies the hover state after Prepare when the pointer is still over the button.
            base.OnPointerEnter();
        }
    }

    // PointerEnterの強制上書き
    protected override void OnPointerEnter()
    {
        // Onの間はマウスオーバーの挙動変更「しない」
        if (!this.isOn)
        {
            base.OnPointerEnter();
        }
    }

    protected override void OnPointerExit()
    {
        // Onの間はマウスオーバーの挙動変更「しない」
        if (!this.isOn)
        {
            base.OnPointerExit();
        }
    }
}
