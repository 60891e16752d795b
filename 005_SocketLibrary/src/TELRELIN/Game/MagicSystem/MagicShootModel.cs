/*
 * Shot shape of a magic, either square or circle, stored as byte 0 or 1.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.MagicSystem
{
    /// 發射類型
    [Serializable]
    public enum MagicShootModel : byte
    {
        [XmlEnum("方")] Square = 0,
        [XmlEnum("圓")] Circle = 1
    };
}
