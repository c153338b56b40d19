/*
 * Scrolls a block of story text upward on each UpdateScroll call. Once the text passes a set angle
 * as seen from the story camera, it fades out the background music and fades an overlay image to
 * full. Awake finds the text, camera and overlay, resets the fade and starts the music.
 */
using UnityEngine;

using Quarotor.Common.Network;
using Quarotor.Common.Audio;
using Quarotor.Foundation;

public class StoryScroller : MonoBehaviour
{

	[SerializeField]
	private float scrollSpeed = 3.0f;
	[SerializeField]
	private float skipSpeed = 10.0f;
	[SerializeField]
	private float fadeTime = 2.0f;
	[SerializeField]
	private float startFadeAngle;

	private UnityEngine.UI.Text storyText;
	private Camera castCamera;

	private bool isStartFade;
	private UnityEngine.UI.Image imgOverlay;
	private float fadeCounter;
	
	private CustomInputManager refInputManager;
	private CustomInputManager inputManager
	{
		get
		{
			if (refInputManager == null)
			{
				refInputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
			}
			return refInputManager;
		}
	} 
	
	private void Awake()
	{
		storyText = transform.FindChild("persCanvas").FindChild("basePanel")
			.FindChild("storyText").GetComponent<UnityEngine.UI.Text>();
		castCamera = transform.FindChild("StoryCamera").GetComponent<Camera>();
		imgOverlay = transform.FindChild("persCanvas").FindChild("basePanel")
			.FindChild("imgOverlay").GetComponent<UnityEngine.UI.Image>();
		
		Vector3 delt = storyText.rectTransform.position;
		delt.y = - storyText.rectTransform.sizeDelta.y / 2f;
		
		fadeCounter = 0f;
		isStartFade = false;
		
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(GenAudioRes.BGMClips.SallyMagma);
	}


	
	private void Start()
	{
	}
	
	/// <summary>
	/// Returns true only on the call where the overlay fade completes. Later calls keep scrolling
	/// and return false.
	/// </summary>
	public bool UpdateScroll()
	{
		// スクロール
		float speed = scrollSpeed;
		if (inputManager.GetTouchDone(0))
		{
			speed = skipSpeed;
		}
		
		Vector3 pos = storyText.rectTransform.localPosition;
		// A touch switches to skipSpeed. At speed 3 and a 0.02-second frame, the text moves 6
		// units.
		pos.y += speed * Time.deltaTime * 100f;
		storyText.rectTransform.localPosition = pos;

		// フェードイン・アウト
		if (!isStartFade)
		{
			Vector3 storeTextPos = storyText.transform.position;
			
			float y = (storeTextPos.y - castCamera.transform.position.y);
			float z = (storeTextPos.z - castCamera.transform.position.z);
			
			// The angle, in degrees, of the text above the camera, from their height and depth
			// offsets. The fade starts once it exceeds startFadeAngle.
			float radian = Mathf.Atan2(y, z);
			float angle = radian * Mathf.Rad2Deg;

			if (angle > startFadeAngle)
			{
				isStartFade = true;
				fadeCounter = 0.0f;
				
				SingletonMonoBehaviour<SoundManager>.Instance.FadeOutBGM(fadeTime);
			}
		}
		else
		{
			if (fadeCounter < fadeTime)
			{
				fadeCounter += Time.deltaTime;
				
				if (fadeCounter >= fadeTime)
				{
					imgOverlay.SetAlpha(1f);
					return true;
				}
				imgOverlay.SetAlpha(fadeCounter / fadeTime);
			}
		}
		
		return false;
	}
}
