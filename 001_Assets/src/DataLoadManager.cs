/*
 * Loads game assets by path, trying Unity's Resources folder first, then asset bundles registered
 * in a name-keyed cache, and finally placeholder paths. Model, atlas and UI prefabs come from LRU
 * template pools that fill themselves through LoadObject, and callers get clones of the pooled
 * templates unless they ask for the template itself. Effects use a separate pool that LoadEffect
 * fills by asynchronous load. Stage bundles are downloaded by a coroutine that shares one WWW
 * among overlapping requests for the same URL. Awake must run before any pool-backed load, because
 * it creates the pools and publishes Instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using TELRELIN.Utilities;
using UnityEngine;
using Logger = TELRELIN.Logger;

public class DataLoadManager : MonoBehaviour
{
    public const string EffectTemplatePool = "EffectTemplatePool";
    /// <summary>
    /// Downloads in flight, keyed by the filtered URL, so a second request for the same bundle
    /// waits on the existing WWW instead of starting another.
    /// </summary>
    private readonly IDictionary<string, WWW> DownloadingStageAssetBundles = new Dictionary<string, WWW>();
    /// <summary>
    /// Number of coroutines currently waiting on each WWW; the last one to finish disposes it.
    /// </summary>
    private readonly IDictionary<WWW, int> DownloadUsers = new Dictionary<WWW, int>();
    /// <summary>
    /// Bundles registered by AddAssetBundleCache, keyed by the name the loaders derive from a path
    /// segment (see LoadObject and LoadAsAudioClip); a sorted list, so lookups are by name.
    /// </summary>
    private readonly IDictionary<string, AssetBundle> CachedBundles = new SortedList<string, AssetBundle>();

    /// <summary>
    /// When set, supplies the per-bundle hash used as the download cache version; when null, every
    /// download uses version 0.
    /// </summary>
    public AssetBundleManifest Manifest;

    public DataLoadManager()
    {
        CachePools = new Dictionary<CachePool, ObjectLruCachePool>();
    }

    private readonly IDictionary<CachePool, ObjectLruCachePool> CachePools;
    public static readonly IEnumerable<string> BuildInAssetPaths = new[]
    {
        "Assets/Resources/Data/anim_boy1",
        "Assets/Resources/Data/anim_boy2",
        "Assets/Resources/Data/anim_boy3",
        "Assets/Resources/Data/anim_girl1",
        "Assets/Resources/Data/anim_girl2",
        "Assets/Resources/Data/anim_girl3",
        "Assets/Resources/Data/anim_girl4",
        "Assets/Resources/Data/anim_girl5",
        "Assets/Resources/Data/bg",
        "Assets/Resources/Data/par0000",
        "Assets/Resources/Data/par0001",
        "Assets/Resources/Data/par0002",
        "Assets/Resources/Data/par0003",
    };

    /// <summary>
    /// Coroutine that resolves a stage model path to its bundle name through ModelMeta, downloads
    /// that bundle from the patch base URL and passes it to callback. callback receives null if the
    /// path does not parse or the download reports an error; otherwise it gets the loaded bundle,
    /// which this method does not add to CachedBundles.
    /// </summary>
    public IEnumerator RequestStageModelAssetBundle(string settingModelAssetPath,
        System.Action<AssetBundle> callback)
    {
        ModelMeta meta = ModelMeta.ParseModelPath(settingModelAssetPath);
        if (meta == null)
        {
            Logger.Instance.Error("Load stage model({0}) format fail", settingModelAssetPath);
            callback(null);
            yield break;
        }

        // The bundle name is appended directly to PatchBaseUrl, so the base must already end with
        // its separator; the native layer may then rewrite the URL.
        string url = SingletonMonoBehaviour<UrlOption>.Instance.PatchBaseUrl + meta.Bundle;
        url = TELRELIN.Client.Native.Instance.FilterUrl(url);
        Logger.Instance.Notice("Download stage asset bundle: " + meta.Bundle);

        // reuse download
        WWW download;
        if (!DownloadingStageAssetBundles.TryGetValue(url, out download))
        {
            if (Manifest == null)
            {
                download = WWW.LoadFromCacheOrDownload(url, 0);
            }
            else
            {
                download = WWW.LoadFromCacheOrDownload(url,
                    Manifest.GetAssetBundleHash(meta.Bundle));
            }

            DownloadingStageAssetBundles[url] = download;
        }

        // A missing count reads as 0, so the first user stores 1; two overlapping requests for one
        // URL bring it to 2.
        int users;
        DownloadUsers.TryGetValue(download, out users);
        DownloadUsers[download] = users + 1;

        yield return download;

        // The first waiter to resume removes the URL entry, so a request made after this point
        // starts a fresh WWW even while other waiters still hold the old one.
        DownloadingStageAssetBundles.Remove(url);
        // Each waiter decrements once, and only the one that reaches 0 disposes the WWW after its
        // callback. Example: with 2 users, the first resumes to 1 and keeps the WWW; the second
        // reaches 0 and removes the count.
        users = DownloadUsers[download] - 1;
        if (users == 0)
        {
            DownloadUsers.Remove(download);
        }
        else
        {
            DownloadUsers[download] = users;
        }

        // Any non-empty error string counts as failure and the callback gets null.
        if (!string.IsNullOrEmpty(download.error))
        {
            Logger.Instance.Error("Load stage model({0}) download asset bundle '{2}' fail: {1}",
                settingModelAssetPath, download.error, download.url);
            callback(null);
            yield break;
        }

        callback(download.assetBundle);
        if (users == 0)
        {
            download.Dispose();
        }
    }

    public static DataLoadManager Instance { get; private set; }

    void Awake()
    {
        // The most recently awoken instance becomes the global one.
        Instance = this;
        // Model, atlas and UI pools load misses through LoadObjectForCachePool; the effect pool
        // below has no loader and is filled only by LoadEffect.
        CachePools[CachePool.Model] = new ObjectLruCachePool(gameObject, cacheSoftSizeLimit: 8192,
            loadForCache: LoadObjectForCachePool)
        {
            NodeName = "ModelTemplatePool"
        };

        CachePools[CachePool.Atlas] = new ObjectLruCachePool(gameObject, cacheSoftSizeLimit: 4096,
            loadForCache: LoadObjectForCachePool)
        {
            NodeName = "AtlasTemplatePool"
        };

        CachePools[CachePool.UI] = new ObjectLruCachePool(gameObject, cacheSoftSizeLimit: 8192,
            loadForCache: LoadObjectForCachePool)
        {
            NodeName = "UITemplatePool"
        };

        EffectPool = new ObjectLruCachePool(gameObject, cacheSoftSizeLimit: 8192)
        {
            NodeName = EffectTemplatePool
        };
    }

    private ObjectLruCachePool EffectPool;

    /// <summary>
    /// Preloads UI prefabs into the UI pool: every path's Resources.LoadAsync starts at once, the
    /// coroutine waits until all are done, then each non-null result is cloned and stored under its
    /// path. Paths that fail to load are dropped without a log, and an empty array stores nothing.
    /// </summary>
    public IEnumerator CacheUICo(params string[] paths)
    {
        var requests = paths.Select(path =>
                new
                {
                    path,
                    Request = Resources.LoadAsync<GameObject>(path)
                })
            .ToArray();
        yield return new WaitUntil(() => requests.All(x => x.Request.isDone));
        requests.Select(x => new {x.path, asset = x.Request.asset as GameObject})
            .Where(x => x.asset != null)
            .Select(x => new {x.path, asset = x.asset.Duplicate()})
            .ForEach(x => CachePools[CachePool.UI].Put(x.path, x.asset));
    }

    /// <summary>
    /// Loader for the model, atlas and UI pools: it throws on a miss instead of returning null, and
    /// the pool receives a clone rather than the asset loaded from Resources or a bundle.
    /// </summary>
    private GameObject LoadObjectForCachePool(string path)
    {
        GameObject result = LoadObject(path);
        if (result == null)
        {
            throw new System.Exception($"Load object for cache got null: {path}");
        }

        return result.Duplicate();
    }

    /// <summary>
    /// An existing entry under the same name is replaced without unloading the bundle it held.
    /// </summary>
    public void AddAssetBundleCache(string name, AssetBundle ab)
    {
        CachedBundles[name] = ab;
    }

    /// <summary>
    /// Unknown names are ignored. unload true calls Unload(true), which also destroys objects
    /// loaded from the bundle; false only drops the cache entry.
    /// </summary>
    public void RemoveAssetBundleCache(string name, bool unload)
    {
        AssetBundle ab;
        if (!CachedBundles.TryGetValue(name, out ab))
        {
            return;
        }

        if (unload)
        {
            ab.Unload(true);
        }

        CachedBundles.Remove(name);
    }

    /// <summary>
    /// Null entries are skipped, every other bundle is unloaded with its loaded objects, and the
    /// cache is emptied; OnDestroy calls this.
    /// </summary>
    public void UnmountAllAssetBundleCache()
    {
        CachedBundles.Values
            .Where(a => a != null)
            .ForEach(ab => ab.Unload(true));
        CachedBundles.Clear();
    }

    public sealed class ModelMeta
    {
        /// <summary>
        /// The bundle group is greedy, so it extends to the last '/map' followed by digits.
        /// Example: 'Data/map/map01/map01' gives bundle 'map/map01' and prefab 'map01'.
        /// </summary>
        private const string Pattern = @"Data/(?<bundle>map.+)/(?<prefab>map[0-9]+)";

        public string Bundle;
        public string Prefab;

        private static readonly Regex ModelPathPaser = new Regex(Pattern);

        /// <summary>
        /// Returns null for a null or empty path or one with no match, which
        /// RequestStageModelAssetBundle reports as a format failure.
        /// </summary>
        public static ModelMeta ParseModelPath(string modelPath)
        {
            if (string.IsNullOrEmpty(modelPath))
            {
                return null;
            }

            Match match = ModelPathPaser.Match(modelPath);

            return match.Success
                ? new ModelMeta
                {
                    Bundle = match.Groups["bundle"].Value,
                    Prefab = match.Groups["prefab"].Value,
                }
                : null;
        }
    }

    /// <summary>
    /// Sets the atlas material's shader and the UITexture's shader to whatever Shader.Find returns
    /// for the same shader name. A null object passes through unchanged, so callers can pass a
    /// failed load.
    /// </summary>
    private static GameObject ResetNguiWidgetShader(GameObject obj)
    {
        if (obj == null)
        {
            return null;
        }

        UIAtlas atlas = obj.GetComponent<UIAtlas>();
        if (atlas != null && atlas.spriteMaterial != null)
        {
            atlas.spriteMaterial.shader = Shader.Find(atlas.spriteMaterial.shader.name);
        }

        UITexture texture = obj.GetComponent<UITexture>();
        if (texture != null && texture.shader != null)
        {
            texture.shader = Shader.Find(texture.shader.name);
        }

        return obj;
    }

    /// <summary>
    /// Describes an effect request: Path is both the resource path and the pool key, IsActive
    /// decides whether LoadEffect activates the placed clone, and EffectData, when set, lets a
    /// cached effect be quality-adjusted.
    /// </summary>
    public class LoadEffectParam
    {
        public bool IsActive;
        public TELRELIN.GameData._EFFECT_ EffectData;
        public string Path;

        /// <summary>
        /// A plain path request activates the placed clone.
        /// </summary>
        public LoadEffectParam(string path)
        {
            Path = path;
            IsActive = true;
            EffectData = null;
        }

        /// <summary>
        /// A request built from effect data takes its path from pParam and leaves the clone
        /// inactive.
        /// </summary>
        public LoadEffectParam(TELRELIN.GameData._EFFECT_ e)
        {
            Path = e.pParam;
            IsActive = false;
            EffectData = e;
        }
    }

    /// <summary>
    /// Coroutine that takes an effect template from EffectPool, loading and pooling it on a miss,
    /// then optionally swaps a clone in for replaceTarget. onReplaced gets that clone when
    /// replaceTarget is given, otherwise the pooled template itself; a failed load logs and ends
    /// without calling it.
    /// </summary>
    public IEnumerator LoadEffect(LoadEffectParam lep, GameObject replaceTarget,
        System.Action<GameObject> onReplaced = null)
    {
        GameObject effect = EffectPool.Get(lep.Path);

        if (effect == null)
        {
            ResourceRequest request = Resources.LoadAsync<GameObject>(lep.Path);
            yield return request;
            effect = request.asset as GameObject;

            if (effect == null)
            {
                Logger.Instance.Error("Load Effect Object fail: {0}", lep.Path);
                yield break;
            }

            // The pool stores a clone, so the asset from Resources is not modified.
            effect = effect.Duplicate();
            EffectPool.Put(lep.Path, effect);
            // A freshly loaded template is quality-adjusted with the last argument true whenever
            // quality is below FULL.
            if (SingletonMonoBehaviour<GameMainObject>.Instance.EffectSystem.Quality != EffectQuality.FULL)
            {
                SingletonMonoBehaviour<GameMainObject>.Instance.EffectSystem.SetParticleQuality(effect, lep,
                    true);
            }
        }
        else if (!SingletonMonoBehaviour<GameMainObject>.Instance.EffectSystem.GlobalFilter
                 && lep.EffectData != null
                 && SingletonMonoBehaviour<GameMainObject>.Instance.EffectSystem.Quality != EffectQuality.FULL)
        {
            // A template already in the pool is adjusted with false only when no global filter is
            // on, the request carries effect data and quality is below FULL.
            SingletonMonoBehaviour<GameMainObject>.Instance.EffectSystem
                .SetParticleQuality(effect, lep, false);
        }

        // Unity's bool conversion treats a destroyed target like null.
        if (replaceTarget)
        {
            // The placed object is a clone, so the pooled template is not reparented or destroyed
            // here.
            effect = effect.Duplicate(false);
            NGUITools.SetLayer(effect, replaceTarget.layer);
            effect.transform.parent = replaceTarget.transform.parent;
            effect.transform.position = replaceTarget.transform.position;
            effect.transform.rotation = replaceTarget.transform.rotation;
            effect.transform.localScale = replaceTarget.transform.localScale;

            if (lep.IsActive)
            {
                effect.SetActive(true);
            }

            Destroy(replaceTarget);
        }

        if (onReplaced != null)
        {
            onReplaced(effect);
        }
    }

    /// <summary>
    /// With duplicate false the caller gets the pooled template itself, and changes to it carry
    /// into every later clone; a missing entry yields null.
    /// </summary>
    private GameObject LoadObjectFormCache(CachePool pool, string path, bool duplicate = true)
    {
        GameObject obj = CachePools[pool].Get(path);
        return obj ? duplicate ? obj.Duplicate(false) : obj : null;
    }

    /// <summary>
    /// Synchronous audio lookup: Resources first, then the cached bundle named by the second path
    /// segment, trying .mp3, .wav and .ogg in that order under 'assets/resources/'. Example:
    /// 'Data/snd0005' uses key 'snd0005' and tries 'assets/resources/Data/snd0005.mp3' first. If
    /// nothing is found, paths containing '/mus' or '/snd' fall back to a default clip, and others
    /// return null.
    /// </summary>
    public AudioClip LoadAsAudioClip(string dataPathName)
    {
        string[] subs = dataPathName.Split(DataPathSeparator, System.StringSplitOptions.RemoveEmptyEntries);
        AudioClip result = Resources.Load<AudioClip>(dataPathName);
        if (result == null)
        {
            // A single-segment path has no key: the warning is logged and the bundle step is
            // skipped.
            string key = subs.ElementAtOrDefault(1);
            if (key == null)
            {
                Logger.Instance.Warning("null key of path: " + dataPathName);
            }

            dataPathName = "assets/resources/" + dataPathName;
            AssetBundle ab = null;
            if (key != null)
            {
                CachedBundles.TryGetValue(key, out ab);
            }
            if (ab != null)
            {
                if (ab.Contains(dataPathName + ".mp3"))
                {
                    result = ab.LoadAsset<AudioClip>(dataPathName + ".mp3");
                }
                else if (ab.Contains(dataPathName + ".wav"))
                {
                    result = ab.LoadAsset<AudioClip>(dataPathName + ".wav");
                }
                else if (ab.Contains(dataPathName + ".ogg"))
                {
                    result = ab.LoadAsset<AudioClip>(dataPathName + ".ogg");
                }
            }
        }

        if (result != null)
        {
            return result;
        }

        // The added prefix contains neither marker, so this test sees the same segments as the
        // original path.
        if (dataPathName.Contains("/mus"))
        {
            result = Resources.Load<AudioClip>("Data/music/000/000");
        }
        else if (dataPathName.Contains("/snd"))
        {
            result = Resources.Load<AudioClip>("Data/snd000");
        }

        return result;
    }

    /// <summary>
    /// Asynchronous form of LoadAsAudioClip that plays the clip through NGUITools.PlaySound instead
    /// of returning it, with the same lookup order and fallbacks. As an iterator, it throws the
    /// empty-path exception when the coroutine is first advanced, not when this method is called.
    /// </summary>
    public IEnumerator LoadAsAudioClipToPlay(string dataPathName, float volume = 1, float pan = 0)
    {
        if (string.IsNullOrEmpty(dataPathName))
        {
            throw new System.ArgumentNullException("dataPathName");
        }

        ResourceRequest resourceRequest = Resources.LoadAsync<AudioClip>(dataPathName);
        yield return resourceRequest;
        AudioClip clip = resourceRequest.asset as AudioClip;
        if (clip == null)
        {
            string[] subs = dataPathName.Split(DataPathSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            string key = subs.ElementAtOrDefault(1);
            if (key == null)
            {
                Logger.Instance.Warning("null key of path: " + dataPathName);
            }

            dataPathName = "assets/resources/" + dataPathName;
            AssetBundleRequest assetBundleRequest = null;
            AssetBundle ab = null;
            if (key != null)
            {
                CachedBundles.TryGetValue(key, out ab);
            }
            if (ab != null)
            {
                if (ab.Contains(dataPathName + ".mp3"))
                {
                    assetBundleRequest = ab.LoadAssetAsync<AudioClip>(dataPathName + ".mp3");
                }
                else if (ab.Contains(dataPathName + ".wav"))
                {
                    assetBundleRequest = ab.LoadAssetAsync<AudioClip>(dataPathName + ".wav");
                }
                else if (ab.Contains(dataPathName + ".ogg"))
                {
                    assetBundleRequest = ab.LoadAssetAsync<AudioClip>(dataPathName + ".ogg");
                }
            }

            // With no matching file in the bundle the request stays null and the fallback below
            // runs.
            if (assetBundleRequest != null)
            {
                yield return assetBundleRequest;
                clip = assetBundleRequest.asset as AudioClip;
            }
        }

        if (clip != null)
        {
            NGUITools.PlaySound(clip, volume, pan);
            yield break;
        }

        ResourceRequest rr;
        if (dataPathName.Contains("/mus"))
        {
            // Each fallback load is awaited before its asset is read.
            yield return resourceRequest = rr = Resources.LoadAsync<AudioClip>("Data/music/000/000");
            clip = resourceRequest.asset as AudioClip;
        }
        else if (dataPathName.Contains("/snd"))
        {
            yield return resourceRequest = rr = Resources.LoadAsync<AudioClip>("Data/snd000");
            clip = resourceRequest.asset as AudioClip;
        }

        if (clip != null)
        {
            NGUITools.PlaySound(clip, volume, pan);
        }
        else
        {
            // The logged path carries the 'assets/resources/' prefix when the first Resources load
            // failed.
            Logger.Instance.Warning("Load effect sound fail: {0}", dataPathName);
        }
    }

    public Material LoadAsMaterial(string dataPathName)
    {
        return Resources.Load<Material>(dataPathName);
    }

    public AnimationClip LoadAsAnimationClip(string dataPathName)
    {
        return Resources.Load<AnimationClip>(dataPathName);
    }

    /// <summary>
    /// Returns the pooled template itself by default, unlike the UI and model loaders, which clone
    /// by default.
    /// </summary>
    public UIAtlas LoadAtlas(string dataPathName, bool duplicate = false)
    {
        return LoadObjectFormCache(CachePool.Atlas, dataPathName, duplicate).GetComponent<UIAtlas>();
    }

    /// <summary>
    /// The object is activated before its component is read, whether it is a clone or, with
    /// duplicate false, the pooled template; a missing object gives default(T).
    /// </summary>
    public T LoadUI<T>(string dataPathName, bool duplicate = true)
    {
        GameObject obj = LoadObjectFormCache(CachePool.UI, dataPathName, duplicate);
        if (obj)
        {
            obj.SetActive(true);
            return obj.GetComponent<T>();
        }

        return default(T);
    }

    public GameObject LoadModel(string dataPathName, bool duplicate = true)
    {
        return LoadObjectFormCache(CachePool.Model, dataPathName, duplicate);
    }

    /// <summary>
    /// Bypasses the pools: each call loads through LoadObject and clones by default.
    /// </summary>
    public T LoadComponent<T>(string dataPathName, bool duplicate = true) where T : Component
    {
        GameObject obj = LoadGameObject(dataPathName, duplicate);
        return obj ? obj.GetComponent<T>() : default(T);
    }

    public GameObject LoadGameObject(string dataPathName, bool duplicate = true)
    {
        GameObject obj = LoadObject(dataPathName);
        return obj ? duplicate ? obj.Duplicate(false) : obj : null;
    }

    /// <summary>
    /// Resolves a prefab path without pools: Resources, then a cached bundle, then a placeholder of
    /// the same family. The bundle key is the last segment for paths of up to three segments and
    /// otherwise the third from last: 'Data/bg/bg01' gives 'bg01', and 'Data/mon/mon0001/mon0001'
    /// gives 'mon'. Inside the bundle the '.prefab' path is tried as given, then under
    /// 'assets/resources/'.
    /// </summary>
    public GameObject LoadObject(string dataPathName)
    {
        GameObject result = Resources.Load<GameObject>(dataPathName);
        if (result == null)
        {
            string[] subs = dataPathName.Split(DataPathSeparator, System.StringSplitOptions.RemoveEmptyEntries);
            string key = subs.Length <= 3 ? subs[subs.Length - 1] : subs[subs.Length - 3];
            AssetBundle ab;
            if (CachedBundles.TryGetValue(key, out ab))
            {
                string resPath = dataPathName + ".prefab";
                if (ab.Contains(resPath))
                {
                    result = ab.LoadAsset<GameObject>(resPath);
                }
                else if (ab.Contains("assets/resources/" + resPath))
                {
                    result = ab.LoadAsset<GameObject>("assets/resources/" + resPath);
                }
            }

            // Runs even when the bundle step found nothing; a null result passes straight through.
            ResetNguiWidgetShader(result);
        }

        if (result != null)
        {
            return result;
        }

        string originalDataPathName = dataPathName;
        // Prefix tests are ordinal. Each known family maps to a fixed placeholder path, and any
        // other prefix ends the lookup with a warning and null.
        if (dataPathName.StartsWith("Data/bg", System.StringComparison.Ordinal))
        {
            dataPathName = "Data/bg/bg00/bg00";
        }
        else if (dataPathName.StartsWith("Data/map", System.StringComparison.Ordinal))
        {
            dataPathName = "Data/map/map00/map00";
        }
        else if (dataPathName.StartsWith("Data/mon", System.StringComparison.Ordinal))
        {
            dataPathName = "Data/mon/mon0000/mon0000";
        }
        else if (dataPathName.StartsWith("Data/par", System.StringComparison.Ordinal))
        {
            dataPathName = "Data/par0000/par0000";
        }
        else
        {
            Logger.Instance.Warning("Load GameObject({0}) from resource and cached AssetBundle not found.",
                dataPathName);
            return null;
        }

        Logger.Instance.Debug("Load GameObject({0}) not found. try replace path to {1}.", originalDataPathName,
            dataPathName);

        if (result == null)
        {
            result = Resources.Load<GameObject>(dataPathName);
        }

        // For the placeholder the bundle key is the last segment, e.g. 'Data/map/map00/map00' uses
        // 'map00', and only the plain '.prefab' path is tried.
        if (result == null)
        {
            AssetBundle ab;
            int slashIndex = dataPathName.LastIndexOf('/');
            string modelPackage = slashIndex < 0 ? dataPathName : dataPathName.Substring(slashIndex + 1);
            if (CachedBundles.TryGetValue(modelPackage, out ab))
            {
                string path = dataPathName + ".prefab";

                if (ab.Contains(path))
                {
                    result = ab.LoadAsset<GameObject>(path);
                }
            }

            ResetNguiWidgetShader(result);
        }

        return result;
    }

    private void OnDestroy()
    {
        this.UnmountAllAssetBundleCache();
    }

    /// <summary>
    /// Keys of CachePools, each given a pool in Awake.
    /// </summary>
    private enum CachePool
    {
        Model,
        Atlas,
        UI
    }

    private static readonly char[] DataPathSeparator = {'/'};
}
