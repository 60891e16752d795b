/*
 * Lists character races as byte values. Members with XmlEnum use their Chinese label in XML, while
 * None and Player use their own member names.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.CharacterSystem
{
    [Serializable]
    public enum CharacterRace : byte
    {
        None,
        [XmlEnum("人型")] Human,
        [XmlEnum("動物")] Animal,
        [XmlEnum("植物")] Plant,
        [XmlEnum("水棲")] Aquatic,
        [XmlEnum("蟲族")] Insect,
        [XmlEnum("精靈")] Elf,
        [XmlEnum("惡魔")] Devil,
        [XmlEnum("神族")] Gods,
        [XmlEnum("神秘")] Mystic,
        Player,
    };
}
