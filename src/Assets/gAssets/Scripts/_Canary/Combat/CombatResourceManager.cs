/*
 * Collects every asset bundle a combat needs into one list, loads them in a single request, and
 * copies the results into its own fields once loading succeeds. Those results are unit SD sprites,
 * combat voices, stage map text and cut-in components, and the loaders are released after the
 * copy. StartPreloadAssetBundles must run first. IsPreloadFinished is then polled until it returns
 * true, because it reads the path and asset-name fields the start call filled in. Unit cut-in
 * portraits load one at a time on demand: a start call creates a loader, Update polls it, and
 * finished sprites are cached by path. The tutorial operator image uses the same start-then-poll
 * pattern with its own loader.
 */
using System.Collections.Generic;
using UnityEngine;
using Quarotor.Common.Resource;
using Quarotor.Foundation;

/// <summary>
/// 戦闘画面のリソース管理クラス
/// ユニットのSD画像・ボイス、マップデータ、カットインをアセットバンドルから読み込んで保持する
/// </summary>
public class CombatResourceManager : SingletonMonoBehaviour<CombatResourceManager>
{
	/// <summary>
	/// Set in Awake from the singleton, and every load in this class goes through it, so no public
	/// method here works before Awake has run.
	/// </summary>
	private AssetBundlesManager bundleManager;
	private AppData appData;
	private CombatView combatView;

	// 先読みするバンドルのパス一覧
	private List<string> bundlePathList = new List<string>();

	// ユニットのSD画像 (キーはバンドルパス)
	private Dictionary<string, Sprite> sdSprites = new Dictionary<string, Sprite>();

	// ユニットの戦闘ボイス (キーはバンドルパス)
	private Dictionary<string, UnitVoiceManager> unitVoices = new Dictionary<string, UnitVoiceManager>();

	// マップデータ
	private string stageMapBundlePath = string.Empty;
	/// <summary>
	/// Set together with stageMapBundlePath by StartPreloadAssetBundles, and read by
	/// IsPreloadFinished to pick the TextAsset out of the map bundle.
	/// </summary>
	private string stageMapAssetName = string.Empty;
	/// <summary>
	/// Stays empty until preload finishes, and stays empty for the whole combat in noConnectingMode
	/// because no map is queued then.
	/// </summary>
	private string stageMapData = string.Empty;
	public string StageMapData { get { return stageMapData; } }

	// カットイン
	private CoinTossCutin coinTossCutIn;
	public CoinTossCutin CoinTossCutIn { get { return coinTossCutIn; } }

	/// <summary>
	/// Empty unless a normal combat uses the reconnaissance item; IsPreloadFinished treats the
	/// empty value as "no reconnaissance cut-in" and skips fetching it.
	/// </summary>
	private string reconnaissanceCutinBundlePath = string.Empty;
	private string reconnaissanceCutinAssetName = string.Empty;
	private ReconnaissanceCutin reconnaissanceCutin;
	public ReconnaissanceCutin ReconnaissanceCutin { get { return reconnaissanceCutin; } }

	/// <summary>
	/// Fetched for every combat type, since its bundle path is added to the preload list
	/// unconditionally.
	/// </summary>
	private CutInAnimManager unitDeployCutIn;
	public CutInAnimManager UnitDeployCutIn { get { return unitDeployCutIn; } }

	/// <summary>
	/// Only assigned in normal combat; other modes never touch it.
	/// </summary>
	private CutInAnimManager supportBombingCutIn;
	public CutInAnimManager SupportBombingCutIn { get { return supportBombingCutIn; } }

	// ユニットのカットイン画像 (キーはバンドルパス)
	private Dictionary<string, Sprite> cutInSprites = new Dictionary<string, Sprite>();
	/// <summary>
	/// Non-null exactly while a cut-in portrait is loading; IsLoadingCurrentCutInSprite and
	/// UpdateCutInSpriteLoading both key off this.
	/// </summary>
	private AssetBundleLoader cutInLoader;
	/// <summary>
	/// Remembered so the finished sprite can be cached under the same path that
	/// StartLoadingCurrentCutInSprite looks up.
	/// </summary>
	private string cutInLoadingPath = string.Empty;
	/// <summary>
	/// Null while loading, when the unit has no image, or after a failed load; callers can only
	/// tell these apart through IsLoadingCurrentCutInSprite.
	/// </summary>
	private Sprite currentCutInSprite;
	public Sprite CurrentCutInSprite { get { return currentCutInSprite; } }

	// カットイン画像の読み込み中か
	public bool IsLoadingCurrentCutInSprite { get { return cutInLoader != null; } }

	// チュートリアルのオペレーター立ち絵
	private AssetBundleLoader operatorLoader;
	/// <summary>
	/// Keeps the last successfully loaded image; a failed load leaves the previous one in place.
	/// </summary>
	private Sprite operatorStandImage;
	public Sprite OperatorStandImage { get { return operatorStandImage; } }

	private void Awake()
	{
		bundleManager = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		appData = SingletonMonoBehaviour<AppData>.Instance;
		// CombatView must be on the same GameObject; its noConnectingMode decides whether a map
		// bundle is preloaded.
		combatView = GetComponent<CombatView>();
	}

	private void Update()
	{
		// Polls the on-demand cut-in loader every frame so the sprite is picked up without the
		// caller having to poll.
		UpdateCutInSpriteLoading();
	}

	#region 先読み

	/// <summary>
	/// 戦闘で使うアセットバンドルの読み込みを開始する
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		// New collections on each preload so a later combat does not inherit the previous combat's
		// paths, sprites or voices.
		bundlePathList = new List<string>();
		sdSprites = new Dictionary<string, Sprite>();
		unitVoices = new Dictionary<string, UnitVoiceManager>();

		var gameData = appData.combatGameData;

		// ユニットのSD画像とボイス
		var units = new List<CombatUnitData>();
		// Player and enemy units go through one loop; AddBundlePath drops duplicates, so two units
		// with the same imgName queue one bundle.
		units.AddRange(gameData.playerUnitList);
		units.AddRange(gameData.enemyUnitList);
		foreach (var data in units)
		{
			AddBundlePath(UnitDef.GetSDImagePath(data.imgName));
			// Units without a voiceName get no voice bundle, and GetUnitVoice returns null for
			// them.
			if (!string.IsNullOrEmpty(data.voiceName))
			{
				AddBundlePath(GetVoiceBundlePath(data));
			}
		}

		// 本部・レイドボスのSD画像
		AddBundlePath(UnitDef.PlayerHeadquartersImagePath);
		// Raid queues the boss's SD image and voice, and normal queues the enemy headquarters
		// image. Other modes queue nothing more here, because GetManeuverSDSprite draws both
		// headquarters with the player image.
		switch (gameData.combatType)
		{
			case CombatDef.CombatMode.raid:
				AddBundlePath(UnitDef.GetSDImagePath(gameData.enemyHQData.imgName));
				if (!string.IsNullOrEmpty(gameData.enemyHQData.voiceName))
				{
					AddBundlePath(GetVoiceBundlePath(gameData.enemyHQData));
				}
				break;
			case CombatDef.CombatMode.normal:
				AddBundlePath(UnitDef.EnemyHeadquartersImagePath);
				break;
		}

		// マップデータ
		stageMapBundlePath = string.Empty;
		stageMapAssetName = string.Empty;
		stageMapData = string.Empty;
		// In noConnectingMode all three map fields stay empty, so IsPreloadFinished skips the map
		// and StageMapData stays empty.
		if (!combatView.noConnectingMode)
		{
			switch (gameData.combatType)
			{
				case CombatDef.CombatMode.maneuver:
					stageMapBundlePath = CombatDef.GetMapMaeneuverBundlePath(gameData.randomMapID);
					stageMapAssetName = CombatDef.GetMapMaeneuverAssetName(gameData.randomMapID);
					break;
				case CombatDef.CombatMode.pvp:
					stageMapBundlePath = CombatDef.GetMapPVPBundlePath();
					stageMapAssetName = CombatDef.GetMapPVPAssetName(gameData.randomMapID);
					break;
				case CombatDef.CombatMode.raid:
					stageMapBundlePath = CombatDef.GetMapRaidBundlePath();
					stageMapAssetName = CombatDef.GetMapRaidAssetName(gameData.randomMapID);
					break;
				case CombatDef.CombatMode.normal:
				// Any combat type not listed above falls through to the sortie-based map.
				default:
					stageMapBundlePath = CombatDef.GetMapDataBundlePath(gameData.sortieid);
					stageMapAssetName = CombatDef.GetMapDataAssetName(gameData.sortieid);
					break;
			}
			// マップのバンドルパスはバンドルのルートからの相対なので、ローダーの名前の形（"/"始まり）にする
			stageMapBundlePath = "/" + stageMapBundlePath;
			// The prefixed string is also the key IsPreloadFinished uses in LoaderList, so both
			// places must use this same value.
			AddBundlePath(stageMapBundlePath);
		}

		// カットイン
		AddBundlePath(CombatDef.UnitDeployAnimBundlePath);
		reconnaissanceCutinBundlePath = string.Empty;
		reconnaissanceCutinAssetName = string.Empty;
		switch (gameData.combatType)
		{
			case CombatDef.CombatMode.pvp:
				AddBundlePath(CombatDef.CointossCutinBundlePath);
				break;
			case CombatDef.CombatMode.normal:
				AddBundlePath(CombatDef.SupportBombingCutInBundlePath);
				if (gameData.useReconnaissanceItem)
				{
					// The Copter value selects the heli bundle and the heli asset name together;
					// any other scout_type gets the standard pair.
					bool isHeli = gameData.scout_type == (int)CombatDef.ReconnaissanceItem.Copter;
					reconnaissanceCutinBundlePath = isHeli ? CombatDef.ReconnaissanceHeliCutinBundlePath : CombatDef.ReconnaissanceCutinBundlePath;
					reconnaissanceCutinAssetName = isHeli ? CombatDef.AssetNameReconnaissanceHeli : CombatDef.AssetNameReconnaissance;
					AddBundlePath(reconnaissanceCutinBundlePath);
				}
				break;
		}

		// One request for all collected paths; IsPreloadFinished polls the same manager for its
		// state.
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// 先読みが終わったかを調べ、終わっていれば読み込んだリソースを保持する
	/// </summary>
	public bool IsPreloadFinished()
	{
		// Any state other than Success returns false here, so callers poll this every frame until
		// it turns true.
		if (bundleManager.UpdateLoadState() != ABDef.LoadState.Success)
		{
			return false;
		}

		var gameData = appData.combatGameData;
		var loaders = bundleManager.LoaderList;

		// SD画像とボイス
		foreach (var path in bundlePathList)
		{
			// SD bundles are recognised by their path prefix; the first Sprite in each bundle is
			// taken as the unit's image.
			if (path.StartsWith(UnitDef.CharacterImageRootPath + UnitDef.SDImageFolderName))
			{
				sdSprites[path] = loaders[path].GetBundleAssets<Sprite>()[0];
			}
		}
		// The unit list is rebuilt because creating a voice manager needs each unit's data
		// (voiceName and mrg), not only the bundle path. The raid boss is added to match the
		// preload.
		var units = new List<CombatUnitData>();
		units.AddRange(gameData.playerUnitList);
		units.AddRange(gameData.enemyUnitList);
		if (gameData.combatType == CombatDef.CombatMode.raid)
		{
			units.Add(gameData.enemyHQData);
		}
		foreach (var data in units)
		{
			if (string.IsNullOrEmpty(data.voiceName))
			{
				continue;
			}
			string path = GetVoiceBundlePath(data);
			// Units that resolve to the same voice bundle path share one manager, built with the
			// first such unit's mrg.
			if (unitVoices.ContainsKey(path))
			{
				continue;
			}
			var voiceManager = new UnitVoiceManager();
			string assetName = GetVoiceAssetName(data);
			// The voice class name is cut out of the asset name to get the resource id passed to
			// CreateVoiceDict.
			string resID = assetName.Replace(VoiceDef.VoiceClass._combat_voice.ToString(), string.Empty);
			voiceManager.CreateVoiceDict(loaders[path].Bundle, VoiceDef.VoiceClass._combat_voice, resID, data.mrg);
			unitVoices.Add(path, voiceManager);
		}

		// マップデータ
		if (stageMapBundlePath.Length > 0)
		{
			// The map bundle is looked up by the "/"-prefixed path, and the text is read from the
			// asset named when preload started.
			stageMapData = loaders[stageMapBundlePath].GetAsset<TextAsset>(stageMapAssetName).text;
		}

		// カットイン
		unitDeployCutIn = loaders[CombatDef.UnitDeployAnimBundlePath].GetAsset<GameObject>(CombatDef.AssetNameUnitDeployAnim).GetComponent<CutInAnimManager>();
		switch (gameData.combatType)
		{
			case CombatDef.CombatMode.pvp:
				coinTossCutIn = loaders[CombatDef.CointossCutinBundlePath].GetAsset<GameObject>(CombatDef.AssetNameCointoss).GetComponent<CoinTossCutin>();
				break;
			case CombatDef.CombatMode.normal:
				supportBombingCutIn = loaders[CombatDef.SupportBombingCutInBundlePath].GetAsset<GameObject>(CombatDef.AssetNameSupportBombing).GetComponent<CutInAnimManager>();
				if (reconnaissanceCutinBundlePath.Length > 0)
				{
					reconnaissanceCutin = loaders[reconnaissanceCutinBundlePath].GetAsset<GameObject>(reconnaissanceCutinAssetName).GetComponent<ReconnaissanceCutin>();
				}
				break;
		}

		// Every lookup into loaders has to happen above this call, since the loader list is
		// released here.
		bundleManager.ReleaseLoaderList();
		return true;
	}

	/// <summary>
	/// Linear Contains keeps the list free of duplicates, so a shared bundle is requested once.
	/// </summary>
	private void AddBundlePath(string path)
	{
		if (!bundlePathList.Contains(path))
		{
			bundlePathList.Add(path);
		}
	}

	// 戦闘ボイスのアセット名
	private static string GetVoiceAssetName(CombatUnitData data)
	{
		// The asset name is built from the base name for voiceName plus the combat voice class,
		// then converted with mrg.
		string assetName = VoiceDef.GetVoiceAssetBaseName(data.voiceName);
		assetName += VoiceDef.VoiceClass._combat_voice;
		return VoiceDef.ConvertAssetBaseName(assetName, data.mrg);
	}

	// 戦闘ボイスのバンドルパス
	private static string GetVoiceBundlePath(CombatUnitData data)
	{
		// Preload, extraction and GetUnitVoice all build the key through this method, so the
		// dictionary keys always match.
		return VoiceDef.GetVoiceRootPath(data.voiceName) + GetVoiceAssetName(data);
	}

	#endregion

	#region SD画像・ボイス

	/// <summary>
	/// 通常戦闘のユニットのSD画像
	/// </summary>
	public Sprite GetSDSprite(CombatUnitObj unit)
	{
		// Headquarters units use the image for their own side; all other units use their imgName
		// SD path.
		if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
		{
			return GetLoadedSDSprite(unit.position == CombatUnitObj.Position.Player ? UnitDef.PlayerHeadquartersImagePath : UnitDef.EnemyHeadquartersImagePath);
		}
		return GetLoadedSDSprite(UnitDef.GetSDImagePath(unit.Data.imgName));
	}

	/// <summary>
	/// 演習・傭兵・レイド戦のユニットのSD画像 (本部はどちらの軍も自軍の本部)
	/// </summary>
	public Sprite GetManeuverSDSprite(CombatUnitObj unit)
	{
		// Both armies' headquarters map to the player image path; outside normal combat it is the
		// only headquarters image that preload queues.
		if (unit.Data.unitType == UnitDef.UnitType.Headquarters)
		{
			return GetLoadedSDSprite(UnitDef.PlayerHeadquartersImagePath);
		}
		return GetLoadedSDSprite(UnitDef.GetSDImagePath(unit.Data.imgName));
	}

	/// <summary>
	/// レイドボスのSD画像
	/// </summary>
	public Sprite GetRaidBossSDSprite(CombatUnitObj unit)
	{
		return GetLoadedSDSprite(UnitDef.GetSDImagePath(unit.Data.imgName));
	}

	/// <summary>
	/// Returns null instead of throwing when the path was not preloaded or preload has not
	/// finished.
	/// </summary>
	private Sprite GetLoadedSDSprite(string path)
	{
		Sprite sprite;
		sdSprites.TryGetValue(path, out sprite);
		return sprite;
	}

	/// <summary>
	/// ユニットの戦闘ボイス (ボイスを持たないユニットはnull)
	/// </summary>
	public AudioClip GetUnitVoice(CombatUnitObj unit, VoiceDef.VoiceType voiceType)
	{
		if (string.IsNullOrEmpty(unit.Data.voiceName))
		{
			return null;
		}
		UnitVoiceManager voiceManager;
		// Also null when the voice was not preloaded, for example before IsPreloadFinished has
		// returned true.
		if (!unitVoices.TryGetValue(GetVoiceBundlePath(unit.Data), out voiceManager))
		{
			return null;
		}
		return voiceManager.GetVoiceClip(voiceType);
	}

	#endregion

	#region カットイン

	/// <summary>
	/// 偵察カットインのプレハブを解放する (生成後は不要)
	/// </summary>
	public void DestroyReconnaissanceCutin()
	{
		// Only drops this class's reference to the prefab component.
		reconnaissanceCutin = null;
	}

	/// <summary>
	/// ユニット投下カットインのプレハブを解放する (生成後は不要)
	/// </summary>
	public void DestroyUnitDeployCutIn()
	{
		unitDeployCutIn = null;
	}

	/// <summary>
	/// ユニットのカットインに出す立ち絵の読み込みを開始する
	/// </summary>
	public void StartLoadingCurrentCutInSprite(CombatUnitObj unit)
	{
		// 読み込み中のものは中断する
		ReleaseCutInLoader();
		// Any in-flight load is cancelled first so a late result for the previous unit cannot
		// overwrite this one. The sprite then reads as null until the new one is ready.
		currentCutInSprite = null;

		if (string.IsNullOrEmpty(unit.Data.imgName))
		{
			return;	// 本部など立ち絵のないユニット
		}

		string path = UnitDef.GetStandLibraryImagePath(unit.Data.state, unit.Data.imgName);
		// On a cache miss TryGetValue sets currentCutInSprite to null, which keeps it empty until
		// the load below completes.
		if (cutInSprites.TryGetValue(path, out currentCutInSprite))
		{
			return;	// 読み込み済み
		}

		cutInLoadingPath = path;
		// A fresh loader per request; ReleaseCutInLoader destroys it when the load ends or is
		// cancelled.
		cutInLoader = bundleManager.GetLoader();
		cutInLoader.LoadStart(path, true);
	}

	private void UpdateCutInSpriteLoading()
	{
		if (cutInLoader == null)
		{
			return;
		}

		// Any other state means still loading, so the loader is kept and checked again next frame.
		switch (cutInLoader.State)
		{
			case ABDef.LoadState.Success:
				// The first Sprite in the bundle is used and cached, so the same unit's next
				// cut-in returns immediately.
				currentCutInSprite = cutInLoader.GetBundleAssets<Sprite>()[0];
				cutInSprites[cutInLoadingPath] = currentCutInSprite;
				ReleaseCutInLoader();
				break;
			case ABDef.LoadState.Error:
				// 画像なしでカットインを進める
				ReleaseCutInLoader();
				break;
		}
	}

	private void ReleaseCutInLoader()
	{
		if (cutInLoader != null)
		{
			// The loader lives on its own GameObject, so destroying that object disposes of it.
			Destroy(cutInLoader.gameObject);
			cutInLoader = null;
		}
	}

	#endregion

	#region チュートリアル

	/// <summary>
	/// チュートリアルのオペレーター立ち絵の読み込みを開始する
	/// </summary>
	public void LoadOperatorStandImage(CombatTutorialControll.Step step)
	{
		// 勝利時は笑顔、それ以外は通常の表情
		var expression = (step == CombatTutorialControll.Step.Finish) ? CommonRes.OperatorExpression.Smile : CommonRes.OperatorExpression.Normal;
		// Only the expression varies with the step; pose and accessory are fixed.
		string path = CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, expression);

		// A previous operator load is abandoned by destroying its loader before starting the new
		// one.
		if (operatorLoader != null)
		{
			Destroy(operatorLoader.gameObject);
		}
		operatorLoader = bundleManager.GetLoader();
		operatorLoader.LoadStart(path, true);
	}

	/// <summary>
	/// オペレーター立ち絵の読み込みが終わったか (終わっていればOperatorStandImageにセットされる)
	/// </summary>
	public bool CheckOperatorLoaderState()
	{
		// Also true when no load was ever started, or after a previous call already finished and
		// cleared the loader.
		if (operatorLoader == null)
		{
			return true;
		}

		switch (operatorLoader.State)
		{
			case ABDef.LoadState.Success:
				operatorStandImage = operatorLoader.GetBundleAssets<Sprite>()[0];
				break;
			case ABDef.LoadState.Error:
				// On error the image is left as it was, but the loader is still destroyed and true
				// is returned so the tutorial can continue.
				break;
			default:
				// Still loading; the loader is kept for the next check.
				return false;
		}

		Destroy(operatorLoader.gameObject);
		operatorLoader = null;
		return true;
	}

	#endregion
}
