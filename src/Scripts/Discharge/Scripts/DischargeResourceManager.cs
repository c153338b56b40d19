/*
 * Loads the banner sprites shown for units about to be discharged and hands them to the discharge
 * screen by unit id. Awake caches the bundle manager and the sibling DischargePopup, and publishes
 * the static Instance. StartPreloadAssetBundles then requests one bundle per distinct unit.
 * IsPreloadFinished is polled until loading succeeds and fills the banner list, so GetBannerSprite
 * only returns sprites after that point.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.Resource;

#pragma warning disable 0168	//	未使用変数の警告

/// <summary>
/// 除隊画面に必要なリソースを管理するクラス
/// </summary>
public class DischargeResourceManager : MonoBehaviour {
    /// <summary>
    /// バナー管理情報クラス
    /// </summary>
    private class UnitBanner {
        public int uid;
        /// <summary>
        /// Holds one sprite per unit, as built in IsPreloadFinished; GetBannerSprite reads element
        /// 0.
        /// </summary>
        public List<Sprite> unitBannerSprites = new List<Sprite>();
    }

    AssetBundlesManager bundleManager = null;
    DischargePopup DischargePopupView;


    /// <summary>
    /// Filled by IsPreloadFinished in memberList order and searched by uid in GetBannerSprite.
    /// </summary>
    List<UnitBanner> unitBanner = new List<UnitBanner>();
    /// <summary>
    /// 除隊予定ユニットのinfo情報を保持するリスト
    /// </summary>
    List<BattalionMember> memberList = new List<BattalionMember>();
    /// <summary>
    /// assetName保持のリスト
    /// </summary>
    List<string> assetNamesList = new List<string>();
    /// <summary>
    /// バンドルのパス保持のリスト
    /// </summary>
    List<string> bundlePathList = new List<string>();

    /// <summary>
    /// 本クラスのインスタンス
    /// </summary>
    public static DischargeResourceManager Instance = null;


    void Awake() {
        bundleManager = AssetBundlesManager.Instance;
        DischargePopupView = GetComponent<DischargePopup>();
        Instance = this;
    }

    /// <summary>
    /// アセットロードを開始します。
    /// </summary>
    public void StartPreloadAssetBundles() {
        string spriteName = string.Empty;
        string bundleName = string.Empty;

        // DischargePopupView.UnitJSONData must be set before this call. A uid already in
        // memberList is skipped, so dis_list uids 5, 7, 5 give memberList 5 and 7, one bundle
        // request each.
        foreach (BattalionMember mem in DischargePopupView.UnitJSONData.dis_list) {                      //	除隊予定ユニットのinfo情報を保持する
            //  除隊予定ユニット情報がリストに無い場合は格納する
            List<BattalionMember> memList = memberList.FindAll((BattalionMember b) => { return b.uid == mem.uid; });
            if (memList.Count <= 0) {
                memberList.Add(mem);
            }
        }
        //  アセットのロード開始
        //  pathの情報では非同期になるので、ここでpathを保持 
        for (int count = memberList.Count, i = 0; i < count; i++) {
            // The name is img, the fixed size tag, and a suffix taken from the state that hp
            // against hp_max gives. For img "A" the path is
            // "/Images/Character/Banner158x78/A_Banner158x78" followed by that suffix.
            spriteName = memberList[i].img + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(memberList[i].hp, memberList[i].hp_max));
            bundleName = "/Images/Character/Banner158x78/" + spriteName;
            // Both lists are appended in the same step as memberList index i, so bundlePathList[i]
            // is the bundle for memberList[i]; IsPreloadFinished relies on this alignment.
            assetNamesList.Add(spriteName);
            bundlePathList.Add(bundleName);
        }
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    /// <summary>
    /// ロード完了しているかを確認する
    /// </summary>
    /// <returns>完了しているか</returns>
    public bool IsPreloadFinished() {
        // Polled by the caller; any state other than Success, a failed load included, returns
        // false and builds nothing.
        ABDef.LoadState state = bundleManager.UpdateLoadState();
        if (state == ABDef.LoadState.Success) {
            //  生成処理
            int loadMAX = memberList.Count;
            int bundleCount = 0;
            Sprite targetSprite = null;

            //	バナー画像
            for (int i = 0; i < loadMAX; ++i) {
                List<Sprite> tmpSpriteList = new List<Sprite>();

                var tmpBanner = new UnitBanner();
                tmpBanner.uid = memberList[i].uid;
                // bundleCount advances in step with i, so it picks the path for memberList[i], and
                // the first Sprite in that bundle becomes the banner.
                targetSprite = bundleManager.LoaderList[bundlePathList[bundleCount]].GetBundleAssets<Sprite>()[0];
                tmpSpriteList.Add(targetSprite);
                ++bundleCount;
                tmpBanner.unitBannerSprites = tmpSpriteList;

                unitBanner.Add(tmpBanner);
            }
            //  使用済ローダーリストからローダを解放
            bundleManager.ReleaseLoaderList();
            return true;
        }
        return false;
    }

    #region SpriteGetter
    //	除隊画面GUIで使用

    /// <summary>
    /// バナー画像を取得します 
    /// </summary>
    /// <param name="unit">ユニット情報</param>
    /// <returns>バナー画像</returns>
    public Sprite GetBannerSprite(UnitInformationLongObj unit) {
        // Matches on unit.Data.uid and takes the first match. The result is null when no banner
        // for that uid was loaded, for example before IsPreloadFinished has returned true.
        var fil = unitBanner.FindAll((UnitBanner b) => { return b.uid == unit.Data.uid; });
        Sprite bannerSp = null;
        if (fil.Count > 0) {
            bannerSp = fil[0].unitBannerSprites[0];
        }
        return bannerSp;
	}
    #endregion
}
