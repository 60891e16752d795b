/*
 * Tests the windows that pick from the bag. ItemWndPicker has a caller that caps the selection and
 * receives the uids. ItemWndHotkey keeps one selected item, which it puts on a hotkey and takes
 * off again. The bag's potion choice stores the chosen item in GamePrefs.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>The windows that pick items from the bag: the picker (several, its caller vetoes), the hotkey list (one), the potion choice.</summary>
	[Collection("GameSettings")]
	public class ItemPickListTests
	{
		/// <summary>
		/// These are the sword, dagger, potion and armor rows that all three tests share.
		/// </summary>
		static readonly string[] Items = { Item(1, ItemType.Sword), Item(2, ItemType.Dagger), Item(3, ItemType.Water), Item(4, ItemType.Armor) };

		[Fact]
		public void PickerSelectsWhatItsCallerAllowsAndHandsBackTheChoice()
		{
			using var scene = new ItemWndScene();
			Load(Items, (4174, "{0}/{1}"));
			// The weapons are uids 1, 2 and 5. The potion and the armor stay out under the WEAPON
			// filter, so three rows show.
			Give(Equip(1, 1), Equip(2, 2), Equip(5, 2), Have(3, 3), Equip(4, 4));
			long[] picked = null;
			var wnd = ItemWndPicker.Create();
			// onCheckSelect receives the count already selected, so it refuses any pick once two
			// are chosen.
			wnd.SetData(new ItemWndPickerParam
			{
				uMaxItemNum = 2, FilterType = NodeItemList.ItemFilterType.WEAPON, sWndTitle = "Pick",
				onCheckSelect = (dip, count) => count < 2, onGetSelect = ids => picked = ids,
			});
			scene.Frames(60);
			Assert.Equal("Pick", wnd.m_Title.text);
			Assert.Equal(3, wnd.m_ItemListPicker.GetCountActiveOnly());

			ItemWndScene.Tap(wnd.m_ItemListPicker, 1);
			ItemWndScene.Tap(wnd.m_ItemListPicker, 2);
			// With 1 and 2 already selected, the tap on 5 is vetoed.
			ItemWndScene.Tap(wnd.m_ItemListPicker, 5);
			Assert.Equal("[FFFFFF]2/2[-]", wnd.m_TextItemCount.text);
			ItemWndScene.Tap(wnd.m_ItemListPicker, 1);
			// Tapping 1 again unselects it, which lets 5 in, so the count is still two of two.
			ItemWndScene.Tap(wnd.m_ItemListPicker, 5);
			Assert.Equal("[FFFFFF]2/2[-]", wnd.m_TextItemCount.text);

			ItemWndScene.Click(wnd, "Confirm");
			Assert.Equal(new long[] { 2, 5 }, picked.OrderBy(id => id));
		}

		[Fact]
		public void HotkeyListKeepsOneSelectedItem()
		{
			using var scene = new ItemWndScene();
			Load(Items, (4111, "{0}/{1}"));
			Give(Have(3, 3, 5), Equip(1, 1));
			PlayerParams.Instance.EquipManager.SetEqpset(DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET));
			var wnd = ItemWndHotkey.Create();
			scene.Frames(60);
			// There are two bag entries, because the stack of five potions counts once.
			Assert.Equal("[FFFFFF]2/300[-]", wnd.m_TextItemCount.text);

			ItemWndScene.Tap(wnd.m_ItemListHotkey, 3);
			// The second tap replaces the first selection.
			ItemWndScene.Tap(wnd.m_ItemListHotkey, 1);
			Assert.Equal(1, wnd.m_ItemSelected.m_DBItem.UniqID);
			Assert.Equal(new long[] { 1 }, wnd.m_ItemListHotkey.GetItemListSelected().Select(d => d.m_DBItem.UniqID));

			// the window's hotkeys of the current set: a tap puts the selected item on one, a second tap takes it off
			var key = wnd.GetComponentInChildren<NodeHotkeyPanel>().m_ButtonHotkeys[1];
			ItemWndScene.Click(key);
			Assert.Equal(1, key.GetComponentInChildren<NodeItem>().m_ItemDataDB.UniqID);
			ItemWndScene.Click(key);
			var sent = scene.Sent<C2M_SetHotkey>();
			// Set1HotkeyList has five slots, and the second slot now holds item 1 as an ITEM
			// hotkey.
			Assert.Equal(new long[] { 0, 1, 0, 0, 0 }, sent[0].Set1HotkeyList.Select(h => h.lId));
			Assert.Equal(DB_HOTKEY_DATA.HOTKEY_TYPE.ITEM, sent[0].Set1HotkeyList[1].Type);
			// The second click sends all five slots empty.
			Assert.Equal(new long[] { 0, 0, 0, 0, 0 }, sent[1].Set1HotkeyList.Select(h => h.lId));
			scene.Frames();
			// The icon is gone only after a frame has run.
			Assert.Null(key.GetComponentInChildren<NodeItem>());
			scene.NoExceptions();
		}

		[Fact]
		public void PotionChoiceListsPotionsAndKeepsTheChosenOne()
		{
			using var scene = new ItemWndScene();
			Load(Items, (4111, "{0}/{1}"), (2523, "{0} set"));
			Give(Have(3, 3, 5), Equip(1, 1));
			var bag = ItemWndBag.Create();
			bag.SetData();
			scene.Frames(30);
			ItemWndScene.Click(bag, "Page01/Buttons/Potion");
			scene.Frames(60);
			var potion = bag.GetComponentInChildren<SetPotionItem>();
			// Only the potion is listed.
			Assert.Equal(new long[] { 3 }, potion.m_ItemListPotion.m_Grid.GetComponentsInChildren<DataItemPanel>().Select(d => d.m_DBItem.UniqID));

			ItemWndScene.Tap(potion.m_ItemListPotion, 3);
			ItemWndScene.Click(potion.m_YesButton);
			// GamePrefs keeps the chosen 3, and the label names Item3.
			Assert.Equal(3u, GamePrefs.SetHotPotionItemID);
			Assert.Equal("Item3 set", potion.m_PotionLabel.text);
		}
	}
}
