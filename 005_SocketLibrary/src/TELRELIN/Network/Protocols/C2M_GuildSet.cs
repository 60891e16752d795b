/*
 * Wraps a single DB_GUILD_DATA record in a message with ID C2M_GuildSet. The record is packed as a
 * nested protocol object after the base members and read back the same way. In text it appears
 * inside its own braces after the optional braced base section. Load builds the message from bytes
 * or from text.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Text;
namespace TELRELIN.Network.Protocols
{
    public class C2M_GuildSet : ProtocolBase
    {
        /// <summary>
        /// Starts as a new, non-null record, but unpacking or parsing replaces it with whatever
        /// GetProtocolBase or ParseProtocol returns.
        /// </summary>
        public DB_GUILD_DATA guild = new DB_GUILD_DATA();
        public C2M_GuildSet() { ID = ProtocolID.C2M_GuildSet; }
        public static C2M_GuildSet Load(byte[] d) { C2M_GuildSet p = new C2M_GuildSet(); p.Unpack(d); return p; }
        public static C2M_GuildSet Load(string s) { C2M_GuildSet p = new C2M_GuildSet(); p.Parse(s); return p; }
        /// <summary>
        /// The ID is written first only when packID is true, so the reader has to know which form
        /// it is receiving.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker packer = new BinaryPacker();
            if (packID)
                packer.PackU32((uint)ID);
            PackMembers(ref packer);
            return packer.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.PackProtocolBase(guild);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Returns the unpacker's position after the nested record.
            return unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            guild = u.GetProtocolBase<DB_GUILD_DATA>();
        }
        public override string DefaultToString()
        {
            StringBuilder strRet = ProtocolStringBuilderCache.Acquire();
            strRet.Append(base.DefaultToString());
            if (strRet.Length > 0)
            {
                strRet.Insert(0, '{').Append("},");
            }
            // The record's ToString text goes between braces, followed by a comma, which keeps it
            // apart from the base section.
            strRet.Append('{').Append(guild).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input returns true and keeps the current guild.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string strTail = p.Substring(1);
                if (base.DefaultParse(ref strTail))
                {
                    // Skips past the first "}," after the base text so that p begins at the
                    // record.
                    int index = strTail.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = strTail.Substring(index + 2);
                    }
                }
            }
            if (false == ParseProtocol<DB_GUILD_DATA>(ref p, out guild)) return false;
            return true;
        }
    };
}
