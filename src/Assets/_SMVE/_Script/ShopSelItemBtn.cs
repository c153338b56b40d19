/*
 * A sprite menu button that swaps between an on and an off sprite on each click and reports an
 * item selection to the ShopListDisp found by name. Start looks up the object named
 * "ShopListDisp"; if it is absent, clicks still toggle the button but report nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 商品選択ボタン
/// </summary>
public class ShopSelItemBtn:SpriteMenuButton {

    //call object
    protected GameObject env;
    ShopListDisp shopListDisp;

    [SerializeField]
    private Sprite onSprite = null;

    [SerializeField]
    private Sprite offSprite = null;


    /// <summary>
    /// 有効/無効状態
    /// </summary>
    private bool isOn = false;


    protected override void Awake()
    {
        base.Awake();

        this.Label.GetComponent<Renderer>().sortingLayerName = "UI";
    }

    /**
     * Start
     */
    protected override void Start () {
        base.Start();

        // GameObject.Find matches only active objects, so an inactive ShopListDisp leaves
        // shopListDisp null.
        this.env = GameObject.Find("ShopListDisp");
        if (this.env != null) {
            this.shopListDisp = this.env.GetComponent<ShopListDisp>();
        }
    }

    /// <summary>
    /// 有効/無効状態
    /// </summary>
    public bool IsOn {
        get { return this.isOn; }

        set { 
            this.isOn = value;

            // Turning on also makes the overlay transparent by zeroing its alpha; turning off
            // leaves the overlay's alpha unchanged.
            if (this.isOn)
            {
                this.ButtonImage.sprite = this.onSprite;
                Color c = this.OverlaySprite.color;
                c.a = 0;
                this.OverlaySprite.color = c;
            }
            else
            {
                this.ButtonImage.sprite = this.offSprite;
            }
        }
    }

    /**
    * クリック処理(独自)
    */
    protected override void ActionDone() {
        // The click clears focus and flips the state, reports the selection, then runs Prepare and
        // re-checks whether the pointer is over the button.
        isFocuce = false;
        IsOn = !isOn;


        if (this.shopListDisp != null)
        {
            this.shopListDisp.ActionSelBtn(ShopListDisp.SHOP_LIST_BTN_SEL_ITEM, 0);
        }
        
        Prepare();
        //状態変更時の処理は行わず、対象ボタンを指しているかどうかだけをチェック    
        OnPointerEnter();
    }
}
