/*
 * Serializes a login id, a nested PlayerDBData structure and an endpoint id string, in that order,
 * after the base members. The nested structure is packed and unpacked with a false flag, so no
 * protocol ID of its own travels with it. Its position after login_id is what identifies it. The
 * text form wraps the nested object's text in its own braces, and DefaultParse reads the three
 * fields back in the same order.
 */
namespace TELRELIN.Network.Protocols
{
    using System;

    /// <summary>
    /// M服务器关闭一个客户端
    /// </summary>
    public class M2A_DisconnectClient : ProtocolBase
    {
        /// <summary>
        /// Sets ID, which DefaultPack writes first when packID is true.
        /// </summary>
        public M2A_DisconnectClient()
        {
            ID = ProtocolID.M2A_DisconnectClient;
        }

        /// <summary>
        /// Creates a new instance and fills it from the bytes through the inherited Unpack.
        /// </summary>
        public static M2A_DisconnectClient Load(byte[] d)
        {
            M2A_DisconnectClient o = new M2A_DisconnectClient();
            o.Unpack(d);
            return o;
        }
        /// <summary>
        /// Text counterpart of the byte overload, filling the new instance through the inherited
        /// Parse.
        /// </summary>
        public static M2A_DisconnectClient Load(string s)
        {
            M2A_DisconnectClient o = new M2A_DisconnectClient();
            o.Parse(s);
            return o;
        }

        /// <summary>
        /// Comes first among this class's fields in both layouts and is shown in hex in text, so -1
        /// prints as "ffffffffffffffff,".
        /// </summary>
        public Int64 login_id;
        /// <summary>
        /// Nested structure sent without its own ID, so both sides must agree that it sits between
        /// login_id and EndPointID.
        /// </summary>
        public TELRELIN.Network.Protocols.Structure.PlayerDBData playerDBData;
        /// <summary>
        /// 断线连接点ID
        /// </summary>
        public String EndPointID;

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                // The ID is written only when packID is true, and DefaultUnpack must be given the
                // same flag.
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
            base.PackMembers(ref p);
            p.Pack_int64(login_id);
            // The false flag keeps the nested structure's protocol ID out of the stream.
            // GetProtocolBase in UnpackMembers passes false as well, and the two flags must match.
            p.PackProtocolBase(playerDBData, false);
            p.Pack_string(EndPointID);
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
            // The unpacker's Index after EndPointID shows how far into d the message reached.
            return u.Index;
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            // Reads the nested structure with the same false flag PackMembers used, before
            // EndPointID.
            playerDBData = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.PlayerDBData>(false);
            EndPointID = u.Get_string();
        }

        /// <summary>
        /// 无协议头的toString
        /// </summary>
        /// <returns></returns>
        public override String DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", login_id).Append(',');
            // The nested object's text is appended inside its own braces, so a null playerDBData
            // gives "{},".
            sb.Append('{').Append(playerDBData).Append("},");
            sb.Append(EndPointID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        /// <returns>当解析完本协议的时候返回true，否则返回false，外部解析器负责寻找下一个协议头</returns>
        public override bool DefaultParse(ref String p)
        {
            // Null or empty text is a complete parse and leaves all fields unchanged.
            if (String.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                // p moves past the outer base block only if the base parse succeeds and a "},"
                // follows it.
                if (base.DefaultParse(ref ps))
                {
                    int s = ps.IndexOf("},", StringComparison.Ordinal);
                    if (s >= 0) { p = ps.Substring(s + 2); }
                }
            }

            if (!ParseLong(ref p, ref login_id)) { return false; }
            // Being an out parameter, playerDBData is reassigned by this call even when it returns
            // false.
            if (!ParseProtocol(ref p, out playerDBData)) { return false; }
            if (!ParseString(ref p, ref EndPointID)) { return false; }
            return true;
        }
    }
}
