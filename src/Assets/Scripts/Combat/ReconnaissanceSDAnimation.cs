/*
 * Plays one pass of this sprite from just past the left screen edge to just past the right,
 * followed by a pause, for a caller that polls every frame. StartAnimation places and shows the
 * sprite and starts the timer. UpdateAnimation advances the Move and Wait steps and reports when
 * the pause has ended. The sprite stays hidden from Awake until StartAnimation runs.
 */
using UnityEngine;

public class ReconnaissanceSDAnimation : MonoBehaviour {

	public float loopTime = 2f;
	public float waitTime = 1f;

	private SpriteRenderer reconnaissanceSDSprite;
	private float startTime;
	private Vector3 startPos;
	private Vector3 endPos;
	private enum AnimStep {
		Move,
		Wait
	}
	private AnimStep animStep;

	void Awake() {
		reconnaissanceSDSprite = GetComponent<SpriteRenderer>();
		reconnaissanceSDSprite.enabled = false;
	}

	void Start () {

	}

	public void StartAnimation(bool isSuccess) {
		startPos = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
		startPos.x -= reconnaissanceSDSprite.bounds.size.x / 2f;
		startPos.y = reconnaissanceSDSprite.transform.localPosition.y;
		startPos.z = reconnaissanceSDSprite.transform.localPosition.z;
		reconnaissanceSDSprite.transform.localPosition = this.startPos;

		endPos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0f, 0f));
		endPos.x += reconnaissanceSDSprite.bounds.size.x / 2f;
		endPos.y = startPos.y;
		endPos.z = reconnaissanceSDSprite.transform.localPosition.z;

		reconnaissanceSDSprite.enabled = true;
		startTime = Time.timeSinceLevelLoad;
		animStep = AnimStep.Move;
	}

	/// <summary>
	/// Returns false while the sprite is moving or waiting; with loopTime 2, a runTime of 0.5 puts
	/// the sprite a quarter of the way across. After the pass, the sprite is hidden and reset, and
	/// the clock restarts for Wait. Once waitTime passes, every later call returns true until
	/// StartAnimation runs again.
	/// </summary>
	public bool UpdateAnimation() {
		float nowTime;
		switch (animStep) {
		case AnimStep.Move:
			float runTime = Time.timeSinceLevelLoad - startTime;
			float value = 0f;
			if (runTime > loopTime) {
				reconnaissanceSDSprite.transform.localPosition = startPos;
				startTime = Time.timeSinceLevelLoad;
				reconnaissanceSDSprite.enabled = false;
				animStep = AnimStep.Wait;
			} else {
				value = runTime / loopTime;
				reconnaissanceSDSprite.transform.localPosition = Vector3.Lerp(startPos, endPos, value);
			}
			break;
		case AnimStep.Wait:
			nowTime = Time.timeSinceLevelLoad - startTime;
			if (nowTime > waitTime) {
				return true;
			}
			break;
		}
		return false;
	}
}
