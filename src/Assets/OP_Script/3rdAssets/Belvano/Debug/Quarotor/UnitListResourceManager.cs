/*
 * Preloads banner sprites for the unit list and serves them by unit uid. StartPreloadAssetBundles
 * keeps one member per uid from the UnitList view's data, builds one bundle path per member and
 * starts an asset bundle load. IsPreloadFinished is then polled until loading succeeds, at which
 * point it caches the first sprite of each bundle. GetBannerSprite reads that cache afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class UnitListResourceManager : MonoBehaviour {

	private AssetBundlesManager bundleManager;
	private UnitList UnitListView;

	public static UnitListResourceManager Instance = null;

	private class UnitBanner
	{
		public int uid;//どのユニットの立ち絵なのか分からんけん
		public List<Sprite> unitBannerSprites = new List<Sprite>();
	}
	private List<UnitBanner> unitBanner = new List<UnitBanner>();

	private List<BattalionMember> memberList = new List<BattalionMember>();
	private List<string> assetNamesList = new List<string>();
	private List<string> bundlePathList = new List<string> ();

	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		UnitListView = this.GetComponent<UnitList>();
		Instance = this;
	}

	public void StartPreloadAssetBundles()
	{
		assetNamesList = new List<string>();
		bundlePathList = new List<string>();
		unitBanner = new List<UnitBanner> ();
		memberList = new List<BattalionMember> ();
		String assetPath = String.Empty; 
		String bundlePath = String.Empty; 

		foreach (var mem in UnitListView.UnitJSONData.ownlist_chara.member) {
			// Only the first member seen for each uid is kept, so a duplicate uid never gets a
			// second bundle path or banner.
			List<BattalionMember> member = memberList.FindAll(b => b.uid == mem.uid);
			if (member.Count <= 0) {
				memberList.Add(mem);
			}
		}

		for (int i = 0, count = memberList.Count; i < count; i++) 
		{
			assetPath = memberList [i].img;
            // The asset name is img, then "_Banner188x142", then the suffix for the state derived
            // from hp and hp_max, so the banner loaded follows the member's current HP state.
            assetPath = assetPath + "_Banner188x142" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(memberList [i].hp, memberList [i].hp_max));
			bundlePath = "/Images/Character/Banner188x142/" + assetPath;
			
			assetNamesList.Add (assetPath);
			bundlePathList.Add(bundlePath);
		}
		
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	public bool IsPreloadFinished()
	{
		ABDef.LoadState loadResult = bundleManager.UpdateLoadState();
		if (loadResult == ABDef.LoadState.Success) 
		{
			int dataNum = memberList.Count;
			int j = 0;
			Sprite sprite = null;
			for (int i = 0; i < dataNum; i++) {
				UnitBanner unitBannerData = new UnitBanner ();
				unitBannerData.uid = memberList [i].uid;
				List<Sprite> spriteData = new List<Sprite> ();
				// This relies on bundlePathList having one entry per memberList entry in the same
				// order, so j always equals i; only the first Sprite in each bundle is used.
				sprite = bundleManager.LoaderList [bundlePathList [j]].GetBundleAssets<Sprite> () [0];
				spriteData.Add (sprite);
				++j;
				unitBannerData.unitBannerSprites = spriteData;
				unitBanner.Add (unitBannerData);
			}
			// This runs only after every member's sprite has been copied into unitBanner.
			bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;//まだ読み込み中
	}

	//ユニットリストの立ち絵のみ取得
	public Sprite GetBannerSprite(UnitInfomationSmallObj unit){
		// Returns null when no banner matches the uid, which includes any call made before
		// preloading has succeeded.
		List<UnitBanner> uid = unitBanner.FindAll (b => b.uid == unit.UnitData.uid);
		Sprite returnSprite = null;
		if (uid.Count > 0) {
			returnSprite = uid [0].unitBannerSprites [0];
		}
		return returnSprite;
	}
}
