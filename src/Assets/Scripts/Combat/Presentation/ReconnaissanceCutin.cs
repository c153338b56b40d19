/*
 * Reconnaissance cut-in that plays a motorbike sound through the base sound manager and stops that
 * sound when the animation finishes. While completion is being polled, the first touch release
 * triples the speed of all child Animators. The end result comes from the base flag.
 */
using UnityEngine;
using Quarotor.Foundation;

//偵察時の演出
public class ReconnaissanceCutin : CutInAnimManager
{
	private const float fastforwardSpped = 3f;	//倍速

	[SerializeField]
	private AudioClip motorbikeSound;

	private bool isFastForward = false;
	/// <summary>
	/// Holds only the latest motorbike AudioSource, so FinishAnimation can stop it.
	/// </summary>
	private AudioSource source = null;

	private CustomInputManager inputManager;		//入力マネージャー
	private CustomInputManager InputeManager {		//参照プロパティ
		get {
			if (inputManager == null) {
				inputManager = CustomInputManager.Instance;
			}
			return inputManager;
		}	
	}
		
	protected override void Awake ()
	{
		base.Awake ();
	}

	//バイクの音を鳴らす
	public void PlayMotorbikeSound()
	{
		source = soundManager.PlaySE (motorbikeSound);
	}

	//アニメーション終了
	public override void FinishAnimation()
	{
		// The base sets the end flag before the sound is stopped.
		base.FinishAnimation();
		if (source != null) {
			source.Stop ();
		}
	}

	public override bool CheckEndAnimation ()
	{
		// Nothing here resets isFastForward, so only the first tap speeds up the Animators.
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
