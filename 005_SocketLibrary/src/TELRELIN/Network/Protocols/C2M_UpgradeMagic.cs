/*
 * Sends one unsigned 32-bit GroupID under the C2M_UpgradeMagic ID. In binary, PackMembers and
 * UnpackMembers place it right after the base members. In text, DefaultToString and DefaultParse
 * place it after any braced base section.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;
namespace TELRELIN.Network.Protocols
{
    public class C2M_UpgradeMagic : ProtocolBase
    {
        /// <summary>
        /// Goes on the wire as an unsigned 32-bit value.
        /// </summary>
        public uint GroupID;

        public C2M_UpgradeMagic()
        {
            ID = ProtocolID.C2M_UpgradeMagic;
        }

        public static C2M_UpgradeMagic Load(byte[] d)
        {
            C2M_UpgradeMagic p = new C2M_UpgradeMagic();
            p.Unpack(d);
            return p;
        }

        public static C2M_UpgradeMagic Load(string s)
        {
            C2M_UpgradeMagic p = new C2M_UpgradeMagic();
            p.Parse(s);
            return p;
        }

        #region Protocol implementation

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The ID is written only when packID is true, and DefaultUnpack must be called with
            // the same flag.
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // UnpackMembers reads back exactly four bytes at this position with Get_uint32.
            p.Pack_uint32(GroupID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // Returns the unpacker's Index after GroupID has been read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            GroupID = u.Get_uint32();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire();
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Shown in hex, so 4096 prints as "1000,".
            sb.AppendFormat("{0:x}", GroupID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds and leaves GroupID unchanged.
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                if (base.DefaultParse(ref ps))
                {
                    int i = ps.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0)
                        p = ps.Substring(i + 2);
                }
            }
            // A false from ParseUInt makes the whole parse fail.
            if (!ParseUInt(ref p, ref GroupID))
                return false;
            return true;
        }

        #endregion


    }
}
