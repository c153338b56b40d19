using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the ManeuverView scene carries besides its view: the canvases the code finds by name ("Canvas" and "Canvas_UI"
	/// with their raycasters, "Canvas_supplement", "Canvas_Monitor"), the back button, and the view's two windows, the
	/// opponent list ("OpponentSelect") and the unit display ("OpponentUnitDisp"), objects the buttons find by name; their
	/// prefabs as the game wires them: an opponent's row (its select button and result marks hidden until the row shows
	/// them), the unit tabs with their unit numbers, the start button; and the loading screen on the way into combat.
	/// </summary>
	static class ManeuverScene
	{
		/// <summary>The canvases with the back button, and the loading screen prefab, before the view wakes.</summary>
		public static void Build()
		{
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
			var canvasUI = new GameObject("Canvas_UI");
			canvasUI.AddComponent<GraphicRaycaster>();
			canvasUI.transform.Find("btnBack").gameObject.AddComponent<MNVBackBtn>();
			new GameObject("Canvas_supplement");
			new GameObject("Canvas_Monitor");
			LoadingScreen.Prepare();
		}

		/// <summary>The view's windows, in place of the blank ones its fields were filled with.</summary>
		public static void SetView(Component view)
		{
			var canvas = GameObject.Find("Canvas").transform;
			var select = Window<OpponentSelect>(view, "winOpponentSelect", canvas);

			// an opponent's row: its parts that the row shows by the opponent's result start hidden
			var node = Blank.Asset(typeof(GameObject), "OpponentNode") as GameObject;
			var body = node.transform.Find("opponentNodeBody");
			body.gameObject.AddComponent<OpponentNode>();
			foreach (var part in new[] { "mount", "btnPanel", "opponentSelBtn", "resultPanel", "disable", "result" })
			{
				body.Find(part).gameObject.SetActive(false);
			}
			body.Find("opponentSelBtn").gameObject.AddComponent<OpponentSelBtn>();
			Replace(select, "opponentNodePrefab", node);
			var unitDisp = Window<OpponentUnitDisp>(view, "winOpponentUnitDisp", canvas);

			// the player's unit panel: a tab for each unit, which knows its unit's number
			var unitPanel = Blank.Asset(typeof(GameObject), "ManeuverUnitDisp") as GameObject;
			for (int i = 1; i <= 4; i++)
			{
				unitPanel.transform.Find("unitTab" + i).gameObject.AddComponent<ManeuverUnitCell>().maneuverUnitID = i - 1;
			}
			Replace(unitDisp, "maneuverUnitDispPrefab", unitPanel);
			var startButton = Blank.Asset(typeof(GameObject), "btnManeuverStart") as GameObject;
			startButton.AddComponent<ManeuverStartBtn>();
			Replace(unitDisp, "maneuverStartBtnPrefab", startButton);
		}

		static T Window<T>(Component view, string field, Transform canvas) where T : Component
		{
			var window = new GameObject(typeof(T).Name);
			window.transform.SetParent(canvas, false);
			var component = window.AddComponent<T>();
			Replace(view, field, component);
			return component;
		}
	}
}
