using System.Collections;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the RepairLineView scene carries besides its view: the canvases the view finds by name ("Canvas" with its
	/// raycaster, "Canvas_Popup"), the button panel "RepairCharaDisp" (the view's field, found by name by the buttons) with
	/// its popup prefabs, and the prefabs the view loads from Resources: the repair panel (the factory's four lines and the
	/// unit list with its rows and tabs) and the line purchase popup.
	/// </summary>
	static class RepairLineScene
	{
		const string PanelPath = "Prefabs/RepairLineView/RepairPanel";
		const string LineBuyPath = "Prefabs/RepairLineView/Popup/PopupLineBuyConf";

		/// <summary>The canvases and the button panel, before the view wakes.</summary>
		public static void Build()
		{
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
			new GameObject("Canvas_Popup");
			PreparePanel();
			PreparePopup(Resources.Load<GameObject>(LineBuyPath));
		}

		/// <summary>The view's button panel, with its popups.</summary>
		public static void SetCharaDisp(Component view)
		{
			var charaDisp = GameObject.Find("Canvas").transform.Find("RepairCharaDisp").gameObject.AddComponent<RepairCharaDisp>();
			Replace(view, "winRepairCharaDisp", charaDisp);

			var repairConf = Popup(charaDisp, "popupRepairConfPrefab", "PopupRepairConf");
			repairConf.transform.Find("popup").gameObject.AddComponent<RLRepairUnitPop>();
			Put<RLCheckBoxBtn>(repairConf, "popup/popupInside/UseItemInfo/CheckBox");
			Popup(charaDisp, "popupRepairFastConfPrefab", "PopupRepairFastConf");
			Popup(charaDisp, "popupAddLineConfPrefab", "PopupAddLineConf");
			// the purchase's done popup: its button closes it
			var done = Blank.Asset(typeof(GameObject), "PopupAddLineConfDone") as GameObject;
			Put<RLPopupNoBtn>(done, "popup/popupOKBtn");
			Replace(charaDisp, "popupAddLineConfDonePrefab", done);
		}

		// the repair panel: the factory with its four lines (each with the prefabs of a purchased and of a locked line), and
		// the unit list with five rows (a select button in each), its two tabs and the revive limit beside it
		static void PreparePanel()
		{
			var panel = Resources.Load<GameObject>(PanelPath);
			if (panel.transform.childCount > 0) return;
			var purchased = Blank.Asset(typeof(GameObject), "PurchasedLine") as GameObject;
			purchased.AddComponent<RLLineMove>();
			Put<RepairFastBtn>(purchased, "RepairInfomation/btnFastRepair");
			var locked = Blank.Asset(typeof(GameObject), "NotPurchasedLine") as GameObject;
			Put<RLAddLineBtn>(locked, "AddLinedButtun");

			var factory = Put<RLRepairFactory>(panel, "RepaireFactory");
			for (int i = 1; i <= 4; i++)
			{
				var line = Put<RLRepairLine>(factory.gameObject, "RepairLine" + i);
				Replace(line, "purchasedPrefab", purchased);
				Replace(line, "notPurchasedPrefab", locked);
			}

			var unitSet = Put<RLUnitSet>(panel, "UnitPanel/UnitList");
			var rows = (IList)Field(unitSet, "unitInfoList").GetValue(unitSet);
			for (int i = 1; i <= 5; i++)
			{
				var row = unitSet.transform.Find("unit" + i).gameObject;
				Put<RLRepairUnitBtn>(row, "btnUnit");
				rows.Add(row);
			}
			unitSet.switchTab.Add(Put<RLTabSwitchBtn>(unitSet.gameObject, "tabRepair"));
			unitSet.switchTab.Add(Put<RLTabSwitchBtn>(unitSet.gameObject, "tabRevive"));
		}

		// a blank popup prefab given to the button panel's field, with its yes and no buttons
		static GameObject Popup(Component charaDisp, string field, string name)
		{
			var prefab = Blank.Asset(typeof(GameObject), name) as GameObject;
			PreparePopup(prefab);
			Replace(charaDisp, field, prefab);
			return prefab;
		}

		static void PreparePopup(GameObject prefab)
		{
			if (prefab.transform.childCount > 0) return;
			Put<RLPopupYesBtn>(prefab, "popup/popupYesBtn");
			Put<RLPopupNoBtn>(prefab, "popup/popupNoBtn");
		}
	}
}
