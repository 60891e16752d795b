/*
 * Byte-backed item ranks from N up to GR. A bare XmlEnum keeps each member name as its XML text.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.ItemSystem
{
    [Serializable]
    public enum ItemRank : byte
    {
        [XmlEnum] N,
        [XmlEnum] R,
        [XmlEnum] SR,
        [XmlEnum] UR,
        [XmlEnum] GR
    };
}
