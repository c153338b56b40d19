/*
 * Loads the card image and the usual-voice bundle for the unit selected in RemodelingResultPopup,
 * then serves the card sprite and the remodeling voice clip. StartPreloadAssetBundles queues both
 * paths, card first and voice second. IsPreloadFinished is polled until the bundle manager reports
 * success and then reads them back in that order. GetCardSprite and GetUnitVoice return null until
 * that has happened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.Resource;

public class RemodelingResultResourceManager : MonoBehaviour
{
	private AssetBundlesManager bundleManager = null;

	private RemodelingResultPopup RemodelingResultPopupView = null;

	public static RemodelingResultResourceManager Instance = null;

	private List<Sprite> cardSprite = new List<Sprite>();

	private List<UnitVoiceManager> playerUnitVoiceList = new List<UnitVoiceManager>();

	private List<string> assetNamesList = new List<string>();

	private List<string> bundlePathList = new List<string>();

	private void Awake()
	{
		this.bundleManager = Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		this.RemodelingResultPopupView = base.GetComponent<RemodelingResultPopup>();
		RemodelingResultResourceManager.Instance = this;
	}

	public void StartPreloadAssetBundles()
	{
		string text = string.Empty;
		string text2 = string.Empty;
		text = this.RemodelingResultPopupView.SelectedUnit.img;
		text += "_Card";
		// The card name joins img, "_Card" and a suffix chosen from the unit's rank, under
		// "/Images/Character/Card/Normal/".
		text += UnitDef.GetUnitRankSuffix((UnitDef.UnitRank)this.RemodelingResultPopupView.SelectedUnit.rank);
		text2 = "/Images/Character/Card/Normal/" + text;
		this.assetNamesList.Add(text);
		this.bundlePathList.Add(text2);
		text = VoiceDef.GetVoiceAssetBaseName(this.RemodelingResultPopupView.SelectedUnit.voice);
		// Appending the enum value adds its name, which IsPreloadFinished strips from the stored
		// asset name again.
		text += VoiceDef.VoiceClass._usualy_voice;
		text = VoiceDef.ConvertAssetBaseName(text, this.RemodelingResultPopupView.SelectedUnit.mrg);
		text2 = VoiceDef.GetVoiceRootPath(this.RemodelingResultPopupView.SelectedUnit.voice) + text;
		this.assetNamesList.Add(text);
		this.bundlePathList.Add(text2);
		this.bundleManager.LoadAssetBundles(this.bundlePathList.ToArray(), true);
	}

	public bool IsPreloadFinished()
	{
		ABDef.LoadState loadState = this.bundleManager.UpdateLoadState();
		if (loadState == ABDef.LoadState.Success)
		{
			int index = 0;
			Sprite item = null;
			item = this.bundleManager.LoaderList[this.bundlePathList[index]].GetBundleAssets<Sprite>()[0];
			this.cardSprite.Add(item);
			index++;
			UnitVoiceManager unitVoiceManager = new UnitVoiceManager();
			// The usual-voice class name is removed from the stored name. The rest is passed with
			// mrg to build the voice dictionary from the second bundle.
			string remove = this.assetNamesList[index].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
			unitVoiceManager.CreateVoiceDict(this.bundleManager.LoaderList[this.bundlePathList[index]].Bundle, VoiceDef.VoiceClass._usualy_voice, remove, this.RemodelingResultPopupView.SelectedUnit.mrg);
			this.playerUnitVoiceList.Add(unitVoiceManager);
			index++;
			this.bundleManager.ReleaseLoaderList();
			return true;
		}
		return false;
	}

	public Sprite GetCardSprite()
	{
		Sprite result = null;
		if (this.cardSprite.Count > 0)
		{
			result = this.cardSprite[0];
		}
		return result;
	}

	public AudioClip GetUnitVoice()
	{
		AudioClip result = null;
		if (this.playerUnitVoiceList.Count > 0)
		{
			// Only the first voice manager is consulted, and the clip it is asked for is the
			// remodeling type.
			return this.playerUnitVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._remodeling);
		}
		return result;
	}
}
