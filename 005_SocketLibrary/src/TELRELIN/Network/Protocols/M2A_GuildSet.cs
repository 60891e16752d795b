/*
 * Pairs a 64-bit login_id with one DB_GUILD_DATA record under ID M2A_GuildSet. Both the binary and
 * the text forms put login_id first and the nested record second, after the base members. Load
 * builds the message from either form.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Text;
namespace TELRELIN.Network.Protocols
{
    public class M2A_GuildSet : ProtocolBase
    {
        public long login_id;
        /// <summary>
        /// Starts as a non-null record, which unpacking or parsing replaces.
        /// </summary>
        public DB_GUILD_DATA guild = new DB_GUILD_DATA();
        public M2A_GuildSet() { ID = ProtocolID.M2A_GuildSet; }
        public static M2A_GuildSet Load(byte[] d) { M2A_GuildSet p = new M2A_GuildSet(); p.Unpack(d); return p; }
        public static M2A_GuildSet Load(string s) { M2A_GuildSet p = new M2A_GuildSet(); p.Parse(s); return p; }
        /// <summary>
        /// The 32-bit ID prefix is written only when packID is true.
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
            p.Pack_int64(login_id);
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
            login_id = u.Get_int64();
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
            // login_id is printed in lowercase hex, so 26 becomes "1a,", and the record follows
            // inside braces.
            strRet.AppendFormat("{0:x}", login_id);
            strRet.Append(',');
            strRet.Append('{').Append(guild).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input returns true and leaves both fields as they are.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string strTail = p.Substring(1);
                if (base.DefaultParse(ref strTail))
                {
                    // Skips past the first "}," after the base text so that p starts at login_id.
                    int index = strTail.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = strTail.Substring(index + 2);
                    }
                }
            }
            // login_id must parse before the record is read, and a failure on either one returns
            // false.
            if (false == ParseLong(ref p, ref login_id)) return false;
            if (false == ParseProtocol<DB_GUILD_DATA>(ref p, out guild)) return false;
            return true;
        }
    };
}
