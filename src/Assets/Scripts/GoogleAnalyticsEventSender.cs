/*
 * A lazily created singleton whose SendAnalyticsEvent only writes a formatted line to the Unity
 * log, tagged with GADef.TrackingPlatform. Each static helper builds the action, label and value
 * for one kind of event and routes it through Instance.
 */
using UnityEngine;

/// <summary>
/// Google Analytics へのイベント送出.
/// 外部へは何も送らず、送出内容をログに出す.
/// </summary>
public class GoogleAnalyticsEventSender {
	private static GoogleAnalyticsEventSender instance;

	public static GoogleAnalyticsEventSender Instance {
		get {
			// Created on first access; nothing resets the field, so the same instance serves every
			// later call.
			if (instance == null) {
				instance = new GoogleAnalyticsEventSender();
			}
			return instance;
		}
	}

	/// <summary>
	/// イベントの送出
	/// </summary>
	/// <param name="category">カテゴリ</param>
	/// <param name="action">アクション</param>
	/// <param name="label">ラベル</param>
	/// <param name="value">値</param>
	public void SendAnalyticsEvent(GADef.Categories category, string action, string label = "", long value = 0) {
		Debug.Log(string.Format("GA Event[{0}] category:{1} action:{2} label:{3} value:{4}",
			GADef.TrackingPlatform, category, action, label, value));
	}

	/// <summary>
	/// 戦闘開始
	/// </summary>
	public static void SendCombatStartEvent(CombatDef.CombatMode combatMode, int mapId) {
		// With map 12 the label is "Map_12", and the action is "Start_" followed by the mode's
		// enum name.
		Instance.SendAnalyticsEvent(GADef.Categories.Combat, "Start_" + combatMode, "Map_" + mapId);
	}

	/// <summary>
	/// 戦闘終了(値はターン数)
	/// </summary>
	public static void SendCombatCloseEvent(CombatDef.CombatMode combatMode, CombatDef.Result result, CombatDef.CombatCloseReason closeReason, int mapId, int turnCount) {
		// The action is the result name, "_" and the mode name. The label puts the close reason
		// after the map id, as in "Map_12_" plus the reason name, and turnCount becomes the value.
		Instance.SendAnalyticsEvent(GADef.Categories.Combat, result + "_" + combatMode, "Map_" + mapId + "_" + closeReason, turnCount);
	}

	/// <summary>
	/// 戦闘中のアイテム使用
	/// </summary>
	public static void SendCombatItemEvent(GADef.CombatItem item, int sortieId) {
		// sortieId gets the same "Map_" prefix as the map id in the combat events.
		Instance.SendAnalyticsEvent(GADef.Categories.CombatItem, item.ToString(), "Map_" + sortieId);
	}

	/// <summary>
	/// 初回ダウンロードにかかった時間(秒)
	/// </summary>
	public static void SendLoadTime(float loadTime) {
		// The cast to long truncates toward zero, so 12.9 seconds is sent as 12.
		Instance.SendAnalyticsEvent(GADef.Categories.LoadTime, "Preload", string.Empty, (long)loadTime);
	}

	/// <summary>
	/// バックグラウンドへ移った(値は起動からの秒数)
	/// </summary>
	public static void SendSuspendGame(float playTime) {
		Instance.SendAnalyticsEvent(GADef.Categories.Suspend, "Suspend", string.Empty, (long)playTime);
	}

	/// <summary>
	/// フォアグラウンドへ戻った
	/// </summary>
	public static void SendResumeEvent() {
		Instance.SendAnalyticsEvent(GADef.Categories.Resume, "Resume");
	}

	/// <summary>
	/// アプリ終了(値は起動からの秒数)
	/// </summary>
	public static void SendExitGame(float playTime) {
		Instance.SendAnalyticsEvent(GADef.Categories.Exit, "ExitGame", string.Empty, (long)playTime);
	}
}
