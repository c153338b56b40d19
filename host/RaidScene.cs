using System.Collections.Generic;
using Quarotor.Common.GUI;
using Quarotor.Raid;
using UnityEngine;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the RaidView scene carries besides its view: the main window's cost recovery button, a button of the window (its
	/// script sets it right before it instantiates a popup, so the stand-in took it for a prefab), and the rule popup's page
	/// buttons, one for each page of the rule's pictures, numbered from 0 (prefabs of Resources, given them once).
	/// </summary>
	static class RaidScene
	{
		const int RulePages = 3;

		public static void Build()
		{
			var window = Resources.Load<RaidMainWindow>("Prefabs/RaidView/RaidMainWindow");
			var repair = (Component)Field(window, "btnRepair").GetValue(window);
			if (repair == null || repair.transform.parent != window.transform)
			{
				Replace(window, "btnRepair", window.transform.Find("btnRepair").gameObject.AddComponent<UGUIMenuButton>());
			}

			var rule = Resources.Load<RaidRulePopup>("Prefabs/RaidView/Popup/RaidRulePopup");
			var pages = (List<RadioButtonObj>)Field(rule, "btnList").GetValue(rule);
			if (pages.Count > 0) return;
			for (int i = 0; i < RulePages; i++)
			{
				var page = rule.transform.Find("pager/btnPage" + (i + 1)).gameObject.AddComponent<RadioButtonObj>();
				Set(page, "tagNo", i);
				pages.Add(page);
			}
		}
	}
}
