/*
 * Holds shared constants for the battle result screen: mode and sub-state codes, timings, layout
 * positions, small enums, display strings and Resources paths. Mode codes (BRGM_ and BrGm
 * prefixes) run from 0 to 12. Most sub-state codes (BRGS_, BrGs) are the mode number times ten
 * plus a step, so mode 4's states run from 40 to 46.
 */
using UnityEngine;

public class BRDefine  {

	/********************************************
	 * ゲーム定義
	 *
	 */
	public const int BRGM_INIT			= 0;	// 初期状態
	
	/// <summary>
	/// Mode 0's states use -1 to 4 and do not follow the tens pattern. Their values overlap the
	/// mode numbers, so a value only means something together with whether it is read as a mode or
	/// a sub-state.
	/// </summary>
	public const int BRGS_ERROR			= -1;	// エラー
	public const int BRGS_INIT			= 0;	// 初期化中
	
	public const int BRGS_DOWNLOAD		= 1;	// ダウンロード画面
	public const int BRGS_AUTH			= 2;	// 認証時間
	public const int BRGS_LOAD			= 3;	// 読込時間
	public const int BRGS_LOADCHECK		= 4;	// シーンロード確認
	

	public const int BRGM_EXP_DISP		= 1;	// 経験値表示
	
	public const int BRGS_EXP_DISP_RES_LOAD	= 10;	// リソースロード中
	public const int BRGS_EXP_DISP_INIT		= 11;	// 初期化
	public const int BRGS_EXP_DISP_MVP_EFF 	= 12;	// MVPのキャラのエフェクト表示
	public const int BRGS_EXP_DISP_MVP		= 13;	// MVPのキャラ表示
	public const int BRGS_EXP_DISP_EFF_WAIT	= 14;	// エフェクト終了待ち
	public const int BRGS_EXP_DISP			= 15;	// 表示
	public const int BRGS_EXP_DISP_TUTORES_LOAD	= 16;	// リソースロード中
	// 戦果表示
	public const int BRGM_SPOILS_DISP		= 2;	// 戦果表示
	
	public const int BRGS_SPOILS_DISP_INIT 	= 20;	// 初期化
	public const int BRGS_SPOILS_DISP_EFF	= 21;	// エフェクト前半
	public const int BRGS_SPOILS_DISP		= 22;	// 表示
	public const int BRGS_SPOILS_FIN_EFF	= 23;	// 終了エフェクト
	// キャラ経験値表示
	public const int BRGM_CHARA_DISP		= 3;	// キャラ経験値表示
	
	public const int BRGS_CHARA_DISP_INIT	= 30;	// 初期化 
	public const int BRGS_CHARA_DISP_JINGLE	= 31;	// ジングル
	public const int BRGS_CHARA_DISP_VOICE	= 32;	// ボイス待機
	public const int BRGS_CHARA_DISP_EFF	= 33;	// エフェクト前半
	public const int BRGS_CHARA_DISP		= 34;	// 表示
	// マップチップ開放
	public const int BRGM_COMP_DISP			= 4;	// マップチップ開放
	
	public const int BRGS_COMP_DISP_INIT	= 40;	// 初期化 
	public const int BRGS_COMP_DISP_EFF		= 41;	// エフェクト前半
	public const int BRGS_COMP_DISP			= 42;	// 表示
	public const int BRGS_COMP_FIN_EFF		= 43;	// 終了エフェクト
	public const int BRGS_COMP_COUNTER_DISP_EFF	= 44;	// エフェクト前半 敵襲
	public const int BRGS_COMP_COUNTER_DISP		= 45;	// 表示 敵襲
	public const int BRGS_COMP_COUNTER_FIN_EFF	= 46;	// 終了エフェクト 敵襲
	
	//　新規エリア開放表示
	public const int BRGM_OPEN_AREA_DISP		= 5;	// 新規エリア開放
	
	/// <summary>
	/// Despite the BRGM prefix, these two values follow mode 5's sub-state numbering (50, 51),
	/// alongside BRGS_OA_DISP and BRGS_OA_FIN_EFF.
	/// </summary>
	public const int BRGM_OA_DISP_INIT 			= 50;	// 初期化 
	public const int BRGM_OA_DISP_EFF			= 51;	// エフェクト前半
	public const int BRGS_OA_DISP				= 52;	// 表示
	public const int BRGS_OA_FIN_EFF			= 53;	// 終了エフェクト

	/********************************************
	 * PVP(ガチバトル)表示用
	 *
	 */
	public const int BRGM_PVP_POINT_DISP			= 6;	// PVPポイント表示用

	public const int BRGS_BRGM_PVP_POINT_DISP_RES_LOAD	= 60;	// リソースロード中
	public const int BRGS_BRGM_PVP_POINT_DISP_INIT		= 61;	// 初期化
	public const int BRGS_BRGM_PVP_POINT_DISP_MVP_EFF 	= 62;	// MVPのキャラのエフェクト表示
	public const int BRGS_BRGM_PVP_POINT_DISP_MVP		= 63;	// MVPのキャラ表示
	public const int BRGS_BRGM_PVP_POINT_DISP_POINT_UP	= 65;	// 得点表示
	public const int BRGS_BRGM_PVP_POINT_DISP_POINT_WAIT= 66;	// 得点待機
	public const int BRGS_BRGM_PVP_POINT_DISP_CLASS_UP	= 67;	// ランク変動表示
	public const int BRGS_BRGM_PVP_POINT_DISP_CLASS_WAIT= 68;	// ランク変動待機
	public const int BRGS_BRGM_PVP_POINT_DISP_EFF_WAIT	= 69;	// エフェクト終了待ち
	/// <summary>
	/// 610 keeps the mode-6 prefix by appending 10 instead of using 70, which
	/// BRGS_RAID_APPEAR_DISP_INIT already holds.
	/// </summary>
	public const int BRGS_BRGM_PVP_POINT_DISP_FIN_EFF	= 610;	// 終了エフェクト


	/********************************************
	 * レイド表示用
	 *
	 */
	public const int BRGM_RAID_APPEAR_DISP			= 7;	// レイド会時表示用
	public const int BRGS_RAID_APPEAR_DISP_INIT			= 70;	// 初期化
	public const int BRGS_RAID_APPEAR_DISP_RES_LOAD		= 71;	// リソースロード中
	public const int BRGS_RAID_APPEAR_DISP_FIN_WAIT		= 72;	// 終了待ち
	/// <summary>
	/// The camel-case raid groups use the same scheme: mode 8 with states 80 and 81, and mode 9
	/// with states 90 to 93. In mode 9 the init state is 92, numbered after the load (90) and wait
	/// (91) values.
	/// </summary>
	public const int BrGmRaidRewrdDisp 		= 8;	//レイド報酬表示用
	public const int BrGsRaidRwdInit 				= 80;	// 初期化
	public const int BrGsRaidRwdWait 				= 81;	// 終了待ち
	//レイド報酬アイテム表示用
	public const int BrGmRewardItemDisp		= 9;
	public const int BrGsRewardItemResLoad 	= 90;	// リソースロード中
	public const int BrGsRewardItemWait 	= 91;	// 終了待ち
	public const int BrGsRewardItemInit 	= 92;	// 初期化
	public const int BrGsRewardItemDisplay 	= 93; 	// 表示処理
	/********************************************
	 * 状態遷移管理
	 *
	 */
	public const int BRGM_CHANGE_SCENE		= 10;	// クエストシーンへの遷移
	public const int BRGM_CHANGE_PVP_SCENE	= 11;	// PVPへの遷移
	public const int BrGMChangeRaidScene 	= 12;	// レイドへの遷移

	/********************************************
	 * 定数
	 *
	 */
	
	public const float DispMVPCharaTime = 0.5f;
	public const float MVPCharaMoveTime = 1.0f;

	/// <summary>
	/// BRGetExpDisp's slot loops run to this count, matching its per-slot arrays of length 6.
	/// </summary>
	public const int MAX_OF_UNIT_CHARA = 6; // ユニット最大数

	/// <summary>
	/// Declared static readonly rather than const because C# cannot declare a Vector3 struct as
	/// const.
	/// </summary>
	public static readonly Vector3	RankUpResultImgPos  = new Vector3( 0f, 65f,  0f);
	public static readonly Vector3	RankUpClassPos		= new Vector3( -440f, -80f, 0f);
	public static readonly Vector3	BRRwdBasePos 		= new Vector3( 0f, -85f, 0);

	public enum BRTutorialPageNum
	{
		first = 2
	}

	public enum SelectesAction
	{
		none = 0,
		Yes,
		No
	}

	public enum BRTutorialStep
	{
		none = 0,
		getUnit,
		finish,
	}

	/// <summary>
	/// Values 0 and 1 match the drop_kind cases that BRGetCharaDisp.CreateMsgWindow maps to
	/// NormalDropMsg and CaptureDropMsg. That method switches on the raw integers, not on this
	/// enum.
	/// </summary>
	public enum dropKind
	{
		normal = 0,
		capture = 1
	}

	/// <summary>
	/// Raid result texts. The success and failure words are split into one character per constant.
	/// </summary>
	public const string RaidRwdDamage		= "今回与えたダメージ：";
	public const string RaidRwdTotalDmg		= "与えたダメージ合計：";
	public const string RaidRwdSuccess1		= "成";
	public const string RaidRwdSuccess2		= "功";
	public const string RaidRwdFailure1		= "失";
	public const string RaidRwdFailure2		= "敗";
	public const string RaidRwdFailureMsg	= "手ごわい相手でしたね…！\n態勢を整えてから再び挑みましょう！";
	/// <summary>
	/// The drop messages are suffixes: CreateMsgWindow appends one directly after the item's
	/// drop_name.
	/// </summary>
	public const string NormalDropMsg		= "を獲得しました！";
	public const string CaptureDropMsg		= "を鹵獲しました！";

	public const float ClassUpTime = 3f;
	public const float LeargeRewardItemHeight = 100f;

	/********************************************
	 * パス定義
	 *
	 */
	
	public const string BRImagePath			= "Images/BattleResult/";
	public const string ClassDownPath		= "Images/BattleResult/PointGet/class_down";
	public const string ClassUpPath			= "Images/BattleResult/PointGet/class_up";

	// チュートリアル用
	public const string IchigayaMini2			= "Images/LoadingView/Tips/ichigaya_02";
	public const string IchigayaMini3			= "Images/LoadingView/Tips/ichigaya_03";


	public const string BRPrefbPath			= "Prefabs/BattleResult/";
	public const string DtlPointPrefbPath	= "Prefabs/BattleResult/DetailPoint";



	//レイド開催のパス
	public const string RaidBossAppeaPrefabPath 	= "Prefabs/BattleResult/Raid/RaidBossAppea";
	public const string RaidPVPRwdPrefabPath 		= "Prefabs/BattleResult/Raid/RaidReward";
	public const string RaidBossVanishPath			= "Prefabs/BattleResult/Raid/RaidBossVanish";
	public const string GetRewardPrefabPath 		= "Prefabs/BattleResult/GetReward";
	public const string LargeRewardItemPrefabPath 	= "Prefabs/BattleResult/RewardItemLarge";
}
