// Stands in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent). An event calls the listeners a scene or
// prefab sets (its persistent calls: a method of an object, copied by Instantiate to the object's copy), then those added
// at run time.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	public abstract class UnityEventBase
	{
		readonly List<KeyValuePair<Object, MethodInfo>> persistentCalls = new List<KeyValuePair<Object, MethodInfo>>();

		internal void AddPersistentCall(Object target, MethodInfo method)
		{
			persistentCalls.Add(new KeyValuePair<Object, MethodInfo>(target, method));
		}

		/// <summary>Gives the copy of this event the persistent calls, to the copies of their objects where they were copied.</summary>
		internal void CopyPersistentCalls(UnityEventBase copy, IDictionary<Object, Object> copies)
		{
			foreach (var c in persistentCalls)
			{
				copy.AddPersistentCall(copies.TryGetValue(c.Key, out var target) ? target : c.Key, c.Value);
			}
		}

		protected void InvokePersistentCalls(object[] args)
		{
			foreach (var c in persistentCalls.ToArray())
			{
				if (c.Key != null) c.Value.Invoke(c.Key, c.Value.GetParameters().Length == 0 ? null : args);
			}
		}
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void RemoveListener(UnityAction call) { calls.Remove(call); }

		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke()
		{
			InvokePersistentCalls(null);
			foreach (var c in calls.ToArray()) c();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }

		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke(T0 arg0)
		{
			InvokePersistentCalls(new object[] { arg0 });
			foreach (var c in calls.ToArray()) c(arg0);
		}
	}
}
