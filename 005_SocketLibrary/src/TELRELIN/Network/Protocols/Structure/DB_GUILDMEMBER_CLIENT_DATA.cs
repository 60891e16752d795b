/*
 * Pairs a guild-member record with a client record and serializes the pair as two nested protocol
 * objects. PackMembers writes GuildMember and then client with PackProtocolBase. UnpackMembers
 * reads them back in that order with GetProtocolBase, and both sides pass false. In text form each
 * nested object sits in its own braces followed by a comma, which ParseProtocol consumes in turn.
 */
using System.Text;

namespace TELRELIN.Network.Protocols.Structure
{
    public class DB_GUILDMEMBER_CLIENT_DATA : ProtocolBase
    {
        /// <summary>
        /// 参加的军团
        /// </summary>
        public DB_GUILDMEMBER_DATA GuildMember;

        /// <summary>
        /// 参加军团的成员
        /// </summary>
        public DB_CLIENT_DATA client;

        public DB_GUILDMEMBER_CLIENT_DATA()
        {
            this.ID = ProtocolID.DB_GUILDMEMBER_CLIENT_DATA;
        }

        public static DB_GUILDMEMBER_CLIENT_DATA Load(byte[] d)
        {
            DB_GUILDMEMBER_CLIENT_DATA p = new DB_GUILDMEMBER_CLIENT_DATA();
            p.Unpack(d);
            return p;
        }

        public static DB_GUILDMEMBER_CLIENT_DATA Load(string s)
        {
            DB_GUILDMEMBER_CLIENT_DATA p = new DB_GUILDMEMBER_CLIENT_DATA();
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

            // The false argument must match the one on the unpack side. A mismatch would misalign
            // everything read after this object.
            p.PackProtocolBase(this.GuildMember, false);
            p.PackProtocolBase(this.client, false);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);

            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }

            this.UnpackMembers(ref u);
            // Returns the number of bytes consumed, so a caller can find where the nested data
            // ended.
            return u.Index;
        }

        /// <summary>
        /// 数据解包
        /// </summary>
        /// <param name="u">解包器 Unpacker</param>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);

            this.GuildMember = u.GetProtocolBase<DB_GUILDMEMBER_DATA>(false);
            this.client = u.GetProtocolBase<DB_CLIENT_DATA>(false);
        }

        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);

            sb.Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{').Append("},");
            }

            // Appending a null object adds nothing, so an unset GuildMember prints as "{},". A set
            // one contributes its own string form.
            sb.Append('{').Append(this.GuildMember).Append("},");
            sb.Append('{').Append(this.client).Append("},");

            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        public override bool DefaultParse(ref string p)
        {
            // Empty text succeeds without touching either nested object.
            if (string.IsNullOrEmpty(p))
                return true;

            if (p[0] == '{')
            {
                string s = p.Substring(1);
                if (base.DefaultParse(ref s))
                {
                    int index = s.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = s.Substring(index + 2);
                    }
                }
            }

            // Each nested object is an out argument and is reassigned by its call. If this first
            // call fails, client keeps its previous value.
            if (!ParseProtocol(ref p, out this.GuildMember))
                return false;

            if (!ParseProtocol(ref p, out this.client))
                return false;

            return true;
        }
    }
}
