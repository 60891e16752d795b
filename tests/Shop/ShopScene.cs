using System.Collections.Generic;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.NetworkTasks;
using TELRELIN.Tasks.Base;
using UnityEngine;

namespace Tests.Shop
{
	/// <summary>
	/// The scene the shop windows open in, built as the boot scene is: the option singletons, the UI root with
	/// MainPanel and DataLoadManager, a fresh player, and a NetworkTask connected to a loopback peer that
	/// records what the client sends. The game's main task handles the server's messages (its start is left out).
	/// </summary>
	sealed class ShopScene : SceneBase
	{
		public ShopScene() : base("shop-tests")
		{
			// Player state is static, so each scene starts from a fresh player.
			PlayerParams.Reset();

			var main = new GameObject("GameMainObject");
			main.AddComponent<FunctionOption>();
			main.AddComponent<TestOption>();
			main.AddComponent<FpsCounter>();
			UiRoot();

			AddMainTask();
			ConnectMapServer();
			// One step lets the tasks and the connection set up above run before a test acts.
			EngineLoop.Step();
		}

		/// <summary>A message of the map server: it reaches the windows through the client's dispatcher.</summary>
		public override void Receive(ProtocolBase protocol)
		{
			base.Receive(protocol);
			// Steps once so the dispatched message has reached the windows before the caller
			// asserts.
			EngineLoop.Step();
		}

		/// <summary>The ask/yes-no windows open on the popup layer, the newest last.</summary>
		public static List<CommonAskWnd> Asks()
		{
			// Inactive windows are left out (false), so a closed ask is not counted.
			return MainPanel.Instance.Popup.GetComponentsInChildren<CommonAskWnd>(false).ToList();
		}

		/// <summary>Answers the newest yes/no window with its first (yes) button.</summary>
		public static void Yes()
		{
			Click(Asks().Last().m_Buttons[0]);
			EngineLoop.Step();
		}

		public override void Dispose()
		{
			// Tears down in the reverse order of the constructor: the peer first, then the tasks,
			// then the scene.
			NetworkTask.Instance?.Disconnect();
			TaskScheduler.Instance.ReleaseAllTask();
			TaskScheduler.Instance.LateUpdate();
			base.Dispose();
		}
	}
}
