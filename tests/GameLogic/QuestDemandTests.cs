/*
 * Checks QuestManagerBase.IsFinished for each demand index and for the whole quest. Quest 1 has a
 * kill demand, a collect demand and a job demand, and the kill progress is kept in the quest's
 * param array.
 */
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
		class Quests : QuestManagerBase
		{
			public Quests(ICharacter character) : base(character) { }
		}

		[Fact]
		public void DemandsFinishByKillCountFreeBagItemsAndJobLevel()
		{
			SettingXml.Load(("quest", string.Format(
				"<quest><quest id=\"1\" type1=\"{0}\" param1_3=\"3\" type2=\"{1}\" param2_3=\"5\" param2_4=\"4\" type3=\"{2}\" param3_1=\"2\" param3_2=\"10\"/></quest>",
				(int)QUEST.DemandType.Kill, (int)QUEST.DemandType.Collect, (int)QUEST.DemandType.Job)));
			var player = new TestPlayer();
			var quests = new Quests(player);
			// param[i] holds the progress of demand i. Two kills are recorded at the start.
			var quest = new DB_QUEST_DATA { questId = 1, param = new[] { 2, 0, 0 } };
			player.Bag.Add(1, 5, 3);
			player.Bag.Add(2, 5, 5).IsLocked = true;
			player.Bag.Add(3, 5, 5).InBox = true;
			player.JobList.LoadData(true, new DB_JOB_DATA { uType = 2, cLevel = 10 });
			player.JobList.CurrentType = 2;

			// Two kills fall short and three finish the kill demand.
			Assert.False(quests.IsFinished(0, quest));
			quest.param[0] = 3;
			Assert.True(quests.IsFinished(0, quest));

			// Only the unlocked, unboxed stack of 3 counts. The check also writes that count into
			// param[1].
			Assert.False(quests.IsFinished(1, quest)); // locked and boxed items do not count
			Assert.Equal(3, quest.param[1]);
			player.Bag.Add(4, 5, 1);
			// One more unit brings the count to 4, which finishes the demand and is written back.
			Assert.True(quests.IsFinished(1, quest));
			Assert.Equal(4, quest.param[1]);

			Assert.True(quests.IsFinished(2, quest));
			Assert.True(quests.IsFinished(quest));
			// LoadData replaces job 2's level. Level 10 meets the job demand and 9 does not.
			player.JobList.LoadData(true, new DB_JOB_DATA { uType = 2, cLevel = 9 });
			Assert.False(quests.IsFinished(2, quest));
		}
	}
}
