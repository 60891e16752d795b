/*
 * Holds three Int64 values, lRoomID, lPlayerID and loginID, and converts them to and from a packed
 * byte buffer and a comma-separated text line. Both forms put the base-class members first and
 * then the three fields in declaration order, so PackMembers, UnpackMembers, DefaultToString and
 * DefaultParse must be changed together.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class M2A_AddChatRoomMember : ProtocolBase
    {

		public Int64 lRoomID;
		public Int64 lPlayerID;
		public Int64 loginID;


        public M2A_AddChatRoomMember()
        {
            // The ID set here is what DefaultPack writes ahead of the members when packID is true.
            ID = ProtocolID.M2A_AddChatRoomMember;
        }

        /// <summary>
        /// Creates a fresh message and fills it from bytes through the base Unpack; the string
        /// overload does the same through Parse.
        /// </summary>
        public static M2A_AddChatRoomMember Load(byte[] d)
        {
            M2A_AddChatRoomMember p = new M2A_AddChatRoomMember();
            p.Unpack(d);
            return p;
        }

        public static M2A_AddChatRoomMember Load(string s)
        {
            M2A_AddChatRoomMember p = new M2A_AddChatRoomMember();
            p.Parse(s);
            return p;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker p = new BinaryPacker();
            if (packID)
            {
                // 包id
                p.PackU32((UInt32)ID);
            }

            PackMembers(ref p);

            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(lRoomID);
			p.Pack_int64(lPlayerID);
			p.Pack_int64(loginID);
			
		}

        public override Int32 DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker p = new BinaryUnpacker(d);
            if (unpackID)
            {
                // 包id
                ID = (ProtocolID)(p.GetU32());
            }

            UnpackMembers(ref p);
            // Returns the unpacker's Index after loginID has been read, which is where reading
            // stopped in d.
            return p.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			lRoomID = u.Get_int64();
			lPlayerID = u.Get_int64();
			loginID = u.Get_int64();
			
		}

        // 按参数定义顺序输出
        public override string DefaultToString()
        {
            StringBuilder sb = ProtocolStringBuilderCache.Acquire()
                .Append(base.DefaultToString());
        	
        	if (sb.Length>0)
        	{
        		sb.Insert(0, '{');
        		sb.Append("},");
        	}
        	
            // Values are written in lowercase hex without a prefix, so 255 gives "ff," and -1
            // gives "ffffffffffffffff,".
            sb.AppendFormat("{0:x}",lRoomID).Append(',');
            sb.AppendFormat("{0:x}",lPlayerID).Append(',');
            sb.AppendFormat("{0:x}",loginID).Append(',');
            
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // 按参数定义顺序解析
        public override bool DefaultParse(ref string p)
        {
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            
        	// A leading '{' opens the base-class section. The base parses it from s, then the text
        	// resumes after the first "}," left in s. For example, a remainder of "},ff,1,2,"
        	// leaves p as "ff,1,2,".
        	if (p[0]=='{')
        	{
	            string s = p.Substring(1);
	            if (base.DefaultParse(ref s))
	            {
	                int pos = s.IndexOf("},",StringComparison.Ordinal);
	                if (pos >= 0)
	                {
	                    p = s.Substring(pos+2);
	                }
	            }
        	}

            // Fields are read in the order DefaultToString wrote them. The first failure returns
            // false, and fields read before it may already have changed.
            if (!ProtocolBase.ParseLong(ref p, ref lRoomID)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref lPlayerID)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref loginID)) return false;
            
            return true;
        }

    }
}
