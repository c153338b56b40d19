/*
 * Toggles the support-request flag each time a click completes. OnClickUp locks every clickable
 * object before the base click handling, and ActionDone unlocks them and calls Prepare, so input
 * stays locked from click-up until the action is done. ActionDone flips IsOn, swaps the label and
 * overlay sprites, and reports the state to the SallyUnitSel that Start found on the
 * "SallyUnitSelect" object. ForceSetOn shows the on visuals without changing isOn or notifying
 * anyone.
 */
using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// Support request button.
/// </summary>
public class SupportRequestBtn : SpriteMenuButton {

	//==================================
	// メンバー変数
	//==================================
	/// <summary>
	/// 環境.
	/// </summary>
	protected GameObject env;

	/// <summary>
	/// 出撃ユニット選択ウインドウのハンドル.
	/// </summary>
	private SallyUnitSel sallyUnitSel; 

	/// <summary>
	/// On時のスプライト.
	/// </summary>
	[SerializeField] private Sprite onSprite;

	/// <summary>
	/// Off時のスプライト.
	/// </summary>
	[SerializeField] private Sprite offSprite;

	/// <summary>
	/// OnOff状態
	/// </summary>
	private bool isOn;

	//==================================
	// プロパティ
	//==================================
	/// <summary>
	/// On設定用.
	/// </summary>
	public bool IsOn{
		get{
			return isOn;
		}
		set{
			isOn = value;
			if( isOn ){
				ButtonImage.sprite = onSprite;
				Color col = OverlaySprite.color;
				// When turned on, the overlay's alpha is set to 0; turning it off restores no
				// alpha.
				col.a = 0f;
				OverlaySprite.color = col;// マウス避け（弾く）
			}else{
				ButtonImage.sprite = offSprite;
			}
		}
	}

	//==================================
	// メソッド
	//==================================
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void Awake(){
		base.Awake ();
		Label.GetComponent<Renderer>().sortingLayerName = "UI";
	}

	/// <summary>
	/// 開始.
	/// </summary>
	protected override void Start () {
		// ベースを呼び出し
		base.Start ();

		// 環境を取得
		env = GameObject.Find("SallyUnitSelect");
		
		// 環境をインスタンス化
		if(env != null){
			// 出撃ユニット選択ウインドウのハンドルを取得
			sallyUnitSel = env.GetComponent<SallyUnitSel>();
		}
	}

	/// <summary>
	/// クリックアップ.
	/// </summary>
	protected override void OnClickUp(){
		SetIsLockClickableObj( true );
		base.OnClickUp ();
	}

	/// <summary>
	/// Actions the done.
	/// </summary>
	protected override void ActionDone(){

		// 支援要請状態を切り替え
		if (sallyUnitSel != null) {
			// The toggle happens only when SallyUnitSel was found; otherwise the state stays the
			// same, but input is still unlocked below.
			IsOn = !isOn;
			if( IsOn ){

				// ボタンの文字テクスチャを表示
				transform.FindChild("str_off").gameObject.SetActive(false);
				transform.FindChild("str_on").gameObject.SetActive(true);
				// ボタンを点灯化
				transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/CombatView/hide_panel/battle_hidebutton_auto_on");
			}else{
				// ボタンの文字テクスチャを表示
				transform.FindChild("str_off").gameObject.SetActive(true);
				transform.FindChild("str_on").gameObject.SetActive(false);
				// ボタンを消灯化
				transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/CombatView/hide_panel/battle_hidebutton_auto_off");
			}
			// 支援要請フラグを通知する
			sallyUnitSel.ActionIsSuppotRequest(IsOn);
		}
		SetIsLockClickableObj( false );
		Prepare ();// callback解除
		// Restores the hover look if the pointer is still over the button after the action.
		if (IsPointerIn ()) {
			OnPointerEnter();
		}
	}

	/// <summary>
	/// Changes only the visuals; isOn and the IsOn sprite stay as they were and SallyUnitSel is not
	/// told.
	/// </summary>
	public void ForceSetOn(){
		transform.FindChild("str_off").gameObject.SetActive(false);
		transform.FindChild("str_on").gameObject.SetActive(true);
		transform.FindChild("imgOverlay").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Images/CombatView/hide_panel/battle_hidebutton_auto_on");
	}
}
