/*
 * Loads Unity assets either from the built-in Resources folder or from remote asset bundles,
 * reporting progress and results through callbacks. The remote path first downloads the bundle
 * manifest once into the static Manifest, then uses each bundle's hash to fetch it through Unity's
 * cache. Concurrent requests for the same bundle URL share one WWW through BundleDownloaders, and
 * BundleWaiters counts the coroutines waiting on it so that only the last one disposes it.
 * LoadObject tries Resources first and downloads only when that yields nothing. Download failures
 * show a dialog whose confirm button quits the app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Assets
{
	/// <summary>
	/// Set only after a fully successful DownloadManifest and then kept; it stays null after a
	/// failed attempt, so the next DownloadBundle call retries the manifest download.
	/// </summary>
	static AssetBundleManifest Manifest;

	/// <summary>
	/// Keyed by full bundle URL so that simultaneous requests for one bundle share a single WWW;
	/// the last waiter removes an entry after success, and a later call replaces an entry that
	/// finished with an error.
	/// </summary>
	static readonly IDictionary<string, WWW> BundleDownloaders = new Dictionary<string, WWW>();

	/// <summary>
	/// Number of DownloadBundle coroutines currently waiting on each WWW; when it falls to zero the
	/// request is disposed.
	/// </summary>
	static readonly IDictionary<WWW, int> BundleWaiters = new Dictionary<WWW, int>();

	static string GetManifestUrl()
	{
		var url = SingletonMonoBehaviour<UrlOption>.Instance.PatchManifestUrl;
		url = TELRELIN.Client.Native.Instance.FilterUrl(url);
		return url;
	}

	/// <summary>
	/// The bundle name is appended with no separator added, so the base URL must already end with
	/// one.
	/// </summary>
	static string GetBundleUrl(string bundleName)
	{
		var url = SingletonMonoBehaviour<UrlOption>.Instance.PatchBaseUrl;
		url = TELRELIN.Client.Native.Instance.FilterUrl(url);
		url += bundleName;
		return url;
	}

	/// <summary>
	/// Each failure shows the quit dialog and returns with Manifest still null; callers detect
	/// failure by checking Manifest again.
	/// </summary>
	static IEnumerator DownloadManifest()
	{
		var url = GetManifestUrl();

		TELRELIN.Logger.Instance.Notice("Download asset bundle manifest from " + url);
		var www = new WWW(url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			ShowFail(www.error);
			TELRELIN.Logger.Instance.Error("Download manifest from '{0}' fail: {1}", www.url, www.error);
			yield break;
		}

		var bundle = www.assetBundle;
		if (bundle == null) {
			ShowFail("Manifest format fail");
			TELRELIN.Logger.Instance.Error("Manifest not found in downloaded asset bundle '{0}'", www.url);
			yield break;
		}

		var loadAsset = bundle.LoadAssetAsync("AssetBundleManifest");
		yield return loadAsset;

		var manifest = loadAsset.asset as AssetBundleManifest;
		if (manifest == null) {
			ShowFail("Manifest empty");
			TELRELIN.Logger.Instance.Error("Manifest not found in downloaded asset bundle '{0}'", www.url);
			yield break;
		}

		manifest.Dump();
		TELRELIN.Logger.Instance.Debug("Patch: 0x{0:X8}", manifest.TotalHash());

		Manifest = manifest;
		// Unload(false) frees the bundle but leaves the loaded manifest object usable.
		bundle.Unload(false);
	}

	/// <summary>
	/// Each MonoBehaviour overload below only starts the matching IEnumerator version on the
	/// caller, so the work stops if the caller is destroyed or its GameObject deactivated.
	/// </summary>
	public static Coroutine LoadObjectFromResources<T>(this MonoBehaviour loader, string path, Action<T> onLoad = null, Action<float> onProgress = null) where T : UnityEngine.Object
	{
		return loader.StartCoroutine(LoadObjectFromResources(path, onLoad, onProgress));
	}

	public static Coroutine LoadGameObjectFromResources(this MonoBehaviour loader, string path, GameObject parent, Action<GameObject> onLoad = null, Action<float> onProgress = null)
	{
		return loader.StartCoroutine(LoadGameObjectFromResources(path, parent, onLoad, onProgress));
	}

	public static Coroutine LoadComponentFromResources<T>(this MonoBehaviour loader, string path, Component parent, Action<T> onLoad = null, Action<float> onProgress = null) where T : Component
	{
		return loader.StartCoroutine(LoadComponentFromResources(path, parent, onLoad, onProgress));
	}

	public static Coroutine LoadComponentFromResources<T>(this MonoBehaviour loader, string path, Component parent, Vector3 loclPosition, Action<T> onLoad = null, Action<float> onProgress = null) where T : Component
	{
		return loader.StartCoroutine(LoadComponentFromResources(path, parent, loclPosition, onLoad, onProgress));
	}

	public static Coroutine DownloadBundle(this MonoBehaviour loader, string bundleName, Action<AssetBundle> onLoad, Action<float> onProgress = null)
	{
		return loader.StartCoroutine(DownloadBundle(bundleName, onLoad, onProgress));
	}

	public static Coroutine DownloadObject<T>(this MonoBehaviour cm, string bundleName, Action<T> onLoad, Action<float> onProgress = null) where T : UnityEngine.Object
	{
		return cm.StartCoroutine(DownloadObject(bundleName, onLoad, onProgress));
	}

	public static Coroutine LoadObject<T>(this MonoBehaviour loader, string atlasResourcePath, Action<T> onLoad, Action<float> onProgress = null, float downloadProgressWeight = 0.8f) where T : UnityEngine.Object
	{
		return loader.StartCoroutine(LoadObject(atlasResourcePath, onLoad, onProgress, downloadProgressWeight));
	}

	public static IEnumerator LoadObjectFromResources<T>(string path, Action<T> onLoad = null, Action<float> onProgress = null) where T : UnityEngine.Object
	{
		var load = Resources.LoadAsync<T>(path);
		// Without a progress callback the request is yielded directly; otherwise it is polled
		// every frame, and the loop exits on completion without a final report, so progress may
		// never reach 1 here.
		if (onProgress == null) {
			yield return load;
		}
		else while (load.isDone == false) {
				onProgress(load.progress);
				yield return new WaitForEndOfFrame();
			}

		// On a failed cast onLoad is never called; LoadObject relies on this to leave its result
		// null and fall back to downloading.
		var orig = load.asset as T;
		if (orig == null) {
			Debug.LogWarningFormat("LoadObjectFromResources cast {0} to {1} got null", load.asset, typeof(T).Name);
			yield break;
		}

		if (onLoad != null) {
			// The callback receives the result of Duplicate, not the loaded asset itself.
			var obj = orig.Duplicate();
			onLoad(obj);
		}
	}

	public static IEnumerator LoadGameObjectFromResources(string path, GameObject parent, Action<GameObject> onLoad = null, Action<float> onProgress = null)
	{
		var load = Resources.LoadAsync<GameObject>(path);
		if (onProgress == null) {
			yield return load;
		}
		else while (load.isDone == false) {
				onProgress(load.progress);
				yield return new WaitForEndOfFrame();
			}

		var loaded = load.asset as GameObject;
		if (loaded == null) {
			Debug.LogWarningFormat("LoadGameObjectFromResources cast {0} to {1} got null", load.asset, "GameObject");
			yield break;
		}

		var obj = loaded.Duplicate();
		obj.InitializeTransform(parent);


		if (onLoad != null) {
			onLoad(obj);
		}
	}

	public static IEnumerator LoadComponentFromResources<T>(string path, Component parent, Action<T> onLoad = null, Action<float> onProgress = null) where T : Component
	{
		return LoadComponentFromResources(path, parent, Vector3.zero, onLoad, onProgress);
	}

	public static IEnumerator LoadComponentFromResources<T>(string path, Component parent, Vector3 localPosition, Action<T> onLoad = null, Action<float> onProgress = null) where T : Component
	{
		var load = Resources.LoadAsync<T>(path);
		if (onProgress == null) {
			yield return load;
		}
		else while (load.isDone == false) {
				onProgress(load.progress);
				yield return new WaitForEndOfFrame();
			}

		var loaded = load.asset as T;
		if (loaded == null) {
			Debug.LogWarningFormat("LoadComponentFromResources cast {0} to {1} got null", load.asset, typeof(T).Name);
			yield break;
		}

		var obj = loaded.Duplicate();
		// parent must not be null, because its transform is read here.
		obj.InitializeTransform(parent.transform, localPosition);

		if (onLoad != null) {
			onLoad(obj);
		}
	}

	public static IEnumerator DownloadBundle(string bundleName, Action<AssetBundle> onLoad, Action<float> onProgress = null)
	{
		var url = GetBundleUrl(bundleName);

		WWW www = null;
		// A finished request that has an error is dropped so this call starts a fresh download; a
		// request still running, or one that finished successfully, is reused.
		if (BundleDownloaders.TryGetValue(url, out www) && www.isDone && !string.IsNullOrEmpty(www.error)) {
			Debug.LogFormat("Find www in BundleDownloaders but failed: {0}", new{www.isDone, www.error});
			www.Dispose();
			BundleDownloaders.Remove(url);
			www = null;
		}

		if (www == null) {
			// The manifest is fetched lazily on first need; if that fails, the call ends without
			// calling onLoad.
			if (Manifest == null) {
				yield return DownloadManifest();
				if (Manifest == null) {
					yield break;
				}
			}

			var hash = Manifest.GetAssetBundleHash(bundleName);
			// A valid hash lets Unity's cache serve the bundle when that version is already
			// stored; with no hash for the name, a plain uncached download is used.
			if (hash.isValid) {
				BundleDownloaders[url] = www = WWW.LoadFromCacheOrDownload(url, hash);
			}
			else {
				Debug.LogWarningFormat("GetAssetBundleHash#{0} is null, will start new WWW", bundleName);
				BundleDownloaders[url] = www = new WWW(url);
			}
		}

		int waiters;
		BundleWaiters.TryGetValue(www, out waiters);
		// Each caller registers before waiting, e.g. two callers on one bundle bring the count to
		// 2.
		BundleWaiters[www] = waiters + 1;

		if (onProgress == null) {
			yield return www;
		}
		else {
			// Starting below zero makes the first reading, even 0, get reported; after that only
			// increases are passed on.
			var last = -1.0f;
			while (!www.isDone) {
				if (www.progress > last) {
					onProgress(last = www.progress);
				}
				yield return new WaitForEndOfFrame();
			}
		}

		// Continuing the example, the first caller to finish leaves 1 and keeps the request alive;
		// the second reaches 0.
		waiters = BundleWaiters[www] - 1;
		if (waiters > 0) {
			BundleWaiters[www] = waiters;
		}
		else {
			BundleWaiters.Remove(www);
		}

		// On error onLoad is not called, and the failed request stays in BundleDownloaders until
		// the next call replaces it.
		if (!string.IsNullOrEmpty(www.error)) {
			Debug.LogWarningFormat("Download bundle fail {0}", url);
			ShowFail(www.error);
			yield break;
		}

		// The bundle is read before Dispose; only the last waiter removes the shared entry, and
		// only if it still points at this request, since a newer call may have replaced it.
		var bundle = www.assetBundle;
		if (waiters == 0) {
			WWW cached;
			if (BundleDownloaders.TryGetValue(url, out cached) && cached == www) {
				BundleDownloaders.Remove(url);
			}
			www.Dispose();
		}

		onLoad(bundle);
	}

	public static IEnumerator DownloadObject<T>(string resourcePath, Action<T> onLoad, Action<float> onProgress = null, float downloadProgressWeight = 0.8f) where T : UnityEngine.Object
	{
		// Progress is split: the download maps to 0..weight and the asset load to weight..1; with
		// the default 0.8, download at 50% reports 0.4 and load at 50% reports 0.9.
		var loadProcessWeight = 1.0f - downloadProgressWeight;

		var bundleName = ResourcePathToBundleName(resourcePath);

		AssetBundle bundle = null;
		if (onProgress == null) {
			yield return DownloadBundle(bundleName, b => bundle = b);
		}
		else {
			yield return DownloadBundle(bundleName, b => bundle = b, p => onProgress(p * downloadProgressWeight));
		}
		// A failed download leaves bundle null, and onLoad is not called.
		if (bundle == null) {
			yield break;
		}

		// The asset is looked up inside the bundle by the full resource path, not by the bundle
		// name.
		var loadAsset = bundle.LoadAssetAsync<T>(resourcePath);
		if (onProgress == null) {
			yield return loadAsset;
		}
		else while (loadAsset.isDone == false) {
				onProgress(loadAsset.progress * loadProcessWeight + downloadProgressWeight);
				yield return new WaitForEndOfFrame();
			}

		var component = loadAsset.asset as T;
		if (component == null) {
			Debug.LogWarningFormat("DownloadComponent#{0} from bundle#{1} fail", typeof(T), resourcePath);
		}
		else {
			onLoad(component);
		}

		// Unload(false) releases the bundle while keeping the asset already handed to onLoad.
		bundle.Unload(false);
	}

	public static IEnumerator LoadObject<T>(string resourcePath, Action<T> onLoad, Action<float> onProgress = null, float downloadProgressWeight = 0.8f)
		where T : UnityEngine.Object
	{
		var obj = (T)null;
		// first load from built-in
		yield return LoadObjectFromResources<T>(resourcePath, o => obj = o, onProgress);

		// When PatchBase equals the release-only CDN location, a missing built-in asset ends the
		// call here without calling onLoad; otherwise the bundle download is tried.
		if (obj == null) {
			// try download
			if (SingletonMonoBehaviour<UrlOption>.Instance.PatchBase == TELRELIN.Game.ServerEnvironment.AssetsPureBinaryReleaseCdnLocation) {
				Debug.LogWarningFormat("Load object {0} got null with ReleaseOnly environment", resourcePath);
				yield break;
			}

			yield return DownloadObject<T>(resourcePath, o => obj = o, onProgress, downloadProgressWeight);
		}

		// make sure progress reach 1.0
		if (onProgress != null) {
			onProgress(1.0f);
		}

		// obj may still be null here if the download failed, so onLoad must handle null.
		onLoad(obj);
	}

	/// <summary>
	/// Only the last '/'-separated segment is kept, e.g. "UI/Icons/atlas" gives "atlas"; a path
	/// with no '/' is returned unchanged.
	/// </summary>
	public static string ResourcePathToBundleName(string path)
	{
		return path.Split('/').Last();
	}

	/// <summary>
	/// Replaces the atlas material's shader and the UITexture shader with whatever Shader.Find
	/// returns for the same name; a null object, or components or shaders that are absent, are
	/// skipped.
	/// </summary>
	public static void ResetNguiWidgetShader(this GameObject obj)
	{
		if (obj == null) {
			return;
		}

		var atlas = obj.GetComponent<UIAtlas>();
		if (atlas != null) {
			if (atlas.spriteMaterial != null) {
				atlas.spriteMaterial.shader = Shader.Find(atlas.spriteMaterial.shader.name);
			}
		}

		var texture = obj.GetComponent<UITexture>();
		if (texture != null) {
			if (texture.shader != null) {
				texture.shader = Shader.Find(texture.shader.name);
			}
		}
	}

	/// <summary>
	/// The message text comes from game setting 228, with an English fallback; confirming the
	/// dialog quits the app, and cancelling returns false.
	/// </summary>
	private static void ShowFail(string error = null)
	{
		var str = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._STRING_>.GetData(228);
		var text = str == null ? "Load assets fail" : str.pString;
		Debug.LogError("Load assets fail: " + error);
		CommonAskWnd.CreateCommonAskWnd(string.Empty, text, () => { TELRELIN.Client.Native.Instance.Quit(); return true; }, () => { return false; }, "CalraRio/Common/CommonAskWnd");
	}
}
