/*
 * Keeps a character's magic state: upgrade counts per magic group and cooldown records per magic,
 * each replaced wholesale by its Load method from server structures. A level is derived from the
 * upgrade count and resolved to a magic setting through _MAGIC_.GetMagicGroupLevel. Cooldown
 * queries compare each record's expire time with the local DateTime.Now at the moment of the call.
 * Records that expire after loading therefore stay in the list but stop counting as active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using Protocols = TELRELIN.Network.Protocols;
#pragma warning disable 618

namespace TELRELIN.Game
{
    public abstract class MagicManagerBase
    {
        /// <summary>
        /// MagicGroup - UpgradeTimes
        /// </summary>
        protected readonly IDictionary<uint, byte> MagicGroup2UpgradeTimes = new Dictionary<uint, byte>();

        /// <summary>
        /// MagicId - DB_COOLDOWN_DATA
        /// </summary>
        protected readonly SortedList<uint, Protocols.Structure.DB_COOLDOWN_DATA> m_CooldownMagics = new SortedList<uint, Protocols.Structure.DB_COOLDOWN_DATA>();

        public IEnumerable<Protocols.Structure.DB_COOLDOWN_DATA> AllCooldownData
        {
            get
            {
                var now = DateTime.Now;
                // The filter runs only when the result is enumerated, but it compares against the
                // time taken when the getter was called. A sequence that is kept around keeps
                // using that earlier moment.
                return m_CooldownMagics.Values.Where(data => data.expire > now);
            }
        }

        public _MAGIC_ GetCurrentMagicLevelSetting(uint groupID)
        {            
            return _MAGIC_.GetMagicGroupLevel(groupID, GetMagicCurrentLevel(groupID));
        }

        public void LoadMagicUpgrades(Protocols.Structure.DB_MAGIC_UPGRADE_DATA[] datas)
        {
            MagicGroup2UpgradeTimes.Clear();
            foreach(var data in datas)
            {
                MagicGroup2UpgradeTimes[data.GroupID] = data.UpgradeTimes;
            }
        }

        //取得等級是升級次數+1
        public byte GetMagicCurrentLevel(uint magicGroupID)
        {
            byte MagicGroupID;
            MagicGroup2UpgradeTimes.TryGetValue(magicGroupID, out MagicGroupID);
            // A group with no upgrade record reads 0 and so reports level 1. A group upgraded
            // twice reports level 3.
            return MagicGroupID = (byte)(MagicGroupID + 1);
        }

        public bool AtCooldown(uint group)
        {
            Protocols.Structure.DB_COOLDOWN_DATA cd;
            return m_CooldownMagics.TryGetValue(group, out cd) && cd.expire > DateTime.Now;
        }

        public void LoadMagicCooldown(Protocols.Structure.DB_COOLDOWN_DATA[] cds)
        {
            var now = DateTime.Now;
            m_CooldownMagics.Clear();
            // Records that have already expired are dropped on load. If an id repeats, the last
            // record in the array wins.
            foreach (var d in cds.Where(cd => cd.expire > now))
            {
                m_CooldownMagics[d.id] = d;
            }
        }

        public Protocols.Structure.DB_COOLDOWN_DATA GetCooldownByGroupID(uint id)
        {
            Protocols.Structure.DB_COOLDOWN_DATA ret;
            // Unlike AtCooldown, this does not check expiry, so a stale record is returned as is.
            // An absent id yields the type's default value.
            m_CooldownMagics.TryGetValue(id, out ret);
            return ret;
        }

        public int CountCooldownGuildSkill()
        {
            var now = DateTime.Now;
            return (from pair in m_CooldownMagics
                    select new
                    {
                        Data = pair.Value,
                        Setting = _GAME_SETTING_<uint, _MAGIC_>.GetData(pair.Key)
                    }
                    into obj
                    where obj.Setting != null && obj.Setting.IsGuildSkill && obj.Data.expire > now
                    select obj).Count();
        }

        public _MAGIC_UPGRADE_COST_ GetMagicUpgradeCost(uint magicID, uint job)
        {
            return _GAME_SETTING_<uint, _MAGIC_UPGRADE_COST_>.GetDataList().FirstOrDefault(x => x.uMagicID == magicID && x.uJob == job );
        }
    }
}
