// Stand-in for Unity's Resources (UnityEngine): loads data assets, texts, placeholder art and prefab descriptions from the Resources folder next to the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		internal static void Clear()
		{
			cache.Clear();
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type type)
		{
			// Art never comes from disk. Any path, whether or not an asset exists there, gives a
			// new blank object. Unity returns null when the asset is missing.
			if (typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type))
			{
				Object art = Placeholder(type, path.Substring(path.LastIndexOf('/') + 1));
				if (art is Sprite sprite)
				{
					sprite.loadedPath = path;
				}
				return art;
			}
			string json = Path.Combine(Root, path + ".json");
			string txt = Path.Combine(Root, path + ".txt");
			if (type == typeof(TextAsset) || (type == typeof(Object) && !File.Exists(json)))
			{
				string file = File.Exists(json) ? json : txt;
				return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
			}
			if (!File.Exists(json))
			{
				return null;
			}
			string key = type.FullName + ":" + path;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (!cache.TryGetValue(key, out Object so))
				{
					so = ScriptableObject.CreateInstance(type);
					so.name = Path.GetFileName(path);
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
					{
						JsonMap.Fill(so, doc.RootElement, null);
					}
					cache[key] = so;
				}
				return so;
			}
			if (!cache.TryGetValue("prefab:" + path, out Object prefab))
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(json), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
				{
					prefab = Builder.BuildTemplate(doc.RootElement);
				}
				cache["prefab:" + path] = prefab;
			}
			GameObject g = (GameObject)prefab;
			if (type == typeof(GameObject) || type == typeof(Object))
			{
				return g;
			}
			return typeof(Component).IsAssignableFrom(type) || type.IsInterface ? g.GetComponent(type) : null;
		}

		// Missing art: a blank object named after the asset.
		internal static Object Placeholder(Type type, string name)
		{
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

	}
}
