/*
 * Holds records for chat messages, room messages, full and summary chat rooms, and room
 * membership. Each record converts to a binary packet and to a comma-separated text form. Every
 * class works the same way: Load makes a new instance and fills it through the base Unpack or
 * Parse. DefaultPack and DefaultUnpack add or read an optional leading 32-bit protocol ID around
 * PackMembers and UnpackMembers. DefaultToString and DefaultParse handle the text form. Neither
 * form carries field names, so each writer and its reader must list the same fields in the same
 * order, with the base class's part first.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    // 聊天纪录结构
    [Protocol()]
    public class DB_ChatRecord : ProtocolBase
    {

        /// <summary>
        /// The Variable index does not decide the binary layout. PackMembers writes the three longs
        /// and cType before Content, and UnpackMembers reads them back in that same order.
        /// </summary>
        [Variable(0, "Content")]
        public string Content = string.Empty;

        [Variable(1, "TalkerName")]
        public string TalkerName = string.Empty;

        [Variable(2, "UniqueID")]
        public long lUniqueID;

        [Variable(3, "ReceiverID")]
        public long lReceiverID;

        [Variable(4, "SenderID")]
        public long lSenderID;

        [Variable(5, "Type")]
        public byte     cType;

        [Variable(6)]
        public byte     cIcon;

        public DB_ChatRecord()
        {
            // Sets the protocol ID that DefaultPack writes first when packID is true.
            ID = ProtocolID.DB_ChatRecord;
        }

        /// <summary>
        /// Builds a fresh record from bytes through the base Unpack, which is expected to reach
        /// DefaultUnpack or UnpackMembers.
        /// </summary>
        public static DB_ChatRecord Load(byte[] d)
        {
            DB_ChatRecord protocol = new DB_ChatRecord();
            protocol.Unpack(d);
            return protocol;
        }

        /// <summary>
        /// Builds a fresh record from text. Whatever Parse returns is not looked at here, and the
        /// new instance is returned as is.
        /// </summary>
        public static DB_ChatRecord Load(string s)
        {
            DB_ChatRecord protocol = new DB_ChatRecord();
            protocol.Parse(s);
            return protocol;
        }

        /// <summary>
        /// Writes the ID when packID is set, then the members. The reading side must pass the
        /// matching unpackID flag, or the leading ID and the first field get mixed up.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// The base members go first, so a subclass's fields always follow whatever ProtocolBase
        /// writes.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The binary order is UniqueID, ReceiverID, SenderID, Type, Content, TalkerName, Icon.
            // To add a field, append it at the same position here and in UnpackMembers.
            p.Pack_int64(lUniqueID);
            p.Pack_int64(lReceiverID);
            p.Pack_int64(lSenderID  );
            p.Pack_byte(cType);
            p.Pack_string(Content);
            p.Pack_string(TalkerName);
            p.Pack_byte(cIcon);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            // Returns the unpacker's Index after the last read, which is the position reached in
            // d.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lUniqueID = u.Get_int64();
            lReceiverID = u.Get_int64();
            lSenderID = u.Get_int64();
            cType = u.Get_byte();
            Content = u.Get_string();
            TalkerName = u.Get_string();
            cIcon = u.Get_byte();
        }
        public override string DefaultToString()
        {
            // The builder is borrowed with a starting capacity of 128. It goes back only through
            // GetStringAndRelease, which also produces the result, so every path must end in that
            // call.
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            // Wraps non-empty base text in braces plus a comma, so DefaultParse can split it off.
            // Base text "7" makes the output start with "{7},". Empty base text adds nothing.
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");
            // Numbers are written in lowercase hex without a prefix, each followed by a comma,
            // including the last field. For example, lUniqueID 255 becomes "ff," and cType 10
            // becomes "a,".
            sb.AppendFormat("{0:x}", lUniqueID).Append(',');
            sb.AppendFormat("{0:x}", lReceiverID).Append(',');
            sb.AppendFormat("{0:x}", lSenderID  ).Append(',');
            sb.AppendFormat("{0:x}", cType).Append(',');
            // Strings are appended as they are, with no quoting, between the same commas.
            sb.Append(Content).Append(',');
            sb.Append(TalkerName).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves every field unchanged.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                // Drops the '{' and lets the base class parse its part, then resumes after the
                // first "},". If the base parse fails or no "}," exists, p keeps its original
                // value.
                string ip = p.Substring(1);
                if (base.DefaultParse(ref ip))
                {
                    int idx = ip.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0) p = ip.Substring(idx + 2);
                }
            }
            // Reads fields in the order DefaultToString writes them. The first failing step
            // returns false, so earlier fields are already overwritten and later ones keep their
            // old values.
            if (!ParseLong(ref p, ref lUniqueID)) return false;
            if (!ParseLong(ref p, ref lReceiverID)) return false;
            if (!ParseLong(ref p, ref lSenderID)) return false;
            if (!ParseByte(ref p, ref cType)) return false;
            if (!ParseString(ref p, ref Content)) return false;
            if (!ParseString(ref p, ref TalkerName)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            return true;
        }
    }

    /// <summary>
    /// A chat message tied to a room. Compared with DB_ChatRecord it has a room ID and room name
    /// and drops the receiver and type. Both of its forms put lUniqueID first, then the two
    /// strings.
    /// </summary>
    [Protocol()]
    public class DB_ChatRoom_Content : ProtocolBase
    {
        [Variable(0, "Content")]
        public string pContent = string.Empty;

        [Variable(1, "TalkerName")]
        public string pTalkerName = string.Empty;

        [Variable(2, "UniqueID")]
        public long lUniqueID;

        [Variable(5)]
        public byte cIcon;

        /// <summary>
        /// Defaults to 0 until unpacked or parsed.
        /// </summary>
        [Variable(6)]
        public long lRoomID = 0;

        [Variable(7)]
        public string pRoomName = string.Empty;

        [Variable]
        public long lSenderID;

        /// <summary>
        /// The ID set here is what DefaultPack prefixes when packID is true.
        /// </summary>
        public DB_ChatRoom_Content()
        {
            ID = ProtocolID.DB_ChatRoom_Content;
        }

        public static DB_ChatRoom_Content Load(byte[] d)
        {
            DB_ChatRoom_Content protocol = new DB_ChatRoom_Content();
            protocol.Unpack(d);
            return protocol;
        }

        public static DB_ChatRoom_Content Load(string s)
        {
            DB_ChatRoom_Content protocol = new DB_ChatRoom_Content();
            protocol.Parse(s);
            return protocol;
        }

        /// <summary>
        /// Same layout as the other records: an optional 32-bit ID, then the members from
        /// PackMembers.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The binary order is UniqueID, Content, TalkerName, Icon, RoomID, RoomName, SenderID.
            // UnpackMembers must match it step for step.
            p.Pack_int64(lUniqueID);
            p.Pack_string(pContent);
            p.Pack_string(pTalkerName);
            p.Pack_byte(cIcon);
            p.Pack_int64(lRoomID);
            p.Pack_string(pRoomName);
            p.Pack_int64(lSenderID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            // The position reached after the last field is the method's result.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lUniqueID = u.Get_int64();
            pContent = u.Get_string();
            pTalkerName = u.Get_string();
            cIcon = u.Get_byte();
            lRoomID = u.Get_int64();
            pRoomName = u.Get_string();
            lSenderID = u.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            // With a non-empty base part, the text looks like "{base},ff,hello,name,3,...", where
            // the base part is followed by hex numbers and raw strings.
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");
            sb.AppendFormat("{0:x}", lUniqueID).Append(',');
            sb.Append(pContent).Append(',');
            sb.Append(pTalkerName).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            sb.AppendFormat("{0:x}", lRoomID).Append(',');
            sb.Append(pRoomName).Append(',');
            sb.AppendFormat("{0:x}", lSenderID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty input is accepted without touching any field.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ip = p.Substring(1);
                if (base.DefaultParse(ref ip))
                {
                    int idx = ip.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0) p = ip.Substring(idx + 2);
                }
            }
            // Mirrors DefaultToString field by field and stops at the first step that fails.
            if (!ParseLong(ref p, ref lUniqueID)) return false;
            if (!ParseString(ref p, ref pContent)) return false;
            if (!ParseString(ref p, ref pTalkerName)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            if (!ParseLong(ref p, ref lRoomID)) return false;
            if (!ParseString(ref p, ref pRoomName)) return false;
            if (!ParseLong(ref p, ref lSenderID)) return false;
            return true;
        }
    }

    // 聊天室结构
    [Protocol()]
    public class DB_ChatRoom_Data : ProtocolBase
    {
        [Variable(0)]
        public long     lUniqueID;

        /// <summary>
        /// Starts as an empty array rather than null. DefaultParse passes it as an out argument, so
        /// once parsing reaches it, the field is replaced even if that step fails.
        /// </summary>
        [Variable(1)]
        public DB_CLIENT_DATA[]  MemberList = new DB_CLIENT_DATA[0];

        [Variable(2)]
        public string   pName = string.Empty;

        [Variable(3)]
        public byte     cIcon;

        [Variable(4)]
        public string   pStarterName = string.Empty;

		/// <summary>
		/// DateTime.MinValue means no time has been set until a value is unpacked or parsed.
		/// </summary>
		[Variable(5)]
        public DateTime Last_Chat_Time = DateTime.MinValue;

        public DB_ChatRoom_Data()
        {
            ID = ProtocolID.DB_ChatRoom_Data;
        }

        public static DB_ChatRoom_Data Load(byte[] d)
        {
            DB_ChatRoom_Data protocol = new DB_ChatRoom_Data();
            protocol.Unpack(d);
            return protocol;
        }

        public static DB_ChatRoom_Data Load(string s)
        {
            DB_ChatRoom_Data protocol = new DB_ChatRoom_Data();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(lUniqueID);
            // The member array goes second, and cIcon is written before pName, which differs from
            // the declaration order. UnpackMembers uses GetArray_ProtocolBase<DB_CLIENT_DATA> at
            // the same spot.
            p.PackArray(MemberList);
            p.Pack_byte(cIcon);
            p.Pack_string(pName);
            p.Pack_string(pStarterName);
            p.Pack_datetime(Last_Chat_Time);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lUniqueID = u.Get_int64();
            // Replaces the whole array with the one read from the buffer.
            MemberList = u.GetArray_ProtocolBase<DB_CLIENT_DATA>();
            cIcon = u.Get_byte();
            pName = u.Get_string();
            pStarterName = u.Get_string();
            Last_Chat_Time = u.Get_datetime();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");
            sb.AppendFormat("{0:x}", lUniqueID).Append(',');
            // ArrayToString supplies the members' text, which ParseArray<DB_CLIENT_DATA> reads
            // back at the same position.
            sb.Append(ArrayToString(MemberList)).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            sb.Append(pName).Append(',');
            sb.Append(pStarterName).Append(',');
            // The time is written only to the second, for example "2000/01/02 03:04:05", so a text
            // round trip drops any fraction of a second.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", Last_Chat_Time).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ip = p.Substring(1);
                if (base.DefaultParse(ref ip))
                {
                    int idx = ip.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0) p = ip.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref lUniqueID)) return false;
            // The array is parsed between lUniqueID and cIcon, matching its place in
            // DefaultToString.
            if (!ParseArray<DB_CLIENT_DATA>(ref p, out MemberList)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            if (!ParseString(ref p, ref pName)) return false;
            if (!ParseString(ref p, ref pStarterName)) return false;
            if (!ParseTime(ref p, ref Last_Chat_Time)) return false;
            return true;
        }
    }

    /// <summary>
    /// A room record without the member list. It has an int nMemberNum where the full form has the
    /// array, and it adds lStarterLoginId as the last field in both forms.
    /// </summary>
    [Protocol()]
    public class DB_ChatRoom_Data_Simple : ProtocolBase
    {
        [Variable(0)]
        public long     lUniqueID;

        [Variable(1)]
        public byte     cIcon;

        /// <summary>
        /// pName and pStarterName have no initializer, so they start as null, unlike the other
        /// string fields in this file. StringBuilder.Append of a null string adds nothing to the
        /// text.
        /// </summary>
        [Variable(2)]
        public string pName;
        
        [Variable(3)]
        public string pStarterName;

        [Variable(4)]
        public int nMemberNum;

        [Variable("玩家房间最后聊天时间")]
        public DateTime Last_Chat_Time = DateTime.MinValue;

        /// <summary>
        /// Defaults to 0 and is packed, unpacked, written and parsed as the final field.
        /// </summary>
        [Variable]
        public long lStarterLoginId = 0;//房主id

        public DB_ChatRoom_Data_Simple()
        {
            ID = ProtocolID.DB_ChatRoom_Data_Simple;
        }

        public static DB_ChatRoom_Data_Simple Load(byte[] d)
        {
            DB_ChatRoom_Data_Simple protocol = new DB_ChatRoom_Data_Simple();
            protocol.Unpack(d);
            return protocol;
        }

        public static DB_ChatRoom_Data_Simple Load(string s)
        {
            DB_ChatRoom_Data_Simple protocol = new DB_ChatRoom_Data_Simple();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(lUniqueID);
            p.Pack_byte(cIcon);
            p.Pack_string(pName);
            p.Pack_string(pStarterName);
            // nMemberNum is a 32-bit int here, and Get_int32 reads it back at the same position.
            p.Pack_int32(nMemberNum);
            p.Pack_datetime(Last_Chat_Time);
            p.Pack_int64(lStarterLoginId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lUniqueID = u.Get_int64();
            cIcon = u.Get_byte();
            pName = u.Get_string();
            pStarterName = u.Get_string();
            nMemberNum = u.Get_int32();
            Last_Chat_Time = u.Get_datetime();
            lStarterLoginId = u.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");
            sb.AppendFormat("{0:x}", lUniqueID).Append(',');
            sb.AppendFormat("{0:x}", cIcon).Append(',');
            sb.Append(pName).Append(',');
            sb.Append(pStarterName).Append(',');
            // The count is written in hex too, so 12 becomes "c,".
            sb.AppendFormat("{0:x}", nMemberNum).Append(',');
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", Last_Chat_Time).Append(',');
            sb.AppendFormat("{0:x}", lStarterLoginId).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ip = p.Substring(1);
                if (base.DefaultParse(ref ip))
                {
                    int idx = ip.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0) p = ip.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref lUniqueID)) return false;
            if (!ParseByte(ref p, ref cIcon)) return false;
            if (!ParseString(ref p, ref pName)) return false;
            if (!ParseString(ref p, ref pStarterName)) return false;
            if (!ParseInt(ref p, ref nMemberNum)) return false;
            if (!ParseTime(ref p, ref Last_Chat_Time)) return false;
            // The last field parsed must also be the last one written, so new fields go after this
            // line in every method.
            if (!ParseLong(ref p, ref lStarterLoginId)) return false;
            return true;
        }
    }

    [Protocol()]
    public class DB_ChatRoom_Member : ProtocolBase
    {
        /// <summary>
        /// The possible values of cState. A newly built member starts as STATE_APPLIER (0).
        /// </summary>
        public const byte STATE_APPLIER = 0;
        public const byte STATE_NORMAL  = 1;

        [Variable(0)]
        public long lRoomID = 0;

        [Variable(1)]
        public long lPlayerID = 0;

        [Variable(2)]
        public byte cState = STATE_APPLIER;

        [Variable(3)]
        public bool bOnline;    // 是否在线

        [Variable(4)]
        public int nBattlePoint = 0;

        public DB_ChatRoom_Member()
        {
            ID = ProtocolID.DB_ChatRoom_Member;
        }

        public static DB_ChatRoom_Member Load(byte[] d)
        {
            DB_ChatRoom_Member protocol = new DB_ChatRoom_Member();
            protocol.Unpack(d);
            return protocol;
        }

        public static DB_ChatRoom_Member Load(string s)
        {
            DB_ChatRoom_Member protocol = new DB_ChatRoom_Member();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID) p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(lRoomID);
            p.Pack_int64(lPlayerID);
            // cState is written as a single byte, so only values 0 to 255 fit.
            p.Pack_byte(cState);
            p.Pack_boolean(bOnline);
            p.Pack_int32(nBattlePoint);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID) ID = (ProtocolID)p.GetU32();
            UnpackMembers(ref p);
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lRoomID = u.Get_int64();
            lPlayerID = u.Get_int64();
            cState = u.Get_byte();
            bOnline = u.Get_boolean();
            nBattlePoint = u.Get_int32();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
            sb.Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");
            sb.AppendFormat("{0:x}", lRoomID).Append(',');
            sb.AppendFormat("{0:x}", lPlayerID).Append(',');
            sb.AppendFormat("{0:x}", cState).Append(',');
            // The bool is written as "1" or "0", not as True or False.
            sb.Append(bOnline ? "1," : "0,");
            // A negative nBattlePoint prints in two's-complement hex, so -1 becomes "ffffffff,".
            sb.AppendFormat("{0:x}", nBattlePoint).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ip = p.Substring(1);
                if (base.DefaultParse(ref ip))
                {
                    int idx = ip.IndexOf("},", StringComparison.Ordinal);
                    if (idx >= 0) p = ip.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref lRoomID)) return false;
            if (!ParseLong(ref p, ref lPlayerID)) return false;
            // cState is parsed before bOnline, in the same order DefaultToString uses.
            if (!ParseByte(ref p, ref cState)) return false;
            if (!ParseBool(ref p, ref bOnline)) return false;
            if (!ParseInt(ref p, ref nBattlePoint)) return false;
            return true;
        }
    }
}
