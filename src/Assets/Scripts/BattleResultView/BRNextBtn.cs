/*
 * A one-shot next button for the result screen. The first click swaps to the on sprite, hides the
 * overlay and sets brstat on the BattleResultView to 1; later clicks and hover effects are ignored
 * while it is on.
 */
using UnityEngine;

using Quarotor.Common.GUI;

public class BRNextBtn : SpriteMenuButton {
	[SerializeField] private Sprite onSprite;
	[SerializeField] private Sprite offSprite;
	
	protected GameObject env;
	
	private BattleResultView main;
	private bool isOn;
	
	protected override void Start () {
		base.Start ();
		env = GameObject.Find("MainCamera");
		if(env!=null){
			main = env.GetComponent<BattleResultView>();
		}
	}
	
	protected override void Awake () {
		base.Awake ();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	public bool IsOn{
		
		get {
			return isOn;
		}
		set {
			isOn = value;
			if(isOn){
				ButtonImage.sprite = onSprite;
				Color c = OverlaySprite.color;
				c.a = 0;
				OverlaySprite.color = c;
			}else{
				ButtonImage.sprite = offSprite;
			}
		}
	}
	
	protected override void ActionDone(){
		if(isOn){
			return;
		}
		isFocuce = false;
		IsOn = !isOn;
		
		// Setting brstat to 1 is how this button signals the result view, the same value
		// BRSetPoint writes when its count finishes.
		main.brstat = 1;
	}
	
	
	//マウスが上に乗ったとき
	protected override void OnPointerEnter()
	{
		if(!isOn){
			base.OnPointerEnter();
		}
	}

	//マウスが離れたとき
	protected override void OnPointerExit()
	{
		if(!isOn){
			base.OnPointerExit();
		}
	}
}
