/*
 * Collects per-unit image and voice requests, turns them into asset bundle paths, asks the shared
 * AssetBundlesManager to load them, and copies the loaded sprites and voices into per-unit records
 * that callers look up by unit ID. The order of use is SetUnitData for each unit, one or more
 * StartPreLoad methods to queue paths, StartLoad, and then polling the matching IsFinished or
 * IsPreload method until it returns true. These methods share the queued path list and the read
 * cursor index, so results must be polled in the same order their paths were queued.
 * ClearAssetNameAneBunelePathList empties the queue and rewinds the cursor before a new batch, and
 * AllFinish releases the loaders.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using Quarotor.Common.View;

public class GeneralResoucesManager : MonoBehaviour {

    // メンバーのダウンロードに必要な情報を定義する定数
    // 今のところ158×78のバナーと立ち絵大といった関係で
    // リソースを設定して行くので扱いやすくする為
    private const int BannerStateDiffCount = 4;

    /// <summary>
    /// Assigned in Awake, so other scripts can reach this component before any Start runs; a second
    /// instance in the scene would overwrite it.
    /// </summary>
    public static GeneralResoucesManager Instance = null;
    /// <summary>
    /// Kept parallel to memberList: SetUnitData adds one entry to each at the same time, so the
    /// IsFinished methods read both lists by the same position.
    /// </summary>
    public List<UnitResourceData> unitRes = new List<UnitResourceData>();
    /// <summary>
    /// One entry per unit ID; diffFace is a bit mask of requested states, bit n for state n, so a
    /// mask of 5 means states 0 and 2.
    /// </summary>
    public List<UnitImgInfo> memberList = new List<UnitImgInfo>();
    private AssetBundlesManager bundleManager;
    /// <summary>
    /// Queued asset names and bundle paths, appended in step by the StartPreLoad methods;
    /// bundlePathList is what StartLoad hands to the loader.
    /// </summary>
    private List<string> assetNamesList = new List<string>();
    private List<string> bundlePathList = new List<string>();
    private Sprite OperaterImg;
    /// <summary>
    /// Read cursor into the queued lists; each completed load step advances it past the paths it
    /// consumed, and only ClearAssetNameAneBunelePathList sets it back to 0.
    /// </summary>
    private int index;

    void Awake() {
        Instance = this;
    }

    void Start() {
        bundleManager = SingletonMonoBehaviour <AssetBundlesManager>.Instance;
        // Unloads textures held by any records that already exist when this component starts.
        ReleaseUnitData();
    }

    /// <summary>
    /// Registers a unit, or for a known unit ID adds another state to its mask; calling it with
    /// states 0 and then 3 leaves diffFace at 1|8 = 9, and repeating a state changes nothing
    /// because bits are ORed.
    /// </summary>
    public void SetUnitData(int unitId,string unitImgName,string unitVoiceName,int diff = 0) {
        // 新規かどうか
        int isNew = memberList.FindIndex(b => b.cid == unitId);

        if ( isNew < 0 ) {
            // 新規ならば新しくキャラ追加
            UnitImgInfo unit = new UnitImgInfo();
            unit.cid = unitId;
            unit.img = unitImgName;
            unit.voice = unitVoiceName;
            unit.diffFace = DiffImg(diff,0);
            memberList.Add(unit);

            // そして、何も無い状態を新規キャラで追加しないといけない
            UnitResourceData newRes = new UnitResourceData();
            // The new record starts with four empty slots per sprite list and cid 0; its cid is
            // filled in later by IsFinishedFace158.
            unitRes.Add(newRes);
        }
        else {
            // 新規でない場合は差分をDIFF型にするだけ
            memberList[isNew].diffFace = DiffImg(diff,memberList[isNew].diffFace);
        }
    }

    /// <summary>
    /// ユニットの状態に応じた差分フラグを立てる
    /// </summary>
    /// <returns>差分フラグ。</returns>
    /// <param name="charaState">ユニットの状態。</param>
    /// <param name="getDiff">現在の差分フラグ。</param>
    private int DiffImg(int charaState,int getDiff = 0) {
        // The state is first mapped through UnitDef, and the mapped value picks the bit: 0 gives
        // 1, 1 gives 2, 2 gives 4, 3 gives 8.
        charaState = UnitDef.GetUnitStateDiff(charaState);
        switch ( charaState ) {
            case 0:
                getDiff |= 1;
                break;
            case 1:
                getDiff |= 2;
                break;
            case 2:
                getDiff |= 4;
                break;
            case 3:
                getDiff |= 8;
                break;
            // Any other mapped value falls back to bit 1, the same as state 0.
            default:
                getDiff |= 1;
                break;
        }
        return getDiff;
    }

    /// <summary>
    /// Queues one banner path per set bit in each unit's mask, unit by unit and in bit order 0 to
    /// 3; IsFinishedFace158 relies on this order when it walks the same masks.
    /// </summary>
    public void StartPreLoadFace158() {
        string targetAssetName = string.Empty;
        string targetBundlePath = string.Empty;
        int loopCnt = memberList.Count;
        int diffcount = 0;

        for ( int i = 0 ; i < loopCnt ; i++ ) {
            diffcount = 0;
            // バナーは158x78のサイズで管理している。
            // ここで現在保持している状態のサフィックスを作るぜ
            targetAssetName = memberList[i].img;

            for ( ; diffcount < BannerStateDiffCount ; diffcount++ ) {
                // 差分にリストに追加されているかどうか
                if ( ((memberList[i].diffFace >> diffcount) & 1) == 1 ) {
                    // For an image name "x" and bit 2, the name becomes "x_Banner158x78" plus the
                    // suffix UnitDef gives for state 2, and the path puts that name under the
                    // banner folder.
                    targetAssetName += "_Banner158x78" + UnitDef.GetUnitStateSuffix((UnitDef.UnitState)diffcount);
                    targetBundlePath = "/Images/Character/Banner158x78/" + targetAssetName;
                    assetNamesList.Add(targetAssetName);
                    bundlePathList.Add(targetBundlePath);
                    // Reset to the bare image name so the next set bit does not append a second
                    // suffix.
                    targetAssetName = memberList[i].img;
                }
            }
        }
    }

    /// <summary>
    /// Returns false while the loader is still working; on Success it rebuilds every unit's banner
    /// list from the loaded bundles, taking paths from the cursor onward, and with isClear first
    /// unloads the textures of the previous banner sprites.
    /// </summary>
    public bool IsFinishedFace158(bool isClear = false) {
        var state = bundleManager.UpdateLoadState();
        if ( state == ABDef.LoadState.Success ) {
            if ( isClear ) {
                ReleaseBanner158();
            }

            // ハッシュに要素を追加して行く
            int loopcnt = memberList.Count;
            int addCnt = 0;

            for ( int index1 = 0 ; index1 < loopcnt ; index1++ ) {
                addCnt = 0;
                // まずはユニットID格納
                unitRes[index1].cid = memberList[index1].cid;
                List<Sprite> newSpriteList = new List<Sprite>();
                // Each list always gets four entries so it can be indexed by state: a unit with
                // mask 5 gets loaded sprites at 0 and 2 and new empty Sprite objects at 1 and 3,
                // and the cursor moves forward by 2.
                for ( ; addCnt < BannerStateDiffCount ; addCnt++ ) {
                    // 差分フラグがたっているかどうか
                    if ( ((memberList[index1].diffFace >> addCnt) & 1) == 1 ) {
                        // Takes the first Sprite in the bundle loaded for the path at the cursor;
                        // LoaderList is keyed by the same path strings passed to StartLoad.
                        Sprite addSprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
                        newSpriteList.Add(addSprite);
                        index++;
                    }
                    else {
                        Sprite emptySprite = new Sprite();
                        newSpriteList.Add(emptySprite);
                    }
                }
                unitRes[index1].unitBanner158Sprites = newSpriteList;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Queues one SD path per unit in memberList order, which is the order IsFinishedSD consumes
    /// them.
    /// </summary>
    public void StartPreLoadSD() {
        string targetAssetName = string.Empty;
        string targetBundlePath = string.Empty;
        int memMax = memberList.Count;
        for ( int i = 0 ; i < memMax ; i++ ) {
            targetAssetName = memberList[i].img;
            targetAssetName += "_sd";
            targetBundlePath = "/Images/Character/SD/" + targetAssetName;
            assetNamesList.Add(targetAssetName);
            bundlePathList.Add(targetBundlePath);
        }
    }

    public bool IsFinishedSD() {
        var state = bundleManager.UpdateLoadState();

        if ( state == ABDef.LoadState.Success ) {
            // ハッシュに要素を追加して行く
            int memMax = memberList.Count;

            for ( int i = 0 ; i < memMax ; i++ ) {
                // Each unit, by position, gets the first sprite of the bundle at the cursor, and
                // the cursor advances once per unit.
                unitRes[i].unitSDSprite = bundleManager.LoaderList[bundlePathList[index]].GetBundleAssets<Sprite>()[0];
                index++;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Queues the usual voice bundle of one unit; an unknown unit ID only logs an error and queues
    /// nothing.
    /// </summary>
    public void StartPreLoadSingleVoice(int targetcid) {
        string targetAssetName = string.Empty;
        string targetBundlePath = string.Empty;
        int target = memberList.FindIndex(b => b.cid == targetcid);
        if ( target < 0 ) {
            DebugEx.LogError("対象のボイスが存在しません。おそらくSetUnitData()が実行されていません");
        }
        else {
            targetAssetName = VoiceDef.GetVoiceAssetBaseName(memberList[target].voice);
            targetAssetName += VoiceDef.VoiceClass._usualy_voice;
            // The name is the unit's voice base name plus the usual voice class text, passed
            // through ConvertAssetBaseName with 0; the bundle path is that name under the root
            // path VoiceDef gives for the voice.
            targetAssetName = VoiceDef.ConvertAssetBaseName(targetAssetName,0);

            targetBundlePath = VoiceDef.GetVoiceRootPath(memberList[target].voice) + targetAssetName;

            assetNamesList.Add(targetAssetName);
            bundlePathList.Add(targetBundlePath);
        }
    }

    /// <summary>
    /// Returns true on Success even when the unit ID is not found; in that case it only logs and
    /// the cursor does not advance.
    /// </summary>
    public bool IsPreloadSingleUnitVoice(int targetcid) {
        var state = bundleManager.UpdateLoadState();

        if ( state == ABDef.LoadState.Success ) {
            string aname_buf = string.Empty;
            UnitVoiceManager voiceManager = null;

            int target = memberList.FindIndex(b => b.cid == targetcid);
            if ( target < 0 ) {
                DebugEx.LogError("取得ボイスが違うユニットになっています");
            }
            else {
                voiceManager = new UnitVoiceManager();
                string tmp = assetNamesList[index];
                // Removing the voice class text from the queued asset name gives the base name
                // that CreateVoiceDict receives along with the bundle.
                aname_buf = tmp.Replace(VoiceDef.VoiceClass._usualy_voice.ToString(),string.Empty);
                voiceManager.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[index]].Bundle,VoiceDef.VoiceClass._usualy_voice,aname_buf,0);
                // Managers are appended, so repeated loads for one unit add more entries to
                // unitVoices.
                unitRes[target].unitVoices.Add(voiceManager);
                index++;
            }
            return true;
        }
        return false;
    }

    public void StartLoad()
    {
        // Loads every path still in the queue, including ones already consumed unless the lists
        // were cleared since.
        bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
    }

    public void AllFinish() {
        // Releases the loader list that the IsFinished methods index into, so it belongs after the
        // last of them has returned true.
        bundleManager.ReleaseLoaderList();
    }

    /// <summary>
    /// BundlePathリストのクリア
    /// </summary>
    public void ClearBundlePathList() {
        bundlePathList.Clear();
    }

    /// <summary>
    /// AssetNameリストのクリア
    /// </summary>
    public void ClearAssetNameList() {
        assetNamesList.Clear();
    }

    /// <summary>
    /// AssetName、BundlePathのクリアとindexのリセット
    /// </summary>
    public void ClearAssetNameAneBunelePathList() {
        ClearBundlePathList();
        ClearAssetNameList();
        // Rewinding the cursor keeps it aligned with the fresh, empty queue.
        index = 0;
    }

    /// <summary>
    /// Holds one unit's loaded resources; the banner and stand lists start with four null slots so
    /// they can be indexed by state 0 to 3 before anything is loaded.
    /// </summary>
    public class UnitResourceData {

        public int cid;

        public List<Sprite> unitBanner158Sprites;
        public List<Sprite> unitBanner188Sprites;
        public List<Sprite> unitStandSprites;
        public Sprite unitCardSprite;
        public Sprite unitSDSprite;
        public List<UnitVoiceManager> unitVoices;

        public UnitResourceData() {
            List<Sprite> banner158SpriteList = new List<Sprite>();
            banner158SpriteList.Add(null);
            banner158SpriteList.Add(null);
            banner158SpriteList.Add(null);
            banner158SpriteList.Add(null);
            unitBanner158Sprites = banner158SpriteList;

            List<Sprite> banner188SpriteList = new List<Sprite>();
            banner188SpriteList.Add(null);
            banner188SpriteList.Add(null);
            banner188SpriteList.Add(null);
            banner188SpriteList.Add(null);
            unitBanner188Sprites = banner188SpriteList;

            List<Sprite> standSpriteList = new List<Sprite>();
            standSpriteList.Add(null);
            standSpriteList.Add(null);
            standSpriteList.Add(null);
            standSpriteList.Add(null);
            unitStandSprites = standSpriteList;

            unitVoices = new List<UnitVoiceManager>();
        }
    }

    /// <summary>
    /// 取得した158x78画像の取得。
    /// </summary>
    /// <returns>The _158x78.</returns>
    /// <param name="cid">Cid.</param>
    /// <param name="state">State.</param>
    public Sprite GetBanner158Single(int cid,int state) {
        // リストから対象を取得する
        List<UnitResourceData> target = unitRes.FindAll(b => b.cid == cid);
        // Uses the first record with that unit ID, or returns null when there is none; state must
        // be 0 to 3 or the list indexer throws ArgumentOutOfRangeException.
        return (target.Count > 0) ? target[0].unitBanner158Sprites[state] : null;
    }

    public List<Sprite> GetBanner158All(int cid) {
        List<UnitResourceData> target = unitRes.FindAll(b => b.cid == cid);
        // Returns the record's own list, so changes the caller makes to it are seen here too.
        return ( target.Count > 0 ) ? target[0].unitBanner158Sprites : null;
    }

    public Sprite GetSDSprite(int cid) {
        List<UnitResourceData> target = unitRes.FindAll(b => b.cid == cid);
        return (target.Count > 0) ? target[0].unitSDSprite : null;
    }

    /// <summary>
    /// 取得した158x78画像の解放。
    /// </summary>
    public void ReleaseBanner158() {
        // Unloads the textures behind every non-null banner slot but leaves the sprites in the
        // lists.
        if ( unitRes.Count > 0 ) {
            for ( int i = 0 ; i < unitRes.Count ; i++ ) {
                for ( int j = 0 ; j < unitRes[i].unitBanner158Sprites.Count ; j++ ) {
                    if ( unitRes[i].unitBanner158Sprites[j] != null ) {
                        UnityEngine.Resources.UnloadAsset(unitRes[i].unitBanner158Sprites[j].texture);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 取得したユニットデータの全解放
    /// </summary>
    public void ReleaseUnitData() {
        // Unloads textures for every non-null sprite slot of each unit; the records and memberList
        // entries are not removed.
        if ( unitRes.Count > 0 ) {
            for ( int i = 0 ; i < unitRes.Count ; i++ ) {
                for ( int j = 0 ; j < unitRes[i].unitBanner158Sprites.Count ; j++ ) {
                    if ( unitRes[i].unitBanner158Sprites[j] != null ) {
                        UnityEngine.Resources.UnloadAsset(unitRes[i].unitBanner158Sprites[j].texture);
                    }
                }
                for ( int j = 0 ; j < unitRes[i].unitBanner188Sprites.Count ; j++ ) {
                    if ( unitRes[i].unitBanner188Sprites[j] != null ) {
                        UnityEngine.Resources.UnloadAsset(unitRes[i].unitBanner188Sprites[j].texture);
                    }
                }
                for ( int j = 0 ; j < unitRes[i].unitStandSprites.Count ; j++ ) {
                    if ( unitRes[i].unitStandSprites[j] != null ) {
                        UnityEngine.Resources.UnloadAsset(unitRes[i].unitStandSprites[j].texture);
                    }
                }
                if ( unitRes[i].unitCardSprite != null ) {
                    UnityEngine.Resources.UnloadAsset(unitRes[i].unitCardSprite.texture);
                }
                if ( unitRes[i].unitSDSprite != null ) {
                    UnityEngine.Resources.UnloadAsset(unitRes[i].unitSDSprite.texture);
                }
            }
        }
    }
}
