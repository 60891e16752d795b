/*
 * Carries the same search criteria as C2M_GuildSearch plus a 64-bit loginID, under ID
 * M2A_GuildSearch. PackMembers writes the base members, then pName, then the four bytes cPlayTime,
 * cPlayStyle, cPlayManner and cJoinType, and loginID last. UnpackMembers, DefaultToString and
 * DefaultParse follow the same order, so moving a field in one of them misreads every field after
 * it. Load builds an instance from bytes or from text.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Text;
namespace TELRELIN.Network.Protocols
{
    public class M2A_GuildSearch : ProtocolBase
    {
        public string pName = string.Empty;
        public byte cPlayTime;
        public byte cPlayStyle;
        public byte cPlayManner;
        /// <summary>
        /// Defaults to 0 here, not to 2 as in C2M_GuildSearch.
        /// </summary>
        public byte cJoinType;
        /// <summary>
        /// Written and read last in both the binary and the text forms.
        /// </summary>
        public long loginID;
        public M2A_GuildSearch() { ID = ProtocolID.M2A_GuildSearch; }
        public static M2A_GuildSearch Load(byte[] d) { M2A_GuildSearch p = new M2A_GuildSearch(); p.Unpack(d); return p; }
        public static M2A_GuildSearch Load(string s) { M2A_GuildSearch p = new M2A_GuildSearch(); p.Parse(s); return p; }
        /// <summary>
        /// Writes the unsigned 32-bit ID first only when packID is true.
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
            p.Pack_string(pName);
            p.Pack_byte(cPlayTime);
            p.Pack_byte(cPlayStyle);
            p.Pack_byte(cPlayManner);
            p.Pack_byte(cJoinType);
            p.Pack_int64(loginID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Returns the unpacker's position after loginID.
            return unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            pName = u.Get_string();
            cPlayTime = u.Get_byte();
            cPlayStyle = u.Get_byte();
            cPlayManner = u.Get_byte();
            cJoinType = u.Get_byte();
            loginID = u.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder strRet = ProtocolStringBuilderCache.Acquire();
            strRet.Append(base.DefaultToString());
            if (strRet.Length > 0)
            {
                strRet.Insert(0, '{').Append("},");
            }
            // The name is printed raw, and each byte and loginID is printed in lowercase hex, so a
            // cJoinType of 2 gives "2," and a loginID of 4096 gives "1000,".
            strRet.Append(pName);
            strRet.Append(',');
            strRet.AppendFormat("{0:x}", cPlayTime);
            strRet.Append(',');
            strRet.AppendFormat("{0:x}", cPlayStyle);
            strRet.Append(',');
            strRet.AppendFormat("{0:x}", cPlayManner);
            strRet.Append(',');
            strRet.AppendFormat("{0:x}", cJoinType);
            strRet.Append(',');
            strRet.AppendFormat("{0:x}", loginID);
            strRet.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input returns true and keeps every field.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string strTail = p.Substring(1);
                if (base.DefaultParse(ref strTail))
                {
                    // Finds the first "}," after the base text and moves p just past it.
                    int index = strTail.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = strTail.Substring(index + 2);
                    }
                }
            }
            // Fields are parsed in printed order. The first failure returns false, and any earlier
            // fields have already been overwritten.
            if (false == ParseString(ref p, ref pName)) return false;
            if (false == ParseByte(ref p, ref cPlayTime)) return false;
            if (false == ParseByte(ref p, ref cPlayStyle)) return false;
            if (false == ParseByte(ref p, ref cPlayManner)) return false;
            if (false == ParseByte(ref p, ref cJoinType)) return false;
            if (false == ParseLong(ref p, ref loginID)) return false;
            return true;
        }
    };
}
