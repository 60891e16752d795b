/*
 * Describes one entry of a draw pool configuration: an id, the slot it fills, a Prob value, a
 * count, an item id and an item rank. It packs the base members and then these six fields in a
 * fixed binary order, and unpacks them in the same order. It renders them as comma-terminated hex
 * text, which DefaultParse reads back field by field. The ItemRank property exposes the stored
 * rank byte as the ItemRank enum.
 */
using System;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using Ionic.Zlib;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_POOL_DRAW_SETTING
        : ProtocolBase
    {
        public UInt32 Id;
        public Byte Slot;
        public UInt32 Prob;
        public UInt32 Count;
        public UInt32 ItemId;
        /// <summary>
        /// Stored as a byte, so it takes one byte in the binary layout. The ItemRank property
        /// converts it to and from the enum.
        /// </summary>
        public byte itemRank;

        public DB_POOL_DRAW_SETTING()
        {
            ID = ProtocolID.DB_POOL_DRAW_SETTING;
        }

        public static DB_POOL_DRAW_SETTING Load(byte[] d)
        {
            var v = new DB_POOL_DRAW_SETTING();
            v.Unpack(d);
            return v;
        }

        public static DB_POOL_DRAW_SETTING Load(string s)
        {
            var v = new DB_POOL_DRAW_SETTING();
            v.Parse(s);
            return v;
        }

        public override byte[] DefaultPack(bool packID)
        {          
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((UInt32)ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_uint32(this.Id);
            // Slot and itemRank are single bytes while the other four fields are 32-bit. Changing
            // any field's type here needs the same change in UnpackMembers and DefaultParse.
            p.Pack_byte(this.Slot);
            p.Pack_uint32(this.Prob);
            p.Pack_uint32(this.Count);
            p.Pack_uint32(this.ItemId);
            p.Pack_byte(this.itemRank);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.Id = u.Get_uint32();
            this.Slot = u.Get_byte();
            this.Prob = u.Get_uint32();
            this.Count = u.Get_uint32();
            this.ItemId = u.Get_uint32();
            this.itemRank = u.Get_byte();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            sb.AppendFormat("{0:x}", this.Id).Append(',');
            // Each value is written in lowercase hex with a trailing comma, e.g. Prob 255 appears
            // as ff and Slot 10 as a.
            sb.AppendFormat("{0:x}", this.Slot).Append(',');
            sb.AppendFormat("{0:x}", this.Prob).Append(',');
            sb.AppendFormat("{0:x}", this.Count).Append(',');
            sb.AppendFormat("{0:x}", this.ItemId).Append(',');
            sb.AppendFormat("{0:x}", this.itemRank).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves every field at its current value.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            if (p[0] == '{')
            {
                var subP = p.Substring(1);
                if (base.DefaultParse(ref subP))
                {
                    var index = subP.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = subP.Substring(index + 2);
                    }
                }
            }
            // Fields are parsed in the order DefaultToString writes them. The first failure
            // returns false, and fields parsed before it keep their new values.
            if (!ProtocolBase.ParseUInt(ref p, ref this.Id)) { return false; }
            if (!ProtocolBase.ParseByte(ref p, ref this.Slot)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.Prob)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.Count)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.ItemId)) { return false; }
            if (!ProtocolBase.ParseByte(ref p, ref this.itemRank)) { return false; }
            return true;
        }

        public ItemRank ItemRank
        {
            get
            {
                return (ItemRank)this.itemRank;
            }
            set
            {
                // The cast narrows the enum to a byte. The getter casts back with no range check,
                // so any stored byte yields an ItemRank value even when no named member matches
                // it.
                this.itemRank = (byte)value;
            }
        }
    }
}
