// Stands in for the Unity engine: Canvas (keeps its settings; nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// Independent of sortingLayerName in this stub, so setting one leaves the other unchanged; in
	/// Unity both name one sorting layer.
	/// </summary>
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		Canvas() { }

		public RenderMode renderMode { get; set; }

		public Camera worldCamera { get; set; }

		public float planeDistance { get; set; } = 100f;

		public float scaleFactor { get; set; } = 1f;

		public float referencePixelsPerUnit { get; set; } = 100f;

		public bool pixelPerfect { get; set; }

		public bool overrideSorting { get; set; }

		public int sortingOrder { get; set; }

		public int sortingLayerID { get; set; }

		public string sortingLayerName { get; set; } = "Default";

		public int targetDisplay { get; set; }

		public bool isRootCanvas { get { return ParentCanvas() == null; } }

		public Canvas rootCanvas
		{
			get
			{
				var c = this;
				for (var p = c.ParentCanvas(); p != null; p = p.ParentCanvas()) c = p;
				return c;
			}
		}

		Canvas ParentCanvas()
		{
			for (var t = transform.parent; t != null; t = t.parent)
			{
				var c = (Canvas)t.gameObject.FindComponent(typeof(Canvas));
				if (c != null && c.enabled) return c;
			}
			return null;
		}

		// nearest enabled canvas of the object or its parents, as a Graphic finds it
		internal static Canvas Of(GameObject go)
		{
			for (var t = go == null ? null : go.transform; t != null; t = t.parent)
			{
				var c = (Canvas)t.gameObject.FindComponent(typeof(Canvas));
				if (c != null && c.isActiveAndEnabled) return c;
			}
			return null;
		}
	}
}
