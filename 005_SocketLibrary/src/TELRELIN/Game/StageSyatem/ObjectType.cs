/*
 * Stage object kinds, backed by int rather than byte like the nearby enums, and numbered 0 to 7 in
 * order.
 */
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.StageSyatem
{
    [Serializable]
    public enum ObjectType
    {
        /// <summary>
        /// PLAYER, MONSTER and PET have no XmlEnum, so XML writes them under their member names.
        /// </summary>
        PLAYER,                             // 玩家
        MONSTER,                            // 怪物
        PET,                                // 寵物
        [XmlEnum("對話物件")] TALKABLE,     // 對話物件
        [XmlEnum("碰撞物件")] COLLIDER,     // 碰撞物件
        [XmlEnum("計時物件")] TIMER,        // 計時物件
        [XmlEnum("產生器")] GEN,            // 產生器
        [XmlEnum("位置物件")] OBJ           // 純位置物件
    };
}
