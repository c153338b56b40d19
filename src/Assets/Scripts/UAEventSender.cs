/*
 * Sends gameplay analytics events through Unity Analytics and, for most kinds, also through
 * GoogleAnalyticsEventSender. Each public method turns its arguments into one key string and
 * passes it with a category to SendCustomEvent. That method sends an event named after the
 * category, with the key mapped to 1, and logs the result. Combat events go to Unity Analytics
 * only. Enum member names are sent as text, so renaming a member changes the reported data.
 */
using UnityEngine;
using Quarotor.Foundation;
using UnityEngine.Analytics;
using System.Collections.Generic;

/// <summary>
/// UAへの送出用スクリプト
/// </summary>
public static class UAEventSender {
	// 送出対象のビュー名が入ったリスト
	private static readonly string[] SendViewNameList = new []{
		"ShopView",
		"SHPConfirmPopup",
		"IVPopupWGMakeAddLine",	// 教師武器を使ったキズナ＋指令書キズナ
		"RLAddLinePop",	// 教師武器を使ったキズナ
		"HMPopupEventRecoverDone",	// イベント済み教師武器の回復
	};
	/// <summary>
	/// ログインイベントへの送出
	/// </summary>
	/// <param name="isNonePid">true:新規ユーザー</param>
	/// <param name="hour">時間情報</param>
	public static void SendLoginEvent(bool isNonePid, int hour = -1) {
		// 時間帯取得
		var nowTime = System.DateTime.Now;
        
		// 情報取得
		var hourStr = nowTime.Hour.ToString();
		// A non-negative hour overrides the current local hour. For example, hour 7 sends key "7"
		// and GA label "Hour_7", while the default -1 keeps DateTime.Now.Hour.
		if (hour >= 0) {
			hourStr = hour.ToString();
		}
		// UAへプッシュ
		SendCustomEvent(EventCategoly.Login, hourStr);

		// GAへプッシュ
		var userInfo = isNonePid ? "NewUser" : "Retention";
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Login, userInfo, "Hour_" + hourStr);
	}
	/// <summary>
	/// チュートリアルイベントへの送出
	/// </summary>
	/// <param name="key">チュートリアルのコード値</param>
	public static void SendTutorialEvent(TutorialKey key) {
		// UAへプッシュ
		SendCustomEvent(EventCategoly.Tutorial, key.ToString());

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Tutorial, key.ToString());
	}
	/// <summary>
	/// ビューコールイベントへの送出
	/// </summary>
	/// <param name="viewName">ビュー名</param>
	public static void SendViewCallEvent(string viewName) {
		// 送出対象のビューでない場合は何もしない
		if (System.Array.IndexOf(SendViewNameList, viewName) < 0) {
			// Views not in SendViewNameList are dropped silently, so a new view must be added to
			// the list to be tracked; the match is exact and case-sensitive.
			return;
		}
		// UAへプッシュ
		SendCustomEvent(EventCategoly.Scene, viewName);

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Scene, viewName);

	}
	
	/// <summary>
	/// 課金イベントへの送出
	/// </summary>
	/// <param name="skuID">商品ID</param>
	/// <param name="purchaseEventType">課金判定</param>
	public static void SendPurchaseEvent(string skuID, PurchaseEventKey purchaseEventType) {
		// UAへプッシュ
		SendCustomEvent(EventCategoly.Purchase, skuID + "-" + purchaseEventType.ToString());

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Purchase, purchaseEventType.ToString(), skuID);

	}
	/// <summary>
	/// 兵装使用イベントへの送出
	/// </summary>
	/// <param name="armsID">兵装idのコード値</param>
	public static void SendArmsMakeEvent(string armsID) {
		// UAへプッシュ
		SendCustomEvent(EventCategoly.ArmsMake, armsID);

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Investigation,EventCategoly.ArmsMake.ToString(), armsID);
	}
	/// <summary>
	/// 艦娘使用イベントへの送出
	/// </summary>
	/// <param name="unitID">艦娘idのコード値</param>
	public static void SendWeaponGirlMakeEvent(string unitID) {
		// UAへプッシュ
		SendCustomEvent(EventCategoly.WeaponGirlMake, unitID);

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Investigation, EventCategoly.WeaponGirlMake.ToString(), unitID);
	}

	/// <summary>
	/// 鎮圧使用イベントへの送出
	/// </summary>
	/// <param name="unitID">艦娘idのコード値</param>
	public static void SendPurgationUseEvent(string unitID) {
		// UAへプッシュ
		SendCustomEvent(EventCategoly.UnitPurgation, unitID);

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Organization, EventCategoly.UnitPurgation.ToString(), unitID);

	}
	/// <summary>
	/// 復活使用イベントへの送出
	/// </summary>
	/// <param name="unitID">艦娘idのコード値</param>
	public static void SendReviveUseEvent(string unitID) {
		// UAへプッシュ
		SendCustomEvent(EventCategoly.UnitRevive, unitID);

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Repair, EventCategoly.UnitRevive.ToString(), unitID);
	}
	/// <summary>
	/// 戦闘イベントへの送出
	/// </summary>
	/// <param name="battleMode">戦闘モード</param>
	/// <param name="combatEvent">戦闘イベント</param>
	/// <param name="turnCount">ターン数（戦闘完了時のイベントの時）</param>
	public static void SendCombatEvent(CombatDef.CombatMode battleMode, CombatEvent combatEvent, int turnCount = 0) {
		var eventKey = combatEvent.ToString();
		// Only Finish with a positive turn count gets a suffix, padded to at least two digits: 5
		// turns gives "Finish_05" and 123 gives "Finish_123". Start always sends the plain
		// "Start".
		if (turnCount > 0 && combatEvent == CombatEvent.Finish) {
			eventKey += ("_" + string.Format("{0:00}", turnCount));
		}

		// The mode only picks the category. Any mode not listed here falls under Combat, and no
		// Google Analytics event is sent for any combat mode.
		switch (battleMode) {
		// 演習
		case CombatDef.CombatMode.maneuver:
			SendCustomEvent(EventCategoly.Maneuver, eventKey);
			break;
		// 連合艦隊vs連合艦隊
		case CombatDef.CombatMode.pvp:
			SendCustomEvent(EventCategoly.PVP, eventKey);
			break;
		// ヤベーやつ(レイド)
		case CombatDef.CombatMode.raid:
			SendCustomEvent(EventCategoly.Raid, eventKey);
			break;
		default:
			SendCustomEvent(EventCategoly.Combat, eventKey);
			break;
		}
	}

	/// <summary>
	/// ゲーム終了イベントへの送出
	/// </summary>
	/// <param name="sceneName">シーン名</param>
	public static void SendExitGameEvent(string sceneName) {

		// UAへプッシュ
		SendCustomEvent(EventCategoly.ExitScene, sceneName);

		// GAへプッシュ
		GoogleAnalyticsEventSender.Instance.SendAnalyticsEvent(GADef.Categories.Exit, "ExitScene", sceneName);
	}

	/// <summary>
	/// カスタムイベントの送出
	/// </summary>
	/// <param name="categoly">カテゴリ</param>
	/// <param name="eventKey">送出項目用のキー</param>
	private static void SendCustomEvent(EventCategoly categoly, string eventKey) {
		// The category name becomes the event name. For example, Purchase with key "sku-Success"
		// sends an event named "Purchase" whose single parameter sku-Success has value 1.
		var eventName = categoly.ToString();
		var eventData = new Dictionary<string, object>
		{
			{eventKey, 1}// 送出するキーと値を入力
		};
		// The returned AnalyticsResult is only logged; a failed send is neither retried nor
		// reported to the caller.
		var res = Analytics.CustomEvent(eventName, eventData);// イベントの送出
		
		DebugEx.Log(("res = :" + res).Color(Color.cyan));
		DebugEx.Log("EventName:" + eventName.Color(Color.magenta));
		DebugEx.Log("eventKey:" + eventKey.Color(Color.yellow));
	}

	//各カテゴリ
	public enum EventCategoly {
		/// <summary>
		/// Member names are sent verbatim as Unity Analytics event names, so renaming one splits
		/// the reported data.
		/// </summary>
		Login,
		Tutorial,
		Scene,
		Purchase,
		ArmsMake,
		WeaponGirlMake,
		UnitPurgation,
		UnitRevive,
		Combat,
		Maneuver,
		PVP,
		Raid,
		ExitScene,
		ExitTime,
	}

	// チュートリアルイベントへの送出に渡す項目
	public enum TutorialKey {
		/// <summary>
		/// Each member name is sent as the tutorial event key to both services.
		/// </summary>
		Tuto010,
		Tuto020,
		Tuto030,
		Tuto031,
		Tuto032,
		Tuto034,
		Tuto040,
		Tuto050,
		Tuto051,
		Tuto052,
		Tuto053,
		Tuto054,
		Tuto055,
		Tuto060,
		Tuto061,
		Tuto062,
		Tuto063,
		Tuto070,
		Tuto071,
		Tuto072,
		Tuto080,
	}

	// 課金イベントへの送出に渡す項目
	public enum PurchaseEventKey {
		/// <summary>
		/// Appended to the SKU, as in "skuID-Call", for Unity Analytics; GA receives the name and
		/// the SKU as separate arguments.
		/// </summary>
		Call,
		Success,
		Cancel,
	}

	// 戦闘イベントへの送出に渡す項目
	public enum CombatEvent {
		/// <summary>
		/// Only Finish can carry a turn-count suffix.
		/// </summary>
		Start,
		Finish,
	}
}
