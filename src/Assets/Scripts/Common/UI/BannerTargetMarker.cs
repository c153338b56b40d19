/*
 * Spins a child circle image around its local Z axis while shown, at one full turn per aRoundTime
 * seconds, and toggles it with Show and Hide. Awake must run first, since it caches the image and
 * its starting alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerTargetMarker : MonoBehaviour
{
	public float aRoundTime = 2.0f;
	private bool isVisible = false;
	public bool IsVisible{
		get{
			return isVisible;
		}
	}

	private Image imgCircle;
	private float defAlpha;

	private void Awake ()
	{
		imgCircle = transform.FindChild ("imgCircle").GetComponent <Image>();
		defAlpha = imgCircle.color.a;
		Hide ();
	}

	private void Start ()
	{

	}

	private void Update ()
	{
		if (!isVisible) {
			return;
		}

		// Degrees per second: with aRoundTime 2, 360 / 2 gives 180, or about 3 degrees per frame
		// at 60 fps.
		float aSecondDegree = (360.0f / aRoundTime);
		float nextDegree = imgCircle.transform.localEulerAngles.z + aSecondDegree * Time.deltaTime;
		if (nextDegree > 360.0f) {
			nextDegree -= 360.0f;
		}
		Vector3 nextEular = new Vector3 (0, 0, nextDegree);
		imgCircle.transform.localEulerAngles = nextEular;
	}

	public void Show (bool isHalf)
	{

		imgCircle.SetAlpha (isHalf ? defAlpha * 0.5f : defAlpha);
		SetVisible (true);
	}

	public void Hide ()
	{

		SetVisible (false);
	}

	private void SetVisible (bool _isVisible)
	{
		isVisible = _isVisible;
		imgCircle.enabled = _isVisible;
	}
}
