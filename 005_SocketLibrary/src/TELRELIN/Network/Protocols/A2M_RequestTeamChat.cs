/*
 * Holds an array of DB_TEAM_CHAT_DATA and converts it to and from a binary buffer and a text form.
 * It derives from ProtocolToClient rather than ProtocolBase, so base.PackMembers,
 * base.UnpackMembers, base.DefaultToString and base.DefaultParse go to that class. Load creates an
 * instance whose constructor sets ID, and passes the bytes or text to the inherited Unpack or
 * Parse. Every format puts the base members before Datas.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 请求数据
    /// </summary>
    public class A2M_RequestTeamChat : ProtocolToClient
    {
        /// <summary>
        /// 数据列表
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_TEAM_CHAT_DATA[] Datas = new TELRELIN.Network.Protocols.Structure.DB_TEAM_CHAT_DATA[0];

        public A2M_RequestTeamChat()
        {
            ID = ProtocolID.A2M_RequestTeamChat;
        }

        public static A2M_RequestTeamChat Load(byte[] d)
        {
            A2M_RequestTeamChat protocol = new A2M_RequestTeamChat();
            protocol.Unpack(d);
            return protocol;
        }

        public static A2M_RequestTeamChat Load(string s)
        {
            A2M_RequestTeamChat protocol = new A2M_RequestTeamChat();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var packer = new BinaryPacker();
            // The ID is written as an unsigned 32-bit value only when packID is set, and
            // DefaultUnpack must be called with the same flag to read it back.
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            return packer.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackArray(Datas);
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
            Datas = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_TEAM_CHAT_DATA>();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            // Non-empty base text is wrapped, so base output "x," becomes "{x,},". Empty base
            // output adds nothing.
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            sb.Append(ArrayToString(Datas)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves Datas as it was.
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
            if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_TEAM_CHAT_DATA>(ref p, out Datas))
                return false;
            return true;
        }
    }
}
