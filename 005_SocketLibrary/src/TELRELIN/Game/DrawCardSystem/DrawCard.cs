/*
 * Byte-backed draw card kinds, written to XML under their Chinese labels.
 */
using System.Xml.Serialization;

namespace TELRELIN.Game.DrawCardSystem
{
    public enum DrawcardType : byte
    {
        [XmlEnum("道具")] Item,
        [XmlEnum("遊戲幣")] Money,
        [XmlEnum("魔晶石")] Point,
    };
}
