/*
 * Defines the C2M_AddFriendApply message: three strings, a Byte level and an Int64 invite_leader,
 * convertible to bytes and to a comma-separated line. The packer and unpacker visit the fields in
 * the same order after the base-class members, and the text writer and parser mirror that order. A
 * change to one list has to be repeated in the other three.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class C2M_AddFriendApply : ProtocolBase
    {

		/// <summary>
		/// None of the string fields has an initializer, so each is null until it is assigned,
		/// unpacked or parsed.
		/// </summary>
		public String invite_id;
		public String invitee_id;
		public String invite_name;
		public Byte invite_level;
		/// <summary>
		/// invite_leader comes last in every format, after the Byte level.
		/// </summary>
		public Int64 invite_leader;


        public C2M_AddFriendApply()
        {
            ID = ProtocolID.C2M_AddFriendApply;
        }

        public static C2M_AddFriendApply Load(byte[] d)
        {
            C2M_AddFriendApply p = new C2M_AddFriendApply();
            p.Unpack(d);
            return p;
        }

        public static C2M_AddFriendApply Load(string s)
        {
            C2M_AddFriendApply p = new C2M_AddFriendApply();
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

            // Base-class members are packed before this class's five fields.
            PackMembers(ref p);

            return p.GetBuffer();
        }

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_string(invite_id);
			p.Pack_string(invitee_id);
			p.Pack_string(invite_name);
			p.Pack_byte(invite_level);
			p.Pack_int64(invite_leader);
			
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
            // The returned Index is the read position after invite_leader.
            return p.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			invite_id = u.Get_string();
			invitee_id = u.Get_string();
			invite_name = u.Get_string();
			invite_level = u.Get_byte();
			invite_leader = u.Get_int64();
			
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
        	
            sb.Append(invite_id).Append(',');
            sb.Append(invitee_id).Append(',');
            sb.Append(invite_name).Append(',');
            // Both numbers are printed in lowercase hex; a level of 10 and a leader of 4096 give
            // "a,1000,".
            sb.AppendFormat("{0:x}",invite_level).Append(',');
            sb.AppendFormat("{0:x}",invite_leader).Append(',');
            
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // 按参数定义顺序解析
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text is treated as success and leaves every field unchanged, so
            // Load("") returns a message holding default values.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            
        	// Only text that starts with '{' is given to the base parser. Its section ends at the
        	// first "}," after what the base consumed.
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

            // Reads the five fields in written order and returns false at the first one that
            // cannot be parsed.
            if (!ProtocolBase.ParseString(ref p, ref invite_id)) return false;
            if (!ProtocolBase.ParseString(ref p, ref invitee_id)) return false;
            if (!ProtocolBase.ParseString(ref p, ref invite_name)) return false;
            if (!ProtocolBase.ParseByte(ref p, ref invite_level)) return false;
            if (!ProtocolBase.ParseLong(ref p, ref invite_leader)) return false;
            
            return true;
        }

    }
}
