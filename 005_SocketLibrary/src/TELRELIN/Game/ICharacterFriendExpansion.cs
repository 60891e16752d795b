/*
 * Computes a character's friend cap as the default of 100, plus its extension, plus what
 * ItemManagerBase.CountShopValue counts for value 3 in its shop records; an extension of 20 and a
 * shop value of 30 give 150.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Collections.Generic;

namespace TELRELIN.Game
{
    public static class ICharacterFriendExpansion
    {
        public static uint GetFriendLimit(uint friendLimitEx, IEnumerable<DB_SHOP_RECORD> shopRecords)
        {
            return FriendManagerBase.DefaultFriendLimit
                + friendLimitEx + ItemManagerBase.CountShopValue(shopRecords, /*EXTEND_FRIEND*/3);
        }

        public static uint GetFriendLimit(this ICharacter character)
        {
            return GetFriendLimit(character.FriendsBase.m_FriendLimitEx, character.ItemsBase.ShopRecords);
        }
    }
}
