// Stand-in for the game's account and map servers (not rebuilt): the guilds of the players in memory. A guild is made
// by a player (its master), found by name and play style, joined on application (at once where its join rule is
// automatic, else when the master agrees), left, and handed on; its chat room follows its members. Its log keeps who
// founded, joined, left, was sent out, took the lead and changed the notice. Its quests' guild experience raises its level.
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

namespace GameServer
{
	public partial class Server
	{
		const byte GuildNameTaken = 252, GuildNameFree = 3, GuildChanged = 4, GuildExiled = 249;

		class Guild
		{
			public DB_GUILD_DATA Data;
			public readonly List<M2C_GUILDAPPLICANT_DATA> Applicants = new List<M2C_GUILDAPPLICANT_DATA>();
			public readonly List<DB_GUILD_LOG> Logs = new List<DB_GUILD_LOG>();
		}

		List<Guild> m_Guilds;

		void GuildAnswers()
		{
			// the guilds of the player file: one guild for each guild id its players name
			m_Guilds = m_Players.Where(p => p.Guild != null).GroupBy(p => p.Guild.lUniqueID).Select(g => new Guild { Data = g.First().Guild }).ToList();
			foreach (Player player in m_Players.Where(p => p.Guild != null))
			{
				player.Guild = GuildOf(player).Data;
				if (player.GuildMember == null)
					player.GuildMember = MemberData(player, player.Guild.lMasterId == player.LoginID ? DB_GUILDMEMBER_DATA.TYPE.MASTER : DB_GUILDMEMBER_DATA.TYPE.REGULAR);
			}
			m_Guilds.ForEach(g => GuildRoom(g));

			On<C2M_GuildExistCheck>((session, check) => Send(session, new M2C_GuildUpdate { cResult = GuildNamed(check.pInputName) == null ? GuildNameFree : GuildNameTaken }));
			On<C2M_GuildCreate>(GuildCreate);
			On<C2M_GuildGet>(GuildGet);
			On<C2M_GuildSearch>(GuildSearch);
			On<C2M_GuildApply>(GuildApply);
			On<C2M_GuildApplicantGet>(GuildApplicantGet);
			On<C2M_GuildApplyCheck>(GuildApplyCheck);
			On<C2M_GuildMemberGet>(GuildMemberGet);
			On<C2M_GuildMemberDelete>(GuildMemberDelete);
			On<C2M_GuildQuit>(GuildQuit);
			On<C2M_GuildMasterChange>(GuildMasterChange);
			On<C2M_GuildSet>(GuildSet);
			On<C2M_GuildSetNotice>(GuildSetNotice);
			On<C2M_GuildLogGet>(GuildLogGet);
			On<C2M_QuestGetAll>(GuildQuests);
		}

		Guild GuildOf(Player player)
		{
			return player.Guild == null ? null : m_Guilds.Find(g => g.Data.lUniqueID == player.Guild.lUniqueID);
		}

		Guild GuildNamed(string name)
		{
			return m_Guilds.Find(g => string.Equals(g.Data.pName, name, StringComparison.OrdinalIgnoreCase));
		}

		IEnumerable<Player> Members(Guild guild)
		{
			return m_Players.Where(p => p.Guild != null && p.Guild.lUniqueID == guild.Data.lUniqueID);
		}

		/// <summary>The guild as the lists show it, with its member counts now.</summary>
		DB_GUILD_DATA Counted(Guild guild)
		{
			guild.Data.uMemberNumber = (uint)Members(guild).Count();
			guild.Data.uMemberNumberOnLine = (uint)Members(guild).Count(p => Online(p).Any());
			return guild.Data;
		}

		static DB_GUILDMEMBER_DATA MemberData(Player player, DB_GUILDMEMBER_DATA.TYPE type)
		{
			return new DB_GUILDMEMBER_DATA {
				login_id = player.LoginID, lGuildID = player.Guild.lUniqueID, cType = (byte)type,
				lTimeJoin = DateTime.Now.Ticks, UpdateTime = DateTime.Now, guildSkills = new DB_GUILDSKILL_DATA[0],
			};
		}

		DB_GUILDMEMBER_CLIENT_DATA MemberOf(Player player)
		{
			return new DB_GUILDMEMBER_CLIENT_DATA { GuildMember = player.GuildMember, client = ClientOf(player) };
		}

		/// <summary>Keeps in the guild's log what the player did.</summary>
		static void Record(Guild guild, Player player, string action)
		{
			long id = Math.Max(Utility.BigTime(), guild.Logs.Count == 0 ? 0 : guild.Logs[guild.Logs.Count - 1].lUniqueID + 1);
			guild.Logs.Add(new DB_GUILD_LOG { lUniqueID = id, lGuildID = guild.Data.lUniqueID, pName = player.SelfData.pName, pAction = action, lTime = DateTime.Now });
		}

		/// <summary>The guild's log after the last one the client has (all of it for 0).</summary>
		void GuildLogGet(Session session, C2M_GuildLogGet get)
		{
			Guild guild = GuildOf(session.Player);
			Send(session, new M2C_GuildLogGet { logs = guild == null ? new DB_GUILD_LOG[0] : guild.Logs.Where(l => l.lUniqueID > get.lLastLogId).ToArray() });
		}

		void Join(Player player, Guild guild, DB_GUILDMEMBER_DATA.TYPE type)
		{
			Record(guild, player, type == DB_GUILDMEMBER_DATA.TYPE.MASTER ? "founded the guild" : "joined the guild");
			foreach (Guild other in m_Guilds)
				other.Applicants.RemoveAll(a => a.client.login_id == player.LoginID);
			player.Guild = guild.Data;
			player.GuildMember = MemberData(player, type);
			ChatRoom room = GuildRoom(guild);
			SendRoom(room, new M2C_UpdateChatRoom { cResult = M2C_UpdateChatRoom.RESULT_SUCCESS_UPDATE_MEMBER, ChatRoomData = RoomData(room) });
		}

		void Leave(Player player)
		{
			Guild guild = GuildOf(player);
			player.Guild = null;
			player.GuildMember = null;
			ChatRoom room = GuildRoom(guild);
			M2C_RemoveChatRoomMember removed = new M2C_RemoveChatRoomMember { lRoomID = room.ID, lPlayerID = player.LoginID };
			foreach (Session session in room.Members.Keys.Concat(new[] { player }).SelectMany(Online).ToList())
				Send(session, removed);
		}

		void SendMembers(Guild guild, ProtocolBase protocol, Player except = null)
		{
			foreach (Player member in Members(guild).Where(m => m != except))
				foreach (Session session in Online(member))
					Send(session, protocol);
		}

		bool IsMaster(Player player)
		{
			return player.GuildMember != null && player.GuildMember.cType == (byte)DB_GUILDMEMBER_DATA.TYPE.MASTER;
		}

		void GuildCreate(Session session, C2M_GuildCreate create)
		{
			Player player = session.Player;
			if (player.Guild != null || string.IsNullOrEmpty(create.pName) || GuildNamed(create.pName) != null)
			{
				Send(session, new M2C_GuildUpdate { cResult = GuildNameTaken });
				return;
			}
			Guild guild = new Guild { Data = new DB_GUILD_DATA {
				lUniqueID = Utility.BigTime(), pName = create.pName, uPic = create.uPic, lMasterId = player.LoginID,
				cPlayTime = create.cPlayTime, cPlayStyle = create.cPlayStyle, cPlayManner = create.cPlayManner, cJoinRule = create.cJoinRule,
				lCreateTime = DateTime.Now,
			} };
			m_Guilds.Add(guild);
			Join(player, guild, DB_GUILDMEMBER_DATA.TYPE.MASTER);
			Send(session, new M2C_GuildCreate { Guild = Counted(guild) });
		}

		/// <summary>The player's own guild.</summary>
		void GuildGet(Session session, C2M_GuildGet get)
		{
			Guild guild = GuildOf(session.Player);
			if (guild == null)
			{
				Log("no answer for {0}: the player is in no guild", get.ID);
				return;
			}
			Send(session, new M2C_GuildGet { Guild = new DB_GUILD_APPLIED_DATA { guild = Counted(guild) } });
		}

		/// <summary>The guilds whose name holds the text and whose play time, style, manner and join rule match those asked (0, or ALL for the rule, matches any).</summary>
		void GuildSearch(Session session, C2M_GuildSearch search)
		{
			string name = search.pName ?? string.Empty;
			long me = session.Player.LoginID;
			Send(session, new M2C_GuildSearch {
				GuildList = m_Guilds.Where(g => g.Data.pName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0
						&& (search.cPlayTime == 0 || search.cPlayTime == g.Data.cPlayTime)
						&& (search.cPlayStyle == 0 || search.cPlayStyle == g.Data.cPlayStyle)
						&& (search.cPlayManner == 0 || search.cPlayManner == g.Data.cPlayManner)
						&& (search.cJoinType == (byte)DB_GUILD_DATA.JOIN_RULE.ALL || search.cJoinType == g.Data.cJoinRule))
					.Select(g => new DB_GUILD_APPLIED_DATA { guild = Counted(g), isApplied = g.Applicants.Any(a => a.client.login_id == me) })
					.ToArray(),
			});
		}

		/// <summary>Applies to the guild: joins it at once where its rule is automatic, else waits for its master.</summary>
		void GuildApply(Session session, C2M_GuildApply apply)
		{
			Player player = session.Player;
			Guild guild = m_Guilds.Find(g => g.Data.lUniqueID == apply.lGuildID);
			if (guild == null || player.Guild != null)
			{
				Log("no answer for {0}: no guild {1}, or the player is in one", apply.ID, apply.lGuildID);
				return;
			}
			if (guild.Data.cJoinRule == (byte)DB_GUILD_DATA.JOIN_RULE.AUTO_JOIN)
			{
				Join(player, guild, DB_GUILDMEMBER_DATA.TYPE.REGULAR);
				Send(session, new M2C_GuildGet { Guild = new DB_GUILD_APPLIED_DATA { guild = Counted(guild) } });
				SendMembers(guild, new M2C_GuildApplyAccept { NewMember = MemberOf(player) }, player);
				return;
			}
			M2C_GUILDAPPLICANT_DATA applicant = new M2C_GUILDAPPLICANT_DATA { lApplyTime = DateTime.Now.Ticks, client = ClientOf(player) };
			guild.Applicants.RemoveAll(a => a.client.login_id == player.LoginID);
			guild.Applicants.Add(applicant);
			Send(session, new M2C_GuildApply { lGuildId = guild.Data.lUniqueID });
			foreach (Player master in Members(guild).Where(IsMaster))
				foreach (Session other in Online(master))
					Send(other, new M2C_GuildApplicantAdd { applicant = applicant });
		}

		void GuildApplicantGet(Session session, C2M_GuildApplicantGet get)
		{
			Guild guild = GuildOf(session.Player);
			Send(session, new M2C_GuildApplicantGet { applicants = guild == null ? new M2C_GUILDAPPLICANT_DATA[0] : guild.Applicants.ToArray() });
		}

		/// <summary>The master takes the applicant in, or turns him away.</summary>
		void GuildApplyCheck(Session session, C2M_GuildApplyCheck check)
		{
			Guild guild = GuildOf(session.Player);
			Player applicant = FindPlayer(check.applicant_id);
			if (guild == null || !IsMaster(session.Player) || applicant == null || !guild.Applicants.Any(a => a.client.login_id == applicant.LoginID))
			{
				Log("no answer for {0}: {1} did not apply to the player's guild", check.ID, check.applicant_id);
				return;
			}
			if (!check.bIsAgree || applicant.Guild != null)
			{
				guild.Applicants.RemoveAll(a => a.client.login_id == applicant.LoginID);
				Send(session, new M2C_GuildApplyDeny { applicant_id = applicant.LoginID, cResult = 1 });
				return;
			}
			Join(applicant, guild, DB_GUILDMEMBER_DATA.TYPE.REGULAR);
			foreach (Session other in Online(applicant))
				Send(other, new M2C_GuildGet { Guild = new DB_GUILD_APPLIED_DATA { guild = Counted(guild) } });
			SendMembers(guild, new M2C_GuildApplyAccept { NewMember = MemberOf(applicant) }, applicant);
		}

		void GuildMemberGet(Session session, C2M_GuildMemberGet get)
		{
			Guild guild = GuildOf(session.Player);
			Send(session, new M2C_GuildMemberGet { Members = guild == null ? new DB_GUILDMEMBER_CLIENT_DATA[0] : Members(guild).Select(MemberOf).ToArray() });
		}

		/// <summary>The master sends a member out of the guild.</summary>
		void GuildMemberDelete(Session session, C2M_GuildMemberDelete delete)
		{
			Guild guild = GuildOf(session.Player);
			Player member = FindPlayer(delete.member_id);
			if (guild == null || !IsMaster(session.Player) || member == null || member == session.Player || GuildOf(member) != guild)
			{
				Log("no answer for {0}: {1} can't be sent out", delete.ID, delete.member_id);
				return;
			}
			Leave(member);
			Record(guild, member, "was sent out of the guild");
			SendMembers(guild, new M2C_GuildMemberDelete { member_id = member.LoginID });
			foreach (Session other in Online(member))
				Send(other, new M2C_GuildUpdate { cResult = GuildExiled });
		}

		/// <summary>The player leaves his guild; a master leaving hands the guild to its longest member, the last one ends it.</summary>
		void GuildQuit(Session session, C2M_GuildQuit quit)
		{
			Player player = session.Player;
			Guild guild = GuildOf(player);
			if (guild == null)
			{
				Log("no answer for {0}: the player is in no guild", quit.ID);
				return;
			}
			bool master = IsMaster(player);
			Leave(player);
			Record(guild, player, "left the guild");
			Send(session, new M2C_GuildQuit { bIsSuccess = true });
			Player heir = Members(guild).OrderBy(p => p.GuildMember.lTimeJoin).FirstOrDefault();
			if (heir == null)
				m_Guilds.Remove(guild);
			else
			{
				SendMembers(guild, new M2C_GuildMemberDelete { member_id = player.LoginID });
				if (master)
					HandGuild(guild, heir);
			}
		}

		void HandGuild(Guild guild, Player heir)
		{
			foreach (Player member in Members(guild).Where(IsMaster))
				member.GuildMember.cType = (byte)DB_GUILDMEMBER_DATA.TYPE.REGULAR;
			heir.GuildMember.cType = (byte)DB_GUILDMEMBER_DATA.TYPE.MASTER;
			guild.Data.lMasterId = heir.LoginID;
			Record(guild, heir, "became the guild master");
			SendMembers(guild, new M2C_GuildMasterChange { member_id = heir.LoginID });
		}

		void GuildMasterChange(Session session, C2M_GuildMasterChange change)
		{
			Guild guild = GuildOf(session.Player);
			Player heir = FindPlayer(change.member_id);
			if (guild == null || !IsMaster(session.Player) || heir == null || GuildOf(heir) != guild)
			{
				Log("no answer for {0}: {1} can't be made master", change.ID, change.member_id);
				return;
			}
			HandGuild(guild, heir);
		}

		/// <summary>The master changes the guild's settings (picture, play style, join rule, listing, introduction, room and maid).</summary>
		void GuildSet(Session session, C2M_GuildSet set)
		{
			Guild guild = GuildOf(session.Player);
			if (guild == null || !IsMaster(session.Player))
			{
				Log("no answer for {0}: the player masters no guild", set.ID);
				return;
			}
			DB_GUILD_DATA data = guild.Data;
			data.uPic = set.guild.uPic;
			data.cPlayTime = set.guild.cPlayTime;
			data.cPlayStyle = set.guild.cPlayStyle;
			data.cPlayManner = set.guild.cPlayManner;
			data.cJoinRule = set.guild.cJoinRule;
			data.cShowOnList = set.guild.cShowOnList;
			data.pIntroduction = set.guild.pIntroduction ?? string.Empty;
			data.uRoom = set.guild.uRoom;
			data.cMaid = set.guild.cMaid;
			if (data.cJoinRule == (byte)DB_GUILD_DATA.JOIN_RULE.AUTO_JOIN)
				guild.Applicants.Clear();
			Send(session, new M2C_GuildUpdate { cResult = GuildChanged });
		}

		/// <summary>The player's guild gains the experience; its level is the one the guild experience column gives it
		/// (_EXP_.g_GuildExp). Its members online are told.</summary>
		void AddGuildExp(Session session, long exp)
		{
			Guild guild = GuildOf(session.Player);
			if (guild == null)
			{
				Log("no guild experience: the player is in no guild");
				return;
			}
			guild.Data.lExp += exp;
			guild.Data.cLevel = _EXP_.g_GuildExp.FindLevel(guild.Data.lExp);
			SendMembers(guild, new M2C_GuildExpUpdate { lGuildID = guild.Data.lUniqueID, lExpResult = guild.Data.lExp });
		}

		/// <summary>Why the player can't use the guild skill now (null when he can): he is in no guild, the guild's level is
		/// short of the skill's, the skill's daily uses are spent, or the guild's level allows no more guild skills at work.</summary>
		string GuildSkillRefused(Player player, _MAGIC_ magic)
		{
			Guild guild = GuildOf(player);
			DB_GUILDSKILL_DATA used = guild == null ? null : player.GuildMember.guildSkills.FirstOrDefault(g => g.uGroup == magic.uGroup);
			return guild == null ? "the player is in no guild"
				: guild.Data.cLevel < magic.cClassLevelNeed ? "the guild's level is short of it"
				: used != null && used.iCounter >= DB_GUILDSKILL_DATA.DAILY_USE_MAX ? "its uses of the day are spent"
				: player.MagicsBase.CountCooldownGuildSkill() >= _EXP_.g_GuildSkillNumber.GetExp(guild.Data.cLevel) ? "the guild has as many skills at work as it may"
				: null;
		}

		/// <summary>The guild skill is used: one of its daily uses is counted on the member, who is told.</summary>
		void GuildSkillUsed(Session session, _MAGIC_ magic)
		{
			DB_GUILDMEMBER_DATA member = session.Player.GuildMember;
			DB_GUILDSKILL_DATA used = member.guildSkills.FirstOrDefault(g => g.uGroup == magic.uGroup);
			if (used == null)
				member.guildSkills = member.guildSkills.Concat(new[] { used = new DB_GUILDSKILL_DATA { uGroup = magic.uGroup } }).ToArray();
			used.iCounter++;
			Send(session, new M2C_CastTargetGuild { guildSkill = used });
		}

		/// <summary>The guild's quests (those of the settings) as the member has them; a member gets those he has not yet.</summary>
		void GuildQuests(Session session, C2M_QuestGetAll get)
		{
			PlayerQuests quests = session.Player.Quests;
			if (session.Player.Guild != null)
				foreach (uint id in _QUEST_.g_GuildQuest.Values.SelectMany(ids => ids).Where(id => !quests.Quests.ContainsKey(id)))
				{
					DB_QUEST_DATA quest = quests.Quests[id] = new DB_QUEST_DATA { questId = id };
					quest.Reset(DateTime.Now, new DB_ACTIVITY_DATA[0]);
				}
			Send(session, new M2C_UpdateQuests { QuestDataDB = quests.Quests.Values.Where(q => q.QuestData != null && q.QuestData.IsGuildQuest()).ToArray() });
		}

		void GuildSetNotice(Session session, C2M_GuildSetNotice set)
		{
			Guild guild = GuildOf(session.Player);
			if (guild == null || !IsMaster(session.Player))
			{
				Log("no answer for {0}: the player masters no guild", set.ID);
				return;
			}
			guild.Data.pNotice = set.notice ?? string.Empty;
			Record(guild, session.Player, "changed the notice");
			Send(session, new M2C_GuildUpdate { cResult = GuildChanged });
		}
	}
}
