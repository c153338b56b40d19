/*
 * Preloads banner sprites and voice clips for a replacement popup through the asset bundle
 * manager, then caches them for lookup by unit. Each Start method builds bundle paths from the
 * ReplacementPopup on the same GameObject and begins one batch load. The matching IsPreload method
 * is polled until the load reports Success, then reads the bundles back by index and releases the
 * loaders. Both Start methods replace the shared path list, so starting the other load before the
 * poll succeeds leaves the poll indexing the wrong paths. The getters return null when nothing
 * matching was cached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

public class ReplacementResourceManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until a component has awoken and then holds the most recently
    /// awoken one.
    /// </summary>
    public static ReplacementResourceManager Instance = null;

    AssetBundlesManager bundleManager;

    ReplacementPopup ReplacementPopupView;

    /// <summary>
    /// Appended to by IsPreloadFinished; GetBannerSprite returns the first entry whose uid matches.
    /// </summary>
    List<UnitBanner> unitBanner = new List<UnitBanner>();

    /// <summary>
    /// Not reset between preload calls, so members collected earlier are reloaded and skipped as
    /// duplicates later.
    /// </summary>
    List<BattalionMember> memberList = new List<BattalionMember>();

    List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();

    /// <summary>
    /// Parallel lists filled in the same order; IsPreloadFinished pairs path index i with the i-th
    /// uid it visits.
    /// </summary>
    List<string> assetNamesList = new List<string>();
    List<string> bundlePathList = new List<string>();

    void Awake()
    {
        this.bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;

        // The popup must sit on the same GameObject; every Start and IsPreload method dereferences
        // it.
        this.ReplacementPopupView = this.GetComponent<ReplacementPopup>();

        Instance = this;
    }

    /// <summary>
    /// Starts the preload asset bundles.
    /// </summary>
    public void StartPreloadAssetBundles()
    {

        this.assetNamesList = new List<string>();
        this.bundlePathList = new List<string>();

        string assetName = string.Empty;
        string bundlePath = string.Empty;

        // The battalion unit is added first so its path is index 0, an order IsPreloadFinished
        // depends on.
        if (this.ReplacementPopupView.BattalionUnit != null) {
            assetName = this.ReplacementPopupView.BattalionUnit.img;
            // For img "abc" the name is "abc_Banner158x78" plus the suffix for the unit's HP
            // state, and the path becomes "/Images/Character/Banner158x78/" followed by that name.
            assetName = assetName + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(this.ReplacementPopupView.BattalionUnit.hp, this.ReplacementPopupView.BattalionUnit.hp_max));
            bundlePath = "/Images/" + "Character" + "/" + "Banner158x78" + "/" + assetName;
            this.assetNamesList.Add(assetName);
            this.bundlePathList.Add(bundlePath);
        }

        if (this.ReplacementPopupView.IsPvPReplacement)
        {
            foreach (var mem in this.ReplacementPopupView.PvPUnitJSONData.ownlist_chara.member)
            {
                // A member whose uid is already collected, in this call or an earlier one, is
                // skipped; the battalion unit is not part of this check.
                List<BattalionMember> checkMember = memberList.FindAll(b => b.uid == mem.uid);
                if (checkMember.Count <= 0)
                {
                    memberList.Add(mem);
                }
            }
        }
        else
        {
            foreach (var mem in this.ReplacementPopupView.UnitJSONData.ownlist_chara.member)
            {
                List<BattalionMember> checkMember = memberList.FindAll(b => b.uid == mem.uid);
                if (checkMember.Count <= 0)
                {
                    memberList.Add(mem);
                }
            }
        }


        int memberCount = memberList.Count;

        // Covers every collected member, including those kept from earlier calls, so the path
        // count is battalion unit (0 or 1) plus memberList.Count.
        for (int i = 0; i < memberCount; i++)
        {
            assetName = memberList[i].img;
            assetName = assetName + "_Banner158x78" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(memberList[i].hp, memberList[i].hp_max));
            bundlePath = "/Images/" + "Character" + "/" + "Banner158x78" + "/" + assetName;
            this.assetNamesList.Add(assetName);
            this.bundlePathList.Add(bundlePath);

        }

        this.bundleManager.LoadAssetBundles(this.bundlePathList.ToArray(), true);
    }

    /// <summary>
    /// Check and save in entity
    /// </summary>
    public bool IsPreloadFinished()
    {
        // Any state other than Success returns false and leaves the cache unchanged, so the caller
        // keeps polling.
        ABDef.LoadState state = this.bundleManager.UpdateLoadState();

        if (state == ABDef.LoadState.Success)
        {
            int memberCount = memberList.Count;
            int i = 0;
            Sprite sprite = null;
            List<Sprite> spriteList = new List<Sprite>();
            UnitBanner unitBannerPanel;

            if (this.ReplacementPopupView.BattalionUnit != null)
            {
                unitBannerPanel = new UnitBanner();
                unitBannerPanel.uid = this.ReplacementPopupView.BattalionUnit.uid;

                // Only the first Sprite in each bundle is used; incrementing i shifts the member
                // loop to start at path 1.
                sprite = this.bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
                spriteList.Add(sprite);
                i++;

                unitBannerPanel.unitBannerSprites = spriteList;
                unitBanner.Add(unitBannerPanel);
            }

            // With a battalion unit and two members, paths 0, 1 and 2 become banners for the
            // battalion unit, member 0 and member 1.
            for (int j = 0; j < memberCount; j++)
            {
                unitBannerPanel = new UnitBanner();
                unitBannerPanel.uid = memberList[j].uid;

                // A fresh list per member keeps banners from sharing one sprite list.
                spriteList = new List<Sprite>();

                sprite = this.bundleManager.LoaderList[bundlePathList[i]].GetBundleAssets<Sprite>()[0];
                spriteList.Add(sprite);
                i++;

                unitBannerPanel.unitBannerSprites = spriteList;
                unitBanner.Add(unitBannerPanel);
            }

            // Loaders are released only after every sprite has been taken from them.
            this.bundleManager.ReleaseLoaderList();


            return true;
        }

        return false;
    }

    public void StartPreloadVoiceAssetBundles()
    {
        this.assetNamesList = new List<string>();
        this.bundlePathList = new List<string>();

        string assetName = string.Empty;
        string bundlePath = string.Empty;

        // Only one unit's voice is loaded: the PvP fixing unit in PvP replacements, otherwise the
        // regular fixing unit.
        if (this.ReplacementPopupView.IsPvPReplacement)
        {
            // The name is the voice's base name plus the voice-class name, converted using mrg;
            // the bundle path is the voice root path with that name appended.
            assetName = VoiceDef.GetVoiceAssetBaseName(this.ReplacementPopupView.PvPFixingUnit.Data.voice);
            assetName += VoiceDef.VoiceClass._usualy_voice;
            assetName = VoiceDef.ConvertAssetBaseName(assetName, this.ReplacementPopupView.PvPFixingUnit.Data.mrg);
            bundlePath = VoiceDef.GetVoiceRootPath(this.ReplacementPopupView.PvPFixingUnit.Data.voice) + assetName;
            this.assetNamesList.Add(assetName);
            this.bundlePathList.Add(bundlePath);
        }
        else
        {
            assetName = VoiceDef.GetVoiceAssetBaseName(this.ReplacementPopupView.FixingUnit.Data.voice);
            assetName += VoiceDef.VoiceClass._usualy_voice;
            assetName = VoiceDef.ConvertAssetBaseName(assetName, this.ReplacementPopupView.FixingUnit.Data.mrg);
            bundlePath = VoiceDef.GetVoiceRootPath(this.ReplacementPopupView.FixingUnit.Data.voice) + assetName;
            this.assetNamesList.Add(assetName);
            this.bundlePathList.Add(bundlePath);
        }

        this.bundleManager.LoadAssetBundles(this.bundlePathList.ToArray(), true);
    }

    public bool IsPreloadVoiceFinished()
    {
        ABDef.LoadState state = this.bundleManager.UpdateLoadState();

        if (state == ABDef.LoadState.Success)
        {
            // Only one path was queued, so index stays 0 for the lookup.
            int index = 0;

            if (this.ReplacementPopupView.IsPvPReplacement)
            {
              
                UnitVoiceManager manager = new UnitVoiceManager();
                // Removes the voice-class text from the stored asset name to get the base name
                // passed to CreateVoiceDict.
                string base_name = this.assetNamesList[index].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);

                manager.CreateVoiceDict(
                    this.bundleManager.LoaderList[this.bundlePathList[index]].Bundle,
                    VoiceDef.VoiceClass._usualy_voice,
                    base_name,
                    this.ReplacementPopupView.PvPFixingUnit.Data.mrg);
                this.playerUnitVoiceList.Add(manager);
              
                index++;
            }
            else
            {
                
                UnitVoiceManager manager = new UnitVoiceManager();

                string base_name = this.assetNamesList[index].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);

                manager.CreateVoiceDict(
                    this.bundleManager.LoaderList[this.bundlePathList[index]].Bundle,
                    VoiceDef.VoiceClass._usualy_voice,
                    base_name,
                    this.ReplacementPopupView.FixingUnit.Data.mrg);
                this.playerUnitVoiceList.Add(manager);
                
                index++;
            }



            // Released after the voice dictionary has been built from the bundle.
            this.bundleManager.ReleaseLoaderList();


            return true;
        }

        return false;
    }


    /*                                                  Entity                                      */

    //unit banner
    private class UnitBanner
    {
        public int uid;
        public List<Sprite> unitBannerSprites = new List<Sprite>();
    }

    /// <summary>
    /// Takes the first cached banner for the unit's uid and its first sprite; returns null if none
    /// was cached.
    /// </summary>
    public Sprite GetBannerSprite(UnitInformationLongObj unit)
    {
        List<UnitBanner> patternUnitBannerList = unitBanner.FindAll(b => b.uid == unit.Data.uid);
        Sprite retSprite = null;
        if (patternUnitBannerList.Count > 0)
        {
            retSprite = patternUnitBannerList[0].unitBannerSprites[0];
        }
        return retSprite;
    }

    /// <summary>
    /// Same lookup as the overload above, keyed by the PvP unit's uid.
    /// </summary>
    public Sprite GetBannerSprite(PvPUnitInformationLongObj unit)
    {
        List<UnitBanner> patternUnitBannerList = unitBanner.FindAll(b => b.uid == unit.Data.uid);
        Sprite retSprite = null;
        if (patternUnitBannerList.Count > 0)
        {
            retSprite = patternUnitBannerList[0].unitBannerSprites[0];
        }
        return retSprite;
    }

    /// <summary>
    /// Only the first loaded voice manager is consulted, for the _belong clip; returns null before
    /// any voice preload has finished.
    /// </summary>
    public AudioClip GetUnitVoice()
    {
        AudioClip clip = null;

        if (this.playerUnitVoiceList.Count > 0)
        {
            return this.playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._belong);
        }

        return clip;
    }
}
