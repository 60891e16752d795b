// Stand-in for the Unity engine (not rebuilt): UnityEngine.Application as a desktop player sees it.
// persistentDataPath honours the environment variable UNITY_PERSISTENT_DATA; OpenURL only logs the address.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;

		public static RuntimePlatform platform
		{
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Fixed strings here, unlike Unity, which returns the version, product and company names
		/// from the project's Player Settings.
		/// </summary>
		public static string version { get { return "1.0"; } }
		public static string productName { get { return "Game"; } }
		public static string companyName { get { return "DefaultCompany"; } }

		/// <summary>
		/// The program's own folder, unlike a Windows or Linux Unity player, whose dataPath is its
		/// &lt;name&gt;_Data folder.
		/// </summary>
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static string persistentDataPath
		{
			get
			{
				string path = PersistentDataFolder;
				Directory.CreateDirectory(path);
				return path;
			}
		}
		internal static string PersistentDataFolder
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
				return string.IsNullOrEmpty(path)
					? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity3d", companyName, productName)
					: path;
			}
		}
		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Path.GetTempPath(), "unity3d", companyName, productName);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only logs, unlike Unity, which opens the address in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		/// <summary>Sends OnApplicationQuit to the scripts and raises quitting; the host ends the program.</summary>
		public static void Quit()
		{
			EngineLoop.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
			quitting?.Invoke();
		}

		internal static void CallLogCallback(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
			logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			logMessageReceivedThreaded = null;
			quitting = null;
			runInBackground = false;
			targetFrameRate = -1;
		}
	}
}
