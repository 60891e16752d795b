/*
 * Tests the shop's gacha page, its extension page and the lottery odds window. Helpers build
 * lottery shop rows, register gacha announcements in PlayerParams.m_GovernmentList and open
 * ShopWnd. Draw clicks a card's button and returns the text of any ask window that opens,
 * destroying every ask window so the next check starts clean. The first test checks costs for each
 * currency, the server-driven draw animation and its again draw, and that the special first draw
 * is shown alone until CharacterFlag.SpecialFirstDraw is set. The other tests check one listing
 * per shop across tab switches, and how rates become rank labels.
 */
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
	/// <summary>
	/// The shop's gacha page: a card for each gacha in its time, the draws each card offers for the currency
	/// it costs, the special first draw that is shown alone until the player has had it, and the odds of a gacha.
	/// </summary>
	[Collection("GameSettings")]
	public class ShopWndTests
	{
		/// <summary>
		/// Item id of the draw ticket, used both as shop 13's cost item and as the drawn item.
		/// </summary>
		const uint Ticket = 300;

		/// <summary>
		/// Builds a lottery-page shop row; paid_param1 is the cost item (0 unless paid by item) and
		/// paid_param2 the price of one draw.
		/// </summary>
		static string Shop(uint id, ShopPaid paid, int price, uint costItem = 0)
		{
			return $"<shop id=\"{id}\" atlas=\"Atlas/shop\" page=\"{(int)_SHOP_.Page.Lottery}\" paid=\"{(int)paid}\" paid_param1=\"{costItem}\" paid_param2=\"{price}\"/>";
		}

		/// <summary>
		/// Registers an active gacha under id, whose uPic names the shop it sells. Its order
		/// follows the id, and it runs from yesterday for 30 days.
		/// </summary>
		static void Gacha(long id, uint shop)
		{
			PlayerParams.Instance.m_GovernmentList[id] = new DB_GOVERNMENT_DATA
			{
				id = id, type = (byte)DB_GOVERNMENT_DATA.TYPE.GACHA, uPic = shop, order = (uint)id, content_short = "100",
				DeawOption = new[] { 1, 1, 0 }, lStartTime = DateTime.Now.AddDays(-1), lEndTime = DateTime.Now.AddDays(30),
			};
		}

		/// <summary>
		/// Finds the card of a shop; Single throws if the shop has no card or more than one.
		/// </summary>
		static ShopLottery Card(uint shop)
		{
			return ShopWnd.g_Instance.m_LotteryObject.Select(o => o.GetComponent<ShopLottery>()).Single(c => c.m_ShopData.id == shop);
		}

		/// <summary>Clicks a draw button of a card; returns what the window that opens says (null: none opens).</summary>
		static string Draw(uint shop, bool ten)
		{
			// The count before the click keeps an already open ask window from being taken as the
			// answer.
			var before = ShopScene.Asks().Count;
			var card = Card(shop);
			UICamera.Notify(ten ? card.m_DrawTenButton : card.m_DrawButton, "OnClick", null);
			EngineLoop.Step();
			var asks = ShopScene.Asks();
			var said = asks.Count > before ? asks.Last().m_ContentLabel.text : null;
			// All ask windows are destroyed and a step follows so the destruction takes effect,
			// keeping later Asks().Last() from reading an old window.
			foreach (var ask in asks) UnityEngine.Object.Destroy(ask.gameObject);
			EngineLoop.Step();
			return said;
		}

		static void OpenShop()
		{
			ShopWnd.Create();
			EngineLoop.Step(2);
		}

		[Fact]
		public void CardsOfferTheDrawsTheirCurrencyPaysAndTheFirstDrawComesAlone()
		{
			using (var scene = new ShopScene())
			{
				SettingXml.Load(
					("shop", "<shop>" + Shop(10, ShopPaid.InGameMoney, 100) + Shop(11, ShopPaid.ShopPoint, 30)
						+ Shop(12, ShopPaid.ShopPointNotFreeOnly, 30) + Shop(13, ShopPaid.CostItem, 2, Ticket)
						+ Shop(_SHOP_.SpecialFirstDrawID, ShopPaid.ShopPoint, 0) + "</shop>"),
					("item", $"<item><item id=\"{Ticket}\" name=\"Ticket\" atlas=\"Data/icon1/icon1\" type=\"{(int)ItemType.Others}\"/></item>"),
					("string", "<string><row id=\"4834\" text=\"{0} {1} of {2}?\"/><row id=\"5517\" text=\"gold\"/><row id=\"4810\" text=\"points\"/>"
						+ "<row id=\"4849\" text=\"buy points?\"/><row id=\"4850\" text=\"tickets short\"/></string>"));
				var player = PlayerParams.Instance;
				// 1000 gold, 50 free points and 5 tickets are the amounts each card's cost is
				// checked against.
				player.m_lMoney = 1000;
				player.m_PointManager.AddFreePoints(50);
				player.Items.LoadItem(new[] { new DB_ITEM_DATA { UniqID = 1, ItemID = Ticket, nCount = 5 } });
				MainScreenControll.Create().gameObject.SetActive(false);   // as the main task keeps it
				Gacha(1, 10); Gacha(2, 11); Gacha(3, 12); Gacha(4, 13);

				OpenShop();
				// Four gacha entries give four cards; the special first draw shop has a row but no
				// gacha yet, so it has no card.
				Assert.Equal(4, ShopWnd.g_Instance.m_LotteryObject.Count);
				// The ten-draw label shows ten times the single price: 100 and 1000.
				Assert.Equal("x100", Card(10).m_CostNumLabel.text);
				Assert.Equal("x1000", Card(10).m_TenCostNumLabel.text);
				// gold: 10 draws of 100 in 1000
				Assert.Equal("100 gold of 1000?", Draw(10, false));
				// 1000 exactly matches the money held, so ten gold draws are still offered.
				Assert.Equal("1000 gold of 1000?", Draw(10, true));
				// points (free ones count): one draw of 30 in 50, not ten
				Assert.Equal("30 points of 50?", Draw(11, false));
				// Ten draws need 300 points against 50, so the window offers buying points (string
				// 4849).
				Assert.Equal("buy points?", Draw(11, true));
				// paid points only: the free 50 do not count
				Assert.Null(Draw(12, false));
				// tickets: 2 a draw, 5 in the bag
				Assert.Equal("2 Ticket of 5?", Draw(13, false));
				// Ten draws at 2 need 20 tickets but 5 are held, giving string 4850.
				Assert.Equal("tickets short", Draw(13, true));

				// the server's draw goes to the card on show (the first): its animation shows the items and draws as many again
				scene.Receive(new M2C_BuyShopItem { DrawItemXIDs = new[] { Ticket, Ticket }, DrawItemCounts = new[] { 1u, 1u }, cDrawItemRank = new byte[] { 0, 1 } });
				// The reply's two items start the animation for the first card's shop, 10.
				var drawn = StoneDrawAnime.g_Instance;
				Assert.Equal(new[] { Ticket, Ticket }, drawn.m_Arguments.ItemIds);
				UICamera.Notify(drawn.gameObject, "OnClick", null);
				// Half a second after the start tap, Skip ends the animation so its again button
				// can be used.
				EngineLoop.Run(0.5f);
				UICamera.Notify(drawn.m_SkipBtn, "OnClick", null);
				UICamera.Notify(drawn.m_AgainBtn, "OnClick", null);
				// Again asks for as many draws as the last result held: two at 100 gold is 200.
				Assert.Equal("200 gold of 1000?", ShopScene.Asks().Last().m_ContentLabel.text);
				ShopScene.Yes();
				var again = scene.Sent<C2M_BuyShopItem>().Single();
				// Only one request exists, because the earlier Draw calls destroyed their ask
				// windows without answering; this one asks for 2 draws of shop 10.
				Assert.Equal((10u, 2u), (again.uShopID, again.BuyCount));
				// The animation is removed before the next draw's animation is checked.
				UnityEngine.Object.Destroy(drawn.gameObject);

				// With a gacha for the special first draw shop, the page shows that card alone.
				Gacha(5, _SHOP_.SpecialFirstDrawID);
				OpenShop();
				Assert.Equal(new[] { (uint)_SHOP_.SpecialFirstDrawID }, ShopWnd.g_Instance.m_LotteryObject.Select(o => o.GetComponent<ShopLottery>().m_ShopData.id));
				// its draw animation offers no second draw
				scene.Receive(new M2C_BuyShopItem { DrawItemXIDs = new[] { Ticket }, DrawItemCounts = new[] { 1u }, cDrawItemRank = new byte[] { 0 } });
				var anime = StoneDrawAnime.g_Instance;
				UICamera.Notify(anime.gameObject, "OnClick", null);
				EngineLoop.Run(0.5f);
				UICamera.Notify(anime.m_SkipBtn, "OnClick", null);
				EngineLoop.Step();
				// The special draw's animation ends with only the back button and no again button.
				Assert.False(anime.m_AgainBtn.activeSelf);
				Assert.True(anime.m_ButtonBack.activeSelf);

				// Once the flag marks the first draw as had, the four normal cards return and the
				// special one is gone.
				player.CharacterFlag |= CharacterFlag.SpecialFirstDraw;
				OpenShop();
				Assert.Equal(new uint[] { 10, 11, 12, 13 }, ShopWnd.g_Instance.m_LotteryObject.Select(o => o.GetComponent<ShopLottery>().m_ShopData.id).OrderBy(id => id));
			}
		}

		[Fact]
		public void TheShopPageListsEachShopOnceHoweverOftenItIsTurnedTo()
		{
			using (new ShopScene())
			{
				// A single shop on the extension page.
				SettingXml.Load(("shop", $"<shop><shop id=\"20\" atlas=\"Atlas/shop\" page=\"{(int)_SHOP_.Page.Expand}\" paid=\"{(int)ShopPaid.ShopPoint}\"/></shop>"));
				MainScreenControll.Create().gameObject.SetActive(false);
				OpenShop();
				var wnd = ShopWnd.g_Instance;
				// Turns to page 1, back to 0 and to 1 again; visiting page 1 twice must still
				// leave one row for the one shop.
				foreach (var tab in new[] { 1, 0, 1 })
				{
					UICamera.Notify(wnd.m_BigTabs[tab], "OnClick", null);
					EngineLoop.Step();
				}
				Assert.Single(wnd.m_ShopExtendGrid.GetComponentsInChildren<ShopListObj>());
			}
		}

		[Fact]
		public void LotteryOddsListEachRankThatCanBeDrawn()
		{
			using (new ShopScene())
			{
				SettingXml.Load(
					("item", $"<item><item id=\"{Ticket}\" name=\"Ticket\" atlas=\"Data/icon1/icon1\" type=\"{(int)ItemType.Others}\"/></item>"),
					("string", "<string><row id=\"4031\" text=\"N\"/><row id=\"4032\" text=\"R\"/><row id=\"4033\" text=\"SR\"/><row id=\"4034\" text=\"UR\"/><row id=\"4035\" text=\"GR\"/></string>"));

				ShopLotteryInfo.Create();
				ShopLotteryInfo.g_Instance.SetData(new TELRELIN.Network.Protocols.M2C_RequestLotteryInfo
				{
					NRate = 0.7f, RemainRate = 0.25f, SRRate = 0.05f, NItemID = new[] { Ticket }, RemainItemID = new[] { Ticket }, SRItemID = new[] { Ticket },
				});
				// Rates given as fractions show as percentages with two digits before and after
				// the point, e.g. 0.05 shows as "05.00%". Rank names come from strings 4031 to
				// 4035. Only N, R and SR have rates, so three labels are checked.
				EngineLoop.Step();

				// the best rank first; ranks without odds are left out
				Assert.Equal(new[] { "SR:05.00%", "R:25.00%", "N:70.00%" }, ShopLotteryInfo.g_Instance.RarityButtonLabel.Take(3).Select(l => l.text));
			}
		}

		[Fact]
		public void LotteryOddsOfAllFiveRanksListTheBestFourEachOnItsTab()
		{
			using (new ShopScene())
			{
				SettingXml.Load(
					("item", $"<item><item id=\"{Ticket}\" name=\"Ticket\" atlas=\"Data/icon1/icon1\" type=\"{(int)ItemType.Others}\"/></item>"),
					("string", "<string><row id=\"4031\" text=\"N\"/><row id=\"4032\" text=\"R\"/><row id=\"4033\" text=\"SR\"/><row id=\"4034\" text=\"UR\"/><row id=\"4035\" text=\"GR\"/></string>"));

				var info = ShopLotteryInfo.Create();
				info.SetData(new TELRELIN.Network.Protocols.M2C_RequestLotteryInfo
				{
					NRate = 0.4f, RemainRate = 0.3f, SRRate = 0.15f, URRate = 0.1f, GRRate = 0.05f,
					NItemID = new[] { Ticket }, RemainItemID = new[] { Ticket }, SRItemID = new[] { Ticket }, URItemID = new[] { Ticket }, GRItemID = new[] { Ticket },
				});
				EngineLoop.Step();
				// With all five rates set, the four labels run from GR down to R, and N's 0.4 is
				// not listed.
				Assert.Equal(new[] { "GR:05.00%", "UR:10.00%", "SR:15.00%", "R:30.00%" }, info.RarityButtonLabel.Select(l => l.text));

				// Clicking the fourth button, R, sets its background sprite to k0035 and filters
				// the item list to rank R.
				UICamera.Notify(info.RarityButton[3], "OnClick", null);
				Assert.Equal("k0035", info.RarityButtonBG[3].spriteName);
				Assert.Equal(NodeItemList.ItemFilterType.RANK_R, info.m_ShopItemList.FilterType);
			}
		}
	}
}
