// Stands in for the Unity engine: UnityEngine.SceneManagement. A scene opens as the host's scene table builds it.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;

		public string name { get { return sceneName; } }

		public string path { get { return "Assets/Scenes/" + sceneName + ".unity"; } }

		/// <summary>
		/// Always -1 in this stub, unlike Unity, which gives the scene's index in the build
		/// settings.
		/// </summary>
		public int buildIndex { get { return -1; } }

		public bool isLoaded { get { return sceneName == Engine.ActiveScene; } }

		public bool IsValid() { return !string.IsNullOrEmpty(sceneName); }

		public GameObject[] GetRootGameObjects() { return System.Linq.Enumerable.ToArray(Engine.Roots()); }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { sceneName = Engine.ActiveScene }; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		/// <summary>
		/// The mode is ignored: Additive also replaces the open scene here, unlike Unity, which
		/// keeps it.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.LoadScene(sceneName, null); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Engine.LoadScene(sceneName, op);
			return op;
		}

		internal static void RaiseSceneLoaded(Scene scene)
		{
			var handler = sceneLoaded;
			if (handler != null) handler(scene, LoadSceneMode.Single);
		}
	}
}
