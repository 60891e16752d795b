/*
 * Shows a title-screen window that downloads a patch manifest and then each listed asset bundle
 * not starting with "map", caching every one in the data load manager while a progress bar and a
 * count track the work. LoadPatch is the entry point: it returns at once when no patch base is
 * configured, otherwise builds the window through Create and waits until IsDone is set. Unity then
 * runs Start, which clears the shared manifest, fetches it with DownloadManifest and, only if one
 * was stored, runs DownloadAssetBundles. Any failure shows a dialog whose confirm quits the
 * application, and IsDone stays false.
 */
using TELRELIN;
using GameData = TELRELIN.GameData;
using TELRELIN.Client;
using TELRELIN.Game;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Logger = TELRELIN.Logger;

/// <summary>
/// 启动时主画面的最上层会覆盖通知消息，该窗口有最高的优先级。
/// </summary>
public class AssetBundleLoadWnd : MonoBehaviour {
    /// <summary>
    /// 正在创建窗口。
    /// </summary>
    public static AssetBundleLoadWnd Instance { get; private set; }

    /// <summary>
    /// 下载的AssetBundle加载完毕。
    /// </summary>
    public bool IsDone { get; private set; }

    /// <summary>
    /// 加载方式设为挂载更新。
    /// </summary>
    public static bool IsMaintain {
        // True when patching is configured but no manifest is stored, which holds from the start
        // of Start until DownloadManifest succeeds and stays so after any manifest failure.
        get { return SingletonMonoBehaviour<UrlOption>.Instance.PatchBase != ServerEnvironment.None && Manager.Manifest == null; }
    }

    /// <summary>
    /// 下载并加载AssetBundle。
    /// </summary>
    public static IEnumerator LoadPatch() {
        if (SingletonMonoBehaviour<UrlOption>.Instance.PatchBase == ServerEnvironment.None) {
            yield break;
        }

        var wnd = Create();
        // 等待加载完成。
        yield return new WaitUntil(() => wnd.IsDone);

        Destroy(wnd.gameObject);
    }

    private static AssetBundleLoadWnd Create() {
        // Only one loader may exist: the old one's coroutines are stopped before its object is
        // destroyed, so it cannot keep writing to the shared manifest or bundle cache.
        if (Instance != null) {
            Instance.StopAllCoroutines();
            Destroy(Instance.gameObject);
        }

        // 创建加载窗口。
        Instance = Manager.LoadUI<AssetBundleLoadWnd>("CalraRio/TitleWnd/AssetBundleLoadWnd");
        Instance.transform.parent = MainPanel.Instance.Main;
        Instance.LoagingProgress = LoagingProgress.Create(Instance, new Vector3(0f, -580f, -10f));
        Instance.SetActive(true);
        return Instance;
    }

    private static DataLoadManager Manager {
        get { return DataLoadManager.Instance; }
    }

    private LoagingProgress LoagingProgress;

    /// <summary>
    /// 逐个下载AssetBundle并加载。
    /// </summary>
    private IEnumerator Start() {
        // Clearing first keeps IsMaintain true during the download and lets the check below tell
        // whether this run stored a manifest.
        Manager.Manifest = null;
        IsDone = false;

        ShowProgress(0f);
        yield return DownloadManifest();
        if (Manager.Manifest == null) {
            yield break;
        }

        yield return DownloadAssetBundles();
    }


    /// <summary>
    /// 下载描述文件。
    /// </summary>
    private IEnumerator DownloadManifest() {
        var url = SingletonMonoBehaviour<UrlOption>.Instance.PatchManifestUrl;
        url = Native.Instance.FilterUrl(url);
        Logger.Instance.Notice("Download asset bundle manifest from " + url);
        var www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            ShowFail(www.error);
            Logger.Instance.Error("Download manifest from '{0}' fail: {1}", www.url, www.error);
            yield break;
        }

        var assetBundle = www.assetBundle;
        if (assetBundle == null) {
            ShowFail("Manifest format fail");
            Logger.Instance.Error("Manifest not found in downloaded asset bundle '{0}'", www.url);
            yield break;
        }

        // 不加载所有资源，以确保没有循环依赖。
        var loadAsset = assetBundle.LoadAssetAsync("AssetBundleManifest");
        yield return loadAsset;
        var manifest = loadAsset.asset as AssetBundleManifest;
        if (manifest == null) {
            ShowFail("Manifest empty");
            Logger.Instance.Error("Manifest not found in downloaded asset bundle '{0}'", www.url);
            yield break;
        }

        // Unload(false) frees the bundle while keeping the already loaded manifest object usable.
        assetBundle.Unload(false);
        manifest.Dump();
        // Logs the manifest's combined hash as eight upper-case hex digits.
        Logger.Instance.Debug("Patch: 0x{0:X8}", manifest.TotalHash());

        Manager.Manifest = manifest;

		// 显示最新版本号。
		TitleControll.g_Instance.SetVersionLabel();
    }

    /// <summary>
    /// 下载资源。
    /// </summary>
    private IEnumerator DownloadAssetBundles() {
        Manager.UnmountAllAssetBundleCache();
        var urlBase = SingletonMonoBehaviour<UrlOption>.Instance.PatchBaseUrl;
        var bundles = Manager.Manifest
            .GetAllAssetBundles()
            .Where(b => !b.StartsWith("map", StringComparison.Ordinal))    // 地图不能提前下载，不然OpeningCutscene终止时，地图没有加载。
            .ToArray();
        // Each bundle gets an equal share of the bar: with 4 bundles step is 0.25, and bundle
        // index 2 half downloaded shows (2 + 0.5) × 0.25 = 0.625. With no bundles the loop is
        // skipped, so the infinite step is never used.
        var step = 1f / bundles.Length;
        for (int i = 0; i < bundles.Length; i++) {
            var bundle = bundles[i];
            var url = urlBase + bundle;
            url = Native.Instance.FilterUrl(url);
            var hash = Manager.Manifest.GetAssetBundleHash(bundle);
            // Unity reuses a cached copy matching this URL and hash, and downloads only when none
            // exists.
            var www = WWW.LoadFromCacheOrDownload(url, hash);
            while (!www.isDone) {
                ShowProgress((i + www.progress) * step);
                yield return new WaitForEndOfFrame();
            }
            if (!string.IsNullOrEmpty(www.error)) {
                ShowFail(www.error);
                Logger.Instance.Error("Download asset bundle '{1}' fail: {0}", www.error, bundle);
                yield break;
            }
            Manager.AddAssetBundleCache(bundle, www.assetBundle);
            // Shows the index of the bundle just finished, so the first shows 0; the full count
            // appears only after the loop.
            ShowLoadNum(i, bundles.Length);
            yield return new WaitForEndOfFrame();
        }

        ShowProgress(1f);
        ShowLoadNum(bundles.Length, bundles.Length);
        yield return new WaitForEndOfFrame();

        // Setting this last releases LoadPatch's wait, which then destroys the window.
        IsDone = true;
    }

    /// <summary>
    /// 显示进度。
    /// </summary>
    private void ShowProgress(float progress) {
        LoagingProgress.Progress = progress;
    }
    /// <summary>
    /// モデルのロード数を表示する
    /// </summary>
    private void ShowLoadNum(int loadnum, int allNum) {
        LoagingProgress.LoadNumber.text = string.Format("{0} / {1}", loadnum, allNum);
    }

    /// <summary>
    /// 显示资源加载失败的提示。
    /// </summary>
    private void ShowFail(string error = null) {
        // Uses string 228 when the lookup gives a value, and otherwise falls back to the English
        // text with the error appended.
        var msg = GameData._STRING_.GetStringOrDefeult(228) ?? "Load assets fail: " + error;
        // The confirm callback quits the application.
        CommonAskWnd.CreateCommonAskWnd(string.Empty,
                                        msg,
                                        () => { Native.Instance.Quit(); return true; },
                                        () => false,
                                        "CalraRio/Common/CommonAskWnd");
    }
}
