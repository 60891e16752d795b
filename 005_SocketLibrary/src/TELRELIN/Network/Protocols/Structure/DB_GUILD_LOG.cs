/*
 * Holds one guild log entry: its own id, a guild id, a name, an action text and a time. It
 * serializes the entry to bytes and to comma-separated text. PackMembers and UnpackMembers agree
 * on the order id, guild id, name, action, time after the base members, and DefaultToString and
 * DefaultParse use that same order. The time travels as a DateTime, unlike DB_GUILDAPPLICANT_NOTE,
 * which keeps its time as a raw long.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_GUILD_LOG : ProtocolBase
    {
        /// <summary>
        /// 日志唯一标识
        /// </summary>
        public long lUniqueID;
        /// <summary>
        /// 军团唯一标识
        /// </summary>
        public long lGuildID;
        /// <summary>
        /// 操作军团的人的名字
        /// </summary>
        public string pName;
        /// <summary>
        /// 对该人的操作
        /// </summary>
        public string pAction;
        /// <summary>
        /// 发生的时间
        /// </summary>
        public DateTime lTime;

        public DB_GUILD_LOG()
        {
            // Only the ID is set here. pName and pAction have no initializer and stay null until
            // they are assigned, unpacked or parsed, and lTime starts at default(DateTime).
            this.ID = ProtocolID.DB_GUILD_LOG;
        }

        public static DB_GUILD_LOG Load(byte[] d)
        {
            DB_GUILD_LOG p = new DB_GUILD_LOG();
            // Builds a new entry and passes the bytes to the inherited Unpack.
            p.Unpack(d);
            return p;
        }

        public static DB_GUILD_LOG Load(string s)
        {
            DB_GUILD_LOG p = new DB_GUILD_LOG();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            if (packID)
            {
                // When packID is true, the ID precedes the members, and DefaultUnpack must be
                // called with unpackID true to skip past it.
                p.PackU32((uint)this.ID);
            }

            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        /// <summary>
        /// 数据打包
        /// </summary>
        /// <param name="p">打包器 Packer</param>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);

            // UnpackMembers reads the two ids, the two strings and the time in exactly this
            // sequence, so a change here must be mirrored there.
            p.Pack_int64(this.lUniqueID);
            p.Pack_int64(this.lGuildID);
            p.Pack_string(this.pName);
            p.Pack_string(this.pAction);
            p.Pack_datetime(this.lTime);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);

            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }

            this.UnpackMembers(ref u);
            // Returns the number of bytes consumed, including the ID when it was read.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            this.lUniqueID = u.Get_int64();
            this.lGuildID = u.Get_int64();
            this.pName = u.Get_string();
            this.pAction = u.Get_string();
            this.lTime = u.Get_datetime();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);

            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // Both ids print in lowercase hex, so a guild id of 255 appears as "ff,".
            sb.AppendFormat("{0:x}", this.lUniqueID).Append(',');
            sb.AppendFormat("{0:x}", this.lGuildID).Append(',');
            // A null pName or pAction appends nothing and leaves just its trailing comma. Commas
            // inside either string go into the text unchanged.
            sb.Append(this.pName).Append(',');
            sb.Append(this.pAction).Append(',');
            // The time prints as year/month/day hour:minute:second using the culture's separators,
            // and any fraction of a second is dropped.
            sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.lTime).Append(',');

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text returns true and changes no field.
            if (string.IsNullOrEmpty(p))
                return true;

            // The base part is parsed from after the brace, and p moves past the first "}," only
            // when that succeeds.
            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int index = s.IndexOf("},", StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = s.Substring(index + 2);
                    }
                }
            }

            // Parsing stops at the first failure, and the fields after it keep their previous
            // values.
            if (!ParseLong(ref p, ref this.lUniqueID))
                return false;

            if (!ParseLong(ref p, ref this.lGuildID))
                return false;

            if (!ParseString(ref p, ref this.pName))
                return false;

            if (!ParseString(ref p, ref this.pAction))
                return false;

            // ParseTime reads the time back from the same position where DefaultToString wrote the
            // formatted date.
            if (!ParseTime(ref p, ref this.lTime))
                return false;

            return true;
        }
    }
}
