/*
 * Holds a guild record and serializes it to bytes and to comma-separated text. The record covers
 * id, name, level, experience, picture, room, maid, master id, member counts, play settings, join
 * rule, creation time, introduction and notice. PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse all list the same eighteen fields in the same order after the base part, and that
 * shared order is the format. The nested byte-backed enums name values that are kept in plain byte
 * fields, and no code here checks that a stored byte falls inside an enum. CopyFrom and IsTheSame
 * walk the same field list, SetExp keeps level in step with clamped experience, and
 * GetGuildSkillLevel maps the online count to a tier.
 */
using System;
using System.Text;
using static TELRELIN.GameData._EXP_;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// 游戏军团数据
    /// </summary>
    public class DB_GUILD_DATA : ProtocolBase
    {
        /// <summary>
        /// 参加规则
        /// </summary>
        public enum JOIN_RULE : byte
        {
            /// <summary>
            /// JOIN_RULE is byte-backed and counts from 0: AUTO_JOIN is 0, MASTER_AGREE is 1 and
            /// ALL is 2. A member therefore fits cJoinRule with a plain cast.
            /// </summary>
            AUTO_JOIN,
            MASTER_AGREE,
            ALL,
        }

        /// <summary>
        /// 活动时间
        /// </summary>
        public enum PLAY_TIME : byte
        {
            /// <summary>
            /// NONE is 0 and NIGHT is 3. MAX is 4, one past the last named setting, so a cPlayTime
            /// below MAX maps to a named value.
            /// </summary>
            NONE,
            MORNING,
            AFTERNOON,
            NIGHT,
            MAX
        }

        /// <summary>
        /// 活动方式
        /// </summary>
        public enum PLAY_STYLE : byte
        {
            /// <summary>
            /// Numbered like PLAY_TIME: NONE 0, FREE 1, NORMAL 2, SERIOUS 3 and MAX 4. The values
            /// are stored in cPlayStyle.
            /// </summary>
            NONE,
            FREE,
            NORMAL,
            SERIOUS,
            MAX
        }

        /// <summary>
        /// 活动精神
        /// </summary>
        public enum PLAY_MANNER : byte
        {
            /// <summary>
            /// NONE 0, NO 1, FREE 2, MUST 3 and MAX 4, stored in cPlayManner. FREE here is 2,
            /// unlike PLAY_STYLE.FREE, which is 1.
            /// </summary>
            NONE,
            NO,
            FREE,
            MUST,
            MAX
        }

        /// <summary>
        /// 是否显示在查询列表中
        /// </summary>
        public enum SHOW_ON_LIST : byte
        {
            /// <summary>
            /// YES is 0, so a cShowOnList still at its default of 0 reads as YES.
            /// </summary>
            YES,
            NO,
        }

        /// <summary>
        /// 军团唯一ID
        /// </summary>
        public long lUniqueID;
        /// <summary>
        /// 军团昵称
        /// </summary>
        public string pName = string.Empty;
        /// <summary>
        /// 军团等级
        /// </summary>
        public byte cLevel = 1;
        /// <summary>
        /// 军团经验
        /// </summary>
        public long lExp;
        /// <summary>
        /// 军团旗帜
        /// </summary>
        public uint uPic;
        /// <summary>
        /// 军团房间
        /// </summary>
        public uint uRoom;
        /// <summary>
        /// 军团女仆
        /// </summary>
        public byte cMaid;
        /// <summary>
        /// 军团长信息
        /// </summary>
        public long lMasterId;
        /// <summary>
        /// 军团成员人数
        /// </summary>
        public uint uMemberNumber = 1;
        /// <summary>
        /// 军团员在线数量
        /// </summary>
        public uint uMemberNumberOnLine = 1;
        /// <summary>
        /// 军团活动时间
        /// </summary>
        public byte cPlayTime;
        /// <summary>
        /// 军团活动方式
        /// </summary>
        public byte cPlayStyle;
        /// <summary>
        /// 军团活动精神
        /// </summary>
        public byte cPlayManner;
        /// <summary>
        /// 是否显示在查询列表中 (YES/NO,用于设置为“NOT FIND")
        /// </summary>
        public byte cShowOnList;
        /// <summary>
        /// 进入军团的规则
        /// </summary>
        public byte cJoinRule;
        /// <summary>
        /// 军团创建时间
        /// </summary>
        public DateTime lCreateTime;
        /// <summary>
        /// 军团简介
        /// </summary>
        public string pIntroduction = string.Empty;
        /// <summary>
        /// 军团会长留言
        /// </summary>
        public string pNotice = string.Empty;

        public DB_GUILD_DATA()
        {
            // Only the ID is set here. The other starting values come from the field initializers:
            // level 1, both member counts 1, and empty strings for name, introduction and notice.
            this.ID = ProtocolID.DB_GUILD_DATA;
        }

        public static DB_GUILD_DATA Load(byte[] d)
        {
            DB_GUILD_DATA p = new DB_GUILD_DATA();
            // Builds a fresh record and hands the bytes to the inherited Unpack. The string
            // overload below does the same with Parse.
            p.Unpack(d);
            return p;
        }

        public static DB_GUILD_DATA Load(string s)
        {
            DB_GUILD_DATA p = new DB_GUILD_DATA();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            if (packID)
            {
                // The ID goes first only when packID is true, and DefaultUnpack must then be told
                // to read it.
                p.PackU32((uint)this.ID);
            }

            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // The wire order is fixed here. A new field must be inserted at the same position in
            // UnpackMembers, and data packed before such a change no longer lines up.
            p.Pack_int64(this.lUniqueID);
            p.Pack_string(this.pName);
            p.Pack_byte(this.cLevel);
            p.Pack_int64(this.lExp);
            p.Pack_uint32(this.uPic);
            p.Pack_uint32(this.uRoom);
            p.Pack_byte(this.cMaid);
            p.Pack_int64(this.lMasterId);
            p.Pack_uint32(this.uMemberNumber);
            p.Pack_uint32(this.uMemberNumberOnLine);
            p.Pack_byte(this.cPlayTime);
            p.Pack_byte(this.cPlayStyle);
            p.Pack_byte(this.cPlayManner);
            p.Pack_byte(this.cShowOnList);
            p.Pack_byte(this.cJoinRule);
            // The creation time goes through Pack_datetime, and UnpackMembers reads it back with
            // the matching Get_datetime.
            p.Pack_datetime(this.lCreateTime);
            p.Pack_string(this.pIntroduction);
            p.Pack_string(this.pNotice);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);

            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }

            this.UnpackMembers(ref u);
            // Returns how many bytes were consumed.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            this.lUniqueID = u.Get_int64();
            this.pName = u.Get_string();
            this.cLevel = u.Get_byte();
            this.lExp = u.Get_int64();
            this.uPic = u.Get_uint32();
            this.uRoom = u.Get_uint32();
            this.cMaid = u.Get_byte();
            this.lMasterId = u.Get_int64();
            this.uMemberNumber = u.Get_uint32();
            this.uMemberNumberOnLine = u.Get_uint32();
            this.cPlayTime = u.Get_byte();
            this.cPlayStyle = u.Get_byte();
            this.cPlayManner = u.Get_byte();
            this.cShowOnList = u.Get_byte();
            this.cJoinRule = u.Get_byte();
            this.lCreateTime = u.Get_datetime();
            this.pIntroduction = u.Get_string();
            this.pNotice = u.Get_string();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);

            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // Integer fields print as lowercase hex, so level 10 becomes "a," and a member count
            // of 16 becomes "10,". Strings are appended as they are, so a comma inside pName
            // appears unchanged in the text.
            sb.AppendFormat("{0:x}", this.lUniqueID).Append(',');
            sb.Append(this.pName).Append(',');
            sb.AppendFormat("{0:x}", this.cLevel).Append(',');
            sb.AppendFormat("{0:x}", this.lExp).Append(',');
            sb.AppendFormat("{0:x}", this.uPic).Append(',');
            sb.AppendFormat("{0:x}", this.uRoom).Append(',');
            sb.AppendFormat("{0:x}", this.cMaid).Append(',');
            sb.AppendFormat("{0:x}", this.lMasterId).Append(',');
            sb.AppendFormat("{0:x}", this.uMemberNumber).Append(',');
            sb.AppendFormat("{0:x}", this.uMemberNumberOnLine).Append(',');
            sb.AppendFormat("{0:x}", this.cPlayTime).Append(',');
            sb.AppendFormat("{0:x}", this.cPlayStyle).Append(',');
            sb.AppendFormat("{0:x}", this.cPlayManner).Append(',');
            sb.AppendFormat("{0:x}", this.cShowOnList).Append(',');
            sb.AppendFormat("{0:x}", this.cJoinRule).Append(',');
            // Only whole seconds reach the text. In a .NET custom format, '/' and ':' are the
            // current culture's date and time separators, so the output can vary with culture.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.lCreateTime).Append(',');
            sb.Append(this.pIntroduction).Append(',');
            sb.Append(this.pNotice).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty or null text succeeds and leaves every field unchanged.
            if (string.IsNullOrEmpty(p))
                return true;

            // The base part is parsed from after the brace. p moves past the first "}," only when
            // the base parse succeeds.
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int index = s.IndexOf("},",  System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = s.Substring(index + 2);
                    }
                }
            }

            // Fields are read in the order DefaultToString writes them. The first failure returns
            // false, and every later field keeps its previous value.
            if (!ParseLong(ref p, ref this.lUniqueID))
                return false;

            if (!ParseString(ref p, ref this.pName))
                return false;

            if (!ParseByte(ref p, ref this.cLevel))
                return false;

            if (!ParseLong(ref p, ref this.lExp))
                return false;

            if (!ParseUInt(ref p, ref this.uPic))
                return false;

            if (!ParseUInt(ref p, ref this.uRoom))
                return false;

            if (!ParseByte(ref p, ref this.cMaid))
                return false;

            if (!ParseLong(ref p, ref this.lMasterId))
                return false;

            if (!ParseUInt(ref p, ref this.uMemberNumber))
                return false;

            if (!ParseUInt(ref p, ref this.uMemberNumberOnLine))
                return false;

            if (!ParseByte(ref p, ref this.cPlayTime))
                return false;

            if (!ParseByte(ref p, ref this.cPlayStyle))
                return false;

            if (!ParseByte(ref p, ref this.cPlayManner))
                return false;

            if (!ParseByte(ref p, ref this.cShowOnList))
                return false;

            if (!ParseByte(ref p, ref this.cJoinRule))
                return false;

            // ParseTime reads the creation time from the same comma-separated position that
            // DefaultToString fills with the formatted time.
            if (!ParseTime(ref p, ref this.lCreateTime))
                return false;

            if (!ParseString(ref p, ref this.pIntroduction))
                return false;

            if (!ParseString(ref p, ref this.pNotice))
                return false;

            return true;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="src"></param>
        public void CopyFrom(DB_GUILD_DATA src)
        {
            // Copies only the eighteen fields declared here and never the ID. Strings are shared
            // by reference. A null src throws NullReferenceException at this first read.
            this.lUniqueID = src.lUniqueID;
            this.pName = src.pName;
            this.cLevel = src.cLevel;
            this.lExp = src.lExp;
            this.uPic = src.uPic;
            this.uRoom = src.uRoom;
            this.cMaid = src.cMaid;
            this.lMasterId = src.lMasterId;
            this.uMemberNumber = src.uMemberNumber;
            this.uMemberNumberOnLine = src.uMemberNumberOnLine;
            this.cPlayTime = src.cPlayTime;
            this.cPlayStyle = src.cPlayStyle;
            this.cPlayManner = src.cPlayManner;
            this.cShowOnList = src.cShowOnList;
            this.cJoinRule = src.cJoinRule;
            this.lCreateTime = src.lCreateTime;
            this.pIntroduction = src.pIntroduction;
            this.pNotice = src.pNotice;
        }

        /// <summary>
        /// 是否相同
        /// </summary>
        /// <param name="src"></param>
        public bool IsTheSame(DB_GUILD_DATA src)
        {
            // Compares the same eighteen fields CopyFrom copies and returns false at the first
            // difference, so a.CopyFrom(b) followed by a.IsTheSame(b) is true. String != compares
            // contents, DateTime != compares ticks only, and a null src throws.
            if (this.lUniqueID != src.lUniqueID)
                return false;
            if (this.pName != src.pName)
                return false;
            if (this.cLevel != src.cLevel)
                return false;
            if (this.lExp != src.lExp)
                return false;
            if (this.uPic != src.uPic)
                return false;
            if (this.uRoom != src.uRoom)
                return false;
            if (this.cMaid != src.cMaid)
                return false;
            if (this.lMasterId != src.lMasterId)
                return false;
            if (this.uMemberNumber != src.uMemberNumber)
                return false;
            if (this.uMemberNumberOnLine != src.uMemberNumberOnLine)
                return false;
            if (this.cPlayTime != src.cPlayTime)
                return false;
            if (this.cPlayStyle != src.cPlayStyle)
                return false;
            if (this.cPlayManner != src.cPlayManner)
                return false;
            if (this.cShowOnList != src.cShowOnList)
                return false;
            if (this.cJoinRule != src.cJoinRule)
                return false;
            if (this.lCreateTime != src.lCreateTime)
                return false;
            if (this.pIntroduction != src.pIntroduction)
                return false;
            if (this.pNotice != src.pNotice)
                return false;
            return true;
        }

        /// <summary>
        /// 设置经验
        /// </summary>
        /// <param name="exp"></param>
        public void SetExp(long exp)
        {
            // exp is clamped to the range from 0 to the GetMaxExp result before it is stored. For
            // example, -5 becomes 0, and anything above the maximum becomes the maximum.
            long maxExp = g_GuildExp.GetMaxExp();
            if (0 > exp)
                exp = 0;
            if (maxExp < exp)
                exp = maxExp;

            this.lExp = exp;
            // The level is recomputed from the clamped value. UnpackMembers, DefaultParse and
            // CopyFrom set lExp and cLevel independently, so only this method ties them together.
            cLevel = g_GuildExp.FindLevel(exp);
        }

        /// <summary>
        /// 取得军团技能等级
        /// </summary>
        /// <returns> 技能等级 </returns>
        public byte GetGuildSkillLevel()
        {
            // Thresholds are checked from the highest down, and the first match wins. Ten or more
            // online gives 4, 5 to 9 gives 3, 3 or 4 gives 2, 1 or 2 gives 1, and 0 gives 0.
            // Because the count is unsigned, only 0 reaches the final return.
            if (10 <= this.uMemberNumberOnLine)
                return 4;

            if (5 <= this.uMemberNumberOnLine)
                return 3;

            if (3 <= this.uMemberNumberOnLine)
                return 2;

            if (1 <= this.uMemberNumberOnLine)
                return 1;

            return 0;
        }
    }
}
