/*
 * Pans and zooms an orthographic child camera over a bounded area, from the time Prepare is called
 * until EndStand. Each frame, Update passes whether the pointer is over clickArea to ActionScroll.
 * That method applies the mouse wheel to the zoom, turns a press that moves far enough into a
 * drag, and keeps decaying momentum after release. It finally clamps the camera so its view stays
 * inside the BoxCollider on this object. Touch state comes from the first touch of the
 * CustomInputManager singleton.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using Quarotor.Foundation;

public class CDCameraController : MonoBehaviour {
	// 定数
	private const float StartScrollDist = 0.05f;								// スクロール開始する座標の距離
	private const float scrVertDeceleration = 0.9f;								// 減速率
	private const float scrVertMinRate = 0.004f;								// 最小速度
	private const float MaxCameraSize = 3.0f;									// カメラサイズ最大値

	// キャラ図鑑ビュー
	private CharaDictionaryView refDictionaryView;
	public CharaDictionaryView DictionaryView
	{
		get {
			if (refDictionaryView == null) {
				refDictionaryView = GameObject.Find("MainCamera").GetComponent<CharaDictionaryView> ();
			}
			return refDictionaryView;
		}
	}

	private bool isReady;														// スクロール準備完了
	private bool isScroll;														// 操作中か
	private Vector3 prevPosition;												// 前回座標
	private Vector3 scrollSpeed;												// 減速

	// 操作オブジェクト
	[SerializeField]private bool isStart;										// タブ切り替えがあるたびに、動かすかどうか切り替えているフラグ
	private CustomInputManager inputManager;									// 操作マネージャー
	[SerializeField] ClickableObj clickArea;									// クリックされる判定を検知するRect

	private Camera castCamera;
	public Camera CastCamera
	{
		get{ return castCamera; }
	}
	private BoxCollider limitCollider;											// 移動制限用コライダ

	/// <summary>
	/// Orthographic size at Awake. Zoom is clamped between a third of this value and the value
	/// itself, and both movement and limits scale with the current size divided by it.
	/// </summary>
	private float refCameraSize;												// 基準カメラサイズ
	// リミットの余白
	private Rect limitColMargineRect;
	private Vector3 limitColBaseSize = new Vector3(21.0f, 10.0f, 1.0F);

	// 表示四隅
	private Vector3 cameraBottomLeft;
	private Vector3 cameraTopLeft;
	private Vector3 cameraBottomRight;
	private Vector3 cameraTopRight;
	// 表示範囲
	public float cameraRangeWidth;
	public float cameraRangeHeight;

	void Awake ()
	{
		// 必要なコンポーネントを取得しておく
		castCamera = GetComponentInChildren<Camera>();
		limitCollider = GetComponent<BoxCollider>();
		// Read in Awake, before any wheel input has changed the size.
		refCameraSize = castCamera.orthographicSize;
		limitColMargineRect = new Rect();
	}

	// Use this for initialization
	void Start () {
		// インプットマネージャを取得
		inputManager = SingletonMonoBehaviour<CustomInputManager>.Instance;
		isReady = false;
	}

	// Update is called once per frame
	void Update () {
		if (isStart == false) {
			return;
		}
		ActionScroll (clickArea.IsPointerIn ());
	}

	// 準備
	public void Prepare()
	{
		isStart = true;
	}

	// 終了準備
	public void EndStand()
	{
		isStart = false;
	}


	// カメラの入力を管理
	public bool ActionScroll(bool isPointerIn)
	{

		// カメラ拡大
		castCamera.orthographicSize += SingletonMonoBehaviour<CustomInputManager>.Instance.GetWheelScroll();
		// Wheel input adds directly to the size. For example, a starting size of 6 keeps the size
		// between 2 and 6.
		if (castCamera.orthographicSize < refCameraSize / 3.0f) {
			castCamera.orthographicSize = refCameraSize / 3.0f;
		}
		if (castCamera.orthographicSize > refCameraSize) {
			castCamera.orthographicSize = refCameraSize;
		}
			
		// スクロール操作
		if (isScroll == false && isPointerIn == true) {
			bool isFiredEvent = (inputManager.Touches[0].currentEvent != CustomInputManager.TouchState.None);
			isFiredEvent &= (inputManager.Touches[0].currentEvent != CustomInputManager.TouchState.Release);

			if(isFiredEvent) {
				// ワールド座標 
				Vector3 worldTouchPos = Camera.main.ScreenToWorldPoint(inputManager.Touches[0].touchPosition);
				// スクロール開始準備
				if (isReady == false) {
					isReady = true;
				} else {
					// 前回からの距離を測定し、スクロール処理開始
					if(Vector3.Distance (prevPosition, worldTouchPos) > StartScrollDist) {
						isScroll = true;
						isReady = false;
					}
				}
				prevPosition = worldTouchPos;
			}
		}

		// スクロール開始準備処理
		if (isScroll == false && isReady == true) {
			// Releasing before the drag starts disarms the press and returns early, so the limit
			// update is skipped for that frame.
			if (inputManager.Touches [0].currentEvent == CustomInputManager.TouchState.Release || inputManager.Touches [0].currentEvent == CustomInputManager.TouchState.None) {
				isReady = false;
				return false;
			}
		}

		// スクロール中
		if (isScroll == true) {
			// ワールド座標 
			Vector3 worldTouchPos = Camera.main.ScreenToWorldPoint(inputManager.Touches[0].touchPosition);
			// スクロール処理
			scrollSpeed = prevPosition-worldTouchPos;
			// The delta is the previous position minus the current one, so the camera moves
			// against the finger and the content follows it.
			prevPosition = worldTouchPos;
			// On release, the last frame's delta stays in scrollSpeed and the method returns true
			// before clamping, and the momentum block carries the movement on in later frames.
			if (inputManager.Touches [0].currentEvent == CustomInputManager.TouchState.Release) {
				isScroll = false;
				return true;
			}
			CalcScroll(scrollSpeed);
		}

		// 指を離した後の処理
		if (scrollSpeed != Vector3.zero) {
			// Speed shrinks by 0.9 each frame until its length is at most 0.004, e.g. a speed of
			// 0.1 drops below that after 31 frames.
			scrollSpeed *= scrVertDeceleration;
			if (CalcScroll (scrollSpeed) == false) {
				scrollSpeed = Vector3.zero;
			}
			if (Mathf.Abs (scrollSpeed.magnitude) <= scrVertMinRate) {
				scrollSpeed = Vector3.zero;
			}
		}

		// リミットを更新
		UpdateColliderRect ();
		ForceLimitCameraPosition ();
		return isScroll;
	}


	// スクロール処理
	private bool CalcScroll (Vector3 vertMoveAmount)
	{
		// Movement is scaled by half the zoom ratio, e.g. at a third of the reference size, a
		// delta of 0.3 moves the camera 0.05.
		float ratio = castCamera.orthographicSize / refCameraSize;
		Vector3 cameraPos = castCamera.transform.localPosition;
		castCamera.transform.localPosition = cameraPos + vertMoveAmount*(ratio/2);
		return true;
	}


	// Unit変化後のリミット処理
	private void UpdateColliderRect()
	{
		// Collider size is the 21 by 10 base plus the margin totals scaled by the zoom ratio. Its
		// centre y is shifted by half the margin difference times (1 - ratio).
		float ratio = castCamera.orthographicSize / refCameraSize;
		Vector3 new_size = limitColBaseSize;
		new_size.x += (limitColMargineRect.xMin + limitColMargineRect.xMax)*ratio;
		new_size.y += (limitColMargineRect.yMin + limitColMargineRect.yMax)*ratio;

		limitCollider.size = new_size;
		Vector3 center = Vector3.zero;
		center.y = (-limitColMargineRect.yMin + limitColMargineRect.yMax) * (1.0f - ratio) / 2.0f;
		limitCollider.center = center;
	}


	// リミットしつつ座標にセット
	private void  ForceLimitCameraPosition () {

		Vector3 cameraPosition = castCamera.transform.localPosition;

		// 現在カメラの移動範囲を表示
		float limitMinX = 0.0f;
		float limitMaxX = 0.0f;
		float limitMinY = 0.0f;
		float limitMaxY = 0.0f;
		// 理論値取得
		cameraBottomLeft = castCamera.ViewportToWorldPoint(new Vector3(castCamera.rect.xMin, castCamera.rect.yMin,0));
		cameraTopRight = castCamera.ViewportToWorldPoint (new Vector3 (castCamera.rect.xMax, castCamera.rect.yMax, 0));
		cameraTopLeft = new Vector3 (cameraBottomLeft.x, cameraTopRight.y, cameraBottomLeft.z);
		cameraBottomRight = new Vector3 (cameraTopRight.x, cameraBottomLeft.y, cameraTopRight.z);
		cameraRangeWidth = Vector3.Distance (cameraBottomLeft, cameraBottomRight);
		cameraRangeHeight = Vector3.Distance (cameraBottomLeft, cameraTopLeft);

		// The camera centre may move at most half the box minus half the view, e.g. a box width of
		// 21 and a view width of 9 allow x from -6 to 6. Both y bounds are also offset by minus
		// the collider's centre y.
		limitMinX = ((-limitCollider.size.x / 2.0f )+( cameraRangeWidth / 2.0f));
		limitMaxX = ((limitCollider.size.x / 2.0f)-(cameraRangeWidth / 2.0f));
		limitMinY = ((-(limitCollider.size.y / 2.0f+limitCollider.center.y)) +( cameraRangeHeight / 2.0f));
		limitMaxY = ((limitCollider.size.y / 2.0f-limitCollider.center.y)-(cameraRangeHeight/ 2.0f));
		
		float limitedX = 0.0f;
		float limitedY = 0.0f;
		
		limitedX = Mathf.Clamp (cameraPosition.x, limitMinX, limitMaxX);
		limitedY = Mathf.Clamp (cameraPosition.y, limitMinY, limitMaxY);
		
		Vector3 _cameraLocalPosition = new Vector3 (limitedX, limitedY, castCamera.transform.localPosition.z);
		castCamera.transform.localPosition = _cameraLocalPosition;
	}
}
