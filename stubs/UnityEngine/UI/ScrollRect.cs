// Stands in for the Unity engine: UnityEngine.UI ScrollRect. The normalized position follows from the content's and the
// view's rects as in Unity; a drag moves the content at once (clamped unless Unrestricted); no inertia is simulated.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Derives the normalized position from the bounds of the view and the content, and moves the
	/// content in response to drag events. Unity's ScrollRect also takes scroll-wheel input through
	/// IScrollHandler; this one does not implement that interface, so scrollSensitivity has no
	/// effect.
	/// </summary>
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		readonly EventSlot<ScrollRectEvent> onValueChangedSlot = new EventSlot<ScrollRectEvent>();
		RectTransform contentValue;
		Vector2 velocityValue;
		Vector2 pointerStart;
		Vector2 contentStart;
		Vector2 prevPosition;
		bool dragging;

		protected ScrollRect() { }

		// the content a scroll view holds: when none is set, its blank child "Content" (made on first ask)
		public RectTransform content
		{
			// Unity's getter returns only the content that was assigned, or null; this one falls
			// back to a child named Content, looked for under the viewport when one is set and
			// otherwise under this object.
			get
			{
				if (contentValue == null && gameObject != null) contentValue = (viewport != null ? viewport : transform).Find("Content") as RectTransform;
				return contentValue;
			}
			set { contentValue = value; }
		}

		public RectTransform viewport { get; set; }

		public bool horizontal { get; set; } = true;

		public bool vertical { get; set; } = true;

		public MovementType movementType { get; set; } = MovementType.Elastic;

		public float elasticity { get; set; } = 0.1f;

		public bool inertia { get; set; } = true;

		public float decelerationRate { get; set; } = 0.135f;

		public float scrollSensitivity { get; set; } = 1f;

		public ScrollRectEvent onValueChanged
		{
			get { return onValueChangedSlot.value; }
			set { onValueChangedSlot.value = value; }
		}

		public Vector2 velocity
		{
			get { return velocityValue; }
			set { velocityValue = value; }
		}

		protected RectTransform viewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return NormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return NormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		public virtual void StopMovement() { velocityValue = Vector2.zero; }

		// the view's and the content's bounds in the view's space; a content smaller than the view counts as the view's size
		void Bounds(out Vector2 viewMin, out Vector2 viewMax, out Vector2 contentMin, out Vector2 contentMax)
		{
			var view = viewRect;
			var r = view.rect;
			viewMin = r.min;
			viewMax = r.max;
			var c = content;
			if (c == null)
			{
				contentMin = contentMax = Vector2.zero;
				return;
			}
			var cr = c.rect;
			contentMin = new Vector2(float.MaxValue, float.MaxValue);
			contentMax = new Vector2(float.MinValue, float.MinValue);
			foreach (var corner in new[] { cr.min, new Vector2(cr.xMin, cr.yMax), cr.max, new Vector2(cr.xMax, cr.yMin) })
			{
				Vector2 p = view.InverseTransformPoint(c.TransformPoint(corner));
				contentMin = new Vector2(Mathf.Min(contentMin.x, p.x), Mathf.Min(contentMin.y, p.y));
				contentMax = new Vector2(Mathf.Max(contentMax.x, p.x), Mathf.Max(contentMax.y, p.y));
			}
			for (int axis = 0; axis < 2; axis++)
			{
				float excess = (viewMax[axis] - viewMin[axis]) - (contentMax[axis] - contentMin[axis]);
				if (excess <= 0f) continue;
				float shift = -excess * (c.pivot[axis] - 0.5f);
				float center = (contentMin[axis] + contentMax[axis]) * 0.5f + shift;
				float half = (viewMax[axis] - viewMin[axis]) * 0.5f;
				contentMin[axis] = center - half;
				contentMax[axis] = center + half;
			}
		}

		float NormalizedPosition(int axis)
		{
			Bounds(out var viewMin, out var viewMax, out var contentMin, out var contentMax);
			float contentSize = contentMax[axis] - contentMin[axis], viewSize = viewMax[axis] - viewMin[axis];
			if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize)) return viewMin[axis] > contentMin[axis] ? 1f : 0f;
			return (viewMin[axis] - contentMin[axis]) / (contentSize - viewSize);
		}

		protected virtual void SetNormalizedPosition(float value, int axis)
		{
			var c = content;
			if (c == null) return;
			Bounds(out var viewMin, out var viewMax, out var contentMin, out var contentMax);
			float hidden = (contentMax[axis] - contentMin[axis]) - (viewMax[axis] - viewMin[axis]);
			float contentMinPosition = viewMin[axis] - value * hidden;
			var local = c.localPosition;
			float moved = local[axis] + contentMinPosition - contentMin[axis];
			if (Mathf.Abs(local[axis] - moved) > 0.01f)
			{
				local[axis] = moved;
				c.localPosition = local;
				velocityValue[axis] = 0f;
			}
		}

		// how far the content would have to move back to stay within the view, after moving it by delta
		Vector2 CalculateOffset(Vector2 delta)
		{
			var offset = Vector2.zero;
			if (movementType == MovementType.Unrestricted) return offset;
			Bounds(out var viewMin, out var viewMax, out var min, out var max);
			if (horizontal)
			{
				min.x += delta.x;
				max.x += delta.x;
				if (min.x > viewMin.x) offset.x = viewMin.x - min.x;
				else if (max.x < viewMax.x) offset.x = viewMax.x - max.x;
			}
			if (vertical)
			{
				min.y += delta.y;
				max.y += delta.y;
				if (max.y < viewMax.y) offset.y = viewMax.y - max.y;
				else if (min.y > viewMin.y) offset.y = viewMin.y - min.y;
			}
			return offset;
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			var c = content;
			if (!horizontal) position.x = c.anchoredPosition.x;
			if (!vertical) position.y = c.anchoredPosition.y;
			if (position != c.anchoredPosition) c.anchoredPosition = position;
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			velocityValue = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
			// The press is kept in screen pixels and later added to anchoredPosition unchanged,
			// whereas Unity first converts it into the view's local space, so here the content
			// moves one unit per pixel whatever the canvas scale.
			pointerStart = eventData.position;
			contentStart = content.anchoredPosition;
			dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
			var position = contentStart + (eventData.position - pointerStart);
			position += CalculateOffset(position - content.anchoredPosition);
			SetContentAnchoredPosition(position);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			dragging = false;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (contentValue != null) prevPosition = contentValue.anchoredPosition;
		}

		protected override void OnDisable()
		{
			dragging = false;
			velocityValue = Vector2.zero;
			base.OnDisable();
		}

		// as Unity, tells onValueChanged once a frame when the content has moved
		protected virtual void LateUpdate()
		{
			if (contentValue == null) return;
			var p = contentValue.anchoredPosition;
			// Unity also fires when the view's or the content's bounds change while the position
			// stays the same; here only a change in anchoredPosition fires.
			if (p == prevPosition) return;
			prevPosition = p;
			onValueChangedSlot.value.Invoke(normalizedPosition);
		}
	}
}
