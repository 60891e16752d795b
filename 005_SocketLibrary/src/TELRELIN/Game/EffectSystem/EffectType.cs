using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.EffectSystem
{
    /// 魔法特效, 程式不可調整此處數值原因: Client 會根據數值讀取 Prefab
    [Serializable]
    public enum EffectType : byte
    {
        /// <summary>
        /// Values are implicit and sequential from None = 0; since the client picks prefabs by
        /// value, inserting or reordering any member shifts every later value.
        /// </summary>
        None,

        /// <summary>
        /// XML data spells each effect with its Chinese XmlEnum text, not the C# name, so editing
        /// that text breaks existing data.
        /// </summary>
        [XmlEnum("施法者播動線")] AttackerAnimation,          // 施法者播放動作
        [XmlEnum("施法者殘影")] AttackerBlur,                 // 施法者攻擊殘影
        [XmlEnum("施法者刀光")] AttackerSlash,                // 施法者播放刀光
        [XmlEnum("施法者移除刀光")] AttackerRemoveSlash,      // 施法者移除刀光
        [XmlEnum("施法者位移")] AttackerMove,                 // 施法者攻擊位移
        [XmlEnum("單體命中")] HitSingle,                      // 命中特效, 單體
        [XmlEnum("單體命中波")] HitSingleWave,                // 命中特效, 單體with波跡 (ex: 旅人A1)
        [XmlEnum("橢圓命中")] HitCircle,                      // 命中特效, 橢圓範圍
        [XmlEnum("橢圓命中波")] HitCircleWave,                // 命中特效, 橢圓範圍with波跡
        [XmlEnum("梯形命中")] HitTrap,                        // 命中特效, 梯形範圍
        [XmlEnum("梯形命中波")] HitTrapWave,                  // 命中特效, 梯形範圍with波跡
        [XmlEnum("地面座標命中")] HitPos,                     // 命中特效, 地面座標
        [XmlEnum("射出橢圓命中")] HitCircleShoot,             // 命中特效, 射出橢圓
        [XmlEnum("奇蹟之砸命中")] HitTrapChain,               // 命中特效, 奇蹟之砸
        [XmlEnum("產生物件")] CreateObject,                   // 產生物件
        [XmlEnum("產生子物件")] CreateChildObject,            // 產生子物件
        [XmlEnum("物件移除")] ObjectRemove,                   // 物件移除
        [XmlEnum("物件淡入")] ObjectFade,                     // 物件淡入
        [XmlEnum("物件縮放")] ObjectScale,                    // 物件縮放
        [XmlEnum("物件跟隨")] ObjectAttach,                   // 物件跟隨
        [XmlEnum("物件追蹤")] ObjectTrace,                    // 物件追蹤
        [XmlEnum("物件旋轉")] ObjectRotate,                   // 物件旋轉
        [XmlEnum("粒子物件熄滅")] ObjectParticlePause,        // 粒子物件熄滅
        [XmlEnum("物件移動")] ObjectMove,                     // 物件移動
        [XmlEnum("物件拖曳線")] ObjectTrail,                  // 物件拖曳線
        [XmlEnum("播放音效")] PlaySound,                      // 播放音效
        /// <summary>
        /// The debug entries still hold ordinary numbers; removing them renumbers everything after
        /// them.
        /// </summary>
        [XmlEnum("測試用座標軸")] DebugCoord,                 // 測試用座標軸
        [XmlEnum("測試用暫停")] DebugBreak,                   // 測試用暫停
        [XmlEnum("施法者閃光")] AttackerFlash,                // 施法者閃光
        [XmlEnum("受擊者閃光")] DefenderFlash,                // 受擊者閃光
        [XmlEnum("判斷觸發事件")] CondTriggerEvent,           // 判斷觸發事件
        [XmlEnum("受擊者播動線")] DefenderAnimation,          // 受擊者播放動作
        [XmlEnum("受擊者震動")] DefenderShake,                // 受擊者震動
        [XmlEnum("施法者Y位移")] AttackerYShift,              // 施法者Y位移
        [XmlEnum("受擊者Y位移")] DefenderYShift,              // 受擊者Y位移
        [XmlEnum("施法者上buff")] BuffSelf,                   // 施法者上buff
        [XmlEnum("施法者替換動線")] AttackerAnimationSwap,    // 施法者替換動作
        [XmlEnum("施法者縮放")] AttackerScale,                // 施法者縮放
        [XmlEnum("受擊者縮放")] DefenderScale,                // 受擊者縮放
        [XmlEnum("鏡頭凍結")] CameraLock,                     // 鏡頭凍結
        [XmlEnum("鏡頭解凍")] CameraUnlock,                   // 鏡頭解凍
        /// <summary>
        /// StageShock is 42. New effects belong after it, and the byte base allows values only up
        /// to 255.
        /// </summary>
        [XmlEnum("場景震動")] StageShock,                     // 場景震動
    };
}
