/*
 * Keeps the player's items keyed by unique id and shop purchase records keyed by shop id, updating
 * both from server protocols. Each Receive overload applies one kind of change: replace-or-remove,
 * removal only, add-if-absent or merge. ITEM holds shared item UI constants, and the queries below
 * read the bag to choose potions, find break-through candidates and track how many bag items the
 * player has seen.
 */
using System;
using System.Linq;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	public static class ITEM
	{
		public const string NEW_BAGITEM_COUNT = "BagItemsCount";
		public static readonly uint Index_Chosen = 9000;
		public enum MAX
		{
			MERGE_MATERIAL = 10,
			/// <summary>
			/// TEST is an alias with the same value, 10.
			/// </summary>
			TEST = MERGE_MATERIAL,
		};

		public enum UI_GROUP : byte
		{
			MERGE_EQP = 0x0B,
			MERGE_MAT = 0x0D,
			MERGE_CFM = 0x0F,
			MERGE_RES = 0x10,
			MERGE_ANI = 0x11,
			ITEM_BAG = 0x15,
			ITEM_SELL = 0x16,
			HOTKEY = 0x17,
			REFINE = 24,
			EQPSET_LIST = 29,
			MOB_ALBUM = 0x1F,
			PICKER = 101,
			SELL_CFN = 102,
			BREAK_EQP = 111,
			BREAK_MAT = 112,
			EQP_CH_WND = 120, 
			SHOP_LOTTERY = 130,
			/// <summary>
			/// The members after SHOP_LOTTERY count on from 130: BAG_STATUS is 131 and ITEM_STEG is
			/// 135.
			/// </summary>
			BAG_STATUS,
			EQP_SUPP,
			REVISION,
			ITEM_INFO,
			ITEM_STEG,
		}

		/// <summary>
		/// The sprite of the border that shows an item's rank (and its break-through level).
		/// </summary>
		public static string GetItemRankFrame(byte rank, byte breakThru = 0)
		{
			// Rank 3 with break-through 2 gives "ItemRankFrame3_2"; with break-through 0 it gives
			// "ItemRankFrame3".
			return breakThru > 0
				? string.Format("ItemRankFrame{0}_{1}", rank, breakThru)
				: "ItemRankFrame" + rank;
		}
	}

	public class ItemManager : ItemManagerBase
	{
		public ItemManager()
			: base()
		{
		}

		public void LoadItem(DB_ITEM_DATA[] items)
		{
			// Merges into the existing items, overwriting by UniqID; nothing is cleared first.
			foreach (DB_ITEM_DATA item in items)
			{
				m_Items[item.UniqID] = item;
			}
		}

		public uint GetShopCounter(uint shopID)
		{
			return m_ShopRecords.TryGetValue(shopID, out var parse) ? parse.TotalCounter : 0;
		}

		public void Receive(M2C_Items protocol)
		{
			foreach (DB_ITEM_DATA item in protocol.items)
			{
				// The old entry is removed first, so a count of zero or less, or an item with no
				// setting, ends up deleted.
				m_Items.Remove(item.UniqID);
				if (item.nCount <= 0)
				{
					continue;
				}
				if (item.ItemData == null)
				{
					Logger.Instance.Warning("Update item #{0} setting not found!", item.UniqID);
					continue;
				}
				m_Items.Add(item.UniqID, item);
			}
		}

		public void Receive(M2C_ItemsRemoveUpdate protocol)
		{
			foreach (long rl in protocol.ItemsRemoved)
			{
				m_Items.Remove(rl);
			}

			foreach (DB_ITEM_DATA data in protocol.ItemsUpdated)
			{
				if (data.nCount > 0)
				{
					m_Items[data.UniqID] = data;
				}
				else
				{
					m_Items.Remove(data.UniqID);
				}
			}
		}

		public void Receive(M2C_GetWorldBossAward protocol)
		{
			foreach (DB_ITEM_DATA data in protocol.Item)
			{
				// Items already held are left as they are; only new ids are added.
				if (!m_Items.ContainsKey(data.UniqID))
				{
					m_Items[data.UniqID] = data;
				}
			}
		}

		public void Receive(M2C_ItemMerge protocol)
		{
			foreach (long itemID in protocol.DeleterItems)
			{
				//1.因為有了那種會融合的消耗裝備企劃當初有夠天才,因為現在有裝備數量的概念了
				if (m_Items.TryGetValue(itemID, out DB_ITEM_DATA item))
				{
					// Non-equipment with a count left stays in the bag; equipment and empty stacks
					// are removed.
					if (_ITEM_EquipExpansion.IsEquipment(item.ItemData)
					    || item.nCount <= 0)
					{
						m_Items.Remove(itemID);
					}
				}
			}
			m_Items[protocol.MergeItem.UniqID] = protocol.MergeItem;
		}

		/// <summary>
		/// 背包中还能突破的装备
		/// </summary>
		public System.Collections.Generic.List<DB_ITEM_DATA> CallCanBreakEquip()
		{
			var ret = new System.Collections.Generic.List<DB_ITEM_DATA>();
			foreach (DB_ITEM_DATA item in BagItems)
			{
				if (item.ItemData == null || !_ITEM_EquipExpansion.IsEquipment(item.ItemData))
				{
					continue;
				}
				DB_EQUIP_ITEM_DATA equip = DB_EQUIP_ITEM_DATA.Load(item);
				if (equip != null && !equip.IsBreakMax(item))
				{
					ret.Add(item);
				}
			}
			return ret;
		}

		public void Receive(M2C_SellItem protocol)
		{
			foreach (long itemID in protocol.item)
			{
				m_Items.Remove(itemID);
			}
		}

		/// <summary>
		/// The bag count the player has seen follows the bag down when items leave it,
		/// so that only new items light the bag's tip.
		/// </summary>
		public void UpDataTipItemCount()
		{
			int count = BagItems.Count();
			// GetInt returns 0 when the key is missing, so nothing is saved then. The stored count
			// only goes down: stored 10 and a bag of 7 saves 7, a bag of 12 keeps 10.
			if (count < UnityEngine.PlayerPrefs.GetInt(ITEM.NEW_BAGITEM_COUNT))
				UnityEngine.PlayerPrefs.SetInt(ITEM.NEW_BAGITEM_COUNT, count);
		}

		/// <summary>
		/// The potion the player chose for the heal hotkey, if the bag holds it.
		/// </summary>
		public DB_ITEM_DATA GetPlayerSetPotionItem()
		{
			uint itemId = GamePrefs.SetHotPotionItemID;
			// Id 0 means no potion chosen; otherwise the first bag entry of that item with a count
			// above 0.
			return itemId == 0 ? null : BagItems.FirstOrDefault(i => i.ItemID == itemId && i.nCount > 0);
		}

		/// <summary>
		/// The potion that heals the most, counting no more than maxHealth; the smaller of equals.
		/// </summary>
		public DB_ITEM_DATA FindMaxHealItem(int maxHealth)
		{
			// Heal amount is uParam[0] capped at maxHealth; with maxHealth 500 and potions of 300,
			// 600 and 800, the last two tie at 500 and the 600 one is chosen. Null when the bag
			// holds no Water item with a count.
			return BagItems
				.Where(i => i.nCount > 0 && i.ItemData != null && i.ItemData.type == ItemType.Water)
				.OrderByDescending(i => Math.Min(i.ItemData.uParam[0], maxHealth))
				.ThenBy(i => i.ItemData.uParam[0])
				.FirstOrDefault();
		}

		public void Receive(M2C_BuyShopItem protocol)
		{
			foreach (DB_SHOP_RECORD record in protocol.ShopRecord)
			{
				m_ShopRecords[record.uShopID] = record;
			}
		}
	}
}
