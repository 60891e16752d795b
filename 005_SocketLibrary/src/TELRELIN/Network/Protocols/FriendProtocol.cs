/*
 * Defines the friend-list messages: an expand request and its reply, plus two search flows, one by
 * invite ID and one by name, spread across client, map-server and account-server classes. Each
 * class is a ProtocolBase subclass whose constructor fixes its ID, and whose fields pass through
 * two paired codecs. PackMembers and UnpackMembers handle binary, writing the base members first
 * and then the fields in a fixed order. DefaultToString and DefaultParse handle text, with the
 * base text in a "{...}," block and a comma after each field. Moving a field in one method of a
 * pair but not the other misaligns every value after it. M2C_FriendIDSearch holds the same name,
 * invite_id and login_time fields, in the same order, as A2M_FriendIDSearch, minus login_id.
 */
namespace TELRELIN.Network.Protocols {
    using System;
    using TELRELIN.Network.Protocols.Structure;

    #region 好友扩充上限 瞬间完成

    /// <summary>
    ///     客户端->地图服务器  好友列表扩充上限
    /// </summary>
    public class C2M_FriendExpand:ProtocolBase {
        public C2M_FriendExpand() {
            ID = ProtocolID.C2M_FriendExpand;
        }

        public static C2M_FriendExpand Load(byte[] d) {
            var p = new C2M_FriendExpand();
            p.Unpack(d);
            return p;
        }

        public static C2M_FriendExpand Load(string s) {
            var p = new C2M_FriendExpand();
            p.Parse(s);
            return p;
        }

        /// <summary>
        /// This request carries no fields. With packID true the buffer is the 32-bit ID followed by
        /// the base members; with false it holds only the base members.
        /// </summary>
        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
        }

        /// <summary>
        /// Returns the bytes consumed, which for this fieldless message are only the ID, when read,
        /// and the base members.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Only the optional braced base block is consumed; any text after it stays in p unread,
        /// and the result is still true.
        /// </summary>
        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    ///     地图服务器->客户端  好友列表扩充上限反馈
    /// </summary>
    public class M2C_FriendExpand:ProtocolBase {
        /// <summary>
        /// Packed as a signed 64-bit value ahead of LimitAdd and printed in hexadecimal, so -1
        /// appears as ffffffffffffffff in text form.
        /// </summary>
        public long lPoint;
      
        /// <summary>
        ///     扩充数量
        /// </summary>
        public uint LimitAdd;

        public M2C_FriendExpand() {
            ID = ProtocolID.M2C_FriendExpand;
        }

        public static M2C_FriendExpand Load(byte[] d) {
            var p = new M2C_FriendExpand();
            p.Unpack(d);
            return p;
        }

        /// <summary>
        /// The instance is returned even if parsing fails, because the result of Parse is
        /// discarded.
        /// </summary>
        public static M2C_FriendExpand Load(string s) {
            var p = new M2C_FriendExpand();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_int64(lPoint);
            // LimitAdd is packed as unsigned 32 bits after lPoint; its text form is hexadecimal
            // too, so an increase of 20 is written as 14.
            p.Pack_uint32(LimitAdd);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            lPoint = u.Get_int64();
            LimitAdd = u.Get_uint32();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            sb.AppendFormat("{0:x}",lPoint).Append(',');
            sb.AppendFormat("{0:x}",LimitAdd).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            // Unlike ParseArray's out parameter, these ref arguments allow the helpers to leave
            // the current value in place. Parsing stops at the first field that fails, so a bad
            // lPoint leaves LimitAdd untouched.
            if(!ParseLong(ref p,ref lPoint)) {
                return false;
            }
            if(!ParseUInt(ref p,ref LimitAdd)) {
                return false;
            }
            return true;
        }
    }

    #endregion

    #region 好友ID搜索 瞬间完成

    /// <summary>
    ///     账号服务器->地图服务器  好友ID搜索反馈
    /// </summary>
    public class A2M_FriendIDSearch:ProtocolBase {
        /// <summary>
        /// Written first on the wire and in text, before the two strings.
        /// </summary>
        public long login_id;
        /// <summary>
        /// Defaults to DateTime.MinValue, and the strings default to empty, so a freshly built
        /// instance has no null fields to pack or print.
        /// </summary>
        public DateTime login_time = DateTime.MinValue;
        public string name = string.Empty;
        public string invite_id = string.Empty;

        public A2M_FriendIDSearch() {
            ID = ProtocolID.A2M_FriendIDSearch;
        }

        public static A2M_FriendIDSearch Load(byte[] d) {
            var p = new A2M_FriendIDSearch();
            p.Unpack(d);
            return p;
        }

        public static A2M_FriendIDSearch Load(string s) {
            var p = new A2M_FriendIDSearch();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        /// <summary>
        /// Wire order is login_id, name, invite_id, login_time, which differs from the declaration
        /// order above. UnpackMembers, DefaultToString and DefaultParse all follow the wire order,
        /// so any new field must go in the same position in all four.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_string(name);
            p.Pack_string(invite_id);
            p.Pack_datetime(login_time);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        /// <summary>
        /// Reads follow the wire order used by PackMembers; the declaration order of the fields
        /// plays no part here.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            name = u.Get_string();
            invite_id = u.Get_string();
            login_time = u.Get_datetime();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            sb.AppendFormat("{0:x}",login_id).Append(',');
            sb.Append(name).Append(',');
            sb.Append(invite_id).Append(',');
            // The text form keeps only whole seconds, so 12:00:00.750 prints as 12:00:00. The '/'
            // in this custom format is the culture's date separator, so the output can vary by
            // culture.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}",login_time).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            // Text is read in the same order, login_id, name, invite_id, login_time, and each
            // helper writes straight into its field through ref.
            if(!ParseLong(ref p,ref login_id)) {
                return false;
            }
            if(!ParseString(ref p,ref name)) {
                return false;
            }
            if(!ParseString(ref p,ref invite_id)) {
                return false;
            }
            if(!ParseTime(ref p,ref login_time)) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    ///     客户端->地图服务器  好友ID搜索
    /// </summary>
    public class C2M_FriendIDSearch:ProtocolBase {
        /// <summary>
        /// Has no initializer, so it is null until assigned, unpacked or parsed.
        /// </summary>
        public string pInviteId;

        public C2M_FriendIDSearch() {
            ID = ProtocolID.C2M_FriendIDSearch;
        }

        public static C2M_FriendIDSearch Load(byte[] d) {
            var p = new C2M_FriendIDSearch();
            p.Unpack(d);
            return p;
        }

        public static C2M_FriendIDSearch Load(string s) {
            var p = new C2M_FriendIDSearch();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            // The only field, so the payload is the base members followed by this one string.
            p.Pack_string(pInviteId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            pInviteId = u.Get_string();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            sb.Append(pInviteId).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            if(!ParseString(ref p,ref pInviteId)) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    ///     地图服务器->账号服务器  好友ID搜索
    /// </summary>
    public class M2A_FriendIDSearch:ProtocolBase {
        /// <summary>
        /// login_id and EndPointID have no counterpart in C2M_FriendIDSearch; pInviteId is the only
        /// field the two share. None of the three fields has an initializer.
        /// </summary>
        public long login_id;
        public string EndPointID;
        public string pInviteId;

        public M2A_FriendIDSearch() {
            ID = ProtocolID.M2A_FriendIDSearch;
        }

        public static M2A_FriendIDSearch Load(byte[] d) {
            var p = new M2A_FriendIDSearch();
            p.Unpack(d);
            return p;
        }

        public static M2A_FriendIDSearch Load(string s) {
            var p = new M2A_FriendIDSearch();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        /// <summary>
        /// The order login_id, EndPointID, pInviteId is repeated by UnpackMembers, DefaultToString
        /// and DefaultParse.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_string(EndPointID);
            p.Pack_string(pInviteId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            EndPointID = u.Get_string();
            pInviteId = u.Get_string();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            // login_id is printed in hexadecimal, while both strings are appended as they are.
            sb.AppendFormat("{0:x}",login_id).Append(',');
            sb.Append(EndPointID).Append(',');
            sb.Append(pInviteId).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            // A failure at any of the three fields returns false at once, leaving the fields after
            // it unparsed.
            if(!ParseLong(ref p,ref login_id)) {
                return false;
            }
            if(!ParseString(ref p,ref EndPointID)) {
                return false;
            }
            if(!ParseString(ref p,ref pInviteId)) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    ///     地图服务器->客户端  好友ID搜索反馈
    /// </summary>
    public class M2C_FriendIDSearch:ProtocolBase {
        /// <summary>
        /// Defaults match A2M_FriendIDSearch: MinValue for the time and empty strings.
        /// </summary>
        public DateTime login_time = DateTime.MinValue;
        public string name = string.Empty;
        public string invite_id = string.Empty;

        public M2C_FriendIDSearch() {
            ID = ProtocolID.M2C_FriendIDSearch;
        }

        public static M2C_FriendIDSearch Load(byte[] d) {
            var p = new M2C_FriendIDSearch();
            p.Unpack(d);
            return p;
        }

        public static M2C_FriendIDSearch Load(string s) {
            var p = new M2C_FriendIDSearch();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        /// <summary>
        /// Same name, invite_id, login_time order as A2M_FriendIDSearch, without login_id in front.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_string(name);
            p.Pack_string(invite_id);
            p.Pack_datetime(login_time);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            name = u.Get_string();
            invite_id = u.Get_string();
            login_time = u.Get_datetime();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            sb.Append(name).Append(',');
            sb.Append(invite_id).Append(',');
            // Produces the same seconds-only, culture-dependent date text as A2M_FriendIDSearch.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}",login_time).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            if(!ParseString(ref p,ref name)) {
                return false;
            }
            if(!ParseString(ref p,ref invite_id)) {
                return false;
            }
            if(!ParseTime(ref p,ref login_time)) {
                return false;
            }
            return true;
        }
    }

    #endregion

    #region 好友名称搜索 瞬间完成

    /// <summary>
    ///     账号服务器->地图服务器  好友名称搜索反馈
    /// </summary>
    public class A2M_FriendNameSearch:ProtocolBase {
        /// <summary>
        /// Written before clientDatas in both forms and printed in hexadecimal.
        /// </summary>
        public long login_id;

        /// <summary>
        ///     搜索到的角色
        /// </summary>
        public DB_CLIENT_DATA[] clientDatas = new DB_CLIENT_DATA[0];

        public A2M_FriendNameSearch() {
            ID = ProtocolID.A2M_FriendNameSearch;
        }

        public static A2M_FriendNameSearch Load(byte[] d) {
            var p = new A2M_FriendNameSearch();
            p.Unpack(d);
            return p;
        }

        public static A2M_FriendNameSearch Load(string s) {
            var p = new A2M_FriendNameSearch();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.PackArray(clientDatas);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            // login_id is read before the array, and clientDatas, which starts empty rather than
            // null, is replaced with the newly built array.
            clientDatas = u.GetArray_ProtocolBase<DB_CLIENT_DATA>();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            sb.AppendFormat("{0:x}",login_id).Append(',');
            sb.Append(ArrayToString(clientDatas)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            if(!ParseLong(ref p,ref login_id)) {
                return false;
            }
            // ParseArray assigns clientDatas through its out argument even when it fails.
            if(!ParseArray(ref p,out clientDatas)) {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    ///     客户端->地图服务器  好友名称搜索
    /// </summary>
    public class C2M_FriendNameSearch:ProtocolBase {
        /// <summary>
        /// Backed by byte, with implicit values FRIEND_SEARCH = 0 and BLACKLIST_SEARCH = 1; the
        /// codecs never use the enum, only the raw SearchType byte.
        /// </summary>
        public enum TYPE:byte{
            FRIEND_SEARCH,
            BLACKLIST_SEARCH
        }

        /// <summary>
        /// Has no initializer, so it stays null until it is set, unpacked or parsed.
        /// </summary>
        public string pInputName;
        /// <summary>
        /// Stored as a plain byte rather than TYPE, so callers cast, e.g.
        /// (byte)TYPE.BLACKLIST_SEARCH gives 1. Unpacking accepts any value from 0 to 255 without
        /// mapping it to the enum.
        /// </summary>
        public byte SearchType;

        public C2M_FriendNameSearch() {
            ID = ProtocolID.C2M_FriendNameSearch;
        }

        public static C2M_FriendNameSearch Load(byte[] d) {
            var p = new C2M_FriendNameSearch();
            p.Unpack(d);
            return p;
        }

        public static C2M_FriendNameSearch Load(string s) {
            var p = new C2M_FriendNameSearch();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID) {
            var bp = new BinaryPacker();
            if(packID) {
                bp.PackU32((uint)ID);
            }
            PackMembers(ref bp);
            return bp.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p) {
            base.PackMembers(ref p);
            p.Pack_string(pInputName);
            // A single byte written after the string; UnpackMembers reads it with Get_byte in the
            // same position.
            p.Pack_byte(SearchType);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID) {
            var bu = new BinaryUnpacker(d);
            if(unpackID) {
                ID = (ProtocolID)bu.GetU32();
            }
            UnpackMembers(ref bu);
            return bu.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u) {
            base.UnpackMembers(ref u);
            pInputName = u.Get_string();
            SearchType = u.Get_byte();
        }

        public override string DefaultToString() {
            var sb = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
            if(sb.Length>0) {
                sb.Insert(0,'{').Append("},");
            }
            sb.Append(pInputName).Append(',');
            // Printed in hexadecimal, so 1 prints as 1 but 255 prints as ff.
            sb.AppendFormat("{0:x}",SearchType).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p) {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0]=='{') {
                var m = p.Substring(1);
                if(base.DefaultParse(ref m)) {
                    var i = m.IndexOf("},",StringComparison.Ordinal);
                    if(0<=i) {
                        p = m.Substring(i+2);
                    }
                }
            }
            if(!ParseString(ref p,ref pInputName)) {
                return false;
            }
            // SearchType is parsed after pInputName, mirroring the text order; a failure at either
            // field returns false.
            if(!ParseByte(ref p,ref SearchType)) {
                return false;
            }
            return true;
        }
    }

    #endregion
}
