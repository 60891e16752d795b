/*
 * Supplies an ICharacter whose bag, equipment and jobs are real managers wired together, while the
 * other parts return fixed values or null. Tests fill the bag through Add and set the jobs through
 * JobList.
 */
using System.Collections.Generic;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

namespace Tests.GameLogic
{
	/// <summary>The player as the shared rules see it (ICharacter): bag, equipment, jobs, place, party and guild</summary>
	class TestPlayer : ICharacter
	{
		public class Items : ItemManagerBase
		{
			/// <summary>
			/// Writes straight into the protected m_Items, replacing any item with the same unique
			/// ID. The item is returned so callers can set IsLocked or InBox on it.
			/// </summary>
			public DB_ITEM_DATA Add(long uid, uint itemId, int count = 1)
			{
				return m_Items[uid] = new DB_ITEM_DATA { UniqID = uid, ItemID = itemId, nCount = count };
			}
		}

		public class Jobs : JobManagerBase
		{
			public Jobs(EquipManager equips) : base(equips) { }
		}

		public readonly Items Bag = new Items();
		public readonly EquipManager Equips;
		public readonly Jobs JobList;

		/// <summary>
		/// The order matters. The equipment reads from Bag and the jobs read from the equipment, so
		/// each must exist before the next one is built.
		/// </summary>
		public TestPlayer()
		{
			Equips = new EquipManager(Bag);
			JobList = new Jobs(Equips);
		}

		public byte Align { get { return 0; } }
		/// <summary>
		/// The login ID is always 1.
		/// </summary>
		public long LoginID { get { return 1; } }
		public uint StageID { get; set; }
		public long GroupID { get; set; }
		public long GuildID { get; set; }
		/// <summary>
		/// Each read returns a new, empty _ATTRIB_.
		/// </summary>
		public _ATTRIB_ Attribute { get { return new _ATTRIB_(); } }
		public CharacterFlag CharacterFlag { get; set; }
		public EquipManager EquipManager { get { return Equips; } }
		public ItemManagerBase ItemsBase { get { return Bag; } }
		/// <summary>
		/// The magic, friend and quest managers are null, so rules that need them cannot run on
		/// this player.
		/// </summary>
		public MagicManagerBase MagicsBase { get { return null; } }
		public JobManagerBase JobsBase { get { return JobList; } }
		public FriendManagerBase FriendsBase { get { return null; } }
		public QuestManagerBase QuestBase { get { return null; } }
		public DB_GUILD_DATA Guild { get; set; }
		public DB_GUILD_DATA GetGuildQuickRef() { return Guild; }
		public HashSet<uint> StageVisited { get; } = new HashSet<uint>();
	}
}
