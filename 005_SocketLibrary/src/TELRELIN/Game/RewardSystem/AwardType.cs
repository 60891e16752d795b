/*
 * Award frequency, daily or once, numbered from 1; the value 0 has no name.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.RewardSystem
{
    [Serializable]
    public enum AwardType : byte
    {
        [XmlEnum("每日")] EVERYDAY = 1,
        [XmlEnum("一次性")] ONCE = 2
    }
}
