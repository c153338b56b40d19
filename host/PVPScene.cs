using System.Collections.Generic;
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the PVPView scene carries besides its view: the canvas the view puts its screens on ("Canvas" with its
	/// raycaster), the background the main screen animates ("CanvasBase/BasePanel/commonUI"), the effect root "root", the
	/// back button; the loading screen on the way into combat; and what the prefabs of its screens hold that a blank one
	/// would not: the ranking's class arrow positions and its row inside the scroll view, the rule pages' buttons, the
	/// exchange's item button inside its list.
	/// </summary>
	static class PVPScene
	{
		public static void Build()
		{
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
			new GameObject("CanvasBase");
			new GameObject("root").transform.Find("PvP_thunder_eff").gameObject.SetActive(false);
			new GameObject("Canvas_UI").transform.Find("btnBack").gameObject.AddComponent<PVPBackHomeBtn>();
			LoadingScreen.Prepare();
			PrepareRanking();
			PrepareRule();
			PrepareItemExchange();
		}

		// the ranking: an arrow position for each class (A to G), the row the list copies inside the scroll view's content
		static void PrepareRanking()
		{
			var ranking = Resources.Load<PVPRankingModal>(PVPDef.PVPRankPrefabPath);
			var arrow = Field(ranking, "posClassArrow");
			if (((Vector3[])arrow.GetValue(ranking)).Length > 0) return;
			var positions = new Vector3[7];
			for (int i = 0; i < positions.Length; i++) positions[i] = new Vector3(0f, 180f - 60f * i, 0f);
			arrow.SetValue(ranking, positions);

			var scroll = ranking.transform.Find("pnlRanking/scrRanking").gameObject.AddComponent<ScrollRect>();
			Set(ranking, "scrRanking", scroll);
			Replace(ranking, "pnlRankingRowBase", scroll.content.Find("RankingRow").gameObject.AddComponent<PVPRankingRow>());
		}

		// the rule: a page button for each page of the rule's pictures, numbered from 0
		static void PrepareRule()
		{
			var rule = Resources.Load<PVPRuleManager>(PVPDef.PVPRulePrefabPath);
			var pages = (List<RadioButtonObj>)Field(rule, "btnList").GetValue(rule);
			if (pages.Count > 0) return;
			for (int i = 0; i < 4; i++)
			{
				var page = rule.transform.Find("pager/btnPage" + (i + 1)).gameObject.AddComponent<RadioButtonObj>();
				Set(page, "tagNo", i);
				pages.Add(page);
			}
		}

		// the exchange: the item button the list copies, inside the list
		static void PrepareItemExchange()
		{
			var exchange = Resources.Load<PVPItemExModal>(PVPDef.PVPItemExPrefabPath);
			var baseButton = (Component)Field(exchange, "btnItemBase").GetValue(exchange);
			if (baseButton != null && baseButton.transform.parent == exchange.transform.Find("ItemList")) return;
			Replace(exchange, "btnItemBase", Put<PVPItemExButton>(exchange.gameObject, "ItemList/btnItem"));
		}
	}
}
