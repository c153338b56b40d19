/*
 * Keeps a one-shot callback for the end of a hide animation: FinishedAnim calls it if set and then
 * clears it, so each assignment to AnimationFinished fires at most once.
 */
using UnityEngine;

public class MaterialPanelSet : MonoBehaviour {
	//非表示が終わった時に反応するやつ
	public delegate void HideAnimFinishDelegate();
	private HideAnimFinishDelegate animFinishedDelegate = null;


	public HideAnimFinishDelegate AnimationFinished
	{
		get { return animFinishedDelegate; }
		set { animFinishedDelegate = value; }
	}

	/// <summary>
	/// アニメ終了
	/// </summary>
	public void FinishedAnim()
	{
		if (animFinishedDelegate != null) animFinishedDelegate();
		animFinishedDelegate = null;
	}


}
