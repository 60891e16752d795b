/*
 * Boots to the title and drives the settings windows by clicking objects found by their paths
 * under each window, stepping one frame after each click. The first test follows BaseWnd.NowWnd
 * from the menu to its options and back. The second checks the option ticks against CharacterFlag
 * and the C2M_ModifyCharacterFlag packet each switch sends.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using UnityEngine;
using Xunit;

namespace Tests.Boot
{
	/// <summary>
	/// The settings menu and its system options: the window stack of BaseWnd (a window opened from another goes back
	/// to it, re-created), and the invite switches, each shown and sent as its own character flag.
	/// </summary>
	[Collection("GameSettings")]
	public class SettingsWindowTests
	{
		static void Click(Component window, string path)
		{
			UICamera.Notify(window.transform.Find(path).gameObject, "OnClick", null);
			// The frame after the click lets the opened or closed windows take effect before the
			// test reads them.
			EngineLoop.Step();
		}

		[Fact]
		public void TheOptionsOpenedFromTheMenuGoBackToTheMenu()
		{
			using (var scene = new GameScene())
			{
				scene.BuildToTitle();
				var menu = SetWndNew.Create();
				EngineLoop.Step();
				Assert.Same(menu, BaseWnd.NowWnd);

				Click(menu, "Grid/System");
				var options = SetOptionWnd.g_Instance;
				Assert.Same(options, BaseWnd.NowWnd);
				// Opening the options destroys the menu, and Unity's == reports it as null.
				Assert.True(menu == null);

				Click(options, "Back");
				Assert.True(options == null);
				// Back builds a new menu, which becomes the current window.
				Assert.NotNull(SetWndNew.g_Instance);
				Assert.Same(SetWndNew.g_Instance, BaseWnd.NowWnd);

				// Only that new menu is left under the main panel.
				Assert.Single(MainPanel.Instance.Main.GetComponentsInChildren<BaseWnd>());
			}
		}

		[Fact]
		public void EachInviteSwitchShowsAndSendsItsOwnFlag()
		{
			using (var scene = new GameScene())
			using (var server = new LoopbackServer())
			{
				scene.BuildToTitle();
				// Connected, so the switches' packets reach the server.
				GameScene.MapConnection(server, connected: true);
				PlayerParams.Instance.CharacterFlag = CharacterFlag.DisableInviteGroup | CharacterFlag.HideGetItemMessage;
				SetOptionWnd.Create();
				var options = SetOptionWnd.g_Instance;

				// Each tick shows the opposite of its disable or hide flag, so group invites and
				// item messages are off.
				Assert.False(options.m_EnableGroupInviteTick.activeSelf);
				Assert.True(options.m_EnableFriendInviteTick.activeSelf);
				Assert.True(options.m_EnableGuildInviteTick.activeSelf);
				Assert.False(options.m_ShowItemGetMsgTick.activeSelf);
				Assert.True(options.m_ShowJobEXPMsgTick.activeSelf);

				Click(options, "Options/EnableGroupInvite");
				Click(options, "Options/EnableFriendInvite");
				Click(options, "Options/EnableGuildInvite");
				// Each switch sends one packet whose Reverse names the flag that switch toggles.
				GameScene.RunUntil(() => server.Received.Count == 3, server);

				Assert.Equal(new[] { CharacterFlag.DisableInviteGroup, CharacterFlag.DisableInviteFriend, CharacterFlag.DisableInviteGuild },
					server.Received.Select(p => Assert.IsType<C2M_ModifyCharacterFlag>(p).Reverse));
			}
		}
	}
}
