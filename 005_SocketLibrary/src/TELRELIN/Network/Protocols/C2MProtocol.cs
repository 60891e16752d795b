/*
 * Defines two requests: C2M_AccountLock with a lock type byte and a lock id string, and
 * C2M_AddBlackList with a single target id. Each class writes its fields with BinaryPacker after
 * an optional 32-bit ID and reads them back with BinaryUnpacker in the same order. Each also has a
 * comma-separated text form, where DefaultParse reads fields in the order DefaultToString writes
 * them. Load(byte[]) and Load(string) build an instance and pass the input to Unpack or Parse.
 */
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class C2M_AccountLock : ProtocolBase
    {
        public byte cLockType;
        /// <summary>
        /// Stays null until it is set or unpacked.
        /// </summary>
        public string pLockID;

        public C2M_AccountLock()
        {
            ID = ProtocolID.C2M_AccountLock;
        }

        public static C2M_AccountLock Load(byte[] d)
        {
            var Protocol = new C2M_AccountLock();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static C2M_AccountLock Load(string s)
        {
            var Protocol = new C2M_AccountLock();
            Protocol.Parse(s);
            return Protocol;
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
            // This order is the wire format: the lock type byte, then the string. UnpackMembers
            // must read the same sequence.
            p.Pack_byte(cLockType);
            p.Pack_string(pLockID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID = true)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // The ID is read only when unpackID is true; otherwise d must begin directly with the
            // members, and ID keeps its constructor value.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            cLockType = u.Get_byte();
            pLockID = u.Get_string();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            // With an empty base part, cLockType 2 and pLockID "x" give "2,x,".
            rt += cLockType.ToString("x") + ',';
            rt += pLockID + ',';
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            // Only a leading '{' is treated as the base part. Text without it goes straight to the
            // field parsers, and base members are left untouched.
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
            // If the byte parse fails, pLockID is never read and false is returned.
            if (!ParseByte(ref p, ref cLockType))
                return false;
            if (!ParseString(ref p, ref pLockID))
                return false;
            return true;
        }
    }

    public class C2M_AddBlackList : ProtocolBase
    {
        public long lTargetID;

        public C2M_AddBlackList()
        {
            ID = ProtocolID.C2M_AddBlackList;
        }

        public static C2M_AddBlackList Load(byte[] d)
        {
            var Protocol = new C2M_AddBlackList();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static C2M_AddBlackList Load(string s)
        {
            var Protocol = new C2M_AddBlackList();
            Protocol.Parse(s);
            return Protocol;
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
            // A single 64-bit value follows the base members and is the only field this request
            // adds.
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
            lTargetID = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            // A negative target id prints as its two's-complement hex, so -1 becomes
            // "ffffffffffffffff".
            rt += lTargetID.ToString("x") + ',';
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            // Null or empty text returns true and leaves lTargetID at its current value.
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
            if (!ParseLong(ref p, ref lTargetID))
                return false;
            return true;
        }
    }
}
