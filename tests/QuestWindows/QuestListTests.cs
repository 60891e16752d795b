/*
 * Loads six quests, marks 11 and 13 as passed and adds a quest activity for group 500 that ended
 * yesterday. It then opens the board with quests 11 to 15 and checks which rows show, their stamps
 * and name colours, and the request a fresh quest sends.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The quest board: a quest whose pre-quest is not passed or whose activity has ended is hidden; a passed quest
	/// shows the clear stamp (grayed when it never resets), an unseen one the new stamp.
	/// </summary>
	[Collection("GameSettings")]
	public class QuestListTests
	{
		[Fact]
		public void TheBoardHidesLockedAndEndedQuestsAndStampsPassedAndNewOnes()
		{
			SettingXml.Load(
				("item", "<item/>"), ("questrwd", "<questrwd/>"),
				("quest", "<quest>" +
					"<quest id=\"11\" name=\"Daily\" reset=\"1\"/>" +
					"<quest id=\"12\" name=\"Locked\" prequest=\"99\"/>" +
					"<quest id=\"13\" name=\"Once\"/>" +
					"<quest id=\"14\" name=\"Festival\" group=\"500\"/>" +
					"<quest id=\"15\" name=\"Fresh\" take_pre_msg=\"1\"/>" +
					"<quest id=\"99\" name=\"Before\"/>" +
					"</quest>"));
			using (var scene = new WindowScene())
			{
				DateTime now = PlayerParams.ServerTime;
				PlayerParams.Instance.QuestManager.QuestLeafLoad(new uint[] { 11, 13 });
				PlayerParams.Instance.Activitys.LoadActivity(new[] { new DB_ACTIVITY_DATA { id = 7, type = DB_ACTIVITY_DATA.QUEST, target = 500,
					date_start = now.AddDays(-9), date_end = now.AddDays(-1), time_start = 0, time_end = 700 } });

				QuestList.Create(false, new uint[] { 11, 12, 13, 14, 15 });
				scene.Frames(3);
				QuestPanel[] rows = QuestList.g_Instance.m_QuestList.QuestPanels;

				// Quest 12 stays hidden because its pre-quest 99 is not passed, and quest 14
				// because its group's activity has ended.
				Assert.Equal(new[] { true, false, true, false, true }, rows.Select(r => r.gameObject.activeSelf));
				Assert.Equal(new[] { "Quest0002", "Quest0002", "Quest0001" }, new[] { rows[0], rows[2], rows[4] }.Select(r => r.m_SptState.spriteName));
				// Passed quest 11 resets and keeps a white name; passed quest 13 has no reset and
				// is grayed.
				Assert.Equal(Color.white, rows[0].m_QuestName.color);
				Assert.Equal(Color.gray, rows[2].m_QuestName.color);

				WindowScene.Click(rows[4].m_ColliderMain);
				// Clicking the row of quest 15, which sets take_pre_msg, sends its before-catch
				// event request.
				Assert.Equal(15u, Assert.Single(scene.Sent<C2M_QuestBeforeCatchEvent>()).questId);
			}
		}
	}
}
