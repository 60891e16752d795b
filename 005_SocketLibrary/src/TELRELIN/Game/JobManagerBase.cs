/*
 * Tracks a character's job records by job type, with CurrentType choosing which one the Current*
 * members read. Unknown types give null data and level 0. Active job buffs are collected lazily on
 * every enumeration. For each owned job, buff entries qualify by sharing or current job, by that
 * job's level, and by the weapon or shield currently worn, which EquipManager supplies.
 * UnlockedMagicGroupIDs flattens the positive magic group ids from those buffs' unlock rules.
 */
using System.Collections.Generic;

using TELRELIN.GameData;

using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game
{
    public abstract class JobManagerBase
    {
        /// <summary>
        /// Supplies the weapon and shield actually worn, which ActiveJobBuffSettings reads.
        /// </summary>
        private readonly EquipManager Equips;

        protected IDictionary<uint, DB_JOB_DATA> m_JobData = new SortedList<uint, DB_JOB_DATA>();

        protected JobManagerBase(EquipManager equips)
        {
            Equips = equips;
        }

        public uint CurrentType { get; set; }
        public DB_JOB_DATA CurrentJobData
        {
            get
            {
                return GetDataByType(CurrentType);
            }
        }
        public _JOB_ CurrentJobSetting
        {
            get
            {
                return CurrentJobData == null ? null : CurrentJobData.JobData;
            }
        }
        public byte CurrentJobLevel
        {
            get { return GetLevelByType(CurrentType); }
        }
        public IEnumerable<DB_JOB_DATA> Datas
        {
            get {return m_JobData.Values;}
        }

        public IEnumerable<_JOB_BUFF_> ActiveJobBuffSettings
        {
            get
            {
                DB_ITEM_DATA wpn = Equips.GetActual(EquipSlot.WEAPON);
                ItemType weaponType = wpn == null ? ItemType.None : wpn.ItemType;
                DB_ITEM_DATA sh = Equips.GetActual(EquipSlot.SHIELD);
                ItemType shieldType = sh == null ? ItemType.None : sh.ItemType;

                return CollectActiveJobBuffSettings(weaponType, shieldType);
            }
        }

        public IEnumerable<uint> UnlockedMagicGroupIDs
        {
            get
            {
                foreach (var state in ActiveJobBuffSettings)
                {
                    BuffRuleArguments threshold = state.RuleArgs;

                    // Rules[i] pairs with row i of Params. For an UnlockMagicGroup rule, every
                    // positive value in that row is a group id, and zeros and negatives are
                    // skipped.
                    for (int i = 0; i < threshold.Rules.Length; i++)
                        if (threshold.Rules[i] == BuffRuleArguments.Rule.UnlockMagicGroup)
                            for (int j = 0; j < threshold.Params.GetLength(1); j++)
                                if (threshold.Params[i, j] > 0)
                                    yield return (uint)threshold.Params[i, j];
                }
            }
        }

        public void LoadData(bool clear, params DB_JOB_DATA[] datas)
        {
            if (clear)
                m_JobData.Clear();
            foreach (var data in datas)
            {
                // With clear set to false the call merges, so a record whose uType already exists
                // overwrites the old one.
                m_JobData[data.uType] = data;
            }
        }

        public IEnumerable<_JOB_BUFF_> CollectActiveJobBuffSettings(ItemType weaponType, ItemType shieldType)
        {
            foreach (var data in m_JobData.Values)
            {
                foreach (var state in _JOB_BUFF_.Range(data.uType))
                {
                    // Each job's buffs are checked against that job's own level. An entry from a
                    // job other than the current one passes only when Share is set, and a weapon
                    // condition is met by either the weapon type or the shield type.
                    if ((state.Share || state.CondJob == CurrentType) &&
                        state.CondJobLv <= data.cLevel &&
                        (state.CondWeapon == ItemType.None || state.CondWeapon == shieldType || state.CondWeapon == weaponType))
                        
                        yield return state;
                }
            }
        }

        public DB_JOB_DATA GetDataByType(uint type)
        {
            DB_JOB_DATA job;
            m_JobData.TryGetValue(type, out job);
            return job;
        }

        public byte GetLevelByType(uint type)
        {
            var job = GetDataByType(type);
            return job == null ? (byte)0 : job.cLevel;
        }
    }
}
