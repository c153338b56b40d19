using System.Collections;
using System.Linq;
using Quarotor.Common.Audio;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the UnitOrganizationView scene carries besides its view: the Canvas under the view's root (the windows and popups
	/// go there, and the popups find it by the path "UnitOrganizationView/Canvas"), the scene's sound manager with its clips,
	/// the sort settings (kept from an earlier visit), and the window prefabs of the view's fields, each a blank prefab
	/// carrying its window's script, with the tabs the organization window and the ability list hold in their lists.
	/// </summary>
	static class OrganizationScene
	{
		/// <summary>The scene's objects, before the view wakes.</summary>
		public static void BuildObjects(GameObject root)
		{
			root.transform.Find("Canvas");
			var sound = new GameObject("UnitOrganizationSoundManager").AddComponent<UnitOrganizationSoundManager>();
			Set(sound, "seClips", System.Enum.GetNames(typeof(UODef.SEClips)).Select(n => new AudioClip { name = n }).ToList());
			if (Object.FindObjectOfType(typeof(SortData)) == null) new GameObject("SortData").AddComponent<SortData>();
		}

		/// <summary>The window prefabs of the view's fields.</summary>
		public static void SetPrefabs(Component view)
		{
			// the organization window: the tabs of the four battalions and the PvP battalion's
			var organization = Prefab<Organization>(view, "winOrganization", "Organization");
			var tabs = new ArrayList();
			for (int i = 0; i < UODef.MaxOfBattalion; i++)
			{
				var tab = organization.transform.Find("tabs/btnTag" + (i + 1)).gameObject.AddComponent<BtnTagBattlation>();
				Set(tab, "battalionNo", i);
				tabs.Add(tab);
			}
			var pvpTab = organization.transform.Find("tabs/btnTagPvP").gameObject.AddComponent<BtnTagBattlation>();
			Set(pvpTab, "battalionNo", (int)UODef.BattalionNo.PvPBattalion);
			tabs.Add(pvpTab);
			SetList(organization, "btnTagBattalions", tabs);

			Prefab<UnitList>(view, "winUnitList", "UnitList");

			// the ability list: its tabs (attack, defence, other)
			var ability = Prefab<PlayerAbilityPopup>(view, "winAbilityList", "PlayerAbilityPopup");
			var abilityTabs = new ArrayList();
			for (int i = 0; i < (int)PlayerAbilityPopup.AbilityType.Count; i++)
			{
				abilityTabs.Add(ability.transform.Find("popup/tabs/btnTab" + (i + 1)).gameObject.AddComponent<UGUIMenuButton>());
			}
			SetList(ability, "btnTabMenues", abilityTabs);

			// a member panel of the organization window (and of the PvP battalion): the member's texts are under unitParameter,
			// which an empty slot hides; an ability row: its level icons
			if (!unitPanelBuilt)
			{
				unitPanelBuilt = true;
				var abilityRow = Resources.Load<GameObject>("Prefabs/UnitOrganizationView/Organization/PvP/AbilityDataRow");
				for (int i = 0; i < AbilityLevels; i++) abilityRow.transform.Find("SkillLv/lv" + (i + 1)).gameObject.AddComponent<Image>();
				var panel = Resources.Load<GameObject>(UODef.OrganizationUnitObjPrefabPath).AddComponent<UnitInformationObj>();
				var pvpPanel = Resources.Load<GameObject>(UODef.PvPOrganizationUnitObjPrefabPath).AddComponent<PvPUnitInformationObj>();
				foreach (var field in new[] { "charaNameVal", "charaLevelVal", "prmArmorVal", "prmVsInfantryVal", "prmVsArmorVal", "prmVsAviationVal", "prmHpVal" })
				{
					Set(panel, field, panel.transform.Find("unitParameter/" + field).gameObject.AddComponent<Text>());
					Set(pvpPanel, field, pvpPanel.transform.Find("unitParameter/" + field).gameObject.AddComponent<Text>());
				}
			}
			PrepareItemWindows();
		}

		static bool unitPanelBuilt;

		/// <summary>The ability rows' level icons (an ability has five levels at most).</summary>
		const int AbilityLevels = 5;

		// the item window (chocolate) and the marriage's ring window: the item button each copies for its rows is a child
		// of its window, so the copies go with it
		static void PrepareItemWindows()
		{
			var items = Resources.Load<UseItemListModal>("Prefabs/UnitOrganizationView/Organization/Popup/ItemListModal");
			var item = Field(items, "btnitemBase").GetValue(items) as UseItemButton;
			if (item == null || item.transform.parent != items.transform)
			{
				Replace(items, "btnitemBase", Put<UseItemButton>(items.gameObject, "btnitemBase"));
			}
			var rings = Resources.Load<MariageModal>("Prefabs/UnitOrganizationView/Organization/Popup/Marriage/MarriageModal");
			var ring = Field(rings, "btnItemBase").GetValue(rings) as UseRingButton;
			if (ring == null || ring.transform.parent != rings.transform)
			{
				Replace(rings, "btnItemBase", Put<UseRingButton>(rings.gameObject, "btnItemBase"));
			}
		}
	}
}
