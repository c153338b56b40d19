/*
 * Drives a balloon object set in the inspector: PlayAnim activates it and plays its "Action"
 * state, and SetMsg writes text to the Text found under it. Each method looks up its own component
 * once and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaloonCtrl : MonoBehaviour {

	[SerializeField]
	private GameObject ObjBaloon;	// 吹き出しのアニメーション用のゲームオブジェ


	private Animator animator;	// objBaloonにアタッチされているアニメーター
	private Text lblMsg;		// objBaloonにアタッチされているText

	//-------------------------------------
	/// <summary> アニメションを再生する・StartUpのUIなんかで使います </summary>
	public void PlayAnim(){
		ObjBaloon.SetActive( true );

		// メンバ変数が未取得なら取ってくる
		if( animator == null ){
			animator = ObjBaloon.GetComponent<Animator>();
		}

		// アニメさせる
		animator.Play ( "Action" );
	}

	//-------------------------------------
	/// <summary> メッセージを表示する・タイトルの「他にデバイスでログイン」で使います
	/// アニメーション中に呼んでも良いですが、アニメで隠されている可能性があります </summary>
	public void SetMsg( string str ){
		// なければ取ってくる
		if( lblMsg == null ){
			// SetMsg never activates ObjBaloon, so it can run before or after PlayAnim; a later
			// animation may still overwrite the text.
			lblMsg = ObjBaloon.transform.GetComponentInChildren<Text>();
		}

		// アニメでクリアされるかもしれないけど設定する
		lblMsg.text = str;
	}
}
