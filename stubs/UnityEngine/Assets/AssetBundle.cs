// Stands in for the Unity engine: AssetBundle. A stand-in bundle is the bytes "UnityFS" (the header the code checks)
// followed by an optional text: its assets are blank, but for a TextAsset, which holds that text; the lines of the text name
// the assets of a bundle of several (LoadAllAssets).
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static readonly byte[] Head = Encoding.ASCII.GetBytes("UnityFS");
		string payload = "";

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			if (binary == null || binary.Length < Head.Length || !binary.Take(Head.Length).SequenceEqual(Head)) return null;
			return new AssetBundle { payload = Encoding.UTF8.GetString(binary, Head.Length, binary.Length - Head.Length) };
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary), done = true };
		}

		public Object LoadAsset(string name)
		{
			if (name == "AssetBundleManifest") return new AssetBundleManifest(payload.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries));
			return LoadAsset(name, typeof(GameObject));
		}

		public Object LoadAsset(string name, System.Type type)
		{
			if (type == typeof(TextAsset)) return new TextAsset(payload) { name = name };
			bool isComponent = typeof(Component).IsAssignableFrom(type);
			var asset = Blank.Asset(isComponent ? typeof(GameObject) : type, name);
			return isComponent ? ((GameObject)asset).GetComponent(type) : asset;
		}

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		/// <summary>The bundle's assets: a TextAsset holding its text; of another type, a blank one named by each line of the text
		/// (a bundle of several assets lists their names), or one when it has no text.</summary>
		public T[] LoadAllAssets<T>() where T : Object
		{
			var names = typeof(T) == typeof(TextAsset) ? new string[0] : payload.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (names.Length == 0) return new[] { LoadAsset<T>(name) };
			return names.Select(n => LoadAsset<T>(n.Trim())).ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public sealed class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public sealed class AssetBundleManifest : Object
	{
		readonly string[] bundles;

		internal AssetBundleManifest(string[] bundles) { this.bundles = bundles; }

		public string[] GetAllAssetBundles() { return (string[])bundles.Clone(); }
	}
}
