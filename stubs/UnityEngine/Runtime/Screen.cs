// Stands in for the Unity engine: Screen, QualitySettings (a fixed landscape screen; nothing is drawn).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1136; } }

		public static int height { get { return 640; } }

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
