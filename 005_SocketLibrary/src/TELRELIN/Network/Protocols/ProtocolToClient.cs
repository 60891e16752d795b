/*
 * Defines a message that holds a login id. A2M_AddBlackList uses it as a base, so login_id is
 * packed, unpacked and printed ahead of that class's fields. It follows the same pattern as the
 * other messages: an optional 32-bit ID header, base members, then its own int64, with a matching
 * comma-separated text form.
 */
namespace TELRELIN.Network.Protocols
{
    public class ProtocolToClient : ProtocolBase
    {
        public long login_id;

        public ProtocolToClient()
        {
            ID = ProtocolID.ProtocolToClient;
        }

        public static ProtocolToClient Load(byte[] d)
        {
            var Protocol = new ProtocolToClient();
            Protocol.Unpack(d);
            return Protocol;
        }

        public static ProtocolToClient Load(string s)
        {
            var Protocol = new ProtocolToClient();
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
            // Subclasses reach this through base.PackMembers, so login_id sits right after the
            // ProtocolBase members and before any subclass field.
            p.Pack_int64(login_id);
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
            login_id = u.Get_int64();
        }

        public override string DefaultToString()
        {
            var rt = base.DefaultToString();
            if (rt.Length > 0)
                rt = '{' + rt + "},";
            // login_id 26 gives "1a,", which a subclass then wraps as "{1a,}," when this is its
            // base part.
            rt += login_id.ToString("x") + ',';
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
            // In a subclass's DefaultParse, this runs on the text after the opening brace. The
            // subclass then skips to just past the first "}," in whatever remains.
            if (!ParseLong(ref p, ref login_id))
                return false;
            return true;
        }
    }
}
