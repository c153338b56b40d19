using System.Collections;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the OrderListView scene carries besides its view: the canvases the view finds by name ("Canvas", "Canvas_Popup"),
	/// the view's resource manager, and the prefabs of the view's fields: the order list (OLManager with its four order chips,
	/// six tabs and back button) and the order's info and reward popups, with the rows and buttons their scripts find.
	/// </summary>
	static class OrderListScene
	{
		static readonly string[] Tabs = { "tabAchieved", "tabMain", "tabDaily", "tabWeekly", "tabAll", "tabEvent" };

		/// <summary>The canvases, before the view wakes.</summary>
		public static void Build(GameObject root)
		{
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
			new GameObject("Canvas_Popup");
			root.AddComponent<OLResourceManager>();
		}

		/// <summary>The prefabs of the view's fields.</summary>
		public static void SetPrefabs(Component view)
		{
			var list = Prefab<OLManager>(view, "orderListPrefab", "OrderList");
			var chips = new ArrayList();
			var buttons = new ArrayList();
			for (int i = 1; i <= 4; i++)
			{
				var chip = list.transform.Find("OrderListPanel/Orders/order" + i).gameObject;
				chips.Add(chip.AddComponent<OLOrderInfoSet>());
				buttons.Add(chip.AddComponent<OLOrderBtn>());
			}
			SetList(list, "orderInfoSetList", chips);
			SetList(list, "orderBtnList", buttons);
			var tabs = new OLOrderTabBtn[Tabs.Length];
			for (int i = 0; i < Tabs.Length; i++) tabs[i] = Put<OLOrderTabBtn>(list.gameObject, "OrderListPanel/Tabs/" + Tabs[i]);
			// the event tab shows while an event is on
			tabs[OLDefine.OrderPanelTabEvent].gameObject.SetActive(false);
			Set(list, "orderTabBtn", tabs);
			var back = list.transform.Find("btnBack").gameObject;
			back.AddComponent<UGUIMenuButton>();
			back.AddComponent<OLGUIBackHomeBtn>();

			var info = Put<OLPopupInfo>(Prefab(view, "popupInfoPrefab", "PopupOrderInfo"), "popup");
			info.gameObject.AddComponent<OLPopupAnimCtrl>();
			Put<OLPopupOrderInfoSet>(info.gameObject, "Order");
			RewardSet(info.gameObject, "popupReward");
			var prog = Put<OLProgSet>(info.gameObject, "popupProgres");
			SetList(prog, "progresList", Rows(prog, "progres", 3));
			Put<OLRewardBtn>(info.gameObject, "popupRewardBtn");
			Put<OLPopupCloseBtn>(info.gameObject, "popupCloseBtn");

			var reward = Put<OLPopupReward>(Prefab(view, "popupRewardPrefab", "PopupOrderReward"), "popup");
			reward.gameObject.AddComponent<OLPopupAnimCtrl>();
			RewardSet(reward.gameObject, "popupInside");
			Put<OLPopupCloseBtn>(reward.gameObject, "popupCloseBtn");
		}

		// the reward display with its four item rows
		static void RewardSet(GameObject popup, string path)
		{
			var set = Put<OLRewardSet>(popup, path);
			SetList(set, "rewardList", Rows(set, "reward", 4));
		}

		// rows named name1, name2 ... under the owner
		static ArrayList Rows(Component owner, string name, int count)
		{
			var rows = new ArrayList();
			for (int i = 1; i <= count; i++) rows.Add(owner.transform.Find(name + i).gameObject);
			return rows;
		}
	}
}
