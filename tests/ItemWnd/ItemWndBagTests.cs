/*
 * Tests ItemWndBag. It checks the entry count per category tab, and sell mode with its price
 * total, its confirmation and its C2M_SellItem. It also checks the M2C_SellItem reply that takes
 * the sold items out, an item the server removes while the bag is open, and Select all picking by
 * the ticked kinds and ranks.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using UnityEngine;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	[Collection("GameSettings")]
	public class ItemWndBagTests
	{
		/// <summary>
		/// Strings 5516 and 5517 wrap the sold price, as in "Sold for 30.".
		/// </summary>
		static readonly (uint, string)[] Strings =
		{
			(4111, "{0}/{1}"), (3801, "All"), (4182, "Weapon"), (4183, "Defense"), (3196, "Etc"), (4181, "No filter"), (3851, "By time"),
			(5516, "Sold for "), (5517, "."),
		};

		[Fact]
		public void CategoryTabsNarrowTheBagAndSellModeTotalsWhatCanBeSold()
		{
			using var scene = new ItemWndScene();
			Load(new[]
			{
				Item(1, ItemType.Sword, "sell=\"10\""), Item(2, ItemType.Armor, "sell=\"7\""),
				Item(3, ItemType.Water, "sell=\"5\""), Item(4, ItemType.Gem, "sell=\"3\""),
			}, Strings);
			var locked = Have(2, 2);
			locked.IsLocked = true;
			Give(Have(1, 1), locked, Have(3, 3, 4), Have(4, 4));

			var bag = ItemWndBag.Create();
			bag.SetData();
			scene.Frames(60);
			// The count is of bag entries, so the four potions still count once.
			Assert.Equal("[FFFFFF]4/300[-]", bag.m_TextItemCount.text);

			ItemWndScene.Click(bag, "Page01/Tabs/Weapon");
			scene.Frames(60);
			// Only the sword falls under the Weapon tab.
			Assert.Equal("[FFFFFF]1/300[-]", bag.m_TextItemCount.text);
			Assert.Equal("k0035", bag.transform.Find("Page01/Tabs/Weapon/Sprite").GetComponent<UISprite>().spriteName);

			ItemWndScene.Click(bag, "Page01/Tabs/All");
			// Back on the All tab, sell mode fills m_ItemListBagSell.
			ItemWndScene.Click(bag, "Page01/Buttons/Sell");
			scene.Frames(60);
			Assert.Equal(ItemWndBag.MODE.SELL, bag.m_ModeNow);
			ItemWndScene.Tap(bag.m_ItemListBagSell, 3);
			ItemWndScene.Tap(bag.m_ItemListBagSell, 1);
			ItemWndScene.Tap(bag.m_ItemListBagSell, 2); // locked: cannot be sold
			// 30 is the sword's 10 plus four potions at 5 each. The locked armor adds nothing, so
			// two entries are counted.
			Assert.Equal("30", bag.m_SellPriceLabel.text);
			Assert.Equal("2", bag.m_TotalItemNumLabel.text);

			ItemWndScene.Click(bag, "Page02/Sell");
			scene.Frames(60);
			// m_DefineSellItem repeats the total and holds the chosen uids.
			var confirm = bag.m_DefineSellItem;
			Assert.Equal("30", confirm.m_PriceInfoLabel.text);
			Assert.Equal(new long[] { 1, 3 }, confirm.SellIitemID.OrderBy(id => id));
			ItemWndScene.Click(confirm.m_YesButton);
			// Both sold uids go out in a single request.
			Assert.Equal(new long[] { 1, 3 }, Assert.Single(scene.Sent<C2M_SellItem>()).item.OrderBy(id => id));

			scene.Receive(new M2C_SellItem { item = new long[] { 1, 3 } });
			scene.Frames(30);
			Assert.Equal("Sold for 30.", confirm.m_SellLabel.text);
			// The reply ends sell mode and leaves the locked armor and the unselected gem in the
			// bag.
			Assert.Equal(ItemWndBag.MODE.NONE, bag.m_ModeNow);
			Assert.Equal(new long[] { 2, 4 }, PlayerParams.Instance.Items.BagItems.Select(i => i.UniqID).OrderBy(id => id));
		}

		[Fact]
		public void AnItemTheServerTakesAwayLeavesTheOpenBag()
		{
			using var scene = new ItemWndScene();
			// A potion and an Others item make two entries.
			Load(new[] { Item(3, ItemType.Water), Item(4, ItemType.Others) }, Strings);
			Give(Have(1, 3), Have(2, 4));
			var bag = ItemWndBag.Create();
			bag.SetData();
			scene.Frames(60);
			Assert.Equal("[FFFFFF]2/300[-]", bag.m_TextItemCount.text);

			// a time-limited item runs out: the bag drops it at its next refresh
			scene.Receive(new M2C_ItemsRemoveUpdate { ItemsRemoved = new long[] { 2 } });
			// The removal shows after four seconds of engine time.
			EngineLoop.Run(4f);
			Assert.Equal("[FFFFFF]1/300[-]", bag.m_TextItemCount.text);
			Assert.Equal(new long[] { 1 }, bag.m_ItemListBag.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Select(d => d.m_DBItem.UniqID));
		}

		[Fact]
		public void SelectAllPicksTheKindsAndRanksTickedAmongWhatCanBeSold()
		{
			using var scene = new ItemWndScene();
			Load(new[]
			{
				Item(1, ItemType.Sword, "sell=\"10\""), Item(3, ItemType.Water, "sell=\"5\""), Item(4, ItemType.Gem, "sell=\"3\""),
			}, Strings);
			var locked = Have(5, 4);
			locked.IsLocked = true;
			// a rank N and a rank R sword, a potion, a gem and a locked gem
			Give(Equip(1, 1), Equip(2, 1, 1), Have(3, 3), Have(4, 4, 2), locked);
			var bag = ItemWndBag.Create();
			bag.SetData();
			scene.Frames(60);
			ItemWndScene.Click(bag, "Page01/Buttons/Sell");
			scene.Frames(60);

			// weapons, armor, others and rank N are ticked: no potion, nothing locked or of rank R
			ItemWndScene.Click(bag, "Page02/SelectAll");
			// The dialog's ticks are accepted as they stand.
			ItemWndScene.Click(SelectTypeWnd.g_Instance, "Ok");
			scene.Frames(30);
			Assert.Equal(new long[] { 1, 4 }, bag.m_DefineSellItem.SellIitemID.OrderBy(id => id));
			// 16 is the sword's 10 plus two gems at 3 each.
			Assert.Equal("16", bag.m_DefineSellItem.m_PriceInfoLabel.text);
		}
	}
}
