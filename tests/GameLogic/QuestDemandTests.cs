using System.Collections.Generic;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.GameLogic
{
	[Collection("GameSettings")]
	public class QuestDemandTests
	{
		class Items : ItemManagerBase
		{
			public DB_ITEM_DATA Add(long uid, uint itemId, int count)
			{
				return m_Items[uid] = new DB_ITEM_DATA { UniqID = uid, ItemID = itemId, nCount = count };
			}
		}

		class Jobs : JobManagerBase
		{
			public Jobs(EquipManager equips) : base(equips) { }
		}

		class Quests : QuestManagerBase
		{
			public Quests(ICharacter character) : base(character) { }
		}

		/// <summary>The player as the quest rules see it: bag, equipment and jobs</summary>
		class Player : ICharacter
		{
			public readonly Items Bag = new Items();
			public readonly EquipManager Equips;
			public readonly Jobs JobList;

			public Player()
			{
				Equips = new EquipManager(Bag);
				JobList = new Jobs(Equips);
			}

			public byte Align { get { return 0; } }
			public long LoginID { get { return 1; } }
			public uint StageID { get { return 0; } }
			public long GroupID { get { return 0; } }
			public long GuildID { get { return 0; } }
			public _ATTRIB_ Attribute { get { return new _ATTRIB_(); } }
			public CharacterFlag CharacterFlag { get; set; }
			public EquipManager EquipManager { get { return Equips; } }
			public ItemManagerBase ItemsBase { get { return Bag; } }
			public MagicManagerBase MagicsBase { get { return null; } }
			public JobManagerBase JobsBase { get { return JobList; } }
			public FriendManagerBase FriendsBase { get { return null; } }
			public QuestManagerBase QuestBase { get { return null; } }
			public DB_GUILD_DATA GetGuildQuickRef() { return null; }
			public HashSet<uint> StageVisited { get { return new HashSet<uint>(); } }
		}

		[Fact]
		public void DemandsFinishByKillCountFreeBagItemsAndJobLevel()
		{
			SettingXml.Load(("quest", string.Format(
				"<quest><quest id=\"1\" type1=\"{0}\" param1_3=\"3\" type2=\"{1}\" param2_3=\"5\" param2_4=\"4\" type3=\"{2}\" param3_1=\"2\" param3_2=\"10\"/></quest>",
				(int)QUEST.DemandType.Kill, (int)QUEST.DemandType.Collect, (int)QUEST.DemandType.Job)));
			var player = new Player();
			var quests = new Quests(player);
			var quest = new DB_QUEST_DATA { questId = 1, param = new[] { 2, 0, 0 } };
			player.Bag.Add(1, 5, 3);
			player.Bag.Add(2, 5, 5).IsLocked = true;
			player.Bag.Add(3, 5, 5).InBox = true;
			player.JobList.LoadData(true, new DB_JOB_DATA { uType = 2, cLevel = 10 });
			player.JobList.CurrentType = 2;

			Assert.False(quests.IsFinished(0, quest));
			quest.param[0] = 3;
			Assert.True(quests.IsFinished(0, quest));

			Assert.False(quests.IsFinished(1, quest)); // locked and boxed items do not count
			Assert.Equal(3, quest.param[1]);
			player.Bag.Add(4, 5, 1);
			Assert.True(quests.IsFinished(1, quest));
			Assert.Equal(4, quest.param[1]);

			Assert.True(quests.IsFinished(2, quest));
			Assert.True(quests.IsFinished(quest));
			player.JobList.LoadData(true, new DB_JOB_DATA { uType = 2, cLevel = 9 });
			Assert.False(quests.IsFinished(2, quest));
		}
	}
}
