/*
 * Byte-backed shop discount kind, where None (value 0) means the regular price.
 */
using System;

namespace TELRELIN.GameData
{
    [Serializable]
    public enum ShopDiscount : byte
    {
        None,                   // 原價
        FirstTimes,             // 一次限定
        DailyFirstTimes,        // 每日一次限定
    };
}
