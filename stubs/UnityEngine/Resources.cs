// Stand-in for the Unity engine (UnityEngine): Resources and TextAsset. TextAssets are <Host.ResourcesPath>/<path>.json,
// GameObjects are the prefabs registered with Host, and any other asset type is a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string name = Path.GetFileName(path);
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = Host.LoadPrefab(path);
				if (prefab != null) return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
				if (type != typeof(Object)) return null;
			}
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string file = Path.Combine(Host.ResourcesPath, path + ".json");
				return File.Exists(file) ? new TextAsset { name = name, text = File.ReadAllText(file) } : null;
			}
			string key = type.FullName + ":" + path;
			if (!placeholders.TryGetValue(key, out Object o))
			{
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (Exception) { return null; }
				o.name = name;
				placeholders[key] = o;
			}
			return o;
		}
	}
}
