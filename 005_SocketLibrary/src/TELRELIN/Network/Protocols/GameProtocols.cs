/*
 * Message types, each a subclass of ProtocolBase with a fixed list of public fields. Each type has
 * a binary path: DefaultPack may write a 32-bit message ID, then PackMembers writes the base
 * members and then the type's own fields, and DefaultUnpack with UnpackMembers reads them back in
 * the same order. A parallel text path works the same way: DefaultToString puts the base text in
 * braces and follows each field with a comma, and DefaultParse consumes such a string from the
 * front through a ref parameter. The constructors preset ID, and the static Load overloads build a
 * fresh instance and fill it from bytes or from text. The field order inside each Pack/Unpack pair
 * and each ToString/Parse pair is the format, so both sides of a pair must change together.
 */
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries a login id, a search name and a search type byte, which go on the wire after the
    /// base members as int64, string and byte, in that order.
    /// </summary>
    public class M2A_FriendNameSearch : ProtocolBase
    {
        public long login_id;
        public string pInputName;
        public byte SearchType;
        /// <summary>
        /// The ID set here is the value DefaultPack writes when packID is true, unless an unpack
        /// with unpackID has since overwritten it.
        /// </summary>
        public M2A_FriendNameSearch()
        {
            ID = ProtocolID.M2A_FriendNameSearch;
        }
        /// <summary>
        /// Creates a new instance, so ID already holds this type's value, and then passes the bytes
        /// to the base class's Unpack.
        /// </summary>
        public static M2A_FriendNameSearch Load(byte[] d)
        {
            M2A_FriendNameSearch ins = new M2A_FriendNameSearch();
            ins.Unpack(d);
            return ins;
        }
        /// <summary>
        /// Text counterpart of the byte overload: builds a fresh instance and passes s to the base
        /// class's Parse.
        /// </summary>
        public static M2A_FriendNameSearch Load(string s)
        {
            M2A_FriendNameSearch ins = new M2A_FriendNameSearch();
            ins.Parse(s);
            return ins;
        }
        /// <summary>
        /// The ID is written first, as an unsigned 32-bit value, only when packID is set. A reader
        /// must therefore call DefaultUnpack with the same flag. If the flags differ, the four ID
        /// bytes and the fields are read out of step.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // Base members are written before the own fields, which matches UnpackMembers, since
            // it also reads the base part first.
            base.PackMembers(ref p);
            // The order here, int64 then string then byte, is the wire layout, and UnpackMembers
            // must read in exactly this order.
            p.Pack_int64(login_id);
            p.Pack_string(pInputName);
            p.Pack_byte(SearchType);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            // Reading starts at the beginning of d. When unpackID is true, the leading 32-bit
            // value is cast back to ProtocolID and replaces the constructor's ID with whatever
            // value the bytes hold.
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            // Returns the unpacker's Index once every member has been read.
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // Mirrors PackMembers: the base part first, then login_id, pInputName and SearchType,
            // in the order they were written.
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            pInputName = u.Get_string();
            SearchType = u.Get_byte();
        }
        public override string DefaultToString()
        {
            // The base text comes first. When it is not empty, it is wrapped as {base}, so
            // DefaultParse can find where the base part ends by looking for the first "},".
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // Numbers are written in lowercase hex with no prefix, so a login_id of 255 gives
            // "ff,". Every field, the last one included, ends with a comma.
            sb.AppendFormat("{0:x}", login_id).Append(',');
            // The name is appended as it is, with no quoting or escaping. A null name appends
            // nothing and renders as an empty field.
            sb.Append(pInputName).Append(',');
            // A SearchType of 10 renders as "a,".
            sb.AppendFormat("{0:x}", SearchType).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            // A null or empty string counts as success and leaves every field as it was.
            if(string.IsNullOrEmpty(p))
                return true;

            // Only text that opens with '{' carries a base part. For text such as
            // "{...},ff,bob,a,", p ends up as "ff,bob,a," before the own fields are read.
            if(p[0] == '{')
            {
                string q = p.Substring(1);
                // The base part is parsed from a copy without the brace. If that parse fails, p
                // still holds its leading brace when the own fields are read.
                if(base.DefaultParse(ref q))
                {
                    // Looks for the first "}," in the remaining text. The +2 below skips both of
                    // its characters, and if no "}," is found, p is left unchanged.
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // Fields are read in the order DefaultToString wrote them, and each call advances p.
            // The first failure returns false, and any fields after it are left untouched.
            if(!ProtocolBase.ParseLong(ref p, ref login_id))
                return false;
            if(!ProtocolBase.ParseString(ref p, ref pInputName))
                return false;
            if(!ProtocolBase.ParseByte(ref p, ref SearchType))
                return false;

            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries one array of DB_CLIENT_DATA records after the base members.
    /// </summary>
    public class M2C_FriendNameSearch : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, not null, so a freshly built instance already holds an array
        /// to pack or print.
        /// </summary>
        public DB_CLIENT_DATA[] clientDatas = new DB_CLIENT_DATA[0];
        public M2C_FriendNameSearch()
        {
            ID = ProtocolID.M2C_FriendNameSearch;
        }
        public static M2C_FriendNameSearch Load(byte[] d)
        {
            M2C_FriendNameSearch ins = new M2C_FriendNameSearch();
            ins.Unpack(d);
            return ins;
        }
        public static M2C_FriendNameSearch Load(string s)
        {
            M2C_FriendNameSearch ins = new M2C_FriendNameSearch();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The whole array is written by PackArray. UnpackMembers reads it back with
            // GetArray_ProtocolBase, so both sides must use the same element type.
            p.PackArray(clientDatas);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            // Same layout as the other messages: an optional 32-bit ID, then the base members,
            // then the array.
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // The field is pointed at whatever GetArray_ProtocolBase returns, replacing the empty
            // default array.
            clientDatas = u.GetArray_ProtocolBase<DB_CLIENT_DATA>();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // The array text comes from the base helper ArrayToString and is followed by a comma,
            // like any other field.
            sb.Append(ArrayToString(clientDatas)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // Because clientDatas is an out argument, the language requires ParseArray to assign
            // it before returning. The field is therefore overwritten even when ParseArray returns
            // false.
            if(!ProtocolBase.ParseArray(ref p, out clientDatas))
                return false;
            
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries a list of uint ids, written after the base members.
    /// </summary>
    public class C2M_GetAchieveAward : ProtocolBase
    {
        /// <summary>
        /// Empty by default. It is read back with GetArray_uint32, a reader for this element type,
        /// not with the generic ProtocolBase reader used for record arrays.
        /// </summary>
        public uint[] Ids = new uint[0];
        public C2M_GetAchieveAward()
        {
            ID = ProtocolID.C2M_GetAchieveAward;
        }
        public static C2M_GetAchieveAward Load(byte[] d)
        {
            C2M_GetAchieveAward ins = new C2M_GetAchieveAward();
            ins.Unpack(d);
            return ins;
        }
        public static C2M_GetAchieveAward Load(string s)
        {
            C2M_GetAchieveAward ins = new C2M_GetAchieveAward();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // PackArray with uint elements pairs with GetArray_uint32 in UnpackMembers, so
            // changing the element type means changing both sides.
            p.PackArray(Ids);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Replaces the default empty array with the ids that were read.
            Ids = u.GetArray_uint32();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // ArrayToString renders the id list; how each element is formatted is left to that
            // helper.
            sb.Append(ArrayToString(Ids)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // As with every out argument, Ids is assigned by ParseArray whether or not it reports
            // success.
            if(!ProtocolBase.ParseArray(ref p, out Ids))
                return false;
            
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries a single int64 login id after the base members.
    /// </summary>
    public class M2A_GetActivityAward : ProtocolBase
    {
        public long lLoginID;
        public M2A_GetActivityAward()
        {
            ID = ProtocolID.M2A_GetActivityAward;
        }
        public static M2A_GetActivityAward Load(byte[] d)
        {
            M2A_GetActivityAward ins = new M2A_GetActivityAward();
            ins.Unpack(d);
            return ins;
        }
        public static M2A_GetActivityAward Load(string s)
        {
            M2A_GetActivityAward ins = new M2A_GetActivityAward();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // lLoginID is the only own field, so the wire form is the optional ID, then the base
            // members, then this value.
            p.Pack_int64(lLoginID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // The last read; nothing follows lLoginID in this message.
            lLoginID = u.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // An lLoginID of 4096 renders as "1000,", which is hex, not decimal.
            sb.AppendFormat("{0:x}", lLoginID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // A failure here is the only way this override returns false once the optional base
            // part has been handled.
            if(!ProtocolBase.ParseLong(ref p, ref lLoginID))
                return false;

            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Has no fields of its own. Its binary form is the optional ID plus whatever the base members
    /// write, and its text form is only the braced base part.
    /// </summary>
    public class C2M_GetActivity : ProtocolBase
    {
        public C2M_GetActivity()
        {
            ID = ProtocolID.C2M_GetActivity;
        }
        public static C2M_GetActivity Load(byte[] d)
        {
            C2M_GetActivity ins = new C2M_GetActivity();
            ins.Unpack(d);
            return ins;
        }
        public static C2M_GetActivity Load(string s)
        {
            C2M_GetActivity ins = new C2M_GetActivity();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // Only forwards to the base, so packing stays base-first, as in the other messages.
            base.PackMembers(ref p);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // Reads the base members and nothing else, matching PackMembers.
            base.UnpackMembers(ref u);
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // No field text follows the base part.
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // There are no own fields to read, so true is returned and any text left in p is not
            // examined.
            return true;
        }
    }
}

namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries an int64 named now followed by an array of DB_ACTIVITY_DATA records.
    /// </summary>
    public class M2C_GetActivity : ProtocolBase
    {
        public long now;
        /// <summary>
        /// Starts as an empty array, so packing a fresh instance writes an empty list rather than
        /// handing PackArray a null.
        /// </summary>
        public DB_ACTIVITY_DATA[] activityData = new DB_ACTIVITY_DATA[0];
        public M2C_GetActivity()
        {
            ID = ProtocolID.M2C_GetActivity;
        }
        public static M2C_GetActivity Load(byte[] d)
        {
            M2C_GetActivity ins = new M2C_GetActivity();
            ins.Unpack(d);
            return ins;
        }
        public static M2C_GetActivity Load(string s)
        {
            M2C_GetActivity ins = new M2C_GetActivity();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // now is written before activityData, and UnpackMembers, DefaultToString and
            // DefaultParse all keep that order.
            p.Pack_int64(now);
            p.PackArray(activityData);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            now = u.Get_int64();
            // The generic reader is given DB_ACTIVITY_DATA, which must match the element type
            // PackArray wrote.
            activityData = u.GetArray_ProtocolBase<DB_ACTIVITY_DATA>();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // now is printed in hex, so a value of 1000 appears as "3e8,".
            sb.AppendFormat("{0:x}", now).Append(',');
            sb.Append(ArrayToString(activityData)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // The long comes first. If it fails, activityData is not touched; if it succeeds,
            // ParseArray then overwrites activityData through out.
            if(!ProtocolBase.ParseLong(ref p, ref now))
                return false;
            if(!ProtocolBase.ParseArray(ref p, out activityData))
                return false;
            
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Has no fields of its own, so its content is the optional ID plus the base members.
    /// </summary>
    public class C2M_GetAward : ProtocolBase
    {
        public C2M_GetAward()
        {
            ID = ProtocolID.C2M_GetAward;
        }
        public static C2M_GetAward Load(byte[] d)
        {
            C2M_GetAward ins = new C2M_GetAward();
            ins.Unpack(d);
            return ins;
        }
        public static C2M_GetAward Load(string s)
        {
            C2M_GetAward ins = new C2M_GetAward();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // Forwards to the base only, so the packed form is the same as the base class's.
            base.PackMembers(ref p);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // The read mirrors PackMembers, so both sides still consume the same number of base
            // bytes.
            base.UnpackMembers(ref u);
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // Succeeds once any base part has been skipped; the remainder of p is not checked.
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries two record arrays, Award and ActivityAward, and a uint invite count, in that order
    /// on the wire and in text.
    /// </summary>
    public class M2C_GetAward : ProtocolBase
    {
        /// <summary>
        /// Unlike the other array fields in these messages, Award and ActivityAward have no
        /// initializer. They stay null until unpacking, parsing or the caller sets them.
        /// </summary>
        public DB_AWARD_DATA[] Award;
        public DB_ACTIVITYAWARD_DATA[] ActivityAward;
        public uint uInviteNumber;
        public M2C_GetAward()
        {
            ID = ProtocolID.M2C_GetAward;
        }
        public static M2C_GetAward Load(byte[] d)
        {
            M2C_GetAward ins = new M2C_GetAward();
            ins.Unpack(d);
            return ins;
        }
        public static M2C_GetAward Load(string s)
        {
            M2C_GetAward ins = new M2C_GetAward();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The order Award, ActivityAward, uInviteNumber is shared by UnpackMembers,
            // DefaultToString and DefaultParse, so reordering one means reordering all four.
            p.PackArray(Award);
            p.PackArray(ActivityAward);
            p.Pack_uint32(uInviteNumber);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Each array is read with its own element type. Swapping the two reads would decode
            // one record type's bytes as the other.
            Award = u.GetArray_ProtocolBase<DB_AWARD_DATA>();
            ActivityAward = u.GetArray_ProtocolBase<DB_ACTIVITYAWARD_DATA>();
            uInviteNumber = u.Get_uint32();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            sb.Append(ArrayToString(Award)).Append(',');
            sb.Append(ArrayToString(ActivityAward)).Append(',');
            // A uInviteNumber of 20 is written as "14,".
            sb.AppendFormat("{0:x}", uInviteNumber).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // ParseUInt is reached only after both arrays parse successfully. A failure there
            // returns false after both arrays have already been reassigned through out.
            if(!ProtocolBase.ParseArray(ref p, out Award))
                return false;
            if(!ProtocolBase.ParseArray(ref p, out ActivityAward))
                return false;
            if(!ProtocolBase.ParseUInt(ref p, ref uInviteNumber))
                return false;
            
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Has no fields of its own, so both its binary and its text form hold only what the base class
    /// contributes.
    /// </summary>
    public class C2M_GetCheckFriend : ProtocolBase
    {
        public C2M_GetCheckFriend()
        {
            ID = ProtocolID.C2M_GetCheckFriend;
        }
        public static C2M_GetCheckFriend Load(byte[] d)
        {
            C2M_GetCheckFriend ins = new C2M_GetCheckFriend();
            ins.Unpack(d);
            return ins;
        }
        public static C2M_GetCheckFriend Load(string s)
        {
            C2M_GetCheckFriend ins = new C2M_GetCheckFriend();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // Forwards to the base only, keeping the base-first packing order shared by every
            // message here.
            base.PackMembers(ref p);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // Always succeeds once the optional base part has been dealt with.
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries one array of DB_CHECKFRIEND_DATA records after the base members.
    /// </summary>
    public class M2C_GetCheckFriend : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, which UnpackMembers or DefaultParse replace.
        /// </summary>
        public DB_CHECKFRIEND_DATA[] CheckFriends = new DB_CHECKFRIEND_DATA[0];
        public M2C_GetCheckFriend()
        {
            ID = ProtocolID.M2C_GetCheckFriend;
        }
        public static M2C_GetCheckFriend Load(byte[] d)
        {
            M2C_GetCheckFriend ins = new M2C_GetCheckFriend();
            ins.Unpack(d);
            return ins;
        }
        public static M2C_GetCheckFriend Load(string s)
        {
            M2C_GetCheckFriend ins = new M2C_GetCheckFriend();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // PackArray writes CheckFriends, and UnpackMembers reads it back with
            // GetArray_ProtocolBase using the same element type.
            p.PackArray(CheckFriends);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            CheckFriends = u.GetArray_ProtocolBase<DB_CHECKFRIEND_DATA>();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // The array text is produced by ArrayToString and followed by a comma, like every
            // other field.
            sb.Append(ArrayToString(CheckFriends)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // CheckFriends is assigned through out, so it is replaced even when ParseArray returns
            // false.
            if(!ProtocolBase.ParseArray(ref p, out CheckFriends))
                return false;
            
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Has no fields of its own, so its content is the optional ID plus the base members.
    /// </summary>
    public class C2M_GetFriend : ProtocolBase
    {
        public C2M_GetFriend()
        {
            ID = ProtocolID.C2M_GetFriend;
        }
        public static C2M_GetFriend Load(byte[] d)
        {
            C2M_GetFriend ins = new C2M_GetFriend();
            ins.Unpack(d);
            return ins;
        }
        public static C2M_GetFriend Load(string s)
        {
            C2M_GetFriend ins = new C2M_GetFriend();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // Forwards to the base only, so this message packs exactly as the base class does.
            base.PackMembers(ref p);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // There is nothing to read after the base part, so this returns true.
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries a FriendList array of DB_FRIEND_DATA records and an int64 lSystemTime.
    /// </summary>
    public class M2C_GetFriend : ProtocolBase
    {
        /// <summary>
        /// Declared before FriendList but handled after it when packing, unpacking, printing and
        /// parsing, because the methods, not the declaration order, define the format.
        /// </summary>
        public long lSystemTime;
        public DB_FRIEND_DATA[] FriendList = new DB_FRIEND_DATA[0];
        public M2C_GetFriend()
        {
            ID = ProtocolID.M2C_GetFriend;
        }
        public static M2C_GetFriend Load(byte[] d)
        {
            M2C_GetFriend ins = new M2C_GetFriend();
            ins.Unpack(d);
            return ins;
        }
        public static M2C_GetFriend Load(string s)
        {
            M2C_GetFriend ins = new M2C_GetFriend();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // FriendList goes first, then lSystemTime, and UnpackMembers and DefaultParse follow
            // the same order.
            p.PackArray(FriendList);
            p.Pack_int64(lSystemTime);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            FriendList = u.GetArray_ProtocolBase<DB_FRIEND_DATA>();
            // Read only after the full array, so the array's byte length decides where this int64
            // starts.
            lSystemTime = u.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            sb.Append(ArrayToString(FriendList)).Append(',');
            // lSystemTime is printed in hex after the array text; a value of 255 gives "ff,".
            sb.AppendFormat("{0:x}", lSystemTime).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // The array comes first in text as well. A failure here returns false before
            // lSystemTime is read, leaving it unchanged.
            if(!ProtocolBase.ParseArray(ref p, out FriendList))
                return false;
            if(!ProtocolBase.ParseLong(ref p, ref lSystemTime))
                return false;
            
            return true;
        }
    }
}
namespace TELRELIN.Network.Protocols
{
    using Structure;
    using System.Text;
    /// <summary>
    /// Carries a bool flag, ReloadDB, and an int page number, PageNo.
    /// </summary>
    public class C2M_GetGift : ProtocolBase
    {
        public bool ReloadDB;
        public int PageNo;
        public C2M_GetGift()
        {
            ID = ProtocolID.C2M_GetGift;
        }
        public static C2M_GetGift Load(byte[] d)
        {
            C2M_GetGift ins = new C2M_GetGift();
            ins.Unpack(d);
            return ins;
        }
        public static C2M_GetGift Load(string s)
        {
            C2M_GetGift ins = new C2M_GetGift();
            ins.Parse(s);
            return ins;
        }
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker bp = new BinaryPacker();
            if(packID)
                bp.PackU32((uint)ID);
            PackMembers(ref bp);
            return bp.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // A boolean then a 32-bit int, which Get_boolean and Get_int32 in UnpackMembers read
            // back in this order.
            p.Pack_boolean(ReloadDB);
            p.Pack_int32(PageNo);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker bup = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)bup.GetU32();

            UnpackMembers(ref bup);
            return bup.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // The read order must match the write order, ReloadDB before PageNo.
            ReloadDB = u.Get_boolean();
            PageNo = u.Get_int32();
        }
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(sb.Length > 0)
                sb.Insert(0, '{').Append("},");

            // The flag is written as the digit 1 or 0 plus a comma, not as the bool's own text.
            sb.Append(ReloadDB ? "1," : "0,");
            // PageNo uses hex like the other numbers. Page 12 gives "c,", and -1 gives "ffffffff,"
            // because hex formatting of an int shows its two's-complement bits.
            sb.AppendFormat("{0:x}", PageNo).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
        public override bool DefaultParse(ref string p)
        {
            if(string.IsNullOrEmpty(p))
                return true;

            if(p[0] == '{')
            {
                string q = p.Substring(1);
                if(base.DefaultParse(ref q))
                {
                    int o = q.IndexOf("},", System.StringComparison.Ordinal);
                    if(o >= 0)
                        p = q.Substring(o + 2);
                }
            }

            // ReloadDB is read first. If it fails, PageNo keeps its previous value and false is
            // returned.
            if(!ProtocolBase.ParseBool(ref p, ref ReloadDB))
                return false;
            if(!ProtocolBase.ParseInt(ref p, ref PageNo))
                return false;
            
            return true;
        }
    }
}
