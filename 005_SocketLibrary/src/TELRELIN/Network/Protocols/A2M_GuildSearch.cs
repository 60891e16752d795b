/*
 * Carries a list of DB_GUILD_APPLIED_DATA records as a ProtocolToClient message with ID
 * A2M_GuildSearch, and converts it between a binary form and a comma-separated text form.
 * DefaultPack and DefaultUnpack frame PackMembers and UnpackMembers with an optional 32-bit ID.
 * DefaultToString and DefaultParse mirror each other, putting the base class's text in braces
 * ahead of the list. Load builds an instance from either form.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Text;
namespace TELRELIN.Network.Protocols
{
    public class A2M_GuildSearch : ProtocolToClient
    {
        /// <summary>
        /// Starts as an empty array rather than null, so a message packed or printed before any
        /// assignment carries zero entries.
        /// </summary>
        public DB_GUILD_APPLIED_DATA[] GuildList = new DB_GUILD_APPLIED_DATA[0];
        public A2M_GuildSearch() { ID = ProtocolID.A2M_GuildSearch; }
        public static A2M_GuildSearch Load(byte[] d) { A2M_GuildSearch p = new A2M_GuildSearch(); p.Unpack(d); return p; }
        public static A2M_GuildSearch Load(string s) { A2M_GuildSearch p = new A2M_GuildSearch(); p.Parse(s); return p; }
        /// <summary>
        /// The ID is written first only when packID is true, so the reader must call DefaultUnpack
        /// with the same flag or every later field shifts by four bytes.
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
            // Base members go before the list here and in UnpackMembers, and the two methods must
            // keep the same order.
            base.PackMembers(ref p);
            p.PackArray(GuildList);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Returns the unpacker's position after the last field read.
            return unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            GuildList = u.GetArray_ProtocolBase<DB_GUILD_APPLIED_DATA>();
        }
        public override string DefaultToString()
        {
            StringBuilder strRet = ProtocolStringBuilderCache.Acquire();
            strRet.Append(base.DefaultToString());
            // When the base class writes nothing, no braces are added and the text begins directly
            // with the list.
            if (strRet.Length > 0)
            {
                strRet.Insert(0, '{').Append("},");
            }
            strRet.Append(ArrayToString(GuildList));
            strRet.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // An empty or null string counts as success and leaves GuildList as it was.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string strTail = p.Substring(1);
                if (base.DefaultParse(ref strTail))
                {
                    // After the base section parses, everything up to and including the first "},"
                    // is skipped so that p points at the list.
                    int index = strTail.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = strTail.Substring(index + 2);
                    }
                }
            }
            if (false == ParseArray<DB_GUILD_APPLIED_DATA>(ref p, out GuildList)) return false;
            return true;
        }
    };
}
