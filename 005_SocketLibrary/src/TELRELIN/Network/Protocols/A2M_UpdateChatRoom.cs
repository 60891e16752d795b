/*
 * Defines a chat-room update message that packs a result byte, two chat-room records and two
 * arrays after the ProtocolBase members. PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse all handle the fields in the same order: cResult, ChatRoomData, ChatRoomContent,
 * ChatRoomMember, lReciverID. Keeping that order identical in all four methods is what lets the
 * binary and text forms read back the values they wrote. The Load overloads build an instance from
 * bytes or text.
 */
#pragma warning disable 109
// Type: TELRELIN.Network.Protocols.A2M_UpdateChatRoom
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class A2M_UpdateChatRoom : ProtocolBase
    {
        /// <summary>
        /// This single byte comes right after the base members and ahead of every other field.
        /// </summary>
        public byte cResult;
        /// <summary>
        /// The two records start as new empty objects, not null, so a fresh instance packs and
        /// prints them without setup.
        /// </summary>
        public DB_ChatRoom_Data ChatRoomData = new DB_ChatRoom_Data();
        public DB_ChatRoom_Content ChatRoomContent = new DB_ChatRoom_Content();
        /// <summary>
        /// Both arrays start empty rather than null, so a fresh instance packs zero elements.
        /// </summary>
        public DB_ChatRoom_Member[] ChatRoomMember = new DB_ChatRoom_Member[0];
        public Int64[] lReciverID = new Int64[0];

        public A2M_UpdateChatRoom()
        {
            ID = ProtocolID.A2M_UpdateChatRoom;
        }

        public static A2M_UpdateChatRoom Load(byte[] d)
        {
            var p = new A2M_UpdateChatRoom();
            p.Unpack(d);
            return p;
        }

        public static A2M_UpdateChatRoom Load(String s)
        {
            var p = new A2M_UpdateChatRoom();
            p.Parse(s);
            return p;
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
            // The write order here must match UnpackMembers and DefaultParse field for field;
            // swapping two lines shifts every later field.
            p.Pack_byte(cResult);
            p.PackProtocolBase(ChatRoomData, false);
            p.PackProtocolBase(ChatRoomContent, false);
            p.PackArray(ChatRoomMember);
            p.PackArray(lReciverID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            cResult = u.Get_byte();
            ChatRoomData = u.GetProtocolBase<DB_ChatRoom_Data>(false);
            ChatRoomContent = u.GetProtocolBase<DB_ChatRoom_Content>(false);
            // Member records and receiver IDs are read as arrays, and they replace the defaults
            // even when the incoming arrays are empty.
            ChatRoomMember = u.GetArray_ProtocolBase<DB_ChatRoom_Member>();
            lReciverID = u.GetArray_int64();

        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }
            // cResult is written in lowercase hex, so 255 appears as "ff" and 10 as "a".
            sb.AppendFormat("{0:x}",cResult).Append(',');
            // The records are wrapped in braces and the arrays use ArrayToString, and each field
            // ends with a comma that DefaultParse expects.
            sb.Append('{').Append(ChatRoomData).Append("},");
            sb.Append('{').Append(ChatRoomContent).Append("},");
            sb.Append(ArrayToString(ChatRoomMember)).Append(',');
            sb.Append(ArrayToString(lReciverID)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref String p)
        {
            if (String.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                var next = p.Substring(1);
                if (base.DefaultParse(ref next))
                {
                    var p_end = next.IndexOf("},", StringComparison.Ordinal);
                    // Drops the base group through its closing "},", so ParseByte sees cResult
                    // first.
                    if (p_end >= 0)
                        p = next.Substring(p_end + 2);
                }
            }
            // Each parse step consumes from p in turn. The first failure returns false, and any
            // fields parsed before it keep their new values.
            if (!ParseByte(ref p, ref cResult))
                return false;
            if (!ParseProtocol<DB_ChatRoom_Data>(ref p, out ChatRoomData))
                return false;
            if (!ParseProtocol<DB_ChatRoom_Content>(ref p, out ChatRoomContent))
                return false;
            if (!ParseArray(ref p, out ChatRoomMember))
                return false;
            if (!ParseArray(ref p, out lReciverID))
                return false;
            return true;
        }

    }
}
