/*
 * Loads achievement step rows, drops the rows that have no group, and indexes the remaining rows
 * by group for static lookup. Each step lazily computes a condition hash from its type and its
 * first four parameters. Each step also lazily creates a typed reader that gives names to the raw
 * parameters for its achievement type. Load must run before AllGroupId or GetGroupSetting, because
 * both read the lookup that Load builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game.AchieveSystem;
using TELRELIN.Game.CharacterSystem;
namespace TELRELIN.GameData
{
    public class _ACHIEVE_STEP_ : _GAME_SETTING_<_ACHIEVE_STEP_>
    {
        #region BinaryData
        public bool Disable = GetByte("disable") > 0;
        public uint Group = GetUInt("group");
        public string Name = GetString("name");
        public AchieveType Type = (AchieveType)(GetUShort("type"));
        public int Param1 = GetInt("param1");
        public int Param2 = GetInt("param2");
        public int Param3 = GetInt("param3");
        public int Param4 = GetInt("param4");
        public int Param5 = GetInt("param5");
        public uint MakeItemGroup = GetUInt("make_item_group");

        /// <summary>
        /// 成就的可重複條件
        /// </summary>
        public AchieveRepeat AchieveRepeat = (AchieveRepeat)(GetByte("repeat_type"));

        /// <summary>
        /// 成就可重複
        /// </summary>
        public int RepeatParam1 = GetInt("repeat_param1");
        /// <summary>
        /// 成就可重複
        /// </summary>
        public int RepeatParam2 = GetInt("repeat_param2");
        #endregion

        /// <summary>
        /// Lock object for the one-time calculation of _CondHash. A null _CondHash means the hash
        /// has not been computed yet.
        /// </summary>
        private readonly object CondHashToken = new object();
        private uint? _CondHash = null;
        public static void Load(List<Dictionary<string, string>> datas)
        {
            if (datas == null)
                return;

            _GAME_SETTING_<_ACHIEVE_STEP_>.Load(datas);

            // The loop iterates over a copied array so that entries can be removed from m_datas
            // during the loop. Group is unsigned, so the test only removes rows whose group is 0.
            foreach (var pair in m_datas.ToArray())
            {
                if (pair.Value.Group <= 0)
                    m_datas.Remove(pair.Key);
            }

            // Rebuilt on every Load from the filtered rows, so steps without a group never appear
            // in any group.
            Lookup = m_datas.Values.ToLookup(e => e.Group);
        }

        public uint CondHash
        {
            get
            {
                // Double-checked locking. The unlocked check skips the lock once the hash exists,
                // and the check inside the lock stops two threads from both computing it.
                if (!_CondHash.HasValue)
                {
                    lock (CondHashToken)
                    {
                        if (!_CondHash.HasValue)
                            _CondHash = CalcCondHash();
                    }
                }
                return _CondHash.Value;
            }
        }
        private uint CalcCondHash()
        {
            // XOR of Type and Param1 through Param4; Param5 is not included. Example: Type 1,
            // Param1 10, Param2 3 and the others 0 give 1^10^3 = 8. Swapping two parameter values
            // gives the same hash.
            return (ushort)Type ^ (uint)Param1 ^ (uint)Param2 ^ (uint)Param3 ^ (uint)Param4;
        }
        private readonly object ParamReaderToken = new object();
        private AchieveParamReader _ParamReader = null;
        public AchieveParamReader ParamReader
        {
            get
            {
                if (_ParamReader == null)
                {
                    lock (ParamReaderToken)
                    {
                        if (_ParamReader == null)
                            _ParamReader = AchieveParamReader.Create(this);
                    }
                }
                return _ParamReader;
            }
        }
        #region static access
        static ILookup<uint, _ACHIEVE_STEP_> Lookup;
        public static IEnumerable<uint> AllGroupId
        {
            get { return Lookup.Select(grp => grp.Key); }
        }
        public static IEnumerable<_ACHIEVE_STEP_> GetGroupSetting(uint group)
        {
            // The ILookup indexer returns an empty sequence for a group with no steps instead of
            // throwing.
            return Lookup[group];
        }
        #endregion
    }
    public abstract class AchieveParamReader
    {
        protected readonly _ACHIEVE_STEP_ Setting;
        protected AchieveParamReader(_ACHIEVE_STEP_ setting)
        {
            Setting = setting;
        }
        public static AchieveParamReader Create(_ACHIEVE_STEP_ setting)
        {
            switch (setting.Type)
            {
                case AchieveType.MonsterKill:
                    return new MosterKill(setting);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Maps the step's parameters as follows: Param1 is the kill count, Param2 the monster id,
        /// Param3 the stage, and Param4 the race. The byte cast keeps only the low 8 bits of
        /// Param4.
        /// </summary>
        public sealed class MosterKill : AchieveParamReader
        {
            public MosterKill(_ACHIEVE_STEP_ setting) : base(setting) { }
            /// <summary>
            /// 需要殺多少個
            /// </summary>
            public uint RequireCount { get { return (uint)Setting.Param1; } }
            /// <summary>
            /// 種族
            /// </summary>
            public uint MonsterId { get { return (uint)Setting.Param2; } }
            /// <summary>
            /// 可以在哪邊殺
            /// 0: 表示任何位置
            /// </summary>
            public uint StageId { get { return (uint)Setting.Param3; } }
            /// <summary>
            /// 不是殺某怪，而是殺某種族
            /// </summary>
            public CharacterRace Race { get { return (CharacterRace)(byte)Setting.Param4; } }
        }
    }
}
