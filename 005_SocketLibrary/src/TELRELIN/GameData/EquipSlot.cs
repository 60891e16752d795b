using System;
using System.Xml.Serialization;

namespace TELRELIN.GameData
{
    // 角色裝備部位
    [Serializable]
    public enum EquipSlot : byte
    {
        HEAD = 0,               // 頭
        FACE,                   // 臉
        WEAPON,                 // 武器
        SHIELD,                 // 盾
        ARMOR,                  // 衣服
        SUIT,                   // 套裝
        BACK,                   // 背部
        BOOTS,                  // 鞋
        DECORATION,             // 飾品
        SUPP1,                  // 戒指 1
        SUPP2,                  // 戒指 2
        SUPP3,                  // 戒指 3
        SUPP4,                  // 戒指 4
        SUPP5,                  // 戒指 5
        RING,                   // 戒指 6
        /// <summary>
        /// MAX is 15, a count of the real slots HEAD through RING, not a slot itself. New slots go
        /// before it so it stays equal to the count.
        /// </summary>
        MAX
    }
}
