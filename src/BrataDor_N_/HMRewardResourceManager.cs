/*
 * Loads reward icon bundles through the shared AssetBundlesManager and maps each bundle name to
 * its first Sprite. Awake publishes this object in the static Instance. Callers start a load with
 * StartPreloadABIcons and poll IsPreloadABIcons each frame until it returns true. They then read
 * icons with GetDicIcon, and finally call Release and ClearMemory.
 */
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using System;
using System.Collections.Generic;
using UnityEngine;

public class HMRewardResourceManager : MonoBehaviour
{
	private void Awake()
	{
		this.bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		HMRewardResourceManager.Instance = this;
	}

	public void StartPreloadABIcons(List<string> bundleNames_)
	{
		this.bundleNames = bundleNames_.ToArray();
		this.bundleManager.LoadAssetBundles(bundleNames_.ToArray(), true);
	}

	/// <summary>
	/// Each true result rebuilds the dictionary from bundleNames, so a name listed twice makes Add
	/// throw.
	/// </summary>
	public bool IsPreloadABIcons()
	{
		ABDef.LoadState loadState = this.bundleManager.UpdateLoadState();
		if (loadState == ABDef.LoadState.Success)
		{
			this.imagesIconDic = new Dictionary<string, Sprite>();
			DebugEx.Log("ロード完了時バンドル長：" + this.bundleNames.Length);
			for (int i = 0; i < this.bundleNames.Length; i++)
			{
				DebugEx.Log(string.Concat(new object[]
				{
					"辞書追加[",
					i,
					"]：",
					this.bundleNames[i]
				}));
				this.imagesIconDic.Add(this.bundleNames[i], this.bundleManager.LoaderList[this.bundleNames[i]].GetBundleAssets<Sprite>()[0]);
			}
			return true;
		}
		return false;
	}

	public Sprite GetIcon(int type)
	{
		// type is 1-based: type 1 returns element 0.
		return this.imagesIcon[type - 1];
	}

	public Sprite GetDicIcon(string key)
	{
		return this.imagesIconDic[key];
	}

	public void DBGDictionary()
	{
		DebugEx.Log("セット前辞書サイズ: " + this.imagesIconDic.Count);
		int num = 0;
		foreach (KeyValuePair<string, Sprite> current in this.imagesIconDic)
		{
			DebugEx.Log(string.Concat(new object[]
			{
				"セット前辞書キー[",
				num,
				"]: ",
				current.Key
			}));
			num++;
		}
	}

	public void Release()
	{
		this.bundleManager.ReleaseLoaderList();
	}

	public void ClearMemory()
	{
		// Clears the static Instance as well, so HMRewardDataRow must not look up icons after this
		// call.
		this.imagesIconDic = null;
		this.imagesIcon = null;
		this.bundleManager = null;
		this.bundleNames = null;
		HMRewardResourceManager.Instance = null;
		GC.Collect();
	}

	public static HMRewardResourceManager Instance = null;

	private AssetBundlesManager bundleManager;

	private Sprite[] imagesIcon;

	private string[] bundleNames;

	private Dictionary<string, Sprite> imagesIconDic;

	private enum Type
	{
		Fuel,
		Amm,
		Steel,
		Item,
		Chara,
		Arms,
		Vehicle,
		Armor,
		Fitment,
		Equip,
		Plant,
		Other,
		Count
	}
}
