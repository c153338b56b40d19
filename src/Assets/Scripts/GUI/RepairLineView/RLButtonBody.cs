/*
 * A toggle button that swaps between its on and off sprites and, when activated, flips its state
 * and reports the add-line button identifier to the RepairCharaDisp component it found by object
 * name at Start.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;

public class AddLineBtn : SpriteMenuButton
{
	protected	GameObject		env;
	private 	RepairCharaDisp repairCharaDisp;
	
	[SerializeField] private Sprite onSprite;
	[SerializeField] private Sprite offSprite;
	private bool	isOn;
	
	protected override void Awake()
	{
		base.Awake();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	protected override void Start()
	{
		base.Start();
		env = GameObject.Find("RepairCharaDisp");
		if (env != null)
		{
			repairCharaDisp = env.GetComponent<RepairCharaDisp>();
		}
	}
	
	public bool IsOn
	{
		get{
			return isOn;
		}
		set{
			isOn = value;
			
			if(isOn){
				ButtonImage.sprite = onSprite;
				Color color = OverlaySprite.color;
				// Turning on hides the overlay by zeroing its alpha; turning off leaves the
				// overlay alpha as it was.
				color.a = 0.0f;
				OverlaySprite.color = color;
				
			} else {
				ButtonImage.sprite = offSprite;
				
			}
		}
	}
	
	protected override void ActionDone()
	{
		isFocuce = false;
		IsOn = !isOn;
		
		if(repairCharaDisp != null)
		{
			repairCharaDisp.ActionSelBtn(RepairCharaDisp.REPAIR_CHARA_DISP_BTN_ADD_LINE,-1);
		}
		
		base.Prepare();
		OnPointerEnter();
	}
}
