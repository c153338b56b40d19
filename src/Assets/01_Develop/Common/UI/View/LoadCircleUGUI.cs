/*
 * Shared loading indicator. Hide either turns it off at once or starts a countdown that Update
 * runs down before deactivating the object. ShowUp cancels any pending countdown, and -1 marks
 * that no countdown is running.
 */
using UnityEngine;

/// <summary>
/// 読み込み中のくるくる. ShowUpで出して、Hideで消す(フェード時間の後).
/// </summary>
public class LoadCircleUGUI : MonoBehaviour
{
	private float hideLeftTime = -1f;

	/// <summary>表示する</summary>
	public void ShowUp(float fadeTime = 0f)
	{
		hideLeftTime = -1f;
		gameObject.SetActive(true);
	}

	/// <summary>フェード時間の後に消す</summary>
	public void Hide(float fadeTime = 0f)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		hideLeftTime = fadeTime;
		if (fadeTime <= 0f)
		{
			hideLeftTime = -1f;
			gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		if (hideLeftTime < 0f)
		{
			return;
		}
		hideLeftTime -= Time.deltaTime;
		if (hideLeftTime <= 0f)
		{
			hideLeftTime = -1f;
			gameObject.SetActive(false);
		}
	}
}
