using UnityEngine;

/// <summary>
/// チュートリアルで使用する定義
/// </summary>
public static class TutorialDef
{
	/// <summary>
	/// シナリオ内のセクション名
	/// </summary>
	public enum Section
	{
		Opening,
		HomeToSally,
		Sally,
		Recominance,
		SupportBombing,
		UnitMove,
		UnitAttack,
		HowWin,
		WinResult,
		BattleResult,
		OrderList,
		Repair,
		Finish,
		Investigation,
		Expedition,
		Maneuver,
		UnitOrganization,
		Shop,
		Boss,

	}

	/** テキスト演出を制御するキー */
	/**ヘッダ */
	public const string TextKey_Start		= "Section";	//セクション参照キー
	public const string TextKey_Speaker 	= "Speaker";	//speech話者キー
	public const string TextKey_Text		= "Text";		//speech本文キー
	public const string TextKey_ShowLifeCycle = "ShowLifeCycle";// 表示寿命
	public const string TextKey_HideLifeCycle = "HideLifeCycle";// 非表示の寿命
	public const string TextKey_End		 	= "End";		//section末尾キー

	public const string TutorialHomePrefPath = "Prefabs/Tutorial/HomeTutorialBox";
	public const string TutorialFocusArrow = "Prefabs/Tutorial/FocusArrow";

	/// <summary>
	/// ホーム開始時のチュートリアル
	/// </summary>
	public enum HomeStartTutorial
	{
		None = 0,
		//基本操作
		Combat,		// 出撃クエスト画面告知
		Mission,	// ミッション画面告知
		Repair,		// 修理部屋処告知
		Finish,		// 操作チュートリアル終了
	}


}
