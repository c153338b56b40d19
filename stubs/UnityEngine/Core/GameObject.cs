// Stands in for the Unity engine: GameObject. A blank placeholder: a component asked of it is added on first ask (a blank
// prefab asked for a script whose clips call it back, as AnimationEvents.tsv lists, also gets the Animator playing them).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		readonly Transform transformValue;

		public string tag { get; set; }
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			tag = "Untagged";
			isAsset = asset;
			transformValue = (Transform)Component.Create(typeof(RectTransform), this);
			components.Add(transformValue);
			if (!asset) Engine.AddRoot(this);
		}

		public Transform transform { get { return transformValue; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Gives the active scene for every object, assets and DontDestroyOnLoad objects included;
		/// Unity gives the scene the object belongs to.
		/// </summary>
		public Scene scene { get { return SceneManager.GetActiveScene(); } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfValue || isAsset) return false;
				var p = transformValue.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public bool isStatic { get; set; }

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.ActiveChanged(this, now);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (destroyed) return null;
			if (typeof(Transform).IsAssignableFrom(componentType)) return transformValue;
			var c = Component.Create(componentType, this);
			components.Add(c);
			Blank.FillSerializedFields(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			var c = FindComponent(type);
			if (c == null && Blank.CanAdd(type) && !destroyed)
			{
				c = AddComponent(type);
				if (isAsset && FindComponent(typeof(Animator)) == null && Animator.HasClipEvents(type)) AddComponent(typeof(Animator));
			}
			return c;
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		}

		internal Component FindComponent(Type type)
		{
			foreach (var c in components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponents<T>());
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var c = ComponentsInChildren(type, includeInactive).FirstOrDefault();
			if (c == null && Blank.CanAdd(type) && !destroyed) c = AddComponent(type);
			return c;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return ComponentsInChildren(type, includeInactive).ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			results.AddRange(GetComponentsInChildren<T>(includeInactive));
		}

		public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

		internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (destroyed) yield break;
			if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
			foreach (var c in components.ToArray())
			{
				if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
			foreach (var child in transformValue.children.ToArray())
			{
				if (!includeInactive && !child.gameObject.activeSelf) continue;
				foreach (var c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
			}
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component GetComponentInParent(Type type)
		{
			for (var t = transformValue; t != null; t = t.parent)
			{
				var c = t.gameObject.FindComponent(type);
				if (c != null) return c;
			}
			// When no object up the chain holds the type, an addable component is added to this
			// object itself, not to a parent; Unity returns null.
			return Blank.CanAdd(type) && !destroyed ? AddComponent(type) : null;
		}

		/// <summary>
		/// includeInactive is ignored, so components of inactive parents are always included; Unity
		/// leaves them out when it is false.
		/// </summary>
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transformValue; t != null; t = t.parent) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>
		/// The options argument is ignored, so a message that no component receives passes
		/// silently; Unity logs an error for it under RequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (var c in components.ToArray())
			{
				if (c is MonoBehaviour mb) Messages.Send(mb, methodName, value);
			}
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, parameter, options);
			foreach (var child in transformValue.children.ToArray())
			{
				if (child.gameObject.activeInHierarchy) child.gameObject.BroadcastMessage(methodName, parameter, options);
			}
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			GameObject found = null;
			if (slash < 0)
			{
				found = Engine.SceneObjects().FirstOrDefault(g => g.name == first && g.activeInHierarchy);
			}
			else
			{
				var root = Engine.Roots().FirstOrDefault(g => g.name == first && g.activeInHierarchy);
				if (root != null) found = root.transform.Find(path.Substring(slash + 1)).gameObject;
			}
			if (found != null) return found;
			// a scene object that the code looks up is there: a blank one, made on first look-up
			var made = new GameObject(first);
			return slash < 0 ? made : made.transform.Find(path.Substring(slash + 1)).gameObject;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		/// <summary>
		/// A tag that is not defined gives null here, and any string works as a tag; Unity throws
		/// for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return Engine.SceneObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		/// <summary>
		/// Makes an empty object named after the type; Unity's primitive also carries a mesh, a
		/// renderer and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
