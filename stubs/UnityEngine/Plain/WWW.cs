// Stand-in for the Unity engine (not rebuilt): UnityEngine.WWW. A local file (file:// or a path, a relative one from the
// current folder) is read at once; a remote host answers with an error, as when it can't be reached.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		byte[] m_Bytes = new byte[0];

		public WWW(string url)
		{
			this.url = url;
			string path = url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
			if (path == null || path.Contains("://"))
				error = "Cannot resolve destination host";
			else if (!File.Exists(path))
				error = "Couldn't open file " + path;
			else
				m_Bytes = File.ReadAllBytes(path);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url); }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }

		public string url { get; }
		public string error { get; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public int bytesDownloaded { get { return m_Bytes.Length; } }
		public int size { get { return m_Bytes.Length; } }
		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(2, 2);
				tex.LoadImage(m_Bytes);
				return tex;
			}
		}
		public AssetBundle assetBundle { get { return error == null ? AssetBundle.Read(Path.GetFileName(url), m_Bytes) : null; } }
		public override bool keepWaiting { get { return !isDone; } }
		public void Dispose() { }
	}
}
