// Stands in for the Unity engine: Application. Its data folders are one folder of this machine: the setting GAME_DATA_PATH
// (by default a folder under the user's local application data).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17,
	}

	public static class Application
	{
		/// <summary>The player runs on this machine: Linux.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static bool isEditor { get { return false; } }

		public static bool isPlaying { get { return true; } }

		public static int targetFrameRate { get; set; } = -1;

		public static string persistentDataPath
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "QuarotorGame");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath
		{
			get
			{
				var path = Path.Combine(persistentDataPath, "Cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>Set when the code asks the player to quit; the host stops.</summary>
		public static bool quitRequested { get; internal set; }

		public static void Quit()
		{
			quitRequested = true;
			StandIn.Engine.Broadcast("OnApplicationQuit", null);
		}

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
	}
}
