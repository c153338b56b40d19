/*
 * Loads and holds the asset bundles the sortie unit selection screen needs. For each non-null unit
 * member it loads one banner sprite, adds the leader voice for member index 0, and adds an
 * operator stand image when the home tutorial type is Combat. StartPreloadAssetBundles builds two
 * parallel lists (asset names and bundle paths) in a fixed order and requests the load.
 * IsPreloadFinished is then polled until the load state is Success; it walks the members in that
 * same order, using a running index to pick each bundle's assets, and releases the loader list.
 * GetBannerSprite and GetUnitVoice read the results, and Awake must run first to fetch the bundle
 * manager and the sibling view.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Resource;
using static Quarotor.Common.Resource.ABDef;
using Quarotor.Foundation;
using Quarotor.Common.Utility;

/// <summary>
/// 出撃部隊選択リソース管理クラス
/// </summary>
public class SUSResManager : MonoBehaviour
{
    /// <summary>
    /// ユニットバナー
    /// </summary>
    class UnitBanner
    {
        public UnitBanner()
        {

        }
        /// <summary>
        /// UID
        /// </summary>
        public int uid;
        /// <summary>
        /// ユニットバナーリスト
        /// </summary>
        public List<Sprite> unitBannerSprites = new List<Sprite>();
    }

    /// <summary>
    /// アセットバンドルマネージャー.
    /// </summary>
    AssetBundlesManager bundleManager;
    /// <summary>
    /// 部隊選択画面 View.
    /// </summary>
    SallyUnitSelectView _SallyUnitSelectView;
    /// <summary>
    /// ユニットバナーリスト
    /// </summary>
    List<UnitBanner> unitBanner = new List<UnitBanner>();

    /// <summary>
    /// Backing field set only by IsPreloadFinished in the Combat tutorial; it stays null otherwise.
    /// </summary>
    Sprite operatorStandImage;

    /// <summary>
    /// オペレーターの立ち絵
    /// </summary>
    /// <value>The image.</value>
    public Sprite OperatorStandImage
    {
        get { return operatorStandImage; }
    }

    /// <summary>
    /// Rebuilt by IsPreloadFinished; it holds at most one manager, the one for the leader at member
    /// index 0.
    /// </summary>
    public List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();
    /// <summary>
    /// Entry k of assetNamesList is the asset name whose bundle path is entry k of bundlePathList,
    /// and both must follow the order IsPreloadFinished reads them in.
    /// </summary>
    private List<string> assetNamesList = new List<string>();
    private List<string> bundlePathList = new List<string>();
    /// <summary>
    /// Points at the most recently awakened instance.
    /// </summary>
    public static SUSResManager Instance = null;

    void Awake()
    {

        bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        _SallyUnitSelectView = GetComponent<SallyUnitSelectView>();

        Instance = this;
    }

    /// <summary>
    /// 出撃部隊選択画面で使用するアセットバンドル群のロード開始.
    /// </summary>
    public void StartPreloadAssetBundles()
    {
        // Fresh lists so a repeated preload does not append to the entries of an earlier one.
        assetNamesList = new List<string>();
        bundlePathList = new List<string>();
        unitBanner = new List<UnitBanner>();
    
        string loadFileName = string.Empty;
        string loadFilePath = string.Empty;

        // バナー
        int memberNum = _SallyUnitSelectView.sallyUnitInfoData.unit.member.Count;
        // Order per non-null member is banner, then leader voice when i is 0; null members add
        // nothing, so list index and member index can differ. For members [A, null, C] the entries
        // are A banner (0), A voice (1), C banner (2).
        for (int i = 0; i < memberNum; i++)
        {
            if (_SallyUnitSelectView.sallyUnitInfoData.unit.member[i] != null)
            {
                loadFileName = _SallyUnitSelectView.sallyUnitInfoData.unit.member[i].img;
                // The name is the member's img, then "_Banner188x142", then a suffix chosen from
                // the state derived from hp and hp_max.
                loadFileName += "_Banner188x142" + UnitDef.GetUnitStateSuffix(
                    UnitDef.GetCurrentStateWithOnlyHP(
                        _SallyUnitSelectView.sallyUnitInfoData.unit.member[i].hp, 
                        _SallyUnitSelectView.sallyUnitInfoData.unit.member[i].hp_max
                    )
                );
                loadFilePath = "/Images/Character/Banner188x142/" + loadFileName;
                assetNamesList.Add(loadFileName);
                bundlePathList.Add(loadFilePath);

                //ボイス
                if (i == 0)
                {
                    // The voice name is the base name from the voice id plus the leader voice
                    // class, converted using mrg; the path is the voice root for that id plus the
                    // name.
                    loadFileName = VoiceDef.GetVoiceAssetBaseName(_SallyUnitSelectView.sallyUnitInfoData.unit.member[i].voice);
                    loadFileName += VoiceDef.VoiceClass._leader_voice;
                    loadFileName = VoiceDef.ConvertAssetBaseName(loadFileName, _SallyUnitSelectView.sallyUnitInfoData.unit.member[i].mrg);
                    loadFilePath = VoiceDef.GetVoiceRootPath(_SallyUnitSelectView.sallyUnitInfoData.unit.member[i].voice) + loadFileName;
                    assetNamesList.Add(loadFileName);
                    bundlePathList.Add(loadFilePath);
                }

            }
        }

        // For the operator image the same string serves as both asset name and bundle path.
        if (SingletonMonoBehaviour<AppData>.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat)
        {   
            loadFileName = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);
            assetNamesList.Add(loadFileName);
            bundlePathList.Add(loadFileName);
        }

        // All collected paths are requested at once; IsPreloadFinished later looks up LoaderList
        // with these same path strings.
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    /// <summary>
    /// 出撃部隊選択画面で使用するアセットバンドル群のロード終了を監視.
    /// </summary>
    public bool IsPreloadFinished()
    {
        LoadState loadState = bundleManager.UpdateLoadState();
        // Reset on every poll, even when the load is not yet Success.
        playerUnitVoiceList = new List<UnitVoiceManager>();
        if (loadState == LoadState.Success)
        {

            int memberNum = _SallyUnitSelectView.sallyUnitInfoData.unit.member.Count;
            int assetCnt = 0;
            Sprite sprite = null;

            // Repeats the member walk of StartPreloadAssetBundles so assetCnt stays in step with
            // the list entries.
            for (int i = 0; i < memberNum; i++)
            {
                UnitBanner _unitBanner = new UnitBanner();
                if (_SallyUnitSelectView.sallyUnitInfoData.unit.member[i] != null)
                {
                    _unitBanner.uid = _SallyUnitSelectView.sallyUnitInfoData.unit.member[i].uid;

                    List<Sprite> _unitBannerSprites = new List<Sprite>();

                    // Takes the first Sprite in the banner bundle.
                    sprite = bundleManager.LoaderList[bundlePathList[assetCnt]].GetBundleAssets<Sprite>()[0];
                    _unitBannerSprites.Add(sprite);
                    ++assetCnt;
                    _unitBanner.unitBannerSprites = _unitBannerSprites;
                    unitBanner.Add(_unitBanner);

                    //ボイス
                    if (i == 0)
                    {
                        UnitVoiceManager _sManager = new UnitVoiceManager();
                        // Strips the leader voice class text from the stored name to get the base
                        // name passed to CreateVoiceDict.
                        string filename = assetNamesList[assetCnt].Replace(VoiceDef.VoiceClass._leader_voice.ToString(),string.Empty);
                        _sManager.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[assetCnt]].Bundle, VoiceDef.VoiceClass._leader_voice,filename, _SallyUnitSelectView.sallyUnitInfoData.unit.member[i].mrg);
                        playerUnitVoiceList.Add(_sManager);
                        ++assetCnt;
                    }
                }
            }

            if (SingletonMonoBehaviour<AppData>.Instance.homeTutorialType == TutorialDef.HomeStartTutorial.Combat)
            {
                // After the member loop assetCnt points at the last entry, which is the operator
                // image added in StartPreloadAssetBundles.
                operatorStandImage = bundleManager.LoaderList[bundlePathList[assetCnt]].GetBundleAssets<Sprite>()[0];
                ++assetCnt;
            }
            // Every LoaderList lookup has to happen before this release.
            bundleManager.ReleaseLoaderList();
            return true;
        }
        return false;
    }

    /// <summary>
    /// バナースプライトを取得.
    /// </summary>
    /// <returns>指定ユニットのバナースプライト</returns>
    public Sprite GetBannerSprite(UnitMember unitMember)
    {
        // Uses the first entry with a matching uid, and returns null when none exists, e.g. before
        // preload completes.
        List<UnitBanner> bannerList = unitBanner.FindAll(b => b.uid == unitMember.uid);
        Sprite bannerSprite = null;

        if (bannerList.Count > 0)
        {
           bannerSprite = bannerList[0].unitBannerSprites[0];
            
        }
        return bannerSprite;
    }

    /// <summary>
    /// With isSally true it returns one of two sortie voices at random, or null if no voice manager
    /// exists; with false it returns the leader's dispatch voice.
    /// </summary>
    public AudioClip GetUnitVoice(bool isSally)
    {
        AudioClip clip = null;
        
        if (isSally)
        {
            if (playerUnitVoiceList.Count > 0)
            {
                if (MathUtil.GetRandomBool())
                {
                    return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._sortie1);
                }
                else
                {
                    return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._sortie2);
                }
            }
        }
        else
        {
            return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._dispatch);
        }
        return clip;
    }
}
