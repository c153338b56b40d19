/*
 * Loads card art and a voice for the unit selected in the PromotionPopup on the same GameObject,
 * then serves them to callers. StartPreloadAssetBundles fills two parallel lists of asset names
 * and bundle paths and starts one batch load. IsPreloadFinished is polled until that load reports
 * Success. It then reads the bundles back in the same list order and releases the loaders. Until
 * then, both getters return null.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Manager;
using Quarotor.Common.Resource;
using Quarotor.Common.Loader;

//======================================================================
// Class    : PromotionResourceManager.cs
// Summary  : 戦術編成リソース管理
//======================================================================
public class PromotionResourceManager : MonoBehaviour {
//---------------------------------------------------------------
// 変数
//---------------------------------------------------------------
	private AssetBundlesManager bundleManager;
	private List<Sprite> cardSprite = new List<Sprite>();
	/// <summary>
	/// One card image per rank index, 0 to 2; also the cap used by GetCardSprite.
	/// </summary>
	private static int CardImageDiffCount = 3;
	private List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();
	/// <summary>
	/// Kept parallel to bundlePathList: entries 0–2 are card images and entry 3 is the voice, and
	/// IsPreloadFinished depends on that order.
	/// </summary>
	private List<string> assetNamesList = new List<string>();
	private List<string> bundlePathList = new List<string>();
	private PromotionPopup PromotionPopupView;

	public static PromotionResourceManager Instance;

	private void Awake() {
		bundleManager = AssetBundlesManager.Instance;
		PromotionPopupView = this.GetComponent<PromotionPopup>();
		Instance = this;
	}

	//AssetBundle読み込み開始
	public void StartPreloadAssetBundles() {
		string assetName = string.Empty;
		string bundlePath = string.Empty;
		int i = 0;

		// カードイメージ
		for (i = 0; i < CardImageDiffCount; i++) {
			assetName = PromotionPopupView.SelectedUnit.img;
			// The loop index doubles as the rank, so each name is img + "_Card" + that rank's
			// suffix.
			assetName += "_Card" + UnitDef.GetUnitRankSuffix( (UnitDef.UnitRank)i ) ;
			bundlePath = "/Images/Character/Card/Normal/" + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(bundlePath);
		}

		// ユニット音声
		assetName = VoiceDef.GetVoiceAssetBaseName(PromotionPopupView.SelectedUnit.voice);
		assetName += VoiceDef.VoiceClass._usualy_voice;
		assetName = VoiceDef.ConvertAssetBaseName(assetName, PromotionPopupView.SelectedUnit.mrg);
		bundlePath = VoiceDef.GetVoiceRootPath(PromotionPopupView.SelectedUnit.voice) + assetName;
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);

		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	//プレロードの終了判定
	public bool IsPreloadFinished() {
		ABDef.LoadState loadState = bundleManager.UpdateLoadState();
		if (loadState == ABDef.LoadState.Success) {
			int i = 0, nameCount = 0;
			Sprite spr = null;

			// カードイメージ
			for (i = 0; i < CardImageDiffCount; i++) {
				// Takes the first Sprite of each card bundle; nameCount walks the lists in fill
				// order.
				spr = bundleManager.LoaderList[bundlePathList[nameCount]].GetBundleAssets<Sprite>()[0];
				cardSprite.Add(spr);
				nameCount++;
			}

			// ユニット音声
			UnitVoiceManager voiceMgr = new UnitVoiceManager();
			// Removing the voice class name gives the prefix passed to CreateVoiceDict.
			string prefix = assetNamesList[nameCount].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
			voiceMgr.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[nameCount]].Bundle, VoiceDef.VoiceClass._usualy_voice, prefix, 0);
			playerUnitVoiceList.Add(voiceMgr);
			nameCount++;

			// Loaders are released only after every asset has been pulled out.
			bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;
	}
	
	//カードスプライト->取得(機体)
	public Sprite GetCardSprite( BattalionMember unit ){
		return GetCardSprite( unit.rank );
	}
	//カードスプライト->取得
	public Sprite GetCardSprite( int rank ){
		Sprite sprite = null;

		int rankInt = rank;
		// Higher ranks reuse the last image, e.g. rank 5 gives index 2.
		if (rankInt >= CardImageDiffCount) {
			rankInt = (CardImageDiffCount - 1);
		}

		if (0 < cardSprite.Count ) {
			sprite = cardSprite[rankInt];
		}
		return sprite;
	}

	//取得->機体音声
	public AudioClip GetUnitVoice() {
		AudioClip clip = null;

		if (0 < playerUnitVoiceList.Count) {
			// Only the first voice manager is consulted, for the remodeling voice.
			return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._remodeling);
		}
		return clip;
	}
}
