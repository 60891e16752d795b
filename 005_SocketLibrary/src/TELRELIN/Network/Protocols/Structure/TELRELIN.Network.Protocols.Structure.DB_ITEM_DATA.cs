/*
 * Extension methods that list the buff ids of a DB_ITEM_DATA. GetAllInRankBaseBuffs looks up the
 * item's setting and passes it with cRank to _ITEM_EquipExpansion. GetAllBuffs then maps each of
 * those ids through _BUFF_.GetUpgradeBuffId with the given upgradeTick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.Structure
{
    public static class DB_ITEM_DATAEquipExpansion
    {
        public static IEnumerable<UInt32> GetAllInRankBaseBuffs(this DB_ITEM_DATA data)
        {
            _ITEM_ setting = data.ItemData;
            // A missing setting is logged and gives an empty sequence instead of throwing, so
            // GetAllBuffs also yields nothing.
            if (setting == null)
            {
                Logger.Instance.Warning(
                                            "GetAllInRankBaseBuffs item#{0} setting#{1} not found.",
                                            data.UniqID,
                                            data.ItemID);

                return Enumerable.Empty<uint>();
            }

            return _ITEM_EquipExpansion.GetAllInRankBaseBuffIds(
                                                        setting,
                                                        data.cRank);
        }
        public static IEnumerable<UInt32> GetAllBuffs(this DB_ITEM_DATA item, Int32 upgradeTick)
        {
            // Select is deferred, so the ids are only mapped when the caller enumerates the
            // result.
            return item.GetAllInRankBaseBuffs().Select(id => _BUFF_.GetUpgradeBuffId(id, upgradeTick));
        }
    }
}
