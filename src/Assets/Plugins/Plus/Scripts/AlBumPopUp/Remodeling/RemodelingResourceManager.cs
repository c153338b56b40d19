/*
 * Preloads banner sprites for the unit being remodeled in RemodelingPopup and for each distinct
 * material unit, then serves them by uid. StartPreloadAssetBundles builds parallel lists of asset
 * names and bundle paths and starts the load. IsPreloadFinished is then polled until the bundle
 * manager reports success. At that point it reads the first Sprite of each bundle in the same
 * order and stores it under the matching uid. The GetBannerSprite overloads answer lookups
 * afterward and return null for a uid that has no stored banner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.Resource;

public class RemodelingResourceManager : MonoBehaviour
{
	private AssetBundlesManager bundleManager = null;

	private RemodelingPopup PvPRemodelingPopupView = null;

	public static RemodelingResourceManager Instance = null;

	private List<UnitBanner> unitBanner = new List<UnitBanner>();

	private List<BattalionMember> memberList = new List<BattalionMember>();

	private List<string> assetNamesList = new List<string>();

	private List<string> bundlePathList = new List<string>();

	private void Awake()
	{
		this.bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		this.PvPRemodelingPopupView = base.GetComponent<RemodelingPopup>();
		RemodelingResourceManager.Instance = this;
	}

	public void StartPreloadAssetBundles()
	{
		string text = string.Empty;
		string text2 = string.Empty;
		// The name is img + "_Banner158x78" + a state suffix chosen from hp and hp_max, and the
		// path puts "/Images/Character/Banner158x78/" in front. The remodeled unit is added first,
		// so it sits at index 0 of bundlePathList.
		text = this.PvPRemodelingPopupView.RemodelingUnit.img;
		text += "_Banner158x78";
		text += UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(this.PvPRemodelingPopupView.RemodelingUnit.hp, this.PvPRemodelingPopupView.RemodelingUnit.hp_max));
		text2 = "/Images/Character/Banner158x78/" + text;
		this.assetNamesList.Add(text);
		this.bundlePathList.Add(text2);
		using (List<BattalionMember>.Enumerator enumerator = this.PvPRemodelingPopupView.UnitJSONData.mat_list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				BattalionMember mem = enumerator.Current;
				// Materials sharing a uid collapse into one memberList entry, so two copies of one
				// material load a single bundle and share one banner.
				List<BattalionMember> list = this.memberList.FindAll((BattalionMember b) => b.uid == mem.uid);
				if (list.Count <= 0)
				{
					this.memberList.Add(mem);
				}
			}
		}
		// The path for member j lands at index j + 1, and IsPreloadFinished depends on that order.
		for (int i = this.memberList.Count, j = 0; j < i; j++)
		{
			text = this.memberList[j].img;
			text += "_Banner158x78";
			text += UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(this.memberList[j].hp, this.memberList[j].hp_max));
			text2 = "/Images/Character/Banner158x78/" + text;
			this.assetNamesList.Add(text);
			this.bundlePathList.Add(text2);
		}
		this.bundleManager.LoadAssetBundles(this.bundlePathList.ToArray(), true);
	}

	public bool IsPreloadFinished()
	{
		// Any state other than Success returns false without building anything, so the caller
		// keeps polling.
		ABDef.LoadState loadState = this.bundleManager.UpdateLoadState();
		if (loadState == ABDef.LoadState.Success)
		{
			int count = this.memberList.Count;
			int index = 0;
			Sprite unitBannerSprite = null;
			RemodelingResourceManager.UnitBanner unitBanner = new RemodelingResourceManager.UnitBanner();
			unitBanner.uid = this.PvPRemodelingPopupView.RemodelingUnit.uid;
			List<Sprite> list = new List<Sprite>();
			// Index 0 is the remodeled unit's bundle, and only the first Sprite found in each
			// bundle is kept.
			unitBannerSprite = this.bundleManager.LoaderList[this.bundlePathList[index]].GetBundleAssets<Sprite>()[0];
			list.Add(unitBannerSprite);
			index++;
			unitBanner.unitBannerSprites = list;
			this.unitBanner.Add(unitBanner);
			for (int i = 0; i < count; i++)
			{
				unitBanner = new RemodelingResourceManager.UnitBanner();
				unitBanner.uid = this.memberList[i].uid;
				list = new List<Sprite>();
				unitBannerSprite = this.bundleManager.LoaderList[this.bundlePathList[index]].GetBundleAssets<Sprite>()[0];
				list.Add(unitBannerSprite);
				index++;
				unitBanner.unitBannerSprites = list;
				this.unitBanner.Add(unitBanner);
			}
			this.bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;
	}

	public Sprite GetBannerSprite(UnitInfomationMaterialObj unit)
	{
		return this.GetBannerSprite(unit.Data);
	}

	public Sprite GetBannerSprite(BattalionMember mem)
	{
		// Returns the first banner whose uid matches, or null when none matches.
		List<RemodelingResourceManager.UnitBanner> list = this.unitBanner.FindAll((RemodelingResourceManager.UnitBanner b) => b.uid == mem.uid);
		Sprite result = null;
		if (list.Count > 0)
		{
			result = list[0].unitBannerSprites[0];
		}
		return result;
	}

	public Sprite GetBannerSprite(MaterialPanel unit)
	{
		return this.GetBannerSprite(unit.Data);
	}

	private class UnitBanner
	{
		public int uid;

		public List<Sprite> unitBannerSprites = new List<Sprite>();
	}
}
