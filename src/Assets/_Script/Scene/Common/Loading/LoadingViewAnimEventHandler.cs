/*
 * Holds one callback and forwards FinishAnimation calls to it. A new registration replaces the old
 * one, and calls with no callback set do nothing.
 */
using UnityEngine;

public class LoadingViewAnimEventHandler : MonoBehaviour {

	// アニメーションイベントフレームを情報が来たら呼び出すのでハンドリングできる
	public delegate void CallBackLoadAnimationChange();

	// アニメーションの各ステップちぇんじ
	private CallBackLoadAnimationChange animationEventCallBack;

	public void SetCallBackCombatStateChange(CallBackLoadAnimationChange callback) {
		this.animationEventCallBack = callback;
	}

	// アニメーションフレームを呼ぶとのプログラムが
	public void FinishAnimation() {
		if(this.animationEventCallBack != null) {
			this.animationEventCallBack();
		}
	}
}
