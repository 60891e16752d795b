/*
 * Stores a reward-tracking record: an award type, an update time kept as a raw int64, keep-time
 * counters, a count, an accumulated total, an award id and week-day times. It converts to and from
 * bytes and text like the other structures. PackMembers with UnpackMembers, and DefaultToString
 * with DefaultParse, each fix a field order that both sides of the pair must share. ConversionDate
 * rounds AccumulationDate up to whole blocks of 30.
 */
using System;
using System.Text;


namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_AWARD_RECORD : ProtocolBase
    {
        public DB_AWARD_RECORD()
        {
            ID = ProtocolID.DB_AWARD_RECORD;
        }

        public static DB_AWARD_RECORD Load(byte[] d)
        {
            DB_AWARD_RECORD dbRank = new DB_AWARD_RECORD();
            dbRank.Unpack(d);
            return dbRank;
        }

        public static DB_AWARD_RECORD Load(string s)
        {
            DB_AWARD_RECORD dbRank = new DB_AWARD_RECORD();
            dbRank.Parse(s);
            return dbRank;
        }

        //对象
        public byte AwardType;
        /// <summary>
        /// UpdateTime is a plain int64 rather than a DateTime. It is packed with Pack_int64 and
        /// printed in hex instead of as a formatted date.
        /// </summary>
        public long UpdateTime;
        public Int64 UpKeepTimes;
        public int Count;
        public int AccumulationDate;
        public int AwardID;
        public long UpWeekDayTimes;

        #region 方法
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                // This optional 4-byte ID prefix must be matched by unpackID when reading.
                p.PackU32((uint)ID);
            }

            PackMembers(ref p);

            return p.GetBuffer();
        }

        // 将消息的成员流化 子类自己完成实现
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The layout after the base members is a byte, two int64 values, three int32 values
            // and an int64. UnpackMembers reads them in this order.
            p.Pack_byte(AwardType);
            p.Pack_int64(UpdateTime);
            p.Pack_int64(UpKeepTimes);
            p.Pack_int32(Count);
            p.Pack_int32(AccumulationDate);
            p.Pack_int32(AwardID);
            p.Pack_int64(UpWeekDayTimes);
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

            // Returns the read position after UpWeekDayTimes.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            AwardType = p.Get_byte();
            UpdateTime = p.Get_int64();
            UpKeepTimes = p.Get_int64();
            Count = p.Get_int32();
            AccumulationDate = p.Get_int32();
            AwardID = p.Get_int32();
            UpWeekDayTimes = p.Get_int64();
        }

        // 消息的文本化  {头} + 消息体 子类进行条件转换
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The header is wrapped in "{...}," only when the base text is non-empty.
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");

            s.AppendFormat("{0:x}", AwardType).Append(',');
            // int64 values print in hex, so an UpdateTime of 255 becomes "ff" and -1 becomes
            // sixteen f's.
            s.AppendFormat("{0:x}", UpdateTime).Append(',');
            s.AppendFormat("{0:x}", UpKeepTimes).Append(',');
            s.AppendFormat("{0:x}", Count).Append(',');
            s.AppendFormat("{0:x}", AccumulationDate).Append(',');
            s.AppendFormat("{0:x}", AwardID).Append(',');
            s.AppendFormat("{0:x}", UpWeekDayTimes).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        // 文本向消息的转化 完成头解析和消息体的解析 子类转化
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text succeeds with no field changed.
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
            // Fields are read in the same order DefaultToString writes them. The first failure
            // returns false, and earlier fields keep their new values.
            if (!ParseByte(ref p, ref AwardType)) return false;
            if (!ParseLong(ref p, ref UpdateTime)) return false;
            if (!ParseLong(ref p, ref UpKeepTimes)) return false;
            if (!ParseInt(ref p, ref Count)) return false;
            if (!ParseInt(ref p, ref AccumulationDate)) return false;
            if (!ParseInt(ref p, ref AwardID)) return false;
            if (!ParseLong(ref p, ref UpWeekDayTimes)) return false;

            return true;
        }

        public int ConversionDate //兑换时间
        {
            get
            {
                // Integer division plus one extra block for any positive remainder rounds up to a
                // multiple of 30. For 45, 45/30 = 1 with remainder 15, giving 2 blocks, or 60. For
                // 60 the result is 60 and for 0 it is 0. For -5, the remainder -5 is not positive,
                // so the result is 0.
                int nPackUpNum = AccumulationDate / 30;
                if (AccumulationDate % 30 > 0)
                {
                    nPackUpNum = nPackUpNum + 1;
                }
                return nPackUpNum * 30;
            }
        }
        #endregion
    }
}
