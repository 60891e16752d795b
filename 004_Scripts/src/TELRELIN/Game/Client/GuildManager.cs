/*
 * Holds the player's guild on the client: guild data, members, applicants, the guild list and
 * logs, each in a sorted list. GuildSetup installs server data and GuildReset returns everything
 * to an empty guild.
 */
using System.Collections.Generic;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	public class GuildManager
	{
		public long m_lGuildID;
		public DB_GUILD_DATA m_Guild = new DB_GUILD_DATA();

		public SortedList<long, DB_GUILDMEMBER_CLIENT_DATA> m_GuildMembers = new SortedList<long, DB_GUILDMEMBER_CLIENT_DATA>();
		public SortedList<long, M2C_GUILDAPPLICANT_DATA> m_GuildApplicants = new SortedList<long, M2C_GUILDAPPLICANT_DATA>();

		//公会列表
		public SortedList<long, DB_GUILD_APPLIED_DATA> m_GuildList = new SortedList<long, DB_GUILD_APPLIED_DATA>();
		public SortedList<long, DB_GUILD_LOG> m_GuildLogs = new SortedList<long, DB_GUILD_LOG>();
		public string           GuildNoticeBackup = string.Empty;

		private readonly PlayerParams Character;

		public GuildManager(PlayerParams character)
		{
			Character = character;
		}

		public long GuildID
		{
			get { return m_lGuildID; }
		}

		public DB_GUILD_DATA GetGuildQuickRef()
		{
			return m_Guild;
		}

		public bool IsGuildMaster()
		{
			return Character.m_lLoginID == this.m_Guild.lMasterId;
		}

		public bool HaveGuild()
		{
			// Membership is judged by a non-empty guild name, not by m_lGuildID.
			return (m_Guild != null) && !string.IsNullOrEmpty(m_Guild.pName);
		}

		/// <summary>
		/// 公会散了喔XD
		/// </summary>
		public void GuildReset()
		{
			this.m_lGuildID = 0;
			this.m_Guild = new DB_GUILD_DATA();
			this.m_GuildList.Clear();
			this.m_GuildLogs.Clear();
			this.m_GuildMembers.Clear();
			this.m_GuildApplicants.Clear();
		}

		public void GuildSetup(DB_GUILD_DATA dgd)
		{
			// Data that is null or has an empty name is ignored and the current guild stays; a
			// null name is not caught here but still makes HaveGuild false.
			if (dgd == null || dgd.pName == string.Empty)
			{
				return;
			}
			// m_lGuildID mirrors the guild's lUniqueID and goes back to 0 in GuildReset.
			this.m_lGuildID = dgd.lUniqueID;
			this.m_Guild = dgd;
			this.GuildNoticeBackup = dgd.pNotice;
		}
	}
}
