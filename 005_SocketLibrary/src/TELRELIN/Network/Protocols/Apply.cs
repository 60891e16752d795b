/*
 * Defines guild-application messages. Each is a ProtocolBase subclass whose constructor assigns a
 * fixed ProtocolID, and each has a binary form and a text form. DefaultPack writes the binary form
 * through PackMembers into a BinaryPacker, and DefaultUnpack reads it back through UnpackMembers;
 * both handle base fields first, then the class's own fields in declaration order. DefaultToString
 * writes the text form with the base text in braces and each field followed by a comma, and
 * DefaultParse reads that layout in the same order. The static Load overloads build a fresh
 * instance and pass the input to the inherited Unpack or Parse. A field added to a class must go
 * in the same position in all four member methods, or neither form round-trips.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Message carrying login_id and lGuildID, in that order in both the binary and the text form.
    /// </summary>
    public class M2A_GuildApplicantGet : ProtocolBase
    {
        public long login_id; //登陆服务器分配的id
        public long lGuildID;

        /// <summary>
        /// Assigning ID here means every instance, including those built by Load, already has the
        /// right ProtocolID even when DefaultUnpack is told not to read one.
        /// </summary>
        public M2A_GuildApplicantGet()
        {
            ID = ProtocolID.M2A_GuildApplicantGet;
        }

        /// <summary>
        /// Always builds a fresh instance, so no field from an earlier message can carry into the
        /// result, then fills it through the inherited Unpack.
        /// </summary>
        public static M2A_GuildApplicantGet Load(byte[] d)
        {
            M2A_GuildApplicantGet ret = new M2A_GuildApplicantGet();
            ret.Unpack(d);
            return ret;
        }

        /// <summary>
        /// Text counterpart of the byte-array Load; it expects the comma-separated layout that
        /// DefaultToString produces.
        /// </summary>
        public static M2A_GuildApplicantGet Load(string s)
        {
            M2A_GuildApplicantGet ret = new M2A_GuildApplicantGet();
            ret.Parse(s);
            return ret;
        }

        /// <summary>
        /// With packID true the ProtocolID is written as an unsigned 32-bit value ahead of the
        /// members, matching DefaultUnpack with unpackID true. A buffer must be read with the same
        /// setting it was written with, or every field is read from the wrong position.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            // Members go through the virtual PackMembers, so base fields precede this class's
            // fields, and the packer's buffer is the whole result.
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// Write order is base members, login_id, lGuildID. The binary form carries no field names,
        /// so UnpackMembers must read in exactly this order.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_int64(lGuildID);
        }

        /// <summary>
        /// Reads from the start of d and returns u.Index, the unpacker's position after the last
        /// field, which tells the caller how much of d this message used. With unpackID false, the
        /// ID set by the constructor is kept.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Reads mirror PackMembers one for one; reordering either side alone makes both ids
            // come back swapped.
            login_id = u.Get_int64();
            lGuildID = u.Get_int64();
        }

        /// <summary>
        /// Produces text like "{base}," followed by each field in lowercase hex with a trailing
        /// comma. For example, login_id 26 and lGuildID 255 with empty base text give "1a,ff,". A
        /// negative value such as -1 prints as sixteen f characters, because hex formatting of a
        /// long shows its two's-complement bits.
        /// </summary>
        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The brace wrapper is added only when the base produced text, so a base section to
            // skip exists only when the string starts with '{'.
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            s.AppendFormat("{0:x}", login_id).Append(',');
            s.AppendFormat("{0:x}", lGuildID).Append(',');
            // The builder obtained from Acquire is handed back through GetStringAndRelease, which
            // also yields the finished string; every method here uses this pairing.
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        /// <summary>
        /// Returns true without touching any field when the text is null or empty, so empty input
        /// leaves the current values in place.
        /// </summary>
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            // A leading '{' marks the base section. It is dropped, the base parses the rest, and p
            // moves just past the first "}," only if that parse succeeds and the marker is found;
            // otherwise p keeps its original text.
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            // Fields are read in the order DefaultToString wrote them, and the first helper that
            // fails makes the method return false. Fields before it are already set and later ones
            // are not attempted. For a round trip, ParseLong must accept the hex digits written
            // above.
            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseLong(ref p, ref lGuildID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message holding a list of applicant records. PackArray packs the list as one unit, and
    /// GetArray_ProtocolBase rebuilds it on unpack.
    /// </summary>
    public class M2C_GuildApplicantGet : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a freshly constructed message never hands
        /// null to PackArray or ArrayToString.
        /// </summary>
        public M2C_GUILDAPPLICANT_DATA[] applicants = new M2C_GUILDAPPLICANT_DATA[0];

        public M2C_GuildApplicantGet()
        {
            ID = ProtocolID.M2C_GuildApplicantGet;
        }

        public static M2C_GuildApplicantGet Load(byte[] d)
        {
            M2C_GuildApplicantGet ret = new M2C_GuildApplicantGet();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_GuildApplicantGet Load(string s)
        {
            M2C_GuildApplicantGet ret = new M2C_GuildApplicantGet();
            ret.Parse(s);
            return ret;
        }

        /// <summary>
        /// Same ID-prefix rule as every DefaultPack here; only the member list differs between
        /// classes.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The array is the only member after the base fields, so the applicant records start
            // right after any base data.
            p.PackArray(applicants);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            // Control passes to the virtual UnpackMembers, so the base fields are consumed before
            // the array.
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // The field is reassigned to the array the unpacker returns rather than filled in
            // place, so a reference to the previous applicants array keeps the old contents.
            applicants = u.GetArray_ProtocolBase<M2C_GUILDAPPLICANT_DATA>();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            // The text from ArrayToString is followed by one comma, just like a scalar field.
            s.Append(ArrayToString(applicants)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            // ParseArray assigns applicants through an out parameter, which the language requires
            // it to set, so the field is replaced even when parsing fails.
            if (!ParseArray<M2C_GUILDAPPLICANT_DATA>(ref p, out applicants)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message with three 64-bit ids followed by one nested applicant record; the numbers come
    /// first and the record last in both forms.
    /// </summary>
    public class A2M_GuildApply : ProtocolBase
    {
        public long login_id; //登陆服务器分配的id
        public long lGuildId; //申请的公会ID
        public long lMasterId; //申请的公会的会长ID
        /// <summary>
        /// Has no initializer, so it stays null until set or unpacked. DefaultToString then writes
        /// "{},", because appending a null object to a StringBuilder adds nothing.
        /// </summary>
        public M2C_GUILDAPPLICANT_DATA applicant; //申请的信息

        public A2M_GuildApply()
        {
            ID = ProtocolID.A2M_GuildApply;
        }

        public static A2M_GuildApply Load(byte[] d)
        {
            A2M_GuildApply ret = new A2M_GuildApply();
            ret.Unpack(d);
            return ret;
        }

        public static A2M_GuildApply Load(string s)
        {
            A2M_GuildApply ret = new A2M_GuildApply();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_int64(lGuildId);
            p.Pack_int64(lMasterId);
            // The nested record is packed with the flag false and read with GetProtocolBase(false)
            // in UnpackMembers. The flags on both sides must agree for the bytes to line up.
            p.PackProtocolBase(applicant, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            lGuildId = u.Get_int64();
            lMasterId = u.Get_int64();
            // GetProtocolBase yields a record that replaces whatever applicant held before.
            applicant = u.GetProtocolBase<M2C_GUILDAPPLICANT_DATA>(false);
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            // All three ids print as hex in declaration order, so a guild id of 4096 appears as
            // "1000,".
            s.AppendFormat("{0:x}", login_id).Append(',');
            s.AppendFormat("{0:x}", lGuildId).Append(',');
            s.AppendFormat("{0:x}", lMasterId).Append(',');
            // The nested record's text is wrapped in braces and followed by a comma, the same
            // shape used for the base section.
            s.Append('{').Append(applicant).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseLong(ref p, ref lGuildId)) return false;
            if (!ParseLong(ref p, ref lMasterId)) return false;
            // applicant is an out argument, so it is overwritten even if ParseProtocol fails.
            if (!ParseProtocol(ref p, out applicant)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message pairing a login_id with a new member record and a guild record. Both records are
    /// packed with the false flag after the id.
    /// </summary>
    public class A2M_GuildApplyAccept : ProtocolBase
    {
        public long login_id; //登陆服务器分配的id
        /// <summary>
        /// NewMember starts as an empty record while guild starts null, so a fresh instance packs a
        /// default member but passes null to PackProtocolBase for guild.
        /// </summary>
        public DB_GUILDMEMBER_CLIENT_DATA NewMember = new DB_GUILDMEMBER_CLIENT_DATA();
        public DB_GUILD_DATA guild; //更新的公会信息 

        public A2M_GuildApplyAccept()
        {
            ID = ProtocolID.A2M_GuildApplyAccept;
        }

        public static A2M_GuildApplyAccept Load(byte[] d)
        {
            A2M_GuildApplyAccept ret = new A2M_GuildApplyAccept();
            ret.Unpack(d);
            return ret;
        }

        public static A2M_GuildApplyAccept Load(string s)
        {
            A2M_GuildApplyAccept ret = new A2M_GuildApplyAccept();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.PackProtocolBase(NewMember, false);
            // guild is written after NewMember. UnpackMembers reads in that order too, and
            // changing the order on only one side would read member bytes as guild data.
            p.PackProtocolBase(guild, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            NewMember = u.GetProtocolBase<DB_GUILDMEMBER_CLIENT_DATA>(false);
            // Each record read replaces the field object rather than updating the existing one.
            guild = u.GetProtocolBase<DB_GUILD_DATA>(false);
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            s.AppendFormat("{0:x}", login_id).Append(',');
            s.Append('{').Append(NewMember).Append("},");
            // A null guild prints as "{}," for the same reason as a null applicant.
            s.Append('{').Append(guild).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref login_id)) return false;
            // Both records are out arguments. If NewMember fails, NewMember has already been
            // replaced while guild keeps its earlier value, because the method returns before
            // reaching it.
            if (!ParseProtocol(ref p, out NewMember)) return false;
            if (!ParseProtocol(ref p, out guild)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message whose only member after the base fields is the new member record, packed with the
    /// false flag.
    /// </summary>
    public class M2C_GuildApplyAccept : ProtocolBase
    {
        /// <summary>
        /// Initialized so that packing or printing a fresh instance works on an empty record
        /// instead of null.
        /// </summary>
        public DB_GUILDMEMBER_CLIENT_DATA NewMember = new DB_GUILDMEMBER_CLIENT_DATA();

        public M2C_GuildApplyAccept()
        {
            ID = ProtocolID.M2C_GuildApplyAccept;
        }

        public static M2C_GuildApplyAccept Load(byte[] d)
        {
            M2C_GuildApplyAccept ret = new M2C_GuildApplyAccept();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_GuildApplyAccept Load(string s)
        {
            M2C_GuildApplyAccept ret = new M2C_GuildApplyAccept();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The member record is the entire payload after the base members.
            p.PackProtocolBase(NewMember, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // The unpacked record replaces the constructor's empty one.
            NewMember = u.GetProtocolBase<DB_GUILDMEMBER_CLIENT_DATA>(false);
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            // Prints as "{member text}," even when there is no base text.
            s.Append('{').Append(NewMember).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            // out assignment replaces NewMember whether or not parsing succeeds.
            if (!ParseProtocol(ref p, out NewMember)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message carrying a single guild id.
    /// </summary>
    public class C2M_GuildApply : ProtocolBase
    {
        public long lGuildID;

        public C2M_GuildApply()
        {
            ID = ProtocolID.C2M_GuildApply;
        }

        public static C2M_GuildApply Load(byte[] d)
        {
            C2M_GuildApply ret = new C2M_GuildApply();
            ret.Unpack(d);
            return ret;
        }

        public static C2M_GuildApply Load(string s)
        {
            C2M_GuildApply ret = new C2M_GuildApply();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The guild id is the only member after the base fields.
            p.Pack_int64(lGuildID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Read back as a 64-bit value in the same position it was packed.
            lGuildID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            // For example, lGuildID 4096 prints as "1000,".
            s.AppendFormat("{0:x}", lGuildID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            // The single ParseLong decides the whole result after any base section.
            if (!ParseLong(ref p, ref lGuildID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message carrying an applicant id and a yes/no flag.
    /// </summary>
    public class C2M_GuildApplyCheck : ProtocolBase
    {
        public long applicant_id; //申请者的ID
        public bool bIsAgree; //同意与否

        public C2M_GuildApplyCheck()
        {
            ID = ProtocolID.C2M_GuildApplyCheck;
        }

        public static C2M_GuildApplyCheck Load(byte[] d)
        {
            C2M_GuildApplyCheck ret = new C2M_GuildApplyCheck();
            ret.Unpack(d);
            return ret;
        }

        public static C2M_GuildApplyCheck Load(string s)
        {
            C2M_GuildApplyCheck ret = new C2M_GuildApplyCheck();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(applicant_id);
            // The bool is written after the id, and Get_boolean reads it back from the same
            // position.
            p.Pack_boolean(bIsAgree);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            applicant_id = u.Get_int64();
            bIsAgree = u.Get_boolean();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            s.AppendFormat("{0:x}", applicant_id).Append(',');
            // Bool text is "1," or "0," rather than "True" or "False", so ParseBool must accept
            // these digits for a round trip.
            s.Append(bIsAgree ? "1," : "0,");
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref applicant_id)) return false;
            // The flag is parsed last, matching its position in DefaultToString.
            if (!ParseBool(ref p, ref bIsAgree)) return false;
            return true;
        }
    }

    /// <summary>
    /// Same applicant id and flag as C2M_GuildApplyCheck, with a login_id placed before them in
    /// every form.
    /// </summary>
    public class M2A_GuildApplyCheck : ProtocolBase
    {
        public long login_id; //登陆服务器分配的id
        public long applicant_id; //申请者的ID
        public bool bIsAgree; //同意与否

        public M2A_GuildApplyCheck()
        {
            ID = ProtocolID.M2A_GuildApplyCheck;
        }

        public static M2A_GuildApplyCheck Load(byte[] d)
        {
            M2A_GuildApplyCheck ret = new M2A_GuildApplyCheck();
            ret.Unpack(d);
            return ret;
        }

        public static M2A_GuildApplyCheck Load(string s)
        {
            M2A_GuildApplyCheck ret = new M2A_GuildApplyCheck();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_int64(applicant_id);
            // Order is login_id, applicant_id, bIsAgree, and UnpackMembers reads in the same
            // order.
            p.Pack_boolean(bIsAgree);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            applicant_id = u.Get_int64();
            // Reads mirror the three writes in PackMembers.
            bIsAgree = u.Get_boolean();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            s.AppendFormat("{0:x}", login_id).Append(',');
            s.AppendFormat("{0:x}", applicant_id).Append(',');
            // The flag prints as "1," or "0," after the two hex ids.
            s.Append(bIsAgree ? "1," : "0,");
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseLong(ref p, ref applicant_id)) return false;
            // Parsing follows the printed order; a failure on the flag returns false after both
            // ids are already set.
            if (!ParseBool(ref p, ref bIsAgree)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message carrying two 64-bit ids and a one-byte result.
    /// </summary>
    public class A2M_GuildApplyDeny : ProtocolBase
    {
        public long login_id; //登陆服务器分配的id
        public long applicant_id; //申请者的ID
        /// <summary>
        /// Defaults to 1, so an instance sent without setting cResult reports the value the field
        /// comment lists as success; M2C_GuildApplyDeny defaults to 0 instead.
        /// </summary>
        public byte cResult = 1; //处理的结果: 0-出错, 1-成功

        public A2M_GuildApplyDeny()
        {
            ID = ProtocolID.A2M_GuildApplyDeny;
        }

        public static A2M_GuildApplyDeny Load(byte[] d)
        {
            A2M_GuildApplyDeny ret = new A2M_GuildApplyDeny();
            ret.Unpack(d);
            return ret;
        }

        public static A2M_GuildApplyDeny Load(string s)
        {
            A2M_GuildApplyDeny ret = new A2M_GuildApplyDeny();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_int64(applicant_id);
            // Pack_byte writes the result after both ids, and Get_byte reads it back from that
            // position.
            p.Pack_byte(cResult);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            applicant_id = u.Get_int64();
            // A bad or short buffer fails at whatever point the unpacker reaches; fields read
            // before that point already hold new values.
            cResult = u.Get_byte();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            s.AppendFormat("{0:x}", login_id).Append(',');
            s.AppendFormat("{0:x}", applicant_id).Append(',');
            // The byte also prints in hex: 1 prints as "1" and 10 as "a", so ParseByte must read
            // hex for a round trip.
            s.AppendFormat("{0:x}", cResult).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref login_id)) return false;
            if (!ParseLong(ref p, ref applicant_id)) return false;
            // The result is parsed last, matching the printed order.
            if (!ParseByte(ref p, ref cResult)) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries the same applicant id and result as A2M_GuildApplyDeny, without login_id.
    /// </summary>
    public class M2C_GuildApplyDeny : ProtocolBase
    {
        public long applicant_id; //申请者的ID
        /// <summary>
        /// Has no initializer, so it is 0 until set, the value the comment gives as an error.
        /// </summary>
        public byte cResult; //处理的结果 0-出错， 1-成功

        public M2C_GuildApplyDeny()
        {
            ID = ProtocolID.M2C_GuildApplyDeny;
        }

        public static M2C_GuildApplyDeny Load(byte[] d)
        {
            M2C_GuildApplyDeny ret = new M2C_GuildApplyDeny();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_GuildApplyDeny Load(string s)
        {
            M2C_GuildApplyDeny ret = new M2C_GuildApplyDeny();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(applicant_id);
            // The result byte follows the id, and UnpackMembers reads in the same order.
            p.Pack_byte(cResult);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            applicant_id = u.Get_int64();
            cResult = u.Get_byte();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            s.AppendFormat("{0:x}", applicant_id).Append(',');
            // A result of 1 prints as "1,".
            s.AppendFormat("{0:x}", cResult).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref applicant_id)) return false;
            // Order matches DefaultToString: id, then result.
            if (!ParseByte(ref p, ref cResult)) return false;
            return true;
        }
    }

    /// <summary>
    /// Same two fields in the same order as M2A_GuildApplicantGet, under a different ProtocolID.
    /// With packID false the two produce identical layouts, and only the ID prefix tells them
    /// apart.
    /// </summary>
    public class M2A_GuildApply : ProtocolBase
    {
        public long login_id; //登陆服务器分配的id
        public long lGuildID;

        public M2A_GuildApply()
        {
            ID = ProtocolID.M2A_GuildApply;
        }

        public static M2A_GuildApply Load(byte[] d)
        {
            M2A_GuildApply ret = new M2A_GuildApply();
            ret.Unpack(d);
            return ret;
        }

        public static M2A_GuildApply Load(string s)
        {
            M2A_GuildApply ret = new M2A_GuildApply();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // login_id is written before lGuildID, as in UnpackMembers.
            p.Pack_int64(login_id);
            p.Pack_int64(lGuildID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            // Reads mirror the writes in PackMembers.
            lGuildID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            s.AppendFormat("{0:x}", login_id).Append(',');
            // For example, login_id 1 and lGuildID 2 print as "1,2,".
            s.AppendFormat("{0:x}", lGuildID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            if (!ParseLong(ref p, ref login_id)) return false;
            // A failure on lGuildID returns false after login_id is already set.
            if (!ParseLong(ref p, ref lGuildID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Message carrying a guild id alone.
    /// </summary>
    public class M2C_GuildApply : ProtocolBase
    {
        public long lGuildId; //工会Id

        public M2C_GuildApply()
        {
            ID = ProtocolID.M2C_GuildApply;
        }

        public static M2C_GuildApply Load(byte[] d)
        {
            M2C_GuildApply ret = new M2C_GuildApply();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_GuildApply Load(string s)
        {
            M2C_GuildApply ret = new M2C_GuildApply();
            ret.Parse(s);
            return ret;
        }

        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((UInt32)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // The guild id is the only member after the base fields.
            p.Pack_int64(lGuildId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Read from the position right after the base members.
            lGuildId = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");
            // Printed as hex with a trailing comma, for example 255 as "ff,".
            s.AppendFormat("{0:x}", lGuildId).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int idx = ss.IndexOf("},", System.StringComparison.Ordinal);
                    if (idx >= 0)
                        p = ss.Substring(idx + 2);
                }
            }
            // The single ParseLong decides the result once any base section has been skipped.
            if (!ParseLong(ref p, ref lGuildId)) return false;
            return true;
        }
    }
}
