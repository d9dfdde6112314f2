// Stand-in for UnityEngine.PlayerPrefs: int/string values kept in a JSON file under
// Application.persistentDataPath, written on every change and on Save(), re-read when that folder changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string deviceId;
		static string loadedFrom;

		static string pinned;
		static string FilePath { get { return pinned ?? Path.Combine(Application.persistentDataPath, FileName); } }

		static void EnsureLoaded()
		{
			string path = FilePath;
			if (path == loadedFrom) return;
			loadedFrom = path;
			values.Clear();
			deviceId = null;
			if (!File.Exists(path)) return;
			try
			{
				JsonNode root = JsonNode.Parse(File.ReadAllText(path));
				deviceId = (string)root["deviceId"];
				if (root["prefs"] is JsonObject prefs)
					foreach (var pair in prefs)
					{
						JsonObject v = pair.Value.AsObject();
						if (v.ContainsKey("i")) values[pair.Key] = (int)v["i"];
						else values[pair.Key] = (string)v["s"];
					}
			}
			catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
			{
				Debug.LogError("PlayerPrefs file unreadable: " + e.Message);
			}
		}

		static void Write()
		{
			var prefs = new JsonObject();
			foreach (var pair in values)
			{
				var v = new JsonObject();
				if (pair.Value is int i) v["i"] = i;
				else v["s"] = (string)pair.Value;
				prefs[pair.Key] = v;
			}
			var root = new JsonObject { ["prefs"] = prefs };
			if (deviceId != null) root["deviceId"] = deviceId;
			string path = FilePath;
			File.WriteAllText(path + ".tmp", root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
			File.Move(path + ".tmp", path, true);
		}

		/// <summary>Keeps writes going to the file already in use (while EngineHost.Reset tears the old objects down).</summary>
		internal static void Pin() { pinned = loadedFrom; }
		/// <summary>Forgets what was read, so the next call reads the file again (from the current folder).</summary>
		internal static void Reload() { pinned = null; loadedFrom = null; }

		/// <summary>The device id made once for this data folder and kept in the same file.</summary>
		internal static string DeviceId()
		{
			EnsureLoaded();
			if (deviceId == null) { deviceId = Guid.NewGuid().ToString("N"); Write(); }
			return deviceId;
		}

		static T Get<T>(string key, T defaultValue)
		{
			EnsureLoaded();
			return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
		}
		static void Set(string key, object value) { EnsureLoaded(); values[key] = value; Write(); }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static void Save() { EnsureLoaded(); Write(); }
	}
}
