/*
 * Protocol record of a group number, a signed 64-bit end value and a nested array of
 * DB_FEAT_COUNTER records, packed after the base members in that order. Unpacking reads the
 * counters back through the generic protocol-array reader typed to DB_FEAT_COUNTER. The text form
 * prints the two numbers in hex, followed by the counters' array text.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_FEAT_RECORD
        : ProtocolBase
    {
        public uint uGroup;
        public long lEndTime;
        /// <summary>
        /// Starts empty rather than null, so a record that is never loaded has no counters instead
        /// of a null array.
        /// </summary>
        public DB_FEAT_COUNTER[] Counters = new DB_FEAT_COUNTER[0];

        public DB_FEAT_RECORD()
        {
            ID = ProtocolID.DB_FEAT_RECORD;
        }

        public static DB_FEAT_RECORD Load(byte[] d)
        {
            var v = new DB_FEAT_RECORD();
            v.Unpack(d);
            return v;
        }

        public static DB_FEAT_RECORD Load(string s)
        {
            var v = new DB_FEAT_RECORD();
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
            p.Pack_uint32(this.uGroup);
            p.Pack_int64(this.lEndTime);
            // The counter array must stay last here and in UnpackMembers, matching the order the
            // unpacker reads.
            p.PackArray(this.Counters);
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
            this.uGroup = u.Get_uint32();
            this.lEndTime = u.Get_int64();
            this.Counters = u.GetArray_ProtocolBase<DB_FEAT_COUNTER>();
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
            sb.AppendFormat("{0:x}", this.uGroup).Append(',');
            // For example, uGroup 10 and lEndTime 300 print as "a,12c," before the counters.
            sb.AppendFormat("{0:x}", this.lEndTime).Append(',');
            sb.Append(ProtocolBase.ArrayToString(this.Counters)).Append(',');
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
            // Parsing stops at the first field that fails, so a bad group leaves lEndTime and
            // Counters as they were.
            if (!ProtocolBase.ParseUInt(ref p, ref this.uGroup)) { return false; }
            if (!ProtocolBase.ParseLong(ref p, ref this.lEndTime)) { return false; }
            // Unlike the ref fields above, Counters is passed as out, so ParseArray always assigns
            // it whenever this line is reached.
            if (!ProtocolBase.ParseArray(ref p, out this.Counters)) { return false; }
            return true;
        }
    }
}
