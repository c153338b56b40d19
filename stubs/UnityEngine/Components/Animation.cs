// Stands in for the Unity engine: Animation (the legacy one). Nothing plays: a clip asked to play is over at once.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }

		public bool isPlaying { get { return false; } }

		public bool IsPlaying(string name) { return false; }

		public bool Play() { return clip != null; }

		public bool Play(string animation) { return !string.IsNullOrEmpty(animation); }

		public void CrossFade(string animation) { }

		public void CrossFade(string animation, float fadeLength) { }

		public void Stop() { }
	}
}
