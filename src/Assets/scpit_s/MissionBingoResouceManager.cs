/*
 * Loads and holds the sprites for the mission bingo: one item icon per panel, plus the reward
 * unit's stand, SD and card images. The popup calls StartPreloadIcons once, then polls
 * IsPreloadIconsFinished with the same arguments until it returns true, and only then reads
 * sprites through the getters. Bundle paths are queued in a fixed order: panels first, then stand,
 * SD and card. The finish check reads them back by walking that same order with a running index.
 * ReleaseIcon unloads the textures of everything loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Foundation;
using UnityEngine.UI;
using Quarotor.Common.Network;

/// <summary>
/// ミッションビンゴリソース管理クラス
/// </summary>
public class MissionBingoResouceManager : MonoBehaviour
{
	#region public変数

	/// <summary>
	/// Set in Awake; if several instances wake, the last one wins.
	/// </summary>
	public static MissionBingoResouceManager Instance = null;
	#endregion

	#region private変数
	/// <summary>
	/// AssetBundlesManagerインスタンス格納先
	/// </summary>
	private AssetBundlesManager bundleManager;

	/// <summary>
	/// 立ち絵
	/// </summary>
	private Sprite unitStandImg;
    /// <summary>
    /// Filled in by IsPreloadIconsFinished; stays null until then.
    /// </summary>
    private Sprite unitSDImg;
    private Sprite unitCardImg;

	// loadHash取得のためのカウント
	private int index = 0;

	// パネル用のアイテムアイコン格納用
	private List<ItemIconImage> itemIconImage = new List<ItemIconImage>();

	// 事前読み込み用のバンドルパスリスト
	private List<string> bundlePathList = new List<string>();

	#endregion

	#region private関数

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	//--------------------------------------------------------------------------------
	private void Awake()
	{
		// The bundle manager is fetched once and used for every load and lookup.
		this.bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;

		Instance = this;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// アイコン読み込みを先に行う
	/// </summary>
	/// <param name="panelList">パネル情報リスト</param>
	/// <param name="cmpReward">完成報酬情報</param>
	//--------------------------------------------------------------------------------
	public void StartPreloadIcons(List<PanelInfo> panelList, Comp cmpReward)
	{
		string bundlePath = string.Empty;
		// Starts a fresh path list so paths from an earlier load are not read back by index.
		this.bundlePathList = new List<string>();
		// Textures from any previous load are unloaded before the icon list is replaced.
		ReleaseIcon();
		itemIconImage = new List<ItemIconImage>();

		//--------------------------------------------------------------------------------
		// アイテムアイコン情報ロード
		//--------------------------------------------------------------------------------
		for (int i = 0; i < panelList.Count; i++)
		{
			// One bundle per panel, in panel order, so panel i maps to bundlePathList[i].
			bundlePath = CommonRes.GetItemIconsBundlePath(panelList[i].type, panelList[i].id);
			bundlePathList.Add(bundlePath);
		}

		// 通常の立ち絵
		bundlePath = UnitDef.GetStandLibraryImagePath(UnitDef.UnitState.BadlyDamaged, cmpReward.img);
		// The stand image uses the BadlyDamaged state of the reward unit named by cmpReward.img.
		bundlePathList.Add(bundlePath);

        // SDデータ
        bundlePath = UnitDef.GetSDImagePath(cmpReward.img);
        bundlePathList.Add(bundlePath);

        // サムネイルカード
        bundlePath = UnitDef.GetThumbnailCardPath(UnitDef.UnitRank.Normal, cmpReward.img);
        bundlePathList.Add(bundlePath);

        // Queues every bundle in one call; completion is checked by IsPreloadIconsFinished.
        this.bundleManager.LoadAssetBundles(this.bundlePathList.ToArray(), true);
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// アイコン情報チェック
	/// </summary>
	/// <returns>読み込み完了フラグ</returns>
	//--------------------------------------------------------------------------------
	public bool IsPreloadIconsFinished(List<PanelInfo> panelList, Comp cmpReward)
	{
		// Polled once per call; only Success moves on, so the caller keeps calling until then.
		ABDef.LoadState loadState = this.bundleManager.UpdateLoadState();

		// Reads the first Sprite in each bundle, in the order the paths were queued.
		if (loadState == ABDef.LoadState.Success)
		{
			// Reset so the read-back restarts at the first path on each successful check.
			index = 0;

			for (int i = 0; i < panelList.Count; i++)
			{
				ItemIconImage info = new ItemIconImage();
				// Assumes panelList is the same list given to StartPreloadIcons; with 9 panels,
				// icons take indexes 0 to 8, then stand 9, SD 10 and card 11.
				info.iconSprite = this.bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
				info.itemID = panelList[i].id;
				index++;
				this.itemIconImage.Add(info);
			}

			// After the panel loop, index points at the stand image path.
			unitStandImg = this.bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
			index++;

            unitSDImg = this.bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
            index++;

            unitCardImg = this.bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
            index++;

            // Loader entries are dropped once their sprites have been taken, so a second
            // successful call would not find them.
            this.bundleManager.ReleaseLoaderList();

			return true;
		}

		// Any state other than Success, including failure, reads as not finished yet.
		return false;
	}


	//--------------------------------------------------------------------------------
	/// <summary>
	/// アイコン格納
	/// </summary>
	/// <param name="iconID">iconID</param>
	/// <returns>格納したアイコン</returns>
	//--------------------------------------------------------------------------------
	public Sprite GetIconSprite(int iconID)
	{
		// Takes the first icon with a matching item ID; if none was loaded, indexing the empty
		// result throws.
		List<ItemIconImage> ret = itemIconImage.FindAll(n => n.itemID == iconID);
		return ret[0].iconSprite;
	}

	//--------------------------------------------------------------------------------
	/// <summary>
	/// 立ち絵格納
	/// </summary>
	/// <returns>格納した立ち絵</returns>
	//--------------------------------------------------------------------------------
	public Sprite GetRewardUnit()
	{
		return this.unitStandImg;
	}

    /// <summary>
    /// Sd絵回収
    /// </summary>
    public Sprite GetRewardSDUnit()
    {
        return unitSDImg;
    }

    //--------------------------------------------------------------------------------
    /// <summary>
    /// カード格納
    /// </summary>
    /// <returns>格納したカード</returns>
    //--------------------------------------------------------------------------------
    public Sprite GetCard()
    {
        return this.unitCardImg;
    }

    /// <summary>
    /// アイコンを解放する
    /// </summary>
    /// <param name="iiiList">各アイコン格納用リスト</param>
    private void ReleaseIcon(List<ItemIconImage> iiiList)
	{
		// Unloads each icon's texture; null sprites are skipped.
		foreach (ItemIconImage image in iiiList)
		{
			if (image.iconSprite != null)
			{
				Resources.UnloadAsset(image.iconSprite.texture);
			}
		}
		// The three unit images are unloaded separately, each only if it was loaded.
		if (unitStandImg != null)
		{
			Resources.UnloadAsset(unitStandImg.texture);
		}
        if (unitCardImg != null)
        {
            Resources.UnloadAsset(unitCardImg.texture);
        }
        if (unitSDImg != null)
        {
            Resources.UnloadAsset(unitSDImg.texture);
        }
    }

    /// <summary>
    /// アイコンを解放する
    /// </summary>
    public void ReleaseIcon()
	{
		// Public entry used at the start of each preload and when the popup closes.
		this.ReleaseIcon(itemIconImage);
	}

	// アイテムアイコン格納クラス
	private class ItemIconImage
	{
		/// <summary>
		/// Panel item ID that GetIconSprite matches against.
		/// </summary>
		public int itemID;
		public Sprite iconSprite;
	}


	#endregion
}
