using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the SallyUnitSelectView scene carries besides its view: the canvases ("Canvas" with its raycaster,
	/// "Canvas_supplement"), the common UI's back button, the view's resource manager, and the unit-select window under the
	/// name its buttons find it by ("SallyUnitSelect") with the prefabs of its fields: the unit tabs (four, each with the unit
	/// number it selects), the start button, and the sortie panel with its scout buttons.
	/// </summary>
	static class SallyUnitSelectScene
	{
		static readonly string[] Scouts = { "noUse", "bike", "helicopter" };

		/// <summary>The scene's objects, before the view wakes.</summary>
		public static void Build(GameObject root)
		{
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
			new GameObject("Canvas_supplement");
			Put<SUSBackBtn>(new GameObject("CommonUI"), "backBtn");
			root.AddComponent<SUSResManager>();
			LoadingScreen.Prepare();
		}

		/// <summary>The view's window and the prefabs of its fields.</summary>
		public static void SetPrefabs(Component view)
		{
			var window = (SallyUnitSel)Field(view, "winSallyUnitSel").GetValue(view);
			window.gameObject.name = "SallyUnitSelect";

			var units = Prefab(window, "unitDispPrefab", "UnitDisp");
			for (int i = 1; i <= 4; i++)
			{
				Put<SallyUnitCell>(units, "unitTab" + i).sallyUnitID = i - 1;
				Put<Image>(units, "unitPanel" + i);
			}

			var start = Prefab(window, "battleStartBtnPrefab", "BattleStartBtn");
			start.AddComponent<BattleStartBtn>();
			start.transform.Find("selectedAnime").gameObject.AddComponent<Animator>();
			start.transform.Find("label").gameObject.AddComponent<TextMesh>();

			var info = Prefab(window, "sallyUnitinfoPrefab", "SallyUnitInfo");
			for (int i = 0; i < Scouts.Length; i++)
			{
				var scout = Put<ScoutSelBtn>(info, "scoutSelect/" + Scouts[i]);
				Set(scout, "type", i);
			}
			Put<SupportRequestBtn>(info, "supportRequest");

			var qualification = Prefab(window, "sallyQualificationInfoPrefab", "SallyQualificationInfo");
			Put<Text>(qualification, "qualificationText");
			var notSally = Prefab(window, "notSallyExplainEffPrefab", "NotSallyExplain");
			Put<Text>(notSally, "str");
		}
	}
}
