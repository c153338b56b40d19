/*
 * Panel that reports clicks through a ClickableObj fetched lazily from the same object, and runs a
 * one-shot hide-finished callback that FinishedAnim clears after calling it.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class PlayerInfoPanel : MonoBehaviour 
{
	//非表示が終わった時に反応するやつ
	public delegate void HideAnimFinishDelegate();
	private HideAnimFinishDelegate animFinishedDelegate = null;

	private ClickableObj clickArea = null;

	/// <summary>
	/// アニメ終了
	/// </summary>
	public HideAnimFinishDelegate AnimationFinished
	{
		get { return animFinishedDelegate; }
		set { animFinishedDelegate = value; }
	}

	private ClickableObj ClickArea
	{
		get
		{
			if (clickArea == null)
			{
				clickArea = GetComponent<ClickableObj>();
			}
			return clickArea;
		}
	}

	/// <summary>
	/// 自分がクリックされたか
	/// </summary>
	/// <returns></returns>
	public bool ClickAction()
	{
		// Needs a ClickableObj on this GameObject; otherwise ClickArea returns null.
		return ClickArea.ActionClickUp();
	}

	public void FinishedAnim() 
	{
		if (animFinishedDelegate != null) animFinishedDelegate();
		animFinishedDelegate = null;
	}
}
