/*
 * Coin-toss cut-in built on the shared cut-in base. Its three sound methods play effects through
 * the base's sound manager and keep only the latest AudioSource, which FinishAnimation stops.
 * While the end state is being polled, a touch release speeds every child Animator to triple speed
 * once. Completion still depends on the base end flag set by FinishAnimation.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

public class CoinTossCutin : CutInAnimManager
{
	/// <summary>
	/// Multiplier written to Animator.speed when the player taps to fast-forward.
	/// </summary>
	private const float fastforwardSpped = 3f;	//倍速

	[SerializeField]
	private AudioClip coinTossSound;
	[SerializeField]
	private AudioClip coinTossFallSound;
	[SerializeField]
	private AudioClip swordCrossSound;

	/// <summary>
	/// Nothing in this class sets it back to false, so the speed-up happens once per component.
	/// </summary>
	private bool isFastForward = false;
	/// <summary>
	/// Each Play call overwrites this, so FinishAnimation stops only the most recently started
	/// sound.
	/// </summary>
	private AudioSource source = null;

	private CustomInputManager inputManager;		//入力マネージャー
	/// <summary>
	/// Looks up the singleton on first use and caches it.
	/// </summary>
	private CustomInputManager InputeManager {		//参照プロパティ
		get {
			if (inputManager == null) {
				inputManager = CustomInputManager.Instance;
			}
			return inputManager;
		}	
	}
		
	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{
		base.Start ();
	}

	//コイントスしている音を鳴らす
	public void PlayCoinTossSound()
	{
		source = soundManager.PlaySE (coinTossSound);
	}

	//コイントスが落ちて裏表が分かった音を鳴らす
	public void PlayCoinFallSound()
	{
		source = soundManager.PlaySE (coinTossFallSound);
	}

	//刀を交える音を鳴らす
	public void PlaySwordCrossSound()
	{
		source = soundManager.PlaySE (swordCrossSound);
	}

	//アニメーション終了
	public override void FinishAnimation()
	{
		// The base sets the end flag first; the sound is then cut so it does not outlive the
		// cut-in.
		base.FinishAnimation();
		if (source != null) {
			source.Stop ();
		}
	}

	//現在のアニメーションが終了したかを判定する
	//アニメーション終了で true
	//アニメーション中で false
	public override bool CheckEndAnimation ()
	{
		// Input is read only while the caller polls CheckEndAnimation, so a tap between polls is
		// not seen here.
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
