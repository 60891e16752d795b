/*
 * Tests ItemWndDetail, opened by a long press. For a rank 3 sword it checks the caption, name,
 * type, rank and stats, and the lock request. For a potion it checks the comment and the use
 * request.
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
	/// <summary>The item detail popup a long press opens: what it shows of an equipment or an item, and its lock and use buttons.</summary>
	[Collection("GameSettings")]
	public class ItemWndDetailTests
	{
		static readonly (uint, string)[] Strings =
		{
			(4111, "{0}/{1}"), (4120, "Equipment"), (4130, "Item"), (3701, "HP"), (3804, "Sword"), (3825, "Potion"), (4034, "UR"),
			(4132, "Lock"), (4134, "Unlock"),
		};

		/// <summary>
		/// Presses the item's panel, runs one second of engine time and then releases. The window
		/// is read from its static instance.
		/// </summary>
		static ItemWndDetail LongPress(ItemWndScene scene, NodeItemList list, long uid)
		{
			var panel = list.m_Grid.GetComponentsInChildren<DataItemPanel>(true).Single(d => d.m_DBItem.UniqID == uid).GetComponentInChildren<NodeItemPanel>();
			UICamera.Notify(panel.gameObject, "OnPress", true);
			EngineLoop.Run(1f);
			UICamera.Notify(panel.gameObject, "OnPress", false);
			scene.Frames(5);
			return ItemWndDetail.g_Instance;
		}

		[Fact]
		public void LongPressShowsTheItemAndItsButtonsLockAndUse()
		{
			using var scene = new ItemWndScene();
			Load(new[]
			{
				Item(1, ItemType.Sword, "max_hp=\"100\" element_damage3=\"5\" comment=\"A sword\""), Item(2, ItemType.Water, "comment=\"Heals\""),
			}, Strings);
			// The sword has rank 3, and the potion is a stack of 3.
			Give(Equip(1, 1, rank: 3), Have(2, 2, 3));
			var bag = ItemWndBag.Create();
			bag.SetData();
			scene.Frames(60);

			var detail = LongPress(scene, bag.m_ItemListBag, 1);
			Assert.Equal("Equipment", detail.m_WndCaption.text);
			Assert.Equal("Item1", detail.m_ItemName.text);
			Assert.Equal("Sword", detail.m_ItemType.text);
			Assert.Equal("UR", detail.m_ItemRank.text);
			Assert.Equal("HP", detail.m_EqpHP.text);
			// The 200 is HP 100 at the fourth rank's rate of 200 hundredths in ItemRows.Exp.
			// String 4034 names that rank UR.
			Assert.Equal("[00AA00]200[-]", detail.m_HPNumber.text); // 100 at rank UR's 200%
			Assert.Equal("10", detail.m_ATK_fire.text);
			Assert.Equal("Lock", detail.m_BtnLockLable.text);
			Assert.True(detail.m_BtnEquipe.activeSelf);
			ItemWndScene.Click(detail.m_BtnLockItem);
			// Lock sends C2M_LockItem with the sword's uid.
			Assert.Equal(1, Assert.Single(scene.Sent<C2M_LockItem>()).itemID);
			ItemWndScene.Click(detail, "Back");
			scene.Frames(2);

			detail = LongPress(scene, bag.m_ItemListBag, 2);
			Assert.Equal("Item", detail.m_WndCaption.text);
			Assert.Equal("Heals", detail.m_ItemComment.text);
			ItemWndScene.Click(detail.m_BtnUse);
			// Use sends C2M_UseItem with the potion's uid 2.
			Assert.Equal(2, Assert.Single(scene.Sent<C2M_UseItem>()).item);
		}
	}
}
