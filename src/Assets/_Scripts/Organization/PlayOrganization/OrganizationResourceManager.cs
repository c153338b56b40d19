/*
 * Preloads one banner sprite for each battalion unit that has data, plus one operator pose image,
 * from asset bundles, and hands the banners out by unit uid. StartPreloadAssetBundles reads the
 * Organization component's PvP or normal unit list and builds one bundle path per unit, adding the
 * operator path last. It then starts a single load of all of them. IsPreloadFinished is polled
 * until the load succeeds; it then walks the same list in the same order, so the unit list must
 * not change between the two calls. GetBannerSprite and GetTutorialStandSprite return null until
 * that has happened.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class OrganizationResourceManager : MonoBehaviour {
    /// <summary>
    /// Pairs a unit uid with its banner sprites; only index 0 of the list is ever filled or read.
    /// </summary>
    private class UnitBanner
    {
        public int uid = 0;

        public List<Sprite> unitBannerSprites = new List<Sprite>();
    }


    private AssetBundlesManager bundleManager;
    /// <summary>
    /// Filled by IsPreloadFinished and searched by uid in GetBannerSprite.
    /// </summary>
    private List<UnitBanner> unitBanner = new List<UnitBanner>();
    private Organization OrganizationView;
    public Sprite tutorialStand;

    private List<string> assetNamesList = new List<string>();
    /// <summary>
    /// One path per unit with non-null UnitData, in unit order, then the operator image path as the
    /// final entry.
    /// </summary>
    private List<string> bundlePathList = new List<string>();

    /// <summary>
    /// Set in Awake, so the most recently awakened instance wins; UnitInformationObj.MakePanel
    /// reaches this class through it.
    /// </summary>
    public static OrganizationResourceManager Instance = null;
    
    private void Awake()
    {
        bundleManager = AssetBundlesManager.Instance;
        // The Organization component must sit on the same GameObject, or every later call fails on
        // a null OrganizationView.
        OrganizationView = GetComponent<Organization>();
        Instance = this;
    }

    public void StartPreloadAssetBundles()
    {
        // Fresh lists each call, so a repeated preload does not append to the paths or banners of
        // the previous one.
        assetNamesList = new List<string>();
        bundlePathList = new List<string>();
        unitBanner = new List<UnitBanner>();

        string assetName = string.Empty;
        string bunbleName = string.Empty;


        if (OrganizationView.IsPvPBattalionMode)
        {
            int unitCount = OrganizationView.PvPBattalionUnits.Count;
            for (int i = 0; i < unitCount; i++)
            {
                // Units without UnitData add no path, so a path's index can differ from its unit's
                // index.
                if (OrganizationView.PvPBattalionUnits[i].UnitData != null)
                {
                    assetName = OrganizationView.PvPBattalionUnits[i].UnitData.img;
                    // The asset name is img, then "_Banner158x78", then the state suffix derived
                    // from hp and hp_max. The bundle path prefixes it with
                    // "/Images/Character/Banner158x78/".
                    assetName = assetName
                        + "_Banner158x78"
                        + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(OrganizationView.PvPBattalionUnits[i].UnitData.hp, OrganizationView.PvPBattalionUnits[i].UnitData.hp_max));

                    bunbleName = "/Images/Character/Banner158x78/" + assetName;

                    assetNamesList.Add(assetName);
                    bundlePathList.Add(bunbleName);
                }
            }
        }
        else
        {
            int unitCount = OrganizationView.BattalionUnits.Count;
            for (int i = 0; i < unitCount; i++)
            {
                if (OrganizationView.BattalionUnits[i].UnitData != null)
                {
                    assetName = OrganizationView.BattalionUnits[i].UnitData.img;
                    assetName = assetName
                        + "_Banner158x78"
                        + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(OrganizationView.BattalionUnits[i].UnitData.hp, OrganizationView.BattalionUnits[i].UnitData.hp_max));

                    bunbleName = "/Images/Character/Banner158x78/" + assetName;

                    assetNamesList.Add(assetName);
                    bundlePathList.Add(bunbleName);
                }
            }
        }

        // Appended after every unit path, so it is always the last entry, and IsPreloadFinished
        // reads it with the final index.
        bunbleName = CommonRes.GetOperatorImagePath(
CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap,
CommonRes.OperatorExpression.Smile);

        bundlePathList.Add(bunbleName);

        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }


    public bool IsPreloadFinished()
    {
        // Any state other than Success returns false, including a failed load, so the caller
        // simply keeps polling.
        ABDef.LoadState loadState = bundleManager.UpdateLoadState();
        if (loadState == ABDef.LoadState.Success)
        {
            // i advances only for units with UnitData, mirroring the skip in
            // StartPreloadAssetBundles. For units [A, null, B] the paths are [A, B, operator]. j=0
            // reads i=0, j=1 is skipped, j=2 reads i=1, and the tutorial stand reads i=2.
            int i = 0;

            if (OrganizationView.IsPvPBattalionMode)
            {
                int unitCount = OrganizationView.PvPBattalionUnits.Count;
                Sprite _tempSprite = null;
                for (int j = 0; j < unitCount; j++)
                {
                    UnitBanner _tempBanner = new UnitBanner();
                    if (OrganizationView.PvPBattalionUnits[j].UnitData != null)
                    {
                        _tempBanner.uid = OrganizationView.PvPBattalionUnits[j].UnitData.uid;
                        List<Sprite> _spriteList = new List<Sprite>();

                        // Takes the first Sprite found in that unit's bundle as its banner.
                        _tempSprite = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
                        _spriteList.Add(_tempSprite);
                        i++;

                        _tempBanner.unitBannerSprites = _spriteList;
                        unitBanner.Add(_tempBanner);
                    }
                }
            }
            else
            {
                int unitCount = OrganizationView.BattalionUnits.Count;
                Sprite _tempSprite = null;
                for (int j = 0; j < unitCount; j++)
                {
                    UnitBanner _tempBanner = new UnitBanner();
                    if (OrganizationView.BattalionUnits[j].UnitData != null)
                    {
                        _tempBanner.uid = OrganizationView.BattalionUnits[j].UnitData.uid;
                        List<Sprite> _spriteList = new List<Sprite>();

                        _tempSprite = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
                        _spriteList.Add(_tempSprite);
                        i++;

                        _tempBanner.unitBannerSprites = _spriteList;
                        unitBanner.Add(_tempBanner);
                    }
                }
            }

            tutorialStand = bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
            // Runs only after every LoaderList lookup, because those lookups depend on the loaders
            // this call releases.
            bundleManager.ReleaseLoaderList();

            return true;
        }
        return false;
    }


    public Sprite GetBannerSprite(UnitInformationObj unit)
    {
        // unit.UnitData must be non-null. If several banners share a uid the first one wins; if
        // none match, null is returned.
        List<UnitBanner> result = unitBanner.FindAll(b => b.uid == unit.UnitData.uid);
        
        Sprite sprite = null;
        if (result.Count > 0)
        {
            sprite = result[0].unitBannerSprites[0];
        }

        return sprite;
    }

    
    public Sprite GetBannerSprite(PvPUnitInformationObj unit)
    {
        List<UnitBanner> result = unitBanner.FindAll(b => b.uid == unit.UnitData.uid);
        
        Sprite sprite = null;
        if (result.Count > 0)
        {
            sprite = result[0].unitBannerSprites[0];
        }
        
        return sprite;
    }

    /// <summary>
    /// Null until IsPreloadFinished has returned true.
    /// </summary>
    public Sprite GetTutorialStandSprite()
    {
        return tutorialStand;
    }
}
