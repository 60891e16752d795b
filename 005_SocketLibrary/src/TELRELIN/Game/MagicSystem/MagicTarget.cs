/*
 * Byte-backed magic targets, with explicit values 0 to 5 for the members mapped to XML.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.MagicSystem
{
    /// 魔法目標
    [Serializable]
    public enum MagicTarget : byte
    {
        [XmlEnum("被動")] PASSIVE = 0,
        [XmlEnum("自己")] SELF = 1,
        [XmlEnum("地面")] POS = 2,
        [XmlEnum("敵方")] ENEMY = 3,
        [XmlEnum("我方")] FRIEND = 4,
        [XmlEnum("隊友")] PARTNER = 5,
        /// <summary>
        /// CHARACTER and MISSILE have no XmlEnum and take the implicit values 6 and 7 after PARTNER
        /// = 5.
        /// </summary>
        CHARACTER,
        MISSILE,
    };
}
