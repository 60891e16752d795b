/*
 * Holds an lLoginID and converts it to and from a binary buffer and a text form, in the same
 * layout as C2M_RequestPoint but under a different ID. Load builds an instance, whose constructor
 * sets ID, and passes the input to the inherited Unpack or Parse. The binary form is the optional
 * ID, the base members, then lLoginID. The text form is the braced base text, then lLoginID in hex
 * followed by a comma.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2A_RequestMessageLog : ProtocolBase
    {
        /// <summary>
        /// This public field has no initializer, so it reads 0 until it is set or unpacked.
        /// </summary>
        public System.Int64 lLoginID;

        public M2A_RequestMessageLog()
        {
            ID = ProtocolID.M2A_RequestMessageLog;
        }

        public static M2A_RequestMessageLog Load(byte[] d)
        {
            M2A_RequestMessageLog protocol = new M2A_RequestMessageLog();
            protocol.Unpack(d);
            return protocol;
        }

        public static M2A_RequestMessageLog Load(string s)
        {
            M2A_RequestMessageLog protocol = new M2A_RequestMessageLog();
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
            // For example, an lLoginID of 10 is written as "a,".
            sb.AppendFormat("{0:x}", lLoginID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text counts as success, and lLoginID keeps its current value.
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
            if (!ParseLong(ref p, ref lLoginID))
                return false;
            return true;
        }
    }
}
