/*
 * Carries a single target position, the Vector in to, and converts it to and from a binary buffer
 * and a text form. The constructor sets ID. Load builds a fresh instance and passes bytes to the
 * inherited Unpack or text to the inherited Parse. Each format writes the base members first and
 * then writes to as a nested protocol object.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class C2M_RequestMove : ProtocolBase
    {
        /// <summary>
        /// 目标位置
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.Vector to;

        public C2M_RequestMove()
        {
            ID = ProtocolID.C2M_RequestMove;
        }

        public static C2M_RequestMove Load(byte[] d)
        {
            C2M_RequestMove protocol = new C2M_RequestMove();
            protocol.Unpack(d);
            return protocol;
        }

        public static C2M_RequestMove Load(string s)
        {
            C2M_RequestMove protocol = new C2M_RequestMove();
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
            // to is written as a nested protocol object through PackProtocolBase, and
            // UnpackMembers reads it back with GetProtocolBase of the same Vector type.
            p.PackProtocolBase(to);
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
            to = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.Vector>();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // to is wrapped in its own braces whatever its text is, so a value that prints as
            // "1,2," gives "{1,2,},".
            sb.Append('{').Append(to).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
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
            // On failure the method returns false at once. The fields after the base part must be
            // read in the order DefaultToString writes them.
            if (!ParseProtocol<TELRELIN.Network.Protocols.Structure.Vector>(ref p, out to))
                return false;
            return true;
        }
    }
}
