/*
 * A back button for the maneuver screen that locks clickable objects on release. After the
 * button's action it asks the ManeuverView on MainCamera to go back, unlocks, re-prepares itself
 * and restores the hover state if the pointer is still over it.
 */
using Quarotor.Common.GUI;
using UnityEngine;


public class MNVBackBtn : UGUIMenuButton {

	protected GameObject env;

	private ManeuverView main;

	private ManeuverView Main {
		get {
			// The lookup is retried on every access until a ManeuverView is found, so the property
			// returns null while MainCamera is missing.
			if(main == null) {
				env = GameObject.Find("MainCamera");
				if( env != null ){
					main = env.GetComponent<ManeuverView>();
				}
			}
			return main;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Start()
	{
		base.Start();
	}

	protected override void OnClickUp()
	{
		// ボタンAC中に画面遷移する
		SetIsLockClickableObj(true);
		base.OnClickUp();
	}

	/// <summary>
	/// デフォルトのボタンを実行したときに処理させたいものは定義
	/// </summary>
	protected override void ActionDone()
	{
		// Nothing happens here if no ManeuverView was found, but the unlock and reset below still
		// run.
		if( Main != null) {
			Main.DoBackView();
		}
		
		SetIsLockClickableObj(false);
		base.Prepare();
		
		if (this.IsPointerIn())
		{
			base.OnPointerEnter();
		}
	}

}
