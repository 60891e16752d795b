/*
 * Defines the guild message classes for deleting a member, getting the member list and quitting,
 * each in A2M, C2M, M2A and M2C variants built on ProtocolBase. Each constructor fixes the
 * message's ProtocolID, and the static Load overloads create an instance and pass bytes to the
 * inherited Unpack or text to the inherited Parse. PackMembers and UnpackMembers handle the base
 * class's members first, then this class's fields in one fixed order. DefaultToString and
 * DefaultParse produce and read a comma-separated text form in that same order. When a field is
 * added or moved, all four methods must change together, or the binary or text forms stop matching
 * between sender and receiver.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    #region 公会成员删除

    /// <summary>
    /// Deletion message carrying login_id and member_id, in that order on the wire and in text; its
    /// layout is identical to M2A_GuildMemberDelete.
    /// </summary>
    public class A2M_GuildMemberDelete : ProtocolBase
    {
        public long login_id;
        public long member_id;

        /// <summary>
        /// Stores the tag that DefaultPack writes when packID is true, so every new instance,
        /// including those made by Load, starts tagged as this message.
        /// </summary>
        public A2M_GuildMemberDelete()
        {
            ID = ProtocolID.A2M_GuildMemberDelete;
        }

        /// <summary>
        /// Declared with new to hide ProtocolBase.Load, so a call through this class name returns
        /// the concrete type with its fields already filled by Unpack.
        /// </summary>
        public new static A2M_GuildMemberDelete Load(byte[] d)
        {
            var p = new A2M_GuildMemberDelete();
            p.Unpack(d);
            return p;
        }

        /// <summary>
        /// Text counterpart of the byte loader: the fresh instance's fields are filled by the
        /// inherited Parse instead of Unpack.
        /// </summary>
        public new static A2M_GuildMemberDelete Load(string s)
        {
            var p = new A2M_GuildMemberDelete();
            p.Parse(s);
            return p;
        }

        /// <summary>
        /// With packID true the buffer begins with the ID as an unsigned 32-bit value, followed by
        /// the member data; the reader must pass the same flag to DefaultUnpack, or every field is
        /// read from the wrong position.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // Base members go first, and UnpackMembers reads the base first as well, so the two
            // sides keep the same byte order.
            base.PackMembers(ref p);

            // login_id precedes member_id; swapping these two lines without swapping the reads in
            // UnpackMembers would exchange the two values on arrival.
            p.Pack_int64(login_id);
            p.Pack_int64(member_id);
        }

        /// <summary>
        /// Returns the unpacker's Index after the last field, which tells the caller how far into d
        /// the message reached.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            login_id = u.Get_int64();
            member_id = u.Get_int64();
        }

        /// <summary>
        /// Builds the text form in a pooled builder. For example, with empty base text, login_id
        /// 255 and member_id 16, the result is "ff,10,".
        /// </summary>
        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The base text is wrapped as "{...}," only when it is non-empty. DefaultParse relies
            // on the leading brace to find and skip that section.
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // Each long is written in hexadecimal followed by a comma, so 4096 becomes "1000,".
            sb.AppendFormat("{0:x}", login_id).Append(',');
            sb.AppendFormat("{0:x}", member_id).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// Null or empty input counts as success and leaves every field at its current value.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            // The leading brace marks the base section written by DefaultToString. The brace is
            // dropped, the base parses the rest, and p then moves past the first "}," in s as
            // base.DefaultParse left it.
            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // Fields are read in the order DefaultToString wrote them. On the first failure the
            // method returns false, and any field already read keeps its new value.
            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseLong(ref p, ref member_id)) return false; return true;
        }
    }

    /// <summary>
    /// Deletion message with member_id only, with no login_id before it; its layout matches
    /// M2C_GuildMemberDelete.
    /// </summary>
    public class C2M_GuildMemberDelete : ProtocolBase
    {
        public long member_id;

        public C2M_GuildMemberDelete()
        {
            ID = ProtocolID.C2M_GuildMemberDelete;
        }

        public new static C2M_GuildMemberDelete Load(byte[] d)
        {
            var p = new C2M_GuildMemberDelete();
            p.Unpack(d);
            return p;
        }

        public new static C2M_GuildMemberDelete Load(string s)
        {
            var p = new C2M_GuildMemberDelete();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            // The optional ID comes first, then base members and member_id through PackMembers.
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // The only field of this class, written after whatever the base members add.
            p.Pack_int64(member_id);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            // The position returned covers the ID when unpackID is true, plus the base members and
            // member_id.
            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            // Must stay the last read so it mirrors PackMembers.
            member_id = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // A member_id of 42 with empty base text gives "2a,".
            sb.AppendFormat("{0:x}", member_id).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    // The remainder after the first "}," becomes the input for member_id.
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // Returns false when member_id cannot be read; otherwise true.
            if (!ParseLong(ref p, ref member_id)) return false; return true;
        }
    }

    /// <summary>
    /// Same login_id then member_id layout as A2M_GuildMemberDelete, but tagged with its own
    /// ProtocolID, so the receiver tells the two apart by ID alone.
    /// </summary>
    public class M2A_GuildMemberDelete : ProtocolBase
    {
        public long login_id;
        public long member_id;

        public M2A_GuildMemberDelete()
        {
            ID = ProtocolID.M2A_GuildMemberDelete;
        }

        public new static M2A_GuildMemberDelete Load(byte[] d)
        {
            var p = new M2A_GuildMemberDelete();
            p.Unpack(d);
            return p;
        }

        public new static M2A_GuildMemberDelete Load(string s)
        {
            var p = new M2A_GuildMemberDelete();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // Order is login_id then member_id, matching the reads in UnpackMembers.
            p.Pack_int64(login_id);
            p.Pack_int64(member_id);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            login_id = u.Get_int64();
            member_id = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // Text order follows the binary order: login_id first, then member_id, each in hex
            // with a trailing comma.
            sb.AppendFormat("{0:x}", login_id).Append(',');
            sb.AppendFormat("{0:x}", member_id).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseLong(ref p, ref member_id)) return false; return true;
        }
    }

    /// <summary>
    /// Carries member_id alone, laid out like C2M_GuildMemberDelete and separated from it only by
    /// its ProtocolID.
    /// </summary>
    public class M2C_GuildMemberDelete : ProtocolBase
    {
        public long member_id;

        public M2C_GuildMemberDelete()
        {
            ID = ProtocolID.M2C_GuildMemberDelete;
        }

        public new static M2C_GuildMemberDelete Load(byte[] d)
        {
            var p = new M2C_GuildMemberDelete();
            p.Unpack(d);
            return p;
        }

        public new static M2C_GuildMemberDelete Load(string s)
        {
            var p = new M2C_GuildMemberDelete();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // Written after the base members, as in every class here.
            p.Pack_int64(member_id);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            member_id = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // One hex value plus comma after any braced base section.
            sb.AppendFormat("{0:x}", member_id).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // Reads member_id from what follows the base section, or from the start of p when
            // there is no brace.
            if (!ParseLong(ref p, ref member_id)) return false; return true;
        }
    }

    #endregion

    #region 公会成员信息

    /// <summary>
    /// Member-list message with login_id, an array of DB_GUILDMEMBER_CLIENT_DATA and two flags. Its
    /// wire and text order is login_id, Members, IsMyTodayFirstLogin, NeedNewMemberNotify, which
    /// differs from the declaration order.
    /// </summary>
    public class A2M_GuildMemberGet : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, not null, so a fresh instance can be packed or turned into
        /// text without setting Members first.
        /// </summary>
        public DB_GUILDMEMBER_CLIENT_DATA[] Members = new DB_GUILDMEMBER_CLIENT_DATA[0];
        public long login_id;
        public bool IsMyTodayFirstLogin; //是否为我第一次登录
        public bool NeedNewMemberNotify; //是否需要通知成员变更



        public A2M_GuildMemberGet()
        {
            ID = ProtocolID.A2M_GuildMemberGet;
        }

        public new static A2M_GuildMemberGet Load(byte[] d)
        {
            var p = new A2M_GuildMemberGet();
            p.Unpack(d);
            return p;
        }

        public new static A2M_GuildMemberGet Load(string s)
        {
            var p = new A2M_GuildMemberGet();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        /// <summary>
        /// Fields are written in a fixed order after the base members: login_id, the Members array,
        /// then the two flags.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // login_id goes out before Members even though it is declared after it; the read order
            // in UnpackMembers follows this line, not the declarations.
            p.Pack_int64(login_id);
            // The whole array is written through PackArray, and GetArray_ProtocolBase reads it
            // back in UnpackMembers at the same position.
            p.PackArray(Members);
            p.Pack_boolean(IsMyTodayFirstLogin);
            p.Pack_boolean(NeedNewMemberNotify);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        /// <summary>
        /// Mirrors PackMembers exactly: base, login_id, Members, then the two booleans.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            login_id = u.Get_int64();
            // Replaces the whole array with a new one built from the data.
            Members = u.GetArray_ProtocolBase<DB_GUILDMEMBER_CLIENT_DATA>();
            IsMyTodayFirstLogin = u.Get_boolean();
            NeedNewMemberNotify = u.Get_boolean();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // The four fields are written as text in the same order as in binary.
            sb.AppendFormat("{0:x}", login_id).Append(',');
            // The array's text from ArrayToString is followed by one comma, like any scalar field,
            // so ParseArray must consume exactly that text.
            sb.Append(ArrayToString(Members)).Append(',');
            // Booleans are written as "1," or "0,". With true and false the tail is "1,0,".
            sb.Append(IsMyTodayFirstLogin ? "1," : "0,");
            sb.Append(NeedNewMemberNotify ? "1," : "0,");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref login_id)) return false;
            // ParseArray assigns Members through out, so once this line runs the earlier array is
            // replaced.
            if (!ParseArray(ref p, out Members)) return false;
            if (!ParseBool(ref p, ref IsMyTodayFirstLogin)) return false;
            // The last flag is read after the first; swapping them here would exchange their
            // meanings against DefaultToString.
            if (!ParseBool(ref p, ref NeedNewMemberNotify)) return false;

            return true;
        }
    }

    /// <summary>
    /// Request message with lGuildID and lMemberId, in that order, and no login_id.
    /// </summary>
    public class C2M_GuildMemberGet : ProtocolBase
    {
        public long lGuildID;
        public long lMemberId;
        public C2M_GuildMemberGet()
        {
            ID = ProtocolID.C2M_GuildMemberGet;
        }

        public new static C2M_GuildMemberGet Load(byte[] d)
        {
            var p = new C2M_GuildMemberGet();
            p.Unpack(d);
            return p;
        }

        public new static C2M_GuildMemberGet Load(string s)
        {
            var p = new C2M_GuildMemberGet();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // lGuildID is written before lMemberId; UnpackMembers and DefaultParse read them in
            // the same order.
            p.Pack_int64(lGuildID);
            p.Pack_int64(lMemberId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            lGuildID = u.Get_int64();
            lMemberId = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // With empty base text, lGuildID 1 and lMemberId 2 give "1,2,".
            sb.AppendFormat("{0:x}", lGuildID).Append(',');
            sb.AppendFormat("{0:x}", lMemberId).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // Parsing stops at the first field that fails; lGuildID may already be updated when
            // lMemberId fails.
            if (!ParseLong(ref p, ref lGuildID)) return false;
            if (!ParseLong(ref p, ref lMemberId)) return false; return true;
        }
    }

    /// <summary>
    /// Three longs in the order login_id, lGuildID, lMemberId, each written and read at the same
    /// position.
    /// </summary>
    public class M2A_GuildMemberGet : ProtocolBase
    {
        public long login_id;
        public long lGuildID;
        public long lMemberId;
        public M2A_GuildMemberGet()
        {
            ID = ProtocolID.M2A_GuildMemberGet;
        }

        public new static M2A_GuildMemberGet Load(byte[] d)
        {
            var p = new M2A_GuildMemberGet();
            p.Unpack(d);
            return p;
        }

        public new static M2A_GuildMemberGet Load(string s)
        {
            var p = new M2A_GuildMemberGet();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // login_id leads, followed by the same two fields as C2M_GuildMemberGet.
            p.Pack_int64(login_id);
            p.Pack_int64(lGuildID);
            p.Pack_int64(lMemberId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            // The three reads mirror the three writes in PackMembers one for one.
            login_id = u.Get_int64();
            lGuildID = u.Get_int64();
            lMemberId = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // With empty base text, values 16, 1 and 2 give "10,1,2,".
            sb.AppendFormat("{0:x}", login_id).Append(',');
            sb.AppendFormat("{0:x}", lGuildID).Append(',');
            sb.AppendFormat("{0:x}", lMemberId).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // Three reads in the order written; a false return means later fields keep their
            // earlier values.
            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseLong(ref p, ref lGuildID)) return false;
            if (!ParseLong(ref p, ref lMemberId)) return false;

            return true;
        }
    }

    /// <summary>
    /// Carries the member array and NeedNewMemberNotify, without the login_id and
    /// IsMyTodayFirstLogin fields of A2M_GuildMemberGet.
    /// </summary>
    public class M2C_GuildMemberGet : ProtocolBase
    {
        /// <summary>
        /// Empty by default, so packing without setting Members writes an empty array.
        /// </summary>
        public DB_GUILDMEMBER_CLIENT_DATA[] Members = new DB_GUILDMEMBER_CLIENT_DATA[0];
        public bool NeedNewMemberNotify;
        public M2C_GuildMemberGet()
        {
            ID = ProtocolID.M2C_GuildMemberGet;
        }

        public new static M2C_GuildMemberGet Load(byte[] d)
        {
            var p = new M2C_GuildMemberGet();
            p.Unpack(d);
            return p;
        }

        public new static M2C_GuildMemberGet Load(string s)
        {
            var p = new M2C_GuildMemberGet();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // Array first, then the flag; UnpackMembers reads in the same order.
            p.PackArray(Members);
            p.Pack_boolean(NeedNewMemberNotify);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            // The array is read before the flag because PackMembers wrote it first.
            Members = u.GetArray_ProtocolBase<DB_GUILDMEMBER_CLIENT_DATA>();
            NeedNewMemberNotify = u.Get_boolean();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // The array text comes before the flag's "1," or "0,".
            sb.Append(ArrayToString(Members)).Append(',');
            sb.Append(NeedNewMemberNotify ? "1," : "0,");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // The array is parsed before the flag, matching DefaultToString.
            if (!ParseArray(ref p, out Members)) return false;
            if (!ParseBool(ref p, ref NeedNewMemberNotify)) return false;

            return true;
        }
    }
    #endregion

    #region 公会退出

    /// <summary>
    /// Quit message with login_id and the outcome flag bIsSuccess, in that order.
    /// </summary>
    public class A2M_GuildQuit : ProtocolBase
    {
        public long login_id;
        public bool bIsSuccess;
        public A2M_GuildQuit()
        {
            ID = ProtocolID.A2M_GuildQuit;
        }

        public new static A2M_GuildQuit Load(byte[] d)
        {
            var p = new A2M_GuildQuit();
            p.Unpack(d);
            return p;
        }

        public new static A2M_GuildQuit Load(string s)
        {
            var p = new A2M_GuildQuit();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // The long is written before the boolean; UnpackMembers reads them in the same order.
            p.Pack_int64(login_id);
            p.Pack_boolean(bIsSuccess);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            // Reads login_id, then bIsSuccess, after the base members.
            login_id = u.Get_int64();
            bIsSuccess = u.Get_boolean();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            sb.AppendFormat("{0:x}", login_id).Append(',');
            // Appends "1," for true and "0," for false.
            sb.Append(bIsSuccess ? "1," : "0,");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            if (!ParseLong(ref p, ref login_id)) return false;
            // bIsSuccess is parsed after login_id and is left unchanged if login_id fails first.
            if (!ParseBool(ref p, ref bIsSuccess)) return false;

            return true;
        }
    }

    /// <summary>
    /// Declares no fields of its own, so its body holds only the optional ID and whatever the base
    /// class packs.
    /// </summary>
    public class C2M_GuildQuit : ProtocolBase
    {
        public C2M_GuildQuit()
        {
            ID = ProtocolID.C2M_GuildQuit;
        }

        public new static C2M_GuildQuit Load(byte[] d)
        {
            var p = new C2M_GuildQuit();
            p.Unpack(d);
            return p;
        }

        public new static C2M_GuildQuit Load(string s)
        {
            var p = new C2M_GuildQuit();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        /// <summary>
        /// Adds nothing after the base members.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // Reads only base members, so the Index returned by DefaultUnpack ends where the base
            // data ends.
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // The result is the braced base text, or empty when the base produces nothing.
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // Returns true once the brace handling is done; any text left after the base section
            // is not examined.
            return true;
        }
    }

    /// <summary>
    /// Carries login_id only.
    /// </summary>
    public class M2A_GuildQuit : ProtocolBase
    {
        public long login_id;
        public M2A_GuildQuit()
        {
            ID = ProtocolID.M2A_GuildQuit;
        }

        public new static M2A_GuildQuit Load(byte[] d)
        {
            var p = new M2A_GuildQuit();
            p.Unpack(d);
            return p;
        }

        public new static M2A_GuildQuit Load(string s)
        {
            var p = new M2A_GuildQuit();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // The single field comes after the base members.
            p.Pack_int64(login_id);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            login_id = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // For example, login_id 255 with empty base text gives "ff,".
            sb.AppendFormat("{0:x}", login_id).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }

            // Returns false if login_id cannot be read.
            if (!ParseLong(ref p, ref login_id)) return false;

            return true;
        }
    }

    /// <summary>
    /// Carries bIsSuccess only, with no login_id, unlike A2M_GuildQuit.
    /// </summary>
    public class M2C_GuildQuit : ProtocolBase
    {
        public bool bIsSuccess;
        public M2C_GuildQuit()
        {
            ID = ProtocolID.M2C_GuildQuit;
        }

        public new static M2C_GuildQuit Load(byte[] d)
        {
            var p = new M2C_GuildQuit();
            p.Unpack(d);
            return p;
        }

        public new static M2C_GuildQuit Load(string s)
        {
            var p = new M2C_GuildQuit();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32) ID);
            PackMembers(ref p); return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // A single boolean after the base members.
            p.Pack_boolean(bIsSuccess);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();

            UnpackMembers(ref u); return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            
            // Read as the last value, matching the single write in PackMembers.
            bIsSuccess = u.Get_boolean();

        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");
            // Appends "1," or "0,", so a true result with empty base text gives "1,".
            sb.Append(bIsSuccess ? "1," : "0,");
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            if (String.IsNullOrEmpty(p)) return true;

            if (p[0] == '{')
            {
                var s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    var i = s.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) p = s.Substring(i + 2);
                }
            }
            // The flag is parsed from what follows the base section; failure returns false and
            // leaves bIsSuccess unchanged.
            if (!ParseBool(ref p, ref bIsSuccess)) return false;

            return true;
        }
    }
    #endregion
}
