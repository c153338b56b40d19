/*
 * Slides this object's sprite across the main camera's view at constant speed. It enters fully
 * hidden past one screen edge, leaves fully hidden past the other, then starts over. Start fixes
 * both end points once from the screen width and the sprite width, keeping the sprite's own y and
 * z. Update interpolates between the two points by elapsed time over loopTime.
 */
using UnityEngine;

public class LinearUniformMotion : MonoBehaviour {

	public Camera targetCamera;
	public float loopTime = 10f;
	public bool isComeFromRight = true;
	private float startTime;
	private Vector3 startPos;
	private Vector3 endPos;
	private SpriteRenderer spRenderer;

	/// <summary>
	/// This is +1 when entering from the right and -1 from the left. Start adds half the sprite
	/// width times this to the start point and subtracts it from the end point, which pushes both
	/// points outward past their screen edges.
	/// </summary>
	private float fromLeftCoefficient {
		get {
			return (isComeFromRight == true) ? 1 : -1;
		}
	}

	void Awake() {
		spRenderer = transform.GetComponent<SpriteRenderer>();
		targetCamera = Camera.main;
	}

	void Start () {
		this.startTime = Time.timeSinceLevelLoad;
		// ゲームシーンの情報取得の為にゲーム画面解像度を取得しているため、
		// 左右の初期位置の取得はゲーム画面の幅を取得して行っている
		this.startPos = targetCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0));
		if(isComeFromRight == false) {
			this.startPos = targetCamera.ScreenToWorldPoint(new Vector3(0, 0));
		}

		this.startPos.x += (spRenderer.bounds.size.x / 2) * fromLeftCoefficient;
		this.startPos.y = spRenderer.transform.localPosition.y;
		this.startPos.z = spRenderer.transform.localPosition.z;
		spRenderer.transform.localPosition = this.startPos;
		this.endPos = targetCamera.ScreenToWorldPoint(new Vector3(0, 0));
		if(isComeFromRight == false) {
			this.endPos = targetCamera.ScreenToWorldPoint(new Vector3(Screen.width, 0));
		}
		this.endPos.x -= (spRenderer.bounds.size.x / 2) * fromLeftCoefficient;
		this.endPos.y = spRenderer.transform.localPosition.y;
		this.endPos.z = spRenderer.transform.localPosition.z;
	}

	void Update () {
		float runTime = Time.timeSinceLevelLoad - this.startTime;
		float value = 0f;
		if(runTime > this.loopTime) {
			spRenderer.transform.localPosition = startPos;
			this.startTime = Time.timeSinceLevelLoad;
		}
		value = runTime / this.loopTime;
		spRenderer.transform.localPosition = Vector3.Lerp(this.startPos, this.endPos, value);
	}
}
