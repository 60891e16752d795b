/*
 * Keeps a character's equipment sets keyed by a byte set ID, each set holding item unique IDs per
 * slot, and turns those IDs into item objects through the ItemManagerBase given to the
 * constructor. A change mode, held as a nonzero set ID, redirects GetEquip and SetEquip to that
 * set whatever set is asked for. Everything built on GetEquip and SetEquip follows the redirect,
 * such as GetActual, SetVisual and ExcludeSlot. The ID-level lookups GetEquipID and IsContainIn
 * read the requested set directly. LoadEquipSetList replaces all sets at once, while SetEquip and
 * GetEquipsID create an empty set the first time an ID is used. CollectEquipSetAttributes sums the
 * attributes of a set's slot items, scaling support items down by SupportEquipScale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.AttribSystem;
namespace TELRELIN.Game
{
    /// <summary>
    /// 裝備父類管理器, *prefix Change* 需特別處理
    /// </summary>
    public class EquipManager
    {
        /// <summary>
        /// 輔助裝備屬性百分比
        /// </summary>
        public const float SupportEquipScale = 0.1f;

        #region Change

        /// <summary>
        /// Zero means no change mode; any other value is the set ID that GetEquip and SetEquip use
        /// in place of the one passed to them.
        /// </summary>
        private byte m_ChangeSetID;
        /// <summary>
        /// 進入換裝模式
        /// </summary>
        /// <param name="setID">要換裝的套別</param>
        public void SetChangeMode(byte setID)
        {
            // Passing 0 leaves the manager out of change mode, because IsInChangeMode only tests
            // for a nonzero ID.
            m_ChangeSetID = setID;
        }
        /// <summary>
        /// 離開換裝模式
        /// </summary>
        public void EndChangeMode()
        {
            // Resetting to 0 makes GetEquip and SetEquip honour their set ID argument again.
            m_ChangeSetID = 0;
        }
        /// <summary>
        /// 是否在換裝模式中
        /// </summary>
        /// <returns>在換裝模式中</returns>
        public bool IsInChangeMode()
        {
            return this.m_ChangeSetID != 0;
        }
        #endregion
        /// <summary>
        /// 裝備套別
        /// </summary>
        public IEnumerable<DB_EQPSET_DATA> EquipSetDatas { get { return this.m_EqpsetList.Values; } }
        /// <summary>
        /// 裝備套別
        /// </summary>
        private readonly IDictionary<byte, DB_EQPSET_DATA> m_EqpsetList = new SortedDictionary<byte, DB_EQPSET_DATA>();
        /// <summary>
        /// 裝備/物品管理器
        /// </summary>
        private readonly ItemManagerBase ItemManager;
        public readonly DB_EQUIP_SKILL_REPLACE_DATA EquipSkillReplaceData = new DB_EQUIP_SKILL_REPLACE_DATA();
        public EquipManager(ItemManagerBase items)
        {
            this.ItemManager = items;
        }
        /// <summary>
        /// 從資料庫取得并讀取
        /// </summary>
        public void LoadEquipSetList(IEnumerable<DB_EQPSET_DATA> list)
        {
            // Clearing first makes this a full replacement, so sets absent from the new list are
            // dropped; a later entry with the same cId overwrites an earlier one, and the sorted
            // dictionary keeps sets in ascending ID order for every enumeration.
            this.m_EqpsetList.Clear();
            foreach (var each in list)
            {
                this.m_EqpsetList[each.cId] = each;
            }
        }
        #region xxx
        /// <summary>
        /// 要卸下物品時，查詢是否有裝備欄位正使用此紀錄
        /// 若有，要提示玩家此物件無法被放入背包
        /// </summary>
        /// <param name="did"></param>
        /// <returns></returns>
        public bool IsContain(DB_ITEM_DATA did)
        {
            // Non-equipment items are rejected before any set is scanned.
            if (!_ITEM_EquipExpansion.IsEquipment(did.ItemData))
                return false;

            // True if any stored set lists this unique ID in any of its slots.
            return this.m_EqpsetList.Values.Any(e => e.IsContain(did.UniqID));
        }
        /// <summary>
        /// 要卸下物品時，查詢是否有指定裝備欄位正使用此記錄
        /// 若有，要提示玩家此物件無法被放入背包
        /// </summary>
        /// <param name="did">物品</param>
        /// <param name="eqpsetID">querying eqpset id</param>
        /// <returns>是否有</returns>
        public bool IsContainIn(DB_ITEM_DATA did, byte eqpsetID)
        {
            DB_EQPSET_DATA ed;
            // A missing set counts as not containing the item, and change mode is not applied
            // here, unlike GetEquip.
            return this.m_EqpsetList.TryGetValue(eqpsetID, out ed) && ed.IsContain(did.UniqID);
        }
        /// <summary>
        /// is EqupDBData equiped ?
        /// </summary>
        /// <param name="did"></param>
        /// <returns></returns>
        public bool IsEquipped(DB_ITEM_DATA did)
        {
            if (!_ITEM_EquipExpansion.IsEquipment(did.ItemData))
                return false;

            // Only set 192 is checked, the same set GetActual and SetActual address, and change
            // mode is ignored.
            return IsContainIn(did, 192);
        }
        /// <summary>
        /// 同時檢查指刻印紋章是否被裝備，\n
        /// 回傳null的物件無法CheckIn因為欄位不足。\n
        /// 不能回傳false，只能回傳null
        /// </summary>
        /// <param name="type"></param>
        public DB_ITEM_DATA[] GetSuppEquips(byte type)
        {
            // GetEquipsID creates an empty set for this ID if none exists, so this call can add an
            // entry to m_EqpsetList.
            long[] idList = this.GetEquipsID(type);

            var arrayEquipUID = new DB_ITEM_DATA[idList.Length];
            // Each entry is whatever GetItemByUniqueID returns for that slot's ID, so the result
            // always has one entry per slot ID; CollectEquipSetAttributes treats null entries as
            // empty.
            for (int i = 0; i < arrayEquipUID.Length; ++i)
                arrayEquipUID[i] = this.ItemManager.GetItemByUniqueID(idList[i]);


            return arrayEquipUID;
        }
        #endregion
        #region common

        /// <summary>
        /// 取得指定裝備欄位上的物品資料指標，不可修改值
        /// 可以用來比較此物件是否在EquipDB中(把指標的值拿去Index查)
        /// </summary>
        /// <param name="slot">插裝備的欄位</param>
        /// <returns></returns>
        public DB_ITEM_DATA GetEquip(byte eqpsetID, EquipSlot slot, int switchSet = -1)
        {
            // In change mode the caller's set ID is replaced, so for example GetVisual reads the
            // change set rather than set 255 while change mode is on.
            if (this.m_ChangeSetID != 0)
                eqpsetID = this.m_ChangeSetID;
            // An absent set gives ID 0 from GetEquipID, and that 0 is still passed to
            // GetItemByUniqueID.
            return this.ItemManager.GetItemByUniqueID(GetEquipID(eqpsetID, slot, switchSet));
        }
        /// <summary>
        /// 設定指定裝備欄位上的物品資料指標，
        /// </summary>
        /// <param name="slot">插裝備的欄位</param>
        /// <param name="did">可裝備的物品資料的指標</param>
        public void SetEquip(byte eqpsetID, EquipSlot slot, DB_ITEM_DATA did)
        {
            if (this.m_ChangeSetID != 0)
                eqpsetID = this.m_ChangeSetID;
            // Creates the set if needed; a null item clears the slot by storing 0.
            DB_EQPSET_DATA.GetOrCreate(this.m_EqpsetList, eqpsetID)[slot] = did == null ? 0 : did.UniqID;
        }
        #endregion
        public DB_EQPSET_DATA[] GetAllEqpset() { return this.m_EqpsetList.Values.ToArray(); }
        public DB_EQPSET_DATA GetEqpset(byte cId)
        {
            DB_EQPSET_DATA res;
            // Returns null when the set is absent, without creating it, unlike GetOrCreateEqpset.
            this.m_EqpsetList.TryGetValue(cId, out res);
            return res;
        }
        public DB_EQPSET_DATA GetOrCreateEqpset(byte cId) => DB_EQPSET_DATA.GetOrCreate(this.m_EqpsetList, cId);
        /// <summary>
        /// 設定欄位
        /// </summary>
        /// <param name="ded"></param>
        public void SetEqpset(DB_EQPSET_DATA ded)
        {
            // Null is ignored; otherwise the set replaces any existing one with the same cId.
            if (ded == null)
                return;
            this.m_EqpsetList[ded.cId] = ded;
        }
        /// <summary>
        /// 取得指定裝備欄位上的物品uid，先交由呼叫端ItemManager轉成指標
        /// </summary>
        /// <param name="slot">插裝備的欄位</param>
        /// <returns> equip's uniqid</returns>
        public long GetEquipID(byte eqpsetID, EquipSlot slot, int switchSet = -1)
        {
            // Stays 0 when the set is missing, which is the same value SetEquip stores for an
            // empty slot.
            long ret = 0;
            DB_EQPSET_DATA outs = null;
            if (this.m_EqpsetList.TryGetValue(eqpsetID, out outs))
            {
                // -1 reads the slot through GetEquipAtSlot; any other value is cast to byte and
                // picks the switch set explicitly.
                if (-1 == switchSet) // don't care...
                {
                    ret = outs.GetEquipAtSlot(slot);
                }
                else
                {
                    ret = outs.GetEquipAtSetSlot((byte)switchSet, slot);
                }
            }
            return ret;
        }
        /// <summary>
        /// 取得指定徽章欄位上的物品uid，先交由呼叫端ItemManager轉成指標
        /// </summary>
        /// <param name="eqpsetID">裝備套別</param>
        public long[] GetSuppEquipsID(byte eqpsetID)
        {
            DB_EQPSET_DATA ded;
            if (this.m_EqpsetList.TryGetValue(eqpsetID, out ded))
            {
                // Unlike GetEquipsID, a missing set is not created here; an empty array is
                // returned instead.
                return ded.CurrentSetItems;
            }
            return new long[0];
        }
        /// <summary>
        /// 回傳裝備欄位資料陣列
        /// </summary>
        public long[] GetEquipsID(byte eqpsetID)
        {
            // Creates the set if absent, rather than falling back to an empty array as
            // GetSuppEquipsID does.
            return DB_EQPSET_DATA.GetOrCreate(this.m_EqpsetList, eqpsetID).CurrentSetItems;
        }

        /// <summary>
        /// 取得實裝欄位
        /// </summary>
        /// <param name="slot">插裝備的欄位</param>
        /// <returns> ptr of DB_ITEM_DATA </returns>
        public DB_ITEM_DATA GetActual(EquipSlot slot, int switchSet = -1)
        {

            // Set 192 is read through GetEquip, so an active change mode overrides it.
            return this.GetEquip(192, slot, switchSet);
        }
        public void SetActual(EquipSlot slot, DB_ITEM_DATA did)
        {
            this.SetEquip(192, slot, did);
        }

        /// <summary>
        /// 取得外觀欄位
        /// </summary>
        /// <param name="slot">插裝備的欄位</param>
        /// <returns> ptr of DB_ITEM_DATA</returns>
        public DB_ITEM_DATA GetVisual(EquipSlot slot)
        {
            // Reads set 255 without a switch set (switchSet -1), also subject to change mode.
            return this.GetEquip(255, slot);
        }
        /// <summary>
        /// 設定外觀欄位
        /// </summary>
        /// <param name="slot">插裝備的欄位</param>
        /// <param name="did">可裝備的物品資料的指標</param>
        public void SetVisual(EquipSlot slot, DB_ITEM_DATA did)
        {
            this.SetEquip(255, slot, did);
        }
        /// <summary>
        /// 取得所有套別的裝備uid
        /// </summary>
        /// <returns></returns>
        public long[] GetAllEquipsID()
        {
            // Merges both switch halves of every set into one ID list, and Distinct collapses an
            // ID found in several slots or sets into a single entry.
            return
                (from set in this.m_EqpsetList.Values
                 from id in set.EquipSet1ItemIDs.Concat(set.EquipSet2ItemIDs)
                 select id)
                 .Distinct()
                 .ToArray();
        }

        /// <summary>
        /// 是否可放置到這個斜槽
        /// </summary>
        /// <param name="slot"></param>
        /// <returns> is suppSlot </returns>
        public static bool IsSupportSlot(EquipSlot slot)
        {
            // The listed main slots return false and SUPP1 to SUPP4 return true; any slot not
            // listed here, SUPP5 included, falls through to true as well.
            switch (slot)
            {
                case EquipSlot.HEAD:
                case EquipSlot.FACE:
                case EquipSlot.WEAPON:
                case EquipSlot.SHIELD:
                case EquipSlot.ARMOR:
                case EquipSlot.SUIT:
                case EquipSlot.BACK:
                case EquipSlot.BOOTS:
                case EquipSlot.DECORATION:
                case EquipSlot.RING:
                    return false;
                case EquipSlot.SUPP1:
                case EquipSlot.SUPP2:
                case EquipSlot.SUPP3:
                case EquipSlot.SUPP4:
                    return true;
            }
            return true;
        }
        /// <summary>
        /// 把10個欄位裝備的總屬性算出來
        /// </summary>
        public _ATTRIB_ CollectEquipSetAttributes(bool includeSupport, DB_EQPSET_DATA setData, byte? set = null)
        {
            var attr = new _ATTRIB_();
            // A null set yields an empty attribute total rather than failing.
            if (setData == null)
                return attr;

            Func<EquipSlot, long> getEquipItemId;
            // With no switch set, slots are read through the set's indexer; otherwise each slot is
            // read through GetEquipAtSetSlot for the given switch set.
            if (set == null)
            {
                getEquipItemId = slot => setData[slot];
            }
            else
            {
                byte _set = set.Value;
                getEquipItemId = slot => setData.GetEquipAtSetSlot(_set, slot);
            }

            Action<DB_ITEM_DATA, bool> AddEquipAttr = (item, supp) =>
            {
                // Empty slots are skipped without logging.
                if (item == null)
                {
                    return;
                }
                _ATTRIB_ equipAttr = item.EquipAttr;
                // An item without equip attributes is logged and adds nothing, so the rest of the
                // sum still completes.
                if (equipAttr == null)
                {
                    string si = "Add{0}Attr #{1}${2} attr not found!";
                    Logger.Instance.Warning(si, new object[] { (supp ? "Supp" : "Equip"), item.UniqID, item.ItemID });
                    return;
                }
                // Support items add SupportEquipScale times their attributes and main items add
                // them in full; with the 0.1 scale, 50 attack on a support item adds 5.
                attr += (supp ? equipAttr * SupportEquipScale : equipAttr);
            };
            Func<EquipSlot, DB_ITEM_DATA> getEquipItem = slot => ItemManager.GetItemByUniqueID(getEquipItemId(slot));

            // Ten main slots add full attributes, then SUPP1 to SUPP5 add scaled ones.
            AddEquipAttr(getEquipItem(EquipSlot.WEAPON), false);
            AddEquipAttr(getEquipItem(EquipSlot.SHIELD), false);
            AddEquipAttr(getEquipItem(EquipSlot.ARMOR), false);
            AddEquipAttr(getEquipItem(EquipSlot.HEAD), false);
            AddEquipAttr(getEquipItem(EquipSlot.BOOTS), false);
            AddEquipAttr(getEquipItem(EquipSlot.BACK), false);
            AddEquipAttr(getEquipItem(EquipSlot.DECORATION), false);
            AddEquipAttr(getEquipItem(EquipSlot.RING), false);
            AddEquipAttr(getEquipItem(EquipSlot.FACE), false);
            AddEquipAttr(getEquipItem(EquipSlot.SUIT), false);
            AddEquipAttr(getEquipItem(EquipSlot.SUPP1), true);
            AddEquipAttr(getEquipItem(EquipSlot.SUPP2), true);
            AddEquipAttr(getEquipItem(EquipSlot.SUPP3), true);
            AddEquipAttr(getEquipItem(EquipSlot.SUPP4), true);
            AddEquipAttr(getEquipItem(EquipSlot.SUPP5), true);
            
            // Also adds every item from sets 208 and 209 at support scale; GetSuppEquips creates
            // those sets if they are missing.
            if (includeSupport)
            {
                foreach (var item in GetSuppEquips(208))
                {
                    AddEquipAttr(item, true);
                }
                foreach (var item in GetSuppEquips(209))
                {
                    AddEquipAttr(item, true);
                }
            }

            return attr;
        }
        /// <summary>
        /// 把10個欄位裝備的總屬性算出來
        /// </summary>
        public _ATTRIB_ CollectEquipSetAttributes(bool includeSupport, byte setId, byte? set = null)
        {
            // GetEqpset returns null for an unknown setId, and the overload above turns that null
            // into an empty total.
            return this.CollectEquipSetAttributes(includeSupport, this.GetEqpset(setId), set);
        }

        public void SetChangeModeIfNot(byte eqpsetID)
        {
            // An already active change set is kept instead of being overwritten.
            if (this.IsInChangeMode() == false)
                this.SetChangeMode(eqpsetID);
        }
        public void EndChangeModeIfOn()
        {
            if (this.IsInChangeMode() == true)
                this.EndChangeMode();
        }

        private bool IsSlotExcludeByType(byte setID, DB_ITEM_DATA srcItem, EquipSlot desSlot)
        {
            // Reads through GetEquip, so change mode applies to the destination slot too.
            DB_ITEM_DATA item = this.GetEquip(setID, desSlot);
            if (item == null)
                return false;

            bool bSrcOneHand = _ITEM_EquipExpansion.IsOneHandEquip(srcItem.ItemData);
            bool bOneHand = _ITEM_EquipExpansion.IsOneHandEquip(item.ItemData);

            // Returns false only when both items are one-hand; every other pairing with an
            // occupied destination excludes that slot.
            if (bSrcOneHand && bOneHand) // 單手武器可共存
                return false;
            else
                return true;
        }
        /// <summary>
        /// Lists the slots that must be emptied to keep the item in useSlot. Only WEAPON and SHIELD
        /// check each other, and every other slot yields an empty array. For example, a
        /// non-one-hand item in WEAPON with anything in SHIELD returns [SHIELD].
        /// </summary>
        public EquipSlot[] ExcludeSlot(byte setID, EquipSlot useSlot)
        {
            var resSlot = new List<EquipSlot>();

            DB_ITEM_DATA srcItem = this.GetEquip(setID, useSlot);
            // Nothing in useSlot means there is nothing to exclude.
            if (srcItem == null)
                return resSlot.ToArray();


            switch (useSlot)
            {
                case EquipSlot.WEAPON:
                    if (this.IsSlotExcludeByType(setID, srcItem, EquipSlot.SHIELD))
                        resSlot.Add(EquipSlot.SHIELD);
                    break;
                case EquipSlot.SHIELD:
                    if (this.IsSlotExcludeByType(setID, srcItem, EquipSlot.WEAPON))
                        resSlot.Add(EquipSlot.WEAPON);
                    break;
            }


            return resSlot.ToArray();
        }
    }
}
