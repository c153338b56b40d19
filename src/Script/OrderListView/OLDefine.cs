/*
 * Shared constants for the order list screen: integer codes for its main mode and sub-states, tab
 * indices and on-screen positions, mission type codes and icon paths, display limits,
 * screen-transition action codes, and tutorial steps and arrow positions. Several enums are built
 * directly from the int constants so both forms stay numerically equal. OLCategoryType mirrors the
 * tab indices and OLOrderType mirrors the mission type codes, so an int from either source can be
 * cast straight to the enum.
 */
using UnityEngine;

public class OLDefine
{
	// === ゲームメインモード ===
	// 初期化
	public const int OLGM_INIT = 0;

	// 出撃選択画面
	public const int OLGM_ORDER_LIST = 1;

	// === サブシステム  初期化 ===
	public const int OLGS_INIT						= 0;	// 初期化
	public const int OLGS_INIT_LOAD					= 1;	// 任務情報待ち
	public const int OLGS_INIT_RESOURCE_LOAD		= 2;	// リソースロード中

	// === サブシステム  選択画面 ===
	public const int OLGS_LIST_SEL_INIT				= 10;	// 画面初期化
	/// <summary>
	/// Selection sub-states start at 10, so they never share a value with the initialization group
	/// 0–2.
	/// </summary>
	public const int OLGS_LIST_SEL					= 11;	// 選択待ち
	public const int OLGS_LIST_SEL_INFO				= 12;	// 任務情報

	public const int OLGS_LIST_SEL_INFO_DO			= 13;	// 作戦確定

	public const int OLGS_LIST_SEL_REWARD			= 14;	// 報酬選択
	public const int OLGS_LIST_SEL_REWARD_CONNECT	= 15;	// 報酬処理中
	public const int OLGS_LIST_SEL_REWARD_END		= 16;	// 報酬処理完了

	public const int OLGS_LIST_SEL_CONNEECT			= 17;	// 出撃処理待ち

	public const int OLGS_LIST_SEL_END				= 18;	// 出撃確定


	/// <summary>
	/// Members take the implicit values 0 to 3 in declared order: request the data, wait for the
	/// response, receive it, then initialize.
	/// </summary>
	public enum OLResourceLoadStep
	{
		getData,
		waitResponce,
		receiveData,
		initData,
	}

	// オーダータブ数
	public const int OrderPanelTabMaxNum	= 6;
	// 任務達成 タブボタン
	public const int OrderPanelTabAcheaved	= 0;
	// メイン任務 タブボタン
	public const int OrderPanelTabMain		= 1;
	// デイリー任務 タブボタン
	public const int OrderPanelTabDaily		= 2;
	// 毎週任務 タブボタン
	public const int OrderPanelTabWeekly	= 3;
	// 全て タブボタン
	public const int OrderPanelTabAll		= 4;
	// イベント タブボタン
    public const int OrderPanelTabEvent     = 5;

    // オーダーリストView
    public static readonly Color InactiveTextColor  = new Color(0.64f, 0.64f, 0.64f, 1);
    /// <summary>
    /// Full-opacity white, so a UI graphic tinted with it keeps its sprite's own colours.
    /// </summary>
    public static readonly Color ActiveIconColor    = new Color(1.0f, 1.0f, 1.0f, 1);
    
    // 任務達成タブ位置
    public static readonly Vector3 TabAchievedPos = new Vector3(-435, 18, 0);
    // メイン任務タブ位置
    public static readonly Vector3 TabMainPos = new Vector3(-229, 18, 0);
    // デイリー任務タブ位置
    public static readonly Vector3 TabDailyPos = new Vector3(-23, 18, 0);
    // 週間任務タブ位置
    public static readonly Vector3 TabWeeklyPos = new Vector3(183, 18, 0);
    // 全て任務タブ位置
    public static readonly Vector3 TabAllPos = new Vector3(389, 18, 0);

	// 指令一覧のタブ (OrderPanelTab～と同じ並び)
	public enum OLCategoryType
	{
		/// <summary>
		/// Each member takes the matching OrderPanelTab constant, so casting a tab index 0–5 gives
		/// its category, for example 2 gives Daily and 5 gives Event.
		/// </summary>
		Achieved	= OrderPanelTabAcheaved,
		Main		= OrderPanelTabMain,
		Daily		= OrderPanelTabDaily,
		Weekly		= OrderPanelTabWeekly,
		All			= OrderPanelTabAll,
		Event		= OrderPanelTabEvent,
	}

	// 任務の種類 (OrderType～と同じ値)
	public enum OLOrderType
	{
		/// <summary>
		/// Built from the OrderType constants declared below; C# allows this because const fields
		/// can be referenced before their declaration. Casting a stored type value such as 1 gives
		/// Daily.
		/// </summary>
		Main	= OrderTypeMain,
		Daily	= OrderTypeDaily,
		Weekly	= OrderTypeWeekly,
		Event	= OrderTypeEvent,
	}

	// 任務の種類の定義	(DBのjsonに保存されている値と同じ値にしてください)
	public const int OrderTypeMain		= 0;
	public const int OrderTypeDaily		= 1;
	public const int OrderTypeWeekly	= 2;
	public const int OrderTypeEvent		= 3;
	/// <summary>
	/// One icon path per mission type, listed in the same order as the OrderType values 0–3.
	/// </summary>
	public const string	TypeMainIcon	= "Images/OrderListView/shirei_typeicon_main";
	public const string	TypeDailyIcon	= "Images/OrderListView/shirei_typeicon_daily";
	public const string	TypeWeeklyIcon	= "Images/OrderListView/shirei_typeicon_weekly";
	public const string	TypeEventIcon	= "Images/OrderListView/shirei_typeicon_event";

    // 出撃ボタン表示 _ 任務種別制限
    public const int OrderAnimUnclaimed = 0; // 未達成
    /// <summary>
    /// These three values, 0–2, follow the same numbering as notAchieve, achieved and recieved in
    /// orderCmp.
    /// </summary>
    public const int OrderAnimCanReceipt = 1; // 報酬受取可能
    public const int OrderAnimReceived = 2; // 報酬受取済

	// 任務チップは最大何個まで1画面に表示するか
	public const int OrderDisplayNum	= 4;
	// オーダーページ送り 表示数
	public const int DisplayPagerNum	= 5;
	

    // 画面遷移
    public const int OrderActionOther		= 0;
    /// <summary>
    /// Codes 0–13 equal the first fourteen UserAction members, so a code casts directly to that
    /// enum, for example 3 gives Organization.
    /// </summary>
    public const int OrderActionSally		= 1;
    public const int OrderActionDispatch	= 2;
    public const int OrderActionUnit		= 3;
    public const int OrderActionCustom		= 4;
    public const int OrderActionRankup		= 5;
    public const int OrderActionDischarge	= 6;
    public const int OrderActionRepair		= 7;
    public const int OrderActionMakeWG		= 8;
    public const int OrderActionMakeEA		= 9;
    public const int OrderActionDEV			= 10;
    public const int OrderActionBreak		= 11;
    public const int OrderActionGRID		= 12;
    public const int OrderActionPREF		= 13;

    // 1タスク中、報酬品を最大で何個表示するか
    public const int RewardDisplayMaxNum		= 4;
	public const int ProgDisplayMaxNum			= 3;
	// アイコンリソースロードパス
	public const string	BundlePathIcon		= "/Images/ItemIcon/Common/";

	/// <summary>
	/// Values 0–2 match the OrderAnim constants above.
	/// </summary>
	public enum	orderCmp
	{
		// 未達成
		notAchieve	= 0,
		// 達成
		achieved	= 1,
		// 達成済み
		recieved	= 2 ,
	}

    // チュートリアルのゲーム状態
    public enum OLTutorialStep
	{
		// 0 何もしない
		none			= 0,
		// 1 メッセージ待ち
		waitMessage		= 1,
		// 2 出撃選択指示
		selecteOrder	= 2,
		// 3 報酬受け取り指示
		rewardOrder		= 3,
		// 4 受け取りボタン押底指示
		recieved		= 4,
		// 5 チュートリアル終了
		finish			= 5,
		// 6 待機中
		wait			= 6,
    }

	// チュートリアルメッセージ一覧
	public enum OLTutorialPageNum
	{
		/// <summary>
		/// The values 1, 3 and 6 are not consecutive, so these members cannot serve as a 0-based
		/// index.
		/// </summary>
		first	= 1,	// タスクピックアップ
		second	= 3,	// ミッションリアクティブ
		third   = 6,	// 最終確認
	}

	// オーダーリストView
	public static readonly Vector3 tutorialSelectOrderArrowPos    = new Vector3(0, 150, 0);
	/// <summary>
	/// Together with the line above, these give the arrow positions for the selecteOrder,
	/// rewardOrder, recieved and finish tutorial steps respectively.
	/// </summary>
	public static readonly Vector3 tutorialRewardArrowPos         = new Vector3(205, -175, 0);
	public static readonly Vector3 tutorialRecievedArrowPos       = new Vector3(0, -215, 0);
	public static readonly Vector3 tutorialFinishArrowPos         = new Vector3(-573, -50, 0);

	/// <summary>
	/// none is -1, below every OrderAction code, so it can mark that no action is set.
	/// </summary>
	public enum UserAction {
		none			= -1,
		Other			= 0,
		Sally			= 1,
		Dispatch		= 2,
		Organization	= 3,
		Custom			= 4,
		Rankup			= 5,
		Discharge		= 6,
		Repair			= 7,
		MakeWG			= 8,
		MakeEA			= 9,
		DEV				= 10,
		Break			= 11,
		GRID			= 12,
		PREF			= 13,
		Exercises		= 14,
		IVLevelUp		= 15,
		SelectedUnit	= 16,
		PVP				= 17,
	}

}
