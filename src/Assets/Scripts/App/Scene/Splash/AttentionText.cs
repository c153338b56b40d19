/*
 * Fades a text label whose content comes from a resource and reports the end of each fade through
 * a delegate. ShowUp activates the object, fades the label from transparent to opaque and reports
 * Stay. Hide stops any running fade, fades back to zero and reports Finish. Both fades share
 * fadeCount, so a fade-out started during a fade-in begins at the current alpha.
 */
using UnityEngine;
using System.Collections;

public class AttentionText : MonoBehaviour {

	public enum State
	{
		Stay,
		Finish,
		Idle,
		In,
		Field,
		Out,
	}

	public delegate void StateChangedDelegate(State state);
	
	private const string AttentionTextPath = "Texts/Attention_jp";

	[SerializeField]
	private float fadeTime = 1.5f;

	private float fadeCount;
	private IEnumerator currentRoutine;
	
	private UnityEngine.UI.Text lblMessage;
	/// <summary>
	/// Gets the Text component and fills it from the resource on first access only.
	/// </summary>
	private UnityEngine.UI.Text LabelMessage
	{	
		get
		{
			if (lblMessage == null)
			{
				lblMessage = GetComponent<UnityEngine.UI.Text>();
				lblMessage.text = Resources.Load<TextAsset>(AttentionTextPath).text;
			}
			return lblMessage;
		}
	}
	private StateChangedDelegate stateChangedDelegate;

	public void ShowUp(StateChangedDelegate _delegate)
	{
		stateChangedDelegate = _delegate;
		
		this.gameObject.SetActive(true);
		
		fadeCount = 0f;
		LabelMessage.SetAlpha(0f);
		
		currentRoutine = FadeIn();
		StartCoroutine(currentRoutine);
	}
	
	/// <summary>
	/// FadeOut calls the delegate stored by ShowUp, so ShowUp is expected to run before Hide.
	/// </summary>
	public void Hide()
	{
		if (currentRoutine != null)
		{
			StopCoroutine(currentRoutine);
		}
		currentRoutine = FadeOut();
		StartCoroutine(currentRoutine);
	}
	
	private IEnumerator FadeIn()
	{
		bool isFadeFinish = false;

		while (!isFadeFinish)
		{
			if (fadeCount < fadeTime)
			{
				fadeCount += Time.deltaTime;
			}
			if (fadeCount >= fadeTime)
			{
				isFadeFinish = true;
				fadeCount = fadeTime;
			}
			float alpha = fadeCount / fadeTime;
			LabelMessage.SetAlpha(alpha);

			yield return new WaitForEndOfFrame();
		}
		
		currentRoutine = null;
		stateChangedDelegate(State.Stay);
	}

	private IEnumerator FadeOut()
	{
		bool isFadeFinish = false;
		while (!isFadeFinish)
		{
			if (fadeCount > 0f)
			{
				fadeCount -= Time.deltaTime;
			}
			if (fadeCount < 0f)
			{
				isFadeFinish = true;
				fadeCount = 0f;
			}
			float alpha = fadeCount / fadeTime;
			LabelMessage.SetAlpha(alpha);
			
			yield return new WaitForEndOfFrame();
		}

		stateChangedDelegate(State.Finish);
	}

	
}
