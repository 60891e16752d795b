using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	/// <summary>
	/// The boot scene as the player loads it ("UI Root (2D)" with MainPanel, Cameras, DataLoadManager; "GameMainObject"
	/// with the game and its option singletons), in a fresh engine with its own PlayerPrefs folder.
	/// </summary>
	public sealed class GameScene : SceneBase
	{
		public GameScene() : base("boot")
		{
			// Each scene's PlayerPrefs folder must exist before the game writes to it.
			Directory.CreateDirectory(Folder);
		}

		/// <summary>Makes the scene's root objects as the Launcher does; their Awake runs at once, their Start with the next frame.</summary>
		public void Build()
		{
			BootScene.Build();
		}

		/// <summary>Builds the scene and runs it until the title has picked its account server (which forgets any map connection).</summary>
		public void BuildToTitle()
		{
			Build();
			// An empty m_ServerNow means no account server has been picked yet.
			RunUntil(() => TitleControll.g_Instance != null && TitleControll.g_Instance.m_ServerNow.text != string.Empty);
		}

		/// <summary>Points the map connection at the server; connected, as after the map login, when asked.</summary>
		public static void MapConnection(LoopbackServer server, bool connected)
		{
			// The reconnect request must echo this login id.
			TELRELIN.Data.PlayerParams.Instance.m_lLoginID = 77;
			NetworkTask.Instance.MapConnection = new ServerConnection("127.0.0.1", server.Port, 3f);
			if (!connected) return;
			// Only a connected request makes the reconnect, so tests can watch it being triggered
			// by a post instead.
			NetworkTask.Instance.Reconnect(NetworkTask.Instance.MapConnection);
			RunUntil(() => NetworkTask.Instance.ConnectStatus == ConnectStatus.Connected, server);
		}

		/// <summary>Runs frames (pumping the server, if any) until the condition holds, the game's clock never ahead of the real one
		/// (the sockets work in real time); fails after ten seconds of real time.</summary>
		public static void RunUntil(Func<bool> done, LoopbackServer server = null)
		{
			Stopwatch watch = Stopwatch.StartNew();
			float start = Time.time;
			while (!done())
			{
				// The time limit is real time, since the game clock is held back below.
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				EngineLoop.Step();
				if (server != null) server.Pump();
				// This sleeps at least 1 ms each frame, and longer while Time.time is ahead of
				// real time. For example, 0.5 s of game time after 0.3 s of real time sleeps about
				// 0.2 s, so game timers never run out before a socket can answer.
				do Thread.Sleep(1); while (Time.time - start > watch.Elapsed.TotalSeconds);
			}
		}
	}
}
