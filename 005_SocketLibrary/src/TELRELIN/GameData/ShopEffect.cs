using System;

namespace TELRELIN.GameData
{
    [Serializable]
    public enum ShopEffect : byte
    {
        // 現金商品(活動優惠步驟1, 活動通知步驟1)
        Give_Item = 1,              // 給予道具
        /// <summary>
        /// Values continue implicitly from Give_Item = 1, so ItemMakeGroup is 7 and zero names no
        /// effect.
        /// </summary>
        Item_Expand,                // 增加道具欄位
        Store_Expand,               // 增加倉庫欄位
        Friend_Expand,              // 增加好友欄位
        Lottery,                    // 福袋
        Package,                    // 禮盒
        ItemMakeGroup,
    };
}
