/*
 * Loads one SD sprite per non-null entry of the sibling InvestigationView's wgMakeCharaListData
 * through AssetBundlesManager and hands them out by image id. StartPreloadAssetBundles queues the
 * bundle paths, and IsPreloadFinished is polled until loading succeeds, then copies each sprite
 * into charaList and frees the loaders. GetSDCharaSprite reads that list and ReleaseImage unloads
 * its textures, so the preload must finish first.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.DataBase;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using Quarotor.Common.SDebug;

/// <summary>
/// 武器ちゃん製造画面　双変化リスト用のテクスチャを読み込んで管理
/// </summary>
public class WGMakeListResManager : MonoBehaviour
{
	public static WGMakeListResManager Instance = null;
	
	/// <summary>
	/// Pairs an entry's img value with its loaded sprite; cid holds img without the _sd suffix.
	/// </summary>
	private class CharaList {
		public string cid;
		public Sprite charaSprite;
	}
	
	private AssetBundlesManager bundleManager;
	private InvestigationView _InvestigationView;
	
	// 双変化リスト用画像（武器ちゃんのアイコン）
	private List<CharaList>	charaList = new List<CharaList>();
	private List<string>		assetNamesList = new List<string> ();
	// フォルダパスリスト
	private List<string>		bundlePathList = new List<string> ();
	
	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_InvestigationView = GetComponent<InvestigationView>();
		// Other scripts reach the manager through Instance, which stays null until this Awake runs
		// and is overwritten by any later instance.
		Instance = this;
	}
	
	/// <summary>
	/// テクスチャをAssetBundleで読み込む処理開始
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		//パス群をリセット
		assetNamesList = new List<string> ();
		bundlePathList = new List<string> ();
		charaList = new List<CharaList>();
		
		string keyName = string.Empty;
		string path = string.Empty;

		//置き場所情報指定
		int charaLength = _InvestigationView.wgMakeCharaListData.chara.Length;
		// Null entries are skipped, so bundlePathList holds one path per non-null entry in array
		// order. For img "abc" the path is /Images/Character/SD/abc_sd.
		for (int i = 0; i < charaLength; i++) {
			if(_InvestigationView.wgMakeCharaListData.chara[i]!=null){
				keyName = _InvestigationView.wgMakeCharaListData.chara[i].img;
				keyName+="_sd";
				path = "/Images/Character/SD/" + keyName;
				assetNamesList.Add(keyName);
				bundlePathList.Add(path);
			}
		}
		
		//AssetBundleの読込み開始指示.
		bundleManager.LoadAssetBundles (bundlePathList.ToArray() , true);
	}
	
	/// <summary>
	/// テクスチャ読込が終了したか
	/// </summary>
	/// <returns>true:読込終了</returns>
	public bool IsPreloadFinished()
	{
		//AssetBundleの読込・展開状態を取得.
		ABDef.LoadState loadState = bundleManager.UpdateLoadState ();
		
		//AssetBundleの読込が終了.
		if(loadState == ABDef.LoadState.Success)
		{
			//ロードした情報をlistに格納（たまたまだが、リストの順番は出力する順でロードされている）
			int charaLength = _InvestigationView.wgMakeCharaListData.chara.Length;
			int charaListCount = 0;
			for (int i = 0; i < charaLength; i++) {
				if(_InvestigationView.wgMakeCharaListData.chara[i]==null) continue;
				CharaList addCharaList = new CharaList();
				addCharaList.cid =_InvestigationView.wgMakeCharaListData.chara[i].img;
				// charaListCount advances only on non-null entries, matching the skips when the
				// paths were built, so it picks the path loaded for entry i; the first Sprite in
				// that bundle is taken.
				addCharaList.charaSprite = bundleManager.LoaderList[bundlePathList[charaListCount]].GetBundleAssets<Sprite>()[0];
				charaList.Add(addCharaList);
				charaListCount++;
			}
			
			//listの展開後にAssetBundleをメモリから解放してしまって問題無い.
			bundleManager.ReleaseLoaderList();
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// テクスチャの解放
	/// </summary>
	public void ReleaseImage(){
		ReleaseImage (charaList);
	}
	
	/// <summary>
	/// テクスチャの解放
	/// </summary>
	private void ReleaseImage(List<CharaList> imgList)
	{
		foreach (CharaList item in imgList) {
			// Only the texture behind each sprite is unloaded; charaList keeps its entries.
			if(item.charaSprite!=null)
				Resources.UnloadAsset(item.charaSprite.texture);
		}
	}
	
	/// <summary>
	/// キャラチップを返す
	/// </summary>
	public Sprite GetSDCharaSprite(string imgID){
		
		Sprite returnSprite = null;
		
		List<CharaList> findCharaList = new List<CharaList> ();
		findCharaList = charaList.FindAll (delegate(CharaList obj) {
			return obj.cid == imgID;
		});
		// If no entry has this id, FindAll returns an empty list and [0] throws
		// ArgumentOutOfRangeException, so only ids loaded by IsPreloadFinished may be asked for.
		returnSprite = findCharaList [0].charaSprite;
		
		return returnSprite;
	}
}
