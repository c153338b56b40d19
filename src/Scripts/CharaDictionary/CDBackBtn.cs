/*
 * A sprite button for the character dictionary. It swaps its sprite according to IsOn and, when
 * clicked while off, asks the CharaDictionaryView on the "MainCamera" object to go back. If that
 * view is not found, a click only runs Prepare and OnPointerEnter.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class CDBackBtn : SpriteMenuButton {
	
	protected GameObject env;
	private CharaDictionaryView main;
	
	//アイコン指定のため
	[SerializeField]
	Sprite onSprite;
	[SerializeField]
	Sprite offSprite;
	
	private bool isOn;
	
	protected override void Awake (){
		base.Awake();
		// Puts the label renderer on the UI sorting layer so it draws with the button.
		Label.GetComponent<Renderer> ().sortingLayerName = "UI";
	}
	
	protected override void Start(){
		base.Start();
		env = GameObject.Find ("MainCamera");
		if(env != null){
			main = env.GetComponent<CharaDictionaryView>();
		}
	}
	
	//デフォルトがオフからスタートか、オンからスタートか
	//別にisOnの値はよく使うからパブリックにしているだけ
	public bool IsOn{
		get{
			return isOn;
		}
		set{
			isOn = value;
			// When on, the overlay alpha is set to 0 to hide it; turning off only swaps the sprite
			// and leaves the overlay alpha unchanged.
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
	
	//クリック時
	protected override void ActionDone (){
		//ONになってるやつが押されたときは何もしない
		if(isOn){
			return;
		}
		
		if(main != null){
			main.DoBackView();
		}
	
		// Runs after the back request even when main is null.
		Prepare ();
		this.OnPointerEnter ();
	}
}
