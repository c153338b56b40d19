// Stands in for the Unity engine: ParticleSystem. Nothing is simulated: the system keeps its settings and never plays.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool playOnAwake { get; set; } = true;

		public bool loop { get; set; } = true;

		public float startDelay { get; set; }

		public float startSize { get; set; } = 1f;

		public Color startColor { get; set; } = Color.white;

		public bool isPlaying { get { return false; } }

		public bool isStopped { get { return true; } }

		public bool isPaused { get { return false; } }

		public void Play() { }

		public void Play(bool withChildren) { }

		public void Stop() { }

		public void Stop(bool withChildren) { }

		public void Pause() { }

		public void Pause(bool withChildren) { }

		public void Clear() { }

		public void Clear(bool withChildren) { }
	}
}
