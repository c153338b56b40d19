/*
 * Loads, through the shared AssetBundlesManager, the sprites and voice data a battle result screen
 * shows, and hands them out through getters. Each Start method builds two parallel lists, asset
 * names and bundle paths, in a fixed order from the result data held by the BattleResultView on
 * the same GameObject, then requests all those bundles in one call. The matching Is...Finished
 * method is polled until the load state is Success. It then walks the same lists with one running
 * index, so every entry the Start method adds must be read back in the same order and under the
 * same conditions. Loaded sprites and UnitVoiceManager objects are kept in fields for the getters,
 * and the normal, raid and tutorial paths then release the loader list.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarotor.Common.Network;
using Quarotor.Common.Resource;
using CombatResult = Quarotor.Common.Network.CombatResult;

/// <summary>
/// バトルむviこン,キャラクタサバネイル等の表瀺素材を管理する.
/// </summary>
public class BRUnitResManager : MonoBehaviour {

	/// <summary>
	/// アセットバンドル管埀クラス
	/// </summary>
	AssetBundlesManager bundleManager;

	////////////////////////////////////////////////////////////////////////////
	// 内郚クラス定矩
    ////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// ナットキャラクタバナヌのスプラむト管理クラス
	/// </summary>
	private class UnitBanner {
		/// <summary>キャラクタ画像ID</summary>
		public string imgID;
		/// <summary>バナヌバりンドルのスプラむト</summary>
		public List<Sprite> unitBannerSprites = new List<Sprite>();
	}

	private class SpoilsChara {
		public string before_id;
		public string after_id;
		public Sprite beforeSprite;
		public Sprite afterSprite;
	}

	/// <summary>
	/// Pairs a raid reward item id with its icon sprite. Entries are added in reward order by
	/// IsPreLoadRaidFinished and looked up by id in GetIconSprite.
	/// </summary>
	private class ItemIconImage {
		public int itemID;
		public Sprite iconSprite;
	}

    ////////////////////////////////////////////////////////////////////////////
    // 非公開フィヌルド定矩
    ////////////////////////////////////////////////////////////////////////////
	BattleResultView				_BattleResultView;									// BRView

	/// <summary>
	/// 戊隙キャラクタバナヌ管理リスト
	/// </summary>
	List<UnitBanner> 				unitBanner = new List<UnitBanner>();

	/// <summary>
	/// 戊隙キャラ管理リスト
	/// ?凹リスト
	/// </summary>
	List<CombatResult.Member>		memberList = new List<CombatResult.Member>();

	/// <summary>
	/// 捕虜キャラクタの捕獲前画像素材管理リスト
	/// </summary>
	List<Sprite>					spoilsBeforeSprite = new List<Sprite>();			// スポヌルキャラ

	/// <summary>
	/// 捕虜キャラクタの捕獲埌画像素材管理リスト
	/// </summary>
	List<Sprite>					spoilsAfterSprite = new List<Sprite>();				// スポヌルキャラ

	/// <summary>
	/// アむテムアむコン画像リスト
	/// </summary>
	List<ItemIconImage>				itemIconImage = new List<ItemIconImage>();

	/// <summary>
	/// 戊隙MVPキャラクタのサりンド管理リスト
	/// </summary>
	public List<UnitVoiceManager> 	mvpCharaVoiceList = new List<UnitVoiceManager>();

	/// <summary>
	/// 捕獲緎習潜得リスト
	/// </summary>
	public List<UnitVoiceManager>	getCharaVoiceList = new List<UnitVoiceManager>();

	/// <summary>
	/// 捕獲キャラサり`ンド管理クラス
	/// </summary>
	public List<UnitVoiceManager> 	captureCharaVoiceList = new List<UnitVoiceManager>();

	/// <summary>アセットバンドル矩の生成リスト</summary>
	List<string>					assetNamesList = new List<string>();
	/// <summary>
	/// Holds the bundle path for the entry at the same index in assetNamesList. Both lists are
	/// always appended together, so one index names an asset and the bundle that holds it. The path
	/// is also the key used to read bundleManager.LoaderList.
	/// </summary>
	List<string>					bundlePathList = new List<string>();

	////////////////////////////////////////////////////////////////////////////
	// 定数
	////////////////////////////////////////////////////////////////////////////

	/// <summary>キャラクタバナヌのバリ゚ヌションの數</summary>
	private static int			BannerStateDiffCount =  4;

	////////////////////////////////////////////////////////////////////////////
	// 公開フィヌルド定矩
	////////////////////////////////////////////////////////////////////////////

	/// <summary>むンスタンス参照者</summary>
	public static BRUnitResManager 	Instance;					// リザルトマネヌゞャむンスタンス參照者

	/// <summary>
	/// Stand image of the MVP on a win, or of member 0 on a loss. The normal, PVP and raid loaders
	/// set it and GetMVPCharaSprite returns it.
	/// </summary>
	Sprite							unitMVPSprite;						// MVPキャラの立ち絵画像
	/// <summary>
	/// Set only when drop_id is above zero on the normal result path.
	/// </summary>
	Sprite 							obtainCharaSprite;					// 捕獲したキャラクタ
	/// <summary>
	/// Stand image of the raid entry, read only when raidTrg is above zero and the battle was won.
	/// Otherwise it keeps its previous value, null at first.
	/// </summary>
	Sprite 							bossSprite;

	/// <summary>
	/// SD image of the raid boss, set only by IsPreLoadRaidFinished.
	/// </summary>
	Sprite							bossSDSprite;
	/// <summary>
	/// Operator sprite set only by IsTutorialLoadFinished and returned by GetTutorialSprite.
	/// </summary>
	Sprite							OperaterImg;

	///////////////////////////////////////////////////////////////////////////
	// メ゜ッド定矩
	///////////////////////////////////////////////////////////////////////////

	/// <summary>アりェヌク</summary>
	void Awake()
	{
		// Every Start and Is...Finished method reads result data through _BattleResultView, so
		// this component has to sit on the same GameObject as the view. Instance is overwritten by
		// each Awake, so the static field refers to the most recently woken manager.
		bundleManager	 	 =  Quarotor.Foundation.SingletonMonoBehaviour<AssetBundlesManager>.Instance;
		_BattleResultView 	 =  GetComponent<BattleResultView>();
		Instance 			 =  this;
	}

	/// <summary>
	/// アセットバンドルの非局期読むみを開始する
	/// </summary>
	public void StartPreloadAssetBundles()
	{
		// 画像、ボむスのロヌド
		assetNamesList 			= new List<string>();
		// The lists are rebuilt here so the index walk in IsPreloadFinished starts at entry 0 of
		// this request. unitBanner is cleared because it is refilled from the new load.
		bundlePathList 			= new List<string>();
		unitBanner 				= new List<UnitBanner>();

		string	assetName 		=  string.Empty;
		string	BundlePath		=  string.Empty;

		// キャラクタリスト(戊隙キャラからむラストファむル名を取埗しお比范する)
		// キャラクタリストは画像IDの重耇を排陀したリストにする
		foreach(CombatResult.Member member in _BattleResultView.resultData.member) {
			// Members are deduplicated by imgID. A member is added only when memberList holds no
			// entry with the same imgID, so members sharing one image produce a single banner
			// bundle. GetBannerSprite later searches by imgID, so each of those members still
			// finds a banner.
			var   sameImgList   =  memberList.FindAll( b => b.imgID == member.imgID);
			if (sameImgList.Count <= 0) {
				memberList.Add(member);		// 同じ画像IDの時は登録しない
			} // if
		} // foreach
		
		// Adds one bundle per unique image. For imgID X the asset base name is X_Combat and the
		// path is /Images/Character/CombatBannerIcon/X_Combat. These entries come first, so
		// indices 0 to memberList.Count-1 line up with the banner loop in IsPreloadFinished.
		for( int i=0,len=memberList.Count; i<len; i++ )
		{
			// キャラクタ名取埗
			assetName = memberList[i].imgID;
			assetName += "_Combat";		// 4かトコボヌドで最埌に付ける

			// ファむル名からパスを取埗。
			BundlePath = "/Images/Character/CombatBannerIcon/" + assetName;
			
			// ファむル名に[_Combat]を付けおアセットバンドル名を䜜っおリストに加える。
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		}
		
		// 立ち絵画像
        if (_BattleResultView.resultData.isWin)
        {
			// MVP立ち絵画像
            assetName 					=  UnitDef.GetStandImagePath(_BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].state, _BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].imgID);
			// On a win the stand image comes from the member at mvpCharaIdx, in that member's
			// state. The image path is used as both the asset name and the bundle path, so the two
			// lists hold the same string here.
			BundlePath 					=  assetName;
            assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);

			// MVPキャラボむス
			assetName 		=  VoiceDef.GetVoiceAssetBaseName(_BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].voiceID);
			// The voice entry always directly follows the stand image. Maneuver mode appends the
			// leader voice class and every other mode appends the usual class. IsPreloadFinished
			// must remove the same class string later, so the two choices have to stay in
			// agreement.
			switch(_BattleResultView.combatMode) 
			{
			case CombatDef.CombatMode.maneuver:
				// 緎習戊の時はリヌダヌボむスを鳎らす
				assetName 		+=  VoiceDef.VoiceClass._leader_voice;
				break;
			default: // default normal, piv, raid
				// 捕獲戊の時は通垞ボむス
				assetName 		+=  VoiceDef.VoiceClass._usualy_voice;
				break;
			}
			// オシ゜拡匵子付きずするように拡匵
			assetName 		    = VoiceDef.ConvertAssetBaseName(assetName, _BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].mrg);
			BundlePath 			= VoiceDef.GetVoiceRootPath(_BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].voiceID) + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
        }
        else
        {
			// リヌダヌキャラ立ち絵画像
			assetName 					=  UnitDef.GetStandImagePath(_BattleResultView.resultData.member[0].state, _BattleResultView.resultData.member[0].imgID);
			// On a loss member 0 is used instead of the MVP. Its voice always uses the leader
			// class, whatever the combat mode.
			BundlePath 					=  assetName;
            assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);

			// リヌダヌキャラボむス
			assetName 		=  VoiceDef.GetVoiceAssetBaseName(_BattleResultView.resultData.member[0].voiceID);
			assetName 		+= VoiceDef.VoiceClass._leader_voice;
			// オシ゜拡匵子付きずするように拡匵
			assetName 		= VoiceDef.ConvertAssetBaseName(assetName, _BattleResultView.resultData.member[0].mrg);
			BundlePath 			= VoiceDef.GetVoiceRootPath(_BattleResultView.resultData.member[0].voiceID) + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		}

		// 捕虜キャラ
		for(int i=0;i<_BattleResultView.resultData.cap_id.Count;i++)
        {
            // スポヌルキャラクタ捕虜前画像
			assetName 					=  UnitDef.GetStandImagePath(UnitDef.UnitState.Captured, _BattleResultView.resultData.cap_id[i].before_img);
			// Each captive adds a before image in the Captured state and then an after image in
			// the None state. IsPreloadFinished reads them back in that order into
			// spoilsBeforeSprite and spoilsAfterSprite.
			BundlePath 					=  assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);

            // スポヌルキャラクタ捕虜埌画像
			assetName 					=  UnitDef.GetStandImagePath(UnitDef.UnitState.None, _BattleResultView.resultData.cap_id[i].after_img);
			BundlePath 					=  assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);

			// 捕虜キャラ捕獲埌ボむス
			assetName 		=  VoiceDef.GetVoiceAssetBaseName(_BattleResultView.resultData.cap_id[i].after_voice);
			// A voice entry is added only when the after_voice base name starts with wg_, so a
			// captive contributes two or three entries. IsPreloadFinished repeats the identical
			// test to keep its index in step. This voice uses the combat class, and
			// ConvertAssetBaseName gets 0.
			if( assetName.StartsWith("wg_") ) {
				// 戊闘終了時垞備のボむス
				assetName 		+= VoiceDef.VoiceClass._combat_voice;
				// オシ゜拡匵子付きずするように拡匵
				assetName 		= VoiceDef.ConvertAssetBaseName(assetName, 0);
				BundlePath 		= VoiceDef.GetVoiceRootPath(_BattleResultView.resultData.cap_id[i].after_voice) + assetName;
				assetNamesList.Add(assetName);
				bundlePathList.Add(BundlePath);
			}
		}

		// 獲埗キャラクタ
		if (_BattleResultView.resultData.drop_id 	> 0) {
			// drop_kind 0 selects the drop_img stand image in the None state, and 1 selects it in
			// the BadlyDamaged state.
			switch(_BattleResultView.resultData.drop_kind) 
			{
			case 0: // 通垞
				assetName 				=  UnitDef.GetStandImagePath(UnitDef.UnitState.None, _BattleResultView.resultData.drop_img);
				break;
			case 1: // 枯朜
				assetName				=  UnitDef.GetStandImagePath(UnitDef.UnitState.BadlyDamaged, _BattleResultView.resultData.drop_img);
				break;
			}
			// The obtained character adds its image entry and then its voice entry. The voice uses
			// the usual class, and 0 is passed to ConvertAssetBaseName.
			BundlePath 					=  assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);

			// 獲埗キャラクタボむス
			assetName 				=  VoiceDef.GetVoiceAssetBaseName(_BattleResultView.resultData.drop_voice);
			assetName 				+= VoiceDef.VoiceClass._usualy_voice;
			// オシ゜拡匵子付きずするように拡匵
			assetName 				= VoiceDef.ConvertAssetBaseName(assetName, 0);
			BundlePath 				= VoiceDef.GetVoiceRootPath(_BattleResultView.resultData.drop_voice) + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);

		}

		// レむドに勝ったずきはレむドボヌス情報をロヌドする
		if (_BattleResultView.resultData.raidTrg > 0 && _BattleResultView.resultData.isWin) {

			// Added only when raidTrg is above zero and the battle was won. IsPreloadFinished
			// reads it into bossSprite under the same test.
			assetName 		= UnitDef.GetStandImagePath(UnitDef.UnitState.None, _BattleResultView.resultData.raid.img);
			BundlePath 		= assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		}

		// All collected paths are requested in one call. Completion is then checked by polling
		// IsPreloadFinished.
		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// 画像同期読み蟌み
	/// </summary>
	public bool IsPreloadFinished()
	{
		ABDef.LoadState		state;
		
		// The load state is refreshed on every poll. Only Success consumes the results; any other
		// state returns false, so the caller polls again.
		state = bundleManager.UpdateLoadState();

		// 倀の初期化
		mvpCharaVoiceList 	= new List<UnitVoiceManager>();
		// The three voice lists are recreated on every call, before the state check. They stay
		// empty until the call that sees Success fills them.
		getCharaVoiceList 	= new List<UnitVoiceManager>();
		captureCharaVoiceList = new List<UnitVoiceManager>();
		
		if (state == ABDef.LoadState.Success)
		{
			int memberCount = memberList.Count;		// メンバヌリストの件數


			// assetCount counts the four banner sprites inside one bundle. allAssetCount is the
			// running index into assetNamesList and bundlePathList.
			int assetCount 		= 0;	// 1獲埗バンドル内のアセット数を超えないように぀かう
			// Example: two unique banner images, a win, one captive whose voice starts with wg_, a
			// dropped character and no raid give nine entries. They are 0-1 banners, 2 stand
			// image, 3 MVP voice, 4 captive before, 5 captive after, 6 captive voice, 7 drop image
			// and 8 drop voice. Each read below advances allAssetCount by one to follow that
			// order.
			int allAssetCount 	= 0;	// 党アセット数を超えないように぀かう
			Sprite sprite 	= null;

			/////////////////

			// アセットブンドルの参照NEW
			for( int i = 0;i<memberCount;i++,assetCount=0 ) 
			{
				// キャラクタ名
				UnitBanner unitBanner 	= new UnitBanner();
				// Each unique image gets one UnitBanner. The outer loop's increment resets
				// assetCount to 0 for the next member.
				unitBanner.imgID 		= memberList[i].imgID;

				// スプラむトを回す
				string tmpAssetName = string.Empty;
				List<Sprite> unitBannerSprites = new List<Sprite>();
				// Reads BannerStateDiffCount (4) sprites from one bundle, named base name plus the
				// suffix for UnitState 0, 1, 2 and 3. The list index therefore equals the state
				// value, which GetBannerSprite relies on. For X_Combat this requests X_Combat plus
				// each of the four state suffixes.
				for(;assetCount<BannerStateDiffCount;assetCount++)
				{
					// CombatBannerCのCはCONDITION 疲劎制のスプラむト
					tmpAssetName = assetNamesList[allAssetCount] + UnitDef.GetUnitStateSuffix((UnitDef.UnitState)assetCount);

					// 画像を読む
					sprite 	=  bundleManager.LoaderList[bundlePathList[allAssetCount]].GetAsset<Sprite>(tmpAssetName);

					// スプラむトを1ナットにたずめる
					unitBannerSprites.Add(sprite);
				}
				
				// 単䞀キャラクタの4ナット情報
				unitBanner.unitBannerSprites 	= unitBannerSprites;
				// 4ナットの情報をリストに登録
				this.unitBanner.Add(unitBanner);

				// 同じキャラでもバナヌを4ナット読んだら次はロヌドしない
				allAssetCount++;

			} // for ( =0;<memberCount;++) アセットブンドルの参照NEW

			//
			// MVPキャラ立ち絵
			//
			unitMVPSprite 	= bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0];
			// The stand image is the first Sprite in its bundle, not an asset chosen by name. The
			// increment moves the index to the voice entry.
			allAssetCount++;

			// MVPキャラのボむスを取埗する。
			UnitVoiceManager tempVoc = new UnitVoiceManager();

			// 勝利の蚭定
			string tmpVoxPath = null;

			// Replace removes the voice class string from the stored name to recover the base name
			// passed to CreateVoiceDict. The class chosen here must be the one
			// StartPreloadAssetBundles appended, or the name would keep its class string. The
			// bundle itself comes from LoaderList at the same index.
			switch(_BattleResultView.combatMode)
			{
			case CombatDef.CombatMode.maneuver:
				// 緎習戊の時はリヌダヌボむスを鳎らす
				tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);
				tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._leader_voice, tmpVoxPath,
										_BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].mrg);
				break;
			default: // default normal, piv, raid
				// 通垞戊ずPVの時は通垞ボむス
				if(_BattleResultView.resultData.isWin)
				{
					// A win outside maneuver mode uses the usual class, matching the entry built
					// from the MVP on the win path.
					tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
					tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._usualy_voice, tmpVoxPath,
											_BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].mrg);
				}
				// 負けた時はリヌダヌボむス
				else
				{
					// A loss uses the leader class, matching the entry built from member 0 on the
					// loss path.
					tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);
					tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._leader_voice, tmpVoxPath,
											_BattleResultView.resultData.member[_BattleResultView.mvpCharaIdx].mrg);
				}
				break;
			}
			// The single manager lands at index 0, which GetMVPCharaVoice, GetLoseLeaderVoice and
			// GetManeuverCharaVoice read.
			mvpCharaVoiceList.Add(tempVoc);
			
			
			// Skips past the voice entry to the first captive entry, or to whatever follows when
			// there are no captives.
			allAssetCount++;
			
			// 捕虜キャラ
			for(int i=0;i<_BattleResultView.resultData.cap_id.Count;i++)
			{
				// スポヌルキャラクタ捕虜前画像
				spoilsBeforeSprite.Add(bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0]);
				allAssetCount++;

				// スポヌルキャラクタ捕虜埌画像
				spoilsAfterSprite.Add(bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0]);
				allAssetCount++;

				// 捕虜キャラ捕獲埌ボむス
				if(VoiceDef.GetVoiceAssetBaseName(_BattleResultView.resultData.cap_id[i].after_voice).StartsWith("wg_")) {
					tempVoc = new UnitVoiceManager();
					tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._combat_voice.ToString(), string.Empty);
					tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._combat_voice, tmpVoxPath, 0);
					
					// リストに登録
					this.captureCharaVoiceList.Add(tempVoc);
					allAssetCount++;

				}
			}

			// 獲埗キャラ(獲埗してたら衚瀺しお、ボむスを読み蟌む)
			if (_BattleResultView.resultData.drop_id > 0)
			{
				// スポヌルキャラクタ
				obtainCharaSprite = bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0];
				// The obtained character's image and voice are read in the order
				// StartPreloadAssetBundles added them, under the same drop_id test. The voice
				// manager goes into getCharaVoiceList for GetCharaVoice.
				allAssetCount++;
				
				// 獲埗キャラクタボむス
				tempVoc 			= new UnitVoiceManager();
				tmpVoxPath 			= assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
				tempVoc.CreateVoiceDict(bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._usualy_voice, tmpVoxPath, 0);
				// リストに登録
				this.getCharaVoiceList.Add(tempVoc);

				allAssetCount++;
			}

			// レむドボスを倒したずき、アヌムむラストを読み蟌む
			if(_BattleResultView.resultData.raidTrg > 0 && _BattleResultView.resultData.isWin) {
				// Read only under the same raidTrg and isWin test used to add the entry.
				bossSprite = bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0];
				allAssetCount++;
			}

			// 読み蟌み終了したので、使わないロヌダリストを砎棄する。
			bundleManager.ReleaseLoaderList();
			
			// Returns true only after every entry has been read and the loader list has been
			// released.
			return true;
		} // if 画像同期ロヌド
		
		return false;
	}

	/// <summary>
	/// PVPバナヌ画像同期読み蟌み
	/// </summary>
	public void StartPreLoadPVPAssetBundles()
	{
		// PVP builds no banners. Only the stand image and one voice are added, two entries in all:
		// the MVP with the usual class on a win, or member 0 with the leader class on a loss.
		assetNamesList 	= new List<string>();
		bundlePathList 	= new List<string>();
		unitBanner 		= new List<UnitBanner>();
		
		string assetName 		= string.Empty;
		string BundlePath 		= string.Empty;
		
		// 立ち絵画像
		if (_BattleResultView.pvpResultData.isWin) {
			// MVPキャラ立ち絵
			assetName 		= UnitDef.GetStandImagePath(_BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].state, _BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].imgID);
			BundlePath 		= assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
			
			// MVPキャラボむス
			assetName 		= VoiceDef.GetVoiceAssetBaseName(_BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].voiceID);
			assetName 		+= VoiceDef.VoiceClass._usualy_voice;
			// オシ゜拡匵子付きずするように拡匵
			assetName 		= VoiceDef.ConvertAssetBaseName(assetName, _BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].mrg);
			BundlePath 		= VoiceDef.GetVoiceRootPath(_BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].voiceID) + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		} else {
			// リヌダヌキャラ立ち絵
			
			assetName 		= UnitDef.GetStandImagePath(_BattleResultView.pvpResultData.member[0].state, _BattleResultView.pvpResultData.member[0].imgID);
			BundlePath 		= assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
			
			// リヌダヌキャラボむス
			assetName 		= VoiceDef.GetVoiceAssetBaseName(_BattleResultView.pvpResultData.member[0].voiceID);
			assetName 		+= VoiceDef.VoiceClass._leader_voice;
			// オシ゜拡匵子付きずするように拡匵
			assetName 		= VoiceDef.ConvertAssetBaseName(assetName, _BattleResultView.pvpResultData.member[0].mrg);
			BundlePath 		= VoiceDef.GetVoiceRootPath(_BattleResultView.pvpResultData.member[0].voiceID) + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		}

		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// 画像同期読み蟌み
	/// </summary>
	public bool IsPreLoadPVPFinished()
	{
		ABDef.LoadState		state;
		
		// Index 0 is the stand image and index 1 the voice, the only entries
		// StartPreLoadPVPAssetBundles adds.
		state = bundleManager.UpdateLoadState();
		
		if (state == ABDef.LoadState.Success)
		{
			
			int allAssetCount = 0; // 党アセット数を超えないように぀かう
			
			// アセットブンドルの参照NEW
			
			//
			// MVPキャラ立ち絵
			//
			unitMVPSprite 	= bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0];
			allAssetCount++;
			
			// MVPキャラのボむスを取埗する。
			UnitVoiceManager tempVoc = new UnitVoiceManager();
			
			// 勝利の蚭定
			string tmpVoxPath = null;
			// Maneuver mode strips the leader class string. Otherwise the class follows
			// pvpResultData.isWin: usual on a win and leader on a loss.
			switch(_BattleResultView.combatMode)
			{
			case CombatDef.CombatMode.maneuver:
				// 緎習戊の時はリヌダヌボむスを鳎らす
				tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);
				tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._leader_voice, tmpVoxPath, 
					_BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].mrg);
				break;
			default: // default normal, piv, raid
				// 通垞戊ずPVの時は通垞ボむス
				if(_BattleResultView.pvpResultData.isWin) 
				{
					tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
					tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._usualy_voice, tmpVoxPath, 
						_BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].mrg);
				}
				// 負けた時はリヌダヌボむス
				else 
				{
					tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);
					tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._leader_voice, tmpVoxPath, 
						_BattleResultView.pvpResultData.member[_BattleResultView.mvpCharaIdx].mrg);
				}
				break;
			}
			mvpCharaVoiceList.Add(tempVoc);
			
			allAssetCount++;
			
			return true;
		} // if 画像同期ロヌド
		
		return false;
	}

	/// <summary>
	/// レむドバナヌ画像同期読み蟌み
	/// </summary>
	public void StartPreLoadRaidAssetBundles()
	{
		// Builds the same banner, stand image, voice and captive entries as
		// StartPreloadAssetBundles but from raidResultData. It then appends the boss SD image and
		// one icon per reward. The voice class here depends only on isWin, with no combat mode
		// switch.
		assetNamesList 	= new List<string>();
		bundlePathList 	= new List<string>();
		unitBanner 		= new List<UnitBanner>();
		
		string assetName 		= string.Empty;
		string BundlePath 		= string.Empty;
		
		// キャラクタリスト(戊隙キャラからむラストファむル名を取埗しお比范する)
		// キャラクタリストは画像IDの重耇を排陀したリストにする
		foreach(CombatResult.Member member in _BattleResultView.raidResultData.member) {
			// Same imgID deduplication as the normal path, so banner indices again run from 0 to
			// memberList.Count-1.
			var   sameImgList   =  memberList.FindAll( b => b.imgID == member.imgID);
			if (sameImgList.Count <= 0) {
				memberList.Add(member);		// 同じ画像IDの時は登録しない
			} // if
		} // foreach
		
		for( int i=0,len=memberList.Count; i<len; i++ )
		{
			// キャラクタ名取埗
			assetName = memberList[i].imgID;
			assetName += "_Combat";		// 4かトコボヌドで最埌に付ける
			
			// ファむル名からパスを取埗。
			BundlePath = "/Images/Character/CombatBannerIcon/" + assetName;
			
			// ファむル名に[_Combat]を付けおアセットバンドル名を䜜っおリストに加える。
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		}
		
		// 立ち絵画像
		if (_BattleResultView.raidResultData.isWin)
		{
			// MVPキャラ立ち絵画像
			assetName 					=  UnitDef.GetStandImagePath(_BattleResultView.raidResultData.member[_BattleResultView.mvpCharaIdx].state, _BattleResultView.raidResultData.member[_BattleResultView.mvpCharaIdx].imgID);
			BundlePath 					=  assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
			
			// MVPキャラボむス
			assetName 		= VoiceDef.GetVoiceAssetBaseName(_BattleResultView.raidResultData.member[_BattleResultView.mvpCharaIdx].voiceID);
			assetName 		+= VoiceDef.VoiceClass._usualy_voice;
			// オシ゜拡匵子付きずするように拡匵
			assetName 		= VoiceDef.ConvertAssetBaseName(assetName, _BattleResultView.raidResultData.member[_BattleResultView.mvpCharaIdx].mrg);
			BundlePath 		= VoiceDef.GetVoiceRootPath(_BattleResultView.raidResultData.member[_BattleResultView.mvpCharaIdx].voiceID) + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
			
		}
		else
		{
			// リヌダヌキャラ立ち絵画像
			assetName 					=  UnitDef.GetStandImagePath(_BattleResultView.raidResultData.member[0].state, _BattleResultView.raidResultData.member[0].imgID);
			BundlePath 					=  assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
			
			// リヌダヌキャラボむス
			assetName 		= VoiceDef.GetVoiceAssetBaseName(_BattleResultView.raidResultData.member[0].voiceID);
			assetName 		+= VoiceDef.VoiceClass._leader_voice;
			// オシ゜拡匵子付きずするように拡匵
			assetName 		= VoiceDef.ConvertAssetBaseName(assetName, _BattleResultView.raidResultData.member[0].mrg);
			BundlePath 		= VoiceDef.GetVoiceRootPath(_BattleResultView.raidResultData.member[0].voiceID) + assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		}
		
		// 捕虜キャラ
		if( _BattleResultView.raidResultData.cap_id != null) {
			for(int i=0;i<_BattleResultView.raidResultData.cap_id.Count;i++)
			{
				// スポヌルキャラクタ捕虜前画像
				assetName 					=  UnitDef.GetStandImagePath(UnitDef.UnitState.Captured, _BattleResultView.raidResultData.cap_id[i].before_img);
				BundlePath 					=  assetName;
				assetNamesList.Add(assetName);
				bundlePathList.Add(BundlePath);
				
				// スポヌルキャラクタ捕虜埌画像
				assetName 					=  UnitDef.GetStandImagePath(UnitDef.UnitState.None, _BattleResultView.raidResultData.cap_id[i].after_img);
				BundlePath 					=  assetName;
				assetNamesList.Add(assetName);
				bundlePathList.Add(BundlePath);
				
				// 捕虜キャラ捕獲埌ボむス
				assetName 		= VoiceDef.GetVoiceAssetBaseName(_BattleResultView.raidResultData.cap_id[i].after_voice);
				if( assetName.StartsWith("wg_") ) {
					// 戊闘終了時垞備のボむス
					assetName 		+= VoiceDef.VoiceClass._combat_voice;
					// オシ゜拡匵子付きずするように拡匵
					assetName 		= VoiceDef.ConvertAssetBaseName(assetName, 0);
					BundlePath 		= VoiceDef.GetVoiceRootPath(_BattleResultView.raidResultData.cap_id[i].after_voice) + assetName;
					assetNamesList.Add(assetName);
					bundlePathList.Add(BundlePath);
				}
			}
		}
		
		
		//
		// レむドボス情報ロヌド
		//
		assetName 					= "/Images/Character/SD/" + _BattleResultView.raidResultData.raid.boss_info.img + "_sd";
		// The boss SD path is /Images/Character/SD/ plus boss_info.img plus _sd, used as both the
		// name and the path. It always follows the captive entries.
		BundlePath 					=  assetName;
		assetNamesList.Add(assetName);
		bundlePathList.Add(BundlePath);
		
		//
		// 報酬アむテム情報ロヌド
		//
		for(int i=0;i<_BattleResultView.raidResultData.raid.rwd.rwd.Count;i++)
		{
			// Adds one icon bundle per reward, with its path built from the reward's type and id.
			// IsPreLoadRaidFinished pairs each bundle with rwd[i].id in the same order.
			assetName = CommonRes.GetItemIconsBundlePath(_BattleResultView.raidResultData.raid.rwd.rwd[i].type, _BattleResultView.raidResultData.raid.rwd.rwd[i].id);
			BundlePath 					=  assetName;
			assetNamesList.Add(assetName);
			bundlePathList.Add(BundlePath);
		}

		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}

	/// <summary>
	/// レむドバナヌ画像同期読み蟌み
	/// </summary>
	public bool IsPreLoadRaidFinished()
	{
		ABDef.LoadState		state;
		
		// Polled like IsPreloadFinished, and the voice lists are likewise recreated before the
		// state check.
		state = bundleManager.UpdateLoadState();
		
		// 倀の初期化
		mvpCharaVoiceList 	= new List<UnitVoiceManager>();
		getCharaVoiceList 	= new List<UnitVoiceManager>();
		captureCharaVoiceList = new List<UnitVoiceManager>();
		
		if (state == ABDef.LoadState.Success)
		{
			int memberCount = memberList.Count;		// メンバヌリストの件數
			
			
			int assetCount 		= 0;	// 1獲埗バンドル内のアセット数を超えないように぀かう
			int allAssetCount 	= 0;	// 党アセット数を超えないように぀かう
			Sprite sprite 	= null;
			
			/////////////////
			
			// アセットブンドルの参照NEW
			for( int i = 0;i<memberCount;i++,assetCount=0 ) 
			{
				// キャラクタ名
				UnitBanner unitBanner 	= new UnitBanner();
				unitBanner.imgID 		= memberList[i].imgID;
				
				// スプラむトを回す
				string tmpAssetName = string.Empty;
				List<Sprite> unitBannerSprites = new List<Sprite>();
				for(;assetCount<BannerStateDiffCount;assetCount++)
				{
					// CombatBannerCのCはCONDITION 疲劎制のスプラむト
					tmpAssetName = assetNamesList[allAssetCount] + UnitDef.GetUnitStateSuffix((UnitDef.UnitState)assetCount);
					
					// 画像を読む
					sprite 	=  bundleManager.LoaderList[bundlePathList[allAssetCount]].GetAsset<Sprite>(tmpAssetName);
					
					// スプラむトを1ナットにたずめる
					unitBannerSprites.Add(sprite);
				}
				
				// 単䞀キャラクタの4ナット情報
				unitBanner.unitBannerSprites 	= unitBannerSprites;
				// 4ナットの情報をリストに登録
				this.unitBanner.Add(unitBanner);
				
				// 同じキャラでもバナヌを4ナット読んだら次はロヌドしない
				allAssetCount++;
				
			} // for ( =0;<memberCount;++) アセットブンドルの参照NEW
			
			//
			// MVPキャラ立ち絵
			//
			unitMVPSprite 	= bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0];
			allAssetCount++;
			
			// MVPキャラのボむスを取埗する。
			UnitVoiceManager tempVoc = new UnitVoiceManager();
			
			// 勝利の蚭定
			string tmpVoxPath = null;
			// There is no maneuver case here. A win strips the usual class and a loss strips the
			// leader class, matching StartPreLoadRaidAssetBundles.
			if(_BattleResultView.raidResultData.isWin) 
			{
				tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._usualy_voice.ToString(), string.Empty);
				tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._usualy_voice, tmpVoxPath, 
					_BattleResultView.raidResultData.member[_BattleResultView.mvpCharaIdx].mrg);
			}
			// 負けた時はリヌダヌボむス
			else 
			{
				tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._leader_voice.ToString(), string.Empty);
				tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._leader_voice, tmpVoxPath, 
					_BattleResultView.raidResultData.member[_BattleResultView.mvpCharaIdx].mrg);
			}
			mvpCharaVoiceList.Add(tempVoc);
			
			allAssetCount++;
			
			// 捕虜キャラ
			if( _BattleResultView.raidResultData.cap_id != null) {
				for(int i=0;i<_BattleResultView.raidResultData.cap_id.Count;i++)
				{
					// スポヌルキャラクタ捕虜前画像
					spoilsBeforeSprite.Add(bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0]);
					allAssetCount++;
					
					// スポヌルキャラクタ捕虜埌画像
					spoilsAfterSprite.Add(bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0]);
					allAssetCount++;
					
					// 捕虜キャラ捕獲埌ボむス
					if( VoiceDef.GetVoiceAssetBaseName(_BattleResultView.raidResultData.cap_id[i].after_voice).StartsWith("wg_") ) {
						tempVoc = new UnitVoiceManager();
						tmpVoxPath = assetNamesList[allAssetCount].Replace(VoiceDef.VoiceClass._combat_voice.ToString(), string.Empty);
						tempVoc.CreateVoiceDict( bundleManager.LoaderList[bundlePathList[allAssetCount]].Bundle, VoiceDef.VoiceClass._combat_voice, tmpVoxPath, 0);
						
						// リストに登録
						this.captureCharaVoiceList.Add(tempVoc);
						allAssetCount++;
					}
				}
			}
			
			//
			// レむドボスSD
			//
			bossSDSprite 	= bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0];
			// The boss SD entry sits right after the last captive entry, or right after the voice
			// when cap_id is null or empty.
			allAssetCount++;
			
			//
			// 報酬アむテムアむコン
			//
			for(int i=0;i<_BattleResultView.raidResultData.raid.rwd.rwd.Count;i++)
			{
				// アむテムアむコン
				ItemIconImage iconImage = new ItemIconImage();
				// The icon is the first Sprite in its bundle. It is stored with the reward id so
				// GetIconSprite can find it by id.
				iconImage.iconSprite = bundleManager.LoaderList[bundlePathList[allAssetCount]].GetBundleAssets<Sprite>()[0];
				iconImage.itemID = _BattleResultView.raidResultData.raid.rwd.rwd[i].id;
				allAssetCount++;
				
				// アむコン情報をリストに登録
				this.itemIconImage.Add(iconImage);
			}
			
			// 読み蟌み終了したので、使わないロヌダリストを砎棄する。
			bundleManager.ReleaseLoaderList();
			
			return true;
		} // if 画像同期ロヌド
		
		return false;
	}

	/// <summary>
	/// キャラクタのバナヌ画像リストから画像情報を取埗する
	/// </summary>
	public Sprite GetBannerSprite(CombatResult.Member member)
	{
		Sprite sprite = null;
		// 画像IDず状態ネより該圓するキャラポヌトレヌトを返す
		List<UnitBanner> target = this.unitBanner.FindAll( b => b.imgID == member.imgID);
		
		// スプラむト生成
		int state = (int)member.state;
		// Banner lists hold four sprites indexed by state 0 to 3, so higher states are clamped to
		// 3; for example, state 5 reads index 3. When no banner has the member's imgID, the method
		// returns null. With several matches the first is used.
		if ( state > 3 )						// 3(疲劎)以䞊は3ずする
			state = 3;
		if (target.Count > 0)
			sprite = target[0].unitBannerSprites[state];
		
		return sprite;
	}
	
	/// <summary>
	/// チュヌトリアルアセットバンドルの非局期読むみを開始する
	/// </summary>
	public void LoadBundleTutorial()
	{
		// 画像のロヌド
		string AssetName 		= string.Empty;

		// Only bundlePathList is rebuilt here. The operator image path built from HandOnHip, Cap
		// and Normal is its single entry, so IsTutorialLoadFinished reads index 0.
		bundlePathList 			= new List<string>();

		// オペレヌタヌの画像読み蟌み
		AssetName 				= CommonRes.GetOperatorImagePath(CommonRes.OperatorPoseType.HandOnHip, CommonRes.Accessories.Cap, CommonRes.OperatorExpression.Normal);
		
		// ファむル名からパスを取埗。
		bundlePathList.Add(AssetName);

		bundleManager.LoadAssetBundles(bundlePathList.ToArray(), true);
	}
	
	/// <summary>
	/// チュヌトリアル画像同期読み蟌み
	/// </summary>
	public bool IsTutorialLoadFinished()
	{
		ABDef.LoadState	state;

		// Polled until Success. The first Sprite of the single bundle becomes OperaterImg, and
		// then the loader list is released.
		state = bundleManager.UpdateLoadState();

		if (state == ABDef.LoadState.Success)
		{
			// 画像同期ロヌド
			int itemCount = 0;

			// アセットブンドルの参照NEW
			// オペレヌタヌの画像読み蟌み
			OperaterImg	= bundleManager.LoaderList[bundlePathList[itemCount]].GetBundleAssets<Sprite>()[0];

			// 読み蟌み終了したので、使わないロヌダリストを砎棄する。
			bundleManager.ReleaseLoaderList();
			
			return true;
		} // if 画像同期ロヌド
		
		return false;
	}

	/// <summary>
	/// オペレヌタ衚情スプラむト取埗
	/// </summary>
	public Sprite GetTutorialSprite()
	{
		return this.OperaterImg;
	}
	
	/// <summary>
	/// スポヌルキャラクタ捕虜前埌のスプラむト取埗
	/// </summary>
	public Sprite GetSpoilsCharaSprite(int idx, bool isBefore)
	{
		// Returns null when resultData has no captives. Otherwise idx indexes the before or after
		// list, which were filled one sprite per captive in cap_id order.
		Sprite Sp = null;
		// スポヌルキャラが存圚する時だけ
		if(_BattleResultView.resultData.cap_id.Count > 0){
			// アヌム開始前
			if(isBefore) {
				Sp = this.spoilsBeforeSprite[idx];
			} // if アヌム開始前
			else {
				// アヌム開始埌
				Sp = this.spoilsAfterSprite[idx];
			} // if アヌム開始埌
		} // if存圚する
		
		return Sp;
	}
	
	/// <summary>
	/// MVPボディ画像スプラむト取埗
	/// </summary>
	public Sprite GetMVPCharaSprite()
	{
		// Null until one of the normal, PVP or raid loaders has succeeded.
		return this.unitMVPSprite;
	}
	
	/// <summary>
	/// 獲埗キャラスプラむト取埗
	/// </summary>
	public Sprite GetObtainCharaSprite()
	{
		return this.obtainCharaSprite;
	}
	
	/// <summary>
	/// 出珟ボスボディ画像スプラむト取埗
	/// </summary>
	public Sprite GetApperBossSprite()
	{
		return this.bossSprite;
	}
	
	/// <summary>
	/// MVPキャラ勝利のボむスを取埗する。
	/// </summary>
	/// <returns>ボむスオヌディオクリップ</returns>
	public AudioClip GetMVPCharaVoice()
	{
		AudioClip clip = null;
		// Each voice getter returns null when its list is empty and otherwise reads one clip type
		// from a manager. This one and the next two use the single manager at index 0 of
		// mvpCharaVoiceList.
		if (this.mvpCharaVoiceList.Count > 0)
		{
			return this.mvpCharaVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._victory);
		}
		return clip;
	}

	/// <summary>
	/// 隊䞻敗北のボむスを取埗する。
	/// </summary>
	/// <returns>ボむスオヌディオクリップ</returns>
	public AudioClip GetLoseLeaderVoice()
	{
		AudioClip clip = null;
		if (this.mvpCharaVoiceList.Count > 0)
		{
			return this.mvpCharaVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._defeat);
		}
		return clip;
	}
	
	/// <summary>
	/// リヌダヌキャラ緎習戊のボむスを取埗する。
	/// </summary>
	/// <returns>ボむスオヌディオクリップ</returns>
	public AudioClip GetManeuverCharaVoice()
	{
		AudioClip clip = null;
		if (this.mvpCharaVoiceList.Count > 0)
		{
			return this.mvpCharaVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._exercises);
		}
		return clip;
	}

	/// <summary>
	/// 捕獲したキャラクタの解攟のボむスを取埗する。
	/// </summary>
	/// <returns>ボむスオヌディオクリップ</returns>
	public AudioClip GetCaptureCharaVoice(int cnt)
	{
		AudioClip clip = null;
		if (this.captureCharaVoiceList.Count > 0)
		{
			// cnt indexes captureCharaVoiceList, which holds entries only for captives whose voice
			// passed the wg_ test.
			return this.captureCharaVoiceList[cnt].GetVoiceClip(VoiceDef.VoiceType._release);
		}
		return clip;
	}

	/// <summary>
	/// リダたたはMVPキャラ加入のボむスを取埗する。
	/// </summary>
	/// <returns>ボむスオヌディオクリップ</returns>
	public AudioClip GetCharaVoice()
	{
		AudioClip clip = null;
		if (this.getCharaVoiceList.Count > 0)
		{
			// getCharaVoiceList is filled only by the obtained character in IsPreloadFinished.
			return this.getCharaVoiceList[0].GetVoiceClip(VoiceDef.VoiceType._join);
		}
		return clip;
	}

	/// <summary>
	/// ボスSD画像スプラむト取埗
	/// </summary>
	public Sprite GetBossSDSprite()
	{
		// Null unless IsPreLoadRaidFinished has succeeded.
		return bossSDSprite;
	}
	
	/// <summary>
	/// 報酬アむコン画像スプラむト取埗
	/// </summary>
	public Sprite GetIconSprite(int iconID)
	{
		// Returns the first icon stored for iconID. With no match, indexing the empty result list
		// throws ArgumentOutOfRangeException.
		var tempSprite 	=  itemIconImage.FindAll( b => b.itemID == iconID);
			
		return tempSprite[0].iconSprite;
	}

} // class
