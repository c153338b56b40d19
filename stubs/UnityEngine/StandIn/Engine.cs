// Stands in for the Unity engine: the player loop. Runs frames in Unity's order (Awake/OnEnable on activation, Start before
// the first Update, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy), opens scenes from the host's scene table,
// and advances time by a fixed step.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> nextFrame = new List<Action>();
		static string pendingScene;
		static AsyncOperation pendingSceneOperation;
		static int requestsInFlight;
		static readonly ConcurrentQueue<Action> requestsEnded = new ConcurrentQueue<Action>();

		/// <summary>The scene table: scene name -> what builds that scene's objects. The host fills it.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		/// <summary>Seconds of game time a frame takes.</summary>
		public const float TimeStep = 1f / 30f;

		/// <summary>Called with the name of each scene as it opens.</summary>
		public static event Action<string> SceneOpened;

		public static string ActiveScene { get; private set; } = "";

		/// <summary>No request in flight, no scene waiting to open and nothing waiting for the next frame (a tap, a clip's event).</summary>
		public static bool IsIdle { get { return Volatile.Read(ref requestsInFlight) == 0 && pendingScene == null && nextFrame.Count == 0; } }

		/// <summary>Runs the action at the start of the next frame.</summary>
		internal static void NextFrame(Action action) { nextFrame.Add(action); }

		internal static void RequestStarted() { Interlocked.Increment(ref requestsInFlight); }

		/// <summary>A request's end (from its thread), made known at the start of the next frame: Unity changes a request's
		/// state between frames, so the code sees it the same all through a frame.</summary>
		internal static void RequestEnded(Action end) { requestsEnded.Enqueue(end); }

		public static void RunFrame()
		{
			// while a request is in flight, game time keeps pace with real time, so the code's time-outs mean seconds
			if (Volatile.Read(ref requestsInFlight) > 0) Thread.Sleep((int)(TimeStep * 1000));
			Time.Advance(TimeStep);
			Input.NextFrame();
			while (requestsEnded.TryDequeue(out var end))
			{
				end();
				Interlocked.Decrement(ref requestsInFlight);
			}
			if (pendingScene != null) OpenPendingScene();
			RunStarts();
			var later = nextFrame.ToArray();
			nextFrame.Clear();
			foreach (var a in later) a();
			foreach (var mb in behaviours.ToArray())
			{
				if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "Update");
			}
			ResumeCoroutines(false);
			RunInvokes();
			foreach (var mb in behaviours.ToArray())
			{
				if (mb.started && mb.isActiveAndEnabled) Messages.Call(mb, "LateUpdate");
			}
			ResumeCoroutines(true);
			RunDestroyQueue();
		}

		/// <summary>Frames the game must stay idle before RunUntilIdle stops: a second of game time, for what a response or a
		/// finished scene load sets off.</summary>
		public const int IdleFrames = 30;

		/// <summary>Runs frames until the game has stayed idle for IdleFrames frames, or until the limit.</summary>
		public static int RunUntilIdle(int maxFrames)
		{
			int n = 0, idle = 0;
			while (n < maxFrames && idle < IdleFrames)
			{
				RunFrame();
				n++;
				idle = IsIdle ? idle + 1 : 0;
			}
			return n;
		}

		/// <summary>Closes everything: all objects, scenes and time, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (var go in roots.ToArray()) DestroyGameObject(go);
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			nextFrame.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			pendingSceneOperation = null;
			ActiveScene = "";
			SceneOpened = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
		}

		/// <summary>Opens a scene at once, as the player does at its start.</summary>
		public static void OpenScene(string name)
		{
			LoadScene(name, null);
			OpenPendingScene();
		}

		internal static void LoadScene(string name, AsyncOperation op)
		{
			pendingScene = name;
			pendingSceneOperation = op;
		}

		static void OpenPendingScene()
		{
			var op = pendingSceneOperation;
			if (op != null && !op.allowSceneActivation)
			{
				op.progressValue = 0.9f;
				return;
			}
			string name = pendingScene;
			pendingScene = null;
			pendingSceneOperation = null;
			foreach (var go in roots.ToArray())
			{
				if (!go.dontDestroyOnLoad) DestroyGameObject(go);
			}
			ActiveScene = name;
			Time.SceneOpened();
			SceneOpened?.Invoke(name);
			if (Scenes.TryGetValue(name, out var build)) build();
			else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			if (op != null) op.done = true;
			SceneManager.RaiseSceneLoaded(SceneManager.GetActiveScene());
		}

		// ---- objects ----

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go)) roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static int RootIndex(GameObject go) { return roots.IndexOf(go); }

		public static IEnumerable<GameObject> Roots() { return roots.Where(g => !g.destroyed).ToArray(); }

		/// <summary>Every object in the open scenes, parents before children.</summary>
		public static IEnumerable<GameObject> SceneObjects()
		{
			foreach (var root in roots.ToArray())
			{
				foreach (var go in Subtree(root)) yield return go;
			}
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			if (go.destroyed) yield break;
			yield return go;
			foreach (var child in go.transform.children.ToArray())
			{
				foreach (var g in Subtree(child.gameObject)) yield return g;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null)
			{
				if (c is Behaviour b && b.isActiveAndEnabled) b.EngineEnabled();
				return;
			}
			behaviours.Add(mb);
			if (!mb.gameObject.activeInHierarchy) return;
			Awake(mb);
			if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Messages.Call(mb, "OnEnable");
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Messages.Call(mb, "Awake");
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (var c in go.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb == null && active && c is Behaviour b && b.isActiveAndEnabled) b.EngineEnabled();
				if (mb == null || mb.destroyed) continue;
				if (active)
				{
					if (!go.activeInHierarchy) return;
					Awake(mb);
					if (mb.enabled && go.activeInHierarchy && !mb.destroyed) Messages.Call(mb, "OnEnable");
				}
				else
				{
					StopCoroutines(mb, x => true);
					if (mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
				}
			}
			foreach (var child in go.transform.children.ToArray())
			{
				if (child.gameObject.activeSelf && !child.gameObject.destroyed) ActiveChanged(child.gameObject, active);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour) && b.isActiveAndEnabled) b.EngineEnabled();
			var mb = b as MonoBehaviour;
			if (mb == null || mb.gameObject == null || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled)
			{
				Awake(mb);
				Messages.Call(mb, "OnEnable");
			}
			else if (mb.awoken) Messages.Call(mb, "OnDisable");
		}

		static void RunStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var mb in behaviours.ToArray())
				{
					if (mb.started || !mb.awoken || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					any = true;
					Messages.Call(mb, "Start");
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroyQueue()
		{
			var due = destroyQueue.Where(e => e.Value <= Time.time).ToArray();
			destroyQueue.RemoveAll(e => e.Value <= Time.time);
			foreach (var e in due) DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				DestroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.destroyed) return;
			bool active = go.activeInHierarchy;
			foreach (var c in go.components.ToArray()) DestroyComponent(c, active);
			foreach (var child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject);
			var p = go.transform.parent;
			if (p != null) p.children.Remove(go.transform);
			roots.Remove(go);
			go.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (active && mb.awoken && mb.enabled) Messages.Call(mb, "OnDisable");
				if (mb.awoken) Messages.Call(mb, "OnDestroy");
				StopCoroutines(mb, x => true);
				invokes.RemoveAll(i => i.owner == mb);
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		/// <summary>Sends a message with one argument to every script in the scenes (OnApplicationPause, OnApplicationQuit).</summary>
		public static void Broadcast(string message, object value)
		{
			foreach (var mb in behaviours.ToArray())
			{
				if (mb.isActiveAndEnabled) Messages.Send(mb, message, value);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					Finish(c);
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(c);
				return;
			}
			var y = c.routine.Current;
			c.waitFor = y;
			if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
			else if (y is IEnumerator nested) c.waitFor = StartCoroutine(c.owner, nested);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			var y = c.waitFor;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.time >= c.resumeTime;
			if (y is Coroutine nested) return nested.done;
			if (y is AsyncOperation op) return op.isDone;
			return true;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
				{
					Finish(c);
					continue;
				}
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.owner == owner && which(c)) Finish(c);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.owner.destroyed)
				{
					invokes.Remove(i);
					continue;
				}
				if (i.repeat > 0f) i.at += i.repeat;
				else invokes.Remove(i);
				if (i.owner.gameObject.activeInHierarchy) Messages.Call(i.owner, i.method);
			}
		}
	}
}
