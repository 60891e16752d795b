/*
 * Job types with explicit byte values from 1 to 10, with None at 0. XML uses the Chinese job
 * names.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.JobSystem
{
    /// 職業類型
    [Serializable]
    public enum JobType : byte
    {
        /// <summary>
        /// Because None is 0, an unset JobType field reads as None rather than as a real job.
        /// </summary>
        None = 0,
        [XmlEnum("旅人")] Job01 = 1,              // 旅人
        [XmlEnum("劍鬥士")] Job02 = 2,            // 劍鬥士
        [XmlEnum("弓鬥士")] Job03 = 3,            // 弓鬥士
        [XmlEnum("魔法師")] Job04 = 4,            // 魔法師
        [XmlEnum("治癒師")] Job05 = 5,            // 治癒師
        [XmlEnum("夜行者")] Job06 = 6,            // 夜行者
        [XmlEnum("魔法劍士")] Job07 = 7,          // 魔法劍士
        [XmlEnum("槍鬥專家")] Job08 = 8,          // 槍鬥專家
        [XmlEnum("女僕/執事")] Job09 = 9,         // 女僕/執事
        [XmlEnum("武鬥專家")] Job10 = 10,         // 武鬥專家
    };
}
