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
using Tests.Settings;
using UnityEngine;

namespace Tests.Stage
{
	/// <summary>
	/// The boot scene as the start builds it (UI root with MainPanel, Cameras and DataLoadManager; GameMainObject with
	/// its option singletons, its title start left out), a player, the stage rows of the test and a map server on
	/// loopback that keeps what the client sends. Enter() hands M2C_StageData to StageWnd as MainTask does and runs
	/// frames until the stage is ready. Exceptions the scripts throw (Unity only logs them) are kept in Exceptions.
	/// </summary>
	sealed class StageScene : IDisposable
	{
		public const long Self = 1;
		public const uint StageId = 1;

		readonly TcpListener m_Listener;
		readonly TcpEndPoint m_Server;
		readonly List<ProtocolBase> m_Sent = new List<ProtocolBase>();
		public readonly List<string> Exceptions = new List<string>();

		public StageScene(params (string file, string xml)[] settings)
		{
			EngineLoop.Reset();
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(Path.GetTempPath(), "stage-" + Guid.NewGuid().ToString("N")));
			Application.logMessageReceived += OnLog;
			SettingXml.Load(new[] { ("stage", "<stage><row id=\"1\" name=\"Town\" type=\"0\" model=\"Data/stage/stage0001\"/></stage>"),
				("job", "<job><row id=\"1\" name=\"Novice\" default_weapon=\"" + (byte)TELRELIN.Game.ItemSystem.ItemType.Sword + "\"/></job>") }
				.Where(d => settings.All(s => s.file != d.Item1)).Concat(settings).ToArray());

			GameObject uiRoot = new GameObject("UI Root (2D)");
			uiRoot.SetActive(false);
			MainPanel panel = uiRoot.AddComponent<MainPanel>();
			panel.Main = Child(uiRoot, "Main").transform;
			panel.Foreground = Child(uiRoot, "Foreground").transform;
			panel.Popup = Child(uiRoot, "Popup").transform;
			Cameras cameras = uiRoot.AddComponent<Cameras>();
			cameras.CameraClear = Child(uiRoot, "CameraClear").AddComponent<Camera>();
			cameras.CameraStage = Child(uiRoot, "CameraStage").AddComponent<Camera>();
			cameras.CameraStage.orthographic = true;
			cameras.CameraStage.orthographicSize = 100;
			cameras.CameraStageUI = Child(uiRoot, "CameraStageUI").AddComponent<Camera>();
			cameras.CameraMain = Child(uiRoot, "CameraMain").AddComponent<Camera>();
			cameras.UICameraStage = cameras.CameraStage.gameObject.AddComponent<UICamera>();
			cameras.CameraStageUI.orthographic = true;
			cameras.UICameraMain = cameras.CameraMain.gameObject.AddComponent<UICamera>();
			uiRoot.AddComponent<DataLoadManager>();
			uiRoot.SetActive(true);

			GameObject main = new GameObject("GameMainObject");
			main.AddComponent<FunctionOption>();
			main.AddComponent<TestOption>();
			main.AddComponent<UrlOption>();
			main.AddComponent<GameMainObject>().enabled = false;
			cameras.AdjustResolutionAndCameraParameters();
			PlayerParams.Instance.m_lLoginID = Self;
			PlayerParams.Instance.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			StageMenu.Create(panel.Main.gameObject);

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

		static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.parent = parent.transform;
			return child;
		}

		void OnLog(string text, string stackTrace, LogType type)
		{
			if (type == LogType.Exception) Exceptions.Add(text + "\n" + stackTrace);
		}

		public void NoExceptions()
		{
			Xunit.Assert.True(Exceptions.Count == 0, string.Join("\n", Exceptions));
		}

		public static M2C_Player Player(long id, float x, float z, byte sex = 0)
		{
			var player = new M2C_Player { name = "P" + id, outlook = new M2C_Outlook { sex = sex, job = 1 } };
			player.mobility.id = id;
			player.mobility.from = player.mobility.to = new Vector(x, z);
			return player;
		}

		public static M2C_Monster Monster(long id, uint monster, float x, float z)
		{
			var mob = new M2C_Monster { monster = monster };
			mob.mobility.id = id;
			mob.mobility.from = mob.mobility.to = new Vector(x, z);
			return mob;
		}

		/// <summary>Enters the stage with these objects (the player himself among them) and runs frames until it is ready.</summary>
		public StageWnd Enter(M2C_StageData data)
		{
			data.stage = StageId;
			data.login_id = Self;
			StageWnd wnd = StageWnd.Create(data);
			for (int i = 0; i < 200 && !wnd.Ready; i++)
				EngineLoop.Step();
			Xunit.Assert.True(wnd.Ready, string.Join("\n", Exceptions));
			return wnd;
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
