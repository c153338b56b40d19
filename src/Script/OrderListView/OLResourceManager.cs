/*
 * Loads asset bundles for the order list: the tutorial operator sprite, and the reward icons of
 * one order. Each load is a start call followed by a finished check that is polled until it
 * succeeds. Both kinds share bundlePathList and the bundle manager's loader list, so starting one
 * replaces the paths the other's check reads. Icons stay cached by kind and id until ReleaseIcon
 * unloads their textures, and StartPreloadIcons calls ReleaseIcon before every new load.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

/// <summary>
/// 指令一覧のリソース管理
/// 指令の概要を見る時に報酬品のアイコンを読み込み、閉じた時に解放する。チュートリアルのオペレーター画像も読み込む
/// </summary>
public class OLResourceManager : MonoBehaviour
{
	private AssetBundlesManager bundleManager;

	// 読み込み中のバンドルパス
	private List<string> bundlePathList = new List<string>();

	// 報酬品のアイコン
	private List<ItemIconImage> itemIconImage = new List<ItemIconImage>();

	// チュートリアルのオペレーター画像
	private Sprite operatorImg;

	private void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
	}

	/// <summary>
	/// チュートリアルのオペレーター画像の読み込みを始める
	/// </summary>
	public void StartPreloadOperator()
	{
		bundlePathList = new List<string>();
		bundlePathList.Add(CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal));
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// オペレーター画像の読み込みが終わったか
	/// </summary>
	public bool IsPreloadOperatorFinished()
	{
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success)
		{
			return false;
		}
		// Takes the first Sprite of the single operator bundle. The loader list is released right
		// after, so this read happens only on Success.
		operatorImg = bundleManager.LoaderList[bundlePathList[0]].GetBundleAssets<Sprite>()[0];
		bundleManager.ReleaseLoaderList();
		return true;
	}

	public Sprite GetTutorialSprite()
	{
		return operatorImg;
	}

	/// <summary>
	/// 指令の報酬品のアイコンの読み込みを始める
	/// </summary>
	public void StartPreloadIcons(OrderInfo info)
	{
		ReleaseIcon();
		bundlePathList = new List<string>();
		if (info.items == null)
		{
			return;
		}
		// Caps the icons at RewardDisplayMaxNum. For example, 5 items with a cap of 3 loads items
		// 0 to 2.
		for (int i = 0; i < info.items.Count && i < OLDefine.RewardDisplayMaxNum; i++)
		{
			bundlePathList.Add(OLDefine.BundlePathIcon + CommonRes.GetItemKindID(info.items[i].kind, info.items[i].id));
		}
		// With no items there is no load, and IsPreloadIconsFinished returns true at once.
		if (bundlePathList.Count > 0)
		{
			bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
		}
	}

	/// <summary>
	/// 報酬品のアイコンの読み込みが終わったか
	/// </summary>
	public bool IsPreloadIconsFinished(OrderInfo info)
	{
		if (bundlePathList.Count == 0)
		{
			return true;
		}
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success)
		{
			return false;
		}
		// Path i was built from items[i], so the same index maps each sprite back to its kind and
		// id. The info passed here must therefore be the one given to StartPreloadIcons.
		for (int i = 0; i < bundlePathList.Count; i++)
		{
			ItemIconImage icon = new ItemIconImage();
			icon.kind = info.items[i].kind;
			icon.id = info.items[i].id;
			icon.iconSprite = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
			itemIconImage.Add(icon);
		}
		// An empty path list makes later calls return true without adding duplicate icons.
		bundlePathList.Clear();
		bundleManager.ReleaseLoaderList();
		return true;
	}

	/// <summary>
	/// 報酬品のアイコン (読み込んでいなければnull)
	/// </summary>
	public Sprite GetIconSprite(int kind, int id)
	{
		// Returns the first cached icon that matches both kind and id.
		ItemIconImage icon = itemIconImage.Find(n => n.kind == kind && n.id == id);
		return icon != null ? icon.iconSprite : null;
	}

	/// <summary>
	/// 報酬品のアイコンを解放する
	/// </summary>
	public void ReleaseIcon()
	{
		foreach (ItemIconImage icon in itemIconImage)
		{
			if (icon.iconSprite != null)
			{
				// Unloads the sprite's texture itself.
				Resources.UnloadAsset(icon.iconSprite.texture);
			}
		}
		itemIconImage.Clear();
	}

	// アイテムアイコン格納クラス
	private class ItemIconImage
	{
		public int kind;
		public int id;
		public Sprite iconSprite;
	}
}
