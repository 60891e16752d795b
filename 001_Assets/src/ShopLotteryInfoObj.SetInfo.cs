/*
 * Fills equipment attribute rows in index order from max HP to critical rate, passing indices from
 * max HP rate onward as rates. It stops when SetText returns false and returns the count.
 */
using TELRELIN.GameData;

public partial class ShopLotteryInfoObj
{
    /// <summary>
    /// 按屬性編號順序填寫裝備屬性 (倍率屬性以%顯示)，回傳已填的行數
    /// </summary>
    int SetInfo()
    {
        int counter = 0;
        for (var index = _ATTRIB_.Index.MAX_HP; index <= _ATTRIB_.Index.CRITICAL_RATE; index++)
        {
            if (!SetText(index, index >= _ATTRIB_.Index.MAX_HP_RATE, ref counter))
            {
                break;
            }
        }
        return counter;
    }
}
