/*
 * Defines two chat-room invite messages: an M2A request with a room id, room name, player id,
 * login id and a blacklist array, and an M2C reply with a result byte, room id and message. Each
 * class can be filled from bytes with Load(byte[]) or from text with Load(string). The binary form
 * is an optional 32-bit protocol ID, then the base-class members, then this class's fields in a
 * fixed order. The text form is the base members wrapped as '{...},' when non-empty, then each
 * field followed by a comma, with numbers in lowercase hex. PackMembers and UnpackMembers, and
 * likewise DefaultToString and DefaultParse, must list the fields in the same order, or every
 * later field is read into the wrong place.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 申请邀请聊天室成员, 申请邀请聊天室成员
    /// </summary>
    public class M2A_InviteChatRoomMember : ProtocolBase
    {
        /// <summary>
        /// lRoomID, pRoomName, lPlayerID, loginID and InBlackList travel in this order in both
        /// forms. pRoomName starts as null, while the reply's pMessage starts as an empty string.
        /// </summary>
        public long lRoomID = 0;
        public string pRoomName = null;
        public long lPlayerID = 0;
        public long loginID = 0;
        /// <summary>
        /// Starts as an empty array rather than null, so a fresh instance still gives PackArray and
        /// ArrayToString an array.
        /// </summary>
        public long[] InBlackList = new long[0];

        public M2A_InviteChatRoomMember()
        {
            // The constructor stamps this class's ProtocolID. DefaultPack writes it first when
            // packID is true, and DefaultUnpack overwrites it from the data when unpackID is true.
            ID = ProtocolID.M2A_InviteChatRoomMember;
        }

        public static M2A_InviteChatRoomMember Load(byte[] d)
        {
            M2A_InviteChatRoomMember ret = new M2A_InviteChatRoomMember();
            // Builds a fresh instance and fills it through the base class's Unpack. The string
            // overload does the same through Parse.
            ret.Unpack(d);
            return ret;
        }

        public static M2A_InviteChatRoomMember Load(string s)
        {
            M2A_InviteChatRoomMember ret = new M2A_InviteChatRoomMember();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            // With packID false the 4-byte ID prefix is left out, so the reader must call
            // DefaultUnpack with unpackID false to stay aligned.
            if (packID)
            {
                bp.PackU32((uint) ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // Base members go first, and UnpackMembers reads them back in the same position before
            // this class's own fields.
            base.PackMembers(ref p);
            p.Pack_int64(this.lRoomID);
            p.Pack_string(this.pRoomName);
            p.Pack_int64(this.lPlayerID);
            p.Pack_int64(this.loginID);
            p.PackArray(this.InBlackList);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID) bu.GetU32();
            }

            this.UnpackMembers(ref bu);
            // Returns the unpacker's Index after the last field has been read.
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.lRoomID = u.Get_int64();
            this.pRoomName = u.Get_string();
            this.lPlayerID = u.Get_int64();
            this.loginID = u.Get_int64();
            this.InBlackList = u.GetArray_int64();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            // Non-empty base text is wrapped as '{base},' so that DefaultParse can find where it
            // ends. When the base writes nothing, no braces appear.
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // Numbers are written in lowercase hex with no prefix; for example, lRoomID 255 gives
            // "ff,".
            sb.AppendFormat("{0:x}", this.lRoomID).Append(',');
            sb.Append(this.pRoomName).Append(',');
            sb.AppendFormat("{0:x}", this.lPlayerID).Append(',');
            sb.AppendFormat("{0:x}", this.loginID).Append(',');
            sb.Append(ArrayToString(this.InBlackList)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves every field at its current value.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // A leading '{' marks base-class text. p moves past the first "}," only when the base
            // parse succeeds and that marker is found.
            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int idx = tmp.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0)
                    {
                        p = tmp.Substring(idx + 2);
                    }
                }
            }

            // Fields are read in the order DefaultToString writes them. The first helper that
            // fails ends the parse with false, and fields read before it keep their new values.
            if (!ParseLong(ref p, ref this.lRoomID))
            {
                return false;
            }
            if (!ParseString(ref p, ref this.pRoomName))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.lPlayerID))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.loginID))
            {
                return false;
            }
            if (!ParseArray(ref p, out this.InBlackList))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 申请邀请聊天室成员回复, 申请邀请聊天室成员回复
    /// </summary>
    public class M2C_InviteChatRoomMember : ProtocolBase
    {
        /// <summary>
        /// RESULT names the values expected in cResult, which is sent as a plain byte. Nothing here
        /// checks that a received byte is one of 0 to 4.
        /// </summary>
        public enum RESULT : byte
        {
            ERROR = 0x00,
            INVITE_SUCCESS = 0x01,
            RECEIVE_INVITE = 0x02,
            FAIL_OFF_LINE = 0x03,
			FAIL_ALREADY_MEMBER = 0x04,
        }

        public byte cResult = 0;
        public long lRoomID = 0;
        public string pMessage = string.Empty;

        public M2C_InviteChatRoomMember()
        {
            ID = ProtocolID.M2C_InviteChatRoomMember;
        }

        public static M2C_InviteChatRoomMember Load(byte[] d)
        {
            M2C_InviteChatRoomMember ret = new M2C_InviteChatRoomMember();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_InviteChatRoomMember Load(string s)
        {
            M2C_InviteChatRoomMember ret = new M2C_InviteChatRoomMember();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if (packID)
            {
                bp.PackU32((uint) ID);
            }
            this.PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_byte(this.cResult);
            p.Pack_int64(this.lRoomID);
            p.Pack_string(this.pMessage);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bu = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID) bu.GetU32();
            }
            this.UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            this.cResult = u.Get_byte();
            this.lRoomID = u.Get_int64();
            this.pMessage = u.Get_string();
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128)
                .Append(base.DefaultToString());
            if (sb.Length > 0)
                sb.Insert(0, '{').Append("},");
            // cResult is also printed in hex, so FAIL_ALREADY_MEMBER (4) appears as "4,". Values
            // up to 9 look the same as in decimal.
            sb.AppendFormat("{0:x}", this.cResult).Append(',');
            sb.AppendFormat("{0:x}", this.lRoomID).Append(',');
            sb.Append(this.pMessage).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // ***请注意，此方法代码是自动生成，请开发者不要随便修改***
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            if (p[0] == '{')
            {
                string tmp = p.Substring(1);
                if (base.DefaultParse(ref tmp))
                {
                    int idx = tmp.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0)
                    {
                        p = tmp.Substring(idx + 2);
                    }
                }
            }

            if (!ParseByte(ref p, ref this.cResult))
            {
                return false;
            }
            if (!ParseLong(ref p, ref this.lRoomID))
            {
                return false;
            }
            if (!ParseString(ref p, ref this.pMessage))
            {
                return false;
            }

            return true;
        }
    }
}
