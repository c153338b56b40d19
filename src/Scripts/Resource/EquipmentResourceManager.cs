/*
 * Preloads banner images for equipped characters and returns them by unit id. Awake stores the
 * bundle manager and exposes this component through the static Instance. StartPreloadAssetBundles
 * records members and starts the bundle load, and the caller then polls IsPreloadFinished until it
 * returns true. After that, GetBundleFaceImg looks up the sprite for a uid.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentResourceManager : MonoBehaviour
{
    public static EquipmentResourceManager Instance = null;

    private Quarotor.Common.Resource.AssetBundlesManager bundleManager;

    //ユニットIDと画像のリスト
    private List<UnitFaceImg> unitFace = new List<UnitFaceImg>();
    //BattalionUnit_Equip_Armsのリスト
    private List<BattalionUnit_Equip_Arms> memberList = new List<BattalionUnit_Equip_Arms>();
    private List<string> assetNamesList = new List<string>();    // アセット名のリスト.
    private List<string> bundlePathList = new List<string>();	 // バンドルパスのリスト.

    private class UnitFaceImg
    {
        public int id;
        public Sprite unitImg;
    }

    void Awake()
    {
        bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Resource.AssetBundlesManager>.Instance;
        Instance = this;
    }

    /// <summary>
    /// 装備実行開始.
    /// </summary>
    public void StartPreloadAssetBundles( List<BattalionUnit_Equip_Arms> equipList )
    {
        string iconName = string.Empty;
        string iconPath = string.Empty;

        foreach( BattalionUnit_Equip_Arms mem in equipList )
        {
            List<BattalionUnit_Equip_Arms> list = memberList.FindAll( (BattalionUnit_Equip_Arms b) => b.uid == mem.uid );
            // Adds only members with a uid not already recorded and a non-empty image name, across
            // all calls.
            if( list.Count <= 0 && mem.eq_chr_img != string.Empty )
            {
                memberList.Add( mem );
            }
        }

        // Builds a banner name and path for every recorded member, including ones from earlier
        // calls, and appends them to the path lists.
        for( int i=0, imax = memberList.Count; i < imax; i++ )
        {
            iconName = memberList[i].eq_chr_img;
            iconName = iconName + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.UnitState.None);
            iconPath = "/Images/Character/Banner158x78/"+iconName;
            assetNamesList.Add( iconName );
            bundlePathList.Add( iconPath );
        }

        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    /// <summary>
    /// 画像のダウンロードが終了しているか
    /// </summary>
    public bool IsPreloadFinished()
    {
        // ロード検知.
        Quarotor.Common.Resource.ABDef.LoadState state = bundleManager.UpdateLoadState();
        if (state == Quarotor.Common.Resource.ABDef.LoadState.Success)
        {
            int count = memberList.Count;
            int counter = 0;
            for (var i = 0; i < count; i++)
            {
                //ユニットIDと香盤を作る
                UnitFaceImg unit = new UnitFaceImg();
                unit.id = memberList[i].uid;
                // counter walks bundlePathList in step with memberList, pairing each member with
                // the path built at the same index.
                unit.unitImg = bundleManager.LoaderList[bundlePathList[counter]].GetBundleAssets<Sprite>()[0];
                counter++;
                unitFace.Add(unit);
            }
            bundleManager.ReleaseLoaderList();
            return true;
        }
        return false;
    }

    /// <summary>
    /// ユニットの画像を返す
    /// </summary>
    public Sprite GetBundleFaceImg( int uid )
    {
        List<UnitFaceImg> unit = unitFace.FindAll((UnitFaceImg u) => u.id==uid);
        // Returns the first match; a uid with no loaded image leaves the list empty and indexing
        // it throws.
        return unit[0].unitImg;
    }
}
