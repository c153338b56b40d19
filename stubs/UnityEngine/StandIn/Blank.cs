// Stands in for the Unity engine: the blank placeholders for what the scenes and prefabs would hold. A serialized field of
// a script that a prefab would fill (not one hidden from the inspector) is filled: an object or component by one found on
// the object or its parents, or by a blank child named after the field; a field that the script's code instantiates holds a prefab, so it gets a blank
// prefab (an object outside the scenes); an asset by a blank one; strings, lists and serializable classes as Unity's
// deserializer leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Blank
	{
		const int MaxDepth = 4;

		internal static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		public static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& !typeof(Transform).IsAssignableFrom(t);
		}

		/// <summary>A blank asset of that type: a prefab (a GameObject outside the scenes), a sprite, a clip ...</summary>
		public static Object Asset(Type type, string name)
		{
			if (type == typeof(GameObject) || type == typeof(Object)) return new GameObject(name, true);
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			var o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			if (!IsEngineType(type)) Fill(o, type, null, 0);
			return o;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
			return IsSerializableElement(t);
		}

		static bool IsSerializableElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (IsEngineType(t)) return t.IsValueType || t.IsSubclassOf(typeof(Events.UnityEventBase));
			if (t.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.IsSerializable && !t.IsGenericTypeDefinition;
		}

		internal static void FillSerializedFields(Component c)
		{
			if (IsEngineType(c.GetType())) return;
			Fill(c, c.GetType(), c.gameObject, 0);
		}

		static void Fill(object target, Type type, GameObject owner, int depth)
		{
			for (var t = type; t != null && !IsEngineType(t); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f)) continue;
					var value = f.GetValue(target);
					// a field hidden from the inspector is not wired in a prefab: it keeps what the script gives it
					if (f.GetCustomAttribute<HideInInspector>() != null) continue;
					if (value is Object o ? o != null : value != null)
					{
						if (!(value is Object) && !f.FieldType.IsValueType && !(value is IList) && depth < MaxDepth && !IsEngineType(f.FieldType))
						{
							Fill(value, value.GetType(), owner, depth + 1);
						}
						continue;
					}
					var made = Make(f.FieldType, f.Name, IsInstantiated(f) ? null : owner, depth);
					if (made != null) f.SetValue(target, made);
				}
			}
		}

		static object Make(Type ft, string fieldName, GameObject owner, int depth)
		{
			if (ft == typeof(string)) return "";
			if (ft.IsValueType) return null;
			if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
			if (ft == typeof(GameObject)) return owner != null ? Child(owner, fieldName).gameObject : Asset(ft, fieldName);
			if (typeof(Transform).IsAssignableFrom(ft)) return (owner != null ? Child(owner, fieldName).gameObject : new GameObject(fieldName, true)).transform;
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (owner != null)
				{
					var found = FindNear(owner, ft);
					if (found != null) return found;
				}
				if (!CanAdd(ft)) return null;
				var go = owner != null ? Child(owner, fieldName).gameObject : new GameObject(fieldName, true);
				return go.AddComponent(ft);
			}
			if (typeof(Object).IsAssignableFrom(ft)) return Asset(ft, fieldName);
			if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) return Activator.CreateInstance(ft);
			if (depth >= MaxDepth || !IsSerializableElement(ft) || ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			var instance = Activator.CreateInstance(ft, true);
			Fill(instance, ft, owner, depth + 1);
			return instance;
		}

		static readonly Dictionary<FieldInfo, bool> instantiated = new Dictionary<FieldInfo, bool>();

		// whether the code of the field's class passes the field to Object.Instantiate (then the field holds a prefab)
		static bool IsInstantiated(FieldInfo field)
		{
			if (!typeof(Object).IsAssignableFrom(field.FieldType)) return false;
			if (instantiated.TryGetValue(field, out var known)) return known;
			bool found = false;
			var types = new List<Type> { field.DeclaringType };
			types.AddRange(field.DeclaringType.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public));
			foreach (var t in types)
			{
				var methods = new List<MethodBase>(t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
				methods.AddRange(t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
				foreach (var m in methods)
				{
					if (found) break;
					byte[] il;
					try { il = m.GetMethodBody()?.GetILAsByteArray(); } catch (Exception) { il = null; }
					if (il != null) found = LoadsThenInstantiates(il, m.Module, field);
				}
			}
			instantiated[field] = found;
			return found;
		}

		// a ldfld of the field followed, a few instructions on, by a call of Instantiate
		static bool LoadsThenInstantiates(byte[] il, Module module, FieldInfo field)
		{
			for (int i = 0; i + 4 < il.Length; i++)
			{
				if (il[i] != 0x7B || BitConverter.ToInt32(il, i + 1) != field.MetadataToken || module != field.Module) continue;
				for (int j = i + 5; j + 4 < il.Length && j < i + 32; j++)
				{
					if (il[j] != 0x28 && il[j] != 0x6F) continue;
					try
					{
						if (module.ResolveMethod(BitConverter.ToInt32(il, j + 1)).Name == "Instantiate") return true;
					}
					catch (Exception) { }
				}
			}
			return false;
		}

		static Transform Child(GameObject owner, string name)
		{
			var go = new GameObject(name, owner.isAsset);
			go.transform.SetParent(owner.transform, false);
			return go.transform;
		}

		// what the prefab would point at: a component of that type on the object itself or on its parents; a field of its own
		// gets a child of its own (two fields of one type are two objects)
		static Component FindNear(GameObject owner, Type type)
		{
			for (var t = owner.transform; t != null; t = t.parent)
			{
				var c = t.gameObject.FindComponent(type);
				if (c != null) return c;
			}
			return null;
		}
	}
}
