/*
 * Keeps guild skills by group id and cooldowns by id on top of the base magic manager, loaded in
 * full or updated one entry at a time per protocol.
 */
using System.Collections.Generic;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	public class MagicManager : MagicManagerBase
	{
		protected readonly IDictionary<uint, DB_GUILDSKILL_DATA> m_GuildSkills = new SortedList<uint, DB_GUILDSKILL_DATA>();

		public MagicManager()
			: base()
		{
		}

		public DB_GUILDSKILL_DATA GetGuildSkillByGroupID(uint id)
		{
			if (m_GuildSkills.TryGetValue(id, out var skill))
			{
				return skill;
			}
			return null;
		}

		public void LoadGuildSkill(DB_GUILDSKILL_DATA[] guildSkills)
		{
			this.m_GuildSkills.Clear();
			// SortedList.Add throws on a repeated key, so each uGroup must appear once in the
			// array.
			foreach (DB_GUILDSKILL_DATA skill in guildSkills)
			{
				this.m_GuildSkills.Add(skill.uGroup, skill);
			}
		}

		public void Receive(M2C_MagicCoolDown protocol)
		{
			foreach (DB_COOLDOWN_DATA skill in protocol.CDs)
			{
				// Merges into the existing cooldowns; M2C_SkillCoolDownGet below replaces them
				// all.
				this.m_CooldownMagics[skill.id] = skill;
			}
		}

		public void Receive(M2C_CastTargetGuild protocol)
		{
			this.m_GuildSkills[protocol.guildSkill.uGroup] = protocol.guildSkill;
		}

		public void Receive(M2C_SkillCoolDownGet protocol)
		{
			this.m_CooldownMagics.Clear();
			foreach (DB_COOLDOWN_DATA skill in protocol.CooldownMagics)
			{
				this.m_CooldownMagics.Add(skill.id, skill);
			}
		}
	}
}
