using System;

namespace TELRELIN.GameData
{
    /// 魔法類型
    [Serializable]
    public enum MagicRule : int
    {
        NONE = 0,
        DAMAGE = 1,                     // 魔攻
        MODIFY = 2,                     // 修正
        ADD_HP = 3,                     // 加血
        ADD_MP = 4,                     // 加MP
        BUFF = 5,                       // 狀態
        BUMP = 6,                       // 震飛
        REVENGE = 7,                    // 挑釁
        SUMMON = 8,                     // 召喚
        CATCH = 9,                      // 吸物
        CLEAR = 10,                     // 淨化
        TELEPORT = 11,                  // 瞬間移動(閃光一閃)
        [Obsolete("Function removed")]
        Toggle = 12,                    // 持續型 (撿劍)
        FixedDamage = 13,               // 固定魔攻
        NUM = 14,
        /// <summary>
        /// ForceHit takes 15 and TARGET_NONE takes 16 because they follow NUM implicitly, so a
        /// range check against NUM leaves them out.
        /// </summary>
        ForceHit,                       // 必中
        TARGET_NONE,                    // 非敵方目標（不自動鎖定最近的敵人）
    };
}
