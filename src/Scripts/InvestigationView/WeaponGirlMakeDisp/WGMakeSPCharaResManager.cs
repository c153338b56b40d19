/*
 * Preloads the sprites for the special weapon make screen from the make-line data held by the
 * InvestigationView on the same object. StartPreloadAssetBundles builds the bundle path list in a
 * fixed order and starts loading it. The order is an SD image then a banner for each recommended
 * character, then the optional purchase_make icon, then one icon per purchase_makesp item, then
 * one banner per gacha. IsPreloadFinished is polled until loading succeeds, then walks the same
 * data in the same order to fill the sprite lists. The data must stay unchanged between the two
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

public class WGMakeSPCharaResManager : MonoBehaviour
{
	AssetBundlesManager bundleManager;
	InvestigationView _InvestigationView;

	/// <summary>
    /// 特別武器部分のキャラクター情報
    /// </summary>
	class SPChara{
		//SDイメージ
		public Sprite charaSDSprite;
		//大バナー
		public Sprite charaBannerSprite;
	}
	//特別武器部分のキャラクター情報リスト
	List<SPChara> spCharas = new List<SPChara>();

	//特別武器作成ボタン
	List<Sprite>makeSpSprites = new List<Sprite>();

	//快速修理砲Icon
	public Sprite makeFastItemSprite;

	//ガチャバナー
	List<Sprite>sprGachaBanner = new List<Sprite>();

	List<string>assetNamesList = new List<string>();
	/// <summary>
	/// The order of entries here is what links each loaded bundle to its sprite list in
	/// IsPreloadFinished.
	/// </summary>
	List<string>bundlePathList = new List<string>();

	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static WGMakeSPCharaResManager Instance = null;

	// Use this for initialization
	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		// Requires an InvestigationView component on this same GameObject, since every other
		// method reads its wgMakeLineInfoData.
		_InvestigationView = GetComponent<InvestigationView>();	
		Instance = this;
	}

    //アセットバンドルを事前にロードする
	public void StartPreloadAssetBundles()
	{	
		//アセットバンドルリストを生成する
		//特別武器のキャラクター
		assetNamesList = new List<string>();
		bundlePathList = new List<string>();
		// Resetting the sprite lists here keeps a repeated preload from appending a second set
		// after the first.
		spCharas = new List<SPChara>();	
		makeSpSprites = new List<Sprite>();
		sprGachaBanner = new List<Sprite>();

		string assetName = string.Empty;
		string bundlePath = string.Empty;	

		//特別武器のSD絵
		for( int lineIndex = 0; lineIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++lineIndex ){
			//おすすめキャラのみ
			for( int recommIndex = 0; recommIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha[lineIndex].recommend.Length; ++recommIndex ){
				assetName = _InvestigationView.wgMakeLineInfoData.limited.gacha[lineIndex].recommend[recommIndex].img;
				assetName += "_sd";
				// For example, an img of "x01" gives asset "x01_sd" at
				// "/Images/Character/SD/x01_sd".
				bundlePath = "/Images/Character/SD/" + assetName;
				assetNamesList.Add( assetName );
				bundlePathList.Add( bundlePath );

				//特別武器のキャラ大バナー
				assetName = _InvestigationView.wgMakeLineInfoData.limited.gacha[lineIndex].recommend[recommIndex].img;
				assetName += "_Banner188x142_N";
				bundlePath = "/Images/Character/Banner188x142/" + assetName;
				assetNamesList.Add( assetName );
				bundlePathList.Add( bundlePath );				
			}
		}

		//零式携行保存術 [取得済み]
		if( _InvestigationView.wgMakeLineInfoData.purchase_make != null )
		{
			// Only the first element is used, so a non-null but empty purchase_make array throws
			// here.
			assetName = _InvestigationView.wgMakeLineInfoData.purchase_make[0].gno.ToString();
			bundlePath = CommonRes.GetShopIconBundlePath( _InvestigationView.wgMakeLineInfoData.purchase_make[0].gno );
			assetNamesList.Add( assetName );
			bundlePathList.Add( bundlePath );
		}

		//特別武器の鍛鋼合成術
		foreach( WGAddMakeSPItem makeSP in _InvestigationView.wgMakeLineInfoData.purchase_makesp ){
			assetName = "ShopIcon_" + makeSP.gno.ToString();
			bundlePath = CommonRes.GetShopIconBundlePath( makeSP.gno );
			assetNamesList.Add( assetName );
			bundlePathList.Add( bundlePath );
		}

		//ガチャバナー
		for( int lineIndex = 0; lineIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++lineIndex ){
			int id = _InvestigationView.wgMakeLineInfoData.limited.gacha[lineIndex].id;
			assetName = "banner_" + id;
			bundlePath = "/Images/Gacha/" + assetName;
			assetNamesList.Add( assetName );
			bundlePathList.Add( bundlePath );
		}

		//アセットバンドルをロードする
		bundleManager.LoadAssetBundles( bundlePathList.ToArray(), true );
	}

    //プリロードが終了したか
	public bool IsPreloadFinished()
	{
		// Any state other than Success returns false, so the caller keeps polling.
		ABDef.LoadState loadState = bundleManager.UpdateLoadState();
		if(loadState == ABDef.LoadState.Success){
			// The counter walks bundlePathList in the order it was built. For example, two gachas
			// with one and two recommends, a purchase_make entry and one purchase_makesp item give
			// characters at 0–5, the fast icon at 6, the make icon at 7 and banners at 8–9.
			int count = 0;
			//キャラ用
			for( int lineIndex = 0; lineIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++lineIndex ){
				for( int recommIndex = 0; recommIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha[lineIndex].recommend.Length; ++recommIndex ){
					SPChara spChara = new SPChara();
					// Only the first sprite in each bundle is kept.
					spChara.charaSDSprite = bundleManager.LoaderList[bundlePathList[count]].GetBundleAssets<Sprite>()[0];
					count++;
					spChara.charaBannerSprite = bundleManager.LoaderList[bundlePathList[count]].GetBundleAssets<Sprite>()[0];
					count++;
					spCharas.Add( spChara );
				}
			}

			if(_InvestigationView.wgMakeLineInfoData.purchase_make != null)
			{
				makeFastItemSprite = bundleManager.LoaderList[bundlePathList[count]].GetBundleAssets<Sprite>()[0];
				count++;
			}
			
			for( int lineIndex = 0; lineIndex < _InvestigationView.wgMakeLineInfoData.purchase_makesp.Length; ++lineIndex ){
				Sprite makeSPSprite = new Sprite();
				makeSPSprite = bundleManager.LoaderList[bundlePathList[count]].GetBundleAssets<Sprite>()[0];
				makeSpSprites.Add( makeSPSprite );
				count++;
			}

			for( int lineIndex = 0; lineIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++lineIndex ){
				Sprite gachaBannerSprite = new Sprite();
				gachaBannerSprite = bundleManager.LoaderList[bundlePathList[count]].GetBundleAssets<Sprite>()[0];
				sprGachaBanner.Add( gachaBannerSprite );
				count++;
			}

			// The loaders are released only after every sprite has been taken from them.
			bundleManager.ReleaseLoaderList();

			return true;
		}
		return false;
	}

    //アセットバンドルをアンロードする
	public void ReleaseImage()
	{
		//キャラAsset
		int charaIndex = 0;
		// Must run only after IsPreloadFinished has filled spCharas, since it indexes spCharas by
		// the same flat recommend count. The list entries stay in place; only their textures are
		// unloaded.
		for( int lineIndex = 0; lineIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++lineIndex ){
				for( int recommIndex = 0; recommIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha[lineIndex].recommend.Length; ++recommIndex ){
				if( spCharas[charaIndex].charaSDSprite != null){
					Resources.UnloadAsset( spCharas[charaIndex].charaSDSprite.texture );
				}
				charaIndex++;
			}
		}
		
		charaIndex = 0;
		for( int lineIndex = 0; lineIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha.Length; ++lineIndex ){
				for( int recommIndex = 0; recommIndex < _InvestigationView.wgMakeLineInfoData.limited.gacha[lineIndex].recommend.Length; ++recommIndex ){
				if( spCharas[charaIndex].charaBannerSprite != null){
					Resources.UnloadAsset( spCharas[charaIndex].charaBannerSprite.texture );
				}
				charaIndex++;
			}
		}

	}

    //指示したキャラクター情報リストのSDイメージ検索用
	public Sprite GetCharaSDSprite( int index )
	{
		// The index is the flat position across all recommends of all gachas in gacha order, and
		// an out-of-range index throws.
		return spCharas[index].charaSDSprite;
	}

    //指示したキャラクター情報リストの大バナー検索用
	public Sprite GetCharaBannerSprite( int index )
	{
		return spCharas[index].charaBannerSprite;
	}

    //指示した特別武器作成ボタンイメージ検索用
	public Sprite GetMakeSPSprite( int index )
	{
		return makeSpSprites[index];
	}

    //指示したガチャバナーイメージ検索用
	public Sprite GetGachaBannerSprite( int index )
	{
		return sprGachaBanner[index];
	}
}
