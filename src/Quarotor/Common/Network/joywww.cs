/*
 * Holds the server endpoint table and the network enums. Each APIType value from 0 up is an index
 * into ScriptNames, and GetAPIPath turns an APIType into its script path through that index, so
 * the enum and the array must stay aligned entry for entry. Market-specific scripts get a
 * directory prefix from ToMarketDir, both in the ScriptNames initializer and again in
 * RefreshMarketPath. The market and platform are fixed to QooApp through constants and
 * GetPlatformCode.
 */
namespace Quarotor.Common.Network
{
/// <summary>
/// Must be static and non-generic because it declares ToMarketDir as an extension method on
/// MarketType.
/// </summary>
public static class WWWDef
{
	/// <summary>
	/// SCHEME ends in "//" and HttpDocRoot starts and ends with "/", so joining SCHEME,
	/// ServerHostName, HttpDocRoot and a ScriptNames entry in that order leaves no doubled or
	/// missing separator.
	/// </summary>
	public const string	SCHEME = "https://";
	public const string	ServerHostName = "game-server.example";
	public const string HttpDocRoot = "/api_qap/";

	/// <summary>
	/// All four market constants are const and equal QooApp, so comparisons against them are
	/// settled at compile time. ScriptNames and RefreshMarketPath name MarketType.QooApp directly
	/// instead of reading TargetMarket, so changing this value alone does not change any path.
	/// </summary>
	public const MarketType TargetMarket = MarketType.QooApp;
	/// <summary>
	/// DefTargetMarket, NowMarket and gSelectedMarketType are aliases that carry the same value as
	/// TargetMarket.
	/// </summary>
	public const MarketType DefTargetMarket = TargetMarket;
	public const MarketType NowMarket = TargetMarket;
	public const MarketType gSelectedMarketType = TargetMarket;

	// 各APIのパス
	public enum APIType
	{
		/// <summary>
		/// ErrorApi and None are negative and have no ScriptNames slot. GetAPIPath returns an empty
		/// string for ErrorApi but indexes None directly, so GetAPIPath(APIType.None) reads index
		/// -1 and throws IndexOutOfRangeException.
		/// </summary>
		ErrorApi			= -2,
		None				= -1,

		/// <summary>
		/// From here each value is the index of its script in ScriptNames, running without gaps
		/// from 0 to 137. A new API needs an enum value and a ScriptNames entry at the same
		/// position; inserting in the middle would shift every later mapping.
		/// </summary>
		PlayerCheck			= 0,
		SessionStart		= 1,
		PlayerMake			= 2,
		MakeCharaSelect		= 3,
		TutorialCombatPlayerUnitList = 4,
		HomeInfo			= 5,
		OederBaseInfo		= 6,
		OrderGetReward		= 7,
		SortieAllowList		= 8,
		SortieAreaGlidList	= 9,
		/// <summary>
		/// Index 10 resolves to rte_player_unit_member_do.php, the same script as
		/// OrganizationUnitMemberDo (45).
		/// </summary>
		OrganizationChangeMember = 10,
		/// <summary>
		/// Index 11 resolves to rte_player_unit_info.php, the same script as OrganizationUnitInfo
		/// (41).
		/// </summary>
		SortieUnitList		= 11,
		CombatPlayerUnitList	= 12,
		CombatEnemyUnitList	= 13,
		CombatStart			= 14,
		CombatResult		= 15,
		ManeuverList		= 16,
		ManeuverResult		= 17,
		ManeuverStart		= 18,
		ManeuverPlayerUnitList = 19,
		DispatchList		= 20,
		DispatchDo			= 21,

		InvResearchBaseInfo	= 22,
		InvResearchTechLevelUpdate	= 23,
		InvWeaponGirlGet	= 24,
		InvWeaponGirlLineInfo	= 25,
		InvWeaponGirlMake	= 26,
		InvWeaponGirlMakeLimited = 27,
		InvWeaponGirlRapidMake	= 28,
		InvWeaponGirlList	= 29,
		InvWeaponGirlLimitedList = 30,
		InvArmsDestroy		= 31,
		InvArmsMake			= 32,
		InvArmsMakeLimited	= 33,
		InvArmsList			= 34,
		InvArmsListLimited	= 35,
		InvArmsOwnList		= 36,
		InvArmsDevTree		= 37,
		InvArmsTreeUnlock	= 38,
		InvExchangeItem		= 39,
		InvExchangeDo		= 40,

		OrganizationUnitInfo = 41,
		OrganizationUnitDisband = 42,
		OrganizationCharaList = 43,
		OrganizationUnitMemberChangeList = 44,
		OrganizationUnitMemberDo = 45,
		OrganizationCharaDischargeList = 46,
		OrganizationCharaDischargeDo = 47,
		OrganizationCharaCustomList = 48,
		OrganizationCharaCustomDo = 49,
		OrganizationCharaDischargeOne = 50,
		OrganizationCharaEquipList = 51,
		OrganizationCharaEquipDo = 52,
		OrganizationCharaRankup = 53,
		OrganizationCharaRankupDo = 54,
		OrganizationCharaPurgation	= 55,
		OrganizationCharaPurgationDo	= 56,
		OrganizationCharaProtect	= 57,
		/// <summary>
		/// Indices 58 to 61 resolve, in order, to the affection_confirm, affection_do,
		/// marriage_confirm and marriage_do scripts.
		/// </summary>
		OrganizationIetmList		= 58,
		OrganizationUseItem			= 59,
		OrganizationMarriageItem	= 60,
		OrganizationMarriageDo		= 61,

		RepairInfo			= 62,
		RepairDo			= 63,
		RepairRapid			= 64,
		RepairUnitDo		= 65,

		RecordListInfo		= 66,
		RearrangeListInfo	= 67,
		RearrangeExecute	= 68,
		RearrangeBuying		= 69,

		/// <summary>
		/// Indices 70 to 74 carry the QooApp market directory prefix; for example, PurchaseLicense
		/// (70) resolves to "qooapp/rte_purchase_lickey.php".
		/// </summary>
		PurchaseLicense		= 70,
		PurchaseStart		= 71,
		PurchaseUpdate		= 72,
		PurchaseFinish		= 73,
		PurchaseQooAppComplete = 74,

		/// <summary>
		/// VMInfo uses a script at the root, while 76 to 78 sit under the fixed "vm/" directory
		/// whatever the market.
		/// </summary>
		VMInfo				= 75,
		VMPurchaseStart		= 76,
		VMPurchaseUpdate	= 77,
		VMPurchaseFinish	= 78,

		ShopList			= 79,
		ShopSelect			= 80,
		ShopConfirm			= 81,

		CharaDictionaryList	= 82,
		CharaDictionaryDetail	= 83,

		RewardList		= 84,
		RewardGet		= 85,
		RewardGetAll	= 86,

		MissionBingoGet	= 87,

		HomeList		= 88,
		TakeoverStart	= 89,
		TakeoverInput	= 90,
		TakeoverFinish	= 91,

		/// <summary>
		/// Indices 92 to 94 also carry the QooApp prefix, and RefreshMarketPath rewrites them
		/// together with 70 to 73.
		/// </summary>
		PFTakeoverInput = 92,
		PFTakeoverFinish = 93,

		PFTutorialFinish	= 94,

		HiddenNews			= 95,

		EventRule			= 96,
		EventReport			= 97,
		EventSortieMap		= 98,
		EventAdvWatched		= 99,

		EventReviveConfirm		= 100,
		EventReviveDo			= 101,

		EventSerialCodeListStat	= 102,
		SerialCodeInput			= 103,

		PVPHome						= 104,
		PVPBattleStart				= 105,
		PVPResult					= 106,
		PVPRanking					= 107,
		PVPItemExchangeList			= 108,
		PVPItemExchangeDo			= 109,

		/// <summary>
		/// Its ScriptNames slot is an empty string, so GetAPIPath returns "" here, as it does for
		/// SortieStart (136) and EquipListCW (137).
		/// </summary>
		PVPRule						= 110,

		PvPOrganizationUnitInfo			= 111,
		PvPChangeBattalionName			= 112,
		PvPOrganizationUnitMemberChangeList	= 113,
		PvPOrganizationUnitMemberDo		= 114,
		PvPOrganizationUnitDisband		= 115,

		AbilityList			= 116,
		AbilityAcquireDo	= 117,
		AbilityReset		= 118,

		RaidHome			= 119,
		RaidGetReward		= 120,
		RaidRescue			= 121,
		RaidRecord			= 122,

		RaidBattleStart		= 123,	//	攻撃開始
		RaidResult			= 124,	//	攻撃結果

		FriendList			= 125,
		FriendSearch		= 126,
		/// <summary>
		/// Resolves to rte_pvp_unit_info_other.php rather than a friend_ script.
		/// </summary>
		FriendDetail		= 127,
		FriendRequest		= 128,
		FriendApprove		= 129,
		FriendDelete		= 130,

		ElectionList		= 131,
		ElectionDo			= 132,

		CharacterInfo		= 133,
		EquipmentInfo		= 134,

		BattleProgress		= 135,

		SortieStart			= 136,	// スクリプトなし
		EquipListCW			= 137,	// スクリプトなし
	}

	// エラー処理後の動作
	public enum ErrorHandledAct
	{
		None		= 0,
		SceneLoad	= 1,
		ForceReload	= 2,
		AppUpdate	= 3,
	}

	// すべてのプラットフォーム
	public enum Platform
	{
		/// <summary>
		/// Platform numbering differs from MarketType: Gesoten and Mixi are 5 and 6 here but 6 and
		/// 5 there. The two enums therefore cannot be cast into each other except where the numbers
		/// match, as with QooApp at 9.
		/// </summary>
		All = 0,			// すべてのプラットフォームで共通なもの
		Rakuten = 1,		// 楽天対応
		YahooMobage = 2,	// モバゲー対応
		IOS = 3,			// iPhone対応
		Nijiyome = 4,		// にじよめ対応
		Gesoten = 5,		// ゲソてん対応
		Mixi = 6,			// ミクシィ対応
		GameCity = 7,		// ゲームシティ対応
		Hangame = 8,		// ハンゲーム対応
		QooApp = 9,			// QooApp対応
		MelvoNix = 99,
	}

	// マーケット
	public enum MarketType
	{
		/// <summary>
		/// Values 0 to 9 are also positions in the directory list inside ToMarketDir, so a new
		/// value needs a matching directory entry at the same position.
		/// </summary>
		None		= 0,
		Rakuten		= 1,
		Yabage		= 2,
		AppStore	= 3,
		Nijiyome	= 4,
		Mixi		= 5,
		Gesoten		= 6,
		GameCity	= 7,
		Hangame		= 8,
		QooApp		= 9,
	}

	// サーバー回答にあるレスポンスコード
	public enum ResponseCode
	{
		// システム
		Succes				= 1,		// 成功
		/// <summary>
		/// Codes fall into numeric bands by area, with gaps between groups. Success is 1 here,
		/// while Result uses -1 for success, so the two enums must not be converted into each other
		/// by casting.
		/// </summary>
		NeedUpdate			= 2,		// アップデート必要
		Maintenance			= 3,		// メンテナンス状態
		EmergencyMaintenance= 4,		// 緊急メンテナンス状態
	
		// プレーヤー・キャラクター・武器
		PlayerMissing		= 11,		// プレーヤーなし
		UnitOver			= 12,		// 大隊キャラクター数オーバー
		ArmsOver			= 13,		// 武器数オーバー
		NGWord				= 14,		// 禁止語含まれ

		NoBattalion			= 21,		// 大隊なし
		LeaderAbsence		= 22,		// リーダー不在
		WrongIDXUnit		= 23,		// IDXが間違ったユニット
		UnitCantFound		= 24,		// キャラクターなし
		NoEquipSlot			= 25,		// 装備可能なスロットなし
		NoBattalionSelect	= 26,		// 大隊未選択

		NotWorthMaterial	= 30,		// 素材不足
		LifeAlreadyMax		= 31,		// ライフが既に最大
		NoSpaceRepairLine	= 32,		// 修復開始するための修復ライン不足
		EquipLevelAlreadyMax	= 40,	// 最大レベルで強化を試みた場合
		NoSpaceMakeLine		= 41,		// 作成ライン空きなし
		NonOperationalMakeLine = 42,	// 制作ラインが稼働していない
		BusyMakeLineSelect	= 43,		// 選択した制作ラインが使用中
		HaveNoMakeItem		= 44,		// 武器制作チケットなし
		HaveNoRapidMakeItem	= 45,		// 高速制作アイテムなし
		AlreadyUnlockArms	= 46,		// 開放済みの武器


		// 出撃・遠征
		NoTrespassingSorty	= 50,		// 出撃不可
		DispatchCantFound	= 51,		// 遠征先なし

		// ショップ
		CantFoundProduct	= 60,		// 商品なし
		ShortageCoin		= 61,		// コイン不足
		AlreadyHaveFurniture = 62,		// 交換済み
		NoFurnitureSelected = 63,		// 交換商品未選択

		// 作戦
		CantFindOrder		= 70,		// 作戦がない
		OrderNotClearYet	= 71,		// 作戦未クリア
		AlreadyClearOrder	= 72,		// クリア済み
		
		// 報酬
		CantFindReward		= 80,		// 報酬がない
		NoReceiveReward		= 81,		// 受け取り可能な報酬なし

		// データベース
		DB_Error			= 91,		// DBエラー

		// セッションキー
		OtherSessionDetection = 100,	// 同じIDで他のセッションを検出
		FailureStartSession	= 101,		// セッション形成失敗
		InvalidParameters	= 102,		// セッション形成に間違ったパラメータ使用

		// シリアルコード
		SerialCodeError		= 120,		// シリアルコードエラー
		SerialCodeLocked	= 121,		// シリアルコードロック中

	}
	// 通信結果
	public enum Result
	{
		/// <summary>
		/// Result uses its own numbering, with negative values for None and Success. The aliases
		/// below reuse values: Timeout and Time_Out equal TimeOut (0), and Error, NetworkError and
		/// ClientError equal GenericError (1).
		/// </summary>
		None = -2,
		Success = -1,
		TimeOut = 0,
		GenericError = 1,
		Maintenance = 2,
		SurverError = 3,
		SerialCodeError = 4,
		/// <summary>
		/// Because these names share values with earlier members, a switch cannot have separate
		/// case labels for an alias and its original. ToString on such a value may also return any
		/// of the names that share it.
		/// </summary>
		Timeout = TimeOut,
		Time_Out = TimeOut,
		Error = GenericError,
		NetworkError = GenericError,
		ClientError = GenericError,
	 };

	// API実行状態
	public enum WWWState
	{
		Ready = 0,				// 初期状態
		Connecting = 1,			// 接続中
		ErrorEvent = 2,			// エラー
		Finish = 3,				// JSONデータ取得、解析完了
	};
	/// <summary>
	/// Indexed by (int)APIType, with 138 entries for values 0 to 137. readonly fixes only the array
	/// reference, so RefreshMarketPath can still overwrite elements. Calling ToMarketDir during
	/// static initialization works because that method builds its own local array on each call and
	/// reads no other static field.
	/// </summary>
	public static readonly string[] ScriptNames =
	{
		"rte_player_check.php",
		"rte_session_start.php",
		"rte_player_make.php",
		"rte_player_make_chara_select.php",
		"rte_player_sortie_unit_tutorial.php",
		"rte_home.php",	// 5
		"rte_order_baseinfo.php",
		"rte_order_getreward.php",
		"rte_player_sortie_list.php",
		"rte_player_sortie_pref_grid.php",
		"rte_player_unit_member_do.php",
		"rte_player_unit_info.php",
		"rte_player_sortie_unit.php",
		"rte_sortie_enemy_unit.php",
		"rte_sortie_start.php",
		"rte_player_sortie_result.php",
		"rte_player_maneuver_list.php",
		"rte_maneuver_result.php",// 17
		"rte_maneuver_start.php",
		"rte_player_sortie_unit_maneuver.php",
		"rte_player_dispatch_list.php",
		"rte_player_dispatch_do.php",// 21
		"rte_research_baseinfo.php",
		"rte_research_techlv_update.php",
		"rte_weapongirl_receive.php",
		"rte_weapongirl_line_info.php",
		"rte_weapongirl_make.php",
		"rte_weapongirl_make_limited.php",
		"rte_weapongirl_rapid_make.php",
		"rte_weapongirl_make_list.php",
		"rte_weapongirl_make_limited_list.php",
		"rte_arms_discharge_do.php",
		"rte_arms_make.php",
		"rte_arms_make_limited.php",
		"rte_arms_make_list.php",
		"rte_arms_make_list_limited.php",
		"rte_arms_discharge_list.php",
		"rte_arms_tree.php",
		"rte_arms_tree_unlock.php",
		"rte_wgm_point_exchange_list.php",
		"rte_wgm_point_exchange_do.php",
		
		"rte_player_unit_info.php",
		"rte_player_unit_disband.php",
		"rte_player_chara_list.php",
		"rte_player_unit_member_changelist.php",
		"rte_player_unit_member_do.php",
		"rte_player_chara_discharge_list.php",
		"rte_player_chara_discharge_do.php",
		"rte_player_chara_custom_list.php",
		"rte_player_chara_custom_do.php",
		"rte_player_chara_discharge_one.php",
		"rte_player_chara_equip_list.php",
		"rte_player_chara_equip_do.php",
		"rte_player_chara_rankup_one.php",
		"rte_player_chara_rankup_do.php",
		"rte_purgation_confirm.php",
		"rte_purgation_do.php",
		"rte_player_chara_protect.php",
		"rte_affection_confirm.php",
		"rte_affection_do.php",
		"rte_marriage_confirm.php",
		"rte_marriage_do.php",
		
		"rte_repair_info.php",		// 62
		"rte_repair_do.php",
		"rte_repair_rapid.php",
		"rte_repair_unit_do.php",

		"rte_result_list.php",
		"rte_rearrange_list.php",
		"rte_rearrange_exec.php",	// 68
		"rte_rearrange_buy.php",

		ToMarketDir( MarketType.QooApp ) + "rte_purchase_lickey.php",						// 70 : ライセンス取得
		ToMarketDir( MarketType.QooApp ) + "rte_purchase_start.php",						// 71 : 決済リクエスト
		ToMarketDir( MarketType.QooApp ) + "rte_purchase_update.php",						// 72 : ストアアプリ側決済完了リクエスト
		ToMarketDir( MarketType.QooApp ) + "rte_purchase_finish.php",						// 73 : 決済完了リクエスト

		ToMarketDir( MarketType.QooApp ) + "rte_purchase_complete.php",						// 74 : Qoo App - purchase 完了リクエスト

		"rte_player_vmoney.php",				// 75

		"vm/rte_purchase_start.php",	// 76
		"vm/rte_purchase_update.php",	// 77
		"vm/rte_purchase_finish.php",	// 78

		"rte_shop_list.php",	// 79
		"rte_shop_seq.php",
		"rte_shop_confirm.php",	// 81

		"rte_book_list.php",
		"rte_book_detail.php",	// 83

		"rte_reward_list.php",
		"rte_reward_get.php",
		"rte_reward_get_all.php",	// 86

		"rte_player_mission_bingo_start.php",	// 87

		"rte_home_list.php",	// 88

		"rte_takeover_start.php",	// 89
		"rte_takeover_input.php",
		"rte_takeover_finish.php",	// 91

		ToMarketDir( MarketType.QooApp ) + "rte_pftakeover_input.php",						// 92
		ToMarketDir( MarketType.QooApp ) + "rte_pftakeover_finish.php",						// 93

		ToMarketDir( MarketType.QooApp ) + "rte_pfevent_tutorial_finish.php",				// 94

		"rte_player_news_hidden.php",	// 95

		"rte_event_rule.php",				// 96
		"rte_event_report.php",				// 97
		"rte_sortie_map_data.php",			// 98
		"rte_player_event_adv_watched.php", // 99

		"rte_revive_confirm.php",			// 100
		"rte_revive_do.php ",				// 101

		"rte_player_serial_list.php",		// 102
		"rte_serial_input.php",		// 103

		"rte_pvp_home.php",					// 104
		"rte_pvp_battle_start.php",			// 105
		"rte_pvp_battle_result.php",		// 106
		"rte_pvp_view_ranking.php",			// 107
		"rte_pvp_item_exchange_list.php",	// 108
		"rte_pvp_item_exchange_do.php",		// 109
		"",									// 110

		"rte_pvp_unit_info.php",			// 111
		"rte_pvp_unit_change_name.php",		// 112
		"rte_pvp_unit_member_list.php",		// 113
		"rte_pvp_unit_member_do.php",		// 114
		"rte_pvp_unit_disband.php",			// 115

		"rte_player_ability_list.php",		// 116
		"rte_player_ability_do.php",		// 117
		"rte_player_ability_reset.php",		// 118

		"rte_raid_home.php",				// 119
		"rte_raid_getreward.php",			// 120
		"rte_raid_rescue.php",				// 121
		"rte_raid_result.php",				// 122
		"rte_raid_battle_start.php",		// 123
		"rte_raid_battle_result.php",		// 124

		"rte_friend_list.php",				// 125
		"rte_friend_search.php",			// 126
		"rte_pvp_unit_info_other.php",		// 127
		"rte_friend_request.php",			// 128
		"rte_friend_approve.php",			// 129
		"rte_friend_delete.php",			// 130

		"rte_election_list.php",			// 131
		"rte_election_do.php",				// 132

		"rte_info_character.php",			// 133
		"rte_info_equipment.php",			// 134

		"rte_battle_still_in_progress.php",	// 135
		"",									// 136
		"",									// 137
	};

	/// <summary>
	/// Always returns 9, the value of Platform.QooApp, without reading TargetMarket.
	/// </summary>
	public static int GetPlatformCode()
	{
		return (int)Platform.QooApp;
	}

	/// <summary>
	/// Extension method, callable as MarketType.QooApp.ToMarketDir() or as
	/// ToMarketDir(MarketType.QooApp). It picks a directory by the enum's numeric value: QooApp (9)
	/// gives "qooapp/" and None (0) gives "dummy/".
	/// </summary>
	public static string ToMarketDir( this MarketType market )
	{
		// Allocated anew on each call; position i must hold the directory for MarketType value i,
		// so the order follows MarketType, not Platform.
		string[]	markets =
		{
			"dummy/",
			"rakuten/",
			"mobage/",
			"ios/",
			"nijiyome/",
			"mixi/",
			"gesoten/",
			"gamecity/",
			"hangame/",
			"qooapp/",
		};

		// A value outside 0 to 9, which only a cast can produce, throws IndexOutOfRangeException.
		return markets[(int)market];
	}

	/// <summary>
	/// Reassigns entries 70 to 73 and 92 to 94 with the QooApp prefix. Since both this method and
	/// the initializer name MarketType.QooApp, the strings written match what those slots already
	/// hold, so calling it more than once changes nothing.
	/// </summary>
	public static void RefreshMarketPath()
	{
		// QooApp決済は別途URL作成
		ScriptNames[70] = ToMarketDir(MarketType.QooApp) + "rte_purchase_lickey.php";															// 70 : ライセンス取得
		ScriptNames[71] = ToMarketDir(MarketType.QooApp) + "rte_purchase_start.php";															// 71 : 決済リクエスト
		ScriptNames[72] = ToMarketDir(MarketType.QooApp) + "rte_purchase_update.php";															// 72 : ストアアプリ側決済完了リクエスト
		ScriptNames[73] = ToMarketDir(MarketType.QooApp) + "rte_purchase_finish.php";															// 73 : 決済完了リクエスト

		ScriptNames[92] = ToMarketDir(MarketType.QooApp) + "rte_pftakeover_input.php";															// 92 : 引継ぎ入力
		ScriptNames[93] = ToMarketDir(MarketType.QooApp) + "rte_pftakeover_finish.php";															// 93 : 引継ぎ完了

		ScriptNames[94] = ToMarketDir(MarketType.QooApp) + "rte_pfevent_tutorial_finish.php";													// 94 : チュートリアル完了
	}

	/// <summary>
	/// Maps an APIType to a script path by index. ErrorApi gives an empty string, and every value
	/// from 0 to 137 gives its ScriptNames entry, which may itself be empty, as for 110, 136 and
	/// 137. None and any other value outside the table throw.
	/// </summary>
	public static string GetAPIPath( APIType apiType )
	{
		// ErrorApi (-2) is checked before indexing because ScriptNames[-2] would throw.
		if( apiType == APIType.ErrorApi )
		{
			return string.Empty;
		}

		// Example: HomeInfo (5) returns "rte_home.php"; the result carries no scheme, host or
		// HttpDocRoot.
		return ScriptNames[(int)apiType];
	}

	// アイテム購入時に仮想通貨で支払うか
	public static bool IsVMPaymentOnBuyItem
	{
		// Fixed to true; nothing here reads a setting, so every caller gets true.
		get
		{
			return true;
		}
	}
}
}
