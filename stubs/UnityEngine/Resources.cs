// Stand-in for Unity's Resources: text files from the build output, prefabs registered by the host, blank placeholders otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				return LoadText(path) as T;
			}
			if (typeof(T) == typeof(GameObject) && prefabs.TryGetValue(path, out GameObject prefab))
			{
				return prefab as T;
			}
			// A missing asset gives a blank placeholder named after its path and cached per type
			// and path (sprites sized 100 by 100), unlike Unity, which returns null.
			if (!placeholders.TryGetValue((typeof(T), path), out Object placeholder))
			{
				placeholder = CreatePlaceholder(typeof(T), path);
				placeholders[(typeof(T), path)] = placeholder;
			}
			return (T)placeholder;
		}

		private static TextAsset LoadText(string path)
		{
			string file = new[] { ".txt", ".json", ".xml", ".bytes" }
				.Select(ext => Path.Combine(AppContext.BaseDirectory, "Resources", path + ext))
				.FirstOrDefault(File.Exists);
			return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}

		private static Object CreatePlaceholder(Type type, string path)
		{
			if (type == typeof(GameObject))
			{
				GameObject placeholder = new GameObject(path);
				EngineHost.MakeAsset(placeholder);
				return placeholder;
			}
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = path;
			if (asset is Sprite sprite)
			{
				sprite.rect = new Rect(0, 0, 100, 100);
			}
			return asset;
		}
	}
}
