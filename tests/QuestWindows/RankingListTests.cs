using System.Linq;
using TELRELIN.Network.Protocols;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.QuestWindows
{
	/// <summary>
	/// The ranking window asks for the players around me, shows the top player and today's new one when the
	/// server names them, and its "me" panel when the list it gets starts with the player himself.
	/// </summary>
	[Collection("GameSettings")]
	public class RankingListTests
	{
		static M2C_RankingPlayer Player(long loginId, string name, uint order, uint value = 0)
		{
			return new M2C_RankingPlayer { login_id = loginId, sName = name, uOrder = order, uValue = value };
		}

		[Fact]
		public void TheMePanelShowsOnlyWhenTheListStartsWithThePlayer()
		{
			SettingXml.Load(("string", "<string><string id=\"5306\" text=\"No.{0}\"/><string id=\"3523\" text=\"Power\"/></string>"));
			using (var scene = new WindowScene())
			{
				RankingList.Create();
				scene.Frames();
				C2M_RankingGet asked = Assert.Single(scene.Sent<C2M_RankingGet>());
				// The first request is from order 0, 20 rows, by battle power.
				Assert.Equal((0u, 20u, (byte)C2M_RankingGet.QUERY_TYPE.BATPWR), (asked.uOrder, asked.uRange, asked.cQuertType));
				RankingList wnd = RankingList.g_Instance;

				scene.Receive(new M2C_RankingPlayers
				{
					cQuertType = (byte)C2M_RankingGet.QUERY_TYPE.BATPWR,
					topPlayer = Player(9, "Top", 1, 9000),
					novaPlayer = Player(0, "", 0),
					rankingPlayers = new[] { Player(1, "Hero", 5, 777), Player(2, "Other", 6, 700) },
				});
				scene.Frames(3);
				Assert.True(wnd.m_PanelTopOne.gameObject.activeSelf);
				Assert.False(wnd.m_PanelNova.gameObject.activeSelf);
				Assert.True(wnd.m_PanelMe.gameObject.activeSelf);
				Assert.Equal("No.5", wnd.m_PanelMe.m_PlayerRanking.text);
				Assert.Equal("Power", wnd.m_PanelMe.m_ValueName.text);
				Assert.Equal("Power", wnd.m_QueryTypeName.text);
				RankingPanel[] rows = wnd.m_RankingList.GetComponentsInChildren<RankingPanel>();
				Assert.Equal(new[] { "Frame0002", "Frame0003" }, rows.OrderBy(r => r.RankingOrder).Select(r => r.m_SptMainBG.spriteName));

				// the top twenty do not start with the player: no "me" panel
				WindowScene.Click(wnd.m_BtnTopOrder);
				// The top button asks again from order 1.
				Assert.Equal(1u, scene.Sent<C2M_RankingGet>().Last().uOrder);
				RankingList.Create();
				scene.Frames();
				wnd = RankingList.g_Instance;
				scene.Receive(new M2C_RankingPlayers
				{
					topPlayer = Player(9, "Top", 1),
					novaPlayer = Player(0, "", 0),
					rankingPlayers = new[] { Player(9, "Top", 1), Player(1, "Hero", 2) },
				});
				scene.Frames(3);
				Assert.False(wnd.m_PanelMe.gameObject.activeSelf);
			}
		}
	}
}
