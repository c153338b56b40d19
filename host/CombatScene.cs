using System;
using System.Linq;
using UnityEngine;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the CombatView scene carries besides its view: the view's resource manager, the battle's result object, the
	/// combat area (CombatManager) with its sound list (a clip for each CombatDef.SE, blank) and its hex map (the chip
	/// prefab's riding sprite off at first), the unit prefab, and the view's serialized values the scene sets (the battle is
	/// played with the server's data, not the local debug data). The view's main canvas prefab (from Resources) carries the
	/// animated parts the view waits on: the unit banners (shown by their entry animation, so hidden at first), the main UI,
	/// the hidden menu and the formation menu (a button for each CombatDef.RankFormat), each with its animator and the
	/// script its clips call.
	/// </summary>
	static class CombatScene
	{
		/// <summary>The scene's objects, before the view wakes.</summary>
		public static void Build(GameObject root)
		{
			root.AddComponent<CombatResourceManager>();
			// the battle's result object the view makes when there is none (the stand-in's GameObject.Find never finds none)
			if (UnityEngine.Object.FindObjectOfType<CombatResultData>() == null) new GameObject("ResultData").AddComponent<CombatResultData>();
			var combatArea = root.transform.Find("CombatArea").gameObject.AddComponent<CombatManager>();
			combatArea.CombatSounds.AddRange(Enum.GetNames(typeof(CombatDef.SE)).Select(n => new AudioClip { name = n }));
			// the hex chip prefab of the map: the sprite riding a chip shows only where the chip puts one
			var hexMap = combatArea.transform.Find("HexMap").gameObject.AddComponent<CombatHexMap>();
			var chip = (HexChipObject)Field(hexMap, "chipBase").GetValue(hexMap);
			chip.transform.Find("ChipRideSprite").gameObject.AddComponent<SpriteRenderer>().enabled = false;
			// the prefabs leave the references that hold the battle's state (a chip's path parent, a unit's chip and AI) unset
			chip.parentChip = null;
			var unit = Resources.Load<CombatUnitObj>("Prefabs/CombatView/CombatUnitObj");
			Unset(unit, "rideChip");
			Unset(unit, "unitAI");
			PrepareMainCanvas();
		}

		// a component field the stand-in filled with a blank object, left unset as the prefab leaves it
		static void Unset(Component component, string field)
		{
			var f = component.GetType().GetField(field);
			var blank = f.GetValue(component) as Component;
			if (blank != null && blank.gameObject != component.gameObject) UnityEngine.Object.Destroy(blank.gameObject);
			f.SetValue(component, null);
		}

		static void PrepareMainCanvas()
		{
			var canvas = Resources.Load<GameObject>("Prefabs/CombatView/MainCanvas");
			var panel = canvas.transform.Find("basePanel").gameObject;
			if (panel.GetComponents<CutInAnimManager>().Length > 0) return;
			panel.AddComponent<CutInAnimManager>();
			foreach (var banners in new[] { "PlayerUnitBannersRoot", "EnemyUnitBannersRoot" })
			{
				Animated<CutInAnimManager>(panel, banners).SetActive(false);
			}
			Animated<CutInAnimManager>(panel, "MainUI");
			Animated<CutInAnimManager>(panel, "HideMenu");
			var formations = Animated<FormationMenuAnimmanager>(panel, "FormationMenus");
			var names = Enum.GetNames(typeof(CombatDef.RankFormat));
			for (int i = 0; i < names.Length; i++)
			{
				var menu = formations.transform.Find("FormationList/" + names[i]).gameObject.AddComponent<FormationMenu>();
				Set(menu, "tagNo", i);
			}
		}

		// the object at that path with the script its clips call and its animator
		static GameObject Animated<T>(GameObject parent, string path) where T : Component
		{
			var go = parent.transform.Find(path).gameObject;
			go.AddComponent<T>();
			go.AddComponent<Animator>();
			return go;
		}

		/// <summary>What the battle draws on a hex chip, told beside its touch collider on the screen (`show`): the unit
		/// standing on it with its life, or that the unit in focus can move there.</summary>
		public static string OnChip(GameObject collider)
		{
			var chip = collider.transform.parent == null ? null : collider.transform.parent.GetComponents<HexChipObject>().FirstOrDefault();
			if (chip == null) return "";
			var unit = chip.placementUnit;
			if (unit != null) return ": " + (unit.name + " " + unit.Data.nickName).Trim() + " HP " + unit.Data.currentHp + "/" + unit.Data.maxHp;
			var area = UnityEngine.Object.FindObjectOfType<MovableArea>();
			return area != null && area.MovableChipList.Contains(chip) ? ": movable" : "";
		}

		/// <summary>The view's values as the scene sets them.</summary>
		public static void SetValues(Component view)
		{
			Set(view, "noConnectingMode", false);
		}
	}
}
