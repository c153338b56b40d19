/*
 * A menu tab button that swaps between on and off sprites and, once on, ignores further clicks
 * until something else turns it off.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Common.Sound;
using UnityEngine.UI;

public class FormationMenu : UGUIMenuButton
{
	[SerializeField]
	private Sprite onSprite;

	[SerializeField]
	private Sprite offSprite;
		
	[SerializeField]
	private int tagNo;
	public int TagNo{
		get{
			return tagNo;
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
	}

	private bool isOn = false;
	public bool IsOn{
		get{
			return isOn;
		}
		set {
			isOn = value;
			if (isOn) {
				ButtonImage.sprite = onSprite;
				// Turning on clears the overlay sprite's alpha while keeping its color.
				Color focusSpriteColor = OverlaySprite.color;
				focusSpriteColor.a = 0;
				OverlaySprite.color = focusSpriteColor;
			} else {
				ButtonImage.sprite = offSprite;
			}
		}
	}

	public override bool ClickAction ()
	{
		if (isOn) {
			return false;
		}

		// Only a click the base class accepts switches the tab on, and isFocuce is cleared before
		// IsOn is set.
		if (base.ClickAction ()) {
			isFocuce = false;
			IsOn = !isOn;
			return true;
		} else {
			return false;
		}
	}
}
