/*
 * Loads the image of the weapon produced by a make from an asset bundle and holds it for display.
 * StartPreloadAssetBundles unloads any previous image and queues the bundle only when the output
 * aid is positive. IsPreloadFinished is polled until the load succeeds, and then it keeps the
 * bundle's first sprite. GetWeaponPlanSprite returns that sprite, or null when no weapon image was
 * queued.
 */
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.ResourceManager;

using UnityEngine;
using UnityEngine.UI;

public class ARMakeResManager : MonoBehaviour
{
//--------------------------------------------------
//	パブリック定数
//--------------------------------------------------

//--------------------------------------------------
//	フィールド
//--------------------------------------------------

	// AssetBundlesManager
	private AssetBundlesManager		bundleManager;

 	// InvestigationViewスクリプトがアタッチされているオブジェクト(InvestigationViewDisp)
	private InvestigationView		_InvestigationView;

	// 武器製造確定武器画像
	private Sprite					armsSprite;

	// AssetBundleを借りてくるリスト
	private List<string>		assetNamesList = new List<string>();
	private List<string>		bundlePathList = new List<string>();

//--------------------------------------------------
//	プロパティ
//--------------------------------------------------

	public static ARMakeResManager Instance = null;

//--------------------------------------------------
//	メソッド
//--------------------------------------------------

	private void Awake()
	{
		bundleManager		= Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_InvestigationView	= GetComponent<InvestigationView>();
		Instance			= this;
	}

	public void StartPreloadAssetBundles()
	{
		// ロード用リストの作成
		assetNamesList	= new List<string>();
		bundlePathList	= new List<string>();

		// The previous result's texture is unloaded before a new load, so at most one image is
		// held at a time.
		ReleaseImage();

		string basePath	= "/Images/WeaponPlan/";						// ベースのImagePath

		string releasePath	= string.Empty;
		string tempPath		= string.Empty;

		// 武器画像取得
		if(_InvestigationView.arMakeOutputData.aid > 0)
		{
			// 作成が成功
			releasePath	= basePath + _InvestigationView.arMakeOutputData.img;
			tempPath	= releasePath;

			// リストに追加
			assetNamesList.Add(releasePath);
			bundlePathList.Add(tempPath);
		}

		// AssetBundleのロード
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	// プレロードしているか
	public bool IsPreloadFinished()
	{
		var loadState = bundleManager.UpdateLoadState();

		if(loadState == ABDef.LoadState.Success)
		{
			// This check is needed because no path is queued when nothing was made.
			if(bundlePathList.Count > 0)
				armsSprite	= bundleManager.LoaderList[bundlePathList[0]].GetBundleAssets<Sprite>()[0];

			bundleManager.ReleaseLoaderList();

			return true;
		}

		return false;
	}

	// 画像の初期化
	public void ReleaseImage()
	{
		ReleaseImage(armsSprite);
	}

	private void ReleaseImage(Sprite sp)
	{
		if(sp != null)
		{
			Resources.UnloadAsset(sp.texture);
			// Clears the field rather than sp; the only caller passes armsSprite itself.
			armsSprite	= null;
		}
	}

	// リスト情報から対象のアイコンを取得する
	public Sprite GetWeaponPlanSprite()
	{
		return armsSprite;
	}
}
