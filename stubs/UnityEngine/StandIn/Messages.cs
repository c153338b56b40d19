// Stands in for the Unity engine: how Unity finds and calls a script's messages (Awake, Start, Update, ... and Invoke by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
	static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name, of any access, as Unity finds it.
		public static MethodInfo Find(Type type, string name, int parameterCount)
		{
			var key = (type, name, parameterCount);
			if (cache.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			cache[key] = found;
			return found;
		}

		public static bool Has(MonoBehaviour mb, string name) { return Find(mb.GetType(), name, 0) != null; }

		// Calls the message; an exception is logged and the frame goes on, as in Unity.
		public static void Call(MonoBehaviour mb, string name)
		{
			var m = Find(mb.GetType(), name, 0);
			if (m == null) return;
			object result = Invoke(mb, m, null);
			if (result is IEnumerator routine && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				Engine.StartCoroutine(mb, routine);
			}
		}

		public static void Send(MonoBehaviour mb, string name, object value)
		{
			var m = Find(mb.GetType(), name, 1) ?? Find(mb.GetType(), name, 0);
			if (m == null) return;
			Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
		}

		public static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
