/*
 * Preloads and caches the banner, SD sprite and voice assets for every unit in the repair data,
 * then serves them by unit id. StartPreloadAssetBundles merges injured and lost units by cid into
 * memberList and marks in a bitmask which damage-state banners each unit needs. It then queues
 * bundle paths in a fixed order: all banners first, then an SD and voice pair per unit, then the
 * optional operator image. IsPreloadFinished is polled until the bundle manager reports success,
 * and then walks the same paths with one running index, so both methods must build and read in the
 * same order. Other classes reach the getters through the static Instance set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Common.Resource;

public class RLResourceManager : MonoBehaviour
{
	private AssetBundlesManager bundleManager;
    private RepairLineView repairLineView;
	/// <summary>
	/// Filled by IsPreloadFinished with one entry per memberList unit, in memberList order.
	/// </summary>
	private List<UnitBanner> unitBanner = new List<UnitBanner> ();
	/// <summary>
	/// Holds one entry per distinct cid. Its diffFace bits decide which banners get loaded.
	/// </summary>
	private List<UnitImgInfo> memberList = new List<UnitImgInfo> ();
	private List<UnitSD> unitSD = new List<UnitSD> ();
	/// <summary>
	/// Runs parallel to bundlePathList for banners, SD and voice entries. The tutorial operator
	/// path gets no asset name, so in that case this list is one shorter.
	/// </summary>
	private List<string> assetNamesList = new List<string> ();
	/// <summary>
	/// Read back by position in IsPreloadFinished, so its order is the contract between the two
	/// methods.
	/// </summary>
	private List<string> bundlePathList = new List<string> ();
	public Sprite OperaterImg;
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened component.
	/// </summary>
	static public RLResourceManager Instance;
	/// <summary>
	/// Number of damage states that have banners, one bit each in diffFace.
	/// </summary>
	static int BannerStateDiffCount = 4;
	private const int KonoeheiCid = 50022; // このえへいユニットID
    private void Awake ()
    {
        bundleManager = Quarotor.Foundation.SingletonMonoBehaviour <AssetBundlesManager>.Instance;
        // The preload reads its JSON from a RepairLineView on the same GameObject.
        repairLineView = GetComponent<RepairLineView>();
        Instance = this;
    }

	/// <summary>
	/// バンドルの事前読み込みを開始する。
	/// </summary>
	public void StartPreloadAssetBundles (bool tutorialFlag = false)
	{
		string bundle = string.Empty;
		string path = string.Empty;

        foreach (Injured mem in repairLineView.ReadWriteJSON().repair_info.injured)
        {
            // A cid already in memberList only gains another state bit. A unit listed twice with
            // different HP therefore loads both banners, each once.
            List<UnitImgInfo> findCharaList = memberList.FindAll(b => b.cid == mem.cid);
            if (findCharaList.Count <= 0)
            {
                UnitImgInfo uii = new UnitImgInfo();
                uii.cid = mem.cid;
                uii.img = mem.img;
                uii.mrg = mem.mrg;
                uii.voice = mem.voice;
                // For injured units the state is derived from HP. Anything past StateNo4 is
                // clamped so it uses the StateNo4 banner.
                int currentState = (int)(UnitDef.GetCurrentStateWithOnlyHP(mem.hp, mem.hp_max));
                if (currentState > (int)UnitDef.UnitState.StateNo4)
                {
                    currentState = (int)UnitDef.UnitState.StateNo4;
                }

                uii = AddDifferenceImg(uii, currentState);         // 艦の状態によって、差分画像を登録し、ディクショナリに追加または変更する
                memberList.Add(uii);                        // 名簿一覧に加える
            }
            else
            {
                for (int j = 0; j < memberList.Count; j++)
                {
                    //cidが一致していたら
                    if (mem.cid == memberList[j].cid)
                    {
                        //差分画像のみ追加する処理
                        //状態結果は静的メソッドを利用して取得する
                        int state = (int)(UnitDef.GetCurrentStateWithOnlyHP(mem.hp, mem.hp_max));
                        if (state > (int)UnitDef.UnitState.StateNo4)
                        {
                            state = (int)UnitDef.UnitState.StateNo4;
                        }
                        // AddDifferenceImg returns the object it was given, so this assignment
                        // stores the same reference with the new bit set.
                        memberList[j] = AddDifferenceImg(memberList[j], state);
                    }
                }
            }
        }
        
        // Lost units use the state stored in the data as is, with no HP derivation or clamp.
        // AddDifferenceImg maps any value outside StateNo1 to StateNo3 onto the StateNo4 bit.
        foreach (Lost mem in repairLineView.ReadWriteJSON().repair_info.lost)
        {
            List<UnitImgInfo> findCharaList = memberList.FindAll(b => b.cid == mem.cid);
            if (findCharaList.Count <= 0)
            {
                UnitImgInfo uii = new UnitImgInfo();
                uii.cid = mem.cid;
                uii.img = mem.img;
                uii.mrg = mem.mrg;
                uii.voice = mem.voice;
                //全ての大破艦を同じ挙動にする
                uii = AddDifferenceImg(uii, mem.state);// 艦の状態によって、差分画像を登録し、ディクショナリに追加または変更する
                memberList.Add(uii);                        // 名簿一覧に加える
            }
            else
            {
                for (int j = 0; j < memberList.Count; j++)
                {
                    //cidが一致していたら
                    if (mem.cid == memberList[j].cid)
                    {
                        //差分画像のみ追加する処理
                        //全ての大破艦を同じ挙動にする
                        memberList[j] = AddDifferenceImg(memberList[j], mem.state);
                    }
                }
            }
        }

		int memCount = memberList.Count;
		int index = 0;

		for (int i = 0; i < memCount; i++)
		{
			index = 0;
			bundle = memberList[i].img;
			// Walks bits 0 to 3 in ascending order. For example, diffFace 5 (bits 0 and 2) queues
			// two banner bundles, for states 0 and 2, each named with its state suffix.
			for (;index < BannerStateDiffCount ; index++) {
				if ((memberList[i].diffFace >> index & 1) == 1) {
					bundle = memberList[i].img;
					bundle = bundle + "_Banner158x78" + UnitDef.GetUnitStateSuffix((UnitDef.UnitState)index);
					path = "/Images/Character/Banner158x78/" + bundle;
					//bundleのリスト化
					assetNamesList.Add(bundle);
					//pathのリスト化
					bundlePathList.Add (path);
				}
			}
		
		}

		// This second pass appends two paths per unit, SD sprite then voice, after all the
		// banners. IsPreloadFinished reads them back in these pairs.
		for (int i = 0; i < memCount; i++)
		{
            bundle = memberList[i].img;
			bundle += "_sd";
			path = "/Images/Character/SD/" + bundle;

			//bundleのリスト化
			assetNamesList.Add(bundle);
			//pathのリスト化
			bundlePathList.Add (path);

            // The voice bundle name is built from the unit's voice base, the usual-voice class and
            // the mrg value. The folder comes from the voice root path.
            bundle = VoiceDef.GetVoiceAssetBaseName(memberList[i].voice);
			bundle += VoiceDef.VoiceClass._usualy_voice;
			bundle = VoiceDef.ConvertAssetBaseName(bundle, memberList[i].mrg);
			path = VoiceDef.GetVoiceRootPath(memberList[i].voice) + bundle;

			//bundleのリスト化
			assetNamesList.Add(bundle);
			//pathのリスト化
			bundlePathList.Add (path);
        }

        //チュートリアルOPでのオペレーター画像
        if (tutorialFlag)
        {
            // Only a path is queued here, so the operator image is always the last entry in
            // bundlePathList.
            path = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);
            //pathのリスト化
            bundlePathList.Add(path);
        }

		// Loading finishes later; callers poll IsPreloadFinished until it returns true.
		bundleManager.LoadAssetBundles (bundlePathList.ToArray (), true);
	}

	/// <summary>
	/// バンドルの事前読み込み状態を更新し、事前読み込みが完了しているか返す。
	/// </summary>
    public bool IsPreloadFinished(bool tutorialFlag)
    {
        // Any state other than Success returns false and leaves the caches untouched.
        ABDef.LoadState ret = bundleManager.UpdateLoadState();
        if (ret == ABDef.LoadState.Success)
        {
            int unitImgCnt = memberList.Count;
            int num = 0;
            // cnt is the position in bundlePathList and must advance exactly as the paths were
            // queued.
            int cnt = 0;
            Sprite checkSprite = null;

            for (int i = 0; i < unitImgCnt; i++)
            {
                num = 0;
                UnitBanner ub = new UnitBanner();
                ub.cid = memberList[i].cid;
                List<Sprite> tempSprite = new List<Sprite>();
                // Builds a four-slot list indexed by state bit, so GetBannerSprite can index it by
                // state directly. Unset bits get an empty placeholder Sprite and do not advance
                // cnt; with diffFace 5, slots 0 and 2 hold loaded sprites.
                for (; num < BannerStateDiffCount; num++)
                {
                    if ((memberList[i].diffFace >> num & 1) == 1)
                    {
                        // Uses the first Sprite found in the bundle.
                        checkSprite = bundleManager.LoaderList[bundlePathList[cnt]].GetBundleAssets<Sprite>()[0];

                        tempSprite.Add(checkSprite);
                        cnt++;
                    }
                    else
                    {
                        Sprite dummySprite = new Sprite();
                        tempSprite.Add(dummySprite);
                    }
                }
                ub.unitBannerSprites = tempSprite;
                unitBanner.Add(ub);
            }

            for (int i = 0; i < unitImgCnt; i++)
            {
                UnitSD sd = new UnitSD();
                sd.cid = memberList[i].cid;
                // Once all banners are consumed, cnt points at this unit's SD path, and the next
                // entry is its voice path.
                sd.sdCharaSprite = bundleManager.LoaderList[bundlePathList[cnt]].GetBundleAssets<Sprite>()[0];
                cnt++;
                string key = string.Empty;
                UnitVoiceManager unitVoice = null;
                unitVoice = new UnitVoiceManager ();

                // The key is the voice asset name with every occurrence of the usual-voice class
                // name removed.
                key = assetNamesList[cnt].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
                unitVoice.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[cnt]].Bundle, VoiceDef.VoiceClass._usualy_voice, key, memberList[i].mrg);
                // Each unit gets exactly one voice manager from this preload.
                sd.playerUnitVoiceList.Add(unitVoice);
                cnt++;

                unitSD.Add(sd);
            }

            //チュートリアルOPでのオペレーター画像
            if (tutorialFlag == true)
            {
                // The flag must match the one given to StartPreloadAssetBundles, because the
                // operator path is queued only in that case.
                OperaterImg = bundleManager.LoaderList[bundlePathList[cnt]].GetBundleAssets<Sprite>()[0];
            }
            // All sprites and voice dictionaries are taken out before the loader list is released.
            bundleManager.ReleaseLoaderList();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 渡された艦娘の状態の差分画像フラグを更新する。
    /// </summary>
    /// <param name="uii">画像情報</param>
    /// <param name="charState">状態</param>
    private UnitImgInfo AddDifferenceImg(UnitImgInfo uii, int charState)
    {
        // Sets one bit per state: StateNo1 gives 1, StateNo2 gives 2, StateNo3 gives 4, and
        // StateNo4 or any other value gives 8. Bits accumulate, so a repeated state adds nothing.
        switch (charState)
        {
            case (int)UnitDef.UnitState.StateNo1:
                uii.diffFace |= 1;
                break;
            case (int)UnitDef.UnitState.StateNo2:
                uii.diffFace |= 2;
                break;
            case (int)UnitDef.UnitState.StateNo3:
                uii.diffFace |= 4;
                break;
            case (int)UnitDef.UnitState.StateNo4:
            default:
                uii.diffFace |= 8;
                break;
        }
        return uii;
    }

    /// <summary>
    /// バナー画像を取得する
    /// </summary>
    /// <param name="unitCid">鑑のCID</param>
    /// <param name="unitHP">HP</param>
    /// <returns>艦娘の状態にあったスプライト</returns>
    public Sprite GetBannerSprite(int unitCid, int unitHP, int unitHP_max)
    {
        // Returns null when the cid was never preloaded. Otherwise it returns the slot for the
        // HP-derived state, clamped to StateNo4 as in preloading; a state that was not preloaded
        // yields the empty placeholder rather than null.
        List<UnitBanner> findUnitBannerImgList = unitBanner.FindAll(b => b.cid == unitCid);
        Sprite retSprite = null;
        int index = (int)UnitDef.GetCurrentStateWithOnlyHP(unitHP, unitHP_max);
        if (index > (int)UnitDef.UnitState.StateNo4)
        {
            index = (int)UnitDef.UnitState.StateNo4;
        }
        //バナー画像を取得する
        if (findUnitBannerImgList.Count > 0)
        {
            retSprite = findUnitBannerImgList[0].unitBannerSprites[index];
        }

        return retSprite;
    }

    /// <summary>
    /// SD画像を取得する
    /// </summary>
    /// <param name="cid">鑑のCID</param>
    /// <returns>SD画像</returns>
    public Sprite GetSDSprite(int cid)
    {
        //SD画像を取得する
        List<UnitSD> findUnitSDList = unitSD.FindAll(b => b.cid == cid);
        // Takes the first match; cids are unique because memberList deduplicates them.
        return findUnitSDList.Count > 0 ? findUnitSDList[0].sdCharaSprite : null;
    }
    /// <summary>
    /// ボイスを取得する
    /// </summary>
    /// <param name="cid">鑑のCID</param>
    /// <param name="voiceType">台詞タイプ</param>
    /// <returns>ボイス</returns>
    public AudioClip GetUnitVoice(int cid, VoiceDef.VoiceType voiceType)
    {
        AudioClip retClip = null;
        List<UnitSD> findVoiceList = unitSD.FindAll(b => b.cid == cid);
        // Returns the first non-null clip across the unit's voice managers, or null for an unknown
        // cid or when no manager has the clip.
        if (findVoiceList.Count > 0)
        {
            //ボイスを取得する
            foreach (var unitVoice in findVoiceList[0].playerUnitVoiceList)
            {
                retClip = unitVoice.GetVoiceClip(voiceType);
                if (retClip != null)
                {
                    return retClip;
                }
            }
        }

        return retClip;
    }

    public Sprite GetTutorialSprite()
    {
        // IsPreloadFinished assigns this only when its tutorial flag is true.
        return OperaterImg;
    }

	/// <summary>
	/// 艦船のバナー画像と、その艦船の状態コードを保持するクラス
	/// </summary>
	private class UnitBanner
	{
		/// <summary>
		/// 艦船のID番号
		/// </summary>
		public int cid;

		/// <summary>
		/// 艦船のバナー画像リスト
		/// </summary>
		public List<Sprite> unitBannerSprites = new List<Sprite>();


	}

	/// <summary>
	/// 艦船の戦闘シーン画像と、その艦船の状態コードを保持するクラス
	/// </summary>
	private class UnitSD
	{
		/// <summary>
		/// 艦船のID番号
		/// </summary>
		public int cid;

		/// <summary>
		/// 艦船のSD画像
		/// </summary>
		public Sprite sdCharaSprite;

		/// <summary>
		/// プレイヤー鎮守府での発言
		/// </summary>
        public List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();
    }
}

/// <summary>
/// Per-unit preload record. diffFace holds one bit for each damage state whose banner must load.
/// </summary>
public class UnitImgInfo
{
	public int cid { get; set; }
	public string img { get; set; }
	public string voice { get; set; }
	public int diffFace { get; set; }
	public int mrg { get; set; }
}
