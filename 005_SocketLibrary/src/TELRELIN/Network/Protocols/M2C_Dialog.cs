/*
 * Serializes a start group id, an array of 32-bit dialog ids, two flags, a byte and a stage id, in
 * that order, after the base members. PackMembers and UnpackMembers move them through the binary
 * form. DefaultToString writes them as comma-separated text, with numbers in lower-case hex, the
 * array through ArrayToString and each flag as 1 or 0. DefaultParse reads them back in the same
 * order.
 */
namespace TELRELIN.Network.Protocols
{
    using System;

    public class M2C_Dialog : ProtocolBase
    {
        /// <summary>
        /// Sets ID, which DefaultPack writes first when packID is true.
        /// </summary>
        public M2C_Dialog()
        {
            ID = ProtocolID.M2C_Dialog;
        }

        /// <summary>
        /// Creates a new instance and fills it from the bytes through the inherited Unpack.
        /// </summary>
        public static M2C_Dialog Load(byte[] d)
        {
            M2C_Dialog o = new M2C_Dialog();
            o.Unpack(d);
            return o;
        }
        /// <summary>
        /// Text counterpart of the byte overload, filling the new instance through the inherited
        /// Parse.
        /// </summary>
        public static M2C_Dialog Load(string s)
        {
            M2C_Dialog o = new M2C_Dialog();
            o.Parse(s);
            return o;
        }

        /// <summary>
        /// start_group是这组dialog第一个
        /// </summary>
        public UInt32 start_group;
        /// <summary>
        /// dialogs是Script_Talk的id列表
        /// 为了配合右键菜单什么的，这里Client不用管执行顺序，只要把所有dialog排好，顺序显示出来就行
        /// 注意，Client按顺序显示时要跳过TalkToNPC为-1的
        /// </summary>
        public UInt32[] dialogs = new UInt32[0];

        /// <summary>
        /// 是否已经完成了规定的话 
        /// 如果已经完整地说完了，可以发送M2C_Dialog告诉Client
        /// </summary>
        public Boolean IsComplete;
        /// <summary>
        /// Packed right after IsComplete and written as "1," or "0," in text.
        /// </summary>
        public Boolean bAskToScoringPage;
        /// <summary>
        /// A single byte placed after both flags; 255 is shown as "ff," in text.
        /// </summary>
        public byte cTalkToNPC;
        /// <summary>
        /// The last field in every layout.
        /// </summary>
        public UInt32 stage_id;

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
            p.Pack_uint32(start_group);
            // dialogs starts as an empty array rather than null, so a newly built message has an
            // empty list to pack.
            p.PackArray(dialogs);
            p.Pack_boolean(IsComplete);
            p.Pack_boolean(bAskToScoringPage);
            p.Pack_byte(cTalkToNPC);
            p.Pack_uint32(stage_id);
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
            // The unpacker's Index after stage_id shows how far into d the message reached.
            return u.Index;
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            start_group = u.Get_uint32();
            // The array read here replaces the initial empty array.
            dialogs = u.GetArray_uint32();
            IsComplete = u.Get_boolean();
            bAskToScoringPage = u.Get_boolean();
            cTalkToNPC = u.Get_byte();
            stage_id = u.Get_uint32();
        }

        /// <summary>
        /// 无协议头的toString
        /// </summary>
        /// <returns></returns>
        public override String DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
            sb.AppendFormat("{0:x}", start_group).Append(',');
            // The array text comes from ArrayToString, and ParseArray in DefaultParse must read
            // that same format back.
            sb.Append(ProtocolBase.ArrayToString(dialogs)).Append(',');
            // Each flag is written as "1," or "0,".
            sb.Append(IsComplete ? "1," : "0,");
            sb.Append(bAskToScoringPage ? "1," : "0,");
            sb.AppendFormat("{0:x}", cTalkToNPC).Append(',');
            sb.AppendFormat("{0:x}", stage_id).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        /// <summary>
        /// default是完整编码，很占流量，但是可以不依赖外部数值配表
        /// 所有protocol继承这个方法，变量名作为协议中的顺序
        /// </summary>
        /// <returns>当解析完本协议的时候返回true，否则返回false，外部解析器负责寻找下一个协议头</returns>
        public override bool DefaultParse(ref String p)
        {
            // Null or empty text is a complete parse and leaves every field unchanged.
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

            if (!ParseUInt(ref p, ref start_group)) { return false; }
            // Being an out parameter, dialogs is replaced by this call whether or not it succeeds.
            if (!ParseArray(ref p, out dialogs)) { return false; }
            if (!ParseBool(ref p, ref IsComplete)) { return false; }
            if (!ParseBool(ref p, ref bAskToScoringPage)) { return false; }
            if (!ParseByte(ref p, ref cTalkToNPC)) { return false; }
            // stage_id is the last field, so passing here means the whole message was read.
            if (!ParseUInt(ref p, ref stage_id)) { return false; }
            return true;
        }
    }
}
