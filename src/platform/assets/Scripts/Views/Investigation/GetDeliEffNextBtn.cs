/*
 * Sprite button that switches between its on and off images each time its action completes. It
 * then tells the GetDeliverablesEffect object that button 1 was chosen and re-enters hover. Its
 * label is drawn on the UI sorting layer.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class GetDeliEffNextBtn : SpriteMenuButton
{
	private GetDeliverablesEffect getDeliverablesEffect;
	[SerializeField]
	private Sprite onSprite;
	[SerializeField]
	private Sprite offSprite;
	private bool isOn = false;

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		getDeliverablesEffect = GameObject.Find("GetDeliverablesEffect").GetComponent<GetDeliverablesEffect>();
	}
	public bool IsOn {
		get{
			return isOn;
		}
		// Turning on also makes the overlay fully transparent; turning off only swaps the sprite.
		set{
			isOn = value;
			if(isOn){
				ButtonImage.sprite = onSprite; 
				Color colorOl = OverlaySprite.color;
				colorOl.a = 0;
				OverlaySprite.color = colorOl;			
			}else{
				ButtonImage.sprite = offSprite; 
			}
		}
	}

	// @Override
	protected override void ActionDone(){
		
		isFocuce = false;
		IsOn = !isOn;
		if(getDeliverablesEffect != null){
			getDeliverablesEffect.ActionSelBtn(1);
		}
		Prepare();
		OnPointerEnter();
	}
		
}
