// Stands in for the Unity engine: Resources. A prefab is a blank object carrying the component asked for; a sprite, clip
// or material is blank; a TextAsset is the real file under src/Assets/Resources/ (copied beside the build), or null.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		/// <summary>Where the Resources files are: the folder "Resources" beside the running program.</summary>
		public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			if (systemTypeInstance == typeof(Object)) systemTypeInstance = FindTextFile(path) != null ? typeof(TextAsset) : typeof(GameObject);
			if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
			bool isComponent = typeof(Component).IsAssignableFrom(systemTypeInstance);
			string key = (isComponent ? typeof(GameObject) : systemTypeInstance).FullName + ":" + path;
			if (!loaded.TryGetValue(key, out var asset) || asset == null)
			{
				asset = Blank.Asset(isComponent ? typeof(GameObject) : systemTypeInstance, Path.GetFileName(path));
				if (asset == null) return null;
				loaded[key] = asset;
			}
			if (isComponent) return ((GameObject)asset).GetComponent(systemTypeInstance);
			return asset;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

		public static Object[] LoadAll(string path) { return new Object[0]; }

		// a resource built into the engine ("Sprites-Default.mat" ...): a blank asset of that type
		public static Object GetBuiltinResource(Type type, string path) { return Load(path, type); }

		static string FindTextFile(string path)
		{
			foreach (var ext in new[] { ".txt", ".json", ".bytes", ".csv", ".tsv", ".xml", ".html", ".htm", ".yaml" })
			{
				var file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		static TextAsset LoadText(string path)
		{
			var file = FindTextFile(path);
			if (file == null) return null;
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }
	}
}
