/*
 * Sends one byte of client quest state under the C2M_UpdateQuestState ID. In binary the byte
 * follows the base members: PackMembers writes it and UnpackMembers reads it back. In text it
 * follows any braced base section, written by DefaultToString and read by DefaultParse.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols
{
    public class C2M_UpdateQuestState : ProtocolBase
    {
        /// <summary>
        /// A single byte, so it holds 0 through 255.
        /// </summary>
        public byte ClientQstState;

        public C2M_UpdateQuestState()
        {
            ID = ProtocolID.C2M_UpdateQuestState;
        }

        public static C2M_UpdateQuestState Load(byte[] d)
        {
            C2M_UpdateQuestState p = new C2M_UpdateQuestState();
            p.Unpack(d);
            return p;
        }

        public static C2M_UpdateQuestState Load(string s)
        {
            C2M_UpdateQuestState p = new C2M_UpdateQuestState();
            p.Parse(s);
            return p;
        }

        #region Protocol implementation

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Exactly one byte on the wire, read back by UnpackMembers at the same position.
            p.Pack_byte(ClientQstState);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // Returns the unpacker's Index once the byte has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            ClientQstState = u.Get_byte();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Shown in hex, so a state of 10 prints as "a," and 255 as "ff,".
            sb.AppendFormat("{0:x}", ClientQstState).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves ClientQstState as it was, which is 0
            // on an instance made by Load.
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                if (base.DefaultParse(ref ps))
                {
                    // The first "}," after the base parse marks the end of the braced base
                    // section.
                    int i = ps.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                        p = ps.Substring(i + 2);
                }
            }
            // A false from ParseByte makes the whole parse fail.
            if (!ParseByte(ref p, ref ClientQstState))
                return false;
            return true;
        }

        #endregion
    }
}
