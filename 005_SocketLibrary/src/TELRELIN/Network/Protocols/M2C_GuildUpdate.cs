/*
 * Reports the outcome of a guild operation as a single result byte under ID M2C_GuildUpdate. The
 * constants name the values cResult can carry: 1 to 4 for kinds of success, 249 to 254 for kinds
 * of failure, and 0 and 255 at the two ends of the byte range. The byte is packed after the base
 * members and printed in hex.
 */
namespace TELRELIN.Network.Protocols
{
    public class M2C_GuildUpdate : ProtocolBase
    {
        /// <summary>
        /// This is also the value a newly constructed message reports, since cResult starts at 0.
        /// </summary>
        public const byte RESULT_DATA_ERROR = (0);
        public const byte RESULT_SUCCESS_CREATE = (1);
        public const byte RESULT_SUCCESS_UPDATE_MEMBER = (2);
        public const byte RESULT_SUCCESS_CREATE_NAME_OK = (3);
        public const byte RESULT_SUCCESS_UPDATE_SETTING = (4);
        /// <summary>
        /// The failure codes count down from 254, just below RESULT_MAX.
        /// </summary>
        public const byte RESULT_FAIL_BE_EXPELLED = (249);
        public const byte RESULT_FAIL_CREATE_OPTION_MISS = (250);
        public const byte RESULT_FAIL_APPLICANT_MISS = (251);
        public const byte RESULT_FAIL_CREATE_NAME_DENIED = (252);
        public const byte RESULT_FAIL_NO_GUILD = (253);
        public const byte RESULT_FAIL_REACH_MAX_MEMBER = (254);
        public const byte RESULT_MAX = (255);
        /// <summary>
        /// Pack and unpack do not check this against the constants, so any byte value passes
        /// through.
        /// </summary>
        public byte cResult;
        public M2C_GuildUpdate() { ID = ProtocolID.M2C_GuildUpdate; }
        public static M2C_GuildUpdate Load(byte[] d) { M2C_GuildUpdate p = new M2C_GuildUpdate(); p.Unpack(d); return p; }
        public static M2C_GuildUpdate Load(string s) { M2C_GuildUpdate p = new M2C_GuildUpdate(); p.Parse(s); return p; }
        /// <summary>
        /// Puts the unsigned 32-bit ID first only when packID is true.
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
            p.Pack_byte(cResult);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)unpacker.GetU32();
            UnpackMembers(ref unpacker);
            // Returns the unpacker's position after the result byte.
            return unpacker.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            cResult = u.Get_byte();
        }
        public override string DefaultToString()
        {
            System.Text.StringBuilder strRet = ProtocolStringBuilderCache.Acquire();
            strRet.Append(base.DefaultToString());
            if (strRet.Length > 0)
            {
                strRet.Insert(0, '{').Append("},");
            }
            // Printed in lowercase hex, so RESULT_FAIL_NO_GUILD (253) appears as "fd," and
            // RESULT_SUCCESS_CREATE appears as "1,".
            strRet.AppendFormat("{0:x}", cResult);
            strRet.Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(strRet);
        }
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text returns true and keeps cResult.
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
            // Returns false if the result byte cannot be read.
            if (false == ParseByte(ref p, ref cResult)) return false;
            return true;
        }
    };
}
