using System.Collections;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the ShopView scene carries besides its view: the item list panel at Canvas/ShopViewPanel (its scripts find it by
	/// that path, the view holds it) with the category menus, the item rows, the pager and the back button its lists hold; the
	/// virtual money button; the purchase popups' prefabs (confirm, done) of the panel's fields; and the prefab of the virtual
	/// money list the view loads from Resources, with its buttons.
	/// </summary>
	static class ShopScene
	{
		/// <summary>The category menus in the order of the item kinds (1..5), with the names their labels show.</summary>
		static readonly string[,] Menus =
		{
			{ "btnResources", "資材" }, { "btnArms", "武器" }, { "btnFacility", "設備" }, { "btnValuable", "お得品" }, { "btnOwnItem", "所持品" },
		};

		/// <summary>The virtual money list's buttons, in the order of its coin values.</summary>
		static readonly string[] Coins = { "175", "580", "1200", "2050", "4200", "13000", "23000" };

		static ShopListDisp panel;

		/// <summary>The panel's script, before the view: each frame the panel reads a click of its buttons (and tells the view)
		/// before the view acts on what it was told, and the buttons, which come after the view, tell on their own after it.</summary>
		public static void Build()
		{
			var panelObject = new GameObject("Canvas").transform.Find("ShopViewPanel").gameObject;
			panelObject.SetActive(false);
			panel = panelObject.AddComponent<ShopListDisp>();
		}

		/// <summary>The panel's buttons and popups, the view's own fields (the panel, its back button and the virtual money
		/// button, in place of the blanks they were filled with), and the virtual money list's prefab.</summary>
		public static void SetView(Component view)
		{
			var panelObject = panel.gameObject;
			var canvas = panelObject.transform.parent.gameObject;
			var menus = new ArrayList();
			for (int i = 0; i < Menus.GetLength(0); i++)
			{
				var menu = Put<SHPMenuButton>(panelObject, "menus/" + Menus[i, 0]);
				menu.transform.Find("Text").gameObject.AddComponent<Text>().text = Menus[i, 1];
				menus.Add(menu);
			}
			SetList(panel, "menuButton", menus);
			SetList(panel, "rowList", Rows<SHPRowButton>(panelObject, "rows/row", 5));
			SetList(panel, "pagerGuideBtn", Rows<PagerGuideBtn>(panelObject, "pager/pagerGuideBtn", 5));
			var back = Put<SHPBackBtn>(panelObject, "btnBack");
			Set(panel, "btnBack", back.gameObject);

			Prefab<SHPConfirmPopup>(panel, "popupItemBuyConfPrefab", "popupItemBuyConf");
			var done = Prefab<SHPBuyDone>(panel, "popupItemBuyDonePrefab", "popupItemBuyDone");
			SetList(done, "rowList", Rows<SHPRowButton>(done.gameObject, "popup/rows/row", 1));
			Put<SHPPopupCloseBtn>(done.gameObject, "popup/btnClose");

			// the virtual money button shows in its panel when the list tells the money owned
			var vmInfo = canvas.transform.Find("VMInfoPanel").gameObject;
			vmInfo.SetActive(false);
			Replace(view, "btnVMBuy", Put<UGUIMenuButton>(vmInfo, "btnVMBuy"));
			Replace(view, "winShopListDisp", panel);
			Replace(view, "btnBack", back);
			panelObject.SetActive(true);
			panel = null;

			// the virtual money list, a prefab of Resources: its buttons buy the coins
			var vmList = Resources.Load<PopupVMList>("Prefabs/ShopView/Popup/PopupVMList");
			var coins = new ArrayList();
			foreach (var coin in Coins)
			{
				var button = Put<UGUIMenuButton>(vmList.gameObject, "popup/coins/btnCoin" + coin);
				button.Label.text = "陸貨" + coin + "枚";
				coins.Add(button);
			}
			SetList(vmList, "btnConfirm", coins);
		}
	}
}
