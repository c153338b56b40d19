using UnityEngine;
using Quarotor.Common.GUI;

/// <summary>
/// Helicopter or Bike Button.
/// </summary>
public class ScoutSelBtn : SpriteMenuButton {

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
	[SerializeField]
	private Sprite onSprite;

	/// <summary>
	/// Off時のスプライト.
	/// </summary>
	[SerializeField]
	private Sprite offSprite;

	/// <summary>
	/// status or bike type.
	/// </summary>
	public int type;

	/// <summary>
	/// The is on.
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

		// 偵察の概要文字列を設定
		if (sallyUnitSel != null) {
			sallyUnitSel.ActionSelScout (type);
		}
		SetIsLockClickableObj( false );
		Prepare ();// callback解除
	}
}
