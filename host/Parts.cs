using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host
{
	/// <summary>
	/// How the scene builders give a scene's objects their parts: a script's field (its own or its base class's) set by name,
	/// a blank prefab or an object in place of the blank the stand-in filled the field with, the component on the object at a
	/// path, and rows named path1, path2 ...
	/// </summary>
	static class Parts
	{
		public static FieldInfo Field(object component, string field)
		{
			for (var t = component.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f;
			}
			return null;
		}

		public static void Set(object component, string field, object value)
		{
			Field(component, field).SetValue(component, value);
		}

		public static void SetList(object component, string field, ArrayList items)
		{
			var list = (IList)Field(component, field).GetValue(component);
			list.Clear();
			foreach (var item in items) list.Add(item);
		}

		// the component on the object at that path under the parent (made on look-up)
		public static T Put<T>(GameObject parent, string path) where T : Component
		{
			return parent.transform.Find(path).gameObject.AddComponent<T>();
		}

		// objects named path1, path2 ... carrying that component
		public static ArrayList Rows<T>(GameObject parent, string path, int count) where T : Component
		{
			var rows = new ArrayList();
			for (int i = 1; i <= count; i++) rows.Add(Put<T>(parent, path + i));
			return rows;
		}

		// a blank prefab given to the field, in place of the blank the field was filled with
		public static GameObject Prefab(Component component, string field, string name)
		{
			var prefab = (GameObject)Blank.Asset(typeof(GameObject), name);
			Replace(component, field, prefab);
			return prefab;
		}

		// a blank prefab carrying that script, given to the field
		public static T Prefab<T>(Component component, string field, string name) where T : Component
		{
			return Prefab(component, field, name).AddComponent<T>();
		}

		// sets the field, destroying the blank it was filled with (before it wakes)
		public static void Replace(Component component, string field, Object value)
		{
			var f = Field(component, field);
			var blank = f.GetValue(component) as Object;
			if (blank != null && blank != value)
			{
				var go = blank as GameObject ?? ((Component)blank).gameObject;
				go.SetActive(false);
				Object.Destroy(go);
			}
			f.SetValue(component, value);
		}
	}
}
