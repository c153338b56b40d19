/*
 * Singleton that survives scene loads and, on first access, finds and caches the canvases and the
 * loading circle by child name. Awake destroys any later copy, so only the instance returned by
 * Instance remains, and marks that one to persist across scenes. GlobalCanvasUIRoot is looked up
 * again on every call rather than cached.
 */
using UnityEngine;
using Quarotor.Foundation;

/// <summary>
/// シーンをまたいで常駐するUIの置き場.
/// globalBoxCanvas(ポップアップ・読み込み中表示)とmainFunctionCanvas(メインメニュー)を持つ.
/// </summary>
public class GlobalBox : SingletonMonoBehaviour<GlobalBox>
{
	private Transform globalCanvas;
	private Transform mainFunctionCanvas;
	private LoadCircleUGUI loadPanel;

	/// <summary>全画面の上に出すポップアップ用キャンバス</summary>
	public Transform GlobalCanvas
	{
		get { return globalCanvas ?? (globalCanvas = transform.FindChild("globalBoxCanvas")); }
	}

	/// <summary>グローバルキャンバスのUIルート</summary>
	public Transform GlobalCanvasUIRoot
	{
		get { return GlobalCanvas.FindChild("uiRoot"); }
	}

	/// <summary>メインメニューのキャンバス</summary>
	public Transform MainFunctionCanvas
	{
		get { return mainFunctionCanvas ?? (mainFunctionCanvas = transform.FindChild("mainFunctionCanvas")); }
	}

	/// <summary>読み込み中のくるくる</summary>
	public LoadCircleUGUI LoadPanel
	{
		get { return loadPanel ?? (loadPanel = GlobalCanvas.FindChild("LoadCircle").GetComponent<LoadCircleUGUI>()); }
	}

	private void Awake()
	{
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
}
