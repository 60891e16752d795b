using System.IO;
using UnityEngine;

/// <summary>
/// A download kept in the cache folder under the name of its MD5: a file already there is not downloaded again.
/// </summary>
public class MD5CacheWWW
{
    private WWW m_WWW;

    public string LocalFilePath { get; private set; }
    public string error { get; private set; }

    public static MD5CacheWWW LoadFromCacheOrDownload(string url, string md5)
    {
        var result = new MD5CacheWWW();
        // The cache name is the URL's file name without its extension, followed by "." and the
        // MD5. For example, ".../data.bin" with md5 "abc" becomes "data.abc" in
        // temporaryCachePath. Any file already at that path counts as cached.
        result.LocalFilePath = Path.Combine(Application.temporaryCachePath, Path.GetFileNameWithoutExtension(url) + "." + md5);
        if (!File.Exists(result.LocalFilePath))
            result.m_WWW = new WWW(url);
        return result;
    }

    /// <summary>
    /// The download ended (the file is then in the cache, unless error says why not).
    /// </summary>
    public bool isDone
    {
        get
        {
            // A null request means the file was already cached at creation, or an earlier call has
            // already finished the download.
            if (m_WWW == null)
                return true;
            if (!m_WWW.isDone)
                return false;

            // On error nothing is written and error keeps the message. On success the bytes are
            // written once, because the request is then disposed and cleared.
            if (!string.IsNullOrEmpty(m_WWW.error))
            {
                error = m_WWW.error;
            }
            else
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LocalFilePath));
                File.WriteAllBytes(LocalFilePath, m_WWW.bytes);
            }
            m_WWW.Dispose();
            m_WWW = null;
            return true;
        }
    }

    public float progress
    {
        get { return m_WWW == null ? 1f : m_WWW.progress; }
    }

    public int current
    {
        // Once finished this reports total, so current equals total.
        get { return m_WWW == null ? total : m_WWW.bytesDownloaded; }
    }

    public int total
    {
        // After the download, the size comes from the cached file. If no file exists, for example
        // after an error, it is 0.
        get { return m_WWW != null ? m_WWW.size : File.Exists(LocalFilePath) ? (int)new FileInfo(LocalFilePath).Length : 0; }
    }
}
