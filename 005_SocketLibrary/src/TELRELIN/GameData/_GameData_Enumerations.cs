/*
 * Enumerations for stage kinds, element kinds and element relations; StageType and AGOS_ELEMENT
 * are byte-backed and run from 0 without gaps.
 */
using TELRELIN.Game;

namespace TELRELIN.GameData
{
    public enum StageType : byte
    {
        CITY = 0,
        FIELD = 1,
        DUNGEON = 2,
        PERSONAL_STAGE = 3,
        GROUP_STAGE = 4,
        GUILD_STAGE = 5,
    }
    public enum AGOS_ELEMENT:byte
    {
        Non = 0,
        LAND,//土
        AQUA,//水
        FIRE,//火
        WIND,//風
        LIGHT,//光
        DARK,//暗
    }
    /// <summary>
    /// Because None is 0, default(ElementRelation) is None.
    /// </summary>
    public enum ElementRelation
    {
        None = 0,
        Weak,
        Guard
    }
}
