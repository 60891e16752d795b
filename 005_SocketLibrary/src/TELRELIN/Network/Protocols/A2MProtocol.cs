/*
 * Defines two messages, each with matching binary and text codecs. A2M_AccountLock carries a login
 * id, a lock type byte and a result string. A2M_AddBlackList extends ProtocolToClient, so its base
 * part also holds login_id, and it adds a result byte and a nested DB_CLIENT_DATA record. Packing
 * and unpacking handle base members first, then the class's own fields in declaration order, and
 * the text form follows the same order.
 */
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class A2M_AccountLock : ProtocolBase
    {
        public long lLoginID;
        public byte cLockType;
        /// <summary>
        /// Stays null until it is assigned or unpacked, unlike the empty-string defaults in
        /// A2D_AccountContinue.
        /// </summary>
        public string pResult;

        public A2M_AccountLock()
        {
            ID = ProtocolID.A2M_AccountLock;
        }

        public static A2M_AccountLock Load(byte[] d)
        {
            var Protocol = new A2M_AccountLock();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static A2M_AccountLock Load(string s)
        {
            var Protocol = new A2M_AccountLock();
            Protocol.Parse(s);
            return Protocol;
        }

        public override byte[] DefaultPack(bool packID = true)
        {
            var p = new BinaryPacker();
            // With packID false, the buffer holds only the members, and DefaultUnpack must then be
            // called with unpackID false to read from the right offset.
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
            p.Pack_string(pResult);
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
            cLockType = u.Get_byte();
            pResult = u.Get_string();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            // Numbers print in lowercase hex with no prefix. With an empty base part, lLoginID 26,
            // cLockType 1 and pResult "ok" give "1a,1,ok,".
            rt += lLoginID.ToString("x") + ',';
            rt += cLockType.ToString("x") + ',';
            rt += pResult + ',';
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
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
            // Each parse helper gets p by ref, so the next one continues from whatever it leaves.
            // The first false stops parsing at once, and later fields keep their prior values.
            if (!ParseLong(ref p, ref lLoginID))
                return false;
            if (!ParseByte(ref p, ref cLockType))
                return false;
            if (!ParseString(ref p, ref pResult))
                return false;
            return true;
        }
    }

    public class A2M_AddBlackList : ProtocolToClient
    {
        public byte cResult;
        public DB_CLIENT_DATA Friend = new DB_CLIENT_DATA();

        public A2M_AddBlackList()
        {
            ID = ProtocolID.A2M_AddBlackList;
        }

        public static A2M_AddBlackList Load(byte[] d)
        {
            var Protocol = new A2M_AddBlackList();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static A2M_AddBlackList Load(string s)
        {
            var Protocol = new A2M_AddBlackList();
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
            // Here base is ProtocolToClient, so login_id is written before cResult and Friend, and
            // UnpackMembers reads them in that same order.
            base.PackMembers(ref p);
            p.Pack_byte(cResult);
            // Friend is written as a nested record with the flag false. UnpackMembers reads it
            // back with the same false, so the two calls must change together.
            p.PackProtocolBase(Friend, false);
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
            cResult = u.Get_byte();
            // Unpacking replaces Friend with the instance that GetProtocolBase returns; it does
            // not fill the one created at construction.
            Friend = u.GetProtocolBase<DB_CLIENT_DATA>(false);
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            rt += cResult.ToString("x") + ',';
            // Friend is printed through its own ToString inside braces. A null Friend gives "{},"
            // because concatenation treats null as empty.
            rt += "{" + Friend + "},";
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            // When the ProtocolBase part is empty, login_id 26 prints as "{1a,},". Parsing strips
            // the brace, ProtocolToClient parses login_id, and the cut after the first "}," leaves
            // the cResult and Friend text.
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
            if (!ParseByte(ref p, ref cResult))
                return false;
            // ParseProtocol assigns Friend through out, so the earlier instance is replaced before
            // the result is checked.
            if (!ParseProtocol(ref p, out Friend))
                return false;
            return true;
        }
    }
}
