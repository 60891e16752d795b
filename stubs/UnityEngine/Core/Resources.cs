// Stand-in for the Unity engine (not rebuilt): UnityEngine.Resources reads the Resources folder (EngineLoop.ResourcesRoot):
// TextAsset from <path>.txt|.xml|.bytes|.json, prefabs from <path>.prefab.json (see PrefabLoader), and a blank asset
// of the asked type (texture, sound, material ...) where some other file of that name is there. Loads are cached.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			Type type = systemTypeInstance ?? typeof(Object);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = LoadPrefab(path);
				if (prefab != null) return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
				if (type != typeof(Object)) return null;
			}
			if (type == typeof(Object) || type == typeof(TextAsset))
			{
				Object text = Cached("text:" + path, () =>
				{
					foreach (string ext in s_TextExtensions)
					{
						string file = Path.Combine(EngineLoop.ResourcesRoot, path + ext);
						if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
					}
					return null;
				});
				if (text != null || type == typeof(TextAsset)) return text;
			}
			if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			return Cached(type.FullName + ":" + path, () =>
			{
				string dir = Path.GetDirectoryName(Path.Combine(EngineLoop.ResourcesRoot, path));
				if (!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Length == 0) return null;
				// Any file of that name yields a new, blank instance of the asked type with only
				// its name set, unlike Unity, which loads the file's data into the asset.
				Object blank = (Object)Activator.CreateInstance(type, true);
				blank.name = Path.GetFileName(path);
				return blank;
			});
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> list = new List<T>();
			string dir = Path.Combine(EngineLoop.ResourcesRoot, path.Replace('\\', '/').Trim('/'));
			if (!Directory.Exists(dir)) return list.ToArray();
			HashSet<string> names = new HashSet<string>();
			foreach (string file in Directory.GetFiles(dir))
			{
				string name = Path.GetFileName(file);
				name = name.EndsWith(".prefab.json") ? name.Substring(0, name.Length - ".prefab.json".Length) : Path.GetFileNameWithoutExtension(name);
				if (names.Add(name) && Load(Path.Combine(path, name), typeof(T)) is T asset) list.Add(asset);
			}
			return list.ToArray();
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// Loads at once, before returning, on the calling thread, unlike Unity, whose
		/// ResourceRequest completes the load in the background.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { m_Asset = Load(path, type) }; }

		/// <summary>
		/// Unloads nothing and returns a new AsyncOperation, unlike Unity, which frees assets that
		/// nothing references any longer.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void ClearCache()
		{
			lock (s_Cache) s_Cache.Clear();
		}

		static Object Cached(string key, Func<Object> load)
		{
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out Object found) && found != null) return found;
			}
			Object loaded = load();
			if (loaded != null) lock (s_Cache) s_Cache[key] = loaded;
			return loaded;
		}

		static GameObject LoadPrefab(string path)
		{
			string key = "prefab:" + path;
			lock (s_Cache)
			{
				if (s_Cache.TryGetValue(key, out Object found) && found != null) return (GameObject)found;
			}
			string file = Path.Combine(EngineLoop.ResourcesRoot, path + ".prefab.json");
			if (!File.Exists(file)) return null;
			return PrefabLoader.Build(file, root => { root.name = Path.GetFileName(path); lock (s_Cache) s_Cache[key] = root; });
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }

		public byte[] bytes { get { return m_Bytes; } }
		public string text
		{
			get
			{
				string s = System.Text.Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public override string ToString() { return text; }
	}
}
