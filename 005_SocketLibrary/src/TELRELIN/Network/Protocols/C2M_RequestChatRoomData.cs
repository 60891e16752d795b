/*
 * A chat room list request with no fields of its own. The binary form is the optional ID plus
 * whatever the base class packs, and the text form is just the bracketed base text. Load(byte[])
 * and Load(string) build a new instance and fill it through the inherited Unpack and Parse.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 增值服务 聊天室列表
    /// </summary>
    public class C2M_RequestChatRoomData : ProtocolBase
    {
        public C2M_RequestChatRoomData()
        {
            this.ID = ProtocolID.C2M_RequestChatRoomData;
        }

        public static C2M_RequestChatRoomData Load(byte[] d)
        {
            C2M_RequestChatRoomData p = new C2M_RequestChatRoomData();
            p.Unpack(d);
            return p;
        }
        public static C2M_RequestChatRoomData Load(string s)
        {
            C2M_RequestChatRoomData p = new C2M_RequestChatRoomData();
            p.Parse(s);
            return p;
        }
        #region Default
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)this.ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }
        /// <summary>
        /// Only the base members are written. A field added to this class must be appended here and
        /// read back at the same point in UnpackMembers.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            // Since nothing follows the base members, Index equals the ID bytes (when unpackID is
            // true) plus whatever the base class consumed.
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                // With an empty base text the result is an empty string; otherwise it is
                // "{base},".
                s.Insert(0, '{').Append("},");
            }
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }
        public override bool DefaultParse(ref string p)
        {
            if (!String.IsNullOrEmpty(p))
            {
                if (p[0] == '{')
                {
                    string s = p.Substring(1);
                    if (base.DefaultParse(ref s))
                    {
                        int i = s.IndexOf("},", StringComparison.Ordinal);
                        if (i >= 0)
                        {
                            p = s.Substring(i + 2);
                        }
                    }
                }
            }
            // Returns true whenever it is reached, even if base.DefaultParse returned false,
            // because this class has no field of its own to parse.
            return true;
        }
        #endregion
    }

}
