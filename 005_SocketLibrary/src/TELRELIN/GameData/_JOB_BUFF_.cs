/*
 * Loads job buff rows with keys that carry cond_job in the high 16 bits and a running counter in
 * the low bits. Range can therefore fetch all the buffs of one job as a single key range.
 */
using System;
using System.Collections.Generic;
using TELRELIN.Game.ItemSystem;

namespace TELRELIN.GameData
{
    public sealed class _JOB_BUFF_ : _GAME_SETTING_<_JOB_BUFF_>
    {
        private static uint LastKey = 0;

        #region DataSource

        public uint Key;

        public bool Share = GetByte("share") != 0;
        public uint CondJob = GetUInt("cond_job");
        public byte CondJobLv = GetByte("cond_job_lv");
        public ItemType CondWeapon = (ItemType)GetUInt("cond_weapon");

        public string Comment = GetString("comment");
        public string FullComment = GetString("full_comment");

        public BuffRuleArguments RuleArgs = new BuffRuleArguments {
            Rules = new[] {
                (BuffRuleArguments.Rule)GetByte("rule1"),
                (BuffRuleArguments.Rule)GetByte("rule2"),
                (BuffRuleArguments.Rule)GetByte("rule3"),
            },
            Params = GetMultipleAttributeToIntArray2D("param{0}_{1}", 3, 3),
        };

        #endregion

        public _JOB_BUFF_() {
            Key = m_Key;
        }

        public static void Load(List<Dictionary<string, string>> xmlNodeData) {
            Load(xmlNodeData, KeySelector);
        }

        /// <summary>
        /// Rejects rows with cond_job 0 or enable 0. The first row of a job gets cond_job &lt;&lt;
        /// 16, and each following row of the same job gets LastKey + 1; job 3, for example, gives
        /// 196608, then 196609. Rows of one job must be adjacent to get distinct keys, because a
        /// different job in between restarts the counter at the base key.
        /// </summary>
        private static KeyFunc KeySelector = (out uint key) => {
            key = GetUInt("cond_job") << 16;
            if (key == 0) return false;
            if (GetByte("enable") <= 0) return false;

            if (LastKey >> 16 == key >> 16)
                key = ++LastKey;
            else
                LastKey = key;

            return true;
        };

        /// <summary>
        /// Covers every low-16-bit slot of the job.
        /// </summary>
        public static List<_JOB_BUFF_> Range(uint id) {
            return RangeData(id << 16, (id << 16) + 0xFFFF);
        }
    }
}
