/*
 * Sends one notice string under ID C2M_GuildSetNotice. The string is packed after the base members
 * and printed as raw text with a trailing comma, after an optional braced base section.
 * DefaultParse reads it back with ParseString, and Load builds the message from bytes or text.
 */
namespace TELRELIN.Network.Protocols
{
    public class C2M_GuildSetNotice : ProtocolBase
    {
        /// <summary>
        /// Has no initializer, so it is null until set. Because StringBuilder.Append of null adds
        /// nothing, printing such a message gives just the trailing comma.
        /// </summary>
        public string notice;
        public C2M_GuildSetNotice() { ID = ProtocolID.C2M_GuildSetNotice; }
        public static C2M_GuildSetNotice Load(byte[] d) { C2M_GuildSetNotice p = new C2M_GuildSetNotice(); p.Unpack(d); return p; }
        public static C2M_GuildSetNotice Load(string s) { C2M_GuildSetNotice p = new C2M_GuildSetNotice(); p.Parse(s); return p; }
        /// <summary>
        /// Puts the unsigned 32-bit ID first only when packID is true, and the matching
        /// DefaultUnpack call needs the same flag.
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
            p.Pack_string(notice);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Returns the position reached after reading the notice.
            return unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            notice = u.Get_string();
        }
        public override string DefaultToString()
        {
            System.Text.StringBuilder strRet = ProtocolStringBuilderCache.Acquire();
            strRet.Append(base.DefaultToString());
            if (strRet.Length > 0)
            {
                strRet.Insert(0, '{').Append("},");
            }
            // The notice is written without quoting, and a comma marks its end.
            strRet.Append(notice);
            strRet.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text returns true and leaves notice unchanged.
            if (string.IsNullOrEmpty(p)) return true;
            if (p[0] == '{')
            {
                string strTail = p.Substring(1);
                if (base.DefaultParse(ref strTail))
                {
                    int index = strTail.IndexOf("},", System.StringComparison.Ordinal);
                    if (index >= 0)
                    {
                        p = strTail.Substring(index + 2);
                    }
                }
            }
            // Returns false if the notice cannot be read from what remains after the base section.
            if (false == ParseString(ref p, ref notice)) return false;
            return true;
        }
    };
}
