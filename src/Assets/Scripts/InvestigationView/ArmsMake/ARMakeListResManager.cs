/*
 * Loads one plan image per makeable weapon from asset bundles and hands them out by weapon id to
 * the plan list popup. StartPreloadAssetBundles queues a bundle path for each non-null arm whose
 * kind is nonzero. IsPreloadFinished is then polled until the load succeeds, and at that point it
 * pairs each loaded sprite with its weapon id. GetWeaponPlanSprite only works after that success,
 * and ReleaseImage unloads the textures afterwards. The instance registers itself in the static
 * Instance field on Awake.
 */
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Common.ResourceManager;

using UnityEngine;

public class ARMakeListResManager : MonoBehaviour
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

	// AssetBundleを借りてくるリスト
	private List<string>		assetNamesList = new List<string>();
	private List<string>		bundlePathList = new List<string>();

	// 武器情報
	private List<ArmsList>		armsList = new List<ArmsList>();

//--------------------------------------------------
//	プロパティ
//--------------------------------------------------

	public static ARMakeListResManager Instance = null;

//--------------------------------------------------
//	メソッド
//--------------------------------------------------

	private void Awake()
	{
		bundleManager		= Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_InvestigationView	= GetComponent<InvestigationView>();
		Instance			= this;
	}

	// 所持している武器リストをロードする
	public void StartPreloadAssetBundles()
	{
		// ロード用リストの作成
		assetNamesList	= new List<string>();
		bundlePathList	= new List<string>();
		// The lists are rebuilt on every preload, so entries from an earlier run are dropped.
		armsList		= new List<ArmsList>();							// 武器情報

		string basePath	= "/Images/WeaponPlan/";						// ベースのImagePath

		string releasePath	= string.Empty;
		string tempPath		= string.Empty;

		int	num = _InvestigationView.arMakeArmListData.arms.Length;

		for(int ii = 0; ii < num; ii++)
		{
			if(_InvestigationView.arMakeArmListData.arms[ii] != null)
			{
				// Arms with kind 0 get no bundle; ARMakePopupPlanList draws those with a local
				// failure template instead.
				if(_InvestigationView.arMakeArmListData.arms[ii].kind != 0)
				{
					releasePath	= basePath + _InvestigationView.arMakeArmListData.arms[ii].img;
					tempPath	= releasePath;

					// リストに追加
					assetNamesList.Add(releasePath);
					bundlePathList.Add(tempPath);
				}
			}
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
			// AssetBundleのデータを代入
			int	num			= _InvestigationView.arMakeArmListData.arms.Length;
			int arrayNum	= 0;

			for(int ii = 0; ii < num; ii++)
			{
					// 作成可能武器
					if(_InvestigationView.arMakeArmListData.arms[ii] != null && _InvestigationView.arMakeArmListData.arms[ii].kind != 0)
					{
						var tempArms = new ArmsList();
						tempArms.aid		= _InvestigationView.arMakeArmListData.arms[ii].id;
						// Takes the first Sprite found in that weapon's bundle.
						tempArms.armsSprite	= bundleManager.LoaderList[bundlePathList[arrayNum]].GetBundleAssets<Sprite>()[0];
						armsList.Add(tempArms);

						arrayNum++;
					}
			}

			bundleManager.ReleaseLoaderList();

			return true;
		}

		return false;
	}

	// 画像の初期化
	public void ReleaseImage()
	{
		ReleaseImage(armsList);
	}

	private void ReleaseImage(List<ArmsList> imgList)
	{
		foreach(var ii in imgList)
		{
			// Textures are unloaded, but the entries stay in armsList.
			if(ii.armsSprite != null)
				Resources.UnloadAsset(ii.armsSprite.texture);
		}
	}

	// リスト情報から対象のアイコンを取得する
	public Sprite GetWeaponPlanSprite(int armID)
	{
		Sprite retSprite = null;

		var weaponPlanData	= armsList.FindAll(item => item.aid == armID);

		// If several entries share the id, the first one wins; an id with no entry leaves the list
		// empty, and the [0] index throws.
		retSprite	= weaponPlanData[0].armsSprite;

		return retSprite;
	}

	private class ArmsList
	{
		public int	aid;
		public Sprite armsSprite;
	}
}
