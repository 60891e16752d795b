using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using UnityEngine;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The scene the quest, feat, attendance, news, ranking, gift and mob album windows open in, as the start builds it:
	/// the UI root (MainPanel with Main, Foreground and Popup, the cameras, DataLoadManager), the option singletons, the
	/// main screen as these windows read it (not started), a new player, and a map server on loopback that keeps what
	/// the client sends. The game's main task handles the server's messages; its start, which builds the whole main
	/// screen, is left out.
	/// </summary>
	sealed class WindowScene : IDisposable
	{
		sealed class SceneMainTask : MainTask
		{
			public SceneMainTask() : base(50) { }
			public override void OnAddTask() { }
		}

		readonly TcpListener m_Listener;
		readonly TcpEndPoint m_Server;
		readonly List<ProtocolBase> m_Sent = new List<ProtocolBase>();

		/// <param name="mainScreen">whether the main screen (as the attendance reads it) is there</param>
		public WindowScene(bool mainScreen = true)
		{
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "questwnd-" + Guid.NewGuid().ToString("N")));
			PlayerParams.Reset();
			PlayerParams.Instance.m_lLoginID = 1;
			PlayerParams.Instance.m_pName = "Hero";

			var root = new GameObject("UI Root (2D)");
			root.SetActive(false);
			var panel = root.AddComponent<MainPanel>();
			panel.Main = Child(root, "Main");
			panel.Foreground = Child(root, "Foreground");
			panel.Popup = Child(root, "Popup");
			var cameras = root.AddComponent<Cameras>();
			cameras.CameraMain = Child(root, "CameraMain").gameObject.AddComponent<Camera>();
			cameras.CameraStage = Child(root, "CameraStage").gameObject.AddComponent<Camera>();
			cameras.UICameraStage = cameras.CameraStage.gameObject.AddComponent<UICamera>();
			root.AddComponent<DataLoadManager>();
			root.SetActive(true);
			var game = new GameObject("GameMainObject");
			game.AddComponent<FunctionOption>();
			game.AddComponent<TestOption>();
			if (mainScreen)
			{
				var screen = new GameObject("MainScreen");
				screen.SetActive(false);
				var main = screen.AddComponent<MainScreenControll>();
				main.enabled = false;
				main.m_MainMenu = Child(screen, "MainMenu").gameObject;
				main.m_MainMenu.SetActive(false);
				screen.SetActive(true);
			}

			TaskScheduler.Instance.AddTask(new SceneMainTask());

			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			var task = new GameObject("NetworkTask").AddComponent<NetworkTask>();
			task.MapConnection = new ServerConnection("127.0.0.1", (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port, 3f);
			task.Reconnect(task.MapConnection);
			m_Server = new TcpEndPoint(m_Listener.AcceptTcpClient());
			m_Server.BinaryReceived += (sender, e) => { lock (m_Sent) m_Sent.Add(ProtocolBase.ParseProtocolData(e.Data)); };
			var watch = Stopwatch.StartNew();
			while (task.ConnectStatus != ConnectStatus.Connected)
			{
				if (watch.ElapsedMilliseconds > 5000) throw new TimeoutException();
				Thread.Sleep(2);
			}
		}

		static Transform Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.transform;
		}

		/// <summary>Runs frames of the player loop.</summary>
		public void Frames(int n = 1)
		{
			EngineLoop.Step(n);
		}

		/// <summary>The protocols of type T the client has sent so far.</summary>
		public List<T> Sent<T>() where T : ProtocolBase
		{
			var watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < 200)
			{
				m_Server.Think();
				Thread.Sleep(2);
			}
			lock (m_Sent) return m_Sent.OfType<T>().ToList();
		}

		/// <summary>A message of the map server: it reaches the windows through the client's dispatcher.</summary>
		public void Receive(ProtocolBase protocol)
		{
			NetworkTask.Instance.Dispatch(protocol);
		}

		public static void Click(GameObject go)
		{
			UICamera.Notify(go, "OnClick", null);
		}

		public static void Click(Component c, string path)
		{
			Click(c.transform.Find(path).gameObject);
		}

		public static string Text(Component c, string path)
		{
			return c.transform.Find(path).GetComponent<UILabel>().text;
		}

		public void Dispose()
		{
			m_Server.Disconnect();
			m_Server.Think();
			m_Listener.Stop();
			TaskScheduler.Instance.ReleaseAllTask();
			TaskScheduler.Instance.LateUpdate();
			QuestInfo.LockMoving = false;
			EngineLoop.Reset();
		}
	}
}
