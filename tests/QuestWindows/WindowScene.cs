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
	sealed class WindowScene : SceneBase
	{
		/// <param name="mainScreen">whether the main screen (as the attendance reads it) is there</param>
		public WindowScene(bool mainScreen = true) : base("questwnd")
		{
			// "Hero" is the name the naming test expects to keep after a failure.
			NewPlayer().m_pName = "Hero";
			UiRoot(root =>
			{
				var cameras = MainAndStageCameras(root);
				cameras.UICameraStage = cameras.CameraStage.gameObject.AddComponent<UICamera>();
			});
			var game = new GameObject("GameMainObject");
			game.AddComponent<FunctionOption>();
			game.AddComponent<TestOption>();
			if (mainScreen)
			{
				var screen = new GameObject("MainScreen");
				// Unity holds Awake on an inactive object, so the fields are set before
				// MainScreenControll wakes. Being disabled, it is never started.
				screen.SetActive(false);
				var main = screen.AddComponent<MainScreenControll>();
				main.enabled = false;
				main.m_MainMenu = Child(screen, "MainMenu").gameObject;
				main.m_MainMenu.SetActive(false);
				screen.SetActive(true);
			}

			AddMainTask();
			ConnectMapServer();
		}

		public static string Text(Component c, string path)
		{
			return c.transform.Find(path).GetComponent<UILabel>().text;
		}

		public override void Dispose()
		{
			// The scheduler is a singleton that outlives the scene, so its tasks are released,
			// with one LateUpdate, before the base tears down the engine.
			TaskScheduler.Instance.ReleaseAllTask();
			TaskScheduler.Instance.LateUpdate();
			// LockMoving is static and would otherwise carry into the next test.
			QuestInfo.LockMoving = false;
			base.Dispose();
		}
	}
}
