/*
 * Wraps a DB_GUILD_DATA record with a flag saying whether it was applied to, and moves the pair
 * through binary and text form. The guild is written as a nested protocol object followed by a
 * boolean, and read back in the same order. In text the guild sits inside braces, and the flag
 * follows as "1," or "0,".
 */
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    /// <summary>
    /// 军团申请状态
    /// </summary>
    public class DB_GUILD_APPLIED_DATA : ProtocolBase
    {
        /// <summary>
        /// 参加的军团
        /// </summary>
        public DB_GUILD_DATA guild = new DB_GUILD_DATA();

        /// <summary>
        /// 是否申请
        /// </summary>
        public bool isApplied = false;

        public DB_GUILD_APPLIED_DATA()
        {
            this.ID = ProtocolID.DB_GUILD_APPLIED_DATA;
        }

        public static DB_GUILD_APPLIED_DATA Load(byte[] d)
        {
            DB_GUILD_APPLIED_DATA p = new DB_GUILD_APPLIED_DATA();
            p.Unpack(d);
            return p;
        }

        public static DB_GUILD_APPLIED_DATA Load(string s)
        {
            DB_GUILD_APPLIED_DATA p = new DB_GUILD_APPLIED_DATA();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();

            if (packID)
            {
                p.PackU32((uint)this.ID);
            }

            this.PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // The guild must come before the flag. UnpackMembers relies on the same order and the
            // same false argument.
            p.PackProtocolBase(this.guild, false);
            p.Pack_boolean(this.isApplied);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);

            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }

            this.UnpackMembers(ref u);
            // Returns the number of bytes read, which covers the nested guild and the flag.
            return u.Index;
        }

        /// <summary>
        /// 数据解包
        /// </summary>
        /// <param name="u">解包器 Unpacker</param>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            this.guild = u.GetProtocolBase<DB_GUILD_DATA>(false);
            this.isApplied = u.Get_boolean();
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);

            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");

            }

            sb.Append('{').Append(this.guild).Append("},");
            // The flag prints as 1 or 0, not True or False, and DefaultParse reads it back with
            // ParseBool in this position.
            sb.Append(this.isApplied ? "1," : "0,");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves guild and isApplied as they were.
            if (string.IsNullOrEmpty(p))
                return true;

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

            // guild is an out argument, so it is reassigned even when this call fails, while
            // isApplied keeps its old value.
            if (!ParseProtocol(ref p, out this.guild))
                return false;

            if (!ParseBool(ref p, ref this.isApplied))
                return false;

            return true;
        }
    }
}
