// Stands in for the Unity engine: the EventSystem's pointer input and the touch the physics sees. A tap on an object is
// delivered as Unity's EventSystem delivers a touch: on the next frame pointer enter (to the object and its parents) and
// pointer down (to the first object up the hierarchy that handles it), on the frame after pointer up and click (to the
// pressed object) and pointer exit; Input answers the same touch at the object's screen position. While the finger is down
// and lifting, the touch lies on the tapped object: with no geometry, a physics query hits the colliders of the objects
// under it (the object, its children, and the objects beside its parents, as the flick area beside the hex map that holds
// a chip), and the first of them with a collider gets OnMouseDown, then OnMouseUp and OnMouseUpAsButton, as Unity sends them.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
	public static class Pointer
	{
		const int IgnoreRaycastLayer = 2;
		static GameObject touched;

		public static void Tap(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 };
			var cam = Camera.main;
			Vector2 position = cam != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
			data.position = position;
			data.pressPosition = position;
			Input.Tap(position);
			touched = target;
			Engine.NextFrame(() =>
			{
				if (target == null) return;
				var mouse = MouseTarget();
				if (mouse != null) SendMouse(mouse, "OnMouseDown");
				for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
				data.pointerEnter = target;
				var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
				if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
				data.pointerPress = pressed;
				Engine.NextFrame(() =>
				{
					if (mouse != null)
					{
						SendMouse(mouse, "OnMouseUp");
						if (mouse == MouseTarget()) SendMouse(mouse, "OnMouseUpAsButton");
					}
					if (pressed != null)
					{
						ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
						if (target != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
						{
							ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
						}
					}
					if (target == null) return;
					for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
				});
			});
		}

		/// <summary>The enabled colliders of that kind under the touch on the layers of the mask, nearest first; none between touches.</summary>
		internal static T[] Hits<T>(int layerMask) where T : Component
		{
			return UnderTouch().Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.GetComponents<T>()).Where(Enabled).ToArray();
		}

		// the active objects under the touch while the finger is down or lifting: the touched object and its children, then
		// the objects beside each of its parents (not the scene's roots)
		static IEnumerable<GameObject> UnderTouch()
		{
			if (touched == null || Input.touchCount == 0) return new GameObject[0];
			var under = new List<GameObject>(touched.GetComponentsInChildren<Transform>().Select(t => t.gameObject));
			for (var t = touched.transform.parent; t != null && t.parent != null; t = t.parent)
			{
				under.AddRange(t.parent.children.Where(s => s != t).Select(s => s.gameObject));
			}
			return under.Where(g => g != null && g.activeInHierarchy);
		}

		static bool Enabled(Component c)
		{
			return c is Collider collider ? collider.enabled : !(c is Behaviour b) || b.enabled;
		}

		// the object Unity sends the mouse messages to: the nearest under the touch with an enabled collider
		static GameObject MouseTarget()
		{
			return UnderTouch().FirstOrDefault(g => g.layer != IgnoreRaycastLayer && (g.GetComponents<Collider>().Any(Enabled) || g.GetComponents<Collider2D>().Any(Enabled)));
		}

		static void SendMouse(GameObject go, string message)
		{
			foreach (var mb in go.GetComponents<MonoBehaviour>()) Messages.Call(mb, message);
		}
	}
}
