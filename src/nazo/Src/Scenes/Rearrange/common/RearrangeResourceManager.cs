/*
 * Loads the rearrange scene's assets through the shared asset bundle manager in start-and-poll
 * pairs. A Start method queues bundles. The matching Is method reads the manager's single overall
 * load state and, on success, copies the assets into fields that the getters return. Clerk voices,
 * two clerk stand images and furniture thumbnails each follow this pattern. ClearMemory unloads
 * the held textures and clips, then drops the bundle manager and the static instance.
 */
using System;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using UnityEngine;

public class RearrangeResourceManager : MonoBehaviour
{
	private const string BaseClerkStandPath = "/Images/Character/Stand/";
	private const string BaseClerkVoicePath = "/Voices/sales_voices/";
	private const string BaseFurniturePath = "images/furniture/";
	private const string BaseFurnitureThumbPath = "/Images/FurnitureThumb/";

	/// <summary>
	/// Set in Awake and cleared in ClearMemory; the most recently awakened component wins.
	/// </summary>
	public static RearrangeResourceManager Instance = null;

	/// <summary>
	/// Values index ImageClerkBundlePaths and ImageClerkAssetPaths, so Default (0) maps to clerk_01
	/// and Smile (1) maps to clerk_02.
	/// </summary>
	enum SalesClerk
	{
		Default,
		Smile,
		Embarassed,
		Bared,
		NumOfTypes
	}

	/// <summary>
	/// Voice (0) selects the single entry of VoiceBundlePaths.
	/// </summary>
	enum BundleIndex
	{
		Voice,
		ClerkNormal,
		ClerkSmile,
		ClerkEmbarrassed,
		ClerkBared
	}
	private Quarotor.Common.Resource.AssetBundlesManager bundleManager;
	private readonly string[] VoiceBundlePaths = {
		"/Voices/salesclerk_voices/salesclerk_usualy_voice"
	};
	private readonly string[] ImageClerkBundlePaths = {
		"/Images/Character/Stand/clerk_01",
		"/Images/Character/Stand/clerk_02",
		"/Images/Character/Stand/clerk_03",
		"/Images/Character/Stand/clerk_04",
	};
	private readonly string[] ImageClerkAssetPaths = {
		"clerk_01",
		"clerk_02",
		"clerk_03",
		"clerk_04"
	};
	/// <summary>
	/// Parallel to BundleThumbNames: the same index gives an asset name and the bundle path built
	/// from it.
	/// </summary>
	private string[] AssetThumbNames;
	private string[] BundleThumbNames;

	// ロードしたオブジェクトを保持します。
	private AudioClip[] voicesSalesClerk;
	private Sprite imageSalesClerkDefault;
	private Sprite imageSalesClerkSmiled;

	private Dictionary<string, Sprite> imageFurnitureThumbs;

	// 初期化処理
	void Awake()
	{
		bundleManager = Quarotor.Common.Resource.AssetBundlesManager.Instance;
		Instance = this;
	}

	public void StartPreloadVoices()
	{
		// Cleared first so that GetVoicesSalesClerk returns null until IsLoadVoices reports
		// success.
		voicesSalesClerk = null;
		bundleManager.LoadAssetBundles (VoiceBundlePaths, true);

	}

	public bool IsLoadVoices()
	{
		Quarotor.Common.Resource.ABDef.LoadState loadState = bundleManager.UpdateLoadState ();

		if (loadState == ABDef.LoadState.Success) {

			// LoaderList is keyed by the same path passed to LoadAssetBundles; every AudioClip in
			// that bundle is taken.
			voicesSalesClerk = bundleManager.LoaderList [VoiceBundlePaths [(int)BundleIndex.Voice]].GetBundleAssets<AudioClip> ();
			DebugEx.Log("店員全ボイスロード完了");
			return true;
		}
		return false;
	}
		

	public void StartPreloadClerkImages()
	{
		imageSalesClerkDefault = null;
		imageSalesClerkSmiled = null;

		List<string> bundlePath = new List<string> ();
		// Only the Smile and Default bundles are requested here.
		bundlePath.Add (ImageClerkBundlePaths [(int)SalesClerk.Smile]);
		bundlePath.Add (ImageClerkBundlePaths [(int)SalesClerk.Default]);

		bundleManager.LoadAssetBundles (bundlePath.ToArray(), true);
	}

	public bool IsPreloadClerkSmile()
	{
		Quarotor.Common.Resource.ABDef.LoadState loadState = bundleManager.UpdateLoadState ();

		if (loadState == ABDef.LoadState.Success) {

			// Each asset name is the last segment of its bundle path.
			imageSalesClerkDefault = bundleManager.LoaderList [ImageClerkBundlePaths [(int)SalesClerk.Default]].GetAsset<Sprite> (ImageClerkAssetPaths [(int)SalesClerk.Default]);
			imageSalesClerkSmiled = bundleManager.LoaderList [ImageClerkBundlePaths [(int)SalesClerk.Smile]].GetAsset<Sprite> (ImageClerkAssetPaths [(int)SalesClerk.Smile]);
			DebugEx.Log("店員全ボイスロード完了");
			return true;
		}
		return false;
	}

	/// <summary>
	/// リアレンジ用Bundleの家具サムネを登録
	/// </summary>
	/// <param name="thumbList">Thumb assetlist.</param>
	public void StartPreloadABThumbs(List<string> thumbList)
	{

		// A new dictionary each call drops sprites registered by an earlier call.
		imageFurnitureThumbs = new Dictionary<string, Sprite> ();

		AssetThumbNames = thumbList.ToArray();
		BundleThumbNames = new String[thumbList.Count];
		for(int i=0;i<thumbList.Count;++i)
		{
			// 取得したアセット名を、保持
			BundleThumbNames[i] = BaseFurnitureThumbPath + AssetThumbNames[i];
			DebugEx.Log("ロード開始...: " + BundleThumbNames[i]);
		}

		bundleManager.LoadAssetBundles(BundleThumbNames, true);

	}

	public bool IsPreloadABThumbs()
	{
		Quarotor.Common.Resource.ABDef.LoadState loadState = bundleManager.UpdateLoadState ();
		
		if (loadState == ABDef.LoadState.Success) {
			
			for(int i=0;i<BundleThumbNames.Length;++i)
			{
				// Dictionary.Add throws on a duplicate key. Names in thumbList must therefore be
				// unique, and this method must not be polled again after it has returned true.
				imageFurnitureThumbs.Add(AssetThumbNames[i], bundleManager.LoaderList [BundleThumbNames [i]].GetAsset<Sprite> (AssetThumbNames[i]));
				DebugEx.Log("家具ロード： " + BundleThumbNames [i]);
			}

			return true;
		}
		return false;
	}


	/// <summary>
	/// 店員のボイスを取得
	/// </summary>
	public AudioClip[] GetVoicesSalesClerk()
	{
		return voicesSalesClerk;
	}

	/// <summary>
	/// 店員のStand画像を取得
	/// </summary>
	public Sprite GetSpriteSalesClerkDefault()
	{
		return imageSalesClerkDefault;
	}

	/// <summary>
	/// 店員の笑顔Stand画像を取得
	/// </summary>
	public Sprite GetSpriteSalesClerkSmile()
	{
		return imageSalesClerkSmiled;
	}

	public Sprite GetThumbSprite(string key)
	{
		// Prefixes the key, so "12" finds the asset "thumbnail_12"; an unregistered key throws
		// KeyNotFoundException.
		return imageFurnitureThumbs["thumbnail_"+key];
	}
		
	// マネージャーのリリース
	public void Release()
	{
		// Asks the bundle manager to release its loaders; the asset fields here are left as they
		// are.
		bundleManager.ReleaseLoaderList ();
	}

	public void ClearMemory()
	{
		// Unloads the texture behind each registered thumbnail sprite before dropping the
		// dictionary.
		if (imageFurnitureThumbs != null && imageFurnitureThumbs.Count > 0) {
			
			foreach (var value in imageFurnitureThumbs.Values) {
				if (value != null)
					Resources.UnloadAsset (value.texture);
			}
			imageFurnitureThumbs.Clear ();
			imageFurnitureThumbs = null;
		}
		if (imageSalesClerkDefault != null) {
			Resources.UnloadAsset (imageSalesClerkDefault.texture);
			imageSalesClerkDefault = null;
		}
		if (imageSalesClerkSmiled != null) {
			Resources.UnloadAsset (imageSalesClerkSmiled.texture);
			imageSalesClerkSmiled = null;
		}
		if (voicesSalesClerk != null && voicesSalesClerk.Length > 0) {

			foreach (var window in voicesSalesClerk) {
				Resources.UnloadAsset (window);
			}
			voicesSalesClerk = null;
		}
		// Awake runs only once per component, so the Start and Is methods cannot be used on this
		// instance after this point.
		bundleManager = null;
		Instance = null;
		// Forces a garbage collection once every reference above has been dropped.
		GC.Collect ();
	}


}
