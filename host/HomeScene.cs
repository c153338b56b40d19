using System.Collections;
using Quarotor.Common.GUI;
using UnityEngine;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the HomeView scene carries besides its view: the menus under Canvas/basePanel, which the view collects when it
	/// wakes (so they must be there before), and the popup prefabs the scene gives the view's fields, each a blank prefab
	/// carrying its popup's script, with the buttons and rows the script finds by path or holds in its lists; and the rows of
	/// the serial code popup, a prefab of Resources.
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
			SetList(rewardList, "rowList", Rows<HMRewardDataRow>(rewardList.gameObject, "popup/rows/rewardRow", 5));
			SetList(rewardList, "pagerGuideBtn", Rows<PagerGuideBtn>(rewardList.gameObject, "popup/pager/pagerGuideBtn", 5));
			// the back button closes the popup and tells the home; the receive-all button tells the home
			Set(rewardList, "btnBack", Put<HMPopupCloseBtn>(rewardList.gameObject, "popup/btnBack"));
			Set(rewardList, "btnGetAll", Put<HMPopupGetRewardBtn>(rewardList.gameObject, "popup/btnGetAll"));

			var rewardDone = Prefab<HMPopupRewardDone>(view, "popupRewardConfPrefab", "RewardDonePopup");
			SetList(rewardDone, "rowList", Rows<HMRewardDataRow>(rewardDone.gameObject, "popup/rows/receivedRow", 5));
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
			Rows<HMEventSerialDataStat>(serialList.gameObject, "popup/stats/stat", 3);

			Prefab<HMPopupLifeCyclePopup>(view, "popupLifeCyclePrefab", "LifeCyclePopup");

			// the serial code popup, a prefab of Resources the side menu loads: its result panel's rows show the rewards
			// (built once: the prefab stays loaded between visits)
			var serialCode = Resources.Load<CreateSerialCodePopup>("Prefabs/SerialCode/CreateSerialCodePopup");
			if (((IList)Field(serialCode, "rowList").GetValue(serialCode)).Count == 0)
			{
				SetList(serialCode, "rowList", Rows<SerialDataRow>(serialCode.gameObject, "pnlResult/rows/row", 5));
			}
		}
	}
}
