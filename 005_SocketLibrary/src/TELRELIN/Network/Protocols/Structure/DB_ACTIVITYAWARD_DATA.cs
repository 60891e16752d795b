/*
 * Describes one activity reward: a name, a condition text, a type, registration and payout-window
 * times, money, point and exp amounts, and one item id with a count and rank, plus a login id.
 * Load(byte[]) and Load(string) create an instance and hand the input to the inherited Unpack or
 * Parse. The binary layout is the exact sequence in PackMembers, optionally preceded by the 4-byte
 * ProtocolID, and UnpackMembers reads it back in the same sequence. Adding or reordering a field
 * therefore means editing both methods together, plus the text pair DefaultToString and
 * DefaultParse. Base members are written and read before this class's own.
 */
using System;
using System.Text;
using TELRELIN.Game.ItemSystem;


namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// 活动奖励
    /// </summary>
    public class DB_ACTIVITYAWARD_DATA : ProtocolBase
    {
        public DB_ACTIVITYAWARD_DATA()
        {
            ID = ProtocolID.DB_ACTIVITYAWARD_DATA;
        }

        public static DB_ACTIVITYAWARD_DATA Load(byte[] d)
        {
            DB_ACTIVITYAWARD_DATA dbRank = new DB_ACTIVITYAWARD_DATA();
            dbRank.Unpack(d);
            return dbRank;
        }

        public static DB_ACTIVITYAWARD_DATA Load(string s)
        {
            DB_ACTIVITYAWARD_DATA dbRank = new DB_ACTIVITYAWARD_DATA();
            dbRank.Parse(s);
            return dbRank;
        }

        //对象
        public long UniqID;
        public string Name = string.Empty;
        public string Condition = string.Empty;//发放该奖励的条件说明
        public byte Type;
        public DateTime RegTime;//大战或活动登记时间
        public DateTime StartTime;//奖励派发开始时间
        public DateTime ExpireTime;//奖励派发截止时间
        public uint Money;
        public uint Point;
        public uint Exp;
        public uint Item;//奖励的物品(现在只能发送一种道具，并且只能一个)
        /// <summary>
        /// Stored as a single byte, so the count ranges from 0 to 255.
        /// </summary>
        public byte cItemCount;
        public byte Rank;
        public long login_id;

        /// <summary>
        /// Exposes Rank as the ItemRank enum. Both directions are plain casts, so a byte read from
        /// the wire passes through unchanged.
        /// </summary>
        public ItemRank ItemRank { get { return (ItemRank)Rank; } set { Rank = (byte)value; } }
        #region 方法
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // The optional ID prefix must be matched by unpackID on the reading side, or the int64
            // UniqID would be read four bytes off.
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
            base.PackMembers(ref p);
            // This order defines the wire layout after the base members: int64, two strings, a
            // byte, three datetimes, four uint32 values, two bytes and a final int64.
            p.Pack_int64(UniqID);
            p.Pack_string(Name);
            p.Pack_string(Condition);
            p.Pack_byte(Type);
            p.Pack_datetime(RegTime);
            p.Pack_datetime(StartTime);
            p.Pack_datetime(ExpireTime);
            p.Pack_uint32(Money);
            p.Pack_uint32(Point);
            p.Pack_uint32(Exp);
            p.Pack_uint32(Item);
            p.Pack_byte(cItemCount);
            p.Pack_byte(Rank);
            p.Pack_int64(login_id);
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

            // Returns the read position just past login_id.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            UniqID = p.Get_int64();
            Name = p.Get_string();
            Condition = p.Get_string();
            Type = p.Get_byte();
            RegTime = p.Get_datetime();
            StartTime = p.Get_datetime();
            ExpireTime = p.Get_datetime();
            Money = p.Get_uint32();
            Point = p.Get_uint32();
            Exp = p.Get_uint32();
            Item = p.Get_uint32();
            cItemCount = p.Get_byte();
            Rank = p.Get_byte();
            login_id = p.Get_int64();
        }

        // 消息的文本化  {头} + 消息体 子类进行条件转换
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The base text is wrapped in "{...}," only when it is non-empty, so DefaultParse can
            // find and skip it.
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");

            s.AppendFormat("{0:x}", UniqID).Append(',');
            // Name and Condition are appended as they are, with no hex conversion, between the hex
            // numeric fields.
            s.Append(Name).Append(',');
            s.Append(Condition).Append(',');
            s.AppendFormat("{0:x}", Type).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", RegTime).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", StartTime).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", ExpireTime).Append(',');
            s.AppendFormat("{0:x}", Money).Append(',');
            s.AppendFormat("{0:x}", Point).Append(',');
            s.AppendFormat("{0:x}", Exp).Append(',');
            s.AppendFormat("{0:x}", Item).Append(',');
            s.AppendFormat("{0:x}", cItemCount).Append(',');
            s.AppendFormat("{0:x}", Rank).Append(',');
            // login_id goes out in hex like UniqID, so 4096 becomes "1000".
            s.AppendFormat("{0:x}", login_id).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        // 文本向消息的转化 完成头解析和消息体的解析 子类转化
        public override bool DefaultParse(ref string p)
        {
            // Empty or null text succeeds with no field changed.
            if (String.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ss = p.Substring(1);
                // The header is dropped only when the base parse succeeds and "}," is found.
                // Otherwise p is left as it was.
                if (base.DefaultParse(ref ss))
                {
                    int ieq = ss.IndexOf("},", StringComparison.Ordinal);
                    if (ieq >= 0)
                    {
                        p = ss.Substring(ieq + 2);
                    }
                }
            }
            // Fields are consumed in the same order DefaultToString emits them. The first failing
            // field ends the parse with false, and earlier fields stay assigned.
            if (!ParseLong(ref p, ref UniqID)) return false;
            if (!ParseString(ref p, ref Name)) return false;
            if (!ParseString(ref p, ref Condition)) return false;
            if (!ParseByte(ref p, ref Type)) return false;
            if (!ParseTime(ref p, ref RegTime)) return false;
            if (!ParseTime(ref p, ref StartTime)) return false;
            if (!ParseTime(ref p, ref ExpireTime)) return false;
            if (!ParseUInt(ref p, ref Money)) return false;
            if (!ParseUInt(ref p, ref Point)) return false;
            if (!ParseUInt(ref p, ref Exp)) return false;
            if (!ParseUInt(ref p, ref Item)) return false;
            if (!ParseByte(ref p, ref cItemCount)) return false;
            if (!ParseByte(ref p, ref Rank)) return false;
            if (!ParseLong(ref p, ref login_id)) return false;
            return true;
        }
        #endregion
    }
}
