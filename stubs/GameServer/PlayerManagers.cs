// Stand-in for the game's account and map servers (not rebuilt): the player's jobs, skills, friends and quests as
// the map server keeps them, on the project's shared rules (the *ManagerBase classes of the game library).
using TELRELIN.Game;

namespace GameServer
{
	public class PlayerJobs : JobManagerBase
	{
		public PlayerJobs(EquipManager equips) : base(equips) { }
	}

	public class PlayerMagics : MagicManagerBase
	{
	}

	public class PlayerFriends : FriendManagerBase
	{
	}

	public class PlayerQuests : QuestManagerBase
	{
		public PlayerQuests(ICharacter character) : base(character) { }
	}
}
