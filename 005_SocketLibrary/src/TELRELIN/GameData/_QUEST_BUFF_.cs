/*
 * Loads quest buff rows with keys that carry the group in the high 16 bits and a running counter
 * in the low bits. Range returns one group's buffs as that key range.
 */
using System;
using System.Collections.Generic;

namespace TELRELIN.GameData
{
    public sealed class _QUEST_BUFF_ : _GAME_SETTING_<_QUEST_BUFF_>
    {
        private static uint LastKey = 0;

        #region DataSource

        public uint Key;

        public uint Group = GetUInt("group");
        public uint CondJob = GetUInt("cond_job");

        public string Comment = GetString("comment");

        public BuffRuleArguments RuleArgs = new BuffRuleArguments {
            Rules = new[] {
                (BuffRuleArguments.Rule)GetByte("rule1"),
                (BuffRuleArguments.Rule)GetByte("rule2"),
                (BuffRuleArguments.Rule)GetByte("rule3"),
            },
            Params = GetMultipleAttributeToIntArray2D("param{0}_{1}", 3, 3),
        };

        #endregion

        public _QUEST_BUFF_() {
            Key = m_Key;
        }

        public static void Load(List<Dictionary<string, string>> xmlNodeData) {
            Load(xmlNodeData, KeySelector);
        }

        /// <summary>
        /// Rows with group 0 or enable 0 are skipped. Consecutive rows of one group get group
        /// &lt;&lt; 16, then +1, +2, and so on, and a group that reappears after another group
        /// restarts at its base key.
        /// </summary>
        private static KeyFunc KeySelector = (out uint key) => {
            key = GetUInt("group") << 16;
            if (key == 0) return false;
            if (GetByte("enable") <= 0) return false;

            if (LastKey >> 16 == key >> 16)
                key = ++LastKey;
            else
                LastKey = key;

            return true;
        };

        public static List<_QUEST_BUFF_> Range(uint GroupID) {
            // Spans all 65536 low-bit slots of the group.
            return RangeData(GroupID << 16, (GroupID << 16) + 0xFFFF);
        }
    }
}
