/*
 * Loads and caches the shop's asset-bundle content: clerk sprites and voices, item icons, a
 * stand-character sprite and voice, a weapon-plan sprite and a tutorial operator sprite. Each
 * asset uses two steps: a StartPreload method asks the shared AssetBundlesManager to load bundles,
 * then the matching IsPreload method is polled until UpdateLoadState reports Success, when it
 * pulls the asset out of LoaderList and caches it for the Get methods. Awake takes the manager and
 * publishes this object through the static Instance; ClearMemory drops the caches, the manager and
 * Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Quarotor.Foundation;
using Quarotor.Common.Resource;

public class SHPResourceManager : MonoBehaviour
{
	public static SHPResourceManager Instance = null;
	
	private enum BundleIndex
	{
		Voice,
		ClerkNormal,
		ClerkSmile,
		ClerkEmbarrassed,
		ClerkBared,
	}
	
	private enum SalesClerk
	{
		Normal,
		Smile,
		Embarassed,
		Bared,
	}
	
	private const string IconCommonDir = "/images/ItemIcon/Common/";
	private const string CharaStandDir = "/images/character/stand/";
	private const string CharaVoiceDir = "/voices/";
	private const string WeaponPlanDir = "/Images/WeaponPlan/";
	
	private string BundleClerkVoicePath = "/Voices/salesclerk_voices/salesclerk_usualy_voice";
	
	private const string BundlePathDefaultImage = "/Images/Character/Stand/clerk_01";
	private const string AssetPathDefaultImage = "clerk_01";
	private const string BundlePathSmileImage = "/Images/Character/Stand/clerk_02";
	private const string AssetPathSmileImage = "clerk_02";
	
	private AssetBundlesManager bundleManager;
	
	private Sprite imgClearkDefault = null;
	private Sprite imgSmileClerk = null;
	private AudioClip[] voicesSalesClerk = null;
	
	private Dictionary<string, Sprite> imagesItemIcon = null;
	private Sprite imageStandCharacter = null;
	private Sprite imageArms = null;
	private Sprite imageTuto = null;
	private AudioClip voiceStandCharacter = null;
	
	private List<string> IconBundleNames;
	private List<string> IconAssetNames;
	
	/// <summary>
	/// Both cached clerk sprites are cleared first, so their getters return null until
	/// IsPreloadClerkImages succeeds; both bundles are requested in one batch.
	/// </summary>
	public void StartPreloadClerkImages()
	{
		imgClearkDefault = null;
		imgSmileClerk = null;
		
		List<string> bundles = new List<string>();
		bundles.Add(BundlePathDefaultImage);
		bundles.Add(BundlePathSmileImage);
		
		bundleManager.LoadAssetBundles(bundles.ToArray());
	}
	
	public bool IsPreloadClerkImages()
	{
		// UpdateLoadState takes no bundle argument, so this reports on whatever load was started
		// last; any result other than Success returns false and leaves the fields untouched, and
		// the caller keeps polling.
		if(bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
			imgClearkDefault = bundleManager.LoaderList[BundlePathDefaultImage].GetAsset<Sprite>(AssetPathDefaultImage);
			imgSmileClerk = bundleManager.LoaderList[BundlePathSmileImage].GetAsset<Sprite>(AssetPathSmileImage);
			
			return true;
		}
		return false;
	}

	void Awake ()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		// Other scripts reach this object through Instance only after this Awake has run.
		Instance = this;
	}
	
	public void StartPreloadClerkVoice()
	{
		bundleManager.LoadAssetBundle(BundleClerkVoicePath);
	}
	
	public bool IsPreloadClerkVoice()
	{
		if(bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {			
			// Every AudioClip in the clerk voice bundle is cached as one array.
			voicesSalesClerk = bundleManager.LoaderList[BundleClerkVoicePath].GetBundleAssets<AudioClip>();
			
			return true;
		}
		return false;
	}
	
	public void StartPreloadIcons(List<string> iconBundleNames)
	{
		imagesItemIcon = null;
		// Both name lists refer to the caller's own list object, so the icon dictionary built
		// later is keyed by the bundle names themselves, and later changes the caller makes to
		// that list are seen here too.
		IconBundleNames = iconBundleNames;
		IconAssetNames = iconBundleNames;
		
		for(int i=0; i<IconBundleNames.Count; i++) {
			IconBundleNames[i] = iconBundleNames[i];
		}
		
		bundleManager.LoadAssetBundles(iconBundleNames.ToArray());
	}
	
	public bool IsPreloadIcons()
	{
		if(bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
			
			imagesItemIcon = new Dictionary<string, Sprite>();
			imagesItemIcon = new Dictionary<string, Sprite>(IconBundleNames.Count);
			// Each bundle contributes only its first Sprite; for two bundle names the dictionary
			// gets two entries keyed by those names. A duplicate name overwrites the earlier entry
			// instead of throwing, since the indexer is used.
			for(int i=0; i<IconBundleNames.Count; i++) {
				imagesItemIcon[IconAssetNames[i]] = bundleManager.LoaderList[IconBundleNames[i]].GetBundleAssets<Sprite>()[0];
			}
			
			return true;
		}
		return false;
	}
	
	public void StartPreloadItemIconsAll(string iconName)
	{
		// The bundle path is the common icon directory plus the name, so a name x becomes
		// /images/ItemIcon/Common/x.
		bundleManager.LoadAssetBundle(IconCommonDir + iconName);
	}
	
	public void StartPreloadStandCharacter(string assetName)
	{
		if(imageStandCharacter != null) {//一回でもロードされてたらそのロード/images/character/stand/×××をアンロード
			Resources.UnloadAsset(imageStandCharacter.texture);
		}
		DebugEx.Log("キャラ立ち絵ロード開始： /images/character/stand/" + assetName);
		bundleManager.LoadAssetBundle(CharaStandDir + assetName);
	}
	
	public bool IsPreloadStandCharacter(string assetName)
	{
		if(bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
			// The key must be built exactly as in StartPreloadStandCharacter, and the sprite
			// inside the bundle must be named assetName.
			imageStandCharacter = bundleManager.LoaderList[CharaStandDir + assetName].GetAsset<Sprite>(assetName);
			DebugEx.Log("キャラ立ち絵ロード完了： /images/character/stand/" + assetName);
			return true;
		}
		
		return false;
	}
	
	public void StartPreloadUnitVoice(string assetName)
	{
		if(voiceStandCharacter != null) { //一回でもロードされてたらそのロード/voices/×××をアンロード
			Resources.UnloadAsset(voiceStandCharacter);
		}
		
		string voiceFileName;
		string localDirPath;
		string assetBaseName;
		
		// The bundle path is the voice root directory plus the base name with the usual-voice
		// suffix, converted with index 0; IsPreloadUnitVoice repeats these same steps to find the
		// LoaderList key, so the two must stay in step.
		localDirPath = VoiceDef.GetVoiceRootPath(assetName);
		assetBaseName = VoiceDef.GetVoiceAssetBaseName(assetName);
		
		assetBaseName += VoiceDef.VoiceClass._usualy_voice;
		assetBaseName = VoiceDef.ConvertAssetBaseName(assetBaseName, 0);
		
		voiceFileName = localDirPath + assetBaseName;
		
		List<string> bundles = new List<string>();
		bundles.Add(voiceFileName);
		bundleManager.LoadAssetBundles(bundles.ToArray());
	}
	
	public bool IsPreloadUnitVoice(string assetName)
	{
		if(bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
			string voiceFileName;
			string localDirPath;
			string assetBaseName;
			
			localDirPath = VoiceDef.GetVoiceRootPath(assetName);
			assetBaseName = VoiceDef.GetVoiceAssetBaseName(assetName);
			
			assetBaseName += VoiceDef.VoiceClass._usualy_voice;
			assetBaseName = VoiceDef.ConvertAssetBaseName(assetBaseName, 0);
			
			voiceFileName = localDirPath + assetBaseName;
			
			// A UnitVoiceManager is built over the loaded bundle, and only its join-type clip is
			// kept.
			UnitVoiceManager voice = new UnitVoiceManager();
			voice.CreateVoiceDict(bundleManager.LoaderList[voiceFileName].Bundle, VoiceDef.VoiceClass._usualy_voice, assetName, 0);
			
			voiceStandCharacter = voice.GetVoiceClip(VoiceDef.VoiceType._join);
			
			return true;
		}
		return false;
	}
	
	public void StartPreloadArms(string assetName)
	{
		if(imageArms != null) {
			// A previously loaded weapon-plan texture is unloaded before the next bundle is
			// requested, as with the stand character.
			Resources.UnloadAsset(imageArms.texture);
		}
		bundleManager.LoadAssetBundle(WeaponPlanDir + assetName);
	}
	
	public bool IsPreloadArms(string assetName)
	{
		if(bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
			imageArms = bundleManager.LoaderList[WeaponPlanDir + assetName].GetAsset<Sprite>(assetName);
			return true;
		}
		return false;
	}
	
	public void StartPreloadTuto()
	{
		// The tutorial sprite comes from the operator image with a fixed pose, accessory and
		// expression; IsPreloadTuto rebuilds the same path as its LoaderList key.
		bundleManager.LoadAssetBundle(CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile));
	}
	
	public bool IsPreloadTuto()
	{
		if(bundleManager.UpdateLoadState() == ABDef.LoadState.Success) {
			imageTuto = bundleManager.LoaderList[CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Smile)].GetAsset<Sprite>("bg_00001_StandL_09");
			
			return true;
		}
		return false;
	}
	
	//以下は読込済みの画像各種を渡す関数
	public AudioClip[] GetVoicesSalesClerk()
	{
		return voicesSalesClerk;
	}
	
	public Sprite GetSpriteDefaultSalesClerk()
	{
		return imgClearkDefault;
	}
	
	public Sprite GetSpriteSmileSalesClerk()
	{
		return imgSmileClerk;
	}
	
	public Sprite GetDicIcon(string key)
	{
		// Throws KeyNotFoundException for an unknown key, and NullReferenceException before
		// IsPreloadIcons succeeds or after ClearMemory, because the dictionary is null then.
		return imagesItemIcon[key];
	}
	
	public Sprite GetStandCharacterSprite()
	{
		return imageStandCharacter;
	}
	
	public AudioClip GetUnitVoice()
	{
		return voiceStandCharacter;
	}
	
	public Sprite GetArmsSprite()
	{
		return imageArms;
	}
	
	public Sprite GetTutoStandCharaSprite()
	{
		return imageTuto;
	}
	
	public void Release()
	{
		// Uses bundleManager, so it has to run before ClearMemory, which sets the manager to null.
		bundleManager.ReleaseLoaderList();
	}
	
	public void DBGIconsInfo()
	{
	}
	
	public void ClearMemory()
	{
		// Unity's bool check is false for null or destroyed objects; only the two clerk textures
		// are unloaded here, while the other sprites and clips are only dereferenced.
		if(imgSmileClerk) {
			Resources.UnloadAsset(imgSmileClerk.texture);
			imgSmileClerk = null;
		}
		if(imgClearkDefault) {
			Resources.UnloadAsset(imgClearkDefault.texture);
			imgClearkDefault = null;
		}
		imageArms = null;
		imagesItemIcon = null;
		imageStandCharacter = null;
		
		voicesSalesClerk = null;
		voiceStandCharacter = null;
		imageTuto = null;
		
		IconBundleNames = null;
		IconAssetNames = null;
		
		// After this point every Start, IsPreload and Release call would throw, because the
		// manager is null until a new Awake runs; clearing Instance lets other scripts see that no
		// manager is live.
		bundleManager = null;
		
		Instance = null;
		
		GC.Collect();
		
	}
}
