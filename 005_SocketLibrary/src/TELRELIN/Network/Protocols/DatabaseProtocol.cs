/*
 * Defines small messages that each hold a login, mail, notify, award or dialog value, item
 * records, or a points-deduction record, and convert them to bytes and to text and back. Each
 * constructor sets the class's ProtocolID. PackMembers writes the base members and then every
 * field in declaration order, and UnpackMembers reads them back in that same order. DefaultPack
 * and DefaultUnpack add or read an optional uint32 ID in front of that. DefaultToString writes
 * each number in lowercase hex followed by a comma, and DefaultParse consumes the same fields from
 * a string passed by reference.
 */
using System;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Records one points deduction: login, auth string, server-set byte, mall entry, count, cost,
    /// four paid-point amounts and a source byte that the Source property exposes as an enum.
    /// </summary>
    [Obsolete("XQZ 2017APR12 Obsolete, see BuyItemRow")]
    public class M2A_DecPointsLog : ProtocolBase
    {
        public long lLoginID;
        public string sLinkAuthId;
        public byte cServerSetId;
        public uint uMallID;
        public int nCount;
        public int nCostPoint;
        public long lPtsPaidIOS;
        public long lPtsPaidADR;
        public long lPtsPaidFree;
        public long lPtsPaidPre;
        /// <summary>
        /// Kept as a raw byte so it packs with Pack_byte; the Source property casts it to and from
        /// DecPointsSource.
        /// </summary>
        public byte source;

        public M2A_DecPointsLog()
        {
            ID = ProtocolID.M2A_DecPointsLog;
        }

        /// <summary>
        /// The new instance already carries its ProtocolID from the constructor before the base
        /// Unpack fills it from the bytes.
        /// </summary>
        public static M2A_DecPointsLog Load(byte[] d)
        {
            var p = new M2A_DecPointsLog();
            p.Unpack(d);
            return p;
        }
        public static M2A_DecPointsLog Load(string s)
        {
            var p = new M2A_DecPointsLog();
            p.Parse(s);
            return p;
        }
        /// <summary>
        /// When packID is true the ID goes first as a uint32, ahead of every member. A receiver
        /// must unpack with the same flag, or those four values are read as the start of the base
        /// members.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // This order is the wire format: base members, login ID, auth string, server-set byte,
            // mall ID, count, cost, the four paid amounts, then source. UnpackMembers below must
            // mirror it field for field and type for type.
            base.PackMembers(ref p);
            p.Pack_int64(lLoginID);
            p.Pack_string(sLinkAuthId);
            p.Pack_byte(cServerSetId);
            p.Pack_uint32(uMallID);
            p.Pack_int32(nCount);
            p.Pack_int32(nCostPoint);
            p.Pack_int64(lPtsPaidIOS);
            p.Pack_int64(lPtsPaidADR);
            p.Pack_int64(lPtsPaidFree);
            p.Pack_int64(lPtsPaidPre);
            p.Pack_byte(source);
        }
        /// <summary>
        /// Returns the unpacker's position after the last field it read, which tells the caller
        /// where this message ended inside d.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // Reads in the exact order PackMembers wrote. The three int64 paid amounts in the
            // middle have the same type, so reordering them here would go unnoticed and silently
            // swap values.
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
            sLinkAuthId = u.Get_string();
            cServerSetId = u.Get_byte();
            uMallID = u.Get_uint32();
            nCount = u.Get_int32();
            nCostPoint = u.Get_int32();
            lPtsPaidIOS = u.Get_int64();
            lPtsPaidADR = u.Get_int64();
            lPtsPaidFree = u.Get_int64();
            lPtsPaidPre = u.Get_int64();
            source = u.Get_byte();
        }

        public override string DefaultToString()
        {
            // Takes a builder with initial capacity 0x80 from the shared cache.
            // GetStringAndRelease at the end hands it back, so the builder must not be used after
            // that call.
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // Every number is written in lowercase hex with no prefix. For example, an nCount of
            // 26 prints as "1a", and an nCostPoint of -1 prints as "ffffffff", the int's
            // two's-complement bits.
            sb.AppendFormat("{0:x}", lLoginID).Append(',');
            // The auth string is appended as is, without quotes, between the surrounding commas.
            sb.Append(sLinkAuthId).Append(',');
            sb.AppendFormat("{0:x}", cServerSetId).Append(',');
            sb.AppendFormat("{0:x}", uMallID).Append(',');
            sb.AppendFormat("{0:x}", nCount).Append(',');
            sb.AppendFormat("{0:x}", nCostPoint).Append(',');
            sb.AppendFormat("{0:x}", lPtsPaidIOS).Append(',');
            sb.AppendFormat("{0:x}", lPtsPaidADR).Append(',');
            sb.AppendFormat("{0:x}", lPtsPaidFree).Append(',');
            sb.AppendFormat("{0:x}", lPtsPaidPre).Append(',');
            sb.AppendFormat("{0:x}", source).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            // A null or empty string counts as success and changes no field, so Load on such a
            // string yields an instance with default values.
            if (string.IsNullOrEmpty(s)) return true;
            // A leading brace means base text is present. The base parses the text after the
            // brace, and s moves past the first "}," only if that parse succeeds and the marker is
            // found. Otherwise s keeps its brace for the field parsing below.
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // Fields are read in the order DefaultToString writes them, and each helper takes s by
            // reference. The first failure returns false at once, leaving the fields already
            // parsed updated and the rest at their old values.
            if (!ProtocolBase.ParseLong(ref s, ref lLoginID)) return false;
            if (!ProtocolBase.ParseString(ref s, ref sLinkAuthId)) return false;
            if (!ProtocolBase.ParseByte(ref s, ref cServerSetId)) return false;
            if (!ProtocolBase.ParseUInt(ref s, ref uMallID)) return false;
            if (!ProtocolBase.ParseInt(ref s, ref nCount)) return false;
            if (!ProtocolBase.ParseInt(ref s, ref nCostPoint)) return false;
            if (!ProtocolBase.ParseLong(ref s, ref lPtsPaidIOS)) return false;
            if (!ProtocolBase.ParseLong(ref s, ref lPtsPaidADR)) return false;
            if (!ProtocolBase.ParseLong(ref s, ref lPtsPaidFree)) return false;
            if (!ProtocolBase.ParseLong(ref s, ref lPtsPaidPre)) return false;
            if (!ProtocolBase.ParseByte(ref s, ref source)) return false;
            return true;
        }

        // custom methods below:
        #region Custom methods

        public DecPointsSource Source { get { return (DecPointsSource)(this.source); } set { this.source = (byte)value; } }

        #endregion
    }

    /// <summary>
    /// Pairs an int64 login ID with a uint32 uID.
    /// </summary>
    public class M2A_DelActivitySoloAward : ProtocolBase
    {
        public long lLoginID;
        public uint uID;

        public M2A_DelActivitySoloAward()
        {
            ID = ProtocolID.M2A_DelActivitySoloAward;
        }

        public static M2A_DelActivitySoloAward Load(byte[] d)
        {
            var p = new M2A_DelActivitySoloAward();
            p.Unpack(d);
            return p;
        }
        public static M2A_DelActivitySoloAward Load(string s)
        {
            var p = new M2A_DelActivitySoloAward();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // Layout after the base members is lLoginID as int64, then uID as uint32.
            // UnpackMembers reads the same two in the same order.
            base.PackMembers(ref p);
            p.Pack_int64(lLoginID);
            p.Pack_uint32(uID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            // The position returned lets a caller that holds several messages in one buffer find
            // where this one ended.
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
            uID = u.Get_uint32();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // Example: an lLoginID of 4096 and a uID of 10 give "1000,a," after any braced base
            // text.
            sb.AppendFormat("{0:x}", lLoginID).Append(',');
            sb.AppendFormat("{0:x}", uID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // If uID fails to parse, false is returned, but lLoginID keeps the value it was just
            // given.
            if (!ProtocolBase.ParseLong(ref s, ref lLoginID)) return false;
            if (!ProtocolBase.ParseUInt(ref s, ref uID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries only an int64 LoginID after the base members.
    /// </summary>
    public class A2M_DelCharacter : ProtocolBase
    {
        public long LoginID;


        public A2M_DelCharacter()
        {
            ID = ProtocolID.A2M_DelCharacter;
        }

        public static A2M_DelCharacter Load(byte[] d)
        {
            var p = new A2M_DelCharacter();
            p.Unpack(d);
            return p;
        }
        public static A2M_DelCharacter Load(string s)
        {
            var p = new A2M_DelCharacter();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                // The constructor's ProtocolID is what gets written here when packID is true.
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(LoginID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            // With unpackID false, d must start directly with the base members, as written by
            // DefaultPack(false).
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            LoginID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // A negative LoginID prints as its full 64-bit two's-complement pattern, so -2 becomes
            // "fffffffffffffffe".
            sb.AppendFormat("{0:x}", LoginID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // The single field is parsed after any braced base text has been skipped.
            if (!ProtocolBase.ParseLong(ref s, ref LoginID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries a login ID and an AwardID. Both are packed with Pack_int64, whereas
    /// M2A_DelActivitySoloAward packs its second field with Pack_uint32.
    /// </summary>
    public class A2D_DeleteActivitySoloAward : ProtocolBase
    {
        public long lLoginID;
        public long AwardID;


        public A2D_DeleteActivitySoloAward()
        {
            ID = ProtocolID.A2D_DeleteActivitySoloAward;
        }

        public static A2D_DeleteActivitySoloAward Load(byte[] d)
        {
            var p = new A2D_DeleteActivitySoloAward();
            p.Unpack(d);
            return p;
        }
        public static A2D_DeleteActivitySoloAward Load(string s)
        {
            var p = new A2D_DeleteActivitySoloAward();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            // Two int64 values follow the base members, login ID first, then AwardID. Reordering
            // them here without doing the same in UnpackMembers would exchange the two values on
            // read, since both have the same type.
            base.PackMembers(ref p);
            p.Pack_int64(lLoginID);
            p.Pack_int64(AwardID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
            AwardID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // Example: an lLoginID of 1 and an AwardID of 255 print as "1,ff,".
            sb.AppendFormat("{0:x}", lLoginID).Append(',');
            sb.AppendFormat("{0:x}", AwardID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // Parsing matches the order of DefaultToString: lLoginID first, then AwardID.
            if (!ProtocolBase.ParseLong(ref s, ref lLoginID)) return false;
            if (!ProtocolBase.ParseLong(ref s, ref AwardID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Carries an array of DB_ITEM_DATA records.
    /// </summary>
    public class A2D_DeleteItems : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so packing or printing a message that was never filled does
        /// not meet null.
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[] Items = new TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[] { };


        public A2D_DeleteItems()
        {
            ID = ProtocolID.A2D_DeleteItems;
        }

        public static A2D_DeleteItems Load(byte[] d)
        {
            var p = new A2D_DeleteItems();
            p.Unpack(d);
            return p;
        }
        public static A2D_DeleteItems Load(string s)
        {
            var p = new A2D_DeleteItems();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // PackArray writes the whole Items array. UnpackMembers reads it back through
            // GetArray_ProtocolBase with DB_ITEM_DATA as the element type.
            p.PackArray(Items);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Replaces Items with the array the unpacker builds, so the previous array is not kept
            // or merged.
            Items = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA>();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // The array's text comes from ArrayToString and is followed by one comma, the same as
            // a plain field.
            sb.Append(ProtocolBase.ArrayToString(Items)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // ParseArray assigns Items through out, so Items is overwritten even when the call
            // returns false.
            if (!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA>(ref s, out Items)) return false;
            return true;
        }
    }

    /// <summary>
    /// Holds a single int64 MailID.
    /// </summary>
    public class A2D_DelMail : ProtocolBase
    {
        public long MailID;


        public A2D_DelMail()
        {
            ID = ProtocolID.A2D_DelMail;
        }

        public static A2D_DelMail Load(byte[] d)
        {
            var p = new A2D_DelMail();
            p.Unpack(d);
            return p;
        }
        public static A2D_DelMail Load(string s)
        {
            var p = new A2D_DelMail();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The only member after the base members. UnpackMembers must read exactly one int64
            // back.
            p.Pack_int64(MailID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            MailID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // For example, a MailID of 3000 prints as "bb8,".
            sb.AppendFormat("{0:x}", MailID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            if (!ProtocolBase.ParseLong(ref s, ref MailID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Holds one int64 UniqID. The byte layout after the ID matches M2C_DelMail, so only the
    /// constructor's ProtocolID, packed when packID is true, tells the two apart.
    /// </summary>
    public class C2M_DelMail : ProtocolBase
    {
        public long UniqID;

        public C2M_DelMail()
        {
            ID = ProtocolID.C2M_DelMail;
        }

        public static C2M_DelMail Load(byte[] d)
        {
            var p = new C2M_DelMail();
            p.Unpack(d);
            return p;
        }
        public static C2M_DelMail Load(string s)
        {
            var p = new C2M_DelMail();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(UniqID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                // The ID read from the bytes overwrites the one set in the constructor. The
                // instance therefore carries whatever ProtocolID the data held.
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            UniqID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // A UniqID of 0 prints as "0,".
            sb.AppendFormat("{0:x}", UniqID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // Reads back the one hex-formatted value that DefaultToString writes.
            if (!ProtocolBase.ParseLong(ref s, ref UniqID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Holds one int64 UniqID, with the same field layout as C2M_DelMail.
    /// </summary>
    public class M2C_DelMail : ProtocolBase
    {
        public long UniqID;

        public M2C_DelMail()
        {
            ID = ProtocolID.M2C_DelMail;
        }

        public static M2C_DelMail Load(byte[] d)
        {
            var p = new M2C_DelMail();
            p.Unpack(d);
            return p;
        }
        public static M2C_DelMail Load(string s)
        {
            var p = new M2C_DelMail();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Written with Pack_int64 and read with Get_int64. Changing either side alone would
            // misalign every byte after it.
            p.Pack_int64(UniqID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            UniqID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // Example: a UniqID of 65535 prints as "ffff,".
            sb.AppendFormat("{0:x}", UniqID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            if (!ProtocolBase.ParseLong(ref s, ref UniqID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Holds a single int64 NotifyID.
    /// </summary>
    public class M2A_DelNotify : ProtocolBase
    {
        public long NotifyID;

        public M2A_DelNotify()
        {
            ID = ProtocolID.M2A_DelNotify;
        }

        public static M2A_DelNotify Load(byte[] d)
        {
            var p = new M2A_DelNotify();
            p.Unpack(d);
            return p;
        }
        public static M2A_DelNotify Load(string s)
        {
            var p = new M2A_DelNotify();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The base members come first, then NotifyID.
            p.Pack_int64(NotifyID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            NotifyID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // A NotifyID of 16 prints as "10,".
            sb.AppendFormat("{0:x}", NotifyID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // On failure false is returned, and NotifyID keeps whatever value ParseLong left in
            // it.
            if (!ProtocolBase.ParseLong(ref s, ref NotifyID)) return false;
            return true;
        }
    }

    /// <summary>
    /// Holds a single uint32 start_group.
    /// </summary>
    public class C2M_Dialog : ProtocolBase
    {
        public uint start_group;

        public C2M_Dialog()
        {
            ID = ProtocolID.C2M_Dialog;
        }

        public static C2M_Dialog Load(byte[] d)
        {
            var p = new C2M_Dialog();
            p.Unpack(d);
            return p;
        }
        public static C2M_Dialog Load(string s)
        {
            var p = new C2M_Dialog();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Packed with Pack_uint32 and read back by Get_uint32 in UnpackMembers.
            p.Pack_uint32(start_group);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            start_group = u.Get_uint32();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // The largest start_group, 4294967295, prints as "ffffffff", and 0 prints as "0".
            sb.AppendFormat("{0:x}", start_group).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // The first step succeeds on a null or empty string, so start_group changes only when
            // text is present.
            if (!ProtocolBase.ParseUInt(ref s, ref start_group)) return false;
            return true;
        }
    }

    /// <summary>
    /// Has the same single uint32 field and layout as C2M_Dialog. The ProtocolID set in the
    /// constructor is the only difference.
    /// </summary>
    public class C2M_DialogDiscard : ProtocolBase
    {
        public uint start_group;

        public C2M_DialogDiscard()
        {
            ID = ProtocolID.C2M_DialogDiscard;
        }

        public static C2M_DialogDiscard Load(byte[] d)
        {
            var p = new C2M_DialogDiscard();
            p.Unpack(d);
            return p;
        }
        public static C2M_DialogDiscard Load(string s)
        {
            var p = new C2M_DialogDiscard();
            p.Parse(s);
            return p;
        }
        public override byte[] DefaultPack(bool packID)
        {
            var p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Same single uint32 as C2M_Dialog, so bytes packed by either class without an ID
            // prefix unpack cleanly into the other.
            p.Pack_uint32(start_group);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            var p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }
            UnpackMembers(ref p);
            return p.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            start_group = u.Get_uint32();
        }

        public override string DefaultToString()
        {
            var sb = ProtocolStringBuilderCache.Acquire(0x80).Append(base.DefaultToString());
            if (sb.Length > 0) sb.Insert(0, '{').Append("},");

            // As in C2M_Dialog, start_group prints in hex, so 255 becomes "ff,".
            sb.AppendFormat("{0:x}", start_group).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string s)
        {
            if (string.IsNullOrEmpty(s)) return true;
            if (s[0] == '{')
            {
                var t = s.Substring(1);
                if (base.DefaultParse(ref t))
                {
                    var i = t.IndexOf("},", StringComparison.Ordinal);
                    if (i >= 0) s = t.Substring(i + 2);
                }
            }

            // Parses the one field left after any braced base text.
            if (!ProtocolBase.ParseUInt(ref s, ref start_group)) return false;
            return true;
        }
    }
}
