using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Parts;

namespace Host
{
	/// <summary>
	/// What the BattleResultView scene carries besides its view: the canvas the displays put their panels on ("Canvas", also
	/// the view's canvas field, under which the raid's reward window opens), the view's next and back-home buttons (prefabs
	/// of its fields), its sounds, and the prefabs of the experience display: the unit panel, whose "no entry" cover shows
	/// only on an empty slot, and the damage mark with its icon.
	/// </summary>
	static class BattleResultScene
	{
		/// <summary>The scene's objects, before the view wakes.</summary>
		public static void Build()
		{
			new GameObject("Canvas").AddComponent<GraphicRaycaster>();
		}

		/// <summary>The prefabs of the view's fields and of its displays.</summary>
		public static void SetPrefabs(Component view)
		{
			Replace(view, "transCanvas", GameObject.Find("Canvas").transform);
			Prefab<BRNextBtn>(view, "nextBtnPrefab", "NextBtn");
			Prefab<BRNextBtn>(view, "backHomeBtnPrefab", "BackHomeBtn");

			// the view's sounds (blank): the level-up sound is the second
			Set(view, "seList", new List<AudioClip> { new AudioClip { name = "se_0" }, new AudioClip { name = "se_levelup" } });

			var exp = (Component)Field(view, "winGetExpDisp").GetValue(view);
			var chara = Prefab(exp, "charaStatPrefab", "CharaStat");
			chara.transform.Find("noEntry").gameObject.SetActive(false);
			Prefab(exp, "damageStateEffPrefab", "DamageStateEff").transform.Find("icon").gameObject.AddComponent<Image>();
		}
	}
}
