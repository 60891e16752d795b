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

namespace Tests.ItemWnd
{
	/// <summary>
	/// The scene the item windows open in, as the start builds it: the UI root (MainPanel and its Main, Foreground
	/// and Popup layers, the cameras, DataLoadManager), the option singletons and frame counter, a new player, the main screen's item panel
	/// prefab that the item lists take, the game's main task for the server's messages, and a map server on loopback
	/// that keeps what the client sends.
	/// </summary>
	sealed class ItemWndScene : IDisposable
	{
		/// <summary>The game's main task, which hands the server's messages to the windows; its start (the main screen) left out.</summary>
		sealed class SceneMainTask : MainTask
		{
			public SceneMainTask() : base(50) { }
			public override void OnAddTask() { }
		}

		readonly TcpListener m_Listener;
		readonly TcpEndPoint m_Server;
		readonly List<ProtocolBase> m_Sent = new List<ProtocolBase>();
		/// <summary>Exceptions the scripts threw (Unity only logs them).</summary>
		readonly List<string> m_Exceptions = new List<string>();

		public ItemWndScene()
		{
			EngineLoop.Reset();
			Application.logMessageReceived += OnLog;
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "itemwnd-" + Guid.NewGuid().ToString("N")));
			PlayerParams.Reset();
			PlayerParams.Instance.m_lLoginID = 1;

			var root = new GameObject("UI Root (2D)");
			root.SetActive(false);
			var panel = root.AddComponent<MainPanel>();
			panel.Main = Child(root, "Main");
			panel.Foreground = Child(root, "Foreground");
			panel.Popup = Child(root, "Popup");
			var cameras = root.AddComponent<Cameras>();
			cameras.CameraMain = Child(root, "CameraMain").gameObject.AddComponent<Camera>();
			cameras.CameraStage = Child(root, "CameraStage").gameObject.AddComponent<Camera>();
			root.AddComponent<DataLoadManager>();
			root.SetActive(true);
			var game = new GameObject("GameMainObject");
			game.AddComponent<FunctionOption>();
			game.AddComponent<FpsCounter>();
			// the main screen only as the item windows use it (its item panel prefabs, the bag's new-item icon), not started
			var screen = new GameObject("MainScreen");
			screen.SetActive(false);
			var main = screen.AddComponent<MainScreenControll>();
			main.enabled = false;
			main.m_NodeItemPanelPrefab = Resources.Load<GameObject>("CalraRio/ItemWnd/NodeItemPanel");
			main.m_NodeItemPanelDummyPrefab = Resources.Load<GameObject>("CalraRio/ItemWnd/NodeItemPanelDummy");
			main.m_NewItemBagIcon = Child(screen, "NewItemBagIcon").gameObject.AddComponent<UISprite>();
			screen.SetActive(true);

			TaskScheduler.Instance.Awake();
			TaskScheduler.Instance.AddTask(new SceneMainTask());

			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			var task = new GameObject("NetworkTask").AddComponent<NetworkTask>();
			task.MapConnection = new ServerConnection("127.0.0.1", (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port, 3f);
			task.Reconnect(task.MapConnection);
			m_Server = new TcpEndPoint(m_Listener.AcceptTcpClient());
			m_Server.BinaryReceived += (sender, e) => { lock (m_Sent) m_Sent.Add(ProtocolBase.ParseProtocolData(e.Data)); };
			Wait(() => task.ConnectStatus == ConnectStatus.Connected);
		}

		static Transform Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.transform;
		}

		static void Wait(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.ElapsedMilliseconds > 5000) throw new TimeoutException();
				Thread.Sleep(2);
			}
		}

		void OnLog(string text, string stackTrace, LogType type)
		{
			if (type == LogType.Exception) m_Exceptions.Add(text + "\n" + stackTrace);
		}

		public void NoExceptions()
		{
			Xunit.Assert.True(m_Exceptions.Count == 0, string.Join("\n", m_Exceptions));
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

		/// <summary>A server message as the map server sends it: it reaches the windows through the client's dispatcher.</summary>
		public void Receive(ProtocolBase protocol)
		{
			NetworkTask.Instance.Dispatch(protocol);
		}

		public static void Click(GameObject go)
		{
			UICamera.Notify(go, "OnClick", null);
		}

		/// <summary>Taps the item's panel in the list.</summary>
		public static void Tap(NodeItemList list, long uid)
		{
			var dip = list.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Single(d => d.m_DBItem.UniqID == uid);
			Click(dip.GetComponentInChildren<NodeItemPanel>());
		}

		public static void Click(Component c, string path = null)
		{
			Click(path == null ? c.gameObject : c.transform.Find(path).gameObject);
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			m_Server.Disconnect();
			m_Server.Think();
			m_Listener.Stop();
			EngineLoop.Reset();
		}
	}
}
