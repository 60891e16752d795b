/*
 * Byte-backed item sex restriction: none, female only or male only. XML uses the Chinese labels.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.ItemSystem
{
    [Serializable]
    public enum ItemSexCond : byte
    {
        [XmlEnum("無限制")] None,
        [XmlEnum("女限定")] FemaleOnly,
        [XmlEnum("男限定")] MaleOnly
    };
}
