/*
 * A value key pairing an item id with a rank, ordered by id first and then by rank.
 */
using System;
using TELRELIN.Game.ItemSystem;

namespace TELRELIN.Game
{
    /// <summary>
    /// 道具編號與品級 (獎勵、材料清單的鍵)
    /// </summary>
    public struct ItemRankData : IComparable<ItemRankData>
    {
        public readonly uint ItemID;
        public readonly ItemRank Rank;

        public ItemRankData(uint itemID, ItemRank rank)
        {
            ItemID = itemID;
            Rank = rank;
        }

        /// <summary>
        /// The byte is cast to ItemRank without a range check.
        /// </summary>
        public ItemRankData(uint itemID, byte rank)
            : this(itemID, (ItemRank)rank)
        {
        }

        public int CompareTo(ItemRankData other)
        {
            int result = ItemID.CompareTo(other.ItemID);
            // Example: (5, rank 2) sorts after (4, any rank) and before (5, rank 3).
            return result != 0 ? result : Rank.CompareTo(other.Rank);
        }
    }
}
