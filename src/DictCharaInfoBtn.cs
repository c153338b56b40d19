/*
 * A toggle button in the character dictionary. Start finds the object named "CharaDictionaryDisp"
 * to get the display, and ActionDone flips IsOn and asks that display to show the character by
 * selectedCharaID. The IsOn setter swaps the sprite to match the new state.
 */
using UnityEngine;

using Quarotor.Common.GUI;

/*****************************************************************
 * 
 * キャラ図鑑 キャラ詳細用ボタンクラス
 * 
*****************************************************************/
public class DictCharaInfoBtn : SpriteMenuButton {
	
	protected GameObject env;										// 環境設定オブジェクト

	// 親クラスの参照
	private CharaDictionaryDisp charaDictionaryDisp;

	#region インスペクター設定用変数
	[SerializeField] private Sprite onSprite;						// チェック時のスプライト
	[SerializeField] private Sprite offSprite;						// 非チェック時のスプライト
	#endregion

	#region 変数
	private int selectedCharaID;						// ボタンに割り振られた図鑑ID
	private bool isOn;									// チェックボタンが押されているかどうか
	#endregion

	#region プロパティ
	
	/// <summary>
	/// チェック状態を外部から触るインスタンス
	/// </summary>
	public bool IsOn {
		get {
			return isOn;
		}
		set {
			isOn = value;
			if (isOn == true) {
				this.ButtonImage.sprite = onSprite;
				Color calColor = this.OverlaySprite.color;
				// Turning on makes the overlay fully transparent; turning off only swaps the
				// sprite, so the overlay alpha stays at zero.
				calColor.a = 0;
				this.OverlaySprite.color = calColor;
			}
			else {
				this.ButtonImage.sprite = offSprite;
			}
		}
	}

	#endregion
	
	#region Use this for initialization
	
	protected override void Awake(){
		base.Awake();
		// Puts the label's renderer on the "UI" sorting layer.
		this.Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}

	protected override void Start () {
		base.Start();

		// 環境設定オブジェクト
		env = GameObject.Find("CharaDictionaryDisp");
		// If no such object exists, the display reference stays null and ActionDone only toggles
		// the button.
		if (env != null) {
			charaDictionaryDisp = env.GetComponent<CharaDictionaryDisp>();
		}
	}

	#endregion

	// コマンドが入ったああと発動する処理を書く
	protected override void ActionDone() {

		isFocuce = false;
		// チェック状態を反転
		IsOn = ! isOn;

		// 選択したキャラの情報を表示
		if (charaDictionaryDisp != null) {
			charaDictionaryDisp.ActionSelBtn(1, selectedCharaID);
		}

		// These run after the toggle and the display call, restoring the button's base and hover
		// handling.
		base.Prepare();
		OnPointerEnter();
	}
}
