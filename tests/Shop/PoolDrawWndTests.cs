/*
 * Tests the pool ("collect the set") draw in two ways. The first test feeds PoolDraws a group of
 * three slots priced 30 and a record, opens PoolDrawWnd directly, and checks the counts, the draw
 * request, the draw animation and its again button, and the server's refusals. The second boots
 * the whole game against a local GameServer as the demo account and draws from the shop's pool
 * page. It checks points and counts after the server answers. Both tests use the static player and
 * settings, hence the GameSettings collection.
 */
using System;
using System.IO;
using System.Linq;
using GameServer;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
	/// <summary>
	/// The pool ("collect the set") draw: draws the points pay for, what each shown item and the whole pool
	/// have collected, the draw asked of the server, the item it gives, and the server's refusals.
	/// </summary>
	[Collection("GameSettings")]
	public class PoolDrawWndTests
	{
		/// <summary>
		/// Item ids and the pool group id used by the settings, the group data and the requests.
		/// </summary>
		const uint Sword = 100, Shield = 101, Group = 5;

		[Fact]
		public void PoolShowsItsCollectionAndDrawsWhatThePointsPay()
		{
			using (var scene = new ShopScene())
			{
				SettingXml.Load(
					("item", "<item>" + $"<item id=\"{Sword}\" name=\"Sword\" type=\"{(int)ItemType.Sword}\" atlas=\"Data/icon1/icon1\"/>"
						+ $"<item id=\"{Shield}\" name=\"Shield\" type=\"{(int)ItemType.Shield}\" atlas=\"Data/icon1/icon1\"/>" + "</item>"),
					("string", "<string><row id=\"4844\" text=\"Collected \"/><row id=\"306\" text=\"points short\"/><row id=\"4849\" text=\"buy points?\"/></string>"));
				var player = PlayerParams.Instance;
				player.m_PointManager.AddFreePoints(70);
				// Slots 0 and 1 both give the sword, at ranks R and UR; slot 2 gives the shield,
				// with 3 needed. The record lists collected slots 1, 2 and 2.
				player.PoolDraws.Handle(new M2C_RequestPoolDrawData
				{
					Settings = new[] { new DB_POOL_DRAW_GROUP { Id = Group, Price = 30, Settings = new[]
					{
						new DB_POOL_DRAW_SETTING { Slot = 0, ItemId = Sword, Count = 2, itemRank = (byte)ItemRank.R },
						new DB_POOL_DRAW_SETTING { Slot = 1, ItemId = Sword, Count = 1, itemRank = (byte)ItemRank.UR },
						new DB_POOL_DRAW_SETTING { Slot = 2, ItemId = Shield, Count = 3, itemRank = (byte)ItemRank.N },
					} } },
					Records = new[] { new DB_POOL_DRAW_RECORD { GroupId = Group, CollectedSlots = new byte[] { 1, 2, 2 } } },
				});
				// Announcement whose content_short lists the shown items' ids separated by commas,
				// running from yesterday to nine days ahead.
				var news = new DB_GOVERNMENT_DATA { content_short = Sword + "," + Shield, lStartTime = DateTime.Now.AddDays(-1), lEndTime = DateTime.Now.AddDays(9) };

				var wnd = PoolDrawWnd.Create();
				wnd.SetData(player.PoolDraws.GetSetting(Group), news);
				EngineLoop.Step();

				Assert.Equal("2", wnd.m_PurchaseRemainLabel.text);                   // 70 points at 30
				// a shown item counts the slot of its best rank; the pool counts every slot
				Assert.Equal(new[] { "1/1", "2/3" }, wnd.m_ItemCounts.Take(2).Select(l => l.text));
				// Three collected entries against 2 + 1 + 3 = 6 needed, after string 4844's
				// "Collected ".
				Assert.Equal("Collected 3/6", wnd.m_TotalCount.text);

				UICamera.Notify(wnd.m_DrawButton, "OnClick", null);
				// Yes confirms the cost question; the request names the group.
				ShopScene.Yes();
				Assert.Equal(Group, scene.Sent<C2M_PoolDraw>().Single().Id);

				// the server's draw: the slot's item is shown by the draw animation, which offers another draw
				var record = new DB_POOL_DRAW_RECORD { GroupId = Group, CollectedSlots = new byte[] { 1, 2, 2, 2 } };
				// The new record adds a third collection of slot 2; PoolDraws holds it, and
				// ShowResult gets the same record with the won slot.
				player.PoolDraws.UpdateRecord(record);
				wnd.ShowResult(new M2C_PoolDraw { Result = PoolDrawResult.Success, GotSlot = 2, Record = record });
				// The shield's counter moves from 2/3 to 3/3.
				Assert.Equal("3/3", wnd.m_ItemCounts[1].text);
				var anime = StoneDrawAnime.g_Instance;
				// The animation is given the item of the won slot, the shield.
				Assert.Equal(new[] { Shield }, anime.m_Arguments.ItemIds);
				// a tap starts it (lightning, the stone falls and bursts), a tap on the item shown ends it
				UICamera.Notify(anime.gameObject, "OnClick", null);
				// Ten seconds of engine time let the started animation play out before the second
				// tap.
				EngineLoop.Run(10f);
				UICamera.Notify(anime.gameObject, "OnClick", null);
				EngineLoop.Run(3f);
				Assert.True(anime.m_AgainBtn.activeSelf);
				// The again button asks to draw once more; confirming it sends a second
				// C2M_PoolDraw.
				UICamera.Notify(anime.m_AgainBtn, "OnClick", null);
				ShopScene.Yes();
				Assert.Equal(2, scene.Sent<C2M_PoolDraw>().Count);

				// A PointNotEnough result shows string 306 and changes nothing else that is
				// checked.
				wnd.ShowResult(new M2C_PoolDraw { Result = PoolDrawResult.PointNotEnough });
				Assert.Equal("points short", ShopScene.Asks().Last().m_ContentLabel.text);

				// 70 - 50 leaves 20 points, under the price of 30. UpdateRemain shows 0 draws, and
				// the draw button then offers to buy points (string 4849) instead of sending a
				// request.
				player.m_PointManager.DecPoints(50, false);
				wnd.UpdateRemain();
				Assert.Equal("0", wnd.m_PurchaseRemainLabel.text);
				UICamera.Notify(wnd.m_DrawButton, "OnClick", null);
				EngineLoop.Step();
				Assert.Equal("buy points?", ShopScene.Asks().Last().m_ContentLabel.text);
				Assert.Equal(2, scene.Sent<C2M_PoolDraw>().Count);
			}
		}

		/// <summary>
		/// Clicks the object found at a hierarchy path with GameObject.Find.
		/// </summary>
		static void Click(string path)
		{
			UICamera.Notify(GameObject.Find(path), "OnClick", null);
		}

		[Fact]
		public void TheDemoPlayerDrawsThePoolFromTheShopWithTheFreePointsItHolds()
		{
			// A fresh folder for persistent data, given through UNITY_PERSISTENT_DATA and removed
			// in finally.
			var prefs = Path.Combine(Path.GetTempPath(), "pool-draw-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", prefs);
			// EngineLoop.Reset runs before the boot and again in finally, around the whole game
			// run.
			EngineLoop.Reset();
			// The server reads its players from players.json beside the test binaries. It is
			// started with port 0, and the chosen port is read back from server.Port.
			var server = new Server(Path.Combine(AppContext.BaseDirectory, "players.json"), 0);
			server.Start();
			try
			{
				// The login uses the account stored under "Account".
				PlayerPrefs.SetString("Account", "demo");
				BootScene.Build();
				Start.StartTests.RunUntil(() => GameObject.Find("TitleWnd(Clone)/AgreeMenu") != null);
				// The selected connection is pointed at the local server before entering.
				TitleControll.SelectedConnection.wPort = (ushort)server.Port;
				Click("TitleWnd(Clone)/AgreeMenu/CheckTickBackground");
				Click("TitleWnd(Clone)/AgreeMenu/Enter");
				Click("TitleWnd(Clone)/LoginWnd");
				// Waits until the stage UI exists and group 1's pool setting has arrived from the
				// server.
				Start.StartTests.RunUntil(() => StageSelf.g_Instance != null && StageMenu.Instance != null && PlayerParams.Instance.PoolDraws.GetSetting(1) != null);
				Assert.Equal(50, PlayerParams.Instance.m_PointManager.GetFreePoint());

				Click("StageMenu(Clone)/Menu");
				Click("MainScreen(Clone)/MainMenu/Shop");
				// Waits until one of the shop's lottery objects carries a PoolDrawWnd.
				Start.StartTests.RunUntil(() => ShopWnd.g_Instance != null && ShopWnd.g_Instance.m_LotteryObject.Any(o => o.GetComponent<PoolDrawWnd>() != null));
				var wnd = ShopWnd.g_Instance.m_LotteryObject.Select(o => o.GetComponent<PoolDrawWnd>()).Single(w => w != null);
				// The demo player's record starts with one collected entry out of 6.
				Assert.Equal("Collected 1/6", wnd.m_TotalCount.text);
				UICamera.Notify(ShopWnd.g_Instance.m_RightBtn, "OnClick", null);                   // the pool's page is the second
				EngineLoop.Step();
				UICamera.Notify(wnd.m_DrawButton, "OnClick", null);
				ShopScene.Yes();

				// 30 of the 50 points pay for an uncollected slot, whose item the draw animation shows
				Start.StartTests.RunUntil(() => StoneDrawAnime.g_Instance != null);
				// 50 - 30 leaves 20 points, shown on the pool page as well.
				Assert.Equal(20, PlayerParams.Instance.m_PointManager.GetTotalPoint());
				Assert.Equal("20", wnd.m_CostTypeRemainValueLabel.text);
				Assert.Equal("Collected 2/6", wnd.m_TotalCount.text);
				var record = PlayerParams.Instance.PoolDraws.GetRecord(1);
				// The animation shows the item of the record's last collected slot, which is the
				// slot just drawn.
				Assert.Equal(new[] { PlayerParams.Instance.PoolDraws.GetSetting(1)[record.CollectedSlots.Last()].ItemId }, StoneDrawAnime.g_Instance.m_Arguments.ItemIds);
			}
			finally
			{
				EngineLoop.Reset();
				server.Stop();
				Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", null);
				if (Directory.Exists(prefs)) Directory.Delete(prefs, true);
			}
		}
	}
}
