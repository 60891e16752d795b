/*
 * Fills the bag with two swords, a Water item and an item with no row, and wears one of the
 * swords. It then checks which items the weapon support list accepts, how its slot count limits
 * it, and what its save and clear send. The check, save and clear callbacks are called directly on
 * a loaded AttribBottomSupp instead of through clicks.
 */
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using Tests.ItemWnd;
using Tests.Settings;
using UnityEngine;
using Xunit;

namespace Tests.AttribSkillPet
{
	/// <summary>
	/// The support equipment lists of the attribute window (weapons 208, armour 209): which items may go in, how many, and the save.
	/// </summary>
	[Collection("GameSettings")]
	public class SupportEquipTests
	{
		[Fact]
		public void OnlyFreeEquipmentGoesInUpToTheListsSlotCount()
		{
			using var scene = new ItemWndScene();
			SettingXml.Load(("item", $"<item><item id=\"1\" type=\"{(byte)ItemType.Sword}\"/><item id=\"2\" type=\"{(byte)ItemType.Water}\"/></item>"));
			var player = PlayerParams.Instance;
			player.Items.LoadItem(new[]
			{
				new DB_ITEM_DATA { UniqID = 11, ItemID = 1, nCount = 1 },
				new DB_ITEM_DATA { UniqID = 12, ItemID = 1, nCount = 1 },
				new DB_ITEM_DATA { UniqID = 13, ItemID = 2, nCount = 1 },
				new DB_ITEM_DATA { UniqID = 14, ItemID = 3, nCount = 1 },
			});
			// Sword 12 is worn, which keeps it out of the support list.
			var worn = DB_EQPSET_DATA.NewEqpset(DB_EQPSET_DATA.ACTUAL_EQPSET);
			worn[EquipSlot.WEAPON] = 12;
			player.EquipManager.LoadEquipSetList(new[] { worn });

			// Only 11 passes: 12 is worn, 13 is a Water item and 14 has no item row.
			Assert.Equal(new long[] { 11 }, player.Items.BagItems.Where(AttribBottomSupp.IsProperSuppEqpCore).Select(i => i.UniqID));

			var supp = DataLoadManager.Instance.LoadUI<AttribBottomSupp>("CalraRio/AttribWnd/AttribBottomSupp");
			var free = new GameObject().AddComponent<DataItemPanel>();
			free.m_DBItem = player.Items.GetItemByUniqueID(11);
			// no list yet: five slots
			Assert.True(supp.CallBackEqpSuppCheck(free, 4));
			Assert.False(supp.CallBackEqpSuppCheck(free, 5));
			// With the weapon list's count set to 7, the check passes for 6 and fails for 7.
			player.EquipManager.GetOrCreateEqpset(DB_EQPSET_DATA.SUPP_WEAPON).EqpSuppCountSet(7);
			Assert.True(supp.CallBackEqpSuppCheck(free, 6));
			Assert.False(supp.CallBackEqpSuppCheck(free, 7));

			// Save sends the list with its count of 7, and the clear that follows sends it again
			// with no items.
			supp.CallBackEqpSuppSave(new long[] { 11 });
			supp.OnBtnEqpSuppClear(null);
			var sent = scene.Sent<C2M_EqpsetSave>();
			Assert.Equal(2, sent.Count);
			Assert.Equal(DB_EQPSET_DATA.SUPP_WEAPON, sent[0].eqpset.cId);
			Assert.Equal(7u, sent[0].eqpset.EqpSuppCountGet());
			Assert.Equal(new long[] { 11 }, sent[0].eqpset.CurrentSetItems);
			Assert.Empty(sent[1].eqpset.CurrentSetItems);
		}
	}
}
