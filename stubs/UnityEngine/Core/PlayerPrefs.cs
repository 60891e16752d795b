// Stand-in for the Unity engine (not rebuilt): UnityEngine.PlayerPrefs, kept in PlayerPrefs.json under
// Application.persistentDataPath (so UNITY_PERSISTENT_DATA moves it) and written at each change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly object s_Lock = new object();
		static Store s_Store;
		static string s_File;

		static Store Current
		{
			get
			{
				string file = Path.Combine(Application.PersistentDataFolder, "PlayerPrefs.json");
				// The path is recomputed on each access, so a changed persistent data folder
				// switches to another file and reloads it; Unity's location is fixed.
				if (s_Store == null || s_File != file)
				{
					s_File = file;
					s_Store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
				}
				return s_Store;
			}
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { lock (s_Lock) return Current.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { lock (s_Lock) return Current.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { lock (s_Lock) return Current.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { lock (s_Lock) { Remove(key); Current.Ints[key] = value; Save(); } }
		public static void SetFloat(string key, float value) { lock (s_Lock) { Remove(key); Current.Floats[key] = value; Save(); } }
		public static void SetString(string key, string value) { lock (s_Lock) { Remove(key); Current.Strings[key] = value ?? ""; Save(); } }
		public static void DeleteKey(string key) { lock (s_Lock) { Remove(key); Save(); } }
		public static void DeleteAll() { lock (s_Lock) { Current.Ints.Clear(); Current.Floats.Clear(); Current.Strings.Clear(); Save(); } }

		public static void Save()
		{
			lock (s_Lock)
			{
				Store store = Current;
				Directory.CreateDirectory(Path.GetDirectoryName(s_File));
				File.WriteAllText(s_File, JsonSerializer.Serialize(store));
			}
		}

		static void Remove(string key)
		{
			Current.Ints.Remove(key);
			Current.Floats.Remove(key);
			Current.Strings.Remove(key);
		}

		/// <summary>
		/// Not a Unity API: forgets the cached store and path so the next access reads the file
		/// anew.
		/// </summary>
		internal static void Reset()
		{
			lock (s_Lock) { s_Store = null; s_File = null; }
		}
	}
}
