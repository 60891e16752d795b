/*
 * Declares a set of request and reply messages, each of which stamps its own ProtocolID in its
 * constructor and converts its fields to and from two forms: a binary buffer and a comma-separated
 * text line. On the binary side, DefaultPack can write the ID as a uint32 first and then calls
 * PackMembers, which writes the base members and then this class's fields in a fixed order.
 * DefaultUnpack and UnpackMembers read them back in the same order. On the text side,
 * DefaultToString writes the base part inside braces and then each field followed by a comma, and
 * DefaultParse reads the fields back in that same order. Nested messages and arrays are handed to
 * the packer, the unpacker and the base-class parse helpers.
 */
using System;
using System.Text;
using System.Xml.XPath;
using Ionic.Zip;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 投送到世界服的协议√
    /// </summary>
    public class M2C_EntryWorld : ProtocolBase
    {
        /// <summary>
        /// Written to the wire as a signed 64-bit value and shown as hexadecimal in the text form.
        /// </summary>
        public long login_id;
        /// <summary>
        /// Has no initializer, so it stays null until it is assigned, unpacked or parsed.
        /// </summary>
        public String pIP;
        public ushort wPort;
        public DateTime server_time;
        /// <summary>
        /// This is the only field in the class with an initial value, so a newly built instance
        /// carries an empty token rather than null.
        /// </summary>
        public string pVerifyToken = string.Empty;  

        /// <summary>
        /// Setting ID here matters: DefaultPack writes this value when asked to include the ID, and
        /// Load starts from an instance that already has it.
        /// </summary>
        public M2C_EntryWorld()
        {
            ID = ProtocolID.M2C_EntryWorld;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static M2C_EntryWorld Load(byte[] d)
        {
            // The constructor sets ID first, and Unpack then fills the fields from the buffer.
            M2C_EntryWorld p = new M2C_EntryWorld();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static M2C_EntryWorld Load(String s)
        {
            // The text must follow the layout DefaultToString produces: an optional base group in
            // braces, then one comma-terminated value per field.
            M2C_EntryWorld p = new M2C_EntryWorld();
            p.Parse(s);
            return p;
        }

        /// <summary>
        /// Builds a fresh buffer on each call, so earlier results are never changed by later
        /// packing.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // Whether the ID comes first is up to the caller, and the matching DefaultUnpack call
            // must use the same choice or every later field is read from the wrong offset.
            if(packID)
                p.PackU32((uint)ID);
            // PackMembers is virtual, so this call writes the members of this exact class, with
            // the base members first.
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // The base members go first. UnpackMembers reads the base part first for the same
            // reason, and the two orders have to stay in step.
            base.PackMembers(ref p);
            // Wire order is login_id, pIP, wPort, server_time, pVerifyToken. Inserting, removing
            // or reordering a field here requires the same change in UnpackMembers and in both
            // text methods.
            p.Pack_int64(login_id);
            p.Pack_string(pIP);
            p.Pack_uint16(wPort);
            p.Pack_datetime(server_time);
            p.Pack_string(pVerifyToken);
        }

        /// <summary>
        /// Returns the unpacker's Index once the ID and members have been read.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            // When unpackID is true, the value read replaces the ID that the constructor set, and
            // it is cast straight to ProtocolID.
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // The reads mirror PackMembers field for field. Each Get_ call must match the type
            // written at the same position.
            login_id = u.Get_int64();
            pIP = u.Get_string();
            wPort = u.Get_uint16();
            server_time = u.Get_datetime();
            pVerifyToken = u.Get_string();
        }

        public override string DefaultToString()
        {
            // The builder comes from a shared cache with a starting capacity of 128 and goes back
            // to it when the string is taken out at the end. It must not be used after that.
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // Only a non-empty base text gets wrapped, giving "{base}," in front of this class's
            // fields. DefaultParse looks for exactly this shape.
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // The number is written in lowercase hexadecimal without a prefix. For example, a
            // login_id of 255 becomes "ff,".
            b.AppendFormat("{0:x}", login_id).Append(',');
            // Strings are appended as they are, with no escaping, so a comma inside pIP would be
            // read back as a field boundary by the parser.
            b.Append(pIP).Append(',');
            // A port of 8080 becomes "1f90," in this form.
            b.AppendFormat("{0:x}", wPort).Append(',');
            // In a custom .NET date format, "/" and ":" are replaced by the current culture's date
            // and time separators, so the exact text depends on the culture.
            b.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", server_time).Append(',');
            // Every field, including the last one, ends with a comma.
            b.Append(pVerifyToken).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        /// <summary>
        /// Reads fields from p in the order DefaultToString writes them. It returns false as soon
        /// as one field fails, and fields assigned before that point keep their new values.
        /// </summary>
        public override bool DefaultParse(ref String p)
        {
            // A null or empty string counts as success and leaves every field unchanged.
            if(string.IsNullOrEmpty(p))
                return true;
            // A leading brace marks the base-class group written by DefaultToString.
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                // The base parse is given the text after the opening brace, as a separate copy.
                if(base.DefaultParse(ref s))
                {
                    // Searches for the first "}," using ordinal comparison. When the base parse
                    // succeeds and that marker is found, p is moved just past it to this class's
                    // first field.
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // The Parse helpers take p by ref and are called in the same order the fields are
            // printed.
            if(!ParseLong(ref p, ref login_id))
                return false;
            if(!ParseString(ref p, ref pIP))
                return false;
            if(!ParseUShort(ref p, ref wPort))
                return false;
            // ParseTime reads the value written by the date format in DefaultToString.
            if(!ParseTime(ref p, ref server_time))
                return false;
            if(!ParseString(ref p, ref pVerifyToken))
                return false;
            // All five fields were read successfully.
            return true;
        }
    };

    /// <summary>
    /// 读取装备预设 C->M
    /// </summary>
    public class C2M_EqpsetLoad : ProtocolBase
    {
        /// <summary>
        /// A single byte, so its range is 0 to 255. It is printed in hexadecimal, so a value of 12
        /// becomes "c,".
        /// </summary>
        public byte cId;

        public C2M_EqpsetLoad()
        {
            // This ID is all that separates this request from M2C_EqpsetLoad, its reply.
            ID = ProtocolID.C2M_EqpsetLoad;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static C2M_EqpsetLoad Load(byte[] d)
        {
            // The only field read from the buffer is cId, after any base members.
            C2M_EqpsetLoad p = new C2M_EqpsetLoad();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static C2M_EqpsetLoad Load(String s)
        {
            C2M_EqpsetLoad p = new C2M_EqpsetLoad();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            // The layout is an optional uint32 ID followed by the base members and one byte.
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Written as a single byte. UnpackMembers reads it back with Get_byte.
            p.Pack_byte(cId);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Reads the byte that PackMembers wrote after the base members.
            cId = u.Get_byte();
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // Uses the same hexadecimal form that ParseByte must accept when the text is read
            // back.
            b.AppendFormat("{0:x}", cId).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // ParseByte reads the one field this message has.
            if(!ParseByte(ref p, ref cId))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 读取装备预设 M->C
    /// </summary>
    public class M2C_EqpsetLoad : ProtocolBase
    {
        public const int STUN = 1000;
        /// <summary>
        /// A nested message that is carried inside this reply rather than sent on its own.
        /// </summary>
        public M2C_Stop stop;
        /// <summary>
        /// Packed after stop, and read back after it.
        /// </summary>
        public M2C_Outlook outlook;

        public M2C_EqpsetLoad()
        {
            ID = ProtocolID.M2C_EqpsetLoad;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static M2C_EqpsetLoad Load(byte[] d)
        {
            M2C_EqpsetLoad p = new M2C_EqpsetLoad();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static M2C_EqpsetLoad Load(String s)
        {
            // The text must contain stop and outlook, each as a brace group produced by
            // DefaultToString.
            M2C_EqpsetLoad p = new M2C_EqpsetLoad();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// The nested messages are written in the order stop, then outlook.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The nested message is packed with the false flag, and UnpackMembers reads it with
            // the same flag, so the reading matches the writing.
            p.PackProtocolBase(stop, false);
            // Follows stop directly in the buffer, so the reader has to finish stop before it can
            // reach outlook.
            p.PackProtocolBase(outlook, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            // No ID is read for the nested messages themselves: GetProtocolBase receives false for
            // each of them.
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Builds a new M2C_Stop from the unpacker's current position, replacing whatever stop
            // held before.
            stop = u.GetProtocolBase<M2C_Stop>(false);
            // Builds the M2C_Outlook from the bytes that follow stop.
            outlook = u.GetProtocolBase<M2C_Outlook>(false);
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // Appending the nested message calls its own ToString. A null message appends nothing,
            // which gives "{},".
            b.Append('{').Append(stop).Append("},");
            // Each nested message is wrapped in its own braces, so its inner commas stay inside
            // the group.
            b.Append('{').Append(outlook).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        /// <summary>
        /// The nested messages are parsed in the same order they are printed.
        /// </summary>
        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // ParseProtocol assigns stop through its out parameter, so the field is overwritten
            // even when parsing fails.
            if(!ParseProtocol(ref p, out stop))
                return false;
            // Only reached if stop was parsed successfully.
            if(!ParseProtocol(ref p, out outlook))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 存储装备预设 C->M
    /// </summary>
    public class C2M_EqpsetSave : ProtocolBase
    {
        /// <summary>
        /// The equipment preset record. It is carried as a nested message without its own ID in
        /// both the binary and text forms.
        /// </summary>
        public DB_EQPSET_DATA eqpset;

        public C2M_EqpsetSave()
        {
            // Apart from this ID, the shown code of this class is the same as M2C_EqpsetSave.
            ID = ProtocolID.C2M_EqpsetSave;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static C2M_EqpsetSave Load(byte[] d)
        {
            C2M_EqpsetSave p = new C2M_EqpsetSave();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static C2M_EqpsetSave Load(String s)
        {
            // The text must contain a single brace group for eqpset after any base group.
            C2M_EqpsetSave p = new C2M_EqpsetSave();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The record is packed with the false flag, matching the false flag that UnpackMembers
            // passes to GetProtocolBase.
            p.PackProtocolBase(eqpset, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Produces a new DB_EQPSET_DATA instance from the bytes, replacing the reference held
            // before.
            eqpset = u.GetProtocolBase<DB_EQPSET_DATA>(false);
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // A null eqpset is printed as "{},".
            b.Append('{').Append(eqpset).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // The out parameter means eqpset is assigned even when this parse fails.
            if(!ParseProtocol(ref p, out eqpset))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 存储装备预设 M->C
    /// </summary>
    public class M2C_EqpsetSave : ProtocolBase
    {
        /// <summary>
        /// Same record type as in the request. The reply carries the preset back in the same
        /// layout.
        /// </summary>
        public DB_EQPSET_DATA eqpset;

        public M2C_EqpsetSave()
        {
            // In the shown code this ID is the only difference from C2M_EqpsetSave, so the
            // receiver tells the two apart by ID alone.
            ID = ProtocolID.M2C_EqpsetSave;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static M2C_EqpsetSave Load(byte[] d)
        {
            M2C_EqpsetSave p = new M2C_EqpsetSave();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static M2C_EqpsetSave Load(String s)
        {
            M2C_EqpsetSave p = new M2C_EqpsetSave();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // Uses the same nested packing as the request: the record with no ID of its own.
            p.PackProtocolBase(eqpset, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Reads the record with the same flag that PackMembers used.
            eqpset = u.GetProtocolBase<DB_EQPSET_DATA>(false);
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // Wraps the record in braces so that DefaultParse can pull it out as a single group.
            b.Append('{').Append(eqpset).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // The whole record is parsed as one nested protocol.
            if(!ParseProtocol(ref p, out eqpset))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 任务超时上报
    /// </summary>
    public class M2C_ErrorQuestReport : ProtocolBase
    {
        /// <summary>
        /// This class declares no fields of its own, so its binary and text forms hold only the
        /// optional ID and whatever the base class contributes.
        /// </summary>
        public M2C_ErrorQuestReport()
        {
            ID = ProtocolID.M2C_ErrorQuestReport;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static M2C_ErrorQuestReport Load(byte[] d)
        {
            M2C_ErrorQuestReport p = new M2C_ErrorQuestReport();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static M2C_ErrorQuestReport Load(String s)
        {
            M2C_ErrorQuestReport p = new M2C_ErrorQuestReport();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // With packID set and no base members, the buffer holds only the ID.
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // Only the base members are written, because this message has no payload of its own.
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // Nothing is read beyond the base members, so the returned Index marks the end of the
            // base part.
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // The result is either an empty string or the base group "{...},".
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // No fields of its own to read, so any text left after the base group is ignored and
            // the parse succeeds.
            return true;
        }
    };

    /// <summary>
    /// 兑换 C->M
    /// </summary>
    public class C2M_ExchangeShop : ProtocolBase, UIProtocol
    {
        /// <summary>
        /// Both IDs are 32-bit unsigned values, written in the order uExchangeID, then uShopID.
        /// </summary>
        public uint uExchangeID;
        public uint uShopID;

        public C2M_ExchangeShop()
        {
            // The class also implements UIProtocol, which adds nothing to the serialization shown
            // here.
            ID = ProtocolID.C2M_ExchangeShop;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static C2M_ExchangeShop Load(byte[] d)
        {
            C2M_ExchangeShop p = new C2M_ExchangeShop();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static C2M_ExchangeShop Load(String s)
        {
            C2M_ExchangeShop p = new C2M_ExchangeShop();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The two uint32 values follow the base members in this order, and UnpackMembers reads
            // them back in the same order.
            p.Pack_uint32(uExchangeID);
            p.Pack_uint32(uShopID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // If these reads were swapped, the exchange ID and shop ID would trade places without
            // any error.
            uExchangeID = u.Get_uint32();
            uShopID = u.Get_uint32();
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // An exchange ID of 4096 is printed as "1000,", because the value is written in
            // hexadecimal.
            b.AppendFormat("{0:x}", uExchangeID).Append(',');
            b.AppendFormat("{0:x}", uShopID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // ParseUInt reads the values in the order they were printed: exchange ID first, then
            // shop ID.
            if(!ParseUInt(ref p, ref uExchangeID))
                return false;
            if(!ParseUInt(ref p, ref uShopID))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 兑换 M->C
    /// </summary>
    public class M2C_ExchangeShop : ProtocolBase
    {
        /// <summary>
        /// Has no initializer, so it is null on a new instance until it is set, unpacked or parsed.
        /// </summary>
        public string pMessage;

        public M2C_ExchangeShop()
        {
            ID = ProtocolID.M2C_ExchangeShop;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static M2C_ExchangeShop Load(byte[] d)
        {
            M2C_ExchangeShop p = new M2C_ExchangeShop();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static M2C_ExchangeShop Load(String s)
        {
            M2C_ExchangeShop p = new M2C_ExchangeShop();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The message is the only payload after the base members.
            p.Pack_string(pMessage);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Replaces pMessage with the string read from the buffer.
            pMessage = u.Get_string();
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // A null pMessage appends nothing, which gives a bare ",".
            b.Append(pMessage).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // A message containing a comma would be split by the parser at that comma, because the
            // text is not escaped.
            if(!ParseString(ref p, ref pMessage))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 功能章节领取请求 C->M
    /// </summary>
    public class C2M_FeatClaim : ProtocolBase
    {
        /// <summary>
        /// An unsigned 64-bit ID for the step being claimed.
        /// </summary>
        public ulong featstep_id;
        /// <summary>
        /// A signed 64-bit value, packed right after featstep_id.
        /// </summary>
        public long lEndTime;

        public C2M_FeatClaim()
        {
            ID = ProtocolID.C2M_FeatClaim;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static C2M_FeatClaim Load(byte[] d)
        {
            C2M_FeatClaim p = new C2M_FeatClaim();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static C2M_FeatClaim Load(String s)
        {
            C2M_FeatClaim p = new C2M_FeatClaim();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The layout is an optional uint32 ID, the base members, a uint64 and then an int64.
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The unsigned field is written before the signed one. UnpackMembers uses Get_uint64
            // and then Get_int64 in that order.
            p.Pack_uint64(featstep_id);
            p.Pack_int64(lEndTime);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Each getter has to match the width and signedness that PackMembers wrote at that
            // position.
            featstep_id = u.Get_uint64();
            lEndTime = u.Get_int64();
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            b.AppendFormat("{0:x}", featstep_id).Append(',');
            // A negative long is shown as its 64-bit two's-complement hex: -1 becomes
            // "ffffffffffffffff,".
            b.AppendFormat("{0:x}", lEndTime).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // ParseULong and then ParseLong mirror the unsigned and signed order of the fields.
            if(!ParseULong(ref p, ref featstep_id))
                return false;
            if(!ParseLong(ref p, ref lEndTime))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 功能计数器 M->C
    /// </summary>
    public class M2C_FeatCounterUpdate : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a new instance can be packed or printed
        /// before it has any counters.
        /// </summary>
        public A_FEAT_COUNTER[] Counters = new A_FEAT_COUNTER[0];

        public M2C_FeatCounterUpdate()
        {
            ID = ProtocolID.M2C_FeatCounterUpdate;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static M2C_FeatCounterUpdate Load(byte[] d)
        {
            M2C_FeatCounterUpdate p = new M2C_FeatCounterUpdate();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static M2C_FeatCounterUpdate Load(String s)
        {
            M2C_FeatCounterUpdate p = new M2C_FeatCounterUpdate();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // PackArray writes the whole array of counter records after the base members.
            p.PackArray(Counters);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Each element is read back as an A_FEAT_COUNTER nested message, and the result
            // replaces the current array.
            Counters = u.GetArray_ProtocolBase<A_FEAT_COUNTER>();
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // ArrayToString turns the whole array into one text field, followed by a comma.
            b.Append(ArrayToString(Counters)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // ParseArray assigns Counters through its out parameter.
            if(!ParseArray(ref p, out Counters))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 读取功能记录 C->M
    /// </summary>
    public class C2M_FeatLoad : ProtocolBase
    {
        /// <summary>
        /// A request with no fields of its own: the ID and any base members make up the whole
        /// message.
        /// </summary>
        public C2M_FeatLoad()
        {
            ID = ProtocolID.C2M_FeatLoad;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static C2M_FeatLoad Load(byte[] d)
        {
            C2M_FeatLoad p = new C2M_FeatLoad();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static C2M_FeatLoad Load(String s)
        {
            C2M_FeatLoad p = new C2M_FeatLoad();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            // Writes only the base members. There is nothing else to send for this request.
            base.PackMembers(ref p);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // Nothing beyond the base members is read.
            base.UnpackMembers(ref u);
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // Produces either an empty string or just the base group in braces.
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // Any text after the optional base group is not examined, and the parse returns true.
            return true;
        }
    };

    /// <summary>
    /// 读取功能记录 M->C
    /// </summary>
    public class M2C_FeatLoad : ProtocolBase
    {
        /// <summary>
        /// Starts as an empty array, so a reply with no records can still be packed and printed.
        /// </summary>
        public DB_FEAT_RECORD[] records = new DB_FEAT_RECORD[0];

        public M2C_FeatLoad()
        {
            ID = ProtocolID.M2C_FeatLoad;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static M2C_FeatLoad Load(byte[] d)
        {
            M2C_FeatLoad p = new M2C_FeatLoad();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static M2C_FeatLoad Load(String s)
        {
            M2C_FeatLoad p = new M2C_FeatLoad();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // All records are written as a single array after the base members.
            p.PackArray(records);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Each element is read back as a DB_FEAT_RECORD nested message.
            records = u.GetArray_ProtocolBase<DB_FEAT_RECORD>();
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // The records take up one comma-terminated field in the text form.
            b.Append(ArrayToString(records)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // The records are parsed as one array field and assigned through the out parameter.
            if(!ParseArray(ref p, out records))
                return false;
            return true;
        }
    };

    /// <summary>
    /// 功能刷新请求 C->M
    /// </summary>
    public class C2M_FeatRefresh : ProtocolBase
    {
        /// <summary>
        /// Both arrays start empty rather than null, so an untouched request packs two empty
        /// arrays.
        /// </summary>
        public uint[] AddedGroups = new uint[0];
        /// <summary>
        /// 64-bit signed values, sent after AddedGroups.
        /// </summary>
        public long[] InvalidRecords = new long[0];

        public C2M_FeatRefresh()
        {
            ID = ProtocolID.C2M_FeatRefresh;
        }

        /// <summary>
        /// 直接使用当前类型构造器从二进制协议数据里构造出协议。
        /// </summary>
        /// <param name="d">byte[]类型的二进制协议数据</param>
        public static C2M_FeatRefresh Load(byte[] d)
        {
            C2M_FeatRefresh p = new C2M_FeatRefresh();
            p.Unpack(d);
            return p;
        }
        /// <summary>
        /// 直接使用当前类型构造器从字符串里构造出协议。
        /// </summary>
        /// <param name="s">用英文逗号分隔的字符串</param>
        public static C2M_FeatRefresh Load(String s)
        {
            C2M_FeatRefresh p = new C2M_FeatRefresh();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if(packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // AddedGroups is written before InvalidRecords, and UnpackMembers and DefaultParse
            // both rely on this order.
            p.PackArray(AddedGroups);
            // Written right after AddedGroups, so the reader only reaches this array after reading
            // the whole first one.
            p.PackArray(InvalidRecords);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if(unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            // Uses the uint32 array reader to match the element type that PackArray wrote for
            // AddedGroups.
            AddedGroups = u.GetArray_uint32();
            // Uses the int64 array reader for the signed 64-bit elements of InvalidRecords.
            InvalidRecords = u.GetArray_int64();
        }

        public override string DefaultToString()
        {
            StringBuilder b = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if(b.Length > 0)
                b.Insert(0, '{').Append("},");
            // Each array becomes one comma-terminated field, so the text holds exactly two fields
            // after any base group.
            b.Append(ArrayToString(AddedGroups)).Append(',');
            b.Append(ArrayToString(InvalidRecords)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(b);
        }

        public override bool DefaultParse(ref String p)
        {
            if(string.IsNullOrEmpty(p))
                return true;
            if(p[0] == '{')
            {
                string s = p.Substring(1);
                if(base.DefaultParse(ref s))
                {
                    int i = s.IndexOf("},", StringComparison.Ordinal);
                    if(i >= 0)
                        p = s.Substring(i + 2);
                }
            }
            // ParseArray chooses the element type from the out parameter: uint for this array and
            // long for the next.
            if(!ParseArray(ref p, out AddedGroups))
                return false;
            // Only attempted once AddedGroups has parsed successfully.
            if(!ParseArray(ref p, out InvalidRecords))
                return false;
            // Both arrays were read successfully.
            return true;
        }
    };
}
