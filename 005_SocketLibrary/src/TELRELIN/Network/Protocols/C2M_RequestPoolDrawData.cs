/*
 * Defines a message with no fields, whose binary and text forms consist only of the optional ID
 * and the ProtocolBase members. The constructor fixes ID, and each Load overload creates an
 * instance and passes its input to the inherited Unpack or Parse. The overrides keep the same
 * structure as the messages that do carry fields, with the member steps forwarding straight to the
 * base class.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 请求抽卡
    /// </summary>
    public class C2M_RequestPoolDrawData : ProtocolBase
    {

        public C2M_RequestPoolDrawData()
        {
            ID = ProtocolID.C2M_RequestPoolDrawData;
        }

        public static C2M_RequestPoolDrawData Load(byte[] d)
        {
            C2M_RequestPoolDrawData protocol = new C2M_RequestPoolDrawData();
            protocol.Unpack(d);
            return protocol;
        }

        public static C2M_RequestPoolDrawData Load(string s)
        {
            C2M_RequestPoolDrawData protocol = new C2M_RequestPoolDrawData();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            // ID is cast to uint before packing, and DefaultUnpack casts the GetU32 result back to
            // ProtocolID.
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            return packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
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
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Returns an empty string when the base produces no text, since nothing is wrapped or
            // appended.
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            // Only input that begins with '{' is treated as base text. Anything else is ignored,
            // and the method still returns true.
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
            return true;
        }
    }
}
