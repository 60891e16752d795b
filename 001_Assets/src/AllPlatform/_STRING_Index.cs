namespace TELRELIN.GameData
{
    /// <summary>
    /// 商店抽獎畫面用的字串編號 (string.xml 的 id; ATTRIB + _ATTRIB_.Index 為各屬性名)
    /// </summary>
    public enum _STRING_Index : uint
    {
        GACHA_TITLE = 9000,
        DMD = 9001,
        SHOP_POINT = 9002,
        ARENA_COIN = 9003,
        COST = 9004,
        REMAIN = 9005,
        SHOP_DRAW_ONCE_YESNO = 9006,
        YEAR = 9007,
        MONTH = 9008,
        DAY = 9009,
        ATTRIB = 9010,
    }
}
