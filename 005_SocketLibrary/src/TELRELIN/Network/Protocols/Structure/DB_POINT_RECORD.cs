/*
 * Stores an unsigned point value, a 64-bit update_time and a signed count, converting them between
 * binary and text. The binary layout is base members, point as uint32, update_time as int64 and
 * count as int32, and UnpackMembers reads those widths in the same order. The text form lists them
 * in that order in hex.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_POINT_RECORD
        : ProtocolBase
    {
        public uint point;
        /// <summary>
        /// Kept as a plain long; nothing here converts it to or from a date.
        /// </summary>
        public long update_time;
        public int count;

        public DB_POINT_RECORD()
        {
            ID = ProtocolID.DB_POINT_RECORD;
        }

        public static DB_POINT_RECORD Load(byte[] d)
        {
            var v = new DB_POINT_RECORD();
            v.Unpack(d);
            return v;
        }

        public static DB_POINT_RECORD Load(string s)
        {
            var v = new DB_POINT_RECORD();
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
            // Members follow the optional ID, so a reader must unpack with the same flag the
            // writer packed with, or every field will be misaligned.
            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_uint32(this.point);
            p.Pack_int64(this.update_time);
            p.Pack_int32(this.count);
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
            this.point = u.Get_uint32();
            this.update_time = u.Get_int64();
            this.count = u.Get_int32();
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
            sb.AppendFormat("{0:x}", this.point).Append(',');
            // A large update_time prints as up to 16 hex digits, and a negative one shows its
            // two's-complement bits.
            sb.AppendFormat("{0:x}", this.update_time).Append(',');
            sb.AppendFormat("{0:x}", this.count).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            // Base fields are only expected when the text starts with '{', matching how
            // DefaultToString wraps non-empty base text.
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
            if (!ProtocolBase.ParseUInt(ref p, ref this.point)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.update_time)) { return false; }
            // Reaching this line means point and update_time are already set, even if count then
            // fails.
            if (!ProtocolBase.ParseInt(ref p, ref this.count)) { return false; }
            return true;
        }
    }
}
