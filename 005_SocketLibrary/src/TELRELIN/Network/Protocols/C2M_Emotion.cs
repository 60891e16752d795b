/*
 * Serializes one byte-sized emotion code after the base class's members. In binary it is
 * optionally led by the 32-bit protocol ID. In comma-separated text the byte appears in lower-case
 * hex after a brace-wrapped base block.
 */
namespace TELRELIN.Network.Protocols
{
    using System;

    /// <summary>
    /// 客户端发送情感表达请求
    /// </summary>
    public class C2M_Emotion : ProtocolBase
    {
        /// <summary>
        /// Sets ID, which DefaultPack writes first when packID is true.
        /// </summary>
        public C2M_Emotion()
        {
            ID = ProtocolID.C2M_Emotion;
        }

        /// <summary>
        /// Creates a new instance and fills it from the bytes through the inherited Unpack.
        /// </summary>
        public static C2M_Emotion Load(byte[] d)
        {
            C2M_Emotion o = new C2M_Emotion();
            o.Unpack(d);
            return o;
        }
        /// <summary>
        /// Text counterpart of the byte overload, filling the new instance through the inherited
        /// Parse.
        /// </summary>
        public static C2M_Emotion Load(string s)
        {
            C2M_Emotion o = new C2M_Emotion();
            o.Parse(s);
            return o;
        }

        /// <summary>
        /// 情感表达 0：抓抓
        /// </summary>
        public byte emotion;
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
            // emotion is a single byte placed after the base members, matching the read in
            // UnpackMembers.
            p.Pack_byte(emotion);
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
            // The unpacker's Index after emotion shows how far into d the message reached.
            return u.Index;
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            emotion = u.Get_byte();
        }

        /// <summary>
        /// 无协议头的toString
        /// </summary>
        /// <returns></returns>
        public override String DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // Non-empty base text is wrapped as "{...}," so DefaultParse can detect it by its
            // leading brace.
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            // For example, emotion 10 is written as "a," and 0 as "0,".
            sb.AppendFormat("{0:x}", emotion).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        /// <returns>当解析完本协议的时候返回true，否则返回false，外部解析器负责寻找下一个协议头</returns>
        public override bool DefaultParse(ref String p)
        {
            // Null or empty text is a complete parse and leaves emotion unchanged.
            if (String.IsNullOrEmpty(p)) { return true; }
            if (p[0] == '{')
            {
                string ps = p.Substring(1);
                // p moves past the base block only if the base parse succeeds and a "}," follows
                // it.
                if (base.DefaultParse(ref ps))
                {
                    int s = ps.IndexOf("},", StringComparison.Ordinal);
                    if (s >= 0) { p = ps.Substring(s + 2); }
                }
            }

            // emotion is the only field, so success here ends the parse.
            if (!ParseByte(ref p, ref emotion)) { return false; }
            return true;
        }
    }
}
