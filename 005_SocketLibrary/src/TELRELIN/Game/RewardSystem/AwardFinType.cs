/*
 * Reward completion kinds numbered from 1, so the default value 0 matches no member.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.RewardSystem
{
    [Serializable]
    public enum AwardFinType : byte
    {
        [XmlEnum("累積登入")] LOGIN_COUNT = 1,
        [XmlEnum("連續登入")] KEEP_LOGIN = 2
    }
}
