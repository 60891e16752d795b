/*
 * Maps one exchange row: the item given, its rank, count and price, and up to five cost slots read
 * from numbered attributes. GetMaterials turns those slots into a material-to-amount map.
 */
using System;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
	public sealed class _EXCHANGE_ : _GAME_SETTING_<_EXCHANGE_>
	{
		public enum Type : byte
		{
			None = 0
			, Shop = 1
			, Exchange = 2
		}

		public UInt32 uItem = GetUInt("item");
		public byte cRank = GetByte("rank");
		public Int32 nCount = GetInt("count");
		public Int32 nPrice = GetInt("price");

		public const byte CostItems = 5;
		public UInt32[] uItemCost = GetMultipleAttributeToUIntArray("item_cost", CostItems);
		public byte[] cItemCostRank = GetMultipleAttributeToByteArray("item_cost_rank", CostItems);
		public Int32[] nItemCostCount = GetMultipleAttributeToIntArray("item_cost_count", CostItems);

		public IDictionary<Game.ItemRankData, Int32> GetMaterials()
		{
			var list = new Dictionary<Game.ItemRankData, Int32>();
			for (var i = 0; i < CostItems; i++)
			{
				// Slots with a zero item id or a non-positive count are skipped. Each kept amount
				// is stored negated, and slots with the same item and rank are summed; TryGetValue
				// leaves count at 0 for a new key. For example, two slots for one item and rank
				// with counts 3 and 2 give -5.
				if (uItemCost[i] > 0 && nItemCostCount[i] > 0)
				{
					var key = new Game.ItemRankData(uItemCost[i], cItemCostRank[i]);
					int count; list.TryGetValue(key, out count);
					count -= nItemCostCount[i];
					list[key] = count;
				}
			}
			return list;
		}

		public string pComment = GetString("comment");
	}
}
