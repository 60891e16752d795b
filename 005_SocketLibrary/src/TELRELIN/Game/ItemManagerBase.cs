/*
 * Keeps a character's items, shop purchase records and item cooldowns in memory. Bag and box items
 * share one dictionary and are told apart by InBox, and stacks with a count of zero or less are
 * hidden from both views. Slot limits are the 300 default plus a bonus from shop purchases: shop
 * id 1 extends the bag and shop id 2 extends the box. Shop records are replaced wholesale by
 * LoadShopRecord or added one at a time by GetOrCreateShopRecordBySettingID. CharacterShopEx
 * prices a purchase with the record's discounts, or at full price when there is no record.
 */
using TELRELIN.GameData;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Network.Protocols.Structure;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.Game
{
    public abstract class ItemManagerBase
    {
        /// <summary>
        /// Keyed by item unique id. The bag and box views below filter this one map.
        /// </summary>
        protected readonly IDictionary<long, DB_ITEM_DATA> m_Items = new Dictionary<long, DB_ITEM_DATA>();
        protected readonly IDictionary<uint, DB_SHOP_RECORD> m_ShopRecords = new SortedList<uint, DB_SHOP_RECORD>();
        protected readonly SortedList<uint, DB_COOLDOWN_DATA> m_CooldownItems = new SortedList<uint, DB_COOLDOWN_DATA>();

        protected ItemManagerBase()
        {
        }

        public const uint DefaultBagLimit = 300u;

        public const uint DefaultBoxLimit = 300u;
        public const uint ItemsTransportLimit = 1000u;

        public int Count
        {
            get { return m_Items.Count; }
        }

        public IEnumerable<DB_ITEM_DATA> BagItems
        {
            get
            {
                return m_Items.Values.Where(i => !i.InBox && i.nCount > 0);
            }
        }

        public IEnumerable<DB_ITEM_DATA> BoxItems
        {
            get
            {
                return m_Items.Values.Where(i => i.InBox && i.nCount > 0);
            }
        }

        public IEnumerable<DB_SHOP_RECORD> ShopRecords
        {
            get { return m_ShopRecords.Values; }
        }

        public System.DateTime GetFirstShopSeeTime(uint shopId)
        {
            DB_SHOP_RECORD record;
            if (m_ShopRecords.TryGetValue(shopId, out record))
                return new System.DateTime(record.FirstSeeTime);
            else
                return System.DateTime.MinValue;
        }

        /// <summary>
        /// 计算道具栏、仓库栏增加库存的道具种类数
        /// 具体的道具种类在_SHOP_表的Value中进行配置
        /// </summary>
        public static uint CountShopValue(IEnumerable<DB_SHOP_RECORD> records, uint shopID)
        {
            uint quantity = 0;
            // Only the first matching record whose _SHOP_ entry exists counts, giving EffectValue
            // times TotalCounter, for example 10 × 3 = 30 extra slots. Matches with a missing
            // entry are logged and skipped, and 0 is returned when nothing matches.
            foreach (var record in records)
            {
                if (record == null || record.uShopID != shopID)
                    continue;

                var shop = _SHOP_.GetData(record.uShopID);
                if (shop != null)
                {
                    quantity = shop.EffectValue * record.TotalCounter;
                    break;
                }
                else
                    Logger.Instance.Error("Load _SHOP_#{0} is null", record.uShopID);
            }
            return quantity;
        }

        /// <summary>
        /// 获取道具栏剩余插槽数
        /// </summary>
        public uint GetBagItemRemainderSlot()
        {
            uint occupied = 0;
            foreach (var i in BagItems)
            {
                uint stackCount = i.ItemData.GetStackCount();
                uint itemCount = (uint)i.nCount;
                // Stackable items occupy count divided by stack size, rounded up: 7 items with a
                // stack size of 5 need (7 + 4) / 5 = 2 slots. Non-stackable entries take one slot
                // each, whatever their count.
                if (stackCount > 1)
                    occupied += (itemCount + stackCount - 1) / stackCount;
                else if (itemCount > 0)
                    occupied += 1;
            }
            return GetBagItemSlotLimit() - occupied;
        }

        /// <summary>
        /// 道具栏道具插槽数
        /// </summary>
        public uint GetBagItemSlotLimit()
        {
            // The bag limit adds shop id 1's bonus to the default, for example 300 + 30 = 330. The
            // box limit below uses shop id 2 the same way.
            return DefaultBagLimit + CountShopValue(m_ShopRecords.Values, 1);
        }

        /// <summary>
        /// 仓库道具插槽数
        /// </summary>
        public uint GetBoxItemSlotLimit()
        {
            return DefaultBoxLimit + CountShopValue(m_ShopRecords.Values, 2);
        }

        public ItemType GetItemTypeByUid(long uid)
        {
            DB_ITEM_DATA item = GetItemByUniqueID(uid);
            return  item != null ? item.ItemType : ItemType.None;
        }

        public bool AtCooldown(uint itemSettingID)
        {
            DB_COOLDOWN_DATA cd;
            // An item is cooling down only if it has a record and that record's expiry is later
            // than local DateTime.Now. Records are keyed by item setting id.
            return m_CooldownItems.TryGetValue(itemSettingID, out cd) &&
                (cd.expire > System.DateTime.Now);
        }
        #region search apis

        public DB_ITEM_DATA GetItemByUniqueID(long uniqueID)
        {
            DB_ITEM_DATA data;
            m_Items.TryGetValue(uniqueID, out data);
            return data;
        }

        public DB_ITEM_DATA GetBagItemByUniqueID(long uniqueID)
        {
            DB_ITEM_DATA data = GetItemByUniqueID(uniqueID);
            // Boxed items are reported as null, so callers such as the hotkey builder see only bag
            // items.
            return data != null && !data.InBox ? data : null;
        }
        public IEnumerable<DB_ITEM_DATA> GetBagItemsBySettingID(uint settingID)
        {
            return BagItems.Where(i => i.ItemID == settingID);
        }

        public int CountBagItemsBySettingID(uint settingID)
        {
            return BagItems.Where(i => (i.nCount > 0 && i.ItemID == settingID)).Select(i => i.nCount).Sum();
        }

        #endregion

        #region Shop
        public void LoadShopRecord(IEnumerable<DB_SHOP_RECORD> records)
        {
            m_ShopRecords.Clear();
            foreach (var record in records)
                m_ShopRecords[record.uShopID] = record;
        }

        public DB_SHOP_RECORD GetShopRecordBySettingID(uint settingID)
        {
            DB_SHOP_RECORD record;
            m_ShopRecords.TryGetValue(settingID, out record);
            return record;
        }

        public DB_SHOP_RECORD GetOrCreateShopRecordBySettingID(uint settingID)
        {
            DB_SHOP_RECORD record;
            if (m_ShopRecords.TryGetValue(settingID, out record))
                return record;
            else
                return m_ShopRecords[settingID] = new DB_SHOP_RECORD { uShopID = settingID };

        }
        #endregion
    }

    public static class CharacterShopEx
    {
        public static uint SumShopDiscountsPrice(DB_SHOP_RECORD record, System.DateTime serverTime, _SHOP_ shop, uint count)
        {
            // Without a purchase record, the plain price GetPrice(false) is multiplied by count.
            // Otherwise the record applies its own discounts for the given server time.
            if (record == null)
                return shop.GetPrice(false) * count;
            else
                return record.SumShopDiscountsPrice(serverTime, shop, count);
        }

        public static uint SumShopDiscountsPrice(this ICharacter character, System.DateTime serverTime, _SHOP_ shop, uint count)
        {
            // The record is looked up by the shop's id, so a shop never bought from falls back to
            // the undiscounted price.
            return SumShopDiscountsPrice(character.ItemsBase.GetShopRecordBySettingID(shop.id), serverTime, shop, count);
        }
    }
}
