// Stands in for the Unity engine: ISerializationCallbackReceiver, and the immediate-mode GUI (nothing is drawn).
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}

	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class GUI
	{
		/// <summary>
		/// Draws nothing here, unlike Unity.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}
}
