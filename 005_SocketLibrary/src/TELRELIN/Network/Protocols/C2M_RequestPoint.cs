/*
 * Holds one lLoginID value and turns it into a binary buffer or text and back. Load creates an
 * instance, whose constructor sets ID, and passes the input to the inherited Unpack or Parse.
 * Binary output is the optional 32-bit ID, the base members, then lLoginID as a 64-bit integer.
 * Text output is the braced base text, then lLoginID in hex.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 请求点数信息
    /// </summary>
    public class C2M_RequestPoint : ProtocolBase
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        public System.Int64 lLoginID;

        public C2M_RequestPoint()
        {
            ID = ProtocolID.C2M_RequestPoint;
        }

        public static C2M_RequestPoint Load(byte[] d)
        {
            C2M_RequestPoint protocol = new C2M_RequestPoint();
            protocol.Unpack(d);
            return protocol;
        }

        public static C2M_RequestPoint Load(string s)
        {
            C2M_RequestPoint protocol = new C2M_RequestPoint();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            return packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Must stay after base.PackMembers to match the read order in UnpackMembers.
            p.Pack_int64(lLoginID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // The "{0:x}" format prints negative values as two's-complement hex, so -1 gives
            // "ffffffffffffffff,".
            sb.AppendFormat("{0:x}", lLoginID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty input is accepted and leaves lLoginID unchanged.
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int classEnd = s.IndexOf("},", StringComparison.Ordinal);
                    if (classEnd >= 0)
                        p = s.Substring(classEnd + 2);
                }
            }
            // Returns false as soon as ParseLong fails, and nothing after it is read.
            if (!ParseLong(ref p, ref lLoginID))
                return false;
            return true;
        }
    }
}
