/*
 * Drives the party panel and a stage player's chat bubble through server handlers and simulated
 * clicks, then checks what the widgets show and what the client sends. Member builds group rows
 * that share group 77. The first test passes them through MainTask.HandleM2C_UpdateGroupData and
 * runs frames so GroupInfo redraws. It then clicks the menu and the to-leader button and counts
 * the requests kept by the scene. A later client update moves the leader to a personal stage, and
 * the same click then shows a message box instead of sending. Each test first resets PlayerParams,
 * whose player and stage id are shared state.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.StageSyatem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Tasks;
using Tests.Settings;
using Tests.Stage;
using UnityEngine;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// The party beside the stage menu: partners on this stage show their HP and MP, the others the stage they are on;
	/// the way to a leader on another stage is offered, and taken only where the warp rules allow; only the leader
	/// may kick, hand over the lead or disband. A player's talk pops up over his head on the stage until it fades.
	/// </summary>
	[Collection("GameSettings")]
	public class PartyTests
	{
		/// <summary>
		/// Builds a member row in group 77, the group the update names. HP and MP rates default to
		/// 1000, which reads as full: Bob's 250 and 500 show as bars filled to 0.25 and 0.5.
		/// </summary>
		static DB_CLIENT_DATA Member(long id, string name, uint stage, int hp = 1000, int mp = 1000)
		{
			var now = PlayerParams.ServerTime;
			// The login time is the current server time and the logout a day earlier, so both
			// stamps are consistent.
			return new DB_CLIENT_DATA { login_id = id, name = name, stage = stage, group_id = 77, hp_rate = hp, mp_rate = mp, LastLoginTime = now, LastLogoutTime = now.AddDays(-1) };
		}

		[Fact]
		public void PartnersShowWhereTheyAreAndTheLeaderIsReachedWhereTheWarpRulesAllow()
		{
			PlayerParams.Reset();
			using var scene = new StageScene();
			// Builds one stage row, with the StageType written as its byte value.
			string Stage(uint id, string name, StageType type) =>
				"<row id=\"" + id + "\" name=\"" + name + "\" type=\"" + (byte)type + "\" model=\"Data/map/map01/map01\"/>";
			// String 3168 is the text that shows when the way to the leader is refused.
			SettingXml.Load(
				("stage", "<stage>" + Stage(1, "Town", StageType.CITY) + Stage(2, "Field", StageType.FIELD) + Stage(5, "Trial", StageType.PERSONAL_STAGE) + "</stage>"),
				("string", "<string><row id=\"3168\" text=\"Can't go there\"/></string>"),
				("job", "<job/>"), ("item", "<item/>"));
			// Entering happens before StageID is set, so the party sees the player on stage 1, the
			// same stage Bob is on.
			scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20) } });
			PlayerParams.Instance.StageID = StageScene.StageId;
			PlayerParams.Instance.m_HP = 100;
			var server = new MainTask(50);

			// Ann (login 2) leads from stage 2, so the player (login 1) is not the leader.
			server.HandleM2C_UpdateGroupData(new M2C_UpdateGroupData
			{
				group = new DB_GROUP_DATA { group_id = 77, leader = 2 },
				clients = new[] { Member(1, "Me", 1), Member(2, "Ann", 2), Member(3, "Bob", 1, 250, 500) },
			});
			// Thirty frames let the panel redraw from the new group data.
			scene.Frames(30);
			var party = GroupInfo.g_Instance;
			// The partner labels start with Ann and Bob in the order given; the player's own row
			// "Me" is not among them.
			Assert.Equal(new[] { "Ann", "Bob" }, party.m_PartnerNames.Take(2).Select(n => n.text));
			// Only two partners exist, so the third slot stays hidden.
			Assert.False(party.m_PartnerObj[2].activeSelf);
			// Ann is on stage 2: her HP and MP block is hidden and the name of her stage is shown
			// instead.
			Assert.Equal((false, "Field"), (party.m_PartnerInfo[0].activeSelf, party.m_StageName[0].text));
			// A partner on another stage gets a 73-unit-high background; Bob, on this stage, gets
			// a 50-unit one.
			Assert.Equal(new Vector3(260, 73, 1), party.m_PartnerBG[0].transform.localScale);
			Assert.Equal((true, 0.25f, 0.5f), (party.m_PartnerInfo[1].activeSelf, party.m_HPBars[1].fillAmount, party.m_MPBars[1].fillAmount));
			Assert.Equal(new Vector3(260, 50, 1), party.m_PartnerBG[1].transform.localScale);

			// not the leader: the menu offers only to leave
			SocialScene.Click(party.m_PartnerObj[1]);
			// For a member who is not the leader, the three leader-only entries are disabled,
			// though their labels stay in the menu.
			Assert.Equal(new[] { false, false, false }, new[] { party.m_MenuKick, party.m_MenuLeaderChange, party.m_MenuDisband }.Select(c => c.enabled));
			Assert.Equal(new[] { "Kick", "Change leader", "Disband", "Leave", "Close" }, party.m_Menu.GetComponentsInChildren<UILabel>().Select(l => l.text));
			SocialScene.Click(party, "Menu/Leave");
			// Leaving sends exactly one C2M_GroupLeave.
			Assert.Single(scene.Sent<C2M_GroupLeave>());

			// The button is shown because the leader stands on another stage.
			Assert.True(party.m_ToLeaderButton.activeSelf);
			SocialScene.Click(party.m_ToLeaderButton);
			// The warp request names the leader, login 2.
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_ChangeMapToSelectPlayer>()).player.login_id);

			// Ann moves to stage 5, a PERSONAL_STAGE.
			server.HandleM2C_UpdateClientData(new M2C_UpdateClientData { client = Member(2, "Ann", 5) });
			scene.Frames(30);
			SocialScene.Click(party.m_ToLeaderButton);
			// The warp rules refuse a personal stage, so string 3168 pops up instead of a request.
			Assert.Equal("Can't go there", SocialScene.Asked());
			// Still a single request: the one from before, with no second one added.
			Assert.Single(scene.Sent<C2M_ChangeMapToSelectPlayer>());
			scene.NoExceptions();
		}

		[Fact]
		public void AStagePlayersTalkPopsUpOverHisHeadUntilItFades()
		{
			PlayerParams.Reset();
			using var scene = new StageScene();
			SettingXml.Load(("stage", "<stage><row id=\"1\" name=\"Town\" type=\"0\" model=\"Data/map/map01/map01\"/></stage>"), ("job", "<job/>"), ("item", "<item/>"));
			var stage = scene.Enter(new M2C_StageData { players = new[] { StageScene.Player(StageScene.Self, 10, 20), StageScene.Player(2, 30, 20) } });
			stage.PopupChat(2, " Hello ");
			var bubble = stage.GetChar(2).GetComponentInChildren<PlayerChatBubble>();
			Assert.Equal("Hello", bubble.m_Message.text);
			scene.Frames(600);
			Assert.Null(stage.GetChar(2).GetComponentInChildren<PlayerChatBubble>());
			scene.NoExceptions();
		}
	}
}
