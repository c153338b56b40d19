using Quarotor.Common.Network;

/// <summary>
/// Google Analytics 送出用の定義
/// </summary>
public static class GADef
{
	// イベントのカテゴリ
	public enum Categories {
		Login,			// ログイン
		Tutorial,		// チュートリアル
		Scene,			// 画面表示
		Purchase,		// 課金
		Investigation,	// 研究開発(製造)
		Organization,	// 編成
		Repair,			// 修理
		Exit,			// 終了
		Combat,			// 戦闘
		CombatItem,		// 戦闘中のアイテム使用
		LoadTime,		// 初回ダウンロード時間
		Suspend,		// バックグラウンドへ
		Resume,			// フォアグラウンドへ復帰
	}

	// 戦闘中に使ったアイテム
	public enum CombatItem {
		Bike,	// 偵察バイク
		Heli,	// 偵察ヘリ
		F2,		// 支援爆撃
	}

	/// <summary>
	/// 送出先を切り替えるプラットフォーム
	/// </summary>
	public static WWWDef.Platform TrackingPlatform { get; private set; } = WWWDef.Platform.All;

	/// <summary>
	/// プラットフォームが判明した時に送出先を切り替える
	/// </summary>
	public static void RefreshTrackingIDs(WWWDef.Platform platform) {
		TrackingPlatform = platform;
	}
}
