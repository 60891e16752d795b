/*
 * Captures exceptions reported through Unity's log callback and the AppDomain's
 * unhandled-exception event, and writes each distinct one as a JSON file in the persistent data
 * folder. Later, once StartUploadCoroutine is called while OnSendReport has subscribers, it reads
 * those files one by one, passes each file's content to the subscribers and then deletes the file.
 * Duplicates are suppressed by stack trace for the component's lifetime, so a repeated exception
 * is saved only once. The most recent instance to Awake becomes the static Instance.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ExceptionCapturer : MonoBehaviour
{
	public enum ExceptionSource
	{
		AppDomainUnhandledException,
		ApplicationLogMessageReceived,
	};

	public class ExceptionLog
	{
		public string				Source;
		public string				Condition;
		public string				StackTrace;
		/// <summary>
		/// Revision and UtcTime are filled in when the log is constructed, not when it is saved;
		/// the "O" format gives round-trip ISO 8601 text.
		/// </summary>
		public int					Revision = SingletonMonoBehaviour<GameMainObject>.Instance.FySvnRevision;
		public string				UtcTime = DateTime.UtcNow.ToString("O");

		public ExceptionLog(ExceptionSource source, Exception ex) {
			Source = source.ToString();
			Condition = string.Format("{0}: {1}", ex.GetType().Name, ex.Message);
			StackTrace = ex.StackTrace;
		}

		public ExceptionLog(ExceptionSource source, string condition, string stackTrace) {
			Source = source.ToString();
			Condition = condition;
			StackTrace = stackTrace;
		}

		public void SaveToFile(string folder) {
			// Names come from the current tick count and match the ex-*.log pattern that GetFiles
			// searches for.
			var filename = string.Format("ex-{0}.log", DateTime.UtcNow.Ticks);
			var filepath = Path.Combine(folder, filename);
			var json = JsonUtility.ToJson(this);
			File.WriteAllText(filepath, json);
		}

		public static string[] GetFiles(string folder) {
			return Directory.GetFiles(folder, "ex-*.log", SearchOption.TopDirectoryOnly);
		}
	}

	public event Action<string> OnSendReport;

	public static ExceptionCapturer Instance { get; private set; }

	private string PersistentDataPath;

	private Coroutine UploadCoroutine;

	private HashSet<string> Handled = new HashSet<string>();

	/// <summary>
	/// Does nothing while an upload is already running or when nobody subscribes to OnSendReport.
	/// </summary>
	public void StartUploadCoroutine() {
		if (UploadCoroutine != null) {
			return;
		}

		if (OnSendReport == null) {
			return;
		}

		UploadCoroutine = StartCoroutine(Upload());
	}

	void Awake() {
		// The previous instance's component is destroyed so only one captures; if the data folder
		// is missing, this one removes itself before subscribing to any events.
		if (Instance != null) {
			Destroy(Instance);
		}
		Instance = this;

		PersistentDataPath = Application.persistentDataPath;
		if (!Directory.Exists(PersistentDataPath)) {
			Debug.LogWarningFormat("PersistentDataPath not exist: {0}", PersistentDataPath);
			Destroy(this);
			return;
		}

		AppDomain.CurrentDomain.UnhandledException += HandleAppDomainUnhandledException;
		Application.logMessageReceivedThreaded += HandleApplicationLogMessageReceived;
	}

	void OnDestroy() {
		AppDomain.CurrentDomain.UnhandledException -= HandleAppDomainUnhandledException;
		Application.logMessageReceivedThreaded -= HandleApplicationLogMessageReceived;
	}

	IEnumerator Upload() {
		if (OnSendReport == null) {
			yield break;
		}
		foreach (var filePath in ExceptionLog.GetFiles(PersistentDataPath)) {
			if (!File.Exists(filePath)) {
				continue;
			}

			string content = null;
			Func<string, string> read = ReadFile;
			// File reads and deletes run as thread pool tasks while the coroutine waits frame by
			// frame, which keeps disk I/O off the main thread.
			var asyncRead = System.Threading.Tasks.Task.Run(() => content = read(filePath)); // delegate BeginInvoke is not supported on .NET
			yield return new WaitUntil(() => asyncRead.IsCompleted);

			if (string.IsNullOrEmpty(content)) {
				continue;
			}

			// Subscribers may leave during the waits; in that case the loop stops and the
			// remaining files are kept for a later run.
			if (OnSendReport == null) {
				UploadCoroutine = null;
				yield break;
			}
			// A file is deleted only after it has been sent, so an empty or unreadable file is
			// skipped and kept.
			OnSendReport(content);

			Action<string> delete = DeleteFile;
			var asyncDelete = System.Threading.Tasks.Task.Run(() => delete(filePath));
			yield return new WaitUntil(() => asyncDelete.IsCompleted);
		}

		UploadCoroutine = null;
	}

	string ReadFile(string filePath) {
		try {
			return File.ReadAllText(filePath);
		}
		catch (Exception ex) {
			Debug.LogWarningFormat("Read exception log fail: {0}", new { filePath, ex });
			return null;
		}
	}

	void DeleteFile(string filePath) {
		try {
			File.Delete(filePath);
		}
		catch (Exception ex) {
			Debug.LogWarningFormat("Delete exception log fail: {0}", new { filePath, ex });
		}
	}

	void HandleApplicationLogMessageReceived(string condition, string stackTrace, LogType type) {
		// Only LogType.Exception entries are recorded; ordinary errors and warnings are ignored.
		if (type != LogType.Exception) {
			return;
		}

		var log = new ExceptionLog(ExceptionSource.ApplicationLogMessageReceived, condition, stackTrace);
		if (Handled.Contains(log.StackTrace)) {
			return;
		}
		Handled.Add(log.StackTrace);

		log.SaveToFile(PersistentDataPath);
	}

	void HandleAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs args) {
		var ex = (Exception)args.ExceptionObject;
		var log = new ExceptionLog(ExceptionSource.AppDomainUnhandledException, ex);
		if (Handled.Contains(log.StackTrace)) {
			return;
		}
		Handled.Add(log.StackTrace);

		log.SaveToFile(PersistentDataPath);
	}
}
