/*
 * Defines two messages that each carry a login id first: M2A_AccountLock adds a lock type byte and
 * a lock id string, and M2A_AddBlackList adds a target id. The binary and text codecs share one
 * field order, with base members first. Each Load overload creates an instance and hands the input
 * to Unpack or Parse. DefaultParse reads the fields in the order DefaultToString writes them, each
 * followed by a comma.
 */
namespace TELRELIN.Network.Protocols
{
    public class M2A_AccountLock : ProtocolBase
    {
        public long lLoginID;
        public byte cLockType;
        /// <summary>
        /// Stays null until it is assigned or unpacked.
        /// </summary>
        public string pLockID;

        public M2A_AccountLock()
        {
            ID = ProtocolID.M2A_AccountLock;
        }

        public static M2A_AccountLock Load(byte[] d)
        {
            var protocol = new M2A_AccountLock();
            protocol.Unpack(d);
            return protocol;
        }

        public static M2A_AccountLock Load(string s)
        {
            var protocol = new M2A_AccountLock();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID = true)
        {
            var p = new BinaryPacker();
            // The ID is written as an unsigned 32-bit value cast from ProtocolID, and
            // DefaultUnpack casts it back the same way.
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(lLoginID);
            p.Pack_byte(cLockType);
            // Wire order is the int64 login id, one byte of lock type, then the string.
            p.Pack_string(pLockID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID = true)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // With unpackID false, d must start at the first base member, and ID keeps its
            // constructor value.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
            cLockType = u.Get_byte();
            pLockID = u.Get_string();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            // With an empty base part, lLoginID 26, cLockType 1 and pLockID "abc" give
            // "1a,1,abc,".
            rt += lLoginID.ToString("x") + ',';
            rt += cLockType.ToString("x") + ',';
            rt += pLockID + ',';
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            // When the base parse succeeds, p resumes after the first "}," in l. When it fails, p
            // still begins with '{', and the login id parse starts there.
            if (p[0] == '{')
            {
                var l = p.Substring(1);
                if (base.DefaultParse(ref l))
                {
                    var i = l.IndexOf("},", System.StringComparison.Ordinal);
                    if (i >= 0)
                        p = l.Substring(i + 2);
                }
            }
            if (!ParseLong(ref p, ref lLoginID))
                return false;
            if (!ParseByte(ref p, ref cLockType))
                return false;
            // Any failing step returns false at once, and later fields keep their previous values.
            if (!ParseString(ref p, ref pLockID))
                return false;
            return true;
        }
    }

    public class M2A_AddBlackList : ProtocolBase
    {
        public long lLoginID;
        public long lTargetID;

        public M2A_AddBlackList()
        {
            ID = ProtocolID.M2A_AddBlackList;
        }

        public static M2A_AddBlackList Load(byte[] d)
        {
            var protocol = new M2A_AddBlackList();
            protocol.Unpack(d);
            return protocol;
        }

        public static M2A_AddBlackList Load(string s)
        {
            var protocol = new M2A_AddBlackList();
            protocol.Parse(s);
            return protocol;
        }

        public override byte[] DefaultPack(bool packID = true)
        {
            var p = new BinaryPacker();
            if (packID)
                p.PackU32((uint)ID);
            PackMembers(ref p);
            return p.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            p.Pack_int64(lLoginID);
            // Both ids are adjacent int64 values, so their order here is the only thing that tells
            // them apart on the reading side.
            p.Pack_int64(lTargetID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID = true)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
            lTargetID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            rt += lLoginID.ToString("x") + ',';
            // Login 1 and target 2 print as "1,2," after any braced base part.
            rt += lTargetID.ToString("x") + ',';
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty input counts as success and leaves both ids unchanged.
            if (string.IsNullOrEmpty(p))
                return true;
            if (p[0] == '{')
            {
                var l = p.Substring(1);
                if (base.DefaultParse(ref l))
                {
                    var i = l.IndexOf("},", System.StringComparison.Ordinal);
                    if (i >= 0)
                        p = l.Substring(i + 2);
                }
            }
            if (!ParseLong(ref p, ref lLoginID))
                return false;
            if (!ParseLong(ref p, ref lTargetID))
                return false;
            return true;
        }
    }
}
