// Stand-in for the Unity engine (not rebuilt): asset bundles are plain here. Unity's bundle files can't be read,
// so a bundle opened from a local file holds no assets, and a manifest lists no bundles.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public bool Contains(string name) { return false; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public Object LoadAsset(string name) { return null; }
		public Object LoadAsset(string name, Type type) { return null; }
		public T LoadAsset<T>(string name) where T : Object { return null; }
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return new AssetBundleRequest(); }
		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}

	public class AssetBundleManifest : Object
	{
		public string[] GetAllAssetBundles() { return new string[0]; }
		public Hash128 GetAssetBundleHash(string assetBundleName) { return new Hash128(); }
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
