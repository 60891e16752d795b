/*
 * Holds a friend-list reply: the highest friend ID, the friends' client records and four lists of
 * 64-bit IDs, packed to bytes or printed and parsed as comma-separated text. PackMembers,
 * UnpackMembers, DefaultToString and DefaultParse all walk the base members, BigestFriendID,
 * Friends, TrackID, TargetID, BlackListID and InOthersBlackList in this one order. The four long
 * arrays share a type, so swapping two of them on one side would not fail but would put IDs in the
 * wrong list.
 */
using TELRELIN.Network.Protocols.Structure;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class A2M_RequestFriend : ProtocolToClient
    {
        public long BigestFriendID;
        /// <summary>
        /// Arrays start empty rather than null, so an unfilled reply still packs and prints as
        /// zero-length lists.
        /// </summary>
        public DB_CLIENT_DATA[] Friends = new DB_CLIENT_DATA[0];
        public long[] TrackID = new long[0];
        public long[] TargetID = new long[0];
        public long[] BlackListID = new long[0];
        public long[] InOthersBlackList = new long[0];
        
        public A2M_RequestFriend()
        {
            this.ID = ProtocolID.A2M_RequestFriend;
        }

        public static A2M_RequestFriend Load(byte[] d)
        {
            A2M_RequestFriend p = new A2M_RequestFriend();
            p.Unpack(d);
            return p;
        }
        public static A2M_RequestFriend Load(string s)
        {
            A2M_RequestFriend p = new A2M_RequestFriend();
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
            p.Pack_int64(this.BigestFriendID);
            p.PackArray(this.Friends);
            p.PackArray(this.TrackID);
            p.PackArray(this.TargetID);
            p.PackArray(this.BlackListID);
            p.PackArray(this.InOthersBlackList);
         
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
            // Each GetArray call reads one array back at the position where PackMembers wrote it;
            // this order must stay identical to the PackArray calls above.
            this.BigestFriendID = u.Get_int64();
            this.Friends = u.GetArray_ProtocolBase<DB_CLIENT_DATA>();
            this.TrackID = u.GetArray_int64();
            this.TargetID = u.GetArray_int64();
            this.BlackListID = u.GetArray_int64();
       

            this.InOthersBlackList = u.GetArray_int64();
        }
        public override string DefaultToString()
        {
            StringBuilder s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (s.Length > 0)
            {
                s.Insert(0, '{').Append("},");
            }
            // Numbers are printed in lowercase hex without a prefix, so a BigestFriendID of 300
            // becomes "12c,".
            s.AppendFormat("{0:x}", this.BigestFriendID).Append(',');
            s.Append(ProtocolBase.ArrayToString(this.Friends)).Append(',');
            s.Append(ProtocolBase.ArrayToString(this.TrackID)).Append(',');
            s.Append(ProtocolBase.ArrayToString(this.TargetID)).Append(',');
            s.Append(ProtocolBase.ArrayToString(this.BlackListID)).Append(',');
           

            s.Append(ProtocolBase.ArrayToString(this.InOthersBlackList)).Append(',');
            return ProtocolStringBuilderCache.GetStringAndRelease(s);
        }
        public override bool DefaultParse(ref string p)
        {
            if (!string.IsNullOrEmpty(p))
            {
                // When the text begins with '{', the bracketed block holds the base-class fields.
                // base.DefaultParse reads from the text after the brace, and p then continues just
                // past the first "}," left in that text.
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
                // Each Parse helper takes its value from the front of p and advances p. The first
                // field that fails stops parsing with false, and the fields after it are not
                // touched.
                if (!ProtocolBase.ParseLong(ref p, ref this.BigestFriendID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseArray(ref p, out this.Friends))
                {
                    return false;
                }
                if (!ProtocolBase.ParseArray(ref p, out this.TrackID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseArray(ref p, out this.TargetID))
                {
                    return false;
                }
                if (!ProtocolBase.ParseArray(ref p, out this.BlackListID))
                {
                    return false;
                }
                
                if (!ProtocolBase.ParseArray(ref p, out this.InOthersBlackList))
                {
                    return false;
                }
            }
            // An empty or null p skips all parsing and still returns true, leaving every field as
            // it was.
            return true;
        }
        #endregion
    }

}
