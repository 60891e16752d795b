/*
 * Reads award and monthly reward rows from the game settings tables, and each public field pulls
 * its column as the row is constructed. For awards, the parallel item, rank and count columns are
 * zipped into one Items map keyed by item and rank. That map stays empty when the column lengths
 * disagree.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Game;
using TELRELIN.Game.RewardSystem;

namespace TELRELIN.GameData
{
    public sealed class _AWARD_ : _GAME_SETTING_<_AWARD_>
    {
        public const uint AWARD_STRING = 1501u;
        public string Name = GetString("name");
        public string Condition = GetString("condition");
        public AwardType Type = (AwardType)_GAME_SETTING_<uint, _AWARD_>.GetByte("type");
        public uint Before = _GAME_SETTING_<uint, _AWARD_>.GetUInt("before");
        public AwardFinType FinType = (AwardFinType)_GAME_SETTING_<uint, _AWARD_>.GetByte("fintype");
        public uint Finterm = _GAME_SETTING_<uint, _AWARD_>.GetUInt("finterm");
        public int Finval = _GAME_SETTING_<uint, _AWARD_>.GetInt("finval");
        public uint Reputation = _GAME_SETTING_<uint, _AWARD_>.GetUInt("reputation");
        public uint Money = _GAME_SETTING_<uint, _AWARD_>.GetUInt("money");
        public uint Point = _GAME_SETTING_<uint, _AWARD_>.GetUInt("point");
        public uint AP = _GAME_SETTING_<uint, _AWARD_>.GetUInt("ap");
        public uint Exp = _GAME_SETTING_<uint, _AWARD_>.GetUInt("exp");
        public uint[] Item = _GAME_SETTING_<uint, _AWARD_>.GetUIntArray("item");
        public byte[] cRank = _GAME_SETTING_<uint, _AWARD_>.GetByteToArray("items_rank");
        public uint[] ItemNum = _GAME_SETTING_<uint, _AWARD_>.GetUIntArray("items_number");
        /// <summary>
        /// Maps each item and rank pair to an amount. It is non-null after construction, but empty
        /// when the source columns are inconsistent.
        /// </summary>
        public IDictionary<ItemRankData, int> Items { get; private set; }
        public _AWARD_()
        {
            // Field initializers run before this body, so the item columns are already read when
            // LoadItemMake pairs them.
            LoadItemMake();
        }
        private void LoadItemMake()
        {
            Items = new SortedList<ItemRankData, int>();
            // An empty items_number column is allowed and means one of each item. For example,
            // Item [10,20] with ItemNum [5] logs a warning and leaves Items empty.
            if (Item.Length != ItemNum.Length && ItemNum.Length != 0)
            {
                Logger.Instance.Warning("_AWARD_(" + this.id + ") Item.Length != ItemNum.Length, pass invalid data.", new object[0]);
                return;
            }
            if (Item.Length != cRank.Length)
            {
                Logger.Instance.Warning("_AWARD_(" + this.id + ") Item.Length != cRank.Length, pass invalid data.", new object[0]);
                return;
            }
            for (int i = 0; i < Item.Length; i++)
            {
                uint item = Item[i];
                byte rank = this.cRank[i];
                // Example: Item [10,20], cRank [1,2] and ItemNum [] yield {(10,1):1, (20,2):1}.
                uint amount = ItemNum.Length != 0 ? ItemNum[i] : 1u;
                // SortedList.Add throws when the same item and rank pair appears twice in one row.
                Items.Add(new ItemRankData(item, rank), (int)amount);
            }
        }
    }

    /// <summary>
    /// Monthly reward row carrying a single item with one count and one rank, rather than the
    /// arrays used by _AWARD_.
    /// </summary>
    public sealed class _MONTH_ : _GAME_SETTING_<_MONTH_>
    {
        public const int MONTH_MAX_GET_NUMBER = 25;
        public uint Money = _GAME_SETTING_<uint, _MONTH_>.GetUInt("money");
        public uint Point = _GAME_SETTING_<uint, _MONTH_>.GetUInt("point");
        public uint Item = _GAME_SETTING_<uint, _MONTH_>.GetUInt("item");
        public uint Number = _GAME_SETTING_<uint, _MONTH_>.GetUInt("items_number");
        public byte cRank = _GAME_SETTING_<uint, _MONTH_>.GetByte("items_rank");
    }
}
