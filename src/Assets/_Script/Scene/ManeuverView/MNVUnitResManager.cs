/*
 * Preloads the player's maneuver unit resources: a banner for each member, chosen by that member's
 * current HP state, plus the leader's voice bundle. StartPreloadAssetBundles builds the bundle
 * path list in a fixed order. IsPreloadFinished is polled until loading succeeds, then walks the
 * same order to build banners and the voice cache. After that, GetBannerSprite and GetUnitVoice
 * serve the cached results.
 */
using Quarotor.Common.Resource;
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Foundation;

public class MNVUnitResManager : MonoBehaviour {
	
	public static MNVUnitResManager Instance = null;

	// MainView保持オブジェクト
	private AssetBundlesManager bundleManager;
	private ManeuverView _ManeuverView;

	// ユニットのバナー差分情報
	private List<UnitBanner> unitBanner = new List<UnitBanner>();
	// ユニットの音声情報(Critialを省く味方のみ)
	public List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();

	private List<string> assetNamesList = new List<string>();		// リソース一覧
	private List<string> bundlePathList = new List<string>();		// バンドルパス一覧

	private void Awake() {
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		this._ManeuverView = this.GetComponent<ManeuverView>();
		Instance = this;
	}

	/// <summary>
	/// バナー画像、ボイスデータのAssetBundlesのダウンロードをリクエストをUnity側にだす
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		assetNamesList = new List<string>();
		bundlePathList = new List<string>();

		unitBanner = new List<UnitBanner>();

		string assetName = string.Empty;
		string path = string.Empty;
		
		int count = _ManeuverView.mnvUnitInfoData.unit.member.Count;
		
		for (int i = 0; i < count; i++) {
			if(_ManeuverView.mnvUnitInfoData.unit.member[i] != null) {
				assetName = _ManeuverView.mnvUnitInfoData.unit.member[i].img;
				// The banner suffix comes from the state derived from hp and hp_max, so a damaged
				// unit requests its damaged-state banner rather than the base one.
				assetName = assetName + "_Banner158x78" + UnitDef.GetUnitStateSuffix(
					UnitDef.GetCurrentStateWithOnlyHP(_ManeuverView.mnvUnitInfoData.unit.member[i].hp,
					                                  _ManeuverView.mnvUnitInfoData.unit.member[i].hp_max));
				path = "/Images/Character/Banner158x78/" + assetName;
				assetNamesList.Add(assetName);
				bundlePathList.Add(path);
				
				// 隊長の音声をキャッシュ
				if(i == 0)
				{
					assetName = VoiceDef.GetVoiceAssetBaseName(_ManeuverView.mnvUnitInfoData.unit.member[i].voice);
					
					// 隊長ボイスのアセット名を付与
					assetName += VoiceDef.VoiceClass._leader_voice;
					// The voice asset name is the base voice name with the leader voice class
					// appended, then converted using the member's mrg value.
					assetName = VoiceDef.ConvertAssetBaseName(assetName, _ManeuverView.mnvUnitInfoData.unit.member[i].mrg);
					path = VoiceDef.GetVoiceRootPath(_ManeuverView.mnvUnitInfoData.unit.member[i].voice) + assetName;
					assetNamesList.Add(assetName);
					bundlePathList.Add(path);
				}
			}
		}
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// ( 演習画面用 ) プリロードが完了したか
	/// </summary>
	/// <returns><c>true</c>, if preload finished was ised, <c>false</c> otherwise.</returns>
	public bool IsPreloadFinished() {
		// loadState: ダウンロード情報
		ABDef.LoadState state = bundleManager.UpdateLoadState();
		
		// Cleared before the state check, so the voice cache is empty while loading is still in
		// progress.
		playerUnitVoiceList = new List<UnitVoiceManager>();

		if(state == ABDef.LoadState.Success) {
			
			int count = _ManeuverView.mnvUnitInfoData.unit.member.Count;

			// バンドルパスからアセットを判別するためのカウント
			int count_bundle = 0;

			Sprite sprite = null;

			for (int i = 0; i < count; i++) {
				UnitBanner item = new UnitBanner();
				if(_ManeuverView.mnvUnitInfoData.unit.member[i] != null) {

					item.uid = _ManeuverView.mnvUnitInfoData.unit.member[i].uid;
					List<Sprite> spriteList = new List<Sprite>();
					// count_bundle follows the request order. After banner 0 is read it points at
					// the leader's voice bundle, and every later banner shifts by one.
					sprite = bundleManager.LoaderList[bundlePathList[count_bundle]].GetBundleAssets<Sprite>()[0];
					spriteList.Add(sprite);
					count_bundle++;
					item.unitBannerSprites = spriteList;
					unitBanner.Add (item);
					
					if(i == 0)
					{
						// 味方隊長ならば
						var unitVoice = new UnitVoiceManager();	// ボイスキャッシュ
						// assetNamesList is indexed the same way as bundlePathList, so this entry
						// is the voice asset name. Removing the leader voice class text from it
						// gives the name passed to CreateVoiceDict.
						string name = assetNamesList[count_bundle].Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);
						unitVoice.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[count_bundle]].Bundle,
						                          VoiceDef.VoiceClass._leader_voice,
						                          name,
						                          _ManeuverView.mnvUnitInfoData.unit.member[i].mrg);
						playerUnitVoiceList.Add(unitVoice);
						// Skips past the voice bundle so that the next member's banner lines up
						// with its path.
						count_bundle++;
					}
				}
			}

			bundleManager.ReleaseLoaderList();

			return true;
		}

		return false;
	}

	/// <summary>
	/// ユニットの戦闘前のバナー画像を取得
	/// </summary>
	/// <returns>The banner sprite.</returns>
	/// <param name="unitMember">Unit member.</param>
	public Sprite GetBannerSprite(UnitMember unitMember){

		// Matches by uid and returns the first banner's sprite, or null if the member has no
		// banner yet.
		List<UnitBanner> list = unitBanner.FindAll (delegate(UnitBanner obj){return obj.uid == unitMember.uid;});

		Sprite sprite = null;

		if(list.Count > 0) {
			sprite = list[0].unitBannerSprites[0];
		}

		return sprite;
	}

	/// <summary>
	/// ランダムで味方隊長のボイスを取得
	/// </summary>
	public AudioClip GetUnitVoice()
	{
		// Returns null when no leader voice is cached, for example before preloading finishes.
		AudioClip clip = null;
		
		// 味方ユニットのボイスキャッシュには隊長ボイスのみが入っている
		if (playerUnitVoiceList.Count > 0) {
			
			// 再生するボイスをランダムに分ける
			if(MathUtil.GetRandomBool()) {
				return playerUnitVoiceList[0].GetVoiceClip(global::VoiceDef.VoiceType._sortie1);
			} else {
				return playerUnitVoiceList[0].GetVoiceClip(global::VoiceDef.VoiceType._sortie2);
			}
		}
		
		return clip;
	}

	private class UnitBanner {
		public int uid;
		public List<Sprite> unitBannerSprites = new List<Sprite>();
	}
}
