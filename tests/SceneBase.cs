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
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks;
using TELRELIN.Tasks.Base;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What the area scenes share: a fresh engine with its own PlayerPrefs folder, the exceptions the scripts throw (Unity only
	/// logs them), the UI root as the boot scene holds it, the game's main task, a map server on loopback that keeps what the
	/// client sends, and the clicks and frames the tests run. Each area's scene builds, in its own order, what its windows need.
	/// </summary>
	public abstract class SceneBase : IDisposable
	{
		/// <summary>The game's main task, which hands the server's messages to the windows; its start (the main screen) left out.</summary>
		sealed class SceneMainTask : MainTask
		{
			public SceneMainTask() : base(50) { }
			/// <summary>
			/// Left empty so that adding the task builds nothing; the task still dispatches the
			/// server's messages.
			/// </summary>
			public override void OnAddTask() { }
		}

		readonly string m_Folder;
		LoopbackServer m_Server;
		public readonly List<string> Exceptions = new List<string>();

		protected SceneBase(string area)
		{
			// A unique folder per scene keeps PlayerPrefs from passing from one test to another.
			m_Folder = Path.Combine(Path.GetTempPath(), area + "-" + Guid.NewGuid().ToString("N"));
			// The folder is set before the engine is reset, so the fresh engine has it from the
			// start.
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", m_Folder);
			EngineLoop.Reset();
			Application.logMessageReceived += OnLog;
		}

		public string Folder { get { return m_Folder; } }

		void OnLog(string text, string stackTrace, LogType type)
		{
			// Only exceptions are kept; errors and warnings pass.
			if (type == LogType.Exception) Exceptions.Add(text + "\n" + stackTrace);
		}

		/// <summary>Fails with the exceptions the scripts threw, if any.</summary>
		public void NoExceptions()
		{
			// The message lists every exception with its stack trace.
			Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
		}

		protected static Transform Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.transform;
		}

		/// <summary>A new player, logged in as 1.</summary>
		protected static PlayerParams NewPlayer()
		{
			// Login id 1 is what the ranking test matches as "me".
			PlayerParams.Reset();
			PlayerParams.Instance.m_lLoginID = 1;
			return PlayerParams.Instance;
		}

		/// <summary>"UI Root (2D)" with MainPanel and its Main, Foreground and Popup layers, what <paramref name="more"/> adds
		/// (the cameras) and DataLoadManager; awake once it is whole.</summary>
		protected static MainPanel UiRoot(Action<GameObject> more = null)
		{
			var root = new GameObject("UI Root (2D)");
			// The root stays inactive while it is built, so its components wake only once
			// MainPanel's layers, the cameras and DataLoadManager are all there.
			root.SetActive(false);
			var panel = root.AddComponent<MainPanel>();
			panel.Main = Child(root, "Main");
			panel.Foreground = Child(root, "Foreground");
			panel.Popup = Child(root, "Popup");
			if (more != null) more(root);
			root.AddComponent<DataLoadManager>();
			root.SetActive(true);
			return panel;
		}

		/// <summary>The cameras the windows look for: CameraMain and CameraStage.</summary>
		protected static Cameras MainAndStageCameras(GameObject root)
		{
			var cameras = root.AddComponent<Cameras>();
			cameras.CameraMain = Child(root, "CameraMain").gameObject.AddComponent<Camera>();
			cameras.CameraStage = Child(root, "CameraStage").gameObject.AddComponent<Camera>();
			return cameras;
		}

		/// <summary>Adds the game's main task, which handles the server's messages.</summary>
		protected static void AddMainTask()
		{
			TaskScheduler.Instance.AddTask(new SceneMainTask());
		}

		/// <summary>Connects the game's NetworkTask to a map server on loopback and waits until both ends are up.</summary>
		protected void ConnectMapServer()
		{
			m_Server = new LoopbackServer();
			var task = new GameObject("NetworkTask").AddComponent<NetworkTask>();
			task.MapConnection = new ServerConnection("127.0.0.1", m_Server.Port, 3f);
			task.Reconnect(task.MapConnection);
			// Pump accepts and drives the server end. Both sides must report the connection, or
			// Wait fails after 5 s.
			Wait(() => { m_Server.Pump(); return m_Server.Connected && task.ConnectStatus == ConnectStatus.Connected; });
		}

		static void Wait(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				// The test fails after 5 s instead of hanging.
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				Thread.Sleep(2);
			}
		}

		/// <summary>Runs frames of the player loop.</summary>
		public void Frames(int n = 1)
		{
			EngineLoop.Step(n);
		}

		/// <summary>The protocols of type T the client has sent so far (waits briefly for what is on its way).</summary>
		public List<T> Sent<T>() where T : ProtocolBase
		{
			var watch = Stopwatch.StartNew();
			// The full 200 ms is always pumped, since what the client sent may still be in flight
			// on the socket.
			while (watch.ElapsedMilliseconds < 200)
			{
				m_Server.Pump();
				Thread.Sleep(2);
			}
			// Received is never cleared, so each call returns everything since connecting; a later
			// request is read with Last().
			return m_Server.Received.OfType<T>().ToList();
		}

		/// <summary>A message of the map server: it reaches the windows through the client's dispatcher.</summary>
		public virtual void Receive(ProtocolBase protocol)
		{
			// The protocol goes straight to the dispatcher, with no socket in between.
			NetworkTask.Instance.Dispatch(protocol);
		}

		public static void Click(GameObject go)
		{
			UICamera.Notify(go, "OnClick", null);
		}

		public static void Click(Component c, string path = null)
		{
			// Transform.Find returns null for a missing path, so a wrong path throws here.
			Click(path == null ? c.gameObject : c.transform.Find(path).gameObject);
		}

		public virtual void Dispose()
		{
			Application.logMessageReceived -= OnLog;
			if (m_Server != null) m_Server.Dispose();
			EngineLoop.Reset();
			// DirectoryNotFoundException derives from IOException, so a folder never written is
			// skipped too. A folder still in use is left behind rather than failing the test.
			try { Directory.Delete(m_Folder, true); } catch (IOException) { }
		}
	}

	/// <summary>A map server on loopback: it talks with the newest client, keeps what it sends and answers what the test tells it to.</summary>
	public sealed class LoopbackServer : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, which Port reads once started.
		/// </summary>
		readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		TcpEndPoint m_Client;
		public readonly List<ProtocolBase> Received = new List<ProtocolBase>();

		public LoopbackServer() { m_Listener.Start(); }

		public ushort Port { get { return (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

		public bool Connected { get { return m_Client != null; } }

		public void Pump()
		{
			// Each new connection replaces m_Client, so only the newest client is talked to.
			while (m_Listener.Pending())
			{
				m_Client = new TcpEndPoint(m_Listener.AcceptTcpClient());
				// Protocols are kept in the order they arrive.
				m_Client.BinaryReceived += (sender, e) => Received.Add(ProtocolBase.ParseProtocolData(e.Data));
			}
			if (m_Client != null) m_Client.Think();
		}

		/// <summary>
		/// Needs a connected client.
		/// </summary>
		public void Send(ProtocolBase protocol) { m_Client.SendProtocol(protocol); }

		public void Dispose()
		{
			if (m_Client != null) { m_Client.Disconnect(); m_Client.Think(); }
			m_Listener.Stop();
		}
	}
}
