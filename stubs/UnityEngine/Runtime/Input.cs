// Stands in for the Unity engine: Input. It answers the touches the host gives: a tap touches down for one frame and
// lifts on the next.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public Vector2 deltaPosition { get; set; }

		public float deltaTime { get; set; }

		public int tapCount { get; set; }

		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly Queue<Vector2> taps = new Queue<Vector2>();
		static Touch[] current = new Touch[0];
		static Vector2? lifting;

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		public static int touchCount { get { return current.Length; } }

		public static Touch GetTouch(int index) { return current[index]; }

		public static Vector3 mousePosition { get; private set; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Ended; }

		public static bool GetMouseButton(int button) { return button == 0 && current.Length > 0; }

		public static bool GetKey(KeyCode key) { return false; }

		public static bool GetKeyDown(KeyCode key) { return false; }

		public static bool GetKeyUp(KeyCode key) { return false; }

		/// <summary>The host's tap at a screen position: down on the next frame, up on the frame after.</summary>
		public static void Tap(Vector2 screenPosition) { taps.Enqueue(screenPosition); }

		internal static void NextFrame()
		{
			if (lifting.HasValue)
			{
				current = new[] { new Touch { fingerId = 0, position = lifting.Value, phase = TouchPhase.Ended, tapCount = 1 } };
				lifting = null;
			}
			else if (taps.Count > 0)
			{
				var p = taps.Dequeue();
				current = new[] { new Touch { fingerId = 0, position = p, phase = TouchPhase.Began, tapCount = 1 } };
				lifting = p;
			}
			else current = new Touch[0];
			if (current.Length > 0) mousePosition = current[0].position;
		}

		internal static void Reset()
		{
			taps.Clear();
			current = new Touch[0];
			lifting = null;
		}
	}
}
