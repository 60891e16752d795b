/*
 * Stores one reward already obtained: a reward id and the time it was finished. Its binary form is
 * a uint32 followed by a datetime, after any base members and an optional 4-byte ProtocolID. Its
 * text form is a comma-separated line. Load creates an instance and fills it from bytes or text
 * through the inherited Unpack or Parse. The text writer and reader keep the same two-field order,
 * as do the pack and unpack methods.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// 坐骑已获得的奖励
    /// </summary>
    public class DB_AWARD_DATA : ProtocolBase
    {
        public DB_AWARD_DATA()
        {
            ID = ProtocolID.DB_AWARD_DATA;
        }

        public static DB_AWARD_DATA Load(byte[] d)
        {
            DB_AWARD_DATA dbMount = new DB_AWARD_DATA();
            dbMount.Unpack(d);
            return dbMount;
        }

        public static DB_AWARD_DATA Load(string s)
        {
            DB_AWARD_DATA dbMount = new DB_AWARD_DATA();
            dbMount.Parse(s);
            return dbMount;
        }

        //对象
        public uint uAwardID;//奖励ID
        public DateTime lFinishTime;//宝物完成时间
        #region 方法
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                // When packID is set, the ID comes first. DefaultUnpack needs the same flag to
                // find uAwardID.
                p.PackU32((uint)ID);
            }

            PackMembers(ref p);

            return p.GetBuffer();
        }

        // 将消息的成员流化 子类自己完成实现
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_uint32(uAwardID);
            p.Pack_datetime(lFinishTime);
        }

        // 将字节数组反流化为消息 子类自己完成实现
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID)
            {
                ID = (ProtocolID)p.GetU32();
            }

            UnpackMembers(ref p);

            // Returns the read position just after lFinishTime.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            uAwardID = p.Get_uint32();
            lFinishTime = p.Get_datetime();
        }

        // 消息的文本化  {头} + 消息体 子类进行条件转换
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");

            // The id is written in hex, so 26 becomes "1a". The time uses yyyy/MM/dd HH:mm:ss.
            s.AppendFormat("{0:x}", uAwardID).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", lFinishTime).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        // 文本向消息的转化 完成头解析和消息体的解析 子类转化
        public override bool DefaultParse(ref string p)
        {
            // Empty or null input succeeds and leaves both fields untouched.
            if (String.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ss = p.Substring(1);
                if (base.DefaultParse(ref ss))
                {
                    int ieq = ss.IndexOf("},", StringComparison.Ordinal);
                    if (ieq >= 0)
                    {
                        p = ss.Substring(ieq + 2);
                    }
                }
            }
            // Returns false if either field fails. A uAwardID parsed before a failing time keeps
            // its new value.
            if (!ParseUInt(ref p, ref uAwardID)) return false;
            if (!ParseTime(ref p, ref lFinishTime)) return false;
            return true;
        }
        #endregion
    }
}
