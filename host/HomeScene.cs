using System.Collections;
using System.Reflection;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	/// <summary>
	/// What the HomeView scene carries besides its view: the menus under Canvas/basePanel, which the view collects when it
	/// wakes (so they must be there before), and the popup prefabs the scene gives the view's fields, each a blank prefab
	/// carrying its popup's script, with the buttons and rows the script finds by path or holds in its lists.
	/// </summary>
	static class HomeScene
	{
		/// <summary>The home's menus, under the view's root (inactive: they wake with the view).</summary>
		public static void BuildMenus(GameObject root)
		{
			var basePanel = root.transform.Find("Canvas/basePanel").gameObject;
			Put<HomeManeuversButton>(basePanel, "MainMenus/btnManeuvers");
			Put<UGUIBlinkButton>(basePanel, "MainMenus/btnSally");
			Put<UGUIMenuButton>(basePanel, "MainMenus/btnForm");
			Put<UGUIMenuButton>(basePanel, "MainMenus/btnRepair");
			Put<UGUIMenuButton>(basePanel, "MainMenus/btnInvestigation");
			Put<UGUIMenuButton>(basePanel, "MainMenus/btnShop");
			Put<UGUIMenuButton>(basePanel, "MainMenus/btnOrder");
			Put<HomeButtonWithHexAnimation>(basePanel, "MainMenus/btnReward");
			Put<UGUIBlinkButton>(basePanel, "MainMenus/btnPvP");
			Put<UGUIBlinkButton>(basePanel, "MainMenus/btnRaid");
			Put<UGUIMenuButton>(basePanel, "MainMenus/btnCharaStandDebug");
			Put<UGUIMenuButton>(basePanel, "btnMissionBingo");
			Put<UGUIMenuButton>(basePanel, "btnSideMenu");
			Put<HMEventBannerPanel>(basePanel, "pnlEventBanner");
			Put<UGUIMenuButton>(basePanel, "btnLifeCycle");
			Put<UGUIMenuButton>(basePanel, "btnLobiCommunity");
			Put<UGUIMenuButton>(basePanel, "btnNewsList");
			foreach (var panel in new[] { "OrderInfoPanel", "InvestigationInfoPanel", "RepairLineInfoPanel", "DispachInfoPanel" })
			{
				Put<TimeInfoPanelRoot>(basePanel, "TimeInfoPanel/" + panel);
				Put<TimeInfomationPanel>(basePanel, "TimeInfoPanel/" + panel + "/timeInfoPanel");
			}
		}

		/// <summary>The popup prefabs of the view's fields.</summary>
		public static void SetPrefabs(Component view)
		{
			var rewardList = Prefab<HMPopupReward>(view, "popupRewardListPrefab", "RewardListPopup");
			SetList(rewardList, "rowList", Rows<HMRewardDataRow>(rewardList, "popup/rows/rewardRow", 5));
			SetList(rewardList, "pagerGuideBtn", Rows<PagerGuideBtn>(rewardList, "popup/pager/pagerGuideBtn", 5));
			// the back button closes the popup and tells the home; the receive-all button tells the home
			Set(rewardList, "btnBack", Put<HMPopupCloseBtn>(rewardList.gameObject, "popup/btnBack"));
			Set(rewardList, "btnGetAll", Put<HMPopupGetRewardBtn>(rewardList.gameObject, "popup/btnGetAll"));

			var rewardDone = Prefab<HMPopupRewardDone>(view, "popupRewardConfPrefab", "RewardDonePopup");
			SetList(rewardDone, "rowList", Rows<HMRewardDataRow>(rewardDone, "popup/rows/receivedRow", 5));
			Set(rewardDone, "btnClose", Put<HMPopupCloseBtn>(rewardDone.gameObject, "popup/btnClose"));

			var record = Prefab<RecordPopup>(view, "popupRecordPrefab", "RecordPopup");
			Set(record, "btnClose", Put<RPCloseBtn>(record.gameObject, "popup/btnClose"));

			var help = Prefab<PopupHelpView>(view, "popupHelpPrefab", "HelpPopup");
			Put<HMHelpCloseBtn>(help.gameObject, "popup/btnClose");

			var notice = Prefab<PopupNoticeView>(view, "popupNoticePrefab", "NoticePopup");
			Put<HMNoticeCloseBtn>(notice.gameObject, "popup/btnClose");

			var bingo = Prefab<MissionBingoPopup>(view, "popupMissionBingoPrefab", "MissionBingoPopup");
			bingo.gameObject.AddComponent<MissionBingoResouceManager>();

			// the event's menu buttons, in the order of the popup's button numbers
			var eventMain = Prefab<HMPopupEventMain>(view, "popupEventMainPrefab", "EventMainPopup");
			eventMain.gameObject.AddComponent<EventResourceManager>();
			var menus = new ArrayList();
			foreach (var name in new[] { "btnDetail", "btnAreaSelect", "btnOrderList", "btnRecover", "btnSerialCode", "btnPvP", "btnLimitedProduction", "btnSPEquipMake", "btnRaid", "btnElection", "btnElectionNotice", "btnResult" })
			{
				menus.Add(Put<UGUIMenuButton>(eventMain.gameObject, "popup/menus/" + name));
			}
			SetList(eventMain, "btnMenues", menus);

			Prefab<HMPopupEventDetail>(view, "popupEventDetailPrefab", "EventDetailPopup");

			var recoverConf = Prefab<HMPopupEventRecoverConf>(view, "popupEventCharaRecoverConfPrefab", "EventRecoverConfPopup");
			recoverConf.gameObject.AddComponent<EventResourceManager>();
			Set(recoverConf, "btnYes", Put<UGUIMenuButton>(recoverConf.gameObject, "popup/popupYesBtn"));
			Set(recoverConf, "btnNo", Put<UGUIMenuButton>(recoverConf.gameObject, "popup/popupNoBtn"));

			// the OK button shows when the revival's jingle is over
			var recoverDone = Prefab<HMPopupEventRecoverDone>(view, "popupEventCharaRecoverDonePrefab", "EventRecoverDonePopup");
			recoverDone.gameObject.AddComponent<EventResourceManager>();
			var btnOK = Put<UGUIMenuButton>(recoverDone.gameObject, "popup/popupOKBtn");
			btnOK.gameObject.SetActive(false);
			Set(recoverDone, "btnOK", btnOK);

			var serialList = Prefab<HMPopupEventSerialCodeList>(view, "popupEventSerialCodeListPrefab", "EventSerialCodeListPopup");
			serialList.gameObject.AddComponent<EventResourceManager>();
			Rows<HMEventSerialDataStat>(serialList, "popup/stats/stat", 3);

			Prefab<HMPopupLifeCyclePopup>(view, "popupLifeCyclePrefab", "LifeCyclePopup");
		}

		// a blank prefab carrying the popup's script, given to the view's field (in place of the blank the field was filled with)
		static T Prefab<T>(Component view, string field, string name) where T : Component
		{
			var f = view.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var blank = f.GetValue(view) as GameObject;
			if (blank != null) Object.Destroy(blank);
			var prefab = (GameObject)Blank.Asset(typeof(GameObject), name);
			var script = prefab.AddComponent<T>();
			f.SetValue(view, prefab);
			return script;
		}

		// the component on the object at that path under the parent (made on look-up)
		static T Put<T>(GameObject parent, string path) where T : Component
		{
			return parent.transform.Find(path).gameObject.AddComponent<T>();
		}

		// rows named path1, path2 ... carrying that component
		static ArrayList Rows<T>(Component owner, string path, int count) where T : Component
		{
			var rows = new ArrayList();
			for (int i = 1; i <= count; i++) rows.Add(Put<T>(owner.gameObject, path + i));
			return rows;
		}

		static void Set(Component component, string field, object value)
		{
			component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
		}

		static void SetList(Component component, string field, ArrayList items)
		{
			var list = (IList)component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(component);
			list.Clear();
			foreach (var item in items) list.Add(item);
		}
	}
}
