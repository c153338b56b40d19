// Stands in for the Unity engine: Object.Instantiate. Copies a hierarchy as Unity does: each object with its components;
// of a script, its serialized fields (references inside the copied hierarchy point at the copies, as do the persistent
// calls of its events); Awake and OnEnable run
// on the copy before Instantiate returns, when it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null) return CloneAsset(original);
			var map = new Dictionary<Object, Object>();
			var clone = CloneTree(go, map);
			clone.name = go.name + "(Clone)";
			foreach (var pair in map)
			{
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			}
			clone.transform.SetParent(parent, worldPositionStays && parent != null);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			MarkInScene(clone);
			if (clone.transform.parent == null) Engine.AddRoot(clone);
			if (clone.activeInHierarchy) Engine.ActiveChanged(clone, true);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer };
			go.activeSelfValue = src.activeSelfValue;
			map[src] = go;
			var st = src.transform;
			var t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (st is RectTransform sr && t is RectTransform tr)
			{
				tr.anchorMin = sr.anchorMin;
				tr.anchorMax = sr.anchorMax;
				tr.pivot = sr.pivot;
				tr.sizeDelta = sr.sizeDelta;
			}
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = Component.Create(c.GetType(), go);
				go.components.Add(copy);
				Engine.ComponentAdded(copy);
				map[c] = copy;
			}
			foreach (var child in st.children)
			{
				if (child.gameObject.destroyed) continue;
				CloneTree(child.gameObject, map).transform.SetParent(t, false);
			}
			return go;
		}

		static void MarkInScene(GameObject go)
		{
			go.isAsset = false;
			foreach (var child in go.transform.children) MarkInScene(child.gameObject);
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			for (var t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(Fields))
				{
					// In this stub every writable field is copied as it stands, serialized or not,
					// and reference fields share their objects with the original; Unity copies a
					// ScriptableObject's serialized data only.
					if (!f.IsInitOnly) f.SetValue(copy, f.GetValue(original));
				}
			}
			copy.name = original.name + "(Clone)";
			return copy;
		}

		// Engine components keep all their state; a script keeps its serialized fields, as Unity copies them.
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (var t = src.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				bool engine = Blank.IsEngineType(t);
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsInitOnly && f.GetValue(src) is UI.EventSlot slot)
					{
						slot.Event.CopyPersistentCalls(((UI.EventSlot)f.GetValue(dst)).Event, map);
						continue;
					}
					if (f.IsInitOnly || f.IsLiteral) continue;
					if (!engine && !Blank.IsSerialized(f)) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, 0));
				}
			}
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (depth > 8) return value;
			var type = value.GetType();
			// listeners added at run time are not copied: the copy gets its own event, with the persistent calls
			if (value is Events.UnityEventBase e)
			{
				var copy = (Events.UnityEventBase)Activator.CreateInstance(type, true);
				e.CopyPersistentCalls(copy, map);
				return copy;
			}
			if (value is Array array)
			{
				var copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) list.Add(Copy(item, map, depth + 1));
				return list;
			}
			if (Blank.IsEngineType(type) || !type.IsSerializable || type.Assembly == typeof(object).Assembly) return value;
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return value;
			var instance = Activator.CreateInstance(type, true);
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(Fields))
				{
					if (!f.IsInitOnly && Blank.IsSerialized(f)) f.SetValue(instance, Copy(f.GetValue(value), map, depth + 1));
				}
			}
			return instance;
		}
	}
}
