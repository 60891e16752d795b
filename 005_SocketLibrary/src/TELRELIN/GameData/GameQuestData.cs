/*
 * Stores quest reward rows keyed by quest id in the upper 32 bits and a per-quest sequence number
 * in the lower 32 bits. All rewards of one quest therefore form a single key range, and one reward
 * is found by quest id and report count. A second constructor builds a reward from quest data for
 * old records. GetItemsIncludeOld then appends that record's stored amounts to the listed items.
 */
using System.Collections.Generic;
using ps = TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;

namespace TELRELIN.GameData
{
    public sealed class _QUESTREWARD_ : _GAME_SETTING_<ulong, _QUESTREWARD_>, TELRELIN.Game.IRewardItem
    {
        public uint[] ItemsId { get { return this.mItems; } }
        public byte[] ItemsRank { get { return this.mItemsRank; } }

        private static _GAME_SETTING_<ulong, _QUESTREWARD_>.KeyFunc m_KeyFunc = delegate(out ulong key)
        {
            // The first row of quest 7 gets key 7 << 32. A quest id of 0 makes the function report
            // no key.
            key = (ulong)_GAME_SETTING_<ulong, _QUESTREWARD_>.GetUInt("quest_id") << 32;
            if (key == 0)
                return false;

            // Consecutive rows of the same quest take the previous key plus one, so the second row
            // of quest 7 gets 7 << 32 plus 1.
            if (g_LastKey >> 32 == key >> 32)
                key = ++g_LastKey;
            else
                g_LastKey = key;

            return true;
        };

        // 任務ID
        public uint uQuestID = GetUInt("quest_id");

        // 道具數量
        public uint ReportCount;
        // 道具
        uint[] mItems = GetUIntArray("rwd_items");
        byte[] mItemsRank = GetByteToArray("rwd_items_rank");

        public _QUESTREWARD_()
        {
            // The low 32 bits of the current key are this row's sequence number: 0 for a quest's
            // first row, 1 for its second.
            ReportCount = (uint)(m_Key & uint.MaxValue);
        }

        bool m_IsOldData;
        long m_OldFreePts;
        uint m_OldSlotWP;
        uint m_OldSlotSH;

        public _QUESTREWARD_(_QUEST_ qd, bool isPassed, long freePts, uint slotWP, uint slotSH)
        {
            m_OldFreePts = freePts;
            m_OldSlotWP = slotWP;
            m_OldSlotSH = slotSH;
            m_IsOldData = true;

            this.uQuestID = qd.id;
            // A passed quest takes the second item set, and any other quest takes the first.
            if (isPassed)
            {
                this.mItems = qd.uItems2;
                this.mItemsRank = qd.bItemsRank2;
            }
            else
            {
                this.mItems = qd.uItems1;
                this.mItemsRank = qd.bItemsRank1;
            }
        }

        #region _GAME_SETTING_ 物件管理
        static ulong g_LastKey = 0;

        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null) return;

            // Resetting the last key stops the first row of this load from being treated as a
            // continuation of the previous load's last quest.
            g_LastKey = 0;
            _GAME_SETTING_<ulong, _QUESTREWARD_>.Load(Data_list, m_KeyFunc);
        }
        #endregion

        public static List<_QUESTREWARD_> GetRewards(uint questID)
        {
            // Spans sequence numbers 0 through uint.MaxValue of one quest.
            return _GAME_SETTING_<ulong, _QUESTREWARD_>.RangeData((ulong)questID << 32, ((ulong)questID << 32) + uint.MaxValue);
        }

        public static _QUESTREWARD_ GetReward(uint questID, uint count)
        {
            // For example, quest 7 with count 1 looks up 7 << 32 | 1, which is the quest's second
            // row.
            return _GAME_SETTING_<ulong, _QUESTREWARD_>.GetData((ulong)questID << 32 | count);
        }

        public static _QUESTREWARD_ GetReward(ps.DB_QUEST_DATA dqd)
        {
            if (dqd == null) return null;

            return GetReward(dqd.questId, (uint)dqd.ReportCount);
        }

        public IDictionary<ItemRankData, int> GetItemsIncludeOld()
        {
            IDictionary<ItemRankData, int> items = TELRELIN.Game.IRewardItemHelper.GetItems(this);

            // Only rewards built from old quest data add these entries. Each nonzero amount goes
            // under its own fixed item id at rank N. Dictionary.Add throws if the listed items
            // already hold that id.
            if (m_IsOldData)
            {
                if (m_OldFreePts != 0)
                {
                    ItemRankData id = new ItemRankData(1500, ItemRank.N);
                    items.Add(id, (int)m_OldFreePts);
                }
                if (m_OldSlotWP != 0)
                {
                    ItemRankData id = new ItemRankData(1501, ItemRank.N);
                    items.Add(id, (int)m_OldSlotWP);
                }
                if (m_OldSlotSH != 0)
                {
                    ItemRankData id = new ItemRankData(1502, ItemRank.N);
                    items.Add(id, (int)m_OldSlotSH);
                }
            }

            return items;
        }
    }
}
