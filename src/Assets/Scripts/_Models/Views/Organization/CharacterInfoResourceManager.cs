/*
 * Preloads the asset bundles that the `CharacterInfoPopup` on the same GameObject needs for its
 * selected unit: a stand image, three card backgrounds and a voice bundle.
 * `StartPreloadAssetBundles` fills the parallel lists `assetNameList` and `bundlePathList` in a
 * fixed order and starts loading through the shared `AssetBundlesManager`. `IsPreloadFinished` is
 * polled until the manager reports Success. It then reads assets back by position in that same
 * order, caches them and releases the loaders. The getters return the cached results afterwards.
 * `Awake` points `Instance` at the most recently awakened component.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

/// <summary>
/// 隊編成内容Popup(CharacterInfoPopup)の表示に必要なリソースのロード
/// 表示中のキャラクターの立ち絵・カード背景・音声をアセットバンドルから読み込む
/// </summary>
public class CharacterInfoResourceManager : MonoBehaviour
{
	const string StandLibraryPath = "/Images/Character/StandLibrary/";
	const string CardBgPath = "/Images/Character/Card/";

	public static CharacterInfoResourceManager Instance;

	private AssetBundlesManager bundleManager;

	private CharacterInfoPopup popup;

	// キャラ画像(LB用)
	private Sprite charaStandLBSprite;
	// カード背景(ランク別)
	private List<Sprite> cardBgSprite = new List<Sprite>();
	/// <summary>
	/// The order of these names is the rank index used by `GetCardBgSprite`.
	/// </summary>
	private string[] cardBgName = new string[3] {
		"card_bg1",
		"card_bg2",
		"card_bg3"
	};
	// キャラ音声
	private UnitVoiceManager unitVoice;

	// ロード対象リスト
	private List<string> assetNameList = new List<string>();
	/// <summary>
	/// The order is fixed: the stand image first, then the card backgrounds, then the voice bundle.
	/// `IsPreloadFinished` relies on these positions.
	/// </summary>
	private List<string> bundlePathList = new List<string>();

	void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		popup = GetComponent<CharacterInfoPopup>();
		Instance = this;
	}

	/// <summary>
	/// 表示中のキャラクターのバンドルのプレロードを開始する
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		BattalionMember unit = popup.SelectedUnit;
		assetNameList.Clear();
		bundlePathList.Clear();

		// キャラ画像
		string assetName = unit.img + "_StandM" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(unit.hp, unit.hp_max));
		assetNameList.Add(assetName);
		bundlePathList.Add(StandLibraryPath + assetName);

		// カード背景
		foreach (string name in cardBgName)
		{
			assetNameList.Add(name);
			bundlePathList.Add(CardBgPath + name);
		}

		// キャラ音声
		assetName = VoiceDef.GetVoiceAssetBaseName(unit.voice);
		assetName += VoiceDef.VoiceClass._usualy_voice;
		// The usual-voice class is appended before conversion. `IsPreloadFinished` strips it out
		// again to recover the base name.
		assetName = VoiceDef.ConvertAssetBaseName(assetName, unit.mrg);
		assetNameList.Add(assetName);
		bundlePathList.Add(VoiceDef.GetVoiceRootPath(unit.voice) + assetName);

		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// プレロードが終わったか. 終わった時に読み込んだリソースを取り出す
	/// </summary>
	public bool IsPreloadFinished()
	{
		// Any state other than Success keeps returning false, so the caller keeps polling.
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success)
		{
			return false;
		}

		int pathCnt = 0;

		// キャラ画像
		charaStandLBSprite = bundleManager.LoaderList[bundlePathList[pathCnt]].GetBundleAssets<Sprite>()[0];
		pathCnt++;

		// カード背景
		cardBgSprite.Clear();
		for (int i = 0; i < cardBgName.Length; i++)
		{
			cardBgSprite.Add(bundleManager.LoaderList[bundlePathList[pathCnt]].GetBundleAssets<Sprite>()[0]);
			pathCnt++;
		}

		// 音声
		unitVoice = new UnitVoiceManager();
		// Removes the usual-voice class text from the stored name, leaving the base name that
		// `CreateVoiceDict` expects.
		string localAssetName = assetNameList[pathCnt].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), "");
		unitVoice.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[pathCnt]].Bundle, VoiceDef.VoiceClass._usualy_voice, localAssetName, popup.SelectedUnit.mrg);

		// Loaders are released only after every asset has been taken out of them.
		bundleManager.ReleaseLoaderList();

		return true;
	}

	/// <summary>
	/// キャラ画像(LB用)
	/// </summary>
	public Sprite GetCharaStandLBSprite(BattalionMember unit)
	{
		return charaStandLBSprite;
	}

	/// <summary>
	/// ランクに合ったカード背景
	/// </summary>
	public Sprite GetCardBgSprite(BattalionMember unit)
	{
		if (cardBgSprite.Count == 0)
		{
			return null;
		}
		// The rank is clamped to the last background. With three backgrounds, rank 0 gives
		// card_bg1, and ranks 2 and up give card_bg3.
		return cardBgSprite[Mathf.Min(unit.rank, cardBgSprite.Count - 1)];
	}

	/// <summary>
	/// 詳細表示時のボイス(2種類からランダム)
	/// </summary>
	public AudioClip GetUnitVoice()
	{
		if (unitVoice == null)
		{
			return null;
		}
		// `Random.Range(0, 2)` returns 0 or 1, so each detail voice is picked about half the time.
		return unitVoice.GetVoiceClip(Random.Range(0, 2) == 0 ? VoiceDef.VoiceType._detail1 : VoiceDef.VoiceType._detail2);
	}
}
