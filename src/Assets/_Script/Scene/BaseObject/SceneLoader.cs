/*
 * Switches scenes through one persistent singleton. LoadNextScene records the previous and next
 * scene names, marks the loader active and starts LoadRoutine, which waits the delay and then
 * loads the scene synchronously. isLoading rejects new requests until LoadRoutine reaches the
 * load. CloseLoader and ForceCloseLoader only clear flags, and ForceCloseLoader also stops a
 * pending LoadRoutine. The public fields hold values that the next scene reads after the switch.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Quarotor.Foundation;

/// <summary>
/// シーンの切り替え.
/// LoadNextSceneで切り替え画面(ローダー)を出し、待ち時間の後に次のシーンを読み込む.
/// 次のシーンは準備ができたらCloseLoaderでローダーを閉じる.
/// シーンをまたいで渡す値(調査の開始機能、部隊編成の開始機能、指令一覧の開始タブ)も持つ.
/// </summary>
public class SceneLoader : SingletonMonoBehaviour<SceneLoader>
{
	/// <summary>切り替えの演出</summary>
	[System.Flags]
	public enum SwitchType
	{
		/// <summary>
		/// Each member is a separate bit, so values can be OR-combined under the Flags attribute.
		/// </summary>
		Single = 1 << 0,
		AsyncWait = 1 << 1,
		AsyncNoWait = 1 << 2,
		MoveCurScene = 1 << 3,
		View2View = 1 << 4,
		FadeInOut = 1 << 5,
		FADE = 1 << 6,
		BlackOut = 1 << 7,
		BlackoutOut = 1 << 8,
		CROSS_FADE = 1 << 9,
		DEFAULT_MODE = 1 << 10,
		DefaultBlack = 1 << 11,
		FADE_BLACK_L0_3_000_5 = 1 << 12,
		FADE_WHITE_WHITE = 1 << 13,
		HOMEVIEW_FROM_INVESTIGATION = 1 << 14,
		RightSwingChange = 1 << 15,
		Close = 1 << 16,
	}

	/// <summary>調査画面の開始機能</summary>
	public IVDefine.InvestigationStartFunction ivStartFunction = IVDefine.InvestigationStartFunction.none;

	/// <summary>部隊編成画面の開始機能</summary>
	public UODef.UOFunction uoStartFunction;

	/// <summary>指令一覧画面の開始タブ</summary>
	public int OrderListViewStartTab { get; set; }

	/// <summary>読み込むシーン</summary>
	public string NextSceneName { get; set; }

	/// <summary>前のシーン</summary>
	public string PrevSceneName { get; private set; }

	private bool isLoaderActive = false;
	private Texture2D captureTexture;
	private Coroutine loadRoutine;
	// 読み込みを待っている (待ち時間がなければStartCoroutineの中で読み込みまで進むので、loadRoutineでは見ない)
	private bool isLoading = false;

	private void Awake()
	{
		// A second SceneLoader created later destroys itself, so only the first instance lives on
		// across scene loads.
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		NextSceneName = string.Empty;
		PrevSceneName = string.Empty;
	}

	/// <summary>
	/// 次のシーンへ切り替える. 切り替え中は受け付けない.
	/// </summary>
	/// <param name="sceneName">次のシーン</param>
	/// <param name="type">切り替えの演出</param>
	/// <param name="delay">読み込みを始めるまでの時間</param>
	public void LoadNextScene(string sceneName, SwitchType type = SwitchType.DEFAULT_MODE, float delay = 0f)
	{
		// A request made during the delay is ignored, including one for a different scene.
		if (isLoading)
		{
			return;
		}
		isLoading = true;
		// Read before LoadScene runs, so it names the scene being left.
		PrevSceneName = SceneManager.GetActiveScene().name;
		NextSceneName = sceneName;
		isLoaderActive = true;
		loadRoutine = StartCoroutine(LoadRoutine(sceneName, delay));
	}

	private IEnumerator LoadRoutine(string sceneName, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		// Cleared right before the load, so a new request is accepted again once the scene switch
		// is under way.
		isLoading = false;
		SceneManager.LoadScene(sceneName);
	}

	/// <summary>ローダーが出ているか</summary>
	public bool IsLoaderActive()
	{
		return isLoaderActive;
	}

	/// <summary>ローダーを閉じる. 閉じ終わったらtrue</summary>
	public bool CloseLoader()
	{
		// Only clears the flag, so the result is true on the first call.
		isLoaderActive = false;
		return true;
	}

	/// <summary>ローダーをすぐに閉じ、読み込み待ちも止める</summary>
	public void ForceCloseLoader()
	{
		// Stopping the routine during the delay cancels the LoadScene that was still pending.
		if (loadRoutine != null)
		{
			StopCoroutine(loadRoutine);
			loadRoutine = null;
		}
		isLoading = false;
		isLoaderActive = false;
	}

	/// <summary>今の画面を取り込む(切り替えの演出用)</summary>
	public Texture2D CaptureScreen()
	{
		// The texture is sized to the current screen and is kept in captureTexture until
		// ReleaseCapture destroys it.
		captureTexture = new Texture2D(Screen.width, Screen.height);
		return captureTexture;
	}

	/// <summary>取り込んだ画面を捨てる</summary>
	public void ReleaseCapture()
	{
		if (captureTexture != null)
		{
			Destroy(captureTexture);
			captureTexture = null;
		}
	}
}
