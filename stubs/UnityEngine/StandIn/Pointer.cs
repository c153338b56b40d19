// Stands in for the Unity engine: the EventSystem's pointer input. A tap on an object is delivered as Unity's EventSystem
// delivers a touch: on the next frame pointer enter (to the object and its parents) and pointer down (to the first object
// up the hierarchy that handles it), on the frame after pointer up and click (to the pressed object) and pointer exit;
// Input answers the same touch at the object's screen position.
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
	public static class Pointer
	{
		public static void Tap(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left, clickCount = 1 };
			var cam = Camera.main;
			Vector2 position = cam != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
			data.position = position;
			data.pressPosition = position;
			Input.Tap(position);
			Engine.NextFrame(() =>
			{
				if (target == null) return;
				for (var t = target.transform; t != null; t = t.parent) ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
				data.pointerEnter = target;
				var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
				if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
				data.pointerPress = pressed;
				Engine.NextFrame(() =>
				{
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
	}
}
