/*
 * Byte-backed sex restriction without XmlEnum, so XML uses the member names.
 */
using System;

namespace TELRELIN.GameData
{
    [Serializable]
    public enum SexCond : byte
    {
        None,
        FemaleOnly,
        MaleOnly
    };
}
