using UnityEngine;

namespace Host
{
	/// <summary>
	/// The loading screen prefab the code loads from Resources on its way into combat (LoadingView): its base panel carries
	/// its animator and the handler of the animator's events, as the prefab does, so the clips' events reach the handler.
	/// </summary>
	static class LoadingScreen
	{
		const string Path = "Prefabs/Common/View/LoadingView";

		public static void Prepare()
		{
			var prefab = Resources.Load<GameObject>(Path);
			var panel = prefab.transform.Find("Canvas/basePanel").gameObject;
			if (panel.GetComponents<LoadingViewAnimEventHandler>().Length > 0) return;
			panel.AddComponent<LoadingViewAnimEventHandler>();
			panel.AddComponent<Animator>();
			prefab.transform.Find("Canvas").gameObject.AddComponent<Canvas>();
		}
	}
}
