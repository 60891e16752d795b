/*
 * Tests the window that enhances one equipment with materials, run in an ItemWndScene with a fire
 * sword as the target. Each test loads item rows and strings and gives the player items. It then
 * opens ItemWndMergeMat, calls SetData with the target, and waits sixty frames for the material
 * list to fill before tapping panels. Each tap toggles a material in or out. The window's
 * DataChosen carries the summed exp and money that the labels and the final C2M_ItemMerge must
 * match.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>Enhancing an equipment with materials: which items may be eaten, the exp and money they bring, the cap.</summary>
	[Collection("GameSettings")]
	public class ItemWndMergeTests
	{
		/// <summary>
		/// The first string formats the selected count against the cap, giving texts such as
		/// "1/20".
		/// </summary>
		static readonly (uint, string)[] Strings = { (4174, "{0}/{1}"), (4216, "MAX") };

		// a fire sword to enhance (five levels), fire and water reinforce stones, daggers
		static readonly string[] Items =
		{
			Item(1, ItemType.Sword, "element=\"3\" reinforce_limit=\"5\" param2=\"1\" param3=\"100\""),
			Item(2, ItemType.Reinforce, "element=\"3\" param2=\"2\" param3=\"50\""),
			Item(3, ItemType.Reinforce, "element=\"2\" param2=\"2\" param3=\"50\""),
			Item(4, ItemType.Dagger, "element=\"2\" reinforce_limit=\"5\" param2=\"1\" param3=\"10\""),
		};

		static DataItemPanel Panel(NodeItemList list, long uid)
		{
			return list.m_Grid.GetComponentsInChildren<DataItemPanel>(true).SingleOrDefault(d => d.m_DBItem.UniqID == uid);
		}

		[Fact]
		public void MaterialsAddTheirExpAndCostAndSameElementStonesGiveHalfMore()
		{
			using var scene = new ItemWndScene();
			Load(Items, Strings);
			// Uid 12 is locked and uid 13 is put in the worn set's weapon slot below, so the list
			// must leave out both of them, as well as the target uid 1.
			var locked = Equip(12, 4);
			locked.IsLocked = true;
			Give(Equip(1, 1), Have(2, 2), Have(3, 3), Equip(11, 4), locked, Equip(13, 4));
			var worn = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.WEAPON] = 13;
			PlayerParams.Instance.EquipManager.SetEqpset(worn);
			PlayerParams.Instance.m_lMoney = 1000;

			var wnd = ItemWndMergeMat.Create();
			wnd.SetData(PlayerParams.Instance.Items.GetItemByUniqueID(1));
			// Sixty frames let the material list build its panels before the grid is read.
			scene.Frames(60);
			var list = wnd.m_ItemListMat;
			// not the target itself, nor a locked or worn item
			Assert.Equal(new long[] { 2, 3, 11 }, list.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Select(d => d.m_DBItem.UniqID).OrderBy(id => id));

			ItemWndScene.Tap(list, 2);
			Assert.Equal("1/20", wnd.m_TextMatSelect.text);
			Assert.Equal(150, wnd.DataChosen.m_expGet);  // 50 x 2, half more for the same element
			ItemWndScene.Tap(list, 3);
			ItemWndScene.Tap(list, 11);
			// The water stone adds 100 and the element-2 dagger adds 10 to the fire stone's 150.
			Assert.Equal(150 + 100 + 10, wnd.DataChosen.m_expGet);
			Assert.Equal(50 + 50 + 10, wnd.DataChosen.m_moneyCost);
			Assert.Equal("110", wnd.m_ItemChosen.m_LableMoneyCost.text);
			Assert.Equal("2", wnd.m_ItemChosen.m_LableLvNext.text);
			// A second tap on uid 3 takes it out again, so the count drops to 2 and the exp to 150
			// + 10 = 160.
			ItemWndScene.Tap(list, 3);
			Assert.Equal("2/20", wnd.m_TextMatSelect.text);
			Assert.Equal(160, wnd.DataChosen.m_expGet);

			// the confirmation shows the two materials, the animation sends the merge
			ItemWndScene.Click(wnd, "Root/Mat/GoMerge");
			scene.Frames(5);
			Assert.True(wnd.m_WndMergeResult.activeSelf);
			Assert.Equal(2, wnd.m_MatGrid.GetComponentsInChildren<NodeItem>().Length);
			ItemWndScene.Click(wnd, "Result/ResultRoot/Confirm/Ok");
			EngineLoop.Run(3f);
			var merge = Assert.Single(scene.Sent<C2M_ItemMerge>());
			Assert.Equal(0, merge.ItemMixType);
			Assert.Equal(1, merge.TargetItemID);
			// The request holds only the materials still selected, uids 2 and 11, and not the
			// deselected uid 3.
			Assert.Equal(new long[] { 2, 11 }, merge.SacrificeItemID.OrderBy(id => id));
		}

		[Fact]
		public void TwentyMaterialsAtMost()
		{
			using var scene = new ItemWndScene();
			Load(Items, Strings);
			// Twenty-one water stones, uids 100 to 120, one more than the cap.
			Give(Enumerable.Range(100, 21).Select(uid => Have(uid, 3)).Append(Equip(1, 1)).ToArray());
			GamePrefs.ShowItemInfo = false; // icons only: all 21 panels are made at once
			var wnd = ItemWndMergeMat.Create();
			wnd.SetData(PlayerParams.Instance.Items.GetItemByUniqueID(1));
			scene.Frames(60);

			foreach (var uid in Enumerable.Range(100, 21))
				ItemWndScene.Tap(wnd.m_ItemListMat, uid);
			// The twenty-first tap is refused, so the count stays at 20/20 and the exp at 20 × 100
			// = 2000, each water stone giving 100 as in the test above.
			Assert.Equal("20/20", wnd.m_TextMatSelect.text);
			Assert.Equal(20 * 100, wnd.DataChosen.m_expGet);
			Assert.Equal(20, wnd.m_ItemListMat.GetItemListSelected().Count);
		}
	}
}
