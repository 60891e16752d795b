/*
 * Drives the guild list window and its child windows through a SocialScene: settings come from
 * small XML strings, server replies are fed by hand, and the tests read labels, sprites, colors
 * and the requests sent. Strings builds the string table, and GuildExp builds the level table that
 * also gives a guild's member cap. Cats is the player's own guild at level 3, and OpenOwnGuild
 * sets it on the player before opening the window, so that opening asks for its members. The tests
 * cover creating a guild, applying to another, skills, quests, the master's settings, the log and
 * member management, and each ends by checking that the scene recorded no exceptions.
 */
using System;
using System.Linq;
using System.Text;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Social
{
	/// <summary>
	/// The guild window: a guild is created only with a name and every option picked; a guild skill is locked below
	/// its guild level and waits out its cooldown; a guild quest can be reported once its demand is met, and once only.
	/// </summary>
	[Collection("GameSettings")]
	public class GuildWindowTests
	{
		static string Strings(params (uint id, string text)[] rows)
		{
			// Builds the string table from id and text pairs; texts go in unescaped, so they must
			// not contain quotes or angle brackets.
			return "<string>" + string.Concat(rows.Select(r => "<row id=\"" + r.id + "\" text=\"" + r.text + "\"/>")) + "</string>";
		}

		static GuildListWnd Open(SocialScene scene)
		{
			// g_NowState is static and would otherwise keep the value an earlier test left; two
			// frames are stepped after Create before the window is returned.
			GuildListWnd.g_NowState = GuildListWnd.STATE.NONE;
			GuildListWnd.Create();
			scene.Frames(2);
			return GuildListWnd.g_Instance;
		}

		[Fact]
		public void AGuildIsCreatedOnlyWithANameAndEveryOptionPicked()
		{
			using var scene = new SocialScene();
			SettingXml.Load(("string", Strings((54, "Enter a name"), (55, "Create it?"), (4904, "Pick every option"), (4905, "-"),
				(4922, "Mornings"), (4923, "Evenings"), (4924, "Nights"), (4932, "Talk"), (4933, "Fight"), (4934, "Trade"),
				(4942, "Calm"), (4943, "Busy"), (4944, "Wild"), (4976, "Auto"), (4977, "Confirm"))));
			var wnd = Open(scene);
			SocialScene.Click(wnd, "CreateButtons/Tab2");
			// Tab2 shows the creation area, and all four options start at the blank text of string
			// 4905.
			Assert.True(wnd.m_AreaGuildCreationSeekMake.activeSelf);
			var options = wnd.m_GuildOptionGrid.GetComponentsInChildren<GuildOption>();
			Assert.Equal(new[] { "-", "-", "-", "-" }, options.Select(o => o.m_ButtonText.text));

			SocialScene.Click(wnd.m_ButtonSeekOrMake);
			// Each missing piece is reported in red beside its field, the name first, and nothing
			// is asked yet.
			Assert.Equal(("Enter a name", Color.red), (wnd.m_TipGuildNameSeek.text, wnd.m_TipGuildNameSeek.color));

			UICamera.Notify(wnd.m_GuildNameInput.gameObject, "OnInput", "Cats");
			SocialScene.Click(wnd.m_ButtonSeekOrMake);
			Assert.Equal(("Pick every option", Color.red), (wnd.m_TipGuildOption.text, wnd.m_TipGuildOption.color));

			// Opens the option's picker and presses one of its numbered buttons; for play time,
			// style and manner, button N gives the Nth text of the group, as Evenings, Talk and
			// Wild show.
			void Pick(int option, string button)
			{
				SocialScene.Click(options[option], "Button");
				SocialScene.Click(GuildOptionWnd.g_Instance, "Grid/" + button);
				scene.Frames(1);
			}
			Pick(0, "Button2");
			Pick(1, "Button1");
			Pick(2, "Button3");
			// the first button of the join rule picks nothing
			Pick(3, "Button0");
			// The join rule still reads -, so creation is refused again and no confirmation is
			// raised.
			Assert.Equal(new[] { "Evenings", "Talk", "Wild", "-" }, options.Select(o => o.m_ButtonText.text));
			SocialScene.Click(wnd.m_ButtonSeekOrMake);
			Assert.Equal("Pick every option", wnd.m_TipGuildOption.text);
			Assert.Null(SocialScene.LastAsk());

			Pick(3, "Button1");
			// Button1 of the join rule is Auto.
			Assert.Equal("Auto", options[3].m_ButtonText.text);
			SocialScene.Click(wnd.m_ButtonSeekOrMake);
			// A complete form clears both tips and asks for confirmation; the create request waits
			// for Yes.
			Assert.Equal(("", ""), (wnd.m_TipGuildNameSeek.text, wnd.m_TipGuildOption.text));
			Assert.Equal("Create it?", SocialScene.Asked());
			Assert.Empty(scene.Sent<C2M_GuildCreate>());
			SocialScene.Click(SocialScene.LastAsk(), "Yes");
			var create = Assert.Single(scene.Sent<C2M_GuildCreate>());
			// Button2, Button1, Button3 and Button1 become play time 2, style 1, manner 3 and join
			// rule 0, so the join rule is one below its button number.
			Assert.Equal(("Cats", 2, 1, 3, 0), (create.pName, (int)create.cPlayTime, (int)create.cPlayStyle, (int)create.cPlayManner, (int)create.cJoinRule));
			scene.NoExceptions();
		}

		[Fact]
		public void AFoundGuildShowsItsOptionsAndIsAppliedToOnce()
		{
			using var scene = new SocialScene();
			SettingXml.Load(
				("string", Strings((64, "Waiting"), (65, "Join"), (4922, "Mornings"), (4933, "Fight"), (4944, "Wild"), (4977, "Confirm"))),
				("exp", GuildExp(0, 100, 200)));
			var wnd = Open(scene);
			// Opening the window without a guild of one's own searches for guilds at once.
			Assert.Single(scene.Sent<C2M_GuildSearch>());
			DB_GUILD_APPLIED_DATA Guild(long id, string name, bool applied) => new DB_GUILD_APPLIED_DATA
			{
				isApplied = applied,
				guild = new DB_GUILD_DATA { lUniqueID = id, pName = name, cLevel = 2, uMemberNumber = 8, cPlayTime = 1, cPlayStyle = 2, cPlayManner = 3, cJoinRule = 1 },
			};
			// Both guilds are level 2 with 8 members and options 1, 2, 3 and 1; Owls arrives
			// already applied to.
			scene.Server.HandleM2C_GuildSearch(new M2C_GuildSearch { GuildList = new[] { Guild(60, "Dogs", false), Guild(61, "Owls", true) } });
			scene.Frames(10);
			var rows = wnd.m_GuildList.GetComponentsInChildren<NodeGuildPanel>();
			Assert.Equal(new[] { "Dogs 8/20", "Owls 8/20" }, rows.Select(r => r.m_GuildName.text + " " + r.m_GuildMemberAmount.text));

			SocialScene.Click(rows[0]);
			var detail = GuildDetailWnd.g_Instance;
			// Option value N picks the Nth text of its group: play time 1 is Mornings, style 2 is
			// Fight, manner 3 is Wild and join rule 1 is Confirm.
			Assert.Equal(new[] { "Mornings", "Fight", "Wild", "Confirm" }, new[] { detail.m_GuildOptionPlayTime, detail.m_GuildOptionPlayStyle, detail.m_GuildOptionPlayManner, detail.m_GuildOptionJoinType }.Select(l => l.text));
			Assert.Equal(new[] { GuildDetailWnd.GUILD_OPT_BLUE, GuildDetailWnd.GUILD_OPT_GREEN, GuildDetailWnd.GUILD_OPT_RED, GuildDetailWnd.GUILD_OPT_GREEN },
				new[] { detail.m_GuildOptionPlayTime, detail.m_GuildOptionPlayStyle, detail.m_GuildOptionPlayManner, detail.m_GuildOptionJoinType }.Select(l => l.color));
			Assert.Equal("Join", detail.m_ButtonText.text);
			SocialScene.Click(detail, "BtnJoin");
			// Join sends an application for guild 60, and the server's answer then turns the
			// button to Waiting.
			Assert.Equal(60, Assert.Single(scene.Sent<C2M_GuildApply>()).lGuildID);
			scene.Server.HandleM2C_GuildApply(new M2C_GuildApply { lGuildId = 60 });
			Assert.Equal("Waiting", detail.m_ButtonText.text);
			SocialScene.Click(detail, "BtnBack");
			scene.Frames(1);

			SocialScene.Click(rows[1]);
			// Owls came with isApplied set, so its detail opens at Waiting without any request.
			Assert.Equal("Waiting", GuildDetailWnd.g_Instance.m_ButtonText.text);
			scene.NoExceptions();
		}

		/// <summary>exp.xml with the guild's level thresholds (column exp10) and 10 members a level (exp12), the other columns zero</summary>
		static string GuildExp(params long[] exp10)
		{
			var sb = new StringBuilder("<exp>");
			// Levels run from 1 to the number of thresholds given, so GuildExp(0, 100, 200) yields
			// three rows.
			for (int level = 1; level <= exp10.Length; level++)
			{
				sb.Append("<exp level=\"").Append(level).Append('"');
				// All 21 columns, exp0 to exp20, are written; exp10 takes the level's threshold
				// and exp12 is 10 times the level, so level 3 of the call above gets exp10 200 and
				// exp12 30.
				for (int i = 0; i <= 20; i++)
					sb.Append(" exp").Append(i).Append("=\"").Append(i == 10 ? exp10[level - 1] : i == 12 ? 10 * level : 0).Append('"');
				sb.Append("/>");
			}
			return sb.Append("</exp>").ToString();
		}

		static DB_GUILD_DATA Cats()
		{
			// Level 3 with 250 exp; the master id 1 matches Me in the member lists, and every
			// option is 1.
			return new DB_GUILD_DATA { lUniqueID = 50, pName = "Cats", lMasterId = 1, cLevel = 3, lExp = 250, uMemberNumberOnLine = 1, cPlayTime = 1, cPlayStyle = 1, cPlayManner = 1, cJoinRule = 1 };
		}

		static GuildListWnd OpenOwnGuild(SocialScene scene)
		{
			// Setting the guild before opening makes the window ask for the members of guild 50.
			PlayerParams.Instance.Guilds.GuildSetup(Cats());
			var wnd = Open(scene);
			Assert.Equal(50, Assert.Single(scene.Sent<C2M_GuildMemberGet>()).lGuildID);
			return wnd;
		}

		[Fact]
		public void AGuildSkillIsLockedBelowItsGuildLevelAndWaitsOutItsCooldownAndItsDailyUses()
		{
			using var scene = new SocialScene();
			// Each skill is level 1 of its group, and class_level_need is the guild level it
			// requires.
			string Skill(uint id, uint group, int need, string name) =>
				"<magic id=\"" + id + "\" group=\"" + group + "\" level=\"1\" class_level_need=\"" + need + "\" name=\"" + name + "\"/>";
			// Guild level 3 meets the need of 2 for Haste and Shield but not the 5 for Fury.
			SettingXml.Load(
				("string", Strings((4999, "Use"), (4998, "Wait"), (4472, "Filter"), (4990, "All"), (4991, "Ready"))),
				("exp", GuildExp(0, 100, 200, 400, 800)),
				("magic", "<magic>" + Skill(40101, 401, 2, "Haste") + Skill(40201, 402, 2, "Shield") + Skill(40301, 403, 5, "Fury") + "</magic>"));
			var wnd = OpenOwnGuild(scene);
			// Used gives a skill group's use count; Haste has been used 3 times.
			DB_GUILDSKILL_DATA Used(uint group, int times) => new DB_GUILDSKILL_DATA { uGroup = group, iCounter = times };
			scene.Server.HandleM2C_GuildMemberGet(new M2C_GuildMemberGet
			{
				Members = new[]
				{
					new DB_GUILDMEMBER_CLIENT_DATA
					{
						client = new DB_CLIENT_DATA { login_id = 1, name = "Me" },
						GuildMember = new DB_GUILDMEMBER_DATA { login_id = 1, lGuildID = 50, cType = 3, guildSkills = new[] { Used(401, 3), Used(402, 0), Used(403, 0) } },
					},
				},
			});
			SocialScene.Click(wnd, "MainButtons/Tab1");
			scene.Frames(2);
			var skills = wnd.m_GuildSkillList.GetComponentsInChildren<GuildSkillPanel>();
			Assert.Equal(new[] { "Haste", "Shield", "Fury" }, skills.Select(s => s.m_SkillName.text));
			// Only Fury is locked, and its name is tinted gray.
			Assert.Equal(new[] { false, false, true }, skills.Select(s => s.m_SpriteLock.activeSelf));
			Assert.Equal(Color.white * Color.gray, skills[2].m_SkillName.color);
			Assert.Equal(new[] { "Use", "Use", "Use" }, skills.Select(s => s.m_ButtonSkillReady.text));

			// Cooldowns are keyed by skill group, here 402 for Shield; 90.5 seconds left is shown
			// as 01:30.
			scene.Server.HandleM2C_MagicCoolDown(new M2C_MagicCoolDown { CDs = new[] { new DB_COOLDOWN_DATA { id = 402, expire = DateTime.Now.AddSeconds(90.5) } } });
			scene.Frames(1);
			// Haste, which is not cooling down, keeps the ready sprite and text; Shield switches
			// sprite, empties the ready text and shows Wait with minutes and seconds.
			Assert.Equal(("Button0010", "Use"), (skills[0].m_ButtonBG.spriteName, skills[0].m_ButtonSkillReady.text));
			Assert.Equal(("Button0011", "", "Wait\n01:30"), (skills[1].m_ButtonBG.spriteName, skills[1].m_ButtonSkillReady.text, skills[1].m_ButtonSkillCD.text));

			// the "ready" filter keeps the unlocked skills not used three times today
			SocialScene.Click(wnd, "Areas/Buffer/List/BtnFilter");
			var buttons = ItemWndFilter.g_Instance.GetComponentsInChildren<ItemWndFilterBtn>();
			Assert.Equal(new[] { "All", "Ready" }, buttons.Select(b => b.LabelText));
			SocialScene.Click(buttons[1]);
			scene.Frames(1);
			// Haste is out after 3 uses and Fury is locked, while Shield stays in even though it
			// is cooling down.
			Assert.Equal(new[] { "Shield" }, wnd.m_GuildSkillList.GetComponentsInChildren<GuildSkillPanel>().Select(s => s.m_SkillName.text));
			// The filter caption takes the label of the chosen button.
			Assert.Equal("Ready", wnd.m_GuildSkillList.m_CaptionFilter.text);
			scene.NoExceptions();
		}

		[Fact]
		public void AGuildQuestIsReportedOnceItsDemandIsMetAndOnlyOnce()
		{
			using var scene = new SocialScene();
			// Every quest is an easy kill quest whose demand count in param1_3 is 5.
			string Quest(uint id, string name) =>
				"<quest id=\"" + id + "\" name=\"" + name + "\" difficulty=\"" + (int)_QUEST_.Difficulty.Easy + "\" type1=\"" + (int)QUEST.DemandType.Kill + "\" param1_3=\"5\" gexp=\"10\"/>";
			SettingXml.Load(
				("string", Strings((5020, "Report"), (5026, "Not yet"), (5027, "Done"), (4472, "Filter"), (5015, "All"), (5016, "Ready"))),
				("exp", GuildExp(0, 100, 200, 400, 800)),
				("quest", "<quest>" + Quest(40001, "Wolves") + Quest(40002, "Bats") + Quest(40003, "Rats") + Quest(40004, "Not taken") + "</quest>"));
			var wnd = OpenOwnGuild(scene);
			SocialScene.Click(wnd, "MainButtons/Tab2");
			// Opening the quest tab asks the server for all quests.
			Assert.Single(scene.Sent<C2M_QuestGetAll>());

			// A finish time other than DateTime.MinValue marks the quest as already reported.
			DB_QUEST_DATA Taken(uint id, int kills, bool reported = false) =>
				new DB_QUEST_DATA { questId = id, param = new[] { kills, 0, 0 }, finish = reported ? DateTime.Now : DateTime.MinValue };
			// Wolves has 7 kills, Bats 2, and Rats 5 and is reported; Not taken is missing from
			// the reply and so from the list.
			scene.Server.HandleM2C_UpdateQuests(new M2C_UpdateQuests { QuestDataDB = new[] { Taken(40001, 7), Taken(40002, 2), Taken(40003, 5, true) } });
			scene.Frames(2);
			var quests = wnd.m_GuildQuestList.GetComponentsInChildren<GuildQuestPanel>();
			Assert.Equal(new[] { "Wolves", "Bats", "Rats" }, quests.Select(q => q.m_QuestName.text));
			// The count is capped at the demand, so Wolves' 7 kills read 5/5.
			Assert.Equal(new[] { "5/5", "2/5", "5/5" }, quests.Select(q => q.m_QuestCount.text));
			Assert.Equal(new[] { "Report", "Not yet", "Done" }, quests.Select(q => q.m_ButtonQuestReady.text));
			Assert.Equal(new[] { "Button0010", "Button0011", "Button0011" }, quests.Select(q => q.m_ButtonBG.spriteName));

			foreach (var quest in quests)
				SocialScene.Click(quest.m_ColliderButton);
			// Clicking all three sends a single report: Bats is short and Rats is already done.
			Assert.Equal(40001u, Assert.Single(scene.Sent<C2M_ReportQuest>()).QuestId);

			SocialScene.Click(wnd, "Areas/Achieve/List/BtnFilter");
			SocialScene.Click(ItemWndFilter.g_Instance.GetComponentsInChildren<ItemWndFilterBtn>().Single(b => b.LabelText == "Ready"));
			scene.Frames(1);
			// Only Wolves can be reported, so the Ready filter keeps it alone.
			Assert.Equal(new[] { "Wolves" }, wnd.m_GuildQuestList.GetComponentsInChildren<GuildQuestPanel>().Select(q => q.m_QuestName.text));
			scene.NoExceptions();
		}

		[Fact]
		public void TheMastersSettingsAreSentOnlyWhenChangedAndTheJoinRuleAtOnce()
		{
			using var scene = new SocialScene();
			SettingXml.Load(
				("string", Strings((52, "Recruit"), (98, "Edit"), (4922, "Mornings"), (4932, "Talk"), (4942, "Calm"), (4976, "Auto"), (4977, "Confirm"))),
				("exp", GuildExp(0, 100, 200, 400, 800)));
			var wnd = OpenOwnGuild(scene);
			SocialScene.Click(wnd, "MainButtons/Tab3");
			GuildConfig OpenConfig()
			{
				SocialScene.Click(wnd, "Areas/Others/BtnMyGuild");
				Assert.Equal(50, scene.Sent<C2M_GuildGet>().Last().lGuildID);
				// the server's guild: as last set
				var set = scene.Sent<C2M_GuildSet>().LastOrDefault();
				// Replaying the last sent guild makes each reopened config start from what was
				// sent, so later Back clicks count only new changes.
				scene.Server.HandleM2C_GuildGet(new M2C_GuildGet { Guild = new DB_GUILD_APPLIED_DATA { guild = set == null ? Cats() : set.guild } });
				Assert.Equal("Edit", GuildDetailWnd.g_Instance.m_ButtonText.text);
				SocialScene.Click(GuildDetailWnd.g_Instance, "BtnJoin");
				scene.Frames(1);
				return GuildConfig.g_Instance;
			}

			var config = OpenConfig();
			// Edit opens the config and closes the detail window.
			Assert.True(GuildDetailWnd.g_Instance == null);
			Assert.True(config.m_ButtonApplicants.activeSelf);
			SocialScene.Click(config, "BtnBack");
			scene.Frames(1);
			Assert.True(GuildConfig.g_Instance == null);
			// Leaving without a change sends nothing and closes the config at once.
			Assert.Empty(scene.Sent<C2M_GuildSet>());

			// a change is sent on leaving, and the window waits for the server
			config = OpenConfig();
			SocialScene.Click(config, "BtnShowNo");
			SocialScene.Click(config, "BtnBack");
			// Show-no is sent as cShowOnList 1.
			Assert.Equal(1, Assert.Single(scene.Sent<C2M_GuildSet>()).guild.cShowOnList);
			scene.Frames(1);
			Assert.False(GuildConfig.g_Instance == null);
			// The update with cResult 4 closes the config on the next frame.
			scene.Server.HandleM2C_GuildUpdate(new M2C_GuildUpdate { cResult = 4 });
			scene.Frames(1);
			Assert.True(GuildConfig.g_Instance == null);

			// the join rule is sent at once
			config = OpenConfig();
			SocialScene.Click(config, "BtnApplyAuto");
			// Choosing auto join hides the applicants button and sends join rule 0 before Back is
			// pressed.
			Assert.False(config.m_ButtonApplicants.activeSelf);
			Assert.Equal(0, scene.Sent<C2M_GuildSet>().Last().guild.cJoinRule);
			scene.Server.HandleM2C_GuildUpdate(new M2C_GuildUpdate { cResult = 4 });
			SocialScene.Click(config, "BtnBack");
			scene.Frames(1);
			Assert.True(GuildConfig.g_Instance == null);
			// Only two set requests were sent in all: the reopened config started from the auto
			// rule, so Back found nothing new.
			Assert.Equal(2, scene.Sent<C2M_GuildSet>().Count);

			// the recruit message and the notice are typed in the input window
			void TypeInAsk(string text)
			{
				// The input window opened last is the one the button just raised.
				var input = MainPanel.Instance.GetComponentsInChildren<CommonInputWnd>().Last();
				UICamera.Notify(input.transform.Find("Input").gameObject, "OnInput", text);
				SocialScene.Click(input, "OK");
			}
			config = OpenConfig();
			SocialScene.Click(config, "BtnRecruit");
			TypeInAsk("Come along");
			Assert.Equal("Come along", config.m_TextGuildRecruit.text);
			SocialScene.Click(config, "BtnBack");
			// The recruit text shows in the config at once and goes out with the Back click as
			// pIntroduction.
			Assert.Equal("Come along", scene.Sent<C2M_GuildSet>().Last().guild.pIntroduction);
			SocialScene.Click(wnd, "Areas/Others/BtnNotice");
			TypeInAsk("Meet at nine");
			// The notice goes out in a request of its own, straight from the input window.
			Assert.Equal("Meet at nine", Assert.Single(scene.Sent<C2M_GuildSetNotice>()).notice);
			scene.NoExceptions();
		}

		[Fact]
		public void TheGuildLogListsTheNewestFirstAndAsksOnlyAfterWhatItHas()
		{
			using var scene = new SocialScene();
			SettingXml.Load(("exp", GuildExp(0, 100, 200, 400, 800)));
			var wnd = OpenOwnGuild(scene);
			SocialScene.Click(wnd, "MainButtons/Tab3");
			// The first opening of the tab asks from log id 0.
			Assert.Equal(0, Assert.Single(scene.Sent<C2M_GuildLogGet>()).lLastLogId);
			// Log n is stamped n minutes after 22:40, so a higher id means a later time.
			DB_GUILD_LOG Log(long id, string name, string action) => new DB_GUILD_LOG { lUniqueID = id, lGuildID = 50, pName = name, pAction = action, lTime = new DateTime(2026, 12, 10, 22, 40 + (int)id, 0) };
			scene.Server.HandleM2C_GuildLogGet(new M2C_GuildLogGet { logs = new[] { Log(1, "Ann", "founded the guild"), Log(2, "Bob", "joined the guild") } });
			scene.Frames(5);
			string[] Rows() => wnd.m_GuildLogList.GetComponentsInChildren<GuildLogPanel>().Select(r => r.m_PlayerName.text + " " + r.m_PlayerAction.text + " " + r.m_Time.text).ToArray();
			// Newest first: log 2 above log 1, with times shown as month/day and hours:minutes.
			Assert.Equal(new[] { "Bob joined the guild 12/10 22:42", "Ann founded the guild 12/10 22:41" }, Rows());

			SocialScene.Click(wnd, "MainButtons/Tab3");
			// Opening the tab again asks with a last log id of 1 while logs 1 and 2 are held.
			Assert.Equal(1, scene.Sent<C2M_GuildLogGet>().Last().lLastLogId);
			scene.Server.HandleM2C_GuildLogGet(new M2C_GuildLogGet { logs = new[] { Log(2, "Bob", "joined the guild"), Log(3, "Ann", "changed the notice") } });
			scene.Frames(5);
			// Log 2 comes again in the reply but is listed only once, giving three rows with the
			// new log 3 on top.
			Assert.Equal(3, Rows().Length);
			Assert.StartsWith("Ann changed the notice", Rows()[0]);
			scene.NoExceptions();
		}

		[Fact]
		public void MembersGetTheButtonsOfTheirRankAndApplicantsAreTakenInByTheMaster()
		{
			using var scene = new SocialScene();
			SettingXml.Load(
				("string", Strings((4959, "Applicants: {0}"), (4962, "Expel {0}?"))),
				("exp", GuildExp(0, 100, 200, 400, 800)));
			var wnd = OpenOwnGuild(scene);
			// Opening one's own guild also asks for its applicants.
			Assert.Equal(50, Assert.Single(scene.Sent<C2M_GuildApplicantGet>()).lGuildID);
			DB_CLIENT_DATA Player(long id, string name) => ChatRoomWindowTests.Guy(id, name, 1);
			DB_GUILDMEMBER_CLIENT_DATA Member(long id, string name, byte type) => new DB_GUILDMEMBER_CLIENT_DATA
			{
				client = Player(id, name), GuildMember = new DB_GUILDMEMBER_DATA { login_id = id, lGuildID = 50, cType = type, guildSkills = new DB_GUILDSKILL_DATA[0] },
			};
			// Me has cType 3 and Ann cType 1; the rows below show Me as master.
			scene.Server.HandleM2C_GuildMemberGet(new M2C_GuildMemberGet { Members = new[] { Member(1, "Me", 3), Member(2, "Ann", 1) } });
			scene.Frames(2);
			FriendListObj Row(string name) => wnd.m_PlayerList.m_FriendListGrid.GetComponentsInChildren<FriendListObj>(true).Single(r => r.m_FriendName.text == name);
			var me = Row("Me");
			var ann = Row("Ann");
			// The master's own row has the master icon and a quit button but no expel button;
			// Ann's row can be expelled and invited to a group.
			Assert.Equal((true, true, false), (me.m_IconGuildMaster.activeSelf, me.m_ButtonGuildQuit.activeSelf, me.m_ButtonGuildExpel.activeSelf));
			Assert.Equal((false, false, true, true), (ann.m_IconGuildMaster.activeSelf, ann.m_ButtonGuildQuit.activeSelf, ann.m_ButtonGuildExpel.activeSelf, ann.m_InviteGroupButton.activeSelf));
			SocialScene.Click(ann);
			// Selecting Ann offers the change-master button.
			Assert.Equal("Change master", ann.m_ChangeGuildMasterButton.GetComponentInChildren<UILabel>().text);
			SocialScene.Click(ann.m_ButtonGuildExpel);
			Assert.Equal("Expel Ann?", SocialScene.Asked());
			SocialScene.Click(SocialScene.LastAsk(), "Yes");
			// Expel asks with Ann's name in the text and sends member id 2 after Yes.
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_GuildMemberDelete>()).member_id);

			// applicants: a count, a dot for new ones until their list was seen
			var applicants = wnd.m_DataApplicants;
			// With one applicant, the count reads 1 and the new-applicant dot shows.
			scene.Server.HandleM2C_GuildApplicantGet(new M2C_GuildApplicantGet { applicants = new[] { new M2C_GUILDAPPLICANT_DATA { client = Player(9, "Zed"), lApplyTime = 1 } } });
			Assert.Equal(("Applicants: 1", true), (applicants.m_TextShowApplyList.text, applicants.m_HaveNewApply.gameObject.activeSelf));
			SocialScene.Click(applicants);
			scene.Frames(1);
			var zed = GuildApplyWnd.g_Instance.m_PlayerList.m_FriendListGrid.GetComponentsInChildren<FriendListObj>().Single();
			Assert.Equal(("Zed", true), (zed.m_FriendName.text, zed.m_ButtonGuildApply.activeSelf));
			SocialScene.Click(zed, "ButtonGuildApply/ButtonGuildAccept");
			var check = Assert.Single(scene.Sent<C2M_GuildApplyCheck>());
			// Accept sends the applicant's id with agreement set.
			Assert.Equal((9L, true), (check.applicant_id, check.bIsAgree));
			SocialScene.Click(GuildApplyWnd.g_Instance, "BtnBack");
			SocialScene.Click(wnd, "MainButtons/Tab0");
			// This check comes after the applicant list was closed and tab 0 was pressed.
			Assert.False(applicants.m_HaveNewApply.gameObject.activeSelf);
			scene.NoExceptions();
		}
	}
}
