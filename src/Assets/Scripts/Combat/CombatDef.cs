/*
 * Gathers the combat screen's shared definitions in one static class: enums for view phases,
 * pre-battle steps, turn steps, results and close reasons, plus tuning numbers and resource and
 * asset bundle path strings. Its static methods are lookups with no side effects. They build paths
 * for maps, chip sprites, cut-in prefabs and sound effects from IDs and enum values, and compute
 * small combat numbers such as ammo damage factors, critical-rate adders and experience. Several
 * tables run parallel to enums or to each other (combatSoundNames to SE, InfoTypeTitleStr to
 * InfomationType, the SD and banner damage-particle arrays), so their orders must change together.
 */
using UnityEngine;

/// <summary>
/// 戦闘画面で使う定義を集約するクラス
/// </summary>
public static class CombatDef
{
	/// <summary>
	/// Steps of one turn, from the turn announcement through move, attack, counter, state change,
	/// capture and end of turn, plus raid and skill effect waits. Only TurnNotice has an explicit
	/// value; the rest count up by one in declaration order. Inserting a member in the middle
	/// renumbers every later one, which matters wherever these values are stored or compared as
	/// integers.
	/// </summary>
	public enum TurnStep
	{
		TurnNotice=0,	// 味方,敵 ターン開始アナウンス
		UnitSelect,	// ユニット選択
		UnitMove,	// ユニット移動
		UnitMoveWait,	// ユニット移動待ち
		UnitMoved,	// 移動終了
		UnitAttack,	// 直接攻撃
		UnitAttacked,	// 直接攻撃終了
		CounterCheck,	// 反撃するかどうか
		CounterAttack,	// 反撃のためのアニメ再生
		CounterAttacked,	// 反撃終了
		MLRSAttack,	// マルチロケットシステム アニメ表示
		MLRSCounterAttack,	// マルチロケットシステム アニメ表示
		RangeMissileAtk,	// 間接攻撃：ミサイル経路表示
		RangeCMissileAtk,	// 間接攻撃：巡航ミサイル経路表示
		RangeAttack,	// 間接攻撃のためのアニメ表示
		RangeCounterAttack,	// 間接反撃のためのアニメ表示
		FlipWait,	// miss or critical表示
		ShotWait,	// 射撃待ち
		CheckStateChange,	// 状態の変化判定
		ChangeState,	// 状態の変化描写
		DestroyAnim,	// 破壊描写
		TryUnitCapture,	// ユニット鹵獲判断
		UnitCapture,	// ユニット鹵獲
		CheckEndTurn,	// ターンを終了するかチェック
		EndTurn,	// ターン終了確認
		KokoneCaptureCutin,	// ここね鹵獲カットイン開始待ち
		SkillNameEffectWait,	// スキル発動名前表示開始待ち
		SkillBuffEffectWait,	// スキル発動効果待ち
		TurnSkillJudge, // ターン毎のスキル発動判定
		TurnSkillNameEffectWait, // ターン開始時スキル発動名前表示開始待ち
		TurnSkillBuffEffectWait, // ターン開始時スキル発動効果待ち
		RaidBossAttackStart,    // レイド襲撃：攻撃開始
		RaidBossAttack,         // レイド襲撃：攻撃
        EvacuatedAnim,          // 脱出アニメーション開始
        EvacuatedEffectWait,    // 脱出エフェクト終了待ち
        DestroyRaidBossAnim,    // レイドボス撃破した際の演出表示
        RaidLastTurnBuffEffect, // レイド最終ターン開始時バフエフェクト表示
        RaidLastTurnBuffEffectWait, // レイド最終ターン開始時バフエフェクト終了待ち
    }
	
	/// <summary>
	/// Values are explicit (0, 1, 2), so reordering members here does not change their numbers.
	/// </summary>
	public enum ActionState
	{
		None = 0,
		Moved = 1,
		Wait = 2
	}
	
	/// <summary>
	/// Steps before battle starts: headquarters placement, reconnaissance, PvP coin toss and
	/// skills, raid boss appearance, formation menu, unit deployment, resume deployment and
	/// tutorial branches. Values count up from InitPreAct = 0 in declaration order.
	/// </summary>
	public enum PreActStep
	{
		InitPreAct = 0,
		PutEnemyHeadquarters,	// 敵拠点SD配置
		WaitPlayerHeadquatersFocus,	// 味方拠点SD配置待ち時間
		PutPlayerHeadquarters,	// 味方拠点SD配置
		WaitHeadquatersAct,	// 拠点アクション待ち
		ReconnaissanceStart,	// 偵察開始
		ReconnaissanceResult,	// 偵察結果
		PVPCoinTossStart,	// コイントス開始
		PVPCoinTossResult, // コイントス結果
		RaidBossAppearWait, // レイドボス登場待ち
        RaidBossAppearAfter, // レイドボス登場カットイン終了後のフレーム
		PVPSkillNameEffect,	// スキル発動名前エフェクト
		PVPSkillNameEffectWait, // スキル発動名前エフェクト待ち
		PVPSkillBuffEffect,	// スキル発動バッファエフェクト
		PVPSkillBuffEffectWait, // スキル発動バッファエフェクト待ち
		EnemyBannerIn,	// 敵ユニットバナーイン
		FormationMenuStartWait, // フォーメーション開始演出終了待ち
		FormationMenuIn,	// フォーメーションメニュー表示
		SelectFormation,	// フォーメーション起動
		FormationMenuOut,	// フォーメーションメニュー終了
		FocusPlayerUnitsPos,	// ユニットの配置位置をフォーカス
		DeployPlayerUnitsCaption,	// ユニットの一斉投下キャプション
		DeployUnits,	// ユニットの一斉投下開始
		DeployedUnitsWait,	// ユニット投下終了待ち
        DeployedEndWait,	// ユニットの一斉投下終了後
        DeployedRaidBossUnitsWait,	// レイドボスと味方ユニット投下終了待ち
        ResumeDeployStart, // 再進行時の配置開始
        ResumeDeployUnit, // 再進行時の配置中
        EndPreAction, // 開戦前アクション終了
        TutorialResourceLoadWait , // チュートリアルリソースロード待ち
        TutorialReconnaissanceSucceed , // チュートリアル会話続き
        TutorialToUnitDeploy, // チュートリアルからユニット配置画面に移動後の処理
	}

    /// <summary>
    /// Five formation shapes numbered 0 to 4 from Column.
    /// </summary>
    public enum RankFormat
    {
        Column = 0,
        Houndstooth,
        Line,
        Echelon,
        Wedge
    }

    public const float FastForwardTime = 2.0f;
    public const int MaxOfUnit = 6;
    // チップ上のスポーン位置のバリエーションの種類
    public const int ChipRideSPVariation = 3;
    // チップ上のスポーンの地形が草原、廃墟のときのバリエーション
    public const int ChipRideSPVariationGrassAndRuins = 2;
    // チップ上のスポーンの見た目変更位置
    public const int RoadChipSPRidePersent = 10;	
    // レイド襲撃時のボスの占有座標
    public const int ChipRaidBossCoordX = 17;
    public const int ChipRaidBossCoordY = 5;
    public const int ForceCloseTurn = 20;
    public const int ForceCloseRaidTurn = 10;
    /// <summary>
    /// Seven map cells taken by the raid boss; the ChipRaidBossCoordX/ChipRaidBossCoordY cell (17,
    /// 5) is one of them. The array is static readonly, so the reference is fixed but its elements
    /// can still be written through it.
    /// </summary>
    public static readonly IntVector2[] RaidBossOccupiedCoords = 
        {new IntVector2(18, 4),
        new IntVector2(19, 4),
        new IntVector2(17, 5),
        new IntVector2(18, 5),
        new IntVector2(19, 5),
        new IntVector2(18, 6),
        new IntVector2(19, 6)};

	/// <summary>
	/// None is 0; SupportBombing, PlayerTurn, EnemyTurn and CombatClose follow as 1 to 4.
	/// </summary>
	public enum CombatStep
	{
		None = 0,
        SupportBombing,	// 支援爆撃
		PlayerTurn,	// 自軍ターン
		EnemyTurn,	// 敵軍ターン
		CombatClose	// 勝ちor負け
	}

	/// <summary>
	/// Screen phases from loading through battle, result posting and the finish touch wait, plus
	/// tutorial and debug redeploy phases. None is -1 so that LoadData starts at 0 and later
	/// members count up from there.
	/// </summary>
	public enum ViewPhase
	{
		None = -1,
		LoadData = 0,	// 初回ロード
        CombatPreAct,	// 戦闘前アクション
		Combat,	// 戦闘画面
		Finish,	//　戦闘終了
        FinishAnimWait,	// 戦闘終了アニメーション待ち
        PostResultData,	// 戦闘結果のPOSTデータ送信
        WaitPostResultData,	// 戦闘結果のPOSTデータの返答待ち
        FinishWait, // 終了タッチ待ち
        TutorialUnitMoveResourceLoadWait , // チュートリアルユニット移動開始前リソースロード待ち
        TutorialUnitMove , // チュートリアルユニット移動開始
        TutorialTurnEnd , // チュートリアルターン終了待ち
        TutorialCallSupportBombing , // チュートリアル誘導爆撃待ち
        TutorialForAttackMoveLoadWait, // 反撃の効能用攻撃の準備用移動開始前リソースロード待ち
        TutorialForAttackMove , // チュートリアル反撃の効能用攻撃の準備用移動開始
        TutorialAttack , // チュートリアル攻撃待ち
        TutorialCounterLoadWait, // 反撃の効能で反撃開始前リソースロード待ち
        TutorialCounter , // チュートリアル反撃開始
        TutorialHowToWinLoadWait, // 勝利条件説明開始前リソースロード待ち
        TutorialHowToWin , // チュートリアル勝利条件説明
        TutorialResultResourceLoadWait , // 勝利条件説明後リソースロード待ち
        TutorialResult , // チュートリアル勝利アニメ開始後処理
        DebugReDeploySelectPrepare , //デバッグリドロップセレクトシーン移動前
        DebugReDeploySelect , //デバッグリドロップセレクトシーン
        DebugRedeploy, //リドロップ
	}

	/// <summary>
	/// Win starts at 1, so Lose is 2, Evacuation is 3, and the default value 0 names no member.
	/// </summary>
	public enum Result
	{
		Win=1,
		Lose,
		Evacuation	// 脱出
	}

	/// <summary>
	/// Values run from None = 0 to RaidBossFall = 9 in declaration order, so inserting a member
	/// shifts every value after it.
	/// </summary>
	public enum CombatCloseReason
	{
		None = 0,
		HeadquartersFall	// 司令部の撃破
		, UnitsDestruction	// 自部隊の殲滅
		, LeaderDefeated	// 指揮官が気絶
		, Judgment	// 判定勝ち
		, Evacuation        // 脱出
        , LeaderCrashed     // 指揮官が乗車していたユニットが撃破
        , LeaderLashing     // 指揮官が鞭打ち
        , LeaderEvacuated   // 指揮官が乗車していたユニットが脱出
        , RaidBossFall      // レイドボスの撃破
	}

	// 戦闘結果送信時の終了詳細(CombatCloseReasonの値を送る)
	public enum CombatCloseDetail
	{
		/// <summary>
		/// Shares its single value 0 with CombatCloseReason.None.
		/// </summary>
		Nothing = CombatCloseReason.None	// 詳細なし
	}

	/// <summary>
	/// Each member's integer value indexes combatSoundNames in GetCombatSoundPath, so a member
	/// added here without a matching name at the same position throws IndexOutOfRangeException or
	/// plays the wrong clip. UnitPut (26) is the one member whose path comes from elsewhere.
	/// </summary>
	public enum SE // combatSoundNamesと順番を一致させること
	{
		Explosion=0,	// 爆発音
		ExplosionCritical,	// 爆発音クリティカル
		GunFire,	// ガン
		GunFireCritical,	// ガンクリティカル
		HeavyMachineGun,	// 重機関銃
		HeavyMachineGunCritical,	// 重機関銃クリティカル
		MachineGun,	// 機関銃
		MachineGunCritical,	// 機関銃クリティカル
		MLRS ,	// MLRSロケット
		MLRS_Critical ,	// MLRSロケットクリティカル
		Rocket,	// ロケット
		RocketCritical,	// ロケットクリティカル
		SingleShotFire,	// 単発格闘の発射音
		SingleShotFireCritical,	// 単発格闘の発射音クリティカル
		SingleShotHit,	// 単発格闘のヒット音
		SingleShotHitCritical,	// 単発格闘のヒット音クリティカル
		HydraRocket,	// ハイドラロケット
		Capture,	// 敵ユニット捕獲
		CaptureRelease,	// 敵ユニット解放
		Collect,	// ひゅーんマウス位置→ユニットバナー
		Cart,	// 荷馬車
		Caterpiller,	// 戦車キャタピラ
		Footstep,	// 歩兵足音
		Helicopter,	// ヘリコプター
		Wheeler,	// 車両足音
        LostUnit, // 敵ユニット撃破された！
        UnitPut,  // ユニット配置すると鳴る音
        F2, // 攻撃時
    }

	/// <summary>
	/// Prefix joined with a combatSoundNames entry in GetCombatSoundPath; it is static but not
	/// readonly.
	/// </summary>
	private static string combatSoundEffectRootPath = "Sounds/SE/CombatView/";
	/// <summary>
	/// Twenty-eight names, one per SE member in the same order; for example SE.F2 (27) maps to
	/// "se_f2". The "se_unit_add" entry at UnitPut's position is bypassed by GetCombatSoundPath.
	/// </summary>
	private static readonly string[] combatSoundNames =
	{
		"se_explosion",
		"se_explosion_critical",
		"se_gunfire",
		"se_gunfire_critical",
		"se_heavymachinegun",
		"se_heavymachinegun_critical",
		"se_machinegun",
		"se_machinegun_critical",
		"se_mlrs",
		"se_mlrs_critical",
		"se_rocket",
		"se_rocket_critical",
		"se_singleshotfire",
		"se_singleshotfire_critical",
		"se_singleshothit",
		"se_singleshothit_critical",
		"se_hydrarocket",
		"se_capture",
		"se_capturerelease",
		"se_collect",
		"se_cart",
		"se_caterpillar",
		"se_footstep",
		"se_helicopter",
		"se_wheeler",
		"se_lostunit",
		"se_unit_add",
		"se_f2"
	};

    // 味方、敵戦闘のご祈祷判定に使用する
    public static readonly int[] BadlyDamagedCapturRateFromEnemy = 
        {20, 25, 30, 35};	// 航空以外　大破以上からのダメージ受けて戦闘終了時のご祈祷成功率

    // 味方、敵戦闘のご祈祷判定に使用する
    public static readonly int[] HalfDamagedCaptureRateFromEnemy =		// 航空　中破以上かつ大破未満からの戦闘終了時のご祈とう成功率
        {0, 10, 20, 25};

	/// <summary>
	/// Map kinds, countryside = 0 and city = 1.
	/// </summary>
	public enum MapType
	{
		// フィールド
		countryside = 0,
		// 市街地
		city
	}

	/// <summary>
	/// Appends the given name unchanged to the "bf_" prefix, with no padding or checks; for example
	/// "010" gives "Data/BattleHexCSV/bf_010".
	/// </summary>
	public static string GetMapDataLocalPath(string name)
	{
		return "Data/BattleHexCSV/bf_" + name;
	}

	/// <summary>
	/// Same "bf_" naming as GetMapDataLocalPath but under the BattleMapCSV folder.
	/// </summary>
	public static string GetMapDataPath(string name)
	{
		return "Data/BattleMapCSV/bf_" + name;
	}
	
	/// <summary>
	/// Maps are grouped in bundles by hundreds of ID: integer division drops the last two digits,
	/// and the result is zero-padded to at least two digits.
	/// </summary>
	public static string GetMapDataBundlePath(int mapID)
	{
		// For example mapID 1234 gives "12" and mapID 305 gives "03"; an ID of 10000 or more gives
		// three or more digits.
		string id = string.Format("{0:00}", mapID / 100);
		return ("Data/BattleMapCSV/bf_" + id);
	}

	/// <summary>
	/// Pads the ID to at least four digits; mapID 42 gives "bf_0042". With GetMapDataBundlePath,
	/// mapID 1234 lives in bundle "Data/BattleMapCSV/bf_12" as asset "bf_1234".
	/// </summary>
	public static string GetMapDataAssetName(int mapID)
	{
		return "bf_" + string.Format("{0:0000}", mapID);
	}
	
	public static string GetMapMaeneuverBundlePath(int mapID)
	{
		return "Data/MaeneuverMapCSV";
	}
	
	/// <summary>
	/// Same four-digit padding with the "mn_" prefix; mapID 7 gives "mn_0007".
	/// </summary>
	public static string GetMapMaeneuverAssetName(int mapID)
	{
		return "mn_" + string.Format("{0:0000}", mapID);
	}

	public static string GetMapPVPBundlePath()
	{
		return "Data/arenamapcsv";
	}
	
	/// <summary>
	/// Arena maps use the "ar_" prefix with four-digit padding, all in the single bundle from
	/// GetMapPVPBundlePath.
	/// </summary>
	public static string GetMapPVPAssetName(int mapID)
	{
		return "ar_" + string.Format("{0:0000}", mapID);
	}
	
	public static string GetMapRaidBundlePath()
	{
		return "Data/raidmapcsv";
	}
	
	/// <summary>
	/// Raid maps use the "rd_" prefix with four-digit padding, all in the single bundle from
	/// GetMapRaidBundlePath; the ID usually comes from GetRaidMapID.
	/// </summary>
	public static string GetMapRaidAssetName(int mapID)
	{
		return "rd_" + string.Format("{0:0000}", mapID);
	}

	/// <summary>
	/// Map counts per mode; NumOfRaidMap is the cycle length in GetRaidMapID.
	/// </summary>
	public const int NumOfMaeneuverMap = 10;  // 機動防御戦のマップの数
    public const int NumOfPVPMap = 25;
    public const int NumOfRaidMap = 11; // レイド用戦のマップの数

	// タイル
	public enum SearchDirection
	{
		LeftTop = 0,
		Left,
		LeftBottom,
		RightTop,
		Right,
		RightBottom
	}
	/// <summary>
	/// Largest and smallest map sizes as (x, y) cell counts.
	/// </summary>
	public static readonly IntVector2 MaxOfMapSize = new IntVector2( 14, 11 );
	public static readonly IntVector2 MinOfMapSize = new IntVector2( 8, 7 );

    // レイドボスのレベルからマップIDを取得
    public static int GetRaidMapID(int bossLv)
    {
        // レイドボスのレベルで出現するマップを決定
        int id = ((bossLv + NumOfRaidMap - 1) % NumOfRaidMap) + 1;
        // The id cycles through 1 to NumOfRaidMap as the level rises: bossLv 1 gives (11 % 11) + 1
        // = 1, bossLv 11 gives (21 % 11) + 1 = 11, and bossLv 12 wraps back to 1. Level 0 gives
        // 11. Because C# % keeps the sign of the dividend, levels below -10 give 0 or less.
        return id;
    }

	public const string RaitTrgHQAnimCtrl			= "Animation/CombatView/HeadQuoter/HeadQuoter";

	// デバッグ用サンプルデータ
	public const string CombatEnemySampleData01		= "Data/JSON/combat_enemyunits_LocalDat";
	/// <summary>
	/// Local JSON sample data paths for running combat without server data.
	/// </summary>
	public const string CombatPlayerSampleData01	= "Data/JSON/combat_playerunits_LocalDat";
    public const string MapDataLocalPath            = "Data/BattleHexCSV/map_010"; // 現在のマップデータ

    /// <summary>
    /// Battle modes: normal = 0, maneuver = 1, pvp = 2, raid = 3.
    /// </summary>
    public enum CombatMode
	{
		normal = 0,	// 通常バトル
		maneuver,	// 機動防御戦
		pvp,	// 傭兵
		raid	// 浸食レイド
	}

	// リソースパス
	public const string ImageResourceRoutePath = "Images/CombatView/";
	/// <summary>
	/// Built from ImageResourceRoutePath at compile time, giving "Images/CombatView/UnitBanner/".
	/// </summary>
	public const string UnitBannerResourceRoute = ImageResourceRoutePath + "UnitBanner/";

	// ステート名
	public const string StateSlightDamagedName	= "SlightDamaged";
	public const string StateHalfDamagedName	= "HalfDamaged";
	public const string StateBadlyDamagedName	= "BadlyDamaged";
	public const string StateCrushedIconName	= "Crushed";
	public const string StateCapturedIconName	= "Captured";

	// バナーの状態アイコン名
	public const string BannerStateSlightDamagedName	= "StateIcon/SlightDamaged";
	public const string BannerStateHalfDamagedName		= "StateIcon/HalfDamaged";
	public const string BannerStateBadlyDamagedName		= "StateIcon/BadlyDamaged";
	public const string BannerStateCrushedIconName		= "StateIcon/Crushed";
	public const string BannerStateCapturedIconName		= "StateIcon/Captured";
	public const string BannerStateAuspeitschungIconName	= "StateIcon/Auspeitschung";
	public const string BannerStateEvacuatedIconName	= "StateIcon/Evacuated";


	public const string ImagePathSDChain	= ImageResourceRoutePath + "captureChain_SD";
	/// <summary>
	/// The ground appearance name is appended directly, so it must not start with a separator.
	/// </summary>
	public const string MaterialPathRoot	= "3D/CombatView/Materials/hexMat_";	// この後ろに地面の見た目の名前を付ける

	public const string ChipRideSpMaterial = "Materials/CombatView/ChipSpriteAdditiveColor";

	public const string ChipSpriteImageRootPath = "Images/CombatView/ChipSprite/";	// この後ろに山などを記入
	
	/// <summary>
	/// Suffixes appended to a chip sprite name to pick its front or back image.
	/// </summary>
	public const string ChipImageNameEndOfFront		= "_front";
	public const string ChipImageNameEndOfBack		= "_back";
    
	// 武器アタッチポイント選択用
	public const string PlayerWeaponNameBack = "Images/CombatView/battle_obi_p";
	public const string EnemyWeaponNameBack = "Images/CombatView/battle_obi_e";
	
	// ファイルパス
	public const string CombatViewPrefabsRoot = "Prefabs/CombatView/";
	/// <summary>
	/// Prefab paths are const concatenations of CombatViewPrefabsRoot, so changing that root moves
	/// every prefab below it.
	/// </summary>
	public const string MainUIPrefPath        = CombatViewPrefabsRoot + "MainCanvas"; // UI
	
	public const string CombatUnitObjPrefabPath         = CombatViewPrefabsRoot + "CombatUnitObj"; // ユニットのImageのもとのプレハブ
	public const string PlayerUnitBannerPrefabPath      = CombatViewPrefabsRoot + "PlayerUnitBanner";
	public const string EnemyUnitBannerPrefabPath       = CombatViewPrefabsRoot + "EnemyUnitBanner";
	public const string AbilityContentPrefabPath        = CombatViewPrefabsRoot + "abilityContet"; // 特殊能力名
	public const string BurstEffectTinyPath             = CombatViewPrefabsRoot + "Effect/HexChip/BurstEffTiny";
	public const string BurstEffectHardPath             = CombatViewPrefabsRoot + "Effect/HexChip/BurstEffHard";
	public const string UnitBannerEffectRoot            = CombatViewPrefabsRoot + "Effect/UnitBanner/";
	public const string UnitSDEffectRoot                = CombatViewPrefabsRoot + "Effect/SD/";
	public const string PlayerHeadquarterBackParticlePath = UnitSDEffectRoot + "PlayerHeadquarterBackParticle"; // 味方の司令部SDの後ろのパーティクル
	public const string EnemyHeadquarterBackParticlePath  = UnitSDEffectRoot + "EnemyHeadquarterBackParticle"; // 敵の司令部SDの後ろのパーティクル
	public const string PlayerUnitAppearParticlePath      = UnitSDEffectRoot + "UnitAppearPlayer"; // 味方の出現時の背景パーティクル
	public const string EnemyUnitAppearParticlePath       = UnitSDEffectRoot + "UnitAppearEnemy";   // 敵の出現時の背景パーティクル

	// ダメージエフェクト名
	private const string DamageEffectNameBullet	= "DamageEffect_Bullet";
	private const string DamageEffectNameRifle	= "DamageEffect_Rifle";
	private const string DamageEffectNameCanon	= "DamageEffect_Canon";
	private const string DamageEffectNameMissile	= "DamageEffect_Missile";
	private const string DamageEffectNameRocket	= "DamageEffect_Rocket";

	// ダメージエフェクトのプレハブパス
	public readonly static string[] SDDamageParticlePaths = 
	{
		UnitSDEffectRoot + DamageEffectNameBullet,
		UnitSDEffectRoot + DamageEffectNameRifle,
		UnitSDEffectRoot + DamageEffectNameCanon,
		UnitSDEffectRoot + DamageEffectNameMissile,
		UnitSDEffectRoot + DamageEffectNameRocket,
        UnitSDEffectRoot + DamageEffectNameRocket,
        UnitSDEffectRoot + DamageEffectNameRocket
	};
	/// <summary>
	/// Same order as SDDamageParticlePaths, so one index selects the matching SD and banner
	/// effects. In both arrays positions 4, 5 and 6 all resolve to the rocket effect.
	/// </summary>
	public readonly static string[] BannerDamageParticlePaths = 
	{
		UnitBannerEffectRoot + DamageEffectNameBullet,
		UnitBannerEffectRoot + DamageEffectNameRifle,
		UnitBannerEffectRoot + DamageEffectNameCanon,
		UnitBannerEffectRoot + DamageEffectNameMissile,
        UnitBannerEffectRoot + DamageEffectNameRocket,
        UnitBannerEffectRoot + DamageEffectNameRocket,
		UnitBannerEffectRoot + DamageEffectNameRocket
	};
	
	// 状態表示のスモーク
	public const string SmokeEffectSlightDamaged = "SmokeEffect_SlightDamaged";
	public const string SmokeEffectHalfDamaged	= "SmokeEffect_HalfDamaged";
	public const string SmokeEffectBadlyDamaged	= "SmokeEffect_BadlyDamaged";
	public const string RaidBossAppearSmokeEffect	= "RaidBossAppearSmokeEffect";
	
	public const string CaptureReleaseParticlePrefPath  = UnitSDEffectRoot + "CaptureReleaseParticle";	// ご祈祷開放エフェクト
	public const string FirstAidKitParticlePrefPath     = UnitSDEffectRoot + "UseFirstAidKitParticle"; // 救急キット使用エフェクト
	public const string ArmorParticlePrefPath           = UnitSDEffectRoot + "ArmorEffect"; // 状態 使用エフェクト
	public const string ArmorBreakedParticlePrefPath    = UnitSDEffectRoot + "ArmorBreaked"; // 状態消滅解除使用エフェクト
	
	public const string EnemySDFocusPrefPath		= CombatViewPrefabsRoot + "Focus/EnemySDFocusCircle";
	public const string EnemyBannerFocusPrefPath	= CombatViewPrefabsRoot + "Focus/EnemyBannerFocus";
	public const string UnitInfoPanelPrefPath       = CombatViewPrefabsRoot + "GUI/UnitInfomationPanel";
	public const string UnitInfoSmallPanelPrefPath   = CombatViewPrefabsRoot + "GUI/UnitInfomationSmallPanel";
	public const string AttackInPanelPrefPath       = CombatViewPrefabsRoot + "GUI/AttackInfoPanel";
	public const string PlayerInfoPanelPath			= CombatViewPrefabsRoot + "GUI/PlayerInfomationPanel";

	/// <summary>
	/// Effect name only, with no folder prefix, unlike the SD effect path constants around it.
	/// </summary>
	public const string UnitDestroyEffectName = "UnitDestroy";	// ユニット撃破用エフェクト名
	
	// ユニットの発砲音、着弾音、着弾エフェクトと合わせること。
	public const string ShotEffectNameNone = CombatDef.UnitSDEffectRoot + "ShotEffect_None";	// 無し
	/// <summary>
	/// Full prefab paths under UnitSDEffectRoot, referenced through the class name here even though
	/// the code is inside the class.
	/// </summary>
	public const string ShotEffectNameRifle = CombatDef.UnitSDEffectRoot + "ShotEffect_Rifle";	// ライフル発射エフェクト
	public const string ShotEffectNameBullet = CombatDef.UnitSDEffectRoot + "ShotEffect_Bullet";	// 銃器発射エフェクト
	public const string ShotEffectCanonFire = CombatDef.UnitSDEffectRoot + "ShotEffect_CanonFire";	// 山砲発射エフェクト
	public const string ShotEffectNameMLRS = CombatDef.UnitSDEffectRoot + "ShotEffect_MLRS";	// MRLS発射エフェクト

	// カットイン表示
	public const string CombatViewCutInPrefabsRoot	    = CombatViewPrefabsRoot + "CutIn/";	// 以下カットイン関連

	// 爆撃カットイン
	private const string CombatViewBundleRootPath   = @"/Prefabs/CombatView/";                      // アセットバンドルパス

	/// <summary>
	/// Cut-in asset names are paired with bundle paths under CombatViewBundleRootPath, which starts
	/// with "/" unlike the resource path roots above.
	/// </summary>
	public const string AssetNameSupportBombing     = "SuportBombingAnimation";
	/// <summary>
	/// Gives "/Prefabs/CombatView/SuportBombingAnimation"; the asset name keeps its spelling, since
	/// it is also used as a lookup key.
	/// </summary>
	public const string SupportBombingCutInBundlePath = CombatViewBundleRootPath + AssetNameSupportBombing;
	public const string SupportBombingFriendlyFiredAnnimKey = "FriendlyFiredCutIn";		// 誤爆アニメーション再生時のキー

	public const string AssetNameReconnaissance     = "ReconnaissanceCutin";
	public const string ReconnaissanceCutinBundlePath = CombatViewBundleRootPath + AssetNameReconnaissance;
	public const string AssetNameReconnaissanceHeli = "TeisatsuheriCutin";
	public const string ReconnaissanceHeliCutinBundlePath = CombatViewBundleRootPath + AssetNameReconnaissanceHeli;
	public const string ReconnaissanceSuccessAnimKey = "ReconnaissanceSucces";		// 偵察成功アニメーション再生時のキー
	public const string ReconnaissanceFailedAnimKey = "ReconnaissanceFailed";		// 偵察失敗アニメーション再生時のキー 

	public const string AssetNameCointoss           = "CoinTossAnimation";
	public const string CointossCutinBundlePath     = CombatViewBundleRootPath + AssetNameCointoss;
	public const string CointossSuccessAnimKey      = "CoinTossBeforeAttack";               // コイントス(戦闘開始前) 成功アニメーション再生時のキー
	public const string CointossFailedAnimKey       = "CoinTossAfterAttack";                // コイントス(戦闘開始後) 失敗アニメーション再生時のキー 

	public const string AssetNameUnitDeployAnim     = "UnitDeployAnim";
	public const string UnitDeployAnimBundlePath    = CombatViewBundleRootPath + AssetNameUnitDeployAnim;

	public const string CombatCloseWinPrefabPath	= CombatViewCutInPrefabsRoot + "WinPanel";
	public const string CombatCloseLosePrefabPath	= CombatViewCutInPrefabsRoot + "LosePanel";

	/// <summary>
	/// Asset names looked up inside a bundle, not resource paths.
	/// </summary>
	public const string PlayerHeadquarters_SDAssetName	= "PlayerHeadquarters";				// Bundle上の3D司令部SDのアセット名
	public const string EnemyHeadquarters_SDAssetName	= "EnemyHeadquarters";
	public const string BlankImage	= "Images/CombatView/fillSprite";		// 補助アイテム表示用白紙の画像

	// ユニット情報画面「能力」の項目名
	public readonly static string[] InfoTypeTitleStr = 				
	{
													"対歩兵火力:{0}",
													"対装甲火力:{0}",
													"対航空火力:{0}",
													"装甲:{0}",
													"渡渉:{0}",
													"命中:{0}",
													"回避:{0}",
													"運:{0}",
													"弾数:{0}",			//　infotypeのindexと一致させる
													"携行品",
													"主兵装",
													"補助兵装1",
													"補助兵装2",
													"装甲装備",
													"補助装甲",
													"小銃",
													"対装甲火器",
													"対航空火器",
													"車両/ヘリ",
													"車載武器"};

	// ユニット情報画面「能力」の欄に表示される能力
	public enum InfomationType
	{
		// ステータス
		ParamAtkToInfantry = 0,
		/// <summary>
		/// Values count up from ParamAtkToInfantry = 0 in declaration order, and InfoTypeTitleStr
		/// lists its titles in the same order; its first nine entries carry a {0} placeholder for
		/// the stat value.
		/// </summary>
		ParamAtkToArmor ,
		ParamAtkToAviation ,
		ParamDef,
		ParamMove,
		ParamDex,
		ParamEva,
		ParamLuck,
		ParamAmmo,
		// 装備品
		EquipItem,
		EquipMainWeapon,
		EquipSubWeapon1,
		EquipSubWeapon2,
		EquipArmor,
		EquipSubArmor,		
		EquipRifle,
		EquipAntiArmor,
		EquipAntiAviation,
		EquipVehicle,
		EquipVehicleWeapon,
		EquipWeaponName,
		EquipOtherName,
	}
	
	/// <summary>
	/// Bombing patterns numbered 0 to 3, with None = 0.
	/// </summary>
	public enum SupportBombingPattern
	{
		None = 0,
        EdgeOnLeftOrRight, // 10
        EdgeOnTopOrBotom, // 01
        TopToBottom, // 11
    }
	/// <summary>
	/// Number of turns before a support bombing ticket is restored.
	/// </summary>
	public const int SupportBombingTurnLimit = 2;	// 支援爆撃チケット回復までのターン
    /// <summary>
    /// Damage fractions for support bombing; the critical value 0.45 is 1.5 times the default 0.3,
    /// the same factor as PowCritical.
    /// </summary>
    public const float SupportBombingDefaultDamagePercent = 0.3f;
    public const float SupportBombingCriticalDamagePercent = 0.45f;

	/// <summary>
	/// Delays in seconds for the deployment and attack presentation.
	/// </summary>
	public const float UnitDeployWaitTime = 0.05f;	// ユニット一斉投下時の、ユニット一隊ずつの表示間隔
	public const float UnitDeployFinishWaitTime = 1.0f;	// ユニット一斉投下後の、ユニット進軍までの表示間隔
	public const float AttackUnitWaitTime = 1.5f;	// ユニット攻撃後の、帰還までの表示間隔
	
	/// <summary>
	/// Experience multiplier for the MVP unit; for example 10 base exp becomes 15.
	/// </summary>
	public const float MagnificationOfMVP = 1.5f;	// MVPの経験値倍率

	/// <summary>
	/// None = 0 means no reconnaissance item is held; MotorBike is 1 and Copter is 2.
	/// </summary>
	public enum ReconnaissanceItem // 偵察アイテム種類
	{
		None = 0,	// 偵察アイテムを所持していない
		MotorBike,	// バイク
		Copter	// ヘリ
	}
	
	/// <summary>
	/// Success rates are percentages, 50 for the bike and 80 for the helicopter.
	/// </summary>
	public const int ReconnaissanceSuccessPer_Bike = 50; // 偵察アイテムがバイクの時の偵察成功率
	public const int ReconnaissanceSuccessPer_Heli = 80; // 偵察アイテムがヘリの時の偵察成功率

	/// <summary>
	/// JobSkill starts at 1, so MergeSkill is 2 and StrikerSkill is 3.
	/// </summary>
	public enum SkillCategory
	{
		JobSkill = 1,
		MergeSkill,
		StrikerSkill
	}

	// PVPスキルの分類(PvPSkill_Prm.clsの値)
	public static class PVPSkillClass
	{
		/// <summary>
		/// Integer copies of the SkillCategory values, giving 1, 2 and 3 for comparison with plain
		/// int fields.
		/// </summary>
		public const int Personal = (int)SkillCategory.JobSkill;	// 個人スキル
		public const int Overall = (int)SkillCategory.MergeSkill;	// 複合スキル
		public const int All = (int)SkillCategory.StrikerSkill;	// ストライカースキル
	}

	public const string RaidTriggerApperStr = "震源を感知しました！ 総員戦闘準備！";
	public const string SupportBombingTicketCount = "残り:{0}枚";
	public const string RagnaNormalBgmPath = "Sounds/BGM/Ragna/ragna_normal";
	public const string RagnaBossBgmPath = "Sounds/BGM/Ragna/ragna_boss";

	/// <summary>
	/// Percent success rates.
	/// </summary>
	public const int CaptureRateToEnemy = 25;	// 敵ユニット進軍からのご祈祷成功率
	public const int CaptureRateToBetrayer = 50;	// 通常戦闘からのご祈祷成功率
	
	public const int MaxOfLackGapForCalcDamage = 10; // ダメージ計算時の最大不足値(計算には+1を行う)
	public const int MaxOfLvGapForCalcDamage = 10; // ダメージ計算時のレベル差(計算には+1を行う)
	
	public const float PowOfBaseAtk = 0.7f;
	public const float PowOfDefaultDef = 0.7f;
	
	public const float PowRandomForDef = 0.8f;
	public const float RatioRandomForDef = 4.0f;

	/// <summary>
	/// Multipliers applied to damage; PowCritical 1.5 turns 100 damage into 150.
	/// </summary>
	public const float PowOfMLRSAttack = 0.9f;
	public const float PowCritical = 1.5f;	// クリティカル時
	
	/// <summary>
	/// Maps the ammo consumption percentage to a damage multiplier in steps. Each test is strictly
	/// greater-than, so a boundary value falls into the band below its own comment: 90 gives 0.2,
	/// 91 gives 0.1, 50 gives 1.0 and 51 gives 0.8. Values above 100 give 0.1, and zero or negative
	/// values give 1.0.
	/// </summary>
	public static float GetAmmoMortalityFactor(int consumeValue) // 弾薬消費率に比例して、ダメージ係数削減
	{
		float factor;
		if ( consumeValue > 90 )	// 90 ~ 100%
			factor = 0.1f;
		else if ( consumeValue > 80 )	// 80 ~ 90%
			factor = 0.2f;
		else if ( consumeValue > 70 )	// 70 ~ 80%
			factor = 0.4f;
		else if ( consumeValue > 60 )	// 60 ~ 70%
			factor = 0.6f;
		else if ( consumeValue > 50 )	// 50 ~ 60%
			factor = 0.8f;
		else	// 0 ~ 50%
			factor = 1.0f;
		
		return factor;
	}
	
	/// <summary>
	/// Less damaged targets give smaller adders: None 5, SlightDamaged 10, HalfDamaged 15,
	/// BadlyDamaged 20.
	/// </summary>
	public static int GetAdderCriticalPerWithUnitState(UnitDef.UnitState state) // 相手ユニットの状態で、クリティカル率を増加させる(回避率は減少させる)
	{
		// Any state not listed, such as Crushed or Captured, leaves the adder at 0.
		int adder = 0;
		switch ( state )
		{
		case UnitDef.UnitState.None:
			adder = 5;
			break;
		case UnitDef.UnitState.SlightDamaged:
			adder = 10;
			break;
		case UnitDef.UnitState.HalfDamaged:
			adder = 15;
			break;
		case UnitDef.UnitState.BadlyDamaged:
			adder = 20;
			break;		
		}
		
		return adder;
	}
	
	public const int LongRangeEvasionCorrect = 15;	// 長距離回避時の命中回避補正値
	public const int AsInfinityBulletCount = 999; // 無限として扱われる弾数の最大値

	/// <summary>
	/// Experience for an attack that moves the target from currentState to nextState. isFirstDamage
	/// raises the base, and heavier outcomes add a bonus when the target started lightly damaged.
	/// The currentState tests compare underlying integer values, so they depend on
	/// UnitDef.UnitState's declared order.
	/// </summary>
	public static int GetExpAttackChangeState( UnitDef.UnitState currentState, UnitDef.UnitState nextState, bool isFirstDamage )
	{
		int exp = 0;
		// A nextState not listed here, such as None, yields 0.
		switch ( nextState )
		{
		case UnitDef.UnitState.SlightDamaged:
			exp = isFirstDamage? 2:0;
			break;
		case UnitDef.UnitState.HalfDamaged:
			if ( isFirstDamage ) exp = 6;
			else exp = 2;
			break;
		case UnitDef.UnitState.BadlyDamaged:
			if ( isFirstDamage ) exp = 10;
			else exp = 3;
			// For example SlightDamaged to BadlyDamaged on first damage gives 10 + 2 = 12; without
			// first damage it gives 3 + 2 = 5.
			if ( (int)currentState <= (int)UnitDef.UnitState.SlightDamaged ) exp += 2;
			break;
		case UnitDef.UnitState.Crushed:
			if ( isFirstDamage ) exp = 15;
			else exp = 5;
			// Only the first matching bonus applies: SlightDamaged to Crushed on first damage
			// gives 15 + 5 = 20, not first gives 5 + 5 = 10.
			if ( (int)currentState <= (int)UnitDef.UnitState.SlightDamaged ) exp += 5;
			else if ( (int)currentState <= (int)UnitDef.UnitState.HalfDamaged ) exp += 3;
			break;
		}
		
		return exp;
	}
	
	/// <summary>
	/// End-of-battle bonus by final state: None 5, SlightDamaged 3, HalfDamaged 2, BadlyDamaged 1.
	/// </summary>
	public static int GetExpBonusEndState( UnitDef.UnitState state )
	{
		switch ( state )
		{
		case UnitDef.UnitState.None:
			return 5;
		case UnitDef.UnitState.SlightDamaged:
			return 3;
		case UnitDef.UnitState.HalfDamaged:
			return 2;
		case UnitDef.UnitState.BadlyDamaged:
			return 1;
		}
		
		// Every other state, including Crushed and Captured, earns no bonus.
		return 0;
	}
	
	public const int HeadquartersFallExp = 5;	// 司令部撃破にて得られる経験値
	
	// MAP補正
	public const float MapSlope = -45.0f; // y = ax + b
	
	// MAP上のコマのレイヤー
	public const int OrderInLayerMapParts = 0;	// 3D空間上の
	public const int OrderInLayerUnitSDImage = 100;	// 3D空間上の

	/// <summary>
	/// Picks the SE clip for a weapon's sound type, choosing the critical variant when isCritical
	/// is set.
	/// </summary>
	public static CombatDef.SE GetWeaponSE ( CombatWeaponData.SeType seType, bool isCritical )
	{
		// Fallback for any sound type not matched below.
		CombatDef.SE seClip = CombatDef.SE.SingleShotFire;

		switch ( seType )
		{
		case CombatWeaponData.SeType.Gun: 					seClip = (isCritical ? CombatDef.SE.GunFireCritical: CombatDef.SE.GunFire); break;
		// Single maps to the hit sounds, not to the SingleShotFire clips.
		case CombatWeaponData.SeType.Single: 				seClip = (isCritical ? CombatDef.SE.SingleShotHitCritical: CombatDef.SE.SingleShotHit); break;
		case CombatWeaponData.SeType.MachineGun:			seClip = (isCritical ? CombatDef.SE.MachineGunCritical: CombatDef.SE.MachineGun); break;
		case CombatWeaponData.SeType.HeaveyMachineGun:		seClip = (isCritical ? CombatDef.SE.HeavyMachineGunCritical: CombatDef.SE.HeavyMachineGun); break;
		case CombatWeaponData.SeType.Rocket:				seClip = (isCritical ? CombatDef.SE.RocketCritical: CombatDef.SE.Rocket); break;
		case CombatWeaponData.SeType.MultipleRocket:		seClip = (isCritical ? CombatDef.SE.MLRS_Critical: CombatDef.SE.MLRS); break;
		// HydraRocket has one clip, so isCritical is ignored for it.
		case CombatWeaponData.SeType.HydraRocket:			seClip = CombatDef.SE.HydraRocket; break;
		default: break;
		}

		return seClip;
	}

    /// <summary>
    /// Builds a chip sprite path from the terrain's base name plus the variation number. For
    /// example Forest with spType 2 gives "Images/CombatView/ChipSprite/hexRideSpForest_02".
    /// </summary>
    public static string GetChipRideSpritePath( HexChipObject.ChipType chipType, int spType ) // スポーンパスのリソース名を取得
    {
        // 地形ごとの画像
        string resName = CombatDef.ChipSpriteImageRootPath;
        switch ( chipType )
        {
        case HexChipObject.ChipType.Flat :
            resName += "hexRideSpFlat_0";            
            break;
        case HexChipObject.ChipType.Road :
            resName += "hexRideSpRoad_0";
            break;
        case HexChipObject.ChipType.Forest :
            resName += "hexRideSpForest_0";
            break;
        case HexChipObject.ChipType.Mountain :
            resName += "hexRideSpMountain_0";
            break;
        case HexChipObject.ChipType.Building :
            resName += "hexRideSpBuilding_0";
            break;
        case HexChipObject.ChipType.Grass :
            resName += "hexRideSpGrass_0";
            break;
        case HexChipObject.ChipType.Ruins :
            resName += "hexRideSpRuins_0";
            break;
        case HexChipObject.ChipType.RaidBossOccupy : // レイドボスマスだったら、平地チップの画像を表示
            resName += "hexRideSpFlat_0";
            break;
        // An unlisted chip type adds no base name.
        default :
            break;
        }
        
        // バリエーションの画像
        resName += spType.ToString();
        
        // With an unlisted chip type the number follows the root folder directly, so spType 2
        // gives "Images/CombatView/ChipSprite/2".
        return resName;
    }


    // ユニット用カットインのプレハブ名を取得
    public static string GetUnitCutInPrefabPath( UnitCutIn.CutInType cutInType, CombatUnitObj unit)
    {
        // Side is taken from unit.position; anything but Player selects the enemy prefab.
        bool isPlayer = (unit.position == CombatUnitObj.Position.Player);
        string path = UnitCutInPrefabRoot;
        
        switch(cutInType)
        {
        case UnitCutIn.CutInType.Attack :
        case UnitCutIn.CutInType.CounterAttack :
            // Reads unit.LastUseWeapon.Data, so the attack cut-in reflects the weapon last used.
            // The rocket prefab needs both an area above 1 and the Rocket effect type: a Rocket
            // weapon with area 1 falls through to the plain attack prefab, e.g.
            // "EnemyUnitAttackCutIn".
            bool isRocket = unit.LastUseWeapon.Data.area > 1 && unit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Rocket;
            bool isMaser = unit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.Maser;
            bool isTaikuuLaser = unit.LastUseWeapon.Data.effType == CombatWeaponData.EffectType.TaikuuLaser;
            if (isRocket)
            {
                path += isPlayer ? "PlayerMSSRCutIn" : "EnemyMSSRCutIn";
            }
            else if (isMaser)
            {
                path += isPlayer ? "PlayerMaserCutIn" : "EnemyMaserCutIn";
            }
            else if(isTaikuuLaser)
            {
                path += isPlayer ? "PlayerTaikuuLaserCutIn" : "EnemyTaikuuLaserCutIn";
            }
            else
            {
                path += isPlayer ? "PlayerUnitAttackCutIn" : "EnemyUnitAttackCutIn";
            }
            break;
        case UnitCutIn.CutInType.StateChange:
            // Uses the unit's state at call time, so the chosen prefab matches the state the unit
            // has already changed to.
            switch(unit.Data.state)
            {
            case UnitDef.UnitState.SlightDamaged:
                path += isPlayer ? "PlayerUnitSlightDamagedCutIn" : "EnemyUnitSlightDamagedCutIn";
                break;
            case UnitDef.UnitState.HalfDamaged:
                path += isPlayer ? "PlayerUnitHalfDamagedCutIn" : "EnemyUnitHalfDamagedCutIn";
                break;
            case UnitDef.UnitState.BadlyDamaged:
                path += isPlayer ? "PlayerUnitBadlyDamagedCutIn" : "EnemyUnitBadlyDamagedCutIn";
                break;
            case UnitDef.UnitState.Captured:
                path += isPlayer ? "PlayerUnitCapturedCutIn" : "EnemyUnitCapturedCutIn";
                break;
            case UnitDef.UnitState.Lashed:
                path += isPlayer ? "PlayerUnitAuspeitschungedCutIn" : "EnemyUnitAuspeitschungedCutIn";
                break;
            case UnitDef.UnitState.Crushed:
                path += isPlayer ? "PlayerUnitCrushedCutIn" : "EnemyUnitCrushedCutIn";
                break;
            // The evacuated prefab is the player one on both sides.
            case UnitDef.UnitState.Evacuated:
                path += "PlayerUnitEvacuatedCutIn";
                break;
            }
            break;
        case UnitCutIn.CutInType.Special_Kokone:
            path += "PlayerKokoneCutIn";
            break;
        case UnitCutIn.CutInType.SkillNameCutIn:// スキルの演出(プレイヤー側のカットインのみ使用)
        case UnitCutIn.CutInType.CounterSkillNameCutIn:
            path += isPlayer ? "PlayerSkillActivateUnitCutIn" : "EnemySkillActivateUnitCutIn";
            break;
        case UnitCutIn.CutInType.SkillUpEffect:// スキルの演出(プレイヤー側のカットインのみ使用)
        case UnitCutIn.CutInType.CounterSkillUpEffect:
            path += "SkillDetailUpUnitCutIn";
            break;
        case UnitCutIn.CutInType.SkillDownEffect:// スキルの演出(プレイヤー側のカットインのみ使用)
        case UnitCutIn.CutInType.CounterSkillDownEffect:
            path += "SkillDetailDownUnitCutIn";
            break;
        case UnitCutIn.CutInType.RaidBossAreaAttack:
            path += "EnemyHadouhouCutIn";
            break;
        }
        
        // A cut-in type or state not handled above returns only the root folder,
        // "Prefabs/CombatView/CharacterCutIn/".
        return path;
    }
    
    /// スキル用カットインのプレハブ名を取得
    public static string GetSkillCutInPrefabPath( UnitCutIn.CutInType cutInType, CombatUnitObj unit)
    {
        // Gives the same paths as GetUnitCutInPrefabPath for the skill name, skill up and skill
        // down types; any other type returns only the root folder.
        bool isPlayer = (unit.position == CombatUnitObj.Position.Player);
        string path = UnitCutInPrefabRoot;
        
        switch( cutInType )
        {
        case UnitCutIn.CutInType.SkillNameCutIn : // スキルの演出(プレイヤー側のカットインのみ使用)
        case UnitCutIn.CutInType.CounterSkillNameCutIn :
            path += isPlayer ? "PlayerSkillActivateUnitCutIn" : "EnemySkillActivateUnitCutIn";
            break;
        case UnitCutIn.CutInType.SkillUpEffect : // スキルの演出(プレイヤー側のカットインのみ使用)
        case UnitCutIn.CutInType.CounterSkillUpEffect :
            path += "SkillDetailUpUnitCutIn";
            break;
        case UnitCutIn.CutInType.SkillDownEffect : // スキルの演出(プレイヤー側のカットインのみ使用)
        case UnitCutIn.CutInType.CounterSkillDownEffect :
            path += "SkillDetailDownUnitCutIn";
            break;
        }
        
        return path;
    }

    public static string GetCombatSoundPath( SE se ) // SEの種類からサウンドパスを取得
    {
        string path = string.Empty;
        
        // UnitPut plays a clip from the unit organization view folder instead of the combat
        // folder.
        if(se == SE.UnitPut)
        {
            path = "Sounds/SE/UnitOrganizationView/se_unit_add";
            return path;
        }
        // Indexes combatSoundNames by the enum's integer value; SE.Explosion (0) gives
        // "Sounds/SE/CombatView/se_explosion".
        path = CombatDef.combatSoundEffectRootPath + CombatDef.combatSoundNames[(int)se];
        
        return path;
    }
	
    /// <summary>
    /// True for exactly one weapon ID; every other ID returns false.
    /// </summary>
    public static bool IsPenetrationWeapon ( int wid ) // 貫通武器かどうか
    {
        bool isPenetration = false;

        if ( wid == 261 ) isPenetration = true;
        
        return isPenetration;
    }

    public const string RaidBossAppearPrefab = "Prefabs/CombatView/Raid/EffectScreenAppearBoss";
    public const string RaidBossDisappearPrefab = "Prefabs/CombatView/Raid/DummyEffectScreenDisappearBoss";

    /// <summary>
    /// Const fields may be declared after the methods that read them; the compiler resolves them
    /// regardless of order.
    /// </summary>
    public const string UnitCutInPrefabRoot = CombatDef.CombatViewPrefabsRoot + "CharacterCutIn/";
    public const string TutorialPartsPrefRoot = CombatDef.CombatViewPrefabsRoot + "Tutorial/";
	/// <summary>
	/// Tutorial prefab paths built on TutorialPartsPrefRoot, giving
	/// "Prefabs/CombatView/Tutorial/TutorialBannerFocus" and
	/// "Prefabs/CombatView/Tutorial/MapZoomNavigation".
	/// </summary>
	public const string TutorialBannerFocusAllowPath = CombatDef.TutorialPartsPrefRoot + "TutorialBannerFocus";
	public const string TutorialMapZoomNavigationPrefPath = CombatDef.TutorialPartsPrefRoot + "MapZoomNavigation";
}
