// Stands in for the Unity engine: Animator, AnimatorStateInfo, AnimatorClipInfo. Nothing plays: parameters keep the values
// set, Play and CrossFade record the state, and a state is over at once (normalizedTime 1, length 0).
// The events that the project's clips call when they end are read from AnimationEvents.tsv beside the program (the
// project's src/Assets/Animations/AnimationEvents.tsv), a row a clip event: the class of a script on the animated object,
// the state played (or "parameter=value" set, or a trigger's name, or "Entry" for the default state the Animator enters
// when it becomes active), the method, and optionally the clip's length in seconds. When that state starts, the method is
// sent to the object on the next frame (the clip being over at once), or once its length has passed, as the clip's event
// would.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		const string BaseLayer = "Base Layer";
		static readonly Dictionary<int, string> knownNames = new Dictionary<int, string>();
		static readonly uint[] crcTable = MakeCrcTable();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

		static List<string[]> events;

		public float speed { get; set; } = 1f;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// Unity's hash of a state or parameter name: the CRC-32 of the name
		public static int StringToHash(string name)
		{
			if (string.IsNullOrEmpty(name)) return 0;
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name)) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			int hash = (int)(crc ^ 0xFFFFFFFFu);
			lock (knownNames) knownNames[hash] = name;
			return hash;
		}

		static uint[] MakeCrcTable()
		{
			var table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			return table;
		}

		static string NameOf(int hash)
		{
			lock (knownNames) return knownNames.TryGetValue(hash, out var n) ? n : null;
		}

		T Get<T>(int id)
		{
			return parameters.TryGetValue(id, out var v) && v is T t ? t : default(T);
		}

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

		public void SetBool(int id, bool value)
		{
			parameters[id] = value;
			SendEvents(NameOf(id) + "=" + (value ? "true" : "false"));
		}

		public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }

		public bool GetBool(int id) { return Get<bool>(id); }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }

		public void SetInteger(int id, int value)
		{
			parameters[id] = value;
			SendEvents(NameOf(id) + "=" + value);
		}

		public int GetInteger(string name) { return Get<int>(StringToHash(name)); }

		public int GetInteger(int id) { return Get<int>(id); }

		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }

		public void SetFloat(int id, float value) { parameters[id] = value; }

		public float GetFloat(string name) { return Get<float>(StringToHash(name)); }

		public float GetFloat(int id) { return Get<float>(id); }

		// a trigger stays set until reset: no transition consumes it
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }

		public void SetTrigger(int id)
		{
			parameters[id] = true;
			SendEvents(NameOf(id));
		}

		public void ResetTrigger(string name) { parameters[StringToHash(name)] = false; }

		public void ResetTrigger(int id) { parameters[id] = false; }

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Enter(stateName, StringToHash(stateName), layer);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Enter(NameOf(stateNameHash), stateNameHash, layer);
		}

		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
		{
			Play(stateName, layer);
		}

		public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity, float normalizedTransitionTime = 0f)
		{
			Play(stateHashName, layer);
		}

		void Enter(string stateName, int hash, int layer)
		{
			if (layer < 0) layer = 0;
			var info = new AnimatorStateInfo { name = stateName ?? "", fullPath = hash, shortName = hash, normalized = 1f };
			if (stateName != null)
			{
				int dot = stateName.LastIndexOf('.');
				if (dot >= 0) info.shortName = StringToHash(info.name = stateName.Substring(dot + 1));
				else info.fullPath = StringToHash((layer == 0 ? BaseLayer : "Layer " + layer) + "." + stateName);
			}
			states[layer] = info;
			SendEvents(info.name);
		}

		internal override void EngineEnabled() { SendEvents("Entry"); }

		// the events of the clip that starts: sent on the next frame, the clip being over at once, or after its listed length
		void SendEvents(string key)
		{
			if (key == null || gameObject == null) return;
			if (events == null) events = LoadEvents();
			foreach (var row in events)
			{
				if (row[1] != key) continue;
				foreach (var c in gameObject.GetComponents<MonoBehaviour>())
				{
					if (c.GetType().Name != row[0]) continue;
					var target = c;
					string method = row[2];
					float end = Time.time + (row.Length > 3 ? float.Parse(row[3], System.Globalization.CultureInfo.InvariantCulture) : 0f);
					Action send = null;
					send = () =>
					{
						if (Time.time < end) StandIn.Engine.NextFrame(send);
						else if (target != null && target.gameObject.activeInHierarchy) target.SendMessage(method);
					};
					StandIn.Engine.NextFrame(send);
				}
			}
		}

		// whether a script of that class has clips whose events are listed (its prefab is animated)
		internal static bool HasClipEvents(Type type)
		{
			if (events == null) events = LoadEvents();
			return events.Exists(row => row[0] == type.Name);
		}

		static List<string[]> LoadEvents()
		{
			var list = new List<string[]>();
			var file = Path.Combine(AppContext.BaseDirectory, "AnimationEvents.tsv");
			if (!File.Exists(file)) return list;
			foreach (var line in File.ReadAllLines(file))
			{
				if (line.StartsWith("#")) continue;
				var cols = line.Split('\t');
				if (cols.Length >= 3) list.Add(cols);
			}
			return list;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return states.TryGetValue(layerIndex, out var info) ? info : new AnimatorStateInfo { name = "", normalized = 1f };
		}

		// the clip of the current state: a blank one named after the state
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			string n = GetCurrentAnimatorStateInfo(layerIndex).name;
			if (!clips.TryGetValue(n, out var clip)) clips[n] = clip = new AnimationClip { name = n };
			return new[] { new AnimatorClipInfo(clip, 1f) };
		}

		public void Stop() { }
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		internal int fullPath;
		internal int shortName;
		internal float normalized;

		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == fullPath || h == shortName;
		}

		public int fullPathHash { get { return fullPath; } }

		public int shortNameHash { get { return shortName; } }

		public float normalizedTime { get { return normalized; } }

		public float length { get { return 0f; } }
	}

	public struct AnimatorClipInfo
	{
		readonly AnimationClip clipValue;
		readonly float weightValue;

		internal AnimatorClipInfo(AnimationClip clip, float weight)
		{
			clipValue = clip;
			weightValue = weight;
		}

		public AnimationClip clip { get { return clipValue; } }

		public float weight { get { return weightValue; } }
	}
}
