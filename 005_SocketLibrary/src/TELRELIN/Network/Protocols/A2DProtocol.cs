/*
 * Defines a message that carries an account name and a continue identifier. It has two codecs over
 * the same fields: a binary form built with BinaryPacker and BinaryUnpacker, and a comma-separated
 * text form written by DefaultToString and read by DefaultParse. Each Load overload creates an
 * instance and fills it through Unpack or Parse. Both codecs handle the base class's part first,
 * then Account, then ContinueID, so the read order must mirror the write order.
 */
namespace TELRELIN.Network.Protocols
{
    public class A2D_AccountContinue : ProtocolBase
    {
        /// <summary>
        /// Both strings start empty rather than null, so a fresh instance has no null fields to
        /// pack or print.
        /// </summary>
        public string Account = string.Empty;
        public string ContinueID = string.Empty;

        public A2D_AccountContinue()
        {
            ID = ProtocolID.A2D_AccountContinue;
        }

        public static A2D_AccountContinue Load(byte[] d)
        {
            var Protocol = new A2D_AccountContinue();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static A2D_AccountContinue Load(string s)
        {
            var Protocol = new A2D_AccountContinue();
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
            p.Pack_string(Account);
            p.Pack_string(ContinueID);
        }

        public override int DefaultUnpack(byte[] d, bool unpackID = true)
        {
            var u = new BinaryUnpacker(d);
            if (unpackID)
                ID = (ProtocolID)u.GetU32();
            UnpackMembers(ref u);
            // Returns the unpacker's Index after the optional ID and both strings, which is how
            // far into d reading got.
            return u.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            Account = u.Get_string();
            ContinueID = u.Get_string();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            // Strings are appended as they are, so with an empty base part, Account "ab" and
            // ContinueID "c" print as "ab,c,".
            rt += Account + ',';
            rt += ContinueID + ',';
            return rt;
        }

        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
                return true;
            // A leading '{' marks the base part. When the base parse succeeds, p moves past the
            // first "}," found; when it fails, p keeps its brace.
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
            if (!ParseString(ref p, ref Account))
                return false;
            if (!ParseString(ref p, ref ContinueID))
                return false;
            return true;
        }
    }
}
