/*
 * Loads and caches the assets that the unit detail popup needs for its selected unit: one stand
 * image, three card backgrounds and one voice bundle. StartPreloadAssetBundles fills two parallel
 * lists of asset names and bundle paths in a fixed order (stand, card backgrounds, voice) and
 * starts the bundle load. IsPreloadFinished is polled until the bundle manager reports Success,
 * then reads each bundle back by its position in that order, fills the caches and releases the
 * loaders. Until that happens, the getters return null.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitDetailResourceManager : MonoBehaviour {

    /// <summary>
    /// Folder prefixes that are joined directly to asset names to form bundle paths.
    /// </summary>
    const string STAND_LIBRARY_M_FRONT = "/Images/Character/StandLibrary/";
    const string CHARA_CARD_BACK_GROUND_FRONT = "/Images/Character/Card/";

    private Quarotor.Common.Resource.AssetBundlesManager bundleManager;

    private UnitDetailPopup UnitDetailView;

    public static UnitDetailResourceManager Instance;

    // キャラクリエイト リソース ユニットステータス用
    private List<Sprite> charaStandLBSprite = new List<Sprite>();
    // キャラクリエイト リソース カードステータス用
    private List<Sprite> cardBgSprite = new List<Sprite>();
    /// <summary>
    /// The order matters, because GetCardBgSprite indexes the loaded sprites by unit rank.
    /// </summary>
    private string[] cardBgName = new string[3] {
        "card_bg1",
        "card_bg2",
        "card_bg3"
    };

    private List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();
    /// <summary>
    /// Must not exceed the length of cardBgName, which the preload loop indexes.
    /// </summary>
    private static int CardBgImageDiffCount = 3;
    private static int UnitDetailVoiceDiffCount = 2;

    /// <summary>
    /// Parallel lists: entry i of one belongs to entry i of the other. Entries are only appended,
    /// and IsPreloadFinished reads them from index 0.
    /// </summary>
    List<string> assetNamesList = new List<string>(); // ロード対象リスト
    List<string> bundlePathList = new List<string>(); // ロード対象リスト

    /// <summary>
    /// Sets Instance and finds the popup component on the same object, so both are ready before
    /// other code uses Instance.
    /// </summary>
    void Awake () {
        bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<Quarotor.Common.Resource.AssetBundlesManager>.Instance;
        UnitDetailView = GetComponent<UnitDetailPopup>();
        Instance = this;
    }

    /// <summary>
    /// バンドルのプレロード.
    /// </summary>
    public void StartPreloadAssetBundles() {

        string assetName = "";
        string bundlePath = "";
        int cnt = 0;

        // キャラ画像
        assetName = UnitDetailView.SelectedUnit.img;
        // Name is img + "_StandM" + a suffix for the state derived only from HP and maximum HP.
        assetName = assetName + "_StandM" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(UnitDetailView.SelectedUnit.hp, UnitDetailView.SelectedUnit.hp_max));

        bundlePath = STAND_LIBRARY_M_FRONT + assetName;
        assetNamesList.Add(assetName);
        bundlePathList.Add(bundlePath);
        cnt++;

        // カード画像
        for (cnt = 0; cnt < CardBgImageDiffCount; cnt++) {
            assetName = cardBgName[cnt];
            bundlePath = CHARA_CARD_BACK_GROUND_FRONT + assetName;
            assetNamesList.Add(assetName);
            bundlePathList.Add(bundlePath);
        }

        // キャラ音声
        assetName = VoiceDef.GetVoiceAssetBaseName(UnitDetailView.SelectedUnit.voice);
        // Appending the enum value adds its name text, which IsPreloadFinished later removes to
        // get back the base name.
        assetName += VoiceDef.VoiceClass._usualy_voice;
        assetName = VoiceDef.ConvertAssetBaseName(assetName, UnitDetailView.SelectedUnit.mrg);
        bundlePath = VoiceDef.GetVoiceRootPath(UnitDetailView.SelectedUnit.voice) + assetName;
        assetNamesList.Add(assetName);
        bundlePathList.Add(bundlePath);

        // 開放処理＋ロード開始
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);

    }

    /// <summary>
    /// バンドルのプレロード終了チェック
    /// </summary>
    public bool IsPreloadFinished() {
        // Any state other than Success returns false, so a failed load keeps returning false and
        // the caller keeps polling.
        Quarotor.Common.Resource.ABDef.LoadState state = bundleManager.UpdateLoadState();
        if (state == Quarotor.Common.Resource.ABDef.LoadState.Success) {
            int charaTypeCnt = 0;
            int pathCnt = 0;

            // キャラ画像
            Sprite sprt = null;
            // Position 0 holds the stand image, and only the first sprite in each bundle is used.
            sprt = bundleManager.LoaderList[bundlePathList[pathCnt]].GetBundleAssets<Sprite>()[0];
            charaStandLBSprite.Add(sprt);
            pathCnt++;
            charaTypeCnt++;

            // カード背景
            for (charaTypeCnt = 0; charaTypeCnt < CardBgImageDiffCount; charaTypeCnt++) {
                // Positions 1 to 3 hold card_bg1 to card_bg3, in cardBgName order.
                sprt = bundleManager.LoaderList[bundlePathList[pathCnt]].GetBundleAssets<Sprite>()[0];
                cardBgSprite.Add(sprt);
                pathCnt++;
            }

            // 音声
            UnitVoiceManager vo = new UnitVoiceManager();
            // Position 4 holds the voice bundle, and the voice class text is stripped to give the
            // name CreateVoiceDict expects.
            string localAssetName = assetNamesList[pathCnt].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), "");
            vo.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[pathCnt]].Bundle, VoiceDef.VoiceClass._usualy_voice, localAssetName, UnitDetailView.SelectedUnit.mrg);
            playerUnitVoiceList.Add(vo);
            pathCnt++;

            //開放
            bundleManager.ReleaseLoaderList();

            return true;
        }

        return false;
    }

    /// <summary>
    /// キャラ画像(LB用)取得
    /// </summary>
    public Sprite GetCharaStandLBSprite(BattalionMember unit) {
        Sprite ret = null;
        // Returns the single cached stand image whatever unit is passed, or null before the
        // preload completes.
        if (charaStandLBSprite.Count > 0) {
            ret = charaStandLBSprite[0];
        }
        return ret;
    }

    /// <summary>
    /// カード背景画像取得
    /// </summary>
    public Sprite GetCardBgSprite(BattalionMember unit) {
        Sprite ret = null;
        int index = unit.rank;
        // Ranks above the last background use the last one: rank 5 becomes index 2, while rank 1
        // uses card_bg2.
        if (index >= CardBgImageDiffCount) {
            index = CardBgImageDiffCount - 1;
        }

        if (cardBgSprite.Count > 0) {
            ret = cardBgSprite[index];
        }
        return ret;
    }

    public AudioClip GetUnitVoice() {
        AudioClip ret = null;
        if (playerUnitVoiceList.Count > 0) {
            //　2種類からランダムにボイス選択
            if (Random.Range(0 , UnitDetailVoiceDiffCount) == 0) {
                return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._detail1);
            } else {
                return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._detail2);
            }
        }
        return ret;
    }
}
