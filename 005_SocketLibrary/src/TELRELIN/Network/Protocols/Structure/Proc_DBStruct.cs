/*
 * Holds two records in the same pack and text pattern as the other protocol structures: a buff
 * entry and an item's HP and MP capacities. DB_BUFF_DATA stores a uint table key and an expiry
 * value. It exposes BuffData through Verification.EnsureAvailable, backed by a cached field that
 * neither form carries. DB_CAPACITY_ITEM_DATA can also be built from a DB_ITEM_DATA. It prefers
 * values parsed from the item's pCustom text and otherwise takes the first two uParam entries of
 * the item's data.
 */
namespace TELRELIN.Network.Protocols.Structure
{
    using TELRELIN.Game.ItemSystem;
    using TELRELIN.GameData;
    using System;
    using System.Text;

    [Protocol]
    public class DB_BUFF_DATA : ProtocolBase
    {
        /// <summary>
        /// Cache behind BuffData. It is not written by PackMembers or DefaultToString and is not
        /// read back, so only buff and expire travel in either form.
        /// </summary>
        protected _BUFF_ m_BuffData;
        [Variable(0, "buff表的ID")]
        public uint buff;
        [Variable(1, "过期时间")]
        public long expire;

        public DB_BUFF_DATA()
        {
            base.ID = ProtocolID.DB_BUFF_DATA;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int index = str.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        // Skips the base part and its closing "}," so parsing continues with this
                        // class's own fields.
                        p = str.Substring(index + 2);
                    }
                }
            }
            // Parses buff as a uint and expire as a long, in the order DefaultToString writes
            // them.
            if (!ParseUInt(ref p, ref this.buff))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.expire))
            {
                return false;
            }
            return true;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker member = new BinaryPacker();
            if (packID)
            {
                member.PackU32((uint) base.ID);
            }
            this.PackMembers(ref member);
            return member.GetBuffer();
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker member = new BinaryUnpacker(d);
            if (unpackID)
            {
                base.ID = (ProtocolID) member.GetU32();
            }
            this.UnpackMembers(ref member);
            return member.Index;
        }

        public override string DefaultToString()
        {
            // 0x80 is the builder's starting capacity of 128, and the builder is handed back
            // through GetStringAndRelease.
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }
            sb.AppendFormat("{0:x}", this.buff).Append(',');
            sb.AppendFormat("{0:x}", this.expire).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public static DB_BUFF_DATA Load(byte[] d)
        {
            DB_BUFF_DATA data = new DB_BUFF_DATA();
            data.Unpack(d);
            return data;
        }

        public static DB_BUFF_DATA Load(string s)
        {
            DB_BUFF_DATA data = new DB_BUFF_DATA();
            data.Parse(s);
            return data;
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Writes buff as an unsigned 32-bit value and expire as a 64-bit value, in the order
            // UnpackMembers reads them.
            p.Pack_uint32(this.buff);
            p.Pack_int64(this.expire);
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.buff = u.Get_uint32();
            this.expire = u.Get_int64();
        }

        public _BUFF_ BuffData
        {
            // Passes the cached value, the key buff and the cache field by reference, so
            // EnsureAvailable can store its result in m_BuffData for later reads.
            get { return Verification.EnsureAvailable<uint, _BUFF_>(this.m_BuffData, this.buff, ref this.m_BuffData); }
        }
    }

    //背包容量道具
    [Protocol]
    public class DB_CAPACITY_ITEM_DATA : ProtocolBase
    {
        // Methods
        public DB_CAPACITY_ITEM_DATA()
        {
            this.ID = ProtocolID.DB_CAPACITY_ITEM_DATA;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                string str = p.Substring(1);
                if (base.DefaultParse(ref str))
                {
                    int index = str.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = str.Substring(index + 2);
                    }
                }
            }
            // hp_capacity comes before mp_capacity, matching DefaultToString and the binary order.
            if (!ParseInt(ref p, ref this.hp_capacity))
            {
                return false;
            }
            if (!ParseInt(ref p, ref this.mp_capacity))
            {
                return false;
            }
            return true;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker member = new BinaryPacker();
            if (packID)
            {
                member.PackU32((uint)this.ID);
            }
            this.PackMembers(ref member);
            return member.GetBuffer();
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker member = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)member.GetU32();
            }
            this.UnpackMembers(ref member);
            return member.Index;
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }
            sb.AppendFormat("{0:x}", this.hp_capacity).Append(',');
            sb.AppendFormat("{0:x}", this.mp_capacity).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Returns null for any item whose ItemData.type is not ItemType.Capacity, so callers must
        /// check the result.
        /// </summary>
        public static DB_CAPACITY_ITEM_DATA Load(DB_ITEM_DATA item)
        {
            if (item.ItemData.type != ItemType.Capacity)
            {
                return null;
            }
            DB_CAPACITY_ITEM_DATA load = new DB_CAPACITY_ITEM_DATA();
            // Falls back to uParam when pCustom is empty or its parse returns false. An empty
            // pCustom skips Parse entirely and uses uParam[0] and uParam[1]. A parse that fails
            // midway may already have set hp_capacity, but both fields are overwritten here.
            if (((item.pCustom != "") && load.Parse(item.pCustom)) == false)
            {
                load.hp_capacity = item.ItemData.uParam[0];
                load.mp_capacity = item.ItemData.uParam[1];
            }
            return load;
        }

        public static DB_CAPACITY_ITEM_DATA Load(byte[] d)
        {
            DB_CAPACITY_ITEM_DATA data = new DB_CAPACITY_ITEM_DATA();
            data.Unpack(d);
            return data;
        }

        public static DB_CAPACITY_ITEM_DATA Load(string s)
        {
            DB_CAPACITY_ITEM_DATA data = new DB_CAPACITY_ITEM_DATA();
            data.Parse(s);
            return data;
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Both capacities are written as 32-bit ints, and UnpackMembers reads them back in the
            // same order.
            p.Pack_int32(this.hp_capacity);
            p.Pack_int32(this.mp_capacity);
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.hp_capacity = u.Get_int32();
            this.mp_capacity = u.Get_int32();
        }

        // Fields
        [Variable(0, "HP容量")]
        public int hp_capacity;

        [Variable(1, "MP容量")]
        public int mp_capacity;
    }

}
