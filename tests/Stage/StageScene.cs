using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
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
	sealed class StageScene : SceneBase
	{
		public const long Self = 1;
		public const uint StageId = 1;

		public StageScene(params (string file, string xml)[] settings) : base("stage")
		{
			// These are default stage and job rows. A test that passes the same file replaces the
			// default rather than adding to it. The default stage has no zoom limits.
			SettingXml.Load(new[] { ("stage", "<stage><row id=\"1\" name=\"Town\" type=\"0\" model=\"Data/map/map01/map01\"/></stage>"),
				("job", "<job><row id=\"1\" name=\"Novice\" default_weapon=\"" + (byte)TELRELIN.Game.ItemSystem.ItemType.Sword + "\"/></job>") }
				.Where(d => settings.All(s => s.file != d.Item1)).Concat(settings).ToArray());

			Cameras cameras = null;
			MainPanel panel = UiRoot(uiRoot =>
			{
				cameras = uiRoot.AddComponent<Cameras>();
				cameras.CameraClear = Child(uiRoot, "CameraClear").gameObject.AddComponent<Camera>();
				cameras.CameraStage = Child(uiRoot, "CameraStage").gameObject.AddComponent<Camera>();
				cameras.CameraStage.orthographic = true;
				// The stage camera starts orthographic at size 100, the size the camera tests
				// assume.
				cameras.CameraStage.orthographicSize = 100;
				cameras.CameraStageUI = Child(uiRoot, "CameraStageUI").gameObject.AddComponent<Camera>();
				cameras.CameraMain = Child(uiRoot, "CameraMain").gameObject.AddComponent<Camera>();
				cameras.UICameraStage = cameras.CameraStage.gameObject.AddComponent<UICamera>();
				cameras.CameraStageUI.orthographic = true;
				cameras.UICameraMain = cameras.CameraMain.gameObject.AddComponent<UICamera>();
			});

			GameObject main = new GameObject("GameMainObject");
			main.AddComponent<FunctionOption>();
			main.AddComponent<TestOption>();
			main.AddComponent<UrlOption>();
			main.AddComponent<GameMainObject>().enabled = false;
			// cameras is assigned inside the UiRoot callback. This call relies on that callback
			// having run before UiRoot returns.
			cameras.AdjustResolutionAndCameraParameters();
			// The login id equals Self, so the object with id Self becomes StageSelf.
			PlayerParams.Instance.m_lLoginID = Self;
			PlayerParams.Instance.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			StageMenu.Create(panel.Main.gameObject);
			ConnectMapServer();
		}

		public static M2C_Player Player(long id, float x, float z, byte sex = 0)
		{
			var player = new M2C_Player { name = "P" + id, outlook = new M2C_Outlook { sex = sex, job = 1 } };
			player.mobility.id = id;
			// From and to are equal, so the player is entered standing still.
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
			// The stage and login are overwritten, so callers pass only the objects.
			data.stage = StageId;
			data.login_id = Self;
			StageWnd wnd = StageWnd.Create(data);
			// At most 200 frames are run. On failure the message lists the kept exceptions, so a
			// load that never finishes shows why.
			for (int i = 0; i < 200 && !wnd.Ready; i++)
				EngineLoop.Step();
			Xunit.Assert.True(wnd.Ready, string.Join("\n", Exceptions));
			return wnd;
		}
	}
}
