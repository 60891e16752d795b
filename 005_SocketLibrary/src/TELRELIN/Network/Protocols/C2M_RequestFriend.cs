/*
 * A friend-list request carrying no fields of its own, packed to bytes or printed and parsed as
 * text. Every member method defers to the base class, after DefaultPack and DefaultUnpack write or
 * read the optional 32-bit ID. Load creates a new instance for the inherited Unpack or Parse to
 * fill.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class C2M_RequestFriend : ProtocolBase
    {
        public C2M_RequestFriend()
        {
            this.ID = ProtocolID.C2M_RequestFriend;
        }

        public static C2M_RequestFriend Load(byte[] d)
        {
            C2M_RequestFriend p = new C2M_RequestFriend();
            p.Unpack(d);
            return p;
        }
        public static C2M_RequestFriend Load(string s)
        {
            C2M_RequestFriend p = new C2M_RequestFriend();
            p.Parse(s);
            return p;
        }

        #region Default
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                // The ID is the only thing this class adds to the buffer; with packID false the
                // result holds just the base members.
                p.PackU32((uint)this.ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
        }
        public override string DefaultToString()
        {
            // The output is either empty or the base text wrapped as "{...},"; nothing of this
            // class follows it.
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }
        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // A leading '{' marks the base section: its content goes to base.DefaultParse, and
                // p is moved past the first "},". Any text after that stays in p unread.
                if (p[0] == '{')
                {
                    string s = p.Substring(1);
                    if (base.DefaultParse(ref s))
                    {
                        int i = s.IndexOf("},", System.StringComparison.Ordinal);
                        if (i >= 0)
                        {
                            p = s.Substring(i + 2);
                        }
                    }
                }
            }
            return true;
        }
        #endregion
    }

}
