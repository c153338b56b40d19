using System.Collections;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the small scenes carry besides their views. The character dictionary: the canvases its view finds by name, the
	/// resource manager on the view's object, and the prefabs it loads from Resources (the list with its tabs, cards and back
	/// button; the character's popup with its lights and close button; the stand picture's window with its pagers). The room
	/// rearrangement: the resource manager on the view's object, the furniture list at Canvas/FurnitureListDisp (its buttons
	/// find it by that path, the view holds it) with its kind tabs, rows, pager, buy and set buttons, and the buying popup with
	/// its yes and no buttons. The friends: no blank window in place of the one the view makes.
	/// A prefab of Resources lives through the scenes: it is given its parts once.
	/// </summary>
	static class SmallScenes
	{
		/// <summary>The furniture kinds, in the order of their tabs (kind 1..6).</summary>
		static readonly string[] FurnitureKinds = { "wall", "floor", "desk", "window", "deco", "chest" };

		const int DictionaryCards = 8;
		const int DictionaryLights = 3;
		const int FurnitureRows = 5;

		public static void BuildCharaDictionary(GameObject view)
		{
			view.AddComponent<CDResourceManager>();
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
			new GameObject("Canvas_Popup").AddComponent<GraphicRaycaster>();
			new GameObject("Canvas_CharaStand");

			var list = Fresh<CDBaseManager>("Prefabs/CharaDictionary/CharaDictionaryRoot");
			if (list != null)
			{
				var tabs = new CDSwitchTabBtn[5];
				string[] tabNames = { "tabAll", "tabWG", "tabBG", "tabEWG", "tabMG" };
				for (int i = 0; i < tabs.Length; i++) tabs[i] = Put<CDSwitchTabBtn>(list.gameObject, "CardPanel/Tabs/" + tabNames[i]);
				Set(list, "cdTabBtn", tabs);
				SetList(list, "cardBtnList", Rows<CDCardBtn>(list.gameObject, "CardPanel/Cards/card", DictionaryCards));
				Put<UGUIMenuButton>(list.gameObject, "btnBack").gameObject.AddComponent<CDGuiBackHomeBtn>();
			}

			var info = Fresh<CDInfoManager>("Prefabs/CharaDictionary/CharaInfoPopRoot");
			if (info != null)
			{
				var lights = new ArrayList();
				foreach (UGUIMenuButton light in Rows<UGUIMenuButton>(info.gameObject, "UnitInfo/Lights/light", DictionaryLights)) lights.Add(light.ButtonImage);
				SetList(info, "LightList", lights);
				Put<CDPopupCloseBtn>(info.gameObject, "btnClose");
			}

			var stand = Fresh<CDStandManager>("Prefabs/CharaDictionary/CharaInfoStandRoot");
			if (stand != null)
			{
				var pagers = Rows<UGUIMenuButton>(stand.gameObject, "Pager/pager", DictionaryLights);
				var objects = new ArrayList();
				var images = new ArrayList();
				foreach (UGUIMenuButton pager in pagers)
				{
					objects.Add(pager.gameObject);
					images.Add(pager.ButtonImage);
				}
				SetList(stand, "pagerObj", objects);
				SetList(stand, "pagerImage", images);
				SetList(stand, "pagerBtn", pagers);
			}
		}

		/// <summary>The resource manager and the furniture list (inactive until the view is there), before the view.</summary>
		public static void BuildRearrangeRoom(GameObject view)
		{
			view.AddComponent<RearrangeResourceManager>();
			var panel = new GameObject("Canvas").transform.Find("FurnitureListDisp").gameObject;
			panel.SetActive(false);
			var list = panel.AddComponent<FurnitureListDisp>();
			var kinds = new ArrayList();
			foreach (var kind in FurnitureKinds) kinds.Add(Put<RRFurnitureKindBtn>(panel, "tabs/" + kind));
			SetList(list, "kindBtnList", kinds);
			var rows = Rows<RRDataRow>(panel, "rows/row", FurnitureRows);
			foreach (RRDataRow row in rows) row.gameObject.AddComponent<UGUIMenuButton>();
			SetList(list, "rowList", rows);

			var popup = Fresh<RRBuyingPopup>("Prefabs/RearrangeRoomView/RRBuyingPopup");
			if (popup != null)
			{
				Put<RRPopupYesBtn>(popup.gameObject, "panel/btnYes");
				Put<RRPopupNoBtn>(popup.gameObject, "panel/btnNo");
			}
		}

		/// <summary>The view's furniture list, and the rows' view (in place of the blank views they were given).</summary>
		public static void SetRearrangeRoom(Component view)
		{
			var list = GameObject.Find("Canvas/FurnitureListDisp").GetComponent<FurnitureListDisp>();
			Replace(view, "winFurnitureListDisp", list);
			foreach (var row in list.GetComponentsInChildren<RRDataRow>(true)) Replace(row, "main", view);
			list.gameObject.SetActive(true);
		}

		/// <summary>The view's window is the one it instantiates: no blank window in its place.</summary>
		public static void SetFriend(Component view)
		{
			Replace(view, "friendWindow", null);
		}

		// the prefab of Resources carrying that script, or null when it was given its parts already
		static T Fresh<T>(string path) where T : Component
		{
			var prefab = Resources.Load<GameObject>(path);
			if (prefab.GetComponentsInChildren<T>(true).Length > 0) return null;
			return prefab.AddComponent<T>();
		}
	}
}
