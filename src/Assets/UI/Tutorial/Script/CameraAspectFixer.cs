/*
 * Letterboxes or pillarboxes the main camera and its child cameras to a fixed aspect ratio, and
 * fills the leftover screen with a solid-color camera drawn behind them. Awake finds Camera.main
 * and its children. Start computes the target ratio, sets the viewports and creates the fill
 * camera. Update looks for the main camera again when it is missing, and recomputes the viewports
 * when the camera aspect no longer equals the target.
 */
using UnityEngine;
/// <summary>
/// アスペクト比が足りなかったときに黒塗りになるカメラの調整用クラス
/// </summary>
public class CameraAspectFixer : MonoBehaviour
{
	/// <summary>
	/// 対象アスペクト比
	/// </summary>
	[SerializeField]
	private Vector2 aspect = new Vector2(16, 9);
	
	/// <summary>
	/// 黒埋めに使用する色
	/// </summary>
	[SerializeField]
	private Color backFillColor = Color.black;

	// アスペルト比
	private float aspectRate;

	// メインカメラ
	private Camera mainCamera;

	// サブカメラ
	private Camera[] subCameras;

	// 黒色背景用カメラ
	private Camera backfillCamera;

	// 起動処理
	private void Awake()
	{
		mainCamera = Camera.main;
		if( mainCamera != null )
			subCameras = mainCamera.GetComponentsInChildren<Camera>();
	}

	// 起動後最初の更新の前に初期化を行う
	void Start ()
	{
		// アスペクト比を先に算出しておきます
		this.aspectRate = aspect.x / aspect.y;

		if( mainCamera != null )
			UpdateScreenRate();
		CrateBackFillCamera();
	}

	// 黒色背景用カメラの生成処理
	private void CrateBackFillCamera()
	{
		if( backfillCamera != null )
			return;
		GameObject cameraObj = new GameObject("BackFillCamera");
		backfillCamera = cameraObj.AddComponent<Camera>();
		// The lowest depth draws it first, and a culling mask of 0 renders no objects, so it only
		// clears to backFillColor behind the other cameras.
		backfillCamera.depth = -99;
		backfillCamera.fieldOfView = 1;
		backfillCamera.farClipPlane = 1.1f;
		backfillCamera.nearClipPlane = 1.0f;
		backfillCamera.cullingMask = 0;
		backfillCamera.depthTextureMode = DepthTextureMode.None;
		backfillCamera.backgroundColor = backFillColor;
		backfillCamera.renderingPath = RenderingPath.Forward;
		backfillCamera.clearFlags = CameraClearFlags.SolidColor;
		backfillCamera.useOcclusionCulling = false;
		backfillCamera.transform.parent = transform;
	}

	// 更新処理
	void Update ()
	{
		if( mainCamera == null )
		{
			mainCamera = Camera.main;
			subCameras = null;
			if( mainCamera != null )
			{
				subCameras = mainCamera.GetComponentsInChildren<Camera>();
			}
			return;
		}
		
		// 必要ならサイズを作り直す。
		if (this.IsChangeAspect())
		{
			// The aspect already matches the target, so no viewport change is needed.
			return;
		}

		UpdateScreenRate();
		// Lets the camera aspect follow the new rect again, so the next IsChangeAspect check
		// compares the fitted value.
		mainCamera.ResetAspect();

		if( subCameras != null )
		{
			foreach( var camera in subCameras )
			{
				camera.ResetAspect();
			}
		}
	}

	private void UpdateScreenRate()
	{
		// 現在の解像度に対する最適カメラ位置を計算する
		float screenAspect = aspect.y / aspect.x; 
		float displayAspect = (float)Screen.height / (float)Screen.width; 
		if (screenAspect>displayAspect)
		{
			float tmp = displayAspect / screenAspect;
			// On a wider display, e.g. 16:9 on 2560x1080, tmp = 0.421875/0.5625 = 0.75, giving a
			// centered viewport at x 0.125 with width 0.75.
			mainCamera.rect = new Rect((1-tmp)*0.5f, 0, tmp*1, 1);

			if( subCameras != null )
			{
				foreach( var camera in subCameras )
				{
					camera.rect = mainCamera.rect;
				}
			}
		}
		else
		{
			float tmp = screenAspect / displayAspect;
			// On a taller display, e.g. 4:3, tmp = 0.5625/0.75 = 0.75, giving a viewport at y
			// 0.125 with height 0.75.
			mainCamera.rect = new Rect(0, (1-tmp)*0.5f, 1, tmp*1);

			if( subCameras != null )
			{
				foreach( var camera in subCameras )
				{
					camera.rect = mainCamera.rect;
				}
			}
		}
	}

	/// <summary>
	/// 自身でアスペルトの更新が必要かを判断する	  
	/// true：該当しない　false：該当する
	/// </summary>
	/// <returns></returns>
	private bool IsChangeAspect()
	{
		// Uses exact float equality, and true means no update.
		return this.mainCamera.aspect == this.aspectRate;
	}
}
