/*
 * Opens the quest board with quest 21 alone, picks its row and checks that the detail opens in the
 * catch style, shows the kill demand and sends the accept request.
 */
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using Tests.Settings;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// A quest picked on the board opens its detail to accept: the target its demand names, then the quest is asked for.
	/// </summary>
	[Collection("GameSettings")]
	public class QuestCatchTests
	{
		[Fact]
		public void AQuestOfTheBoardShowsItsTargetAndIsAccepted()
		{
			SettingXml.Load(("item", "<item/>"), ("questrwd", "<questrwd/>"), ("quest_buff", "<quest_buff/>"),
				("stage", "<stage><stage id=\"3\" name=\"Cave\" type=\"2\"/></stage>"),
				("monster", "<monster><monster id=\"5\" name=\"Goblin\"/></monster>"),
				("quest", $"<quest><quest id=\"21\" name=\"Hunt\" type1=\"{(int)QUEST.DemandType.Kill}\" param1_1=\"3\" param1_2=\"5\" param1_3=\"4\"/></quest>"));
			using (var scene = new WindowScene(mainScreen: false))
			{
				QuestList.Create(false, new uint[] { 21 });
				scene.Frames(3);
				WindowScene.Click(QuestList.g_Instance.m_QuestList.QuestPanels[0].m_ColliderMain);
				scene.Frames(3);
				QuestCatch wnd = QuestCatch.g_Instance;

				Assert.Equal(QuestCatch.STYLE.CATCH, QuestCatch.g_Style);
				// The demand's param1_2 names monster 5 and param1_1 names stage 3, giving
				// "Goblin\nCave"; param1_3 is the need of 4, with nothing killed yet.
				Assert.Equal(("Hunt", "Goblin\nCave", "0/4"), (wnd.m_QuestName.text, wnd.m_QuestDemandFull.text, wnd.m_QuestDemandShort.text));
				WindowScene.Click(wnd, "ButtonCatch/Accept");
				Assert.Equal(21u, Assert.Single(scene.Sent<C2M_AddQuest>()).questId);
			}
		}
	}
}
