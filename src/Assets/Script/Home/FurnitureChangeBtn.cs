/*
 * A toggle menu button that swaps its sprite between an on and an off image each time its action
 * completes. It also forwards the press to the furniture list display that it finds under the
 * canvas when it starts.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class FurnitureChangeBtn : UGUIMenuButton
{
    //目標にセットした家具リストの管理用
    private FurnitureListDisp furnitureListDisp;
    [SerializeField]
    Sprite onSprite;
    [SerializeField]
    Sprite offSprite;
    bool isOn = false;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        furnitureListDisp = GameObject.Find("Canvas/FurnitureListDisp").GetComponent<FurnitureListDisp>();
    }

    public bool IsOn
    {
        get
        {
            return isOn;
        }
        set
        {
            isOn = value;
            // Turning on also makes the overlay fully transparent, but turning off only swaps the
            // sprite, so the overlay keeps whatever alpha it had.
            if (isOn)
            {
                ButtonImage.sprite = onSprite;
				var color = OverlaySprite.color;
				color.a = 0;
				OverlaySprite.color = color;
            }
            else
            {
                ButtonImage.sprite = offSprite;
            }
        }
    }
    protected override void ActionDone()
    {
        isFocuce = false;
        // The flip goes through the property so that the sprite swap runs; for example, off
        // becomes on and shows onSprite.
        IsOn = !isOn;
        //オブジェクトの表示
        if (furnitureListDisp != null)
        {
            furnitureListDisp.ActionSelBtn(2);
        }
		Prepare();
		OnPointerEnter();
    }
}
