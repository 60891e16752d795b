/*
 * Serializes a login id, a host string and port, a timestamp, two more strings and a 32-bit
 * account server id in two forms: binary and comma-separated text. DefaultPack and DefaultUnpack
 * wrap PackMembers and UnpackMembers. They optionally put a 32-bit protocol ID in front of the
 * members. DefaultToString and DefaultParse produce and read the text form. Both forms put the
 * base class's members first and then this class's fields in one fixed order, so all four paths
 * must be changed together.
 */
namespace TELRELIN.Network.Protocols
{
    using System;

    /// <summary>
    /// A服务器通知C客户端可以准备登入世界服务器
    /// </summary>
    public class A2C_EntryWorld : ProtocolBase
    {
        /// <summary>
        /// Sets ID to this message's protocol id. DefaultPack writes it first when packID is true,
        /// and DefaultUnpack overwrites it from the data when unpackID is true.
        /// </summary>
        public A2C_EntryWorld()
        {
            ID = ProtocolID.A2C_EntryWorld;
        }

        /// <summary>
        /// Creates a new instance and fills it from the bytes through the inherited Unpack.
        /// </summary>
        public static A2C_EntryWorld Load(byte[] d)
        {
            A2C_EntryWorld o = new A2C_EntryWorld();
            o.Unpack(d);
            return o;
        }
        /// <summary>
        /// Text counterpart of the byte overload: creates a new instance and fills it through the
        /// inherited Parse.
        /// </summary>
        public static A2C_EntryWorld Load(string s)
        {
            A2C_EntryWorld o = new A2C_EntryWorld();
            o.Parse(s);
            return o;
        }

        /// <summary>
        /// 登入编号
        /// </summary>
        public Int64 login_id;
        /// <summary>
        /// 世界服务器IP地址
        /// </summary>
        public String pIP;
        /// <summary>
        /// 世界服务器端口
        /// </summary>
        public UInt16 wPort;
        /// <summary>
        /// A服务器的时间
        /// </summary>
        public DateTime server_time;
        /// <summary>
        /// 邀请码
        /// </summary>
        public String pInviteID = String.Empty;
        /// <summary>
        /// 一次性登录连入密码字符串
        /// </summary>
        public String pVerifyToken = String.Empty;
        /// <summary>
        /// 当前账号服SID
        /// </summary>
        public UInt32 uAccSvrID;
        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The ID goes in front of the members only when packID is true, so the reader must
            // pass the same flag to DefaultUnpack or every later field is read from the wrong
            // position.
            if (packID)
            {
                p.PackU32((UInt32)ID);
            }
            PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            // Base members are written first and UnpackMembers reads them back first. The sequence
            // here and the one there must match field for field, or every value after the first
            // mismatch is misread.
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            p.Pack_string(pIP);
            p.Pack_uint16(wPort);
            p.Pack_datetime(server_time);
            p.Pack_string(pInviteID);
            p.Pack_string(pVerifyToken);
            p.Pack_uint32(uAccSvrID);
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)u.GetU32();
            }
            UnpackMembers(ref u);
            // The unpacker's Index after the last field shows how far into d this message reached.
            return u.Index;
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            // Reads in exactly the order PackMembers writes: base, login_id, pIP, wPort,
            // server_time, pInviteID, pVerifyToken, uAccSvrID.
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            pIP = u.Get_string();
            wPort = u.Get_uint16();
            server_time = u.Get_datetime();
            pInviteID = u.Get_string();
            pVerifyToken = u.Get_string();
            uAccSvrID = u.Get_uint32();
        }

        /// <summary>
        /// 无协议头的toString
        /// </summary>
        /// <returns></returns>
        public override String DefaultToString()
        {
            // Starts from the base class's text. When that text is non-empty it is wrapped as
            // "{...},", and DefaultParse recognises this block by its leading brace.
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            // Numbers are written in lower-case hex: login_id 255 gives "ff,", and a negative
            // login_id such as -1 gives its 64-bit two's-complement form "ffffffffffffffff,".
            sb.AppendFormat("{0:x}", login_id).Append(',');
            // A null pIP appends nothing, leaving just the comma.
            sb.Append(pIP).Append(',');
            // A port of 8080 is written as "1f90,".
            sb.AppendFormat("{0:x}", wPort).Append(',');
            // The time is written only to whole seconds, so milliseconds are lost on a text round
            // trip.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", server_time).Append(',');
            sb.Append(pInviteID).Append(',');
            sb.Append(pVerifyToken).Append(',');
            // Every field, the last one included, ends with a comma.
            sb.AppendFormat("{0:x}", uAccSvrID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        /// <returns>当解析完本协议的时候返回true，否则返回false，外部解析器负责寻找下一个协议头</returns>
        public override bool DefaultParse(ref String p)
        {
            // Null or empty text counts as a finished parse and leaves every field as it was.
            if (String.IsNullOrEmpty(p)) { return true; }
            // A leading brace marks the base-class block written by DefaultToString. The base
            // parses the text after the brace, and p moves past the first "}," that follows only
            // when that base parse returns true.
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                if (base.DefaultParse(ref ps))
                {
                    int s = ps.IndexOf("},", StringComparison.Ordinal);
                    if (s >= 0) { p = ps.Substring(s + 2); }
                }
            }

            // Fields are read in DefaultToString's order. The first one that fails stops the parse
            // with false, so earlier fields keep their newly parsed values and later ones keep
            // their old ones.
            if (!ParseLong(ref p, ref login_id)) { return false; }
            if (!ParseString(ref p, ref pIP)) { return false; }
            if (!ParseUShort(ref p, ref wPort)) { return false; }
            if (!ParseTime(ref p, ref server_time)) { return false; }
            if (!ParseString(ref p, ref pInviteID)) { return false; }
            if (!ParseString(ref p, ref pVerifyToken)) { return false; }
            if (!ParseUInt(ref p, ref uAccSvrID)) { return false; }
            return true;
        }
    }
}
