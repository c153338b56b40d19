/*
 * Back button for the shop: a tap runs the camera's ShopView DoBackView unless IsOn is set, then
 * re-arms the button and restores its hover state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quarotor.Common.GUI;

public class SHPBackBtn : UGUIMenuButton
{
	private ShopView main;
	
	[SerializeField]
	private Sprite onSprite;
	
	[SerializeField]
	private Sprite offSprite;
	
	private bool isOn;

	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();
		main = Camera.main.gameObject.GetComponent<ShopView> ();
	}

	public bool IsOn {
		set {
			isOn = value;
			if (isOn) {
				ButtonImage.sprite = onSprite;
				// Turning on also zeroes the overlay's alpha; turning off swaps the sprite only
				// and leaves the alpha as it is.
				Color c = OverlaySprite.color;
				c.a = 0;
				OverlaySprite.color = c;
			} else {
				ButtonImage.sprite = offSprite;
			}
		}
		get { return isOn; }
	}
	
	protected override void ActionDone ()
	{
		if (IsOn) {
			return;
		}

		if (main != null)
			main.DoBackView ();

		base.Prepare ();
		OnPointerEnter();
	}
}
