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
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks;
using UnityEngine;

namespace Tests.Social
{
	/// <summary>
	/// The scene the social windows open in, as the start builds it: the UI root (MainPanel with its Main, Foreground
	/// and Popup layers, DataLoadManager), the option singletons of GameMainObject, a new player, and a map server on
	/// loopback that keeps what the client sends. Server messages reach the windows through MainTask's handlers.
	/// Exceptions the scripts throw (Unity only logs them) are kept in Exceptions.
	/// </summary>
	sealed class SocialScene : IDisposable
	{
		readonly TcpListener m_Listener;
		readonly TcpEndPoint m_Server;
		readonly List<ProtocolBase> m_Sent = new List<ProtocolBase>();
		public readonly List<string> Exceptions = new List<string>();
		public readonly MainTask Server = new MainTask(50);

		public SocialScene()
		{
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "social-" + Guid.NewGuid().ToString("N")));
			Application.logMessageReceived += OnLog;
			var options = new GameObject("GameMainObject");
			options.AddComponent<GameMainObject>().enabled = false;
			PlayerParams.Reset();
			PlayerParams.Instance.m_lLoginID = 1;
			PlayerParams.Instance.m_pName = "Me";
			PlayerParams.Instance.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			CommonAskWnd.Clear();

			options.AddComponent<FunctionOption>();
			options.AddComponent<TestOption>();
			options.AddComponent<FpsCounter>();
			var root = new GameObject("UI Root (2D)");
			root.SetActive(false);
			var panel = root.AddComponent<MainPanel>();
			panel.Main = Child(root, "Main");
			panel.Foreground = Child(root, "Foreground");
			panel.Popup = Child(root, "Popup");
			root.AddComponent<DataLoadManager>();
			root.SetActive(true);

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

		void OnLog(string text, string stackTrace, LogType type)
		{
			if (type == LogType.Exception) Exceptions.Add(text + "\n" + stackTrace);
		}

		/// <summary>Fails with the exceptions the scripts threw, if any.</summary>
		public void NoExceptions()
		{
			Xunit.Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
		}

		static Transform Child(GameObject parent, string name)
		{
			var go = new GameObject(name);
			go.transform.parent = parent.transform;
			return go.transform;
		}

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

		/// <summary>The message box shown last (CommonAskWnd), or null.</summary>
		public static CommonAskWnd LastAsk()
		{
			return MainPanel.Instance.Popup.GetComponentsInChildren<CommonAskWnd>().LastOrDefault();
		}

		/// <summary>The text of the message box shown last, or null.</summary>
		public static string Asked()
		{
			var ask = LastAsk();
			return ask == null ? null : ask.m_ContentLabel.text;
		}

		public static void Click(GameObject go)
		{
			UICamera.Notify(go, "OnClick", null);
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
			CommonAskWnd.Clear();
			EngineLoop.Reset();
		}
	}
}
