// Stands in for the Unity engine: Component, Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] static GameObject pendingOwner;
		GameObject owner;

		public Component()
		{
			owner = pendingOwner;
			pendingOwner = null;
		}

		internal static Component Create(Type type, GameObject go)
		{
			pendingOwner = go;
			try
			{
				Component c;
				if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				{
					c = (Component)Activator.CreateInstance(type, true);
				}
				else
				{
					// a script whose only constructors take parameters: made as Unity makes it, without them (the nearest base
					// class's parameterless constructor runs)
					c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
					var b = type.BaseType;
					while (b.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) b = b.BaseType;
					b.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(c, null);
				}
				c.owner = go;
				return c;
			}
			finally
			{
				pendingOwner = null;
			}
		}

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner == null ? null : owner.transform; } }

		public override string name
		{
			get { return owner == null ? base.name : owner.name; }
			// Unity's component name is its object's name. This stub also stores the name on the
			// component itself, and that stored name is what is read back when the component has
			// no object.
			set { if (owner != null) owner.name = value; base.name = value; }
		}

		public string tag
		{
			get { return owner.tag; }
			set { owner.tag = value; }
		}

		public bool CompareTag(string t) { return owner.CompareTag(t); }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }

		public Component GetComponent(string type) { return owner.GetComponent(type); }

		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }

		public void GetComponents<T>(List<T> results) { owner.GetComponents(results); }

		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }

		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }

		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { owner.GetComponentsInChildren(includeInactive, results); }

		public void GetComponentsInChildren<T>(List<T> results) { owner.GetComponentsInChildren(results); }

		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public Component GetComponentInParent(Type type) { return owner.GetComponentInParent(type); }

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return owner.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			owner.BroadcastMessage(methodName, parameter, options);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				StandIn.Engine.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return !destroyed && enabledValue && gameObject != null && gameObject.activeInHierarchy; }
		}

		// an engine behaviour that starts working when it becomes active and enabled (an Animator enters its default state)
		internal virtual void EngineEnabled() { }
	}
}
