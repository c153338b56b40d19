/*
 * Formation-menu animation that reuses the base end flag. While completion is being polled, the
 * first touch release triples the speed of every child Animator.
 */
using UnityEngine;
using Quarotor.Foundation;

public class FormationMenuAnimmanager : CutInAnimManager {
	private const float fastforwardSpped = 3f;	//倍速
	private bool isFastForward = false;
	private CustomInputManager inputManager;		//入力マネージャー
	private CustomInputManager InputeManager {		//参照プロパティ
		get {
			if (inputManager == null) {
				inputManager = CustomInputManager.Instance;
			}
			return inputManager;
		}	
	}
	// Use this for initialization

	protected override void Awake () {
		base.Awake ();
		// Fetched eagerly here; the property below still falls back to a lookup if this is null.
		inputManager = CustomInputManager.Instance;
	}

		//現在のアニメーションが終了したかを判定する
		//アニメーション終了で true
		//アニメーション中で false
	public override bool CheckEndAnimation () {
		// Input counts only during polling, and the speed-up is applied once per component.
		if (InputeManager.GetSingleTouchUp ()) {	//入力を受け取ったら
			if (isFastForward == false) {
				isFastForward = true;
				Animator[] animators = GetComponentsInChildren<Animator> ();			//終了判定処理によるアニメーター取得もコスト高
				foreach (Animator anim in animators) {
					anim.speed = fastforwardSpped;
				}
			}
		}
		return base.CheckEndAnimation ();
	}
}
