/*
 * Loads the home room's furniture sprites from asset bundles and applies them to six renderers.
 * StartPreload queues one bundle per non-empty image and starts loading.
 * IsAutoSetOnPreloadFinished is then polled until it returns true, applying the sprites on
 * success. The first instance survives scene changes, and a later copy destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;

/// <summary>
/// 鎮守府(ホーム)の家具の表示.
/// 設置中の家具(壁・床・机・窓・飾り・棚)の画像をアセットバンドルから読み込み、それぞれのSpriteRendererに貼る.
/// 模様替え画面(RearrangeRoomView)へはそのまま持っていくので、シーンをまたいで残る(残さない時はHomeViewが破棄する).
/// </summary>
public class HomeFurnituresSetting : SingletonMonoBehaviour<HomeFurnituresSetting>
{
    private const string BundlePathFurniture = "/Images/Furniture/";

    [SerializeField]
    private SpriteRenderer sprWall = null;
    [SerializeField]
    private SpriteRenderer sprFloor = null;
    [SerializeField]
    private SpriteRenderer sprDesk = null;
    [SerializeField]
    private SpriteRenderer sprWindow = null;
    [SerializeField]
    private SpriteRenderer sprDeco = null;
    [SerializeField]
    private SpriteRenderer sprChest = null;

    private AssetBundlesManager bundleManager;

    // 読み込み中の家具: バンドルパスと貼る先
    private Dictionary<string, SpriteRenderer> loadList = new Dictionary<string, SpriteRenderer>();

    /// <summary>
    /// A second copy created by a scene reload destroys itself, so the instance already carrying
    /// furniture stays.
    /// </summary>
    private void Awake()
    {
        // 前のシーンから持ってきた家具があれば、そちらを使う
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
    }

    /// <summary>
    /// 家具の画像の読み込み開始
    /// </summary>
    public void StartPreload(HomeFurnitures furnitures)
    {
        // Clears any pending load before queuing a new set.
        loadList.Clear();
        if (furnitures != null)
        {
            AddLoad(furnitures.wall_img, sprWall);
            AddLoad(furnitures.floor_img, sprFloor);
            AddLoad(furnitures.desk_img, sprDesk);
            AddLoad(furnitures.window_img, sprWindow);
            AddLoad(furnitures.deco_img, sprDeco);
            AddLoad(furnitures.chest_img, sprChest);
        }
        if (loadList.Count > 0)
        {
            bundleManager.LoadAssetBundles(new List<string>(loadList.Keys).ToArray(), true);
        }
    }

    private void AddLoad(string img, SpriteRenderer target)
    {
        if (string.IsNullOrEmpty(img))
        {
            return;
        }
        // The key is the full bundle path built from the folder prefix and the image name.
        loadList[BundlePathFurniture + img] = target;
    }

    /// <summary>
    /// 読み込みが終わっていれば家具の画像を貼ってtrueを返す
    /// </summary>
    public bool IsAutoSetOnPreloadFinished()
    {
        // With nothing queued, it reports done at once.
        if (loadList.Count <= 0)
        {
            return true;
        }
        if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success)
        {
            return false;
        }
        foreach (KeyValuePair<string, SpriteRenderer> load in loadList)
        {
            // Each renderer receives the first Sprite found in its loaded bundle.
            load.Value.sprite = bundleManager.LoaderList[load.Key].GetBundleAssets<Sprite>()[0];
        }
        // Clearing the list and releasing the loaders makes later calls return true without
        // reapplying the sprites.
        loadList.Clear();
        bundleManager.ReleaseLoaderList();
        return true;
    }
}
