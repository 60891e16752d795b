/*
 * Covers bag and box slot counting in ItemManagerBase, hand exclusion in EquipManager, the stat
 * arithmetic of CharacterBase.CalcPlayerCapability, and skill-group replacement. The Items
 * subclass writes straight into the protected m_Items and m_ShopRecords, so tests can build bag
 * state without server messages. LoadItems maps IDs 1 to 4 to Water, Sword, Shield and Epee.
 */
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using Tests.Settings;
using Xunit;

namespace Tests.GameLogic
{
	[Collection("GameSettings")]
	public class ItemsEquipStatsTests
	{
		class Items : ItemManagerBase
		{
			/// <summary>
			/// Adding an item with an existing unique ID overwrites that entry.
			/// </summary>
			public DB_ITEM_DATA Add(long uid, uint itemId, int count, bool inBox = false)
			{
				var item = new DB_ITEM_DATA { UniqID = uid, ItemID = itemId, nCount = count, InBox = inBox };
				m_Items[uid] = item;
				return item;
			}

			/// <summary>
			/// Records how many times a shop entry was bought.
			/// </summary>
			public void AddShopRecord(uint shopId, uint bought)
			{
				m_ShopRecords[shopId] = new DB_SHOP_RECORD { uShopID = shopId, TotalCounter = bought };
			}
		}

		static string Item(uint id, ItemType type)
		{
			return "<item id=\"" + id + "\" type=\"" + (byte)type + "\"/>";
		}

		static void LoadItems()
		{
			SettingXml.Load(("item", "<item>" + Item(1, ItemType.Water) + Item(2, ItemType.Sword) + Item(3, ItemType.Shield) + Item(4, ItemType.Epee) + "</item>"));
		}

		[Fact]
		public void BagSlotsCountStacksAndGrowWithTheBagShopItem()
		{
			LoadItems();
			// Only shop 1 gets a purchase record (bought twice). Shop 2 has a row but no record.
			SettingXml.Load(("shop", "<shop><shop id=\"1\" effect_param1=\"10\"/><shop id=\"2\" effect_param1=\"50\"/></shop>"));
			var items = new Items();
			items.Add(1, 1, 1000000);        // two stacks of 999999
			items.Add(2, 1, 5);              // one more stack
			items.Add(3, 2, 1);              // equipment does not stack
			items.Add(4, 2, 1, inBox: true); // boxed: not in the bag
			items.Add(5, 2, 0);              // used up
			items.AddShopRecord(1, 2);

			// The expected bag limit of 320 comes with shop 1 bought twice. The box limit is 300.
			Assert.Equal(320u, items.GetBagItemSlotLimit());
			// Slots in use are 4. The stack of 1,000,000 takes two, the stack of 5 one, and the
			// sword one. The boxed sword and the used-up one take none.
			Assert.Equal(320u - 4u, items.GetBagItemRemainderSlot());
			Assert.Equal(300u, items.GetBoxItemSlotLimit());
			Assert.Equal(new long[] { 4 }, items.BoxItems.Select(i => i.UniqID));
			Assert.True(items.GetItemByUniqueID(4).InBox);
			Assert.False(items.GetItemByUniqueID(3).InBox);
		}

		[Fact]
		public void OneHandedWeaponAndShieldShareTheHandsOtherWeaponsExcludeEachOther()
		{
			LoadItems();
			var items = new Items();
			var equips = new EquipManager(items);
			equips.SetEquip(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.WEAPON, items.Add(10, 2, 1));
			equips.SetEquip(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.SHIELD, items.Add(11, 3, 1));

			// A one-handed Sword and a Shield fit together: the weapon slot excludes nothing and
			// the shield stays equipped.
			Assert.Empty(equips.ExcludeSlot(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.WEAPON));
			Assert.Equal(11, equips.GetActual(EquipSlot.SHIELD).UniqID);

			// The Epee takes the weapon slot, and from then on the weapon and shield slots exclude
			// each other in both directions. An unrelated slot such as HEAD excludes nothing.
			equips.SetEquip(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.WEAPON, items.Add(12, 4, 1));
			Assert.Equal(new[] { EquipSlot.SHIELD }, equips.ExcludeSlot(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.WEAPON));
			Assert.Equal(new[] { EquipSlot.WEAPON }, equips.ExcludeSlot(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.SHIELD));
			Assert.Empty(equips.ExcludeSlot(DB_EQPSET_DATA.ACTUAL_EQPSET, EquipSlot.HEAD));
		}

		[Fact]
		public void PlayerCapabilityGrowsWithLevelAppliesRatesAndClamps()
		{
			SettingXml.Load(("job",
				"<job>" +
				"<job id=\"100\" hp_grow_rate100=\"1000\" atk_grow_rate100=\"50\"/>" +
				"<job id=\"101\" hp_grow_rate100=\"10\" atk_grow_rate100=\"2\"/>" +
				"<job id=\"3\" hp_grow_rate100=\"20\" atk_grow_rate100=\"5\"/>" +
				"</job>"));
			var buff = new _ATTRIB_();
			buff[_ATTRIB_.Index.MAX_HP_RATE] = 100;
			var equip = new _ATTRIB_();
			equip[_ATTRIB_.Index.ATTACK] = 9;
			equip[_ATTRIB_.Index.MOVE_SPEED] = 200;
			equip[_ATTRIB_.Index.ATTACK_SPEED] = 500;

			var attr = CharacterBase.CalcPlayerCapability(10, _GAME_SETTING_<uint, _JOB_>.GetData(3), buff, equip);

			// Worked values: HP = (1000 + 20·10·10/100) · 1100/1000 = 1020 · 1.1 = 1122.
			Assert.Equal((1000 + 20 * 10 * 10 / 100) * 1100 / 1000, attr[_ATTRIB_.Index.MAX_HP]);
			// Attack = 50 + 5·2·10/100 + 9 = 50 + 1 + 9 = 60, where the last 9 is the equipment's
			// ATTACK.
			Assert.Equal(50 + 5 * 2 * 10 / 100 + 9, attr[_ATTRIB_.Index.ATTACK]);
			Assert.Equal(10, attr[_ATTRIB_.Index.CRITICAL]);
			// The equipment asks for 200 move speed and 500 attack speed, and the result is held
			// to 199 and 150.
			Assert.Equal(199, attr[_ATTRIB_.Index.MOVE_SPEED]);
			Assert.Equal(150, attr[_ATTRIB_.Index.ATTACK_SPEED]);
			Assert.Equal(30, attr[_ATTRIB_.Index.HP_RECOVER]);
			Assert.Equal(0, attr[_ATTRIB_.Index.MP_RECOVER]); // no more than the (empty) MP
		}

		[Fact]
		public void SelectedEquipmentReplacesItsOriginalSkillGroup()
		{
			SettingXml.Load(("equip_skill_replace",
				"<equip_skill_replace>" +
				"<equip_skill_replace id=\"2\" original_magic_group=\"10\" target_magic_group=\"20\"/>" +
				"<equip_skill_replace id=\"4\" original_magic_group=\"11\" target_magic_group=\"21\"/>" +
				"</equip_skill_replace>"));
			// Only item 2 has a replacement row. Item 99 has none, and row 4 (group 11 to 21) is
			// not among the selected items.
			var data = new DB_EQUIP_SKILL_REPLACE_DATA { ItemIds = new uint[] { 2, 99 } };

			uint group = 10;
			// The same variable is passed as input and as the ref result. On success it becomes
			// the target group 20.
			Assert.True(data.TryReplace(group, ref group));
			Assert.Equal(20u, group);
			group = 11;
			// Group 11 belongs to an unselected row, so the call fails and leaves the value
			// unchanged.
			Assert.False(data.TryReplace(group, ref group));
			Assert.Equal(11u, group);

			uint original;
			// TryReverse maps a target group back to its original, only for selected items, so 21
			// fails.
			Assert.True(data.TryReverse(20, out original));
			Assert.Equal(10u, original);
			Assert.False(data.TryReverse(21, out original));
			Assert.True(data.IsTargetGroup(20));
			Assert.False(data.IsTargetGroup(10));
		}
	}
}
