/*
 * Extension methods that set a UISprite's atlas and sprite name asynchronously, loading each atlas
 * once and sharing it through a hidden pool. SetSprite starts a LoadSprite coroutine on the sprite
 * and cancels that sprite's earlier one. LoadSprite calls the pool's GetAtlas only when the
 * sprite's current atlas name differs from the path's last segment. The pool keeps finished
 * atlases and in-flight loads in two dictionaries keyed by resource path, so concurrent requests
 * for one path share a single load. The Perfect and UiMain variants wrap the callback so the
 * sprite is resized before the caller's onLoad runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class UISpriteExtension
{
    /// <summary>
    /// Lives on a GameObject created by Global. Loaded atlases are parented under it and
    /// deactivated.
    /// </summary>
    private sealed class AtlasCachePool : MonoBehaviour
    {
        private readonly IDictionary<string, UIAtlas> CachedAtlas = new Dictionary<string, UIAtlas>();

        private readonly IDictionary<string, Coroutine> Loadings = new Dictionary<string, Coroutine>();

        public int CachedAtlaCount;

        public int LoadingCount;

        public int MomoryUsage;

        /// <summary>
        /// Copies both counts and the object's runtime memory size into public fields every frame,
        /// where the Inspector can show them.
        /// </summary>
        private void Update()
        {
            CachedAtlaCount = CachedAtlas.Count;
            LoadingCount = Loadings.Count;

            MomoryUsage = Profiler.GetRuntimeMemorySize(gameObject);
        }

        public IEnumerator GetAtlas(string atlasResourcePath, Action<UIAtlas> onLoad)
        {
            UIAtlas atlas;
            // The atlas == null check also catches a cached atlas that Unity has since destroyed,
            // so it is loaded again.
            if (!CachedAtlas.TryGetValue(atlasResourcePath, out atlas) || atlas == null)
            {
                Coroutine loading;
                // Another request is already loading this path. This one waits until that entry is
                // removed, then takes whatever was cached, which is null if that load failed.
                if (Loadings.TryGetValue(atlasResourcePath, out loading))
                {
                    yield return new WaitWhile(() => Loadings.ContainsKey(atlasResourcePath));
                    CachedAtlas.TryGetValue(atlasResourcePath, out atlas);
                    onLoad(atlas);
                    yield break;
                }

                loading = Assets.LoadObject<UIAtlas>(this, atlasResourcePath, a => { atlas = a; }, null, 0.8f);
                Loadings[atlasResourcePath] = loading;

                yield return loading;

                // On failure the Loadings entry is removed so waiters resume, but this requester's
                // onLoad is never called.
                if (atlas == null)
                {
                    Debug.LogWarningFormat("Load atlas {0} got null", atlasResourcePath);
                    Loadings.Remove(atlasResourcePath);
                    yield break;
                }

                atlas.transform.parent = transform;
                atlas.SetActive(false);
                // The atlas is cached before the Loadings entry is removed because waiters resume
                // as soon as the key disappears and read the cache right away.
                CachedAtlas[atlasResourcePath] = atlas;
                Loadings.Remove(atlasResourcePath);
            }

            onLoad(atlas);
        }
    }

    private static AtlasCachePool _Global;

    private static readonly ConditionalWeakTable<UISprite, Coroutine> SpriteLoadings = new ConditionalWeakTable<UISprite, Coroutine>();

    private static AtlasCachePool Global
    {
        get
        {
            // Unity's bool conversion is false for a destroyed pool, so a new one is created.
            if (_Global) return _Global;
            _Global = new GameObject("AtlasCachePool").AddComponent<AtlasCachePool>();
            _Global.transform.parent = GameMainObject.Instance.transform;
            return _Global;
        }
    }

    public static string AtlasResourcePathToAtlasName(string atlasResourcePath)
    {
        // For example, Atlas/ui_main/ui_main gives ui_main. A path with no '/' is returned whole.
        return atlasResourcePath.Split('/').Last();
    }

    public static Coroutine SetAtlas6Sprite(this UISprite sprite, string spriteName, Action<UISprite> onLoad = null)
    {
        return sprite.SetSprite("Atlas/atlas6", spriteName, onLoad);
    }

    public static Coroutine SetUiMainSprite(this UISprite sprite, string spriteName, Vector3 scaleAfterPrefect, Action<UISprite> onLoad = null)
    {
        return sprite.SetUiMainSprite(spriteName, s =>
        {
            s.MakePixelPerfect(scaleAfterPrefect, onLoad);
        });
    }

    public static Coroutine SetUiMainSprite(this UISprite sprite, string spriteName, Action<UISprite> onLoad = null)
    {
        return sprite.SetSprite("Atlas/ui_main/ui_main", spriteName, onLoad);
    }

    public static Coroutine SetSpritePerfect(this UISprite sprite, string atlasResourcePath, string spriteName,
        Vector3 scaleAfterPrefect, Action<UISprite> onLoad = null)
    {
        return sprite.SetSprite(atlasResourcePath, spriteName, s =>
        {
            s.MakePixelPerfect(scaleAfterPrefect, onLoad);
        });
    }

    public static Coroutine SetSpritePerfect(this UISprite sprite, string atlasResourcePath, string spriteName,
        Action<UISprite> onLoad = null)
    {
        return sprite.SetSprite(atlasResourcePath, spriteName, s =>
        {
            s.MakePixelPerfect(onLoad);
        });
    }

    public static Coroutine SetSprite(this UISprite sprite, string atlasResourcePath, string spriteName,
        Action<UISprite> onLoad = null)
    {
        // Unity cannot start a coroutine on an object that is inactive in the hierarchy. A sprite
        // hidden by an inactive parent is therefore refused with null, while a sprite that is only
        // inactive itself is activated first.
        if (!sprite.gameObject.activeInHierarchy && sprite.gameObject.activeSelf)
        {
            Debug.LogWarning("Call SetSprite by inactive in hierarchy UISprite", sprite);
            return null;
        }

        if (!sprite.gameObject.activeSelf)
            sprite.SetActive(true);

        Coroutine previous;
        if (SpriteLoadings.TryGetValue(sprite, out previous) && previous != null)
            sprite.StopCoroutine(previous);
        var coroutine = sprite.StartCoroutine(LoadSprite(sprite, atlasResourcePath, spriteName, onLoad));
        // ConditionalWeakTable.Add throws if the key already exists, so the old entry is removed
        // first. The weak keys also let a destroyed sprite's entry be collected.
        SpriteLoadings.Remove(sprite);
        SpriteLoadings.Add(sprite, coroutine);
        return coroutine;
    }

    private static void MakePixelPerfect(this UISprite s, Action<UISprite> onLoad)
    {
        s.MakePixelPerfect();

        if (onLoad != null)
            onLoad(s);
    }

    private static void MakePixelPerfect(this UISprite s, Vector3 scaleAfterPrefect, Action<UISprite> onLoad)
    {
        s.MakePixelPerfect();
        var scale = s.transform.localScale;
        // Whatever scale MakePixelPerfect leaves is multiplied component by component. For
        // example, (2,2,1) times (0.5,0.5,1) gives (1,1,1).
        var x = scale.x * scaleAfterPrefect.x;
        var y = scale.y * scaleAfterPrefect.y;
        var z = scale.z * scaleAfterPrefect.z;
        s.transform.localScale = new Vector3(x, y, z);

        if (onLoad != null)
            onLoad(s);
    }

    public static IEnumerator LoadSprite(UISprite sprite, string atlasResourcePath, string spriteName,
        Action<UISprite> onLoad = null)
    {
        if (string.IsNullOrEmpty(atlasResourcePath))
        {
            // An empty path clears the atlas but still sets the sprite name and calls onLoad.
            sprite.atlas = null;
        }
        else if (sprite.atlas == null || sprite.atlas.name != AtlasResourcePathToAtlasName(atlasResourcePath))
        {
            UIAtlas atlas = null;
            yield return Global.GetAtlas(atlasResourcePath, a => atlas = a);
            if (atlas == null)
            {
                // Stopping here leaves spriteName unchanged and onLoad uncalled.
                Debug.LogWarningFormat("Load atlas {0} got null", atlasResourcePath);
                yield break;
            }

            sprite.atlas = atlas;
        }

        sprite.spriteName = spriteName;
        if (onLoad != null)
            onLoad(sprite);
    }
}
