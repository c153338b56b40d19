/*
 * Base class for cut-in animations. It tracks whether a cut-in is running and whether it has
 * ended. The start methods clear the end flag and set the running flag, and FinishAnimation does
 * the reverse. Callers poll CheckEndAnimation until it returns true. CallFinishAnimation is a
 * non-virtual entry point that still reaches subclass overrides.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;

public class CutInAnimManager : MonoBehaviour
{
	protected SoundManager soundManager;
	protected bool isEndAnimation = false;
	protected Animator animatorInstance = null;

	protected bool isAnimating = false;

	/// <summary>
	/// Fetches the Animator on first access; it stays null if the object has none.
	/// </summary>
	public Animator AnimatorInst {
		get{ 
			if (animatorInstance == null) {
				animatorInstance = GetComponent<Animator> ();
			}
			return animatorInstance;
		}
	}

	//演出中かどうかを返す
	public bool IsAnimating {
		get {
			return isAnimating;
		}
	}

	// Use this for initialization
	protected virtual void Awake ()
	{
		// Subclasses that override Awake must call this base version, or soundManager stays null.
		soundManager = SoundManager.Instance;
	}

	protected virtual void Start ()
	{
		isAnimating = false;
	}

	// Update is called once per frame
	protected virtual void Update ()
	{
	}

	//リセットを行う
	public virtual void ResetParams()
	{
		// Clears both flags without touching the Animator or anything that is playing.
		isEndAnimation = false;
		isAnimating = false;
	}

	//アニメーション開始
	public virtual void StartAnimation () {
		isEndAnimation = false;
		isAnimating = true;
	}

	//指定したアニメーションを始める
	public virtual void StartAnimationWithName(string animName)
	{
		// Switches the Animator to the named state before marking the cut-in as running.
		AnimatorInst.Play (animName);
		isEndAnimation = false;
		isAnimating = true;
	}

	//アニメーション終了
	public virtual void FinishAnimation()
	{
		isEndAnimation = true;	//これだけでよい
		isAnimating = false;
	}

	//animatorからの外部から　終了命令を叩く
	public void CallFinishAnimation()
	{
		// Calls the virtual method, so subclass overrides, such as stopping sounds, also run.
		FinishAnimation ();
	}

	//現在のアニメーションが終了したかを判定する
	//アニメーション終了で true
	//アニメーション中で false
	public virtual bool CheckEndAnimation()
	{
		return isEndAnimation;
	}
}
