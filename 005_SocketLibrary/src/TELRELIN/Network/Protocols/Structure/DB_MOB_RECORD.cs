/*
 * Pairs a group number with a kill count and converts the pair to and from binary and text, in the
 * order base members, uGroup, KillCount. Load picks the path by argument type: bytes go through
 * Unpack and text through Parse. DefaultPack and DefaultUnpack handle the leading protocol ID only
 * when their flag is set, so both sides must agree on that flag.
 */
using System;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_MOB_RECORD
        : ProtocolBase
    {
        public uint uGroup;
        public int KillCount;

        public DB_MOB_RECORD()
        {
            ID = ProtocolID.DB_MOB_RECORD;
        }

        public static DB_MOB_RECORD Load(byte[] d)
        {
            var v = new DB_MOB_RECORD();
            v.Unpack(d);
            return v;
        }

        public static DB_MOB_RECORD Load(string s)
        {
            var v = new DB_MOB_RECORD();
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
            // KillCount is signed, so it is packed as int32 and read back with Get_int32. Swapping
            // the order of these two calls would shift every field that follows.
            p.Pack_int32(this.KillCount);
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
            this.KillCount = u.Get_int32();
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
            // The signed count is also printed in hex, so -1 appears as 'ffffffff' because the
            // format shows the two's-complement bits.
            sb.AppendFormat("{0:x}", this.KillCount).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty or null text succeeds without touching either field.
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
            // A failing field returns false at once, so uGroup may already be set when KillCount
            // fails.
            if (!ProtocolBase.ParseUInt(ref p, ref this.uGroup)) { return false; }
            if (!ProtocolBase.ParseInt(ref p, ref this.KillCount)) { return false; }
            return true;
        }
    }
}
