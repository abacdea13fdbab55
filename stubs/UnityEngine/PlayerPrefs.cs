// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, a key-value store kept in the JSON file Host.PrefsPath
// (ints as whole numbers, floats always with a point, strings as strings); read on first use, written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static bool loaded;
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return Get(key) is int v ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key) is float v ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Get(key) is string v ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Get(key) != null; }

		public static void DeleteKey(string key)
		{
			Load();
			if (values.Remove(key)) Save();
		}

		public static void DeleteAll()
		{
			Load();
			values.Clear();
			Save();
		}

		static object Get(string key)
		{
			Load();
			return values.TryGetValue(key, out object v) ? v : null;
		}

		static void Set(string key, object value)
		{
			Load();
			values[key] = value;
			// The file is written on every change, unlike Unity, which keeps changes in memory and
			// writes them to disk only on Save or when the application quits.
			Save();
		}

		static void Load()
		{
			if (loaded) return;
			loaded = true;
			values.Clear();
			if (!File.Exists(Host.PrefsPath)) return;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Host.PrefsPath)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
						else if (p.Value.ValueKind != JsonValueKind.Number) continue;
						else if (p.Value.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) >= 0) values[p.Name] = p.Value.GetSingle();
						else values[p.Name] = p.Value.GetInt32();
					}
				}
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs: cannot read " + Host.PrefsPath + ": " + e.Message); }
		}

		public static void Save()
		{
			Load();
			var s = new MemoryStream();
			using (var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> kv in values)
				{
					if (kv.Value is int i) w.WriteNumber(kv.Key, i);
					else if (kv.Value is string str) w.WriteString(kv.Key, str);
					else
					{
						float f = (float)kv.Value;
						string text = float.IsFinite(f) ? f.ToString("R", CultureInfo.InvariantCulture) : "0";
						w.WritePropertyName(kv.Key);
						w.WriteRawValue(text.IndexOfAny(new[] { '.', 'E' }) >= 0 ? text : text + ".0");
					}
				}
				w.WriteEndObject();
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(Host.PrefsPath));
			Directory.CreateDirectory(dir);
			File.WriteAllBytes(Host.PrefsPath, s.ToArray());
		}
	}
}
