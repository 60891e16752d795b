/*
 * Carries a group record and converts it to a binary buffer or to comma-separated text, and back.
 * The record holds a group id, a leader, partner ids, an info string and one legacy byte.
 * DefaultPack and DefaultUnpack optionally handle the ID as a 32-bit value and delegate the fields
 * to PackMembers and UnpackMembers. DefaultToString and DefaultParse follow the same field order,
 * with the base part in braces at the front.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_GROUP_DATA : ProtocolBase
    {
        public const int MAX_PARTNERS = 4;

        public long group_id = 0;
        public long leader = 0;
        public long[] partners = new long[0];
        public string pInfo = string.Empty;
        /// <summary>
        /// Marked obsolete but still written and read, so removing it would shift the byte layout
        /// against data packed with it.
        /// </summary>
        [Obsolete("Keep for protocol")]
        public byte cAssignDropType = 0;

        public DB_GROUP_DATA()
        {
            this.ID = ProtocolID.DB_GROUP_DATA;
        }

        public static DB_GROUP_DATA Load(byte[] d)
        {
            DB_GROUP_DATA p = new DB_GROUP_DATA();
            p.Unpack(d);
            return p;
        }

        public static DB_GROUP_DATA Load(string s)
        {
            DB_GROUP_DATA p = new DB_GROUP_DATA();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            if (packID)
            {
                // With packID false the buffer starts straight at the members, so the reader must
                // pass the matching unpackID flag.
                p.PackU32((uint)this.ID);
            }

            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // This order is the byte format, and UnpackMembers must read group_id, leader,
            // partners, pInfo and cAssignDropType in exactly this sequence.
            p.Pack_int64(this.group_id);
            p.Pack_int64(this.leader);
            p.PackArray(this.partners);
            p.Pack_string(this.pInfo);
            p.Pack_byte(this.cAssignDropType);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);

            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }

            this.UnpackMembers(ref u);
            // Index is how far the unpacker advanced, which is the number of bytes consumed.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            this.group_id = u.Get_int64();
            this.leader = u.Get_int64();
            this.partners = u.GetArray_int64();
            this.pInfo = u.Get_string();
            this.cAssignDropType = u.Get_byte();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);

            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // Numbers print as lowercase hex with no prefix, so a group_id of 255 becomes "ff,".
            // Every field, the last included, ends with a comma.
            sb.AppendFormat("{0:x}", this.group_id).Append(',');
            sb.AppendFormat("{0:x}", this.leader).Append(',');
            sb.Append(ArrayToString(this.partners)).Append(',');
            sb.Append(this.pInfo).Append(',');
            sb.AppendFormat("{0:x}", this.cAssignDropType).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;

            // The base parser starts after the brace. Only if it succeeds is p moved past the
            // first "}," found; otherwise p keeps its brace.
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int index = s.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = s.Substring(index + 2);
                    }
                }
            }

            // Parsing stops at the first failure, and fields after that point keep their old
            // values.
            if (!ParseLong(ref p, ref this.group_id))
                return false;

            if (!ParseLong(ref p, ref this.leader))
                return false;

            if (!ParseArray(ref p, out this.partners))
                return false;

            if (!ParseString(ref p, ref this.pInfo))
                return false;

            if (!ParseByte(ref p, ref this.cAssignDropType))
                return false;

            return true;
        }
    }
}
