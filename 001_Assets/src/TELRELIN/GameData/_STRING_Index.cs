namespace TELRELIN.GameData
{
    /// <summary>
    /// 商店抽獎畫面用的字串編號 (string.xml 的 id; ATTRIB + _ATTRIB_.Index 為各屬性名)
    /// </summary>
    public enum _STRING_Index : uint
    {
        GACHA_TITLE = 4801,
        DMD = 5517,
        SHOP_POINT = 4810,
        ARENA_COIN = 4840,
        COST = 4817,
        REMAIN = 4818,
        SHOP_DRAW_ONCE_YESNO = 4834,
        YEAR = 218,
        MONTH = 219,
        DAY = 220,
        /// <summary>
        /// This is a base id: attribute names are ATTRIB plus the index, so index 2 gives 3702.
        /// </summary>
        ATTRIB = 3700,
    }
}
