// Stands in for the Unity engine: UnityEngine.UI GraphicRaycaster (keeps its settings; nothing is hit, as nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity's, this stub overrides no Raycast, so nothing is hit.
	/// </summary>
	public class GraphicRaycaster : BaseRaycaster
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }

		protected GraphicRaycaster() { }

		public bool ignoreReversedGraphics { get; set; } = true;

		public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;
	}
}
