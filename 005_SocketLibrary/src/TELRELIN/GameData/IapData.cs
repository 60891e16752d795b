/*
 * Declares ShopPaid as a byte-backed enum whose values run from 0 to 3 in declaration order.
 */
namespace TELRELIN.GameData
{
    public enum ShopPaid : byte
    {
        ShopPoint = 0,
        InGameMoney,
        ShopPointNotFreeOnly,
        CostItem,
    };

}
