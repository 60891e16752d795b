/*
 * Tests the storage window's two panels, bag and box, each paged by fifteen slots with a capacity
 * of 300, and the moving of checked items across. The player holds 16 bag items with counts 1 to
 * 16 and a full box of 300. A move is expected to go out as a C2M_ItemStorage only when the other
 * side has room.
 */
using System.Linq;
using CalraRio.StorageWnd;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	[Collection("GameSettings")]
	public class StorageWndTests
	{
		/// <summary>
		/// Reads slot i of the panel's current page; a slot past the page's items has null Data.
		/// </summary>
		static ItemObject Slot(ItemPanel panel, int i)
		{
			return panel.ItemGrid.transform.GetChild(i).GetComponent<ItemObject>();
		}

		[Fact]
		public void BagAndBoxPageByFifteenAndMovingChecksTheOtherSidesRoom()
		{
			using var scene = new ItemWndScene();
			Load(new[] { Item(1, ItemType.Water), Item(2, ItemType.Gem) }, (2402, "Put in"), (2403, "Take out"));
			Give(Enumerable.Range(1, 16).Select(i => Have(i, 1, i)).ToArray());
			Give(Enumerable.Range(101, 300).Select(i => Have(i, 2, inBox: true)).ToArray());

			var wnd = StorageWnd.Create();
			scene.Frames(2);
			var bag = wnd.transform.Find("BagItemPanel").GetComponent<ItemPanel>();
			var box = wnd.transform.Find("BoxItemPanel").GetComponent<ItemPanel>();

			Assert.Equal("16/300", bag.Count.text);
			Assert.Equal("300/300", box.Count.text);
			// 16 items over pages of 15 make 2 pages, and 300 items make 20.
			Assert.Equal(2, bag.MaxPage);
			Assert.Equal(20, box.MaxPage);
			Assert.Equal("Put in", bag.TakeButtonText);
			Assert.Equal("1", Slot(bag, 0).CountLabel.text);
			Assert.False(bag.PreviousPageButton.activeSelf);

			ItemWndScene.Click(bag.NextPageButton);
			Assert.Equal(2, bag.Page);
			Assert.Equal(16, Slot(bag, 0).Data.UniqID);
			Assert.Null(Slot(bag, 1).Data);
			Assert.False(bag.NextPageButton.activeSelf);

			// the box is full: the checked bag item stays
			ItemWndScene.Click(Slot(bag, 0));
			Assert.Equal(new long[] { 16 }, bag.CheckedItemsID);
			ItemWndScene.Click(bag.TakeButton);

			// the bag has room for one more
			ItemWndScene.Click(Slot(box, 0));
			ItemWndScene.Click(box.TakeButton);

			// The refused put-in sent nothing, so the single message is the take-out of uid 101.
			var sent = scene.Sent<C2M_ItemStorage>();
			var take = Assert.Single(sent);
			Assert.Empty(take.PutInUniqueIDs);
			Assert.Equal(new long[] { 101 }, take.TakeOutUniqueIDs);
		}
	}
}
