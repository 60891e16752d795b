/*
 * Loads two quests and follows each in the quest tracker. The first test tracks the errand, which
 * has one kill, one collect and one job-level demand, and meets each demand through its own
 * source: a server update, a second bag stack and a level-up. It then checks the done marks and
 * the state report. The second test tracks a kill quest with a 100-second limit started 40 seconds
 * ago, checks the timer's text, fill and colour, then moves server time past the limit.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The quest tracker: one row per demand with its progress as the demand's type counts it; the quest is done
	/// when every row is, which it reports to the server; a timed quest counts down in coloured bands and fails
	/// when the time is up.
	/// </summary>
	[Collection("GameSettings")]
	public class QuestInfoTests
	{
		static void LoadQuests()
		{
			SettingXml.Load(
				("string", "<string><string id=\"3113\" text=\"Lv\"/></string>"),
				("monster", "<monster><monster id=\"5\" name=\"Goblin\"/></monster>"),
				("item", "<item><item id=\"7\" name=\"Herb\" atlas=\"Data/icon1/icon1\"/></item>"),
				("job", "<job><job id=\"2\" name=\"Knight\"/></job>"),
				("object", "<object/>"), ("stage", "<stage/>"),
				("quest", string.Format("<quest>" +
					"<quest id=\"1\" name=\"Errand\" type1=\"{0}\" param1_2=\"5\" param1_3=\"3\" type2=\"{1}\" param2_3=\"7\" param2_4=\"2\" type3=\"{2}\" param3_1=\"2\" param3_2=\"10\"/>" +
					"<quest id=\"2\" name=\"Race\" time_limit=\"100\" type1=\"{0}\" param1_2=\"5\" param1_3=\"9\"/>" +
					"</quest>", (int)QUEST.DemandType.Kill, (int)QUEST.DemandType.Collect, (int)QUEST.DemandType.Job)));
		}

		/// <summary>
		/// The tracker is created under a new StageMenu object, and the quest is added to the quest
		/// manager before the tracker is cleared and set to it.
		/// </summary>
		static QuestInfo Track(DB_QUEST_DATA quest)
		{
			var stageMenu = new GameObject("StageMenu");
			QuestInfo.Create(stageMenu);
			PlayerParams.Instance.QuestManager.AddQuest(quest);
			QuestInfo.Clear();
			QuestInfo.SetAs(quest);
			return QuestInfo.g_Instance;
		}

		static DB_QUEST_DATA Quest(uint id, params int[] param)
		{
			// param holds the progress values the tracker starts from, for example 1 kill for
			// quest 1's first demand.
			var quest = new DB_QUEST_DATA { questId = id, param = param };
			quest.state = DB_QUEST_DATA.STATE.STARTED;
			return quest;
		}

		static string[] Row(QuestInfo info, int i)
		{
			// Rows are named by their demand index in five digits, so row 0 is 00000.
			Transform row = info.m_GridQuestDemand.transform.Find(i.ToString("00000"));
			var demand = row.GetComponent<QuestDemand>();
			return new[] { demand.m_DemandCaption.text, demand.m_DemandResult.text, demand.m_DemandDoneSpt.activeSelf ? "done" : "" };
		}

		[Fact]
		public void EachDemandCountsByItsTypeAndTheQuestIsDoneWhenAllAre()
		{
			LoadQuests();
			using (var scene = new WindowScene())
			{
				QuestStatic.g_SelectQuestDemandIdx = 0;
				PlayerParams player = PlayerParams.Instance;
				player.Items.LoadItem(new[] { new DB_ITEM_DATA { UniqID = 1, ItemID = 7, nCount = 1 } });
				player.Jobs.LoadData(true, new DB_JOB_DATA { uType = 2, cLevel = 9 });
				player.Jobs.CurrentType = 2;
				// Starts with 1 of 3 goblins, one herb of the 2 needed and a knight at level 9 of
				// 10.
				QuestInfo info = Track(Quest(1, 1, 0, 0));
				scene.Frames(40);

				Assert.Equal("Errand", info.m_QuestCaption.text);
				// The selected demand is pinned to 0 beforehand; row 0 is the one tagged FFFFFF,
				// while the others get 889988.
				Assert.Equal(new[] { "[FFFFFF]Gobli[-]", "(1/3)", "" }, Row(info, 0));
				Assert.Equal(new[] { "[889988]Herb[-]", "(1/2)", "" }, Row(info, 1));
				Assert.Equal(new[] { "[889988]Knight[-]", "Lv10", "" }, Row(info, 2));
				Assert.False(info.m_QuestDoneSpt.activeSelf);

				scene.Receive(new M2C_UpdateQuestDemand { questId = 1, paramId = 0, paramValue = 3 });
				player.Items.LoadItem(new[] { new DB_ITEM_DATA { UniqID = 2, ItemID = 7, nCount = 1 } });
				player.Jobs.LoadData(true, new DB_JOB_DATA { uType = 2, cLevel = 10 });
				scene.Frames(80);

				Assert.Equal(new[] { "[FFFFFF]Gobli[-]", "(3/3)", "done" }, Row(info, 0));
				Assert.Equal("done", Row(info, 1)[2]);
				Assert.Equal("done", Row(info, 2)[2]);
				Assert.True(info.m_QuestDoneSpt.activeSelf);
				Assert.True(info.m_ButtonReport.activeSelf);
				// Once all three rows are done, exactly one state update reporting DONE reaches
				// the server.
				Assert.Equal((byte)DB_QUEST_DATA.STATE.DONE, Assert.Single(scene.Sent<C2M_UpdateQuestState>()).ClientQstState);
			}
		}

		[Fact]
		public void ATimedQuestCountsDownInColourBandsAndFailsWhenTheTimeIsUp()
		{
			LoadQuests();
			using (var scene = new WindowScene())
			{
				DB_QUEST_DATA quest = Quest(2, 0);
				quest.StartTime = PlayerParams.ServerTime.AddSeconds(-40);
				QuestInfo info = Track(quest);
				scene.Frames(40 * 3);

				Assert.True(info.m_NodeQuestTimer.activeSelf);
				// With 60 of 100 seconds left when tracking starts, the label reads 00:5x after
				// the frames run.
				Assert.Equal("00:5", info.m_LabelQuestTimer.text.Substring(0, 4));
				Assert.InRange(info.m_SptQuestTimer.fillAmount, 0.55f, 0.6f);
				float fill = info.m_SptQuestTimer.fillAmount;
				// For a fill of 0.58 the band position is (0.58 - 0.5) / 0.3, about 0.27 of the
				// way from yellow to cyan.
				Color band = Color.Lerp(Color.yellow, Color.cyan, (fill - 0.5f) / (0.8f - 0.5f)); // the band from 80% down to 50%
				Assert.Equal((band.r, band.g, band.b), (info.m_SptQuestTimer.color.r, info.m_SptQuestTimer.color.g, info.m_SptQuestTimer.color.b));

				// 61 more seconds takes the elapsed time past the 100-second limit.
				PlayerParams.ServerTime = PlayerParams.ServerTime.AddSeconds(61);
				scene.Frames(40);
				Assert.Equal("Time Up!", info.m_LabelQuestTimer.text);
				Assert.Equal(DB_QUEST_DATA.STATE.FAILED, quest.state);
				Assert.Equal(QuestInfo.EFFECT_STATE.INIT_FAILED, QuestInfo.g_EffectState);
			}
		}
	}
}
