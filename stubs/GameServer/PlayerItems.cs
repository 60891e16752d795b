// Stand-in for the game's account and map servers (not rebuilt): the items of one player as the map server keeps
// them, on the project's shared item rules (ItemManagerBase: bag and box, stack counts, shop records).
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

namespace GameServer
{
	public class PlayerItems : ItemManagerBase
	{
		public PlayerItems(IEnumerable<DB_ITEM_DATA> items, IEnumerable<DB_SHOP_RECORD> shopRecords)
		{
			foreach (DB_ITEM_DATA item in items)
				m_Items[item.UniqID] = item;
			LoadShopRecord(shopRecords);
		}

		public DB_ITEM_DATA[] All
		{
			get { return m_Items.Values.ToArray(); }
		}

		/// <summary>Puts count of the item (of setting itemID) in the bag: on the bag's stack of it where it stacks, else
		/// one new item each. Returns the items changed, none for an item the settings don't have.</summary>
		public List<DB_ITEM_DATA> Add(uint itemID, int count, byte rank, long loginID)
		{
			List<DB_ITEM_DATA> changed = new List<DB_ITEM_DATA>();
			_ITEM_ setting = _ITEM_.GetData(itemID);
			if (setting == null || count <= 0)
				return changed;
			if (setting.GetStackCount() > 1)
			{
				DB_ITEM_DATA stack = BagItems.FirstOrDefault(i => i.ItemID == itemID && i.cRank == rank);
				if (stack == null)
				{
					stack = DB_ITEM_DATA.CreateItem(setting, loginID, rank);
					stack.nCount = 0;
					m_Items[stack.UniqID] = stack;
				}
				stack.nCount += count;
				changed.Add(stack);
				return changed;
			}
			for (int i = 0; i < count; i++)
			{
				DB_ITEM_DATA item = DB_ITEM_DATA.CreateItem(setting, loginID, rank);
				m_Items[item.UniqID] = item;
				changed.Add(item);
			}
			return changed;
		}

		/// <summary>Takes count of the item away; an item with none left leaves the player (its count 0 tells the client).</summary>
		public DB_ITEM_DATA Take(DB_ITEM_DATA item, int count)
		{
			item.nCount -= count;
			if (item.nCount <= 0)
			{
				item.nCount = 0;
				m_Items.Remove(item.UniqID);
			}
			return item;
		}

		public void Remove(long uniqID)
		{
			m_Items.Remove(uniqID);
		}
	}
}
