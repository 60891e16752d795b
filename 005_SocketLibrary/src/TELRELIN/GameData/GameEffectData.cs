/*
 * Describes visual effect rows, several of which may share one display id. A custom key function
 * puts the id in the upper bits of a 64-bit key and numbers consecutive rows with the same id in
 * the low 16 bits. That lets Range fetch every row of an id as one key span. Each instance keeps
 * its key for sorting through IDComparer, and it parses its string parameter into magic rules on
 * demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using TELRELIN.Game.EffectSystem;

namespace TELRELIN.GameData
{
    public sealed class _EFFECT_ : _GAME_SETTING_<ulong, _EFFECT_>
    {
        private ulong m_KeyID;

        public const uint JobLevelUp = 913;

        /// <summary>
        /// Returns 1.04 raised to param. For example, param 10 gives about 1.48 and param 0 gives
        /// 1.
        /// </summary>
        public static float GetPower(int param)
        {
            return (float)Math.Pow(1.04, param);
        }

        // 顯示效果
        public uint uGroup = GetUInt("id");
        // 等待檔名
        public string pWaitEvent = GetString("wait_event");
        // 開始時間
        public int nStartTime = GetInt("start_time");

        // 特效類型
        public EffectType cType = (EffectType)GetByte("type");

        // string參數
        public string pParam = GetString("string_param");
        // 數值參數
        public int[] nParam = GetMultipleAttributeToIntArray("param", 9);

        public string[] ExcludeParticlesBasic;  //屏蔽粒子（最低画质
        public string[] ExcludeParticlesMedium;  //屏蔽粒子（中等画质
        public string pExcludeParticleBasic = GetString("exclude_particle_basic"); //屏蔽粒子（最低画质
        public string pExcludeParticleMedium = GetString("exclude_particle_medium"); //屏蔽粒子（中等画质

        public uint id = GetUInt("id");

        public _EFFECT_()
        {
            // Field initializers have already run by this point. The base class's current m_Key is
            // copied here, so the instance keeps the key value that was current at its
            // construction.
            m_KeyID = _GAME_SETTING_<ulong, _EFFECT_>.m_Key;
        }

        #region 公式
        /// <summary>
        /// 得到消失魔法的目標魔法或魔法組
        /// </summary>
        public IEnumerable<MagicRule> MagicRuleDisplace
        {
            get
            {
                // The parsed array is reused only while Valid is true. Otherwise the string is
                // parsed again on every read.
                if (Valid && _Displace != null)
                    return _Displace;
                
                // Each separated token is resolved through _MAGIC_.GetDefineInt with -1 as the
                // fallback, and unresolved tokens are dropped. An empty pParam yields an empty
                // array.
                _Displace = pParam.Split(_GAME_SETTING_.DefaultValueSeparator, StringSplitOptions.RemoveEmptyEntries)
                    .Select(m => _MAGIC_.GetDefineInt(m, -1))
                    .Where(d => d != -1)
                    .Select(d => (MagicRule)d).ToArray();

                return _Displace;
            }
        }
        private MagicRule[] _Displace;
        #endregion

        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            if (Data_list == null) return;

            _GAME_SETTING_<ulong, _EFFECT_>.Load(Data_list, m_KeyFunc);
        }

        static _GAME_SETTING_<ulong, _EFFECT_>.KeyFunc m_KeyFunc = delegate(out ulong key)
        {
            // The id is shifted left 16 bits, so id 5 becomes 0x50000. An id of 0 makes the
            // function report no key.
            key = (ulong)_EFFECT_.GetUInt("id") << 16;
            if (key == 0)
                return false;

            // When the previous row had the same id, the key becomes the previous key plus one.
            // Repeated rows of id 5 in sequence therefore get 0x50001, 0x50002 and so on.
            if (m_qLastKey >> 16 == key >> 16)
                key = ++m_qLastKey;
            else
                m_qLastKey = key;

            return true;
        };

        private static ulong m_qLastKey;

        public static List<_EFFECT_> Range(uint id)
        {
            // Covers keys from id << 16 through id << 16 plus 65535, which is every sequence slot
            // an id can have.
            return _GAME_SETTING_<ulong, _EFFECT_>.RangeData((ulong)id << 16, ((ulong)id << 16) + ushort.MaxValue);
        }

        public ulong Key
        {
            get
            {
                return m_KeyID;
            }
        }

        public class IDComparer : IComparer<_EFFECT_>
        {
            #region IComparer<_EFFECT_> Members

            public int Compare(_EFFECT_ a, _EFFECT_ b)
            {
                if (a == null) return -1;
                if (b == null) return -1;
                return a.Key.CompareTo(b.Key);
            }

            #endregion
        }

        public enum Coord
        {
            /// <summary>
            /// 畫面中央
            /// </summary>
            UI,
            /// <summary>
            /// 施術者中心
            /// </summary>
            Attacker,
            /// <summary>
            /// 施術者朝受術者方向
            /// </summary>
            Direction,
            /// <summary>
            /// 受術者中心
            /// </summary>
            Defender,
            /// <summary>
            /// 指定目標中心
            /// </summary>
            Target,

            /// <summary>
            /// 座標為施術者指定tag,
            /// 角度為施術者朝向
            /// </summary>
            AttackerTaghurt,
            /// <summary>
            /// 座標為受術者指定tag,
            /// 角度為受術者朝向
            /// </summary>
            DefenderTaghurt,

            AttackerTagwp01,
            AttackerTagwp02,
            AttackerTagrhand,
            AttackerTaglhand,
            AttackerRCalf,
            AttackerLCalf,

            AttackerTagwp01Reverse, // 面對施術者(鏡射xz)
            AttackerTagwp02Reverse, // 面對施術者(鏡射xz)

            DefenderTagwp01,
            DefenderTagwp02,
            DefenderTagrhand,
            DefenderTaglhand,
            DefenderRCalf,
            DefenderLCalf,

            AttackerCustomTag,
            DefenderCustomTag,

            AttackerCustomTagReverse, // 面對施術者(鏡射xz)
            DefenderCustomTagReverse, // 面對受術者(鏡射xz)
        }

        public enum HideWeapon: byte
        {
            None = 0,
            Both = 1,
            MainHand = 2,
            SubHand = 3,
        }
    }
}
