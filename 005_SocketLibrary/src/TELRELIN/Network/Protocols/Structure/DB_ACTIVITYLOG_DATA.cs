/*
 * Records one player's entry in an activity: the player id, activity id, participant/winner flag,
 * battle id, score and last update time. It converts to and from packed bytes through PackMembers
 * and UnpackMembers, and to and from a comma-separated hex text line through DefaultToString and
 * DefaultParse. Each pair must keep the same field order. Load builds an instance and fills it
 * through the inherited Unpack or Parse.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// 活动记录
    /// </summary>
    public class DB_ACTIVITYLOG_DATA : ProtocolBase
    {
        public DB_ACTIVITYLOG_DATA()
        {
            ID = ProtocolID.DB_ACTIVITYLOG_DATA;
        }

        public static DB_ACTIVITYLOG_DATA Load(byte[] d)
        {
            DB_ACTIVITYLOG_DATA dbActivity = new DB_ACTIVITYLOG_DATA();
            dbActivity.Unpack(d);
            return dbActivity;
        }

        public static DB_ACTIVITYLOG_DATA Load(string s)
        {
            DB_ACTIVITYLOG_DATA dbActivity = new DB_ACTIVITYLOG_DATA();
            dbActivity.Parse(s);
            return dbActivity;
        }

        //对象
        public long lPlayerID;
        public long ActivityID;
        public byte cType;//玩家类型 0=参与者 1=胜利者
        public int nBattleID;
        /// <summary>
        /// A byte field, so scores outside 0 to 255 cannot be stored.
        /// </summary>
        public byte cScore;
        public DateTime lUpdateTime;

        #region 方法
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                // The 4-byte ID prefix is written only when packID is true. The same flag must be
                // given to DefaultUnpack.
                p.PackU32((uint)ID);
            }

            PackMembers(ref p);

            return p.GetBuffer();
        }

        // 将消息的成员流化 子类自己完成实现
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The layout after the base members is two int64 values, a byte, an int32, a byte and
            // a datetime. UnpackMembers must read them back in exactly this order.
            p.Pack_int64(lPlayerID);
            p.Pack_int64(ActivityID);
            p.Pack_byte(cType);
            p.Pack_int32(nBattleID);
            p.Pack_byte(cScore);
            p.Pack_datetime(lUpdateTime);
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

            // Returns the read position after lUpdateTime.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            lPlayerID = p.Get_int64();
            ActivityID = p.Get_int64();
            cType = p.Get_byte();
            nBattleID = p.Get_int32();
            cScore = p.Get_byte();
            lUpdateTime = p.Get_datetime();
        }

        // 消息的文本化  {头} + 消息体 子类进行条件转换
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The header text is wrapped in "{...}," only when the base produced any.
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");

            s.AppendFormat("{0:x}", lPlayerID).Append(',');
            s.AppendFormat("{0:x}", ActivityID).Append(',');
            s.AppendFormat("{0:x}", cType).Append(',');
            // An int32 of -1 prints as "ffffffff" in this hex form.
            s.AppendFormat("{0:x}", nBattleID).Append(',');
            s.AppendFormat("{0:x}", cScore).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", lUpdateTime).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        // 文本向消息的转化 完成头解析和消息体的解析 子类转化
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input succeeds without touching the fields.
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
            // Parses in the write order of DefaultToString and returns false at the first bad
            // field. Fields already read keep their new values.
            if (!ParseLong(ref p, ref lPlayerID)) return false;
            if (!ParseLong(ref p, ref ActivityID)) return false;
            if (!ParseByte(ref p, ref cType)) return false;
            if (!ParseInt(ref p, ref nBattleID)) return false;
            if (!ParseByte(ref p, ref cScore)) return false;
            if (!ParseTime(ref p, ref lUpdateTime)) return false;
            return true;
        }
        #endregion
    }
}
