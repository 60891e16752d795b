/*
 * A request naming one chat room by its 64-bit roomID, convertible to a binary buffer or to
 * comma-separated text. Both forms put the base-class members first and roomID after them, and
 * Load(byte[]) and Load(string) rebuild an instance through the inherited Unpack and Parse.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 聊天室信息
    /// </summary>
    public class C2M_RequestChatRoomContent : ProtocolBase
    {
        /// <summary>
        /// Packed as a signed 64-bit value; the text form prints it in hex, so room 4096 appears as
        /// "1000,".
        /// </summary>
        public long roomID;
        public C2M_RequestChatRoomContent()
        {
            this.ID = ProtocolID.C2M_RequestChatRoomContent;
        }
        public static C2M_RequestChatRoomContent Load(byte[] d)
        {
            C2M_RequestChatRoomContent p = new C2M_RequestChatRoomContent();
            p.Unpack(d);
            return p;
        }
        public static C2M_RequestChatRoomContent Load(string s)
        {
            C2M_RequestChatRoomContent p = new C2M_RequestChatRoomContent();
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
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(this.roomID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            // With unpackID true, the 4-byte ID precedes roomID, so the returned Index counts it
            // as well.
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.roomID = u.Get_int64();
        }
        public override string DefaultToString()
        {
            // The builder comes from ProtocolStringBuilderCache with an initial capacity of 128
            // and is turned into the result by GetStringAndRelease.
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                // A non-empty base text is wrapped as "{base}," so DefaultParse can spot it by its
                // leading brace; an empty base text adds nothing.
                s.Insert(0, '{').Append("},");
            }
            s.AppendFormat("{0:x}", this.roomID).Append(',');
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
                // ParseLong reads roomID from the front of p, and a false result ends the parse.
                if (!ProtocolBase.ParseLong(ref p, ref this.roomID))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

}
