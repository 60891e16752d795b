/*
 * Holds one scheduled activity: its calendar range from date_start to date_end, a weekly window
 * from time_start to time_end, a type, a target, six generic int parameters, a description and a
 * sort key. Besides the usual binary and text conversions, it answers schedule questions. Weekly
 * times are encoded as weekday*100+hour with Sunday as day 0, so 312 is Wednesday 12:00. IsActive
 * tests a moment against both ranges. StartTime, EndTime and Remains step the weekly window
 * forward in 7-day jumps to find the current or next occurrence. The accessors at the end
 * reinterpret param0 to param5 by type.
 */
using System;
using System.Text;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// 活动配置
    /// </summary>
    public class DB_ACTIVITY_DATA : ProtocolBase
    {
        public DB_ACTIVITY_DATA()
        {
            ID = ProtocolID.DB_ACTIVITY_DATA;
        }

        public static DB_ACTIVITY_DATA Load(byte[] d)
        {
            DB_ACTIVITY_DATA dbActivity = new DB_ACTIVITY_DATA();
            dbActivity.Unpack(d);
            return dbActivity;
        }

        public static DB_ACTIVITY_DATA Load(string s)
        {
            DB_ACTIVITY_DATA dbActivity = new DB_ACTIVITY_DATA();
            dbActivity.Parse(s);
            return dbActivity;
        }


        /// <summary>
        /// These are the values of the type field. Each one decides which accessor group below
        /// gives param0 to param5 their meaning.
        /// </summary>
        public const byte VESTIGES = 1;//副本鉴定活动
        public const byte DRAW = 2;//装备抽奖活动
        public const byte COMBINE = 3;//装备锻造活动
        public const byte WORLD_BOSS = 4;//众神降临活动
        public const byte DRAW_ITEM = 5;//装备抽奖活动期间物品掉落增加
        public const byte VESTIGES_ITEM = 6;//副本鉴定活动期间指定鉴定物品掉落增加
        public const byte EXPLORE = 7;//宝物寻宝活动期间宝物触发事件或出现概率改变
        public const byte SELL = 8;//活动时数值转化为卖价方法
        public const byte SHOP = 9;//最终交易物品方法
        public const byte QUEST = 10;//赏金任务活动中日常活动等级修正+积分获得修正+可接取任务+可提交日常任务的比率


        public uint id;//唯一id
        public DateTime date_start;
        public DateTime date_end;
        /// <summary>
        /// Encoded as weekday*100+hour, the same form IsActive builds from a DateTime, so 518 is
        /// Friday 18:00.
        /// </summary>
        public int time_start;
        public int time_end;
        public byte type;
        public uint target;
        /// <summary>
        /// The parameters have no fixed meaning of their own. The named accessors below read them
        /// by type, and one slot can mean different things for different types.
        /// </summary>
        public int param0;
        public int param1;
        public int param2;
        public int param3;
        public int param4;
        public int param5;//参数
        public string args;//用于描述

        public uint sort;//用于排序

        #region 方法
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)ID);
            }

            PackMembers(ref p);

            return p.GetBuffer();
        }

        // 将消息的成员流化 子类自己完成实现
        public override void PackMembers(ref BinaryPacker p)
        {
            // The layout after the base members is a uint32, two datetimes, two int32 values, a
            // byte, a uint32, six int32 values, a string and a uint32. UnpackMembers must follow
            // the same order.
            base.PackMembers(ref p);
            p.Pack_uint32(id);
            p.Pack_datetime(date_start);
            p.Pack_datetime(date_end);
            p.Pack_int32(time_start);
            p.Pack_int32(time_end);
            p.Pack_byte(type);
            p.Pack_uint32(target);
            p.Pack_int32(param0);
            p.Pack_int32(param1);
            p.Pack_int32(param2);
            p.Pack_int32(param3);
            p.Pack_int32(param4);
            p.Pack_int32(param5);
            p.Pack_string(args);
            p.Pack_uint32(sort);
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

            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            id = p.Get_uint32();
            date_start = p.Get_datetime();
            date_end = p.Get_datetime();
            time_start = p.Get_int32();
            time_end = p.Get_int32();
            type = p.Get_byte();
            target = p.Get_uint32();
            param0 = p.Get_int32();
            param1 = p.Get_int32();
            param2 = p.Get_int32();
            param3 = p.Get_int32();
            param4 = p.Get_int32();
            param5 = p.Get_int32();
            args = p.Get_string();
            sort = p.Get_uint32();
        }

        // 消息的文本化  {头} + 消息体 子类进行条件转换
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");

            s.AppendFormat("{0:x}", id).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", date_start).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", date_end).Append(',');
            s.AppendFormat("{0:x}", time_start).Append(',');
            s.AppendFormat("{0:x}", time_end).Append(',');
            s.AppendFormat("{0:x}", type).Append(',');
            s.AppendFormat("{0:x}", target).Append(',');
            s.AppendFormat("{0:x}", param0).Append(',');
            s.AppendFormat("{0:x}", param1).Append(',');
            s.AppendFormat("{0:x}", param2).Append(',');
            s.AppendFormat("{0:x}", param3).Append(',');
            s.AppendFormat("{0:x}", param4).Append(',');
            s.AppendFormat("{0:x}", param5).Append(',');
            // args is appended without hex conversion. A null args adds nothing but the comma.
            s.Append(args).Append(',');
            s.AppendFormat("{0:x}", sort).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        // 文本向消息的转化 完成头解析和消息体的解析 子类转化
        public override bool DefaultParse(ref string p)
        {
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
            // The fields are read back in the DefaultToString order. The first failure returns
            // false with earlier fields already set.
            if (!ParseUInt(ref p, ref id)) return false;
            if (!ParseTime(ref p, ref date_start)) return false;
            if (!ParseTime(ref p, ref date_end)) return false;
            if (!ParseInt(ref p, ref time_start)) return false;
            if (!ParseInt(ref p, ref time_end)) return false;
            if (!ParseByte(ref p, ref type)) return false;
            if (!ParseUInt(ref p, ref target)) return false;
            if (!ParseInt(ref p, ref param0)) return false;
            if (!ParseInt(ref p, ref param1)) return false;
            if (!ParseInt(ref p, ref param2)) return false;
            if (!ParseInt(ref p, ref param3)) return false;
            if (!ParseInt(ref p, ref param4)) return false;
            if (!ParseInt(ref p, ref param5)) return false;
            if (!ParseString(ref p, ref args)) return false;
            if (!ParseUInt(ref p, ref sort)) return false;
            return true;
        }
        #endregion

        public int VestigesMoney { get { return param0; } }
        public int VestigesExp { get { return param1; } }
        public int VestigesDrop { get { return param2; } }
        public int VestigesDecAP { get { return param3; } }

        public int DrawOneFree { get { return param0; } }
        public int DrawTenFree { get { return param1; } }
        public int DrawOnePoint { get { return param2; } }
        public int DrawTenPoint { get { return param3; } }
        public int DrawOneSpecial { get { return param4; } }
        public int DrawTenSpecial { get { return param5; } }

        public int CombineBigSuccess { get { return param0; } }
        public int CombineSuperSuccess { get { return param1; } }
        public int CombineSkillUp { get { return param2; } }

        /// <summary>
        /// Casting to uint wraps negative parameters, so -1 becomes 4294967295.
        /// </summary>
        public uint DrawItem1 { get { return (uint)param0; } }
        public uint DrawItem2 { get { return (uint)param1; } }
        public uint DrawItem3 { get { return (uint)param2; } }
        public uint DrawItem4 { get { return (uint)param3; } }
        public uint DrawItem5 { get { return (uint)param4; } }
        public uint DrawItem6 { get { return (uint)param5; } }
        /// <summary>
        /// VesItem and VesCount reuse param2 and param3, the same slots as VestigesDrop and
        /// VestigesDecAP.
        /// </summary>
        public uint VesItem { get { return (uint)param2; } }
        public int VesCount { get { return param3; } }

        public int DropUpRate { get { return param0; } }

        //出售时积分比率
        public int SellUpRate { get { return param0; } }

        //神秘商人刷新精灵
        public string ShopSprite { get { return param0.ToString(); } }
        //神秘商人商品黑市类型
        public _SHOP_.Page ShopPage { get { return (_SHOP_.Page)(byte)param1; } }
        //神秘商人商品是否为精品
        public bool ShopSpecial { get { return param2 > 0; } }

        //剩余时间
        public TimeSpan Remains(DateTime t)
        {
            // mon is midnight on the Sunday that starts t's week, since DayOfWeek.Sunday is 0; a
            // Thursday, for example, subtracts 4 days. start and end are that midnight plus
            // day*24+hour hours, so 312 gives 3*24+12 = 84 hours, which is Wednesday 12:00.
            DateTime mon = t.Date.AddDays(-(int)t.DayOfWeek);
            DateTime start = mon.AddHours(time_start / 100 * 24 + time_start % 100);
            DateTime end = mon.AddHours(time_end / 100 * 24 + time_end % 100);

            // The loop jumps a week only while t is past both ends, so a t inside or before this
            // week's window keeps the current end. For a window of 312 to 318, at Thursday 10:00
            // both move to next Wednesday and the result is 6 days 8 hours; at Wednesday 14:00 it
            // is 4 hours.
            while (t > start && t > end)
            {
                start = start.AddDays(7);
                end = end.AddDays(7);
            }

            // The result is capped at date_end. If t is already past date_end, the TimeSpan is
            // negative.
            if (end > date_end) return date_end - t;

            return end - t;
        }

        //本次活动开始时间
        public DateTime StartTime(DateTime t)
        {
            DateTime mon = t.Date.AddDays(-(int)t.DayOfWeek);
            DateTime start = mon.AddHours(time_start / 100 * 24 + time_start % 100);
            DateTime end = mon.AddHours(time_end / 100 * 24 + time_end % 100);

            // The loop also keeps stepping until start is at or after date_start. If date_start is
            // Wednesday 13:00, a 312 window moves to the following Wednesday. The result is not
            // capped at date_end.
            while (t > end || date_start > start)
            {
                start = start.AddDays(7);
                end = end.AddDays(7);
            }


            return start;
        }

        //本次活动结束时间
        public DateTime EndTime(DateTime t)
        {
            DateTime mon = t.Date.AddDays(-(int)t.DayOfWeek);
            DateTime end = mon.AddHours(time_end / 100 * 24 + time_end % 100);

            // Only end is stepped here, giving the end of the occurrence that t falls in or of the
            // next one, then capped at date_end.
            while (t > end)
            {
                end = end.AddDays(7);
            }
            if (end > date_end) return date_end;
            return end;
        }

        //活动是否开启
        public bool IsActive(DateTime t)
        {
            // The calendar range is half-open: date_start counts as inside, but date_end does not.
            if (t >= date_end || t < date_start)
                return false;


            // Wednesday 14:45 gives 314, which lies inside 312 to 318. Minutes are dropped, so
            // time_end 318 closes at 18:00 exactly. When time_end is not greater than time_start,
            // this returns false for every t.
            int i = (int)t.DayOfWeek * 100 + t.Hour;
            return i >= time_start && i < time_end;
        }
    }
}
