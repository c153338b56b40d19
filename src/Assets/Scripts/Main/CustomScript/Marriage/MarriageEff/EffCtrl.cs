/*
 * Base for effect popups: Awake caches the Animator on this object before any subclass Start runs,
 * and each subclass defines how PlayAnimation starts it.
 */
using UnityEngine;

/// <summary>
/// 演出の再生
/// 生成したらSetTransformで置き、CallBackPopupActで終わりの通知を受け取り、PlayAnimationで再生する。
/// 演出のアニメの終わりにFinishHideAnimEventが呼ばれる。
/// </summary>
public abstract class EffCtrl : BasePopup {

	// 演出のアニメ
	protected Animator animator;

	//----------------------------------------------
	// 継承
	//----------------------------------------------
	protected override void Awake() {
		base.Awake();
		animator = GetComponent<Animator>();
	}

	protected virtual void Start() {
	}

	// anim start
	public abstract void PlayAnimation();
}
