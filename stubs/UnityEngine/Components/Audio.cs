// Stands in for the Unity engine: AudioSource, AudioMixer, AudioMixerGroup. Nothing is heard: a source keeps
// its settings, and it is never playing.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }

	public class AudioSource : Behaviour
	{
		float volumeValue = 1f;

		public AudioClip clip { get; set; }

		public float volume
		{
			get { return volumeValue; }
			set { volumeValue = Mathf.Clamp01(value); }
		}

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool playOnAwake { get; set; } = true;

		public AudioMixerGroup outputAudioMixerGroup { get; set; }

		public bool isPlaying { get { return false; } }

		public float time { get; set; }

		public void Play() { }

		public void PlayDelayed(float delay) { }

		public void PlayOneShot(AudioClip clip) { }

		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		public void Stop() { }

		public void Pause() { }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

		internal AudioMixer() { }

		// the mixer holds the group the code asks for: a blank one, made on first ask
		public AudioMixerGroup[] FindMatchingGroups(string subPath)
		{
			subPath = subPath ?? "";
			if (!groups.TryGetValue(subPath, out var g))
			{
				g = new AudioMixerGroup { name = subPath.Length == 0 ? "Master" : subPath.Substring(subPath.LastIndexOf('/') + 1), mixer = this };
				groups[subPath] = g;
			}
			return new[] { g };
		}
	}

	public class AudioMixerGroup : Object
	{
		internal AudioMixer mixer;

		internal AudioMixerGroup() { }

		public AudioMixer audioMixer
		{
			get
			{
				if (mixer == null) mixer = new AudioMixer { name = name };
				return mixer;
			}
		}
	}
}
