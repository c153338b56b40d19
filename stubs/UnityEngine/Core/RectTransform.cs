// Stands in for the Unity engine: RectTransform (every blank object carries one, as UI objects do).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		Vector2 sizeDeltaValue = new Vector2(100f, 100f);

		RectTransform() { }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaValue; }
			set { sizeDeltaValue = value; }
		}

		/// <summary>
		/// Uses sizeDelta and pivot only; Unity also spreads it by the anchors over the parent's
		/// rect.
		/// </summary>
		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDeltaValue.x, -pivot.y * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y); }
		}
	}
}
