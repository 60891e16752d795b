/*
 * Groups draw settings under an id and a price, and converts the whole group, nested settings
 * included, between binary and text. Packing writes base members, Id, Price and then the Settings
 * array, each element through its own ProtocolBase packing. Unpacking builds the array back with
 * GetArray_ProtocolBase, and the indexer finds a setting by its Slot.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_POOL_DRAW_GROUP
        : ProtocolBase
    {
        public uint Id;
        public uint Price;
        /// <summary>
        /// Starts empty, so the indexer and packing work on a new group without null checks.
        /// </summary>
        public DB_POOL_DRAW_SETTING[] Settings = new DB_POOL_DRAW_SETTING[0];

        public DB_POOL_DRAW_GROUP()
        {
            ID = ProtocolID.DB_POOL_DRAW_GROUP;
        }

        /// <summary>The setting of a slot, or null when the group has none.</summary>
        public DB_POOL_DRAW_SETTING this[byte slot]
        {
            // Array.Find scans in order and returns the first match, so with two settings on one
            // slot the earlier one wins. Each lookup is a linear scan of the array.
            get { return Array.Find(Settings, s => s.Slot == slot); }
        }

        public static DB_POOL_DRAW_GROUP Load(byte[] d)
        {
            var v = new DB_POOL_DRAW_GROUP();
            v.Unpack(d);
            return v;
        }

        public static DB_POOL_DRAW_GROUP Load(string s)
        {
            var v = new DB_POOL_DRAW_GROUP();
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
            // The fixed-width fields come first and the variable-length array comes last.
            p.Pack_uint32(this.Id);
            p.Pack_uint32(this.Price);
            p.PackArray(this.Settings);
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
            this.Price = u.Get_uint32();
            // The element type is fixed by the generic argument, so the array comes back typed as
            // DB_POOL_DRAW_SETTING.
            this.Settings = u.GetArray_ProtocolBase<DB_POOL_DRAW_SETTING>();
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
            sb.AppendFormat("{0:x}", this.Price).Append(',');
            // Nested settings are written by ArrayToString inside this record's own comma list.
            sb.Append(ProtocolBase.ArrayToString(this.Settings)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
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
            if (!ProtocolBase.ParseUInt(ref p, ref this.Id)) { return false; }
            if (!ProtocolBase.ParseUInt(ref p, ref this.Price)) { return false; }
            // The array is parsed last, matching its last position in the text.
            if (!ProtocolBase.ParseArray(ref p, out this.Settings)) { return false; }
            return true;
        }
    }
}
