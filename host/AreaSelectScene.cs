using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the AreaSelectView scene carries besides its view: the canvases the view finds by name ("Canvas" with its
	/// raycaster, "Canvas_Popup"), the common UI with its back button, the monitor frame, the sally and expedition tabs,
	/// the view's four windows under the names their buttons find them by (JurisdictionAreaSelect, PrefecturesAreaSelect,
	/// HexAreaSelect, ExpeditionAreaSelect) with the prefabs of their fields (the scroll lists and their node buttons, the
	/// prefectures' touch areas with their colliders, the hex map with its chip's collider, the flick area with its collider,
	/// the hex map's info and confirm button, the expedition's confirm button), and the
	/// expedition-done popup with its OK button.
	/// The objects the view keeps across scenes (BackupTransition, AreaSelectData) are made as the view makes them when they
	/// are not there: the stand-in's GameObject.Find answers every name with a blank object, so the view never sees them
	/// missing.
	/// </summary>
	static class AreaSelectScene
	{
		/// <summary>The scene's objects, before the view wakes.</summary>
		public static void Build()
		{
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
			new GameObject("Canvas_Popup");
			var commonUI = new GameObject("CommonUI");
			commonUI.AddComponent<Animator>();
			Put<ASBackBtn>(commonUI, "backBtn");
			var monitor = new GameObject("Monitor");
			monitor.AddComponent<Animator>();
			monitor.transform.Find("frame/frameFade").gameObject.AddComponent<Animation>();
			var tabArea = new GameObject("tabArea");
			tabArea.AddComponent<Animator>();
			Put<ASSallyTabBtn>(tabArea, "sallyTabBtn");
			Put<ASExpeditionTabBtn>(tabArea, "expeditionTabBtn");

			if (Object.FindObjectOfType<BackupTransition>() == null)
			{
				var backup = new GameObject("BackupTransition");
				backup.AddComponent<BackupTransition>().backupMode = 0;
				Object.DontDestroyOnLoad(backup);
			}
			if (Object.FindObjectOfType<AreaSelectData>() == null) new GameObject("AreaSelectData").AddComponent<AreaSelectData>();
		}

		/// <summary>The view's windows and the prefabs of their fields.</summary>
		public static void SetPrefabs(Component view)
		{
			var jurisdiction = Window<JurisdictionAreaSel>(view, "winJurisdictionAreaSel", "JurisdictionAreaSelect");
			var node = (GameObject)Blank.Asset(typeof(GameObject), "jrsScrollNode");
			var nodeBtn = Put<JrsNodeBtn>(node, "btnJrsArea");
			Put<Text>(nodeBtn.gameObject, "Text_AreaName");
			Put<Image>(nodeBtn.gameObject, "AreaLogo");
			Replace(jurisdiction, "jrsScrollNodePrefab", node.transform);

			var prefectures = Window<PrefecturesAreaSel>(view, "winPrefecturesAreaSel", "PrefecturesAreaSelect");
			var prefectureList = Prefab(prefectures, "prfScrollViewPrefab", "PrefectureScrollView");
			prefectureList.AddComponent<ScrollRect>();
			prefectureList.transform.Find("Content");
			var prefectureNode = Prefab(prefectures, "prfScrollNodePrefab", "PrefectureNode");
			Put<Text>(Put<PrfNodeBtn>(prefectureNode, "btnPrefecture").gameObject, "Text");
			// the prefectures' touch areas on the area's map, one prefab each
			foreach (var field in new[] { "prfTouchAreaJrs10Prefab", "prfTouchAreaJrs12Prefab", "prfTouchAreaJrs1Prefab", "prfTouchAreaJrs6Prefab", "prfTouchAreaJrs4Prefab" })
			{
				var areas = (GameObject[])Field(prefectures, field).GetValue(prefectures);
				for (int i = 0; i < areas.Length; i++)
				{
					areas[i] = (GameObject)Blank.Asset(typeof(GameObject), field.Replace("Prefab", "") + "_" + i);
					areas[i].AddComponent<PrefectureAreaBtn>();
					areas[i].AddComponent<PolygonCollider2D>();
				}
			}

			var hex = Window<HexAreaSel>(view, "winHexAreaSel", "HexAreaSelect");
			// the hex map (its copy found by its name) with its chip's touch collider, and the flick area under the map
			var map = Prefab<PrfHexMap>(hex, "prfHexMapPrefab", "PrfHexMap");
			((Component)Field(map, "chipBase_l").GetValue(map)).gameObject.AddComponent<PolygonCollider2D>();
			Prefab<HexMapFlickMove>(hex, "flickMoveAreaPrefab", "FlickMoveArea").gameObject.AddComponent<BoxCollider2D>();
			var mapInfo = Prefab(hex, "mapInfoPrefab", "MapInfo");
			foreach (var info in new[] { "info_sortieName", "info_operationName", "info_difficult", "info_enemyLv", "info_captureLv" })
			{
				Put<Text>(mapInfo, info);
			}
			Prefab<ComfirmMapBtn>(hex, "confirmMapBtnPrefab", "ConfirmMapBtn");

			var expedition = Window<ExpeditionAreaSel>(view, "winExpeditionAreaSel", "ExpeditionAreaSelect");
			var scroll = Prefab(expedition, "expdScrollViewPrefab", "ExpeditionScrollView");
			scroll.AddComponent<ScrollRect>();
			scroll.transform.Find("Content");
			var expdNode = Prefab(expedition, "expdScrollNodePrefab", "ExpeditionNode");
			var expdBtn = Put<ExpdNodeBtn>(expdNode, "btnExpedition");
			Put<Text>(expdBtn.gameObject, "Text_MissionName");
			Put<Text>(expdBtn.gameObject, "Text_MissionTime");
			Prefab<ConfirmExpeditionBtn>(expedition, "confirmExpeditionBtnPrefab", "ConfirmExpeditionBtn");

			var done = Prefab(view, "popupExpeditionDonePrefab", "PopupExpeditionDone");
			done.AddComponent<Animator>();
			Put<ASPopupOKBtn>(done, "popupOKBtn");
		}

		// the view's window: the blank its field was filled with, under the name the window's buttons find it by
		static T Window<T>(Component view, string field, string name) where T : Component
		{
			var window = (T)Field(view, field).GetValue(view);
			window.gameObject.name = name;
			return window;
		}
	}
}
