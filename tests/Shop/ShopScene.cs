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
using Xunit;

namespace Tests.Shop
{
	/// <summary>
	/// The scene the shop windows open in, built as the boot scene is: the option singletons, the UI root with
	/// MainPanel and DataLoadManager, a fresh player, and a NetworkTask connected to a loopback peer that
	/// records what the client sends. The game's main task handles the server's messages (its start is left out).
	/// </summary>
	sealed class ShopScene : IDisposable
	{
		sealed class SceneMainTask : MainTask
		{
			public SceneMainTask() : base(50) { }
			public override void OnAddTask() { }
		}

		readonly TcpListener m_Listener;
		readonly TcpEndPoint m_Server;
		readonly List<ProtocolBase> m_Received = new List<ProtocolBase>();
		readonly string m_Prefs;

		public ShopScene()
		{
			m_Prefs = Path.Combine(Path.GetTempPath(), "shop-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", m_Prefs);
			EngineLoop.Reset();
			PlayerParams.Reset();

			var main = new GameObject("GameMainObject");
			main.AddComponent<FunctionOption>();
			main.AddComponent<TestOption>();
			main.AddComponent<FpsCounter>();
			var root = new GameObject("UI Root (2D)");
			var panel = root.AddComponent<MainPanel>();
			panel.Main = Child(root, "Main");
			panel.Foreground = Child(root, "Foreground");
			panel.Popup = Child(root, "Popup");
			root.AddComponent<DataLoadManager>();

			TaskScheduler.Instance.AddTask(new SceneMainTask());

			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			var net = new GameObject("NetworkTask").AddComponent<NetworkTask>();
			net.MapConnection = new ServerConnection("127.0.0.1", (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port, 3f);
			net.Reconnect(net.MapConnection);
			m_Server = new TcpEndPoint(m_Listener.AcceptTcpClient());
			m_Server.BinaryReceived += (sender, e) => m_Received.Add(ProtocolBase.ParseProtocolData(e.Data));
			Until(() => net.ConnectStatus == ConnectStatus.Connected);
			EngineLoop.Step();
		}

		static Transform Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.transform;
		}

		static void Until(Func<bool> done)
		{
			var watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				Thread.Sleep(2);
			}
		}

		/// <summary>What the client has sent so far, of one type (waits briefly for what is on its way).</summary>
		public List<T> Sent<T>() where T : ProtocolBase
		{
			var watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < 200)
			{
				m_Server.Think();
				Thread.Sleep(2);
			}
			return m_Received.OfType<T>().ToList();
		}

		/// <summary>A message of the map server: it reaches the windows through the client's dispatcher.</summary>
		public void Receive(ProtocolBase protocol)
		{
			NetworkTask.Instance.Dispatch(protocol);
			EngineLoop.Step();
		}

		/// <summary>The ask/yes-no windows open on the popup layer, the newest last.</summary>
		public static List<CommonAskWnd> Asks()
		{
			return MainPanel.Instance.Popup.GetComponentsInChildren<CommonAskWnd>(false).ToList();
		}

		/// <summary>Answers the newest yes/no window with its first (yes) button.</summary>
		public static void Yes()
		{
			UICamera.Notify(Asks().Last().m_Buttons[0], "OnClick", null);
			EngineLoop.Step();
		}

		public void Dispose()
		{
			NetworkTask.Instance?.Disconnect();
			m_Server.Disconnect();
			m_Server.Think();
			m_Listener.Stop();
			TaskScheduler.Instance.ReleaseAllTask();
			TaskScheduler.Instance.LateUpdate();
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
			if (Directory.Exists(m_Prefs)) Directory.Delete(m_Prefs, true);
		}
	}
}
