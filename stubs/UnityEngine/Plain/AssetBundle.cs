// Stand-in for the Unity engine (not rebuilt): asset bundles are plain here. Unity's bundle files can't be read,
// so a bundle opened from such a file holds no assets. A bundle file in the plain form holds the assets it names
// (names ignore case, as Unity's):
//   { "AssetBundleManifest": { "<bundle name>": "<hash, 32 hex digits>", ... },     a patch's manifest, listing its bundles
//     "assets/resources/<path>.prefab": { <a prefab in the plain form of Resources> }, ... }
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		readonly Dictionary<string, string> m_Assets = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public bool Contains(string name) { return m_Assets.ContainsKey(name); }
		public string[] GetAllAssetNames() { return new List<string>(m_Assets.Keys).ToArray(); }
		public Object LoadAsset(string name) { return Load(name); }
		/// <summary>
		/// The type is ignored here, so an asset of another type is still returned; Unity returns
		/// only an asset of that type.
		/// </summary>
		public Object LoadAsset(string name, Type type) { return Load(name); }
		public T LoadAsset<T>(string name) where T : Object { return Load(name) as T; }
		public AssetBundleRequest LoadAssetAsync(string name) { return Request(Load(name)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return Request(Load(name)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return Request(Load(name)); }
		/// <summary>
		/// Unloading only marks the bundle as destroyed, whatever the flag. In Unity, true also
		/// destroys the objects already loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }

		static AssetBundleRequest Request(Object asset)
		{
			return new AssetBundleRequest { m_Assets = asset != null ? new[] { asset } : new Object[0] };
		}

		Object Load(string name)
		{
			if (!m_Assets.TryGetValue(name, out string json)) return null;
			if (name == "AssetBundleManifest")
			{
				AssetBundleManifest manifest = new AssetBundleManifest { name = name };
				using JsonDocument doc = JsonDocument.Parse(json);
				foreach (JsonProperty b in doc.RootElement.EnumerateObject())
					manifest.m_Bundles[b.Name] = Hash128.Parse(b.Value.GetString());
				return manifest;
			}
			return PrefabLoader.Build(this.name + ":" + name, root => root.name = Path.GetFileNameWithoutExtension(name), json);
		}

		/// <summary>The bundle of a downloaded file: the assets of the plain form, or none.</summary>
		internal static AssetBundle Read(string name, byte[] bytes)
		{
			AssetBundle bundle = new AssetBundle { name = name };
			try
			{
				using JsonDocument doc = JsonDocument.Parse(bytes);
				foreach (JsonProperty asset in doc.RootElement.EnumerateObject())
					bundle.m_Assets[asset.Name] = asset.Value.GetRawText();
			}
			catch (JsonException) { }
			return bundle;
		}
	}

	public class AssetBundleManifest : Object
	{
		internal readonly SortedDictionary<string, Hash128> m_Bundles = new SortedDictionary<string, Hash128>(StringComparer.Ordinal);

		public string[] GetAllAssetBundles() { return new List<string>(m_Bundles.Keys).ToArray(); }
		public Hash128 GetAssetBundleHash(string assetBundleName) { m_Bundles.TryGetValue(assetBundleName, out Hash128 hash); return hash; }
	}

	[Serializable]
	public struct Hash128 : IEquatable<Hash128>
	{
		uint m_u32_0;
		uint m_u32_1;
		uint m_u32_2;
		uint m_u32_3;

		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_u32_0 = u32_0; m_u32_1 = u32_1; m_u32_2 = u32_2; m_u32_3 = u32_3; }

		public bool isValid { get { return m_u32_0 != 0 || m_u32_1 != 0 || m_u32_2 != 0 || m_u32_3 != 0; } }

		public static Hash128 Parse(string hashString)
		{
			hashString = (hashString ?? "").PadRight(32, '0');
			uint Part(int i) { uint v = 0; for (int k = 7; k >= 0; k--) v = (v << 4) | Convert.ToUInt32(hashString.Substring(i * 8 + k, 1), 16); return v; }
			return new Hash128(Part(0), Part(1), Part(2), Part(3));
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
			foreach (uint part in new[] { m_u32_0, m_u32_1, m_u32_2, m_u32_3 })
				for (int k = 0; k < 8; k++) sb.Append(((part >> (4 * k)) & 0xF).ToString("x"));
			return sb.ToString();
		}

		public bool Equals(Hash128 other) { return m_u32_0 == other.m_u32_0 && m_u32_1 == other.m_u32_1 && m_u32_2 == other.m_u32_2 && m_u32_3 == other.m_u32_3; }
		public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
		public override int GetHashCode() { return (int)(m_u32_0 ^ m_u32_1 ^ m_u32_2 ^ m_u32_3); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
	}
}
