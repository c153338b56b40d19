// Stands in for the Unity editor: UnityEventTools, with which a scene or prefab is given its events' persistent listeners
// (the host builds the scenes' objects as the editor would).
using UnityEngine.Events;

namespace UnityEditor.Events
{
	public static class UnityEventTools
	{
		public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
		{
			unityEvent.AddPersistentCall((UnityEngine.Object)call.Target, call.Method);
		}
	}
}
