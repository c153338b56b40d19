/*
 * Toggles between on and off sprites when tapped, then, if a ShopListDisp was found at start,
 * calls its ActionSelBtn with 2 and -1.
 */
using UnityEngine;
using Quarotor.Common.GUI;

//＜このクラスの役割＞ショップ画面イベントリスト表示ボタンクラス
public class MoveItemListBtn : SpriteMenuButton {
    protected GameObject env;
	private ShopListDisp shopListDisp;

	[SerializeField] private Sprite onSprite;
	[SerializeField] private Sprite offSprite;

	private bool isOn = false;

	#region Start&Update
	protected override void Awake(){
		base.Awake ();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	protected override void Start () {
		base.Start ();
		
		// The lookup runs once; without a match shopListDisp stays null and taps only toggle the
		// sprite.
		env = GameObject.Find ("ShopListDisp");
		if (env != null) {
			shopListDisp = env.GetComponent<ShopListDisp> ();
		}
	}
	#endregion

	public bool IsOn {
		get {
			return this.isOn;
		}
		set {
			isOn = value;
			if (isOn) {
				ButtonImage.sprite = onSprite;
				var col = OverlaySprite.color;
				// Turning on zeroes the overlay's alpha; turning off leaves it unchanged.
				col.a = 0.0f;
				OverlaySprite.color = col;
			} else {
				ButtonImage.sprite = offSprite;
			}
		}
	}
	
	#region Touch
	protected override void ActionDone() {
		isFocuce = false;
		// Going through the property, not the field, makes the sprite swap happen.
		IsOn = !isOn;
		
		//ショップ専用 選択された方をオンにしてDBからアイテムリストを持ってきて生成
		if (shopListDisp != null) {
			shopListDisp.ActionSelBtn (2, -1);
		}

		Prepare ();
		OnPointerEnter ();
	}
	#endregion
}
