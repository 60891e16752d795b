using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Xunit;
using static Tests.ItemWnd.ItemRows;

namespace Tests.ItemWnd
{
	/// <summary>Automatic equipment: each slot gets the best bag item by the options chosen (rank first by default).</summary>
	[Collection("GameSettings")]
	public class AutomaticEqpsetTests
	{
		[Fact]
		public void EachSlotTakesTheBestItemByTheChosenOrderAndTheSetIsSaved()
		{
			using var scene = new ItemWndScene();
			// Strings 4201 and 4202 are the captions the order buttons are found by below.
			Load(new[] { Item(1, ItemType.Sword), Item(2, ItemType.Dagger), Item(3, ItemType.Shield), Item(4, ItemType.Armor) },
				(4201, "Rank"), (4202, "Level"));
			// The dagger is reinforced by 3. Armor 5 outranks armor 4 (rank 2 against 0).
			Give(Equip(1, 1, rank: 1), Equip(2, 2, reinforce: 3), Equip(3, 3), Equip(4, 4), Equip(5, 4, rank: 2));
			// The worn set starts empty, so every slot is filled by the window.
			PlayerParams.Instance.EquipManager.SetEqpset(DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET));

			var wnd = AutomaticEqpset.Create(DB_EQPSET_DATA.ACTUAL_EQPSET);
			// These frames let the window build its buttons before the click.
			scene.Frames(5);
			ItemWndScene.Click(wnd, "Automatic");
			var set = Assert.Single(scene.Sent<C2M_EqpsetSave>()).eqpset;
			Assert.Equal(DB_EQPSET_DATA.ACTUAL_EQPSET, set.cId);
			Assert.Equal(1, set[EquipSlot.WEAPON]);  // the rank R sword before the rank N dagger
			// The dagger goes to SUPP1 because WEAPON already holds the sword.
			Assert.Equal(2, set[EquipSlot.SUPP1]);
			Assert.Equal(3, set[EquipSlot.SHIELD]);
			Assert.Equal(5, set[EquipSlot.ARMOR]);   // the rank SR armor

			wnd = AutomaticEqpset.Create(DB_EQPSET_DATA.ACTUAL_EQPSET);
			scene.Frames(5);
			var rank = wnd.GetComponentsInChildren<ItemWndFilterBtn>().Single(b => b.LabelText == "Rank");
			// Rank is on by default, so this click turns it off and leaves Level alone to order.
			ItemWndScene.Click(rank);   // off
			ItemWndScene.Click(wnd.GetComponentsInChildren<ItemWndFilterBtn>().Single(b => b.LabelText == "Level"));
			ItemWndScene.Click(wnd, "Automatic");
			// Use Last, because the first save is still in the sent list.
			set = scene.Sent<C2M_EqpsetSave>().Last().eqpset;
			Assert.Equal(2, set[EquipSlot.WEAPON]);  // reinforced to level 4 now comes first
		}
	}
}
