/*
 * Runs two tests on windows opened without the main screen. One puts the player in the field stage
 * 2 with the town stage 1 visited, then follows the town's portal through the city and field tabs
 * up to the warp request. The other opens the naming window from a dialog, then feeds it a failed
 * and then a successful naming reply.
 */
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The world map shows the portals of the tab's stage type, named once visited, and warps to one on
	/// confirmation; the naming event of a dialog opens the naming window, which sends the name and closes
	/// once the server takes it.
	/// </summary>
	[Collection("GameSettings")]
	public class MapAndNamingTests
	{
		[Fact]
		public void AVisitedTownOfTheCityTabWarpsOnConfirmation()
		{
			SettingXml.Load(("stage", "<stage><stage id=\"1\" name=\"Town\" type=\"0\"/><stage id=\"2\" name=\"Field\" type=\"1\"/></stage>"));
			using (var scene = new WindowScene(mainScreen: false))
			{
				PlayerParams.Instance.StageID = 2;
				PlayerParams.Instance.m_StageVisited.Add(1);
				MapWnd.Create();
				scene.Frames(3);
				MapPortal portal = MapWnd.g_Instance.m_MapInnerPanel.GetComponentInChildren<MapPortal>(true);

				Assert.True(portal.gameObject.activeInHierarchy);
				Assert.Equal(("Town", "Icon0061"), (portal.m_PortalName.text, portal.m_Button.spriteName));
				// The player stands in stage 2, so the town portal carries no you-are-here mark.
				Assert.False(portal.m_ImageYouAreHere.activeSelf);
				WindowScene.Click(MapWnd.g_Instance, "BtnField");
				// Town is stage type 0 and the field tab holds type 1 stages, so its portal is
				// hidden.
				Assert.False(portal.gameObject.activeSelf);
				WindowScene.Click(MapWnd.g_Instance, "BtnCity");
				scene.Frames();

				WindowScene.Click(portal.m_Button.gameObject);
				scene.Frames();
				WindowScene.Click(MapWarpWnd.g_Instance, "Confirm/Yes");
				C2M_ChangeStage warp = Assert.Single(scene.Sent<C2M_ChangeStage>());
				Assert.Equal((1u, (byte)1), (warp.stageId, warp.tag));
			}
		}

		[Fact]
		public void TheNamingEventOpensTheWindowThatSendsTheNameUntilTheServerTakesIt()
		{
			SettingXml.Load(("event_base", $"<event_base><event_base id=\"8\" type=\"{(int)_EVENT_.Type.OpenNaming}\"/></event_base>"));
			using (var scene = new WindowScene(mainScreen: false))
			{
				// The dialog entry is 8 shifted left by 8 bits, which puts the loaded event id 8
				// above the low byte.
				scene.Receive(new M2C_Dialog { start_group = 8, dialogs = new[] { 8u << 8 } });
				scene.Frames(3);
				NamingWnd wnd = NamingWnd.Instance;
				Assert.NotNull(wnd);

				wnd.m_Input.text = "Aria";
				WindowScene.Click(wnd, "OK");
				Assert.Equal("Aria", Assert.Single(scene.Sent<C2M_PlayerNaming>()).Name);
				scene.Receive(new M2C_PlayerNaming { LoginID = 1, Name = "Aria", result = M2C_PlayerNaming.Result.Fail });
				scene.Frames();
				Assert.NotNull(NamingWnd.Instance);
				// A failed reply leaves the window open and the name as WindowScene set it.
				Assert.Equal("Hero", PlayerParams.Instance.m_pName);

				scene.Receive(new M2C_PlayerNaming { LoginID = 1, Name = "Aria", result = M2C_PlayerNaming.Result.Succeed });
				scene.Frames();
				Assert.Null(NamingWnd.Instance);
				Assert.Equal("Aria", PlayerParams.Instance.m_pName);
			}
		}
	}
}
