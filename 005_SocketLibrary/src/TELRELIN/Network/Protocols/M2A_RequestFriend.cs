/*
 * Carries a single 64-bit login ID, lLoginID, after the base-class members, in a binary form and a
 * comma-separated text form that mirror each other field for field. Load(byte[]) and Load(string)
 * create an instance and hand the input to the inherited Unpack or Parse.
 */
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class M2A_RequestFriend : ProtocolBase
    {
        public long lLoginID;
        public M2A_RequestFriend()
        {
            this.ID = ProtocolID.M2A_RequestFriend;
        }

        public static M2A_RequestFriend Load(byte[] d)
        {
            M2A_RequestFriend p = new M2A_RequestFriend();
            p.Unpack(d);
            return p;
        }
        public static M2A_RequestFriend Load(string s)
        {
            M2A_RequestFriend p = new M2A_RequestFriend();
            p.Parse(s);
            return p;
        }

        #region Default
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                p.PackU32((uint)this.ID);
            }
            this.PackMembers(ref p);
            return p.GetBuffer();
        }
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
            // lLoginID is the only field this class adds: eight bytes written right after the base
            // members.
            p.Pack_int64(lLoginID);
        }
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker u = new BinaryUnpacker(d);
            if (unpackID)
            {
                this.ID = (ProtocolID)u.GetU32();
            }
            this.UnpackMembers(ref u);
            // Index points just past lLoginID, so it counts the optional ID, the base members and
            // the eight login bytes.
            return u.Index;
        }
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
            lLoginID = u.Get_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            // A login ID of 1000 is written as "3e8,".
            s.AppendFormat("{0:x}", lLoginID).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }
        public override bool DefaultParse(ref string p)
        {
            // Nothing is parsed from a null or empty string; true is returned with lLoginID left
            // as it was.
            if (!string.IsNullOrEmpty(p))
            {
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
                // After the optional "{...}," base block, the next value in p must be the login
                // ID; if ParseLong fails, the whole parse reports false.
                if (!ProtocolBase.ParseLong(ref p, ref this.lLoginID))
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }

}
