/*
 * Defines a chat-room update message that packs a result code byte and one DB_ChatRoom_Data record
 * after the ProtocolBase members. The constants name the result codes that cResult can carry: 0 to
 * 2 report data error or success, and 252 to 255 report failures. PackMembers, UnpackMembers,
 * DefaultToString and DefaultParse all handle cResult first and ChatRoomData second. The Load
 * overloads build an instance from bytes or text.
 */
#pragma warning disable 109
// Type: TELRELIN.Network.Protocols.M2C_UpdateChatRoom
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
    public class M2C_UpdateChatRoom : ProtocolBase
    {
        // Structure.DB_ChatRoom_Data
        public DB_ChatRoom_Data ChatRoomData = new DB_ChatRoom_Data();

        /// <summary>
        /// Codes 0 to 2 are counted upward from 0, while codes 252 to 255 are counted downward from
        /// 255.
        /// </summary>
        public const byte RESULT_DATA_ERROR = 0;
        public const byte RESULT_SUCCESS_CREATE = 1;
        public const byte RESULT_SUCCESS_UPDATE_MEMBER = 2;
        /// <summary>
        /// 255 is the largest byte value, so the failure codes count down from there.
        /// </summary>
        public const byte RESULT_FAIL_MAX_COUNT = 255;
        public const byte RESULT_FAIL_REACH_MAX_MEMBER = 254;
        public const byte RESULT_FAIL_NO_CHATROOM = 253;
        public const byte RESULT_FAIL_CREATE_NAME_DENIED = 252;
        /// <summary>
        /// Defaults to 0, which is RESULT_DATA_ERROR, until it is assigned or unpacked.
        /// </summary>
        public byte cResult;

        public M2C_UpdateChatRoom()
        {
            // The constructor assigns the ID that DefaultPack(true) writes ahead of cResult.
            ID = ProtocolID.M2C_UpdateChatRoom;
        }

        public static M2C_UpdateChatRoom Load(byte[] d)
        {
            var p = new M2C_UpdateChatRoom();
            p.Unpack(d);
            return p;
        }

        public static M2C_UpdateChatRoom Load(String s)
        {
            var p = new M2C_UpdateChatRoom();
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
            // The result byte precedes the record, and UnpackMembers reads them in that same
            // order.
            p.Pack_byte(cResult);
            p.PackProtocolBase(ChatRoomData, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            // When unpackID is false, the constructor's ID is kept and only the members are read.
            UnpackMembers(ref unpacker);
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            cResult = u.Get_byte();
            // Replaces ChatRoomData with a freshly read record instead of filling in the default
            // instance.
            ChatRoomData = u.GetProtocolBase<DB_ChatRoom_Data>(false);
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
            // cResult is written in lowercase hex, so RESULT_FAIL_MAX_COUNT (255) prints as "ff"
            // and RESULT_FAIL_CREATE_NAME_DENIED (252) prints as "fc".
            sb.AppendFormat("{0:x}",cResult).Append(',');
            // The record is wrapped in braces and followed by a comma, the group shape that
            // ParseProtocol reads.
            sb.Append('{').Append(ChatRoomData).Append("},");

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
                    // Moves p past the base group so that ParseByte starts on the result code.
                    if (p_end >= 0)
                        p = next.Substring(p_end + 2);
                }
            }
            // Returns false at the first field that fails; cResult has already been assigned if
            // only the record fails.
            if (!ParseByte(ref p, ref cResult))
                return false;
            if (!ParseProtocol<DB_ChatRoom_Data>(ref p, out ChatRoomData))
                return false;
            return true;
        }

    }
}
