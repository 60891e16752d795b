/*
 * Drives the purchase window in a test scene and checks four things: the highest count its slider
 * reaches, the texts it shows, the request sent once the player confirms, and the notice given
 * when nothing can be bought. Each test first loads a small shop, item and string table, then sets
 * the player's points, money, bag or shop records, and only then creates the window, since the
 * limits under test come from that state. Slide steps the engine once and moves the slider to its
 * end, so its count label gives the maximum. A window that can sell nothing shows a notice and is
 * destroyed, which the tests check with Unity's null comparison.
 */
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
	/// The purchase dialog of shop items (an expansion one at a time) and NPC items: how many the slider reaches
	/// (the smallest of what the player can pay, the free bag space and 99 a time), what it says when none
	/// can be bought (the per-shop limit reached), and the request it sends.
	/// </summary>
	[Collection("GameSettings")]
	public class ShoppingWndTests
	{
		const uint Sword = 100, Potion = 101;

		/// <summary>
		/// Shop 1 sells a bag expansion capped at five buys and shop 2 a box expansion; both cost
		/// 10 shop points. The sword and the potion cost 20 each, and the string rows give the
		/// texts the assertions compare with, including the four-slot purchase question.
		/// </summary>
		static void LoadSettings()
		{
			SettingXml.Load(
				("shop", "<shop>"
					+ $"<shop id=\"1\" name=\"Bag+10\" buy_count_limit=\"5\" paid=\"{(int)ShopPaid.ShopPoint}\" paid_param2=\"10\" effect=\"{(int)ShopEffect.Item_Expand}\" effect_param1=\"10\"/>"
					+ $"<shop id=\"2\" name=\"Box+10\" paid=\"{(int)ShopPaid.ShopPoint}\" paid_param2=\"10\" effect=\"{(int)ShopEffect.Store_Expand}\" effect_param1=\"10\"/>"
					+ "</shop>"),
				("item", "<item>"
					+ $"<item id=\"{Sword}\" name=\"Sword\" type=\"{(int)ItemType.Sword}\" buy=\"20\"/>"
					+ $"<item id=\"{Potion}\" name=\"Potion\" type=\"{(int)ItemType.Water}\" buy=\"20\"/>"
					+ "</item>"),
				("string", "<string><row id=\"348\" text=\"limit reached\"/><row id=\"362\" text=\"bag full\"/><row id=\"306\" text=\"points short\"/>"
					+ "<row id=\"4825\" text=\"Buy {0} x {3} with {1} ({2} in all)?\"/><row id=\"4810\" text=\"Points\"/><row id=\"4836\" text=\"Box slots\"/><row id=\"394\" text=\"Crystals\"/></string>"));
		}

		/// <summary>
		/// Steps one engine frame before touching the slider, then sets it to 0.5 and to 1, so it
		/// ends at the top of its range; the returned label is the count bought at that position.
		/// </summary>
		static string Slide(ShoppingWnd wnd)
		{
			EngineLoop.Step();
			wnd.m_Slider.sliderValue = 0.5f;
			wnd.m_Slider.sliderValue = 1f;
			return wnd.m_PurchaseCount.text;
		}

		[Fact]
		public void ShopItemsStopAtTheShopLimitOrThePoints()
		{
			using (var scene = new ShopScene())
			{
				LoadSettings();
				var player = PlayerParams.Instance;
				// 35 points are enough for one 10-point expansion.
				player.m_PointManager.AddFreePoints(35);

				// an expansion is bought one at a time: the count controls are hidden with the item's part
				ShoppingWnd.Create();
				// Shop 2 has no buy_count_limit, so only the one-at-a-time rule shapes the window:
				// the slider is hidden and the count is fixed at 1.
				ShoppingWnd.g_Instance.SetData(_SHOP_.GetData(2));
				Assert.False(ShoppingWnd.g_Instance.m_Slider.gameObject.activeInHierarchy);
				Assert.Equal("Buy 1 x Box slots with Points (10 in all)?", ShoppingWnd.g_Instance.m_MessageLabel.text);

				UICamera.Notify(ShoppingWnd.g_Instance.transform.Find("Buy").gameObject, "OnClick", null);
				// The window label uses the slot text of string 4836, while the confirmation uses
				// the shop's own name, Box+10.
				Assert.Equal("Buy 1 x Box+10 with Points (10 in all)?", ShopScene.Asks().Last().m_ContentLabel.text);
				ShopScene.Yes();
				// Nothing is sent before Yes; after it there is exactly one request, for shop 2
				// with a count of 1.
				var buy = scene.Sent<C2M_BuyShopItem>().Single();
				Assert.Equal(2u, buy.uShopID);
				Assert.Equal(1u, buy.BuyCount);

				// A record of five buys on shop 1 meets its buy_count_limit of 5, so the next
				// window for it cannot sell anything.
				player.Items.Receive(new M2C_BuyShopItem { ShopRecord = new[] { new DB_SHOP_RECORD { uShopID = 1, TotalCounter = 5 } } });
				ShoppingWnd.Create();
				var wnd = ShoppingWnd.g_Instance;
				wnd.SetData(_SHOP_.GetData(1));
				EngineLoop.Step();
				Assert.Equal("limit reached", ShopScene.Asks().Last().m_ContentLabel.text);
				// After one frame the notice has been raised and the window destroyed; the == null
				// check relies on Unity's equality for destroyed objects.
				Assert.True(wnd == null);
			}
		}

		[Fact]
		public void NpcItemsStopAtBagSpaceMoneyOr99()
		{
			using (var scene = new ShopScene())
			{
				LoadSettings();
				var player = PlayerParams.Instance;
				player.m_lMoney = 100000;
				// Fills all but three slots with unstacked swords; the money is far above any
				// cost, so only bag space limits the sword.
				player.Items.LoadItem(Enumerable.Range(1, 297).Select(i => new DB_ITEM_DATA { UniqID = i, ItemID = Sword, nCount = 1 }).ToArray());

				ShoppingWnd.Create();
				// 7 is the NPC shop id that comes back in uShopID; each sword takes its own slot,
				// so the cap is 3.
				ShoppingWnd.g_Instance.SetData(_ITEM_.GetData(Sword), 0, 7);
				Assert.Equal("3", Slide(ShoppingWnd.g_Instance));        // 300 slots, 297 used

				ShoppingWnd.Create();
				ShoppingWnd.g_Instance.SetData(_ITEM_.GetData(Potion), 0, 7);
				Assert.Equal("99", Slide(ShoppingWnd.g_Instance));       // stacks, but 99 a time

				UICamera.Notify(ShoppingWnd.g_Instance.transform.Find("Buy").gameObject, "OnClick", null);
				// 99 potions at 20 each give the 1980 total; the currency label is Crystals
				// (string 394), not the shop points.
				Assert.Equal("Buy 99 x Potion with Crystals (1980 in all)?", ShopScene.Asks().Last().m_ContentLabel.text);
				ShopScene.Yes();
				var buy = scene.Sent<C2M_BuyNPCShopItem>().Single();
				// The request carries the item id, the count and the NPC shop id that was passed
				// to SetData.
				Assert.Equal(new object[] { Potion, 99, 7u }, new object[] { buy.uItemID, buy.nBuyCount, buy.uShopID });

				// Money now sets the tightest limit: 500 / 20 = 25, which is below both 99 and the
				// free bag space.
				player.m_lMoney = 500;
				ShoppingWnd.Create();
				ShoppingWnd.g_Instance.SetData(_ITEM_.GetData(Potion), 0, 7);
				Assert.Equal("25", Slide(ShoppingWnd.g_Instance));       // 500 money at 20

				// Three more swords, ids 298 to 300, leave no free slot, so no sword can be bought
				// at all.
				player.Items.LoadItem(Enumerable.Range(298, 3).Select(i => new DB_ITEM_DATA { UniqID = i, ItemID = Sword, nCount = 1 }).ToArray());
				ShoppingWnd.Create();
				var full = ShoppingWnd.g_Instance;
				full.SetData(_ITEM_.GetData(Sword), 0, 7);
				EngineLoop.Step();
				Assert.Equal("bag full", ShopScene.Asks().Last().m_ContentLabel.text);
				Assert.True(full == null);
			}
		}
	}
}
