/*
 * Represents one owned item instance (unique id, definition id, owner, count, flag bits, rank and
 * a free-form custom string) and serializes it to a binary layout and a comma-separated text form
 * with matching field orders. On top of the stored fields it resolves the item definition (_ITEM_)
 * from ItemID and keeps it in a private field. It also derives equipment attributes from the rank
 * and the equipment reinforce value, and computes reinforce experience, reinforce cost and break
 * cost from the definition's base values. The static CreateItem overloads all lead into one
 * factory that fills a new instance from a definition.
 */
using System;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using Utility = TELRELIN.Utilities.Utility;
namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_ITEM_DATA : ProtocolBase
    {
        public DB_ITEM_DATA()
        {
            this.ID = ProtocolID.DB_ITEM_DATA;
        }

        public static DB_ITEM_DATA Load(byte[] d)
        {
            DB_ITEM_DATA ret = new DB_ITEM_DATA();
            ret.Unpack(d);
            return ret;
        }
        public static DB_ITEM_DATA Load(string d)
        {
            DB_ITEM_DATA ret = new DB_ITEM_DATA();
            ret.Parse(d);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker binaryPacker = new BinaryPacker();
            // The ID comes first only when packID is set, and DefaultUnpack must use the same
            // flag.
            if (packID)
                binaryPacker.PackU32((uint)this.ID);
            this.PackMembers(ref binaryPacker);
            return binaryPacker.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // After the base members the layout is an 8-byte UniqID, a 4-byte ItemID, an 8-byte
            // PlayerID, two 4-byte ints, one rank byte and then the custom string; UnpackMembers
            // reads them in this order.
            p.Pack_int64(this.UniqID);
            p.Pack_uint32(this.ItemID);
            p.Pack_int64(this.PlayerID);
            p.Pack_int32(this.nCount);
            p.Pack_int32(this.nFlag);
            p.Pack_byte(this.cRank);
            p.Pack_string(this.pCustom);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker binaryUnpacker = new BinaryUnpacker(d);
            if (unpackID)
                this.ID = (ProtocolID)(binaryUnpacker.GetU32());
            this.UnpackMembers(ref binaryUnpacker);
            // The return value is the unpacker's position after the custom string, the total bytes
            // read.
            return binaryUnpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.UniqID = (u.Get_int64());
            this.ItemID = (u.Get_uint32());
            this.PlayerID = (u.Get_int64());
            this.nCount = (u.Get_int32());
            this.nFlag = (u.Get_int32());
            this.cRank = (u.Get_byte());
            this.pCustom = (u.Get_string());
        }

        public override string DefaultToString()
        {
            System.Text.StringBuilder stringBuilder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (stringBuilder.Length > 0)
            {
                stringBuilder.Insert(0, '{').Append("},");
            }
            // Numeric fields print in hex, and negative ints such as nCount -1 print in two's
            // complement as ffffffff.
            stringBuilder.AppendFormat("{0:x}", this.UniqID).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.ItemID).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.PlayerID).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.nCount).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.nFlag).Append(',');
            stringBuilder.AppendFormat("{0:x}", this.cRank).Append(',');
            // pCustom is appended as is, not hex-formatted, so whatever characters it holds appear
            // in the text unchanged.
            stringBuilder.Append(this.pCustom).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(stringBuilder);
        }

        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // p advances past braced base-class text only when the base parse succeeds and
                // "}," is found.
                if (p[0] == '{')
                {
                    string text = p.Substring(1);
                    if (base.DefaultParse(ref text))
                    {
                        int num = text.IndexOf("},", StringComparison.Ordinal);
                        if (num >= 0)
                        {
                            p = text.Substring(num + 2);
                        }
                    }
                }
                // Fields are read in the order DefaultToString writes them, and the first failure
                // returns false with earlier fields already set.
                if (!ProtocolBase.ParseLong(ref p, ref this.UniqID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseUInt(ref p, ref this.ItemID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseLong(ref p, ref this.PlayerID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.nCount))
                {
                    return false;
                }
                if (!ProtocolBase.ParseInt(ref p, ref this.nFlag))
                {
                    return false;
                }
                if (!ProtocolBase.ParseByte(ref p, ref this.cRank))
                {
                    return false;
                }
                if (!ProtocolBase.ParseString(ref p, ref this.pCustom))
                {
                    return false;
                }
            }
            // A null or empty input is accepted without changes.
            return true;
        }

        public ItemRank Rank
        {
            get
            {
                // This is a plain cast, so rank bytes with no matching ItemRank member still
                // convert without error.
                return (ItemRank)this.cRank;
            }
            set
            {
                this.cRank = (byte)value;
            }
        }

        public _ITEM_ ItemData
        {
            get
            {
                // Passes the cached definition and ItemID, with the cache field by ref so that a
                // looked-up definition can be stored for later reads.
                return Verification.EnsureAvailable<uint, _ITEM_>(this.itemdata, this.ItemID, ref this.itemdata);
            }
        }

        public ItemType ItemType
        {
            get
            {
                _ITEM_ item_ = this.ItemData;
                // When no definition is found for ItemID the result is ItemType.None, not an
                // exception.
                if (item_ == null)
                {
                    return ItemType.None;
                }
                return item_.type;
            }
        }

        public bool EquipAttrCache
        {
            // While this is false, every EquipAttr read recomputes the attributes.
            get
            {
                return this.bEquipAttrCache;
            }
            set
            {
                this.bEquipAttrCache = value;
            }
        }

        public _ATTRIB_ EquipAttr
        {
            get
            {
                // The stored attributes are reused only when caching is on and a value exists; a
                // null result is never reused, so a missing equipment record is loaded again on
                // each read.
                if (this.bEquipAttrCache && this.equipAttr != null)
                {
                    return this.equipAttr;
                }
                DB_EQUIP_ITEM_DATA db_EQUIP_ITEM_DATA = DB_EQUIP_ITEM_DATA.Load(this);
                // The result is stored even while caching is off, so turning caching on later
                // returns the last value computed. The value is null when no equipment record
                // loads.
                return this.equipAttr = ((db_EQUIP_ITEM_DATA == null) ? null : _ITEM_EquipExpansion.GetRankAttrInReinforce(this.ItemData, this.Rank, db_EQUIP_ITEM_DATA.reinforce));
            }
        }

        public bool IsLocked
        {
            get
            {
                // Lock state lives in the FLAG_LOCK bit (1) of nFlag and InBox in FLAG_IN_BOX
                // (64); nFlag is still packed and printed as one whole int.
                return Utility.IsFlagSet(this.nFlag, FLAG_LOCK);
            }
            set
            {
                Utility.SetFlag(ref this.nFlag, FLAG_LOCK, value);
            }
        }

        public bool InBox
        {
            get
            {
                return Utility.IsFlagSet(this.nFlag, FLAG_IN_BOX);
            }
            set
            {
                Utility.SetFlag(ref this.nFlag, FLAG_IN_BOX, value);
            }
        }

        public void ResetItemData(uint newID)
        {
            // The cached definition is cleared before the id changes, so the definition for the
            // old id is not handed to ItemData's lookup for the new one.
            this.itemdata = null;
            this.ItemID = newID;
        }

        public long GetReinforceExpGain()
        {
            // Rank plus one is cast to byte, so rank 2 gives 3 and rank 255 wraps to 0.
            byte b = (byte)(this.cRank + 1);
            if (_ITEM_EquipExpansion.IsEquipment(this.ItemData))
            {
                DB_EQUIP_ITEM_DATA equip = DB_EQUIP_ITEM_DATA.Load(this);
                // Equipment without an equipment record gains nothing.
                if (equip == null)
                {
                    return 0L;
                }
                // For example, if GetExp(3) is 5, MergeEXPBase is 20 and reinforce is 4, the gain
                // is 5 × 20 + 4 × 10 = 140.
                return _EXP_.g_EquipReinforceEXPRate.GetExp(b) * this.ItemData.MergeEXPBase + equip.reinforce * 10;
            }
            // Reinforce stones use their own rate table and add no reinforce term; any other item
            // type gives 0.
            if (this.ItemData.type == ItemType.Reinforce)
            {
                return _EXP_.g_ReinforceStoneReinforceEXPRate.GetExp(b) * this.ItemData.MergeEXPBase;
            }
            return 0L;
        }

        public long GetReinforceMoneyCost()
        {
            if (_ITEM_EquipExpansion.IsEquipment(this.ItemData))
            {
                DB_EQUIP_ITEM_DATA equip = DB_EQUIP_ITEM_DATA.Load(this);
                if (equip == null)
                {
                    return 0L;
                }
                // Here cRank + 1 is an int, not a byte, so it does not wrap. Rank 0 with
                // MergeCostBase 100 and reinforce 3 costs 1 × 100 + 30 = 130.
                return (this.cRank + 1) * this.ItemData.MergeCostBase + equip.reinforce * 10;
            }
            if (this.ItemData.type == ItemType.Reinforce)
            {
                // Reinforce stones cost their flat MergeCostBase whatever their rank.
                return this.ItemData.MergeCostBase;
            }
            return 0L;
        }

        public long GetBreakMoneyCost()
        {
            // Looks up the per-rank percentage, scales BreakCostBase by it and truncates toward
            // zero to int. A rate of 150 with a base of 1001 gives 1501.5, which becomes 1501.
            return (int)(_EXP_.EquipStateRankupGainRate100[(ItemRank)this.cRank] / 100f * this.ItemData.BreakCostBase);
        }

        public static DB_ITEM_DATA CreateItem(uint item, long loginID, ItemRank rank = ItemRank.N)
        {
            _ITEM_ item2 = _ITEM_.GetData(item);
            // An unknown item id returns null instead of an item.
            if (item2 == null)
            {
                return null;
            }
            return DB_ITEM_DATA.CreateItem(item2, loginID, rank);
        }

        public static DB_ITEM_DATA CreateItem(uint item, long loginID, byte rank)
        {
            _ITEM_ item2 = _ITEM_.GetData(item);
            if (item2 == null)
            {
                return null;
            }
            return DB_ITEM_DATA.CreateItem(item2, loginID, rank);
        }

        public static DB_ITEM_DATA CreateItem(_ITEM_ itemdata, long loginID, ItemRank rank = ItemRank.N)
        {
            // The enum overloads cast the rank and end in the byte overload, the only place an
            // instance is filled.
            return DB_ITEM_DATA.CreateItem(itemdata, loginID, (byte)rank);
        }

        public static DB_ITEM_DATA CreateItem(_ITEM_ itemdata, long loginID, byte rank)
        {
            // A null definition gives a null item.
            if (itemdata == null)
            {
                return null;
            }
            // A new item starts with count 1, no flag bits, an empty custom string and its
            // definition already cached, so ItemData needs no lookup. UniqID comes from
            // Utility.BigTime().
            return new DB_ITEM_DATA
            {
                UniqID = Utility.BigTime(),
                cRank = rank,
                PlayerID = loginID,
                ItemID = itemdata.id,
                nFlag = 0,
                nCount = 1,
                itemdata = itemdata
            };
        }

        /// <summary>
        /// These are bit masks within nFlag: 1 is bit 0 and 64 is bit 6.
        /// </summary>
        public const byte FLAG_LOCK = 1;

        public const byte FLAG_IN_BOX = 64;

        public long UniqID;

        public uint ItemID;

        public long PlayerID;

        public int nCount;

        public int nFlag;

        public byte cRank;

        public string pCustom = string.Empty;

        /// <summary>
        /// Cache behind ItemData; CreateItem fills it and ResetItemData clears it.
        /// </summary>
        private _ITEM_ itemdata;

        private bool bEquipAttrCache;

        /// <summary>
        /// The last EquipAttr result, which may be null.
        /// </summary>
        private _ATTRIB_ equipAttr;
    }
}
