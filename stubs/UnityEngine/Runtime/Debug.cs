// Stands in for the Unity engine: Debug. What it logs goes to the host's output.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Where the log goes; the host prints it.</summary>
		public static Action<LogType, string> Output = (type, message) => Console.WriteLine(message);

		/// <summary>
		/// Always true in this stub, unlike Unity, where a release player gives false.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Output(LogType.Log, Convert.ToString(message)); }

		public static void Log(object message, Object context) { Log(message); }

		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

		public static void LogWarning(object message) { Output(LogType.Warning, Convert.ToString(message)); }

		public static void LogWarning(object message, Object context) { LogWarning(message); }

		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }

		public static void LogError(object message) { Output(LogType.Error, Convert.ToString(message)); }

		public static void LogError(object message, Object context) { LogError(message); }

		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

		public static void LogException(Exception exception) { Output(LogType.Exception, exception.ToString()); }

		public static void LogException(Exception exception, Object context) { LogException(exception); }

		public static void Assert(bool condition) { if (!condition) Output(LogType.Assert, "Assertion failed"); }

		public static void Assert(bool condition, object message) { if (!condition) Output(LogType.Assert, Convert.ToString(message)); }

		/// <summary>
		/// This method, the DrawRay overloads and Break do nothing here, unlike Unity, which draws
		/// in the Scene view or pauses the editor.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		public static void Break() { }
	}
}
