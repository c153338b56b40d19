// Stands in for the Unity engine: Time. Game time advances a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		static float levelLoadTime;

		public static float deltaTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; }

		public static float time { get; private set; }

		public static float unscaledTime { get; private set; }

		public static float realtimeSinceStartup { get; private set; }

		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }

		public static int frameCount { get; private set; }

		public static float timeScale { get; set; } = 1f;

		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * timeScale;
			time += deltaTime;
			unscaledTime += step;
			// Advances by the fixed step here, unlike Unity, where it follows the real clock.
			realtimeSinceStartup += step;
			frameCount++;
		}

		internal static void SceneOpened() { levelLoadTime = time; }

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
