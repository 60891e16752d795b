// Stand-in for the game's account and map servers (not rebuilt): the player's jobs, skills, friends and quests as
// the map server keeps them, on the project's shared rules (the *ManagerBase classes of the game library); the skills
// keep their cooldowns.
using TELRELIN.Game;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public class PlayerJobs : JobManagerBase
	{
		public PlayerJobs(EquipManager equips) : base(equips) { }
	}

	public class PlayerMagics : MagicManagerBase
	{
		/// <summary>The skill group cools down until the cooldown's end.</summary>
		public void Cooldown(DB_COOLDOWN_DATA cooldown)
		{
			m_CooldownMagics[cooldown.id] = cooldown;
		}
	}

	public class PlayerFriends : FriendManagerBase
	{
	}

	public class PlayerQuests : QuestManagerBase
	{
		public PlayerQuests(ICharacter character) : base(character) { }
	}
}
