/// <summary>
/// 出撃ボタン
/// </summary>
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// 出撃ボタン
/// </summary>
public class BattleStartBtn : SpriteMenuButton
{
	protected GameObject env;
	private SallyUnitSel sallyUnitSel;

    /// <summary>
    /// 選択中スプライト
    /// </summary>
    [SerializeField]
    private Sprite onSprite;

    /// <summary>
    /// 未選択スプライト
    /// </summary>
    [SerializeField]
    private Sprite offSprite ;

    /// <summary>
    /// 選択中かどうか
    /// </summary>
    private bool isOn;

    protected override void Awake()
    {
		// Afterwards moves the label renderer to the "UI" sorting layer.
		base.Awake();
		// ラベルのソートレイヤー変更
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
    }

	protected override void Start()
	{
		base.Start();
		// Looked up once here, so if the object is absent at Start the button never calls
		// ActionSelBtn.
		env = GameObject.Find("SallyUnitSelect");
		if(env != null)
		{
			sallyUnitSel = env.GetComponent<SallyUnitSel>();
		}

	}

    /// <summary>
    /// 選択中かどうか
    /// </summary>
    /// <value>The is on.</value>
    public bool IsOn
    {
        get
        {
            return this.isOn;
        }
        set
        {   
            this.isOn = value;
            // Turning on swaps in onSprite and sets the overlay alpha to 0 to hide any hover
            // highlight; turning off only swaps the sprite.
            if (this.isOn)
            {
                ButtonImage.sprite = onSprite;
                Color rColor = OverlaySprite.color;
                rColor.a = 0;
                OverlaySprite.color = rColor;
            }
            else
            {
                ButtonImage.sprite = offSprite;
            }
        }

        
    }
    #region ハンドル系関数
    protected override void OnClickUp()
    {
        // 有効でなければ、何もしない
        if (!this.IsEnable || this.IsUsed)
        {
            // A disabled or already used button ignores the click and does not lock other
            // clickable objects.
            return;
        }
		SetIsLockClickableObj(true);

        base.OnClickUp();
    }
    #endregion //ハンドル系関数
    #region アクション系関数

    /// <summary>
    /// アクション終了（基本関数のオーバーライド）
    /// </summary>
    protected override void ActionDone()
    {
		if(sallyUnitSel != null)
		{
			// Sends action code 2 and runs the selectedAnime child's animator at five times speed.
			sallyUnitSel.ActionSelBtn(2, 0);
            transform.FindChild("selectedAnime").GetComponent<Animator>().speed=5;
		}

        base.Prepare();

        // ポインタがこっち向いているなら、何につけても起動する
        if (this.IsPointerIn())
        {
            // Restores the hover state only if the pointer is still over the button.
            base.OnPointerEnter();
        }
    }

    protected override void OnPointerEnter()
    {
        // While on, hover enter and exit are suppressed so the overlay stays hidden.
        if (isOn == false)
        {
            base.OnPointerEnter();
        }
        
    }

    protected override void OnPointerExit()
    {
        if (isOn == false)
        {
            base.OnPointerExit();
        }
       
    }

    #endregion //アクション系関数
}
