/*
 * Protocol record of a 64-bit unsigned type index and a signed 64-bit value, packed after the base
 * members in that order and read back in the same order. Its text form is the optional braced base
 * text, then both numbers in lowercase hex, each ending in ','. The second constructor runs the
 * default one first, so the protocol id is set before the type index.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_FEAT_COUNTER
        : ProtocolBase
    {
        public ulong TypeIdx;
        public long Value;

        public DB_FEAT_COUNTER()
        {
            ID = ProtocolID.DB_FEAT_COUNTER;
        }

        public static DB_FEAT_COUNTER Load(byte[] d)
        {
            var v = new DB_FEAT_COUNTER();
            v.Unpack(d);
            return v;
        }

        public static DB_FEAT_COUNTER Load(string s)
        {
            var v = new DB_FEAT_COUNTER();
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
            // TypeIdx goes first, then Value. UnpackMembers reads them in this order, so both
            // sides must change together.
            p.Pack_uint64(this.TypeIdx);
            p.Pack_int64(this.Value);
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
            this.TypeIdx = u.Get_uint64();
            this.Value = u.Get_int64();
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
            sb.AppendFormat("{0:x}", this.TypeIdx).Append(',');
            // Hex formatting of a negative long shows its two's-complement bits, so Value -1
            // prints as ffffffffffffffff. TypeIdx 255 with Value 16 gives "ff,10,".
            sb.AppendFormat("{0:x}", this.Value).Append(',');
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
            // Fields are parsed in the order DefaultToString writes them. The first one that fails
            // stops parsing with false, leaving the fields after it untouched.
            if (!ProtocolBase.ParseULong(ref p, ref this.TypeIdx)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.Value)) { return false; }
            return true;
        }

        public DB_FEAT_COUNTER(ulong typeIdx)
            : this()
        {
            this.TypeIdx = typeIdx;
        }
    }
}
