/*
 * Loads one sprite bundle at a time: an event banner button, an event main banner or a character's
 * SD image. It builds the bundle path and hands it to the shared `AssetBundlesManager`. Starting a
 * new load overwrites `bundlePath`, so only the latest load is read. `ClearMemory` unloads the
 * cached texture and clears `Instance`.
 */
using System;
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

/// <summary>
/// イベント画面のリソース管理.
/// イベントバナー・イベントメインの画像、復活させるキャラのSD画像をアセットバンドルから読み込む.
/// StartPreload～()で読み込みを始め、IsPreload()がtrueを返したらRelease()でローダーを開放し、GetAssetSprite()で画像を受け取る.
/// </summary>
public class EventResourceManager : MonoBehaviour {

	private const string BundlePathEvent = "/Images/Event/";
	private const string BannerBtnPrefix = "banner_";
	private const string EventMainBannerPrefix = "main_";
	private const string BundlePathSDCharacter = "/Images/Character/SD/";
	private const string SDSuffix = "_sd";

	public static EventResourceManager Instance = null;

	private AssetBundlesManager bundleManager;

	// 読み込み中のバンドル
	private string bundlePath = string.Empty;

	// 読み込んだ画像
	private Sprite assetSprite = null;

	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		Instance = this;
	}

	/// <summary>
	/// ホームのイベントバナーボタンの画像の読み込み開始
	/// </summary>
	public void StartPreloadBannerBtn(int eventID)
	{
		// For example, event ID 3 gives "/Images/Event/banner_3".
		StartPreload(BundlePathEvent + BannerBtnPrefix + eventID);
	}

	/// <summary>
	/// イベントメインポップアップのバナー画像の読み込み開始
	/// </summary>
	public void StartPreloadEventMainBanner(int eventID)
	{
		StartPreload(BundlePathEvent + EventMainBannerPrefix + eventID);
	}

	/// <summary>
	/// 復活させるキャラのSD画像の読み込み開始
	/// </summary>
	public void StartPreloadRecoverCharaSD(string img)
	{
		// The image name gets the "_sd" suffix, for example "abc" gives
		// "/Images/Character/SD/abc_sd".
		StartPreload(BundlePathSDCharacter + img + SDSuffix);
	}

	private void StartPreload(string path)
	{
		bundlePath = path;
		bundleManager.LoadAssetBundles(new string[] { bundlePath }, true);
	}

	/// <summary>
	/// 読み込みが終わったか. 終わっていれば画像を取り出しておく (読み込みを始めていなければ待つものはない)
	/// </summary>
	public bool IsPreload()
	{
		if (bundleManager.UpdateLoadState() == ABDef.LoadState.Success)
		{
			// An empty path means no load was started, so this returns true without touching
			// `assetSprite`.
			if (!string.IsNullOrEmpty(bundlePath))
			{
				// The loader must still exist here, which is why `Release` is called only after
				// this returns true.
				assetSprite = bundleManager.LoaderList[bundlePath].GetBundleAssets<Sprite>()[0];
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// 読み込んだ画像
	/// </summary>
	public Sprite GetAssetSprite()
	{
		return assetSprite;
	}

	// マネージャーのリリース
	public void Release()
	{
		bundleManager.ReleaseLoaderList();
	}

	public void ClearMemory()
	{
		if (assetSprite != null)
		{
			// Unloads the texture, drops the cached sprite and clears `Instance`, then forces a
			// garbage collection.
			Resources.UnloadAsset(assetSprite.texture);
			assetSprite = null;
		}
		Instance = null;
		GC.Collect();
	}
}
