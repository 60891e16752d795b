using System.Linq;
using TELRELIN.Network.Protocols.Structure;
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
	sealed class SocialScene : SceneBase
	{
		/// <summary>
		/// Server messages are fed through this task's handlers, standing in for the network.
		/// </summary>
		public readonly MainTask Server = new MainTask(50);

		public SocialScene() : base("social")
		{
			var options = new GameObject("GameMainObject");
			options.AddComponent<GameMainObject>().enabled = false;
			var player = NewPlayer();
			player.m_pName = "Me";
			player.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			// Cleared here and again in Dispose, so message boxes from one test are not left for
			// the next.
			CommonAskWnd.Clear();

			options.AddComponent<FunctionOption>();
			options.AddComponent<TestOption>();
			options.AddComponent<FpsCounter>();
			UiRoot();
			ConnectMapServer();
		}

		/// <summary>The message box shown last (CommonAskWnd), or null.</summary>
		public static CommonAskWnd LastAsk()
		{
			// The newest box is taken to be the last child of the Popup layer.
			return MainPanel.Instance.Popup.GetComponentsInChildren<CommonAskWnd>().LastOrDefault();
		}

		/// <summary>The text of the message box shown last, or null.</summary>
		public static string Asked()
		{
			var ask = LastAsk();
			return ask == null ? null : ask.m_ContentLabel.text;
		}

		public override void Dispose()
		{
			CommonAskWnd.Clear();
			base.Dispose();
		}
	}
}
