/*
 * Carries one achievement record as a protocol message: the player, the achievement, a progress
 * count, an award state, a condition hash and two timestamps. It converts to and from bytes, and
 * to and from a comma-separated text line. Load builds a fresh instance and fills it through the
 * inherited Unpack or Parse. The binary form has no field tags, so PackMembers and UnpackMembers
 * must list the fields in the same order and widths. DefaultToString and DefaultParse share a
 * second fixed order for text. Each member method calls its base version first, so base fields
 * come before these.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_ACHIEVE_DATA : ProtocolBase
    {
        public DB_ACHIEVE_DATA()
        {
            ID = ProtocolID.DB_ACHIEVE_DATA;
        }

        public static DB_ACHIEVE_DATA Load(byte[] d)
        {
            DB_ACHIEVE_DATA dbPlayer = new DB_ACHIEVE_DATA();
            dbPlayer.Unpack(d);
            return dbPlayer;
        }

        public static DB_ACHIEVE_DATA Load(string s)
        {
            DB_ACHIEVE_DATA dbPlayer = new DB_ACHIEVE_DATA();
            dbPlayer.Parse(s);
            return dbPlayer;
        }

        //对象
        public long PlayerId;
        public uint AchieveId;
        public uint Count;
        public Byte _AwardStatus;
        public uint CondHash;
        public DateTime CreateAt;
        public DateTime UpdateAt;

        /// <summary>
        /// Gives a typed view over the single stored byte. Any byte value casts, even one with no
        /// named AchieveAwardStatus member. The setter stores the enum cast to a byte.
        /// </summary>
        public AchieveAwardStatus AwardStatus
        {
            get { return (AchieveAwardStatus)_AwardStatus; }
            set { _AwardStatus = (Byte)value; }
        }

        #region 方法
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            // When packID is set, the ProtocolID is written as a 4-byte unsigned value ahead of
            // the members. The reader must pass the same flag to DefaultUnpack, or every later
            // field shifts by four bytes.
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
            p.Pack_int64(PlayerId);
            p.Pack_uint32(AchieveId);
            p.Pack_uint32(Count);
            p.Pack_byte(_AwardStatus);
            p.Pack_uint32(CondHash);
            p.Pack_datetime(CreateAt);
            p.Pack_datetime(UpdateAt);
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

            // Returns the unpacker's Index, the read position after UpdateAt.
            return p.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker p)
        {
            base.UnpackMembers(ref p);
            PlayerId = p.Get_int64();
            AchieveId = p.Get_uint32();
            Count = p.Get_uint32();
            _AwardStatus = p.Get_byte();
            CondHash = p.Get_uint32();
            CreateAt = p.Get_datetime();
            UpdateAt = p.Get_datetime();
        }

        // 消息的文本化  {头} + 消息体 子类进行条件转换
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // The base header is wrapped as "{header}," only when the base produced text. With an
            // empty header, the line starts directly with PlayerId.
            if (s.Length > 0)
                s.Insert(0, '{').Append("},");

            // Numbers are written in lowercase hex, so an AchieveId of 255 becomes "ff". A
            // negative PlayerId prints as its 16-digit two's-complement form.
            s.AppendFormat("{0:x}", PlayerId).Append(',');
            s.AppendFormat("{0:x}", AchieveId).Append(',');
            s.AppendFormat("{0:x}", Count).Append(',');
            s.AppendFormat("{0:x}", _AwardStatus).Append(',');
            s.AppendFormat("{0:x}", CondHash).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", CreateAt).Append(',');
            s.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", UpdateAt).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }

        // 文本向消息的转化 完成头解析和消息体的解析 子类转化
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves every field as it was.
            if (String.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string ss = p.Substring(1);
                // The header is skipped only when the base accepts it and a "}," closes it.
                // Otherwise p keeps its leading '{' when the field parsers start.
                if (base.DefaultParse(ref ss))
                {
                    int ieq = ss.IndexOf("},", StringComparison.Ordinal);
                    if (ieq >= 0)
                    {
                        p = ss.Substring(ieq + 2);
                    }
                }
            }
            // Fields are read in the order DefaultToString writes them. The method returns false
            // at the first failure, and fields assigned before that keep their new values.
            if (!ParseLong(ref p, ref PlayerId)) return false;
            if (!ParseUInt(ref p, ref AchieveId)) return false;
            if (!ParseUInt(ref p, ref Count)) return false;
            if (!ParseByte(ref p, ref _AwardStatus)) return false;
            if (!ParseUInt(ref p, ref CondHash)) return false;
            if (!ParseTime(ref p, ref CreateAt)) return false;
            if (!ParseTime(ref p, ref UpdateAt)) return false;
            return true;
        }

        public override string ToString()
        {
            // An anonymous object's ToString lists its properties, giving e.g. "[DB_ACHIEVE_DATA {
            // PlayerId = 5, AchieveId = 7, CondHash = 9 }]". These values are decimal, unlike the
            // hex of DefaultToString.
            return String.Format("[DB_ACHIEVE_DATA {0}]", new { PlayerId, AchieveId, CondHash });
        }
        #endregion
    }
}
