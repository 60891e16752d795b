/*
 * Runs a loading window with a progress bar while game setting data is loaded. LoadSetting creates
 * the window and waits until IsDone. Start picks the source. When the URL option's SettingBase is
 * the default environment, bundled Resources are parsed. Otherwise an MD5 text is downloaded, and
 * an encrypted zip package is fetched with that MD5, decrypted and parsed. Each path hands the
 * parsed rows to per-group loader delegates, updates the shared progress widgets and ends by
 * setting IsDone, after which Start checks _GAME_SETTING_.MD5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;
using Ionic.Zip;
using UnityEngine;

public class SettingLoadWnd : MonoBehaviour
{
	/// <summary>
	/// The single live window: Create stops the coroutines of any previous instance and destroys it
	/// before building a new one.
	/// </summary>
	public static SettingLoadWnd Instance { get; private set; }
	private LoagingProgress LoagingProgress;
	/// <summary>
	/// Start sets this to false, and only a load path that finishes without error sets it to true;
	/// on every failure branch it stays false, so LoadSetting does not move on.
	/// </summary>
	public bool IsDone { get; private set; }

	/// <summary>
	/// Must be run as a coroutine by the caller; excluded particles are loaded only after all
	/// settings are in, then the window is removed.
	/// </summary>
	public static IEnumerator LoadSetting()
	{
		var wnd = Create();
		yield return new WaitUntil(() => wnd.IsDone);
		EffectSystemData.LoadExcludeParticles();
		Destroy(wnd.gameObject);
	}

	private static SettingLoadWnd Create()
	{
		if (Instance != null) {
			Instance.StopAllCoroutines();
			Destroy(Instance.gameObject);
		}
		Instance = DataLoadManager.Instance.LoadUI<SettingLoadWnd>("CalraRio/TitleWnd/SettingLoadWnd", true);
		Instance.transform.parent = MainPanel.Instance.Main;
		// The progress widget is assigned before Create returns, since every ShowProgress and
		// ShowLoadNum call dereferences it.
		Instance.LoagingProgress = LoagingProgress.Create(Instance, new Vector3(0f, -580f, -10f));
		Instance.SetActive( true );
		return Instance;
	}

	IEnumerator LoadFromResourceSerialize()
	{
		var xmlLoadFiles = Settings.AllXmlFileLoad.Select(x => new {
			Loader = new Action<Stream, string>(x.Load),
			Requests = x.XmlSettingFiles.Select(f => new { File = f, Request = Resources.LoadAsync<TextAsset>("setting/" + Path.GetFileNameWithoutExtension(f.FileName)) }).ToArray()
		}).ToArray();

		int completed = 0;
		int total = Settings.AllXmlFileLoad.Sum(x => x.XmlSettingFiles.Length);
		ShowProgress(completed, total);
		ShowLoadNum(completed, total);
		var finishedData = new Dictionary<string, byte[]>();

		foreach (var xmlLoadFile in xmlLoadFiles) {
			var requests = xmlLoadFile.Requests;
			foreach (var request in requests) {
				yield return request.Request;
				var asset = request.Request.asset as TextAsset;
				if (asset == null) {
					CommonAskWnd.Alert(string.Format("Load setting fail: {0}", request.File.FileName), string.Empty);
					yield break;
				}
				var b = asset.bytes;
				finishedData[request.File.FileName] = b;
				xmlLoadFile.Loader(new MemoryStream(b), request.File.NodeName);
				completed++;
				ShowProgress(completed, total);
				ShowLoadNum(completed, total);
				yield return new WaitForFixedUpdate();
			}
		}
		ShowProgress(completed, total);
		ShowLoadNum(completed, total);
		yield return new WaitForEndOfFrame();
		_GAME_SETTING_.ComputeMD5(finishedData);
		IsDone = true;
	}

	IEnumerator LoadFromResource()
	{
		// All Resources.LoadAsync requests are issued here at once, so they load concurrently,
		// while the loop below consumes them strictly in group and file order.
		var settingLoaderDatasList = _GAME_SETTING_.AllLoaderArgs
			.Select(a => new {
				Loader = a.Loader,
				Requests = a.Files.Select(f => new {
					File = f,
					Request = Resources.LoadAsync<TextAsset>("setting/" + f)
				}).ToArray()
			})
			.ToArray();
		int completed = 0;
		// Counts files, not groups: groups of 3 and 2 files give a total of 5, so progress moves
		// in steps of 0.2.
		int total = settingLoaderDatasList.Sum(p => p.Requests.Length);
		ShowProgress(completed, total);
		ShowLoadNum(completed, total);
		var finishedData = new Dictionary<string, byte[]>();

		foreach (var settingLoaderDatas in settingLoaderDatasList) {
			// Rows from every file of one group are merged, and that group's Loader receives them
			// once, after its last file.
			var dataList = new List<Dictionary<string, string>>();
			var requests = settingLoaderDatas.Requests;
			foreach (var request in requests) {
				yield return request.Request;
				var asset = request.Request.asset as TextAsset;
				if (asset == null) {
					CommonAskWnd.Alert(string.Format("Load setting fail: {0}", request.File), string.Empty);
					yield break;
				}
				var b = asset.bytes;
				// XML parsing runs on a worker task and the coroutine polls it once per frame; a
				// fault arrives wrapped, so InnerException holds the parser's own error.
				var task = Task.Factory.StartNew(() => _GAME_SETTING_.ParseSettingFromXMLData(b));
				yield return new WaitUntil(() => task.IsCompleted);
				if (task.IsFaulted) {
					var error = task.Exception.InnerException;
					CommonAskWnd.Alert(string.Format("Load setting fail: {0}\n{1}", request.File, error.Message ?? error.ToString()), string.Empty);
					yield break;
				}
				dataList.AddRange(task.Result);
				// The raw bytes are kept per file name so ComputeMD5 receives every loaded file at
				// the end.
				finishedData[request.File] = b;
				completed++;
				ShowProgress(completed, total);
				ShowLoadNum(completed, total);
				yield return new WaitForFixedUpdate();
			}
			settingLoaderDatas.Loader(dataList);
		}
		ShowProgress(completed, total);
		ShowLoadNum(completed, total);
		yield return new WaitForEndOfFrame();
		_GAME_SETTING_.ComputeMD5(finishedData);
		IsDone = true;
	}

	void ShowFail(string error = null)
	{
		// Uses the text of string entry 227 when it exists; otherwise it shows "Can't get
		// setting:" plus the error. Confirming quits through the native client.
		var errorMsg = _GAME_SETTING_<uint, _STRING_>.GetData(227);
		string display = errorMsg != null ? errorMsg.pString : "Can't get setting:" + error;
		CommonAskWnd.CreateCommonAskWnd("", display, () => {
			TELRELIN.Client.Native.Instance.Quit();
			return true;
		}, () => {
			return false;
		}, "CalraRio/Common/CommonAskWnd");
	}
	
	void ShowProgress(int completed, int count = 100)
	{
		// Gives a fraction of completed work, e.g. 3 of 12 gives 0.25.
		LoagingProgress.Progress = (float)completed / count;
	}

	void ShowProgress(float progress)
	{
		LoagingProgress.Progress = progress;
	}

	void ShowLoadNum(int loadnum, int allNum)
	{
		LoagingProgress.LoadNumber.text = string.Format("{0} / {1}", loadnum, allNum);
	}

	IEnumerator LoadFromEncodedWWW()
	{
		var baseUrl = SingletonMonoBehaviour<UrlOption>.Instance.SettingBaseUrl;
		// MD5 読み込み
		var md5Url = baseUrl + "setting.md5";
		md5Url = TELRELIN.Client.Native.Instance.FilterUrl(md5Url);
		TELRELIN.Logger.Instance.Notice("Download setting md5 from " + md5Url);
		
		ShowProgress(0, 100);

		var www = new WWW(md5Url);
		yield return www;

		if (!string.IsNullOrEmpty(www.error)) {
			ShowFail(www.error);
			TELRELIN.Logger.Instance.Error("Download md5 from '{0}' fail: {1}", www.url, www.error);
			yield break;
		}

		// The downloaded text is stored as the setting MD5 before it is checked, and the empty
		// check below stops the load.
		var md5 = _GAME_SETTING_.MD5 = www.text;
		if (string.IsNullOrEmpty(md5)) {
			ShowFail("MD5 is empty");
			TELRELIN.Logger.Instance.Error("MD5 is empty in downloaded content '{0}'", www.url);
			yield break;
		}

		var settingUrl = baseUrl + "setting.dat";
		settingUrl = TELRELIN.Client.Native.Instance.FilterUrl(settingUrl);
		// The MD5 goes along with the package URL, and the loop below shows the request's own
		// progress and its current and total counts on each fixed update.
		var md5WWW = MD5CacheWWW.LoadFromCacheOrDownload(settingUrl, md5);
		while (!md5WWW.isDone) {
			ShowProgress(md5WWW.progress);
			ShowLoadNum(md5WWW.current, md5WWW.total);
			yield return new WaitForFixedUpdate();
		}
		if (!string.IsNullOrEmpty(md5WWW.error)) {
			ShowFail(md5WWW.error);
			TELRELIN.Logger.Instance.Error("Download setting from '{0}' fail: {1}", settingUrl, md5WWW.error);
			yield break;
		}

		// Yielding the nested enumerator runs the whole package load before this coroutine ends.
		yield return LoadDownloadSetting(md5WWW.LocalFilePath);
	}

	IEnumerator LoadDownloadSetting(string settingPackageFilePath)
	{
		// 暗号化されたパッケージファイルを読み込む
		var task = Task.Factory.StartNew(() => {
			var encrypted = File.ReadAllBytes(settingPackageFilePath);
			var decoder = new TripleDESs("SETTING_PACKAGE_KEY_PLACEHOLDER");
			return decoder.Decrypt(encrypted);
		});
		yield return new WaitUntil(() => task.IsCompleted);
		if (task.IsFaulted) {
			var error = task.Exception.InnerException;
			ShowFail(error.Message ?? error.ToString());
			TELRELIN.Logger.Instance.Error("Load download setting from '{0}' fail: {1}", settingPackageFilePath, error.Message ?? error.ToString());
			yield break;
		}

		var pack = task.Result;
		var rdr = new MemoryStream(pack);
		var settingLoaderArgsList = _GAME_SETTING_.AllLoaderArgs.ToArray();

		var completed = 0;
		var all = settingLoaderArgsList.Sum(x => x.Files.Length);
		
		// Entry names are read as UTF-8 so lookups by setting file name match.
		var package = ZipFile.Read(rdr, new ReadOptions() {
			Encoding = Encoding.UTF8
		});
		foreach (var settingLoaderArgs in settingLoaderArgsList) {
			// Groups are processed one after another, each on a worker task; the callback
			// increments completed from that worker while this loop redraws progress every frame.
			// A fault names the group's first file and disposes the package.
			var task2 = Task.Factory.StartNew(() => LoadOncSetting(settingLoaderArgs, package, () => completed++));
			while (!task2.IsCompleted) {
				ShowProgress(completed, all);
				ShowLoadNum(completed, all);
				yield return new WaitForEndOfFrame();
			}
			if (task2.IsFaulted) {
				var error = task2.Exception.InnerException;
				CommonAskWnd.Alert(string.Format("Load setting fail: {0}\n{1}", settingLoaderArgs.Files.First() , error.Message ?? error.ToString()), string.Empty);
				package.Dispose();
				yield break;
			}
		}
		package.Dispose();

		ShowProgress(completed, all);
		ShowLoadNum(completed, all);
		yield return new WaitForEndOfFrame();

		IsDone = true;
	}

	/// <summary>
	/// Runs on a worker thread, so here each group's Loader is called off the main thread, unlike
	/// in LoadFromResource.
	/// </summary>
	void LoadOncSetting(_GAME_SETTING_.LoaderArgs arg, ZipFile package, Action onOnce)
	{
		var dataList = new List<Dictionary<string, string>>();
		foreach (var f in arg.Files) {
			var entryStream = new MemoryStream();
			var entryName = f + ".xml";
			// The entry name is the setting name plus ".xml"; a missing entry throws, which faults
			// the task and is reported by the caller.
			if (!package.EntryFileNames.Contains(entryName))
				throw new FileLoadException("Entry not found: " + entryName);

			package[entryName].Extract(entryStream);
			// Extract leaves the stream at its end, so it is rewound before parsing.
			entryStream.Position = 0;
			dataList.AddRange(_GAME_SETTING_.ParseSettingFromXMLStream(entryStream));
			onOnce();
		}
		arg.Loader(dataList);
	}

	IEnumerator Start()
	{
		IsDone = false;
		_GUILD_INFO_.FacilitiesClear();

		var settingBase = SingletonMonoBehaviour<UrlOption>.Instance.SettingBase;
		// A default SettingBase selects the bundled resources; the warning then logs how many
		// events have a nonzero Group.
		if (settingBase == default(ServerEnvironment)) {
			yield return LoadFromResource();
			Debug.LogWarning(new { NoEvent = _GAME_SETTING_<uint, _EVENT_>.GetDataList().Count(e => e.Group != 0) });
		} else {
			yield return LoadFromEncodedWWW();
		}

		// An empty MD5 after loading is treated as failure: a dialog built from string entries 207
		// and 208 offers to open the executable URL and exit. Otherwise the version label is set.
		if (string.IsNullOrEmpty(_GAME_SETTING_.MD5)) {
			TELRELIN.Logger.Instance.Error("Load setting check md5 fail");
			var message = _STRING_.GetString(207);
			var detail = _STRING_.GetStringOrDefeult(208) ?? "Load setting check md5 fail";
			Func<bool> onQuit = TELRELIN.Client.Native.Instance.OpenExecutableURLThenExit;
			CommonAskWnd.CreateCommonAskWnd(message, detail, onQuit, () => false, "CalraRio/Common/CommonAskWnd");
		} else {
			TELRELIN.Logger.Instance.Debug("Setting MD5: " + _GAME_SETTING_.MD5);
			TitleControll.g_Instance.SetVersionLabel();
		}
	}
}
