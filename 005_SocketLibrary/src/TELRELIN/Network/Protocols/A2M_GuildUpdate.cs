/*
 * Holds a guild update for a login_id: a result byte, two change flags, a list of 64-bit member
 * values and one DB_GUILD_DATA record, sent under ID A2M_GuildUpdate. PackMembers and
 * UnpackMembers write and read these six fields after the base members in one fixed order.
 * DefaultToString and DefaultParse use the same order in text, so a field added to one of the four
 * methods must go in the same place in the others. Load builds an instance from either the binary
 * or the text form.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Text;
namespace TELRELIN.Network.Protocols
{
    public class A2M_GuildUpdate : ProtocolBase
    {
        public long login_id;
        public byte cResult;
        public bool isRoomChanged;
        public bool isMaidChanged;
        public long[] member = new long[0];
        /// <summary>
        /// Unlike member, guild has no initializer and is null until it is assigned or unpacked.
        /// </summary>
        public DB_GUILD_DATA guild;
        public A2M_GuildUpdate() { ID = ProtocolID.A2M_GuildUpdate; }
        public static A2M_GuildUpdate Load(byte[] d) { A2M_GuildUpdate p = new A2M_GuildUpdate(); p.Unpack(d); return p; }
        public static A2M_GuildUpdate Load(string s) { A2M_GuildUpdate p = new A2M_GuildUpdate(); p.Parse(s); return p; }
        /// <summary>
        /// The 32-bit ID prefix is optional, so DefaultUnpack must be called with the matching
        /// flag.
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
            p.Pack_byte(cResult);
            p.Pack_boolean(isRoomChanged);
            p.Pack_boolean(isMaidChanged);
            p.PackArray(member);
            p.PackProtocolBase(guild);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Returns the unpacker's position after the nested guild record.
            return unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            login_id = u.Get_int64();
            cResult = u.Get_byte();
            isRoomChanged = u.Get_boolean();
            isMaidChanged = u.Get_boolean();
            member = u.GetArray_int64();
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
            // Integers are written as lowercase hex with no prefix: a login_id of 255 becomes
            // "ff," and a cResult of 250 becomes "fa,"; a negative long prints its 16-digit
            // two's-complement form.
            strRet.AppendFormat("{0:x}", login_id);
            strRet.Append(',');
            strRet.AppendFormat("{0:x}", cResult);
            strRet.Append(',');
            // Flags are written as the digits 1 and 0, not as True or False.
            strRet.Append(isRoomChanged ? "1," : "0,");
            strRet.Append(isMaidChanged ? "1," : "0,");
            strRet.Append(ArrayToString(member));
            strRet.Append(',');
            // The nested record is wrapped in braces, and a null guild appends nothing between
            // them, giving "{},".
            strRet.Append('{').Append(guild).Append("},");
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input returns true without touching any field.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string strTail = p.Substring(1);
                // The base section is parsed from the text after the brace, and p is then moved
                // past the first "}," found in that text.
                if (base.DefaultParse(ref strTail))
                {
                    int index = strTail.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = strTail.Substring(index + 2);
                    }
                }
            }
            // Each field is parsed in the order DefaultToString wrote it. The first failure
            // returns false, with earlier fields already set and later ones unchanged.
            if (false == ParseLong(ref p, ref login_id)) return false;
            if (false == ParseByte(ref p, ref cResult)) return false;
            if (false == ParseBool(ref p, ref isRoomChanged)) return false;
            if (false == ParseBool(ref p, ref isMaidChanged)) return false;
            if (false == ParseArray(ref p, out member)) return false;
            if (false == ParseProtocol<DB_GUILD_DATA>(ref p, out guild)) return false;
            return true;
        }
    };
}
