/*
 * Preloads the asset bundles that the PurgationPopup on the same GameObject needs, then hands out
 * the loaded sprites and the voice clip. StartPreloadAssetBundles builds parallel name and path
 * lists in a fixed order and starts one batch load. IsPreloadFinished is polled until the load
 * state is Success. It then walks the same paths in the same order to fill the sprite and voice
 * lists, and releases the loader list. The getters return null until that has happened. Awake
 * publishes the static Instance and caches the bundle manager and popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Foundation;
using Quarotor.Common.Def;
using Quarotor.Common.Resource;

public class PurgationResourceManager : MonoBehaviour
{
	private AssetBundlesManager bundleManager;
	private PurgationPopup PurgationPopupView;

	/// <summary>
	/// Number of card image variants per unit, one per rank 0 to 2 passed to GetUnitRankSuffix. It
	/// is also the upper clamp for ranks in GetCardSprite.
	/// </summary>
	private static int CardImageDiffCount = 3; 

	private List<Sprite> charaStandLBSprite = new List<Sprite>();
	private List<Sprite> cardSpriteB = new List<Sprite>();
	private List<Sprite> cardSpriteA = new List<Sprite>();
	private List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();

	private List<string> assetNamesList = new List<string>();
	private List<string> bundlePathList = new List<string>();

	public static PurgationResourceManager Instance;
	
	private void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		PurgationPopupView = GetComponent<PurgationPopup>();

		Instance = this;
	}

	/// <summary>
	/// Paths are appended in this order: indexes 0-2 for the cards before the change, 3-5 for the
	/// cards after it, 6 for the standing image, and 7 for the voice. IsPreloadFinished reads them
	/// back by that same order.
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		string assetName = string.Empty;
		string bundlePath = string.Empty;

		//変更前カード画像
		for (int i = 0; i < CardImageDiffCount; i++)
		{
			assetName = PurgationPopupView.SelectedUnit.img;
			assetName += "_Card" + UnitDef.GetUnitRankSuffix((UnitDef.UnitRank)i);
			bundlePath = "/Images/Character/Card/Normal/" + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(bundlePath);
		}

		//変更後カード画像
		for (int i = 0; i < CardImageDiffCount; i++)
		{
			assetName = PurgationPopupView.UnitAfterImg;
			assetName += "_Card" + UnitDef.GetUnitRankSuffix((UnitDef.UnitRank)i);
			bundlePath = "/Images/Character/Card/Normal/" + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(bundlePath);
		}

		//変更後キャラセリフ
		assetName = PurgationPopupView.UnitAfterImg;
		// The standing image suffix comes from the state that GetCurrentStateWithOnlyHP derives
		// from the selected unit's hp against hp_max.
		assetName += "_StandM" + UnitDef.GetUnitStateSuffix(UnitDef.GetCurrentStateWithOnlyHP(PurgationPopupView.SelectedUnit.hp, PurgationPopupView.SelectedUnit.hp_max));
		bundlePath = "/Images/Character/StandLibrary/" + assetName;
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);
		
		//変更ボイス
		assetName = VoiceDef.GetVoiceAssetBaseName(PurgationPopupView.UnitVoice);
		assetName = assetName + VoiceDef.VoiceClass._combat_voice;
		// The combat voice name is adjusted with the selected unit's mrg before it is used as both
		// the asset name and the path tail.
		assetName = VoiceDef.ConvertAssetBaseName(assetName, PurgationPopupView.SelectedUnit.mrg);
		bundlePath = VoiceDef.GetVoiceRootPath(PurgationPopupView.UnitVoice) + assetName;
		assetNamesList.Add(assetName);
		bundlePathList.Add(bundlePath);

		//指定アセットバンドルを読み込む
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	public bool IsPreloadFinished()
	{
		ABDef.LoadState state = bundleManager.UpdateLoadState();

		// Any state other than Success returns false, so the caller keeps polling.
		if (state == ABDef.LoadState.Success)
		{
			//変更前カード画像
			int pathIndex = 0;
			Sprite standingSprite = null;
			for (int i = 0; i < CardImageDiffCount; i++)
			{
				// Only the first Sprite in each card bundle is kept.
				standingSprite = bundleManager.LoaderList[bundlePathList[pathIndex]].GetBundleAssets<Sprite>()[0];
				cardSpriteB.Add(standingSprite);
				pathIndex++;
			}

			//変更後カード画像
			for (int i = 0; i < CardImageDiffCount; i++)
			{
				standingSprite = bundleManager.LoaderList[bundlePathList[pathIndex]].GetBundleAssets<Sprite>()[0];
				cardSpriteA.Add(standingSprite);
				pathIndex++;
			}

			//変更後キャラセリフ
			standingSprite = bundleManager.LoaderList[bundlePathList[pathIndex]].GetBundleAssets<Sprite>()[0];
			charaStandLBSprite.Add(standingSprite);
			pathIndex++;

			//変更後ボイス
			UnitVoiceManager unitVoice = new UnitVoiceManager();
			// Removes the combat voice class text that was appended during preloading, leaving the
			// base name that CreateVoiceDict combines with the class again.
			string baseName = assetNamesList[pathIndex].Replace(VoiceDef.VoiceClass._combat_voice.ToString(), string.Empty);
			unitVoice.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[pathIndex]].Bundle, VoiceDef.VoiceClass._combat_voice, baseName, PurgationPopupView.SelectedUnit.mrg);
			playerUnitVoiceList.Add(unitVoice);
			pathIndex++;

			//全アセット取得完了
			bundleManager.ReleaseLoaderList();

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// キャラクターカードイラスト取得
	/// </summary>
	public Sprite GetCardSprite(BattalionMember unit, bool isBefore)
	{
		return GetCardSprite(unit.rank, isBefore);
	}
	
	public Sprite GetCardSprite(int rank, bool isBefore)
	{
		Sprite s = null;
		int convRank = rank;
		// Ranks at or above 3 are clamped to index 2. For example, rank 5 uses the same sprite as
		// rank 2, while rank 1 uses index 1.
		if (convRank >= CardImageDiffCount)
		{
			convRank = CardImageDiffCount - 1;
		}

		if (isBefore)
		{
			// The count check makes this return null before the preload has filled the list.
			if(cardSpriteB.Count > 0){ s = cardSpriteB[convRank];}
		}
		else
		{
			if(cardSpriteA.Count > 0){ s = cardSpriteA[convRank];}
		}

		return s;
	}

	/// <summary>
	/// キャラクター立ち絵（セリフなし）ゲット
	/// </summary>
	public Sprite GetCharaStandLBSprite()
	{
		Sprite s = null;
		if (charaStandLBSprite.Count > 0) { s = charaStandLBSprite[0]; }
		
		return s;
	}

	public AudioClip GetUnitVoice()
	{
		AudioClip ac = null;
		if (playerUnitVoiceList.Count > 0)
		{
			// Only the release voice type is taken from the single voice manager.
			return playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._release);
		}

		return ac;
	}
}
