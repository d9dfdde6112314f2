// Stand-in for UnityEngine.Resources: data files under EngineHost.ResourcesRoot become TextAssets (or the game's own
// asset types, read from JSON), art types become blank placeholders, and prefabs come from the host's prefab table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static bool IsArt(Type t)
		{
			return typeof(Texture).IsAssignableFrom(t) || typeof(Sprite).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t)
				|| typeof(Material).IsAssignableFrom(t) || typeof(Shader).IsAssignableFrom(t);
		}
		static bool IsPrefabType(Type t) { return typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t); }
		/// <summary>Asset classes of the game itself (not engine types): read from JSON data files.</summary>
		static bool IsGameAsset(Type t) { return t.Assembly != typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t) && !IsPrefabType(t); }
		/// <summary>Files holding a game asset's fields (JSON) rather than text: "*.asset" or "*.asset.json".</summary>
		static bool IsAssetFile(string file) { return file.EndsWith(".asset", StringComparison.OrdinalIgnoreCase) || file.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase); }
		static string BaseName(string file)
		{
			string n = Path.GetFileName(file);
			if (n.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase)) return n.Substring(0, n.Length - 11);
			int dot = n.IndexOf('.');
			return dot > 0 ? n.Substring(0, dot) : n;
		}

		static string[] FilesFor(string path)
		{
			string full = Path.Combine(EngineHost.ResourcesRoot ?? "", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return new string[0];
			string name = Path.GetFileName(full);
			return Directory.GetFiles(dir).Where(f => BaseName(f) == name).OrderBy(f => f, StringComparer.Ordinal).ToArray();
		}
		static string[] FilesUnder(string path)
		{
			string dir = Path.Combine(EngineHost.ResourcesRoot ?? "", path);
			return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
		}

		static Object Prefab(string path)
		{
			if (EngineHost.PrefabProvider == null) return null;
			if (cache.TryGetValue("prefab:" + path, out Object cached) && cached) return cached;
			Object prefab;
			Engine.assetScope++;
			try { prefab = EngineHost.PrefabProvider(path); }
			finally { Engine.assetScope--; }
			if (prefab) cache["prefab:" + path] = prefab;
			return prefab;
		}

		static Object Placeholder(Type type, string path)
		{
			string key = "art:" + type.FullName + ":" + path;
			if (cache.TryGetValue(key, out Object cached)) return cached;
			Object o;
			if (type == typeof(Sprite) || type == typeof(Object)) o = new Sprite();
			else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
			else if (type == typeof(Material)) o = new Material((Shader)null);
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = Path.GetFileName(path);
			return cache[key] = o;
		}

		static Object FromFile(string file, Type type)
		{
			if (IsGameAsset(type)) return JsonAsset.Read(file, type);
			return new TextAsset(BaseName(file), File.ReadAllBytes(file));
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (IsPrefabType(type))
			{
				Object p = Prefab(path);
				if (p is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
				return p;
			}
			// Any art path gives a cached blank object even when no file exists, unlike Unity,
			// which returns null for a missing resource.
			if (IsArt(type)) return Placeholder(type, path);
			string[] files = FilesFor(path);
			if (IsGameAsset(type))
			{
				string file = files.FirstOrDefault(IsAssetFile) ?? files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
				return file == null ? null : FromFile(file, type);
			}
			string text = files.FirstOrDefault(f => !IsAssetFile(f));
			if (text != null) return FromFile(text, typeof(TextAsset));
			return type == typeof(Object) ? Prefab(path) : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path, Type type)
		{
			var found = new List<Object>();
			if (IsPrefabType(type) || type == typeof(Object))
				foreach (string p in EngineHost.PrefabList?.Invoke(path) ?? new string[0])
				{
					Object prefab = Prefab(p);
					if (prefab is GameObject go && typeof(Component).IsAssignableFrom(type)) prefab = go.GetComponent(type);
					if (prefab) found.Add(prefab);
				}
			string[] files = FilesUnder(path);
			if (IsGameAsset(type))
			{
				string[] assets = files.Where(IsAssetFile).ToArray();
				if (assets.Length == 0) assets = files.Where(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase)).ToArray();
				found.AddRange(assets.Select(f => FromFile(f, type)));
			}
			else if (type.IsAssignableFrom(typeof(TextAsset)))
				found.AddRange(files.Where(f => !IsAssetFile(f)).Select(f => FromFile(f, typeof(TextAsset))));
			return found.ToArray();
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// The load runs at once and the request is already done when returned, while Unity
			// loads over later frames.
			return new ResourceRequest { asset = Load(path, type), progress = 1f, isDone = true };
		}

		/// <summary>
		/// Nothing is released here; the operation comes back already finished.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { progress = 1f, isDone = true }; }

		internal static void ClearCache() { cache.Clear(); }
	}

	/// <summary>Reads a game asset (e.g. a math model) from its JSON file: fields included, names as in the class.</summary>
	internal static class JsonAsset
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			AllowTrailingCommas = true,
			ReadCommentHandling = JsonCommentHandling.Skip
		};

		internal static Object Read(string file, Type type)
		{
			var o = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, options);
			if (o != null && string.IsNullOrEmpty(o.name)) o.name = Path.GetFileName(file).Split('.')[0];
			return o;
		}
	}
}
