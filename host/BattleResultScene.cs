using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// What the BattleResultView scene carries besides its view: the canvas the displays put their panels on ("Canvas"), the
	/// view's next and back-home buttons (prefabs of its fields), its sounds, and the prefabs of the experience display: the
	/// unit panel, whose "no entry" cover shows only on an empty slot, and the damage mark with its icon.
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
			Prefab(view, "nextBtnPrefab", "NextBtn").AddComponent<BRNextBtn>();
			Prefab(view, "backHomeBtnPrefab", "BackHomeBtn").AddComponent<BRNextBtn>();

			// the view's sounds (blank): the level-up sound is the second
			Field(view, "seList").SetValue(view, new List<AudioClip> { new AudioClip { name = "se_0" }, new AudioClip { name = "se_levelup" } });

			var exp = (Component)Field(view, "winGetExpDisp").GetValue(view);
			var chara = Prefab(exp, "charaStatPrefab", "CharaStat");
			chara.transform.Find("noEntry").gameObject.SetActive(false);
			Prefab(exp, "damageStateEffPrefab", "DamageStateEff").transform.Find("icon").gameObject.AddComponent<Image>();
		}

		// a blank prefab given to the field, in place of the blank the field was filled with
		static GameObject Prefab(Component component, string field, string name)
		{
			var f = Field(component, field);
			var blank = f.GetValue(component) as GameObject;
			if (blank != null) Object.Destroy(blank);
			var prefab = (GameObject)Blank.Asset(typeof(GameObject), name);
			f.SetValue(component, prefab);
			return prefab;
		}

		static FieldInfo Field(Component component, string field)
		{
			return component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}
	}
}
