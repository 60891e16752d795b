using System.Linq;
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
	sealed class ItemWndScene : SceneBase
	{
		public ItemWndScene() : base("itemwnd")
		{
			NewPlayer();
			UiRoot(root => MainAndStageCameras(root));
			var game = new GameObject("GameMainObject");
			game.AddComponent<FunctionOption>();
			game.AddComponent<FpsCounter>();
			// the main screen only as the item windows use it (its item panel prefabs, the bag's new-item icon), not started
			var screen = new GameObject("MainScreen");
			// Unity defers Awake on an inactive object until it is activated, so the prefab fields
			// below are set before the main screen wakes.
			screen.SetActive(false);
			var main = screen.AddComponent<MainScreenControll>();
			// Disabled so its Start and Update never run; only its fields are used.
			main.enabled = false;
			main.m_NodeItemPanelPrefab = Resources.Load<GameObject>("CalraRio/ItemWnd/NodeItemPanel");
			main.m_NodeItemPanelDummyPrefab = Resources.Load<GameObject>("CalraRio/ItemWnd/NodeItemPanelDummy");
			main.m_NewItemBagIcon = Child(screen, "NewItemBagIcon").gameObject.AddComponent<UISprite>();
			screen.SetActive(true);

			TaskScheduler.Instance.Awake();
			AddMainTask();
			ConnectMapServer();
		}

		/// <summary>Taps the item's panel in the list.</summary>
		public static void Tap(NodeItemList list, long uid)
		{
			// Single fails the test when the panel is missing or appears twice.
			var dip = list.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Single(d => d.m_DBItem.UniqID == uid);
			// The click goes to the NodeItemPanel child, not to the data panel itself.
			Click(dip.GetComponentInChildren<NodeItemPanel>());
		}
	}
}
