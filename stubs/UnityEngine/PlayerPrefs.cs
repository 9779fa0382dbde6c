// Stand-in for Unity's PlayerPrefs (UnityEngine): key/value store kept in a JSON file in Application.persistentDataPath, written on Save and on quit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> loaded;

		// Read from the file on first use (and again on Player.Reset).
		static Dictionary<string, object> values
		{
			get
			{
				if (loaded == null)
				{
					Reload();
				}
				return loaded;
			}
		}

		static string FilePath
		{
			// Unity keeps PlayerPrefs in the registry or a platform preferences store, not in a
			// JSON file under persistentDataPath.
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
		}

		// File: {"ints": {...}, "floats": {...}, "strings": {...}}.
		internal static void Reload()
		{
			loaded = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
			{
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				foreach (JsonProperty kind in doc.RootElement.EnumerateObject())
				{
					foreach (JsonProperty p in kind.Value.EnumerateObject())
					{
						loaded[p.Name] = kind.Name == "ints" ? p.Value.GetInt32() : kind.Name == "floats" ? (object)p.Value.GetSingle() : p.Value.GetString();
					}
				}
			}
		}

		public static void Save()
		{
			using (var fs = File.Create(FilePath))
			using (var w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (string kind in new[] { "ints", "floats", "strings" })
				{
					w.WriteStartObject(kind);
					foreach (var kv in values)
					{
						if (kv.Value is int i && kind == "ints")
						{
							w.WriteNumber(kv.Key, i);
						}
						else if (kv.Value is float f && kind == "floats")
						{
							w.WriteNumber(kv.Key, f);
						}
						else if (kv.Value is string str && kind == "strings")
						{
							w.WriteString(kv.Key, str);
						}
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			if (values.TryGetValue(key, out object v))
			{
				if (v is float f)
				{
					return f;
				}
			}
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value ?? "";
		}
	}
}
