/*
 * Carries a chat room record and its list of content entries, and converts them to a binary buffer
 * or to comma-separated text. Every form writes the base-class members first, then ChatRoom, then
 * ChatRoomContents. Each reader consumes them in that exact order, so a new field has to go at the
 * same position in PackMembers, UnpackMembers, DefaultToString and DefaultParse. The two static
 * Load overloads create a fresh instance and fill it from bytes or from text.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 聊天室信息
    /// </summary>
    public class A2M_RequestChatRoomData : ProtocolToClient
    {
        public A2M_RequestChatRoomData()
        {
            this.ID = ProtocolID.A2M_RequestChatRoomData;
        }
        public static A2M_RequestChatRoomData Load(byte[] d)
        {
            A2M_RequestChatRoomData p = new A2M_RequestChatRoomData();
            p.Unpack(d);
            return p;
        }
        public static A2M_RequestChatRoomData Load(string s)
        {
            A2M_RequestChatRoomData p = new A2M_RequestChatRoomData();
            p.Parse(s);
            return p;
        }
        /// <summary>
        /// Both fields start non-null, so a message built without setting them still packs and
        /// prints an empty room and a zero-length array.
        /// </summary>
        public DB_ChatRoom_Data ChatRoom = new DB_ChatRoom_Data();
        public DB_ChatRoom_Content[] ChatRoomContents = new DB_ChatRoom_Content[0];
        #region Default
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The ID is written first, as an unsigned 32-bit value, only when packID is true. The
            // reader has to pass the same flag to DefaultUnpack, otherwise every later field is
            // read four bytes off.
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
            p.PackProtocolBase(this.ChatRoom, false);
            p.PackArray(this.ChatRoomContents);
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
            this.ChatRoom = u.GetProtocolBase<DB_ChatRoom_Data>(false);

            this.ChatRoomContents = u.GetArray_ProtocolBase<DB_ChatRoom_Content>();
        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            s.Append('{').Append(this.ChatRoom).Append("},");

            // The contents array is printed after the braced room record, and DefaultParse reads
            // it back with ParseArray in that same order.
            s.Append(ProtocolBase.ArrayToString(this.ChatRoomContents)).Append(',');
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
                if (!ProtocolBase.ParseProtocol<DB_ChatRoom_Data>(ref p, out this.ChatRoom))
                {
                    return false;
                }

                if (!ProtocolBase.ParseArray(ref p, out this.ChatRoomContents))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

}
