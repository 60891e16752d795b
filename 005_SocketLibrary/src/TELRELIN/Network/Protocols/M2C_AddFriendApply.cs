/*
 * Carries the M2C_AddFriendApply reply: a Boolean IsSucced and a pMsg string. It converts to bytes
 * and to a comma-separated line, with the flag before the string in every form, and each reader
 * mirrors that order.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class M2C_AddFriendApply : ProtocolBase
    {

		public Boolean IsSucced;
		/// <summary>
		/// pMsg has no initializer, so it is null until set; a null prints as an empty field.
		/// </summary>
		public String pMsg;


        public M2C_AddFriendApply()
        {
            // Message ID that DefaultPack can prefix.
            ID = ProtocolID.M2C_AddFriendApply;
        }

        public static M2C_AddFriendApply Load(byte[] d)
        {
            M2C_AddFriendApply p = new M2C_AddFriendApply();
            p.Unpack(d);
            return p;
        }

        public static M2C_AddFriendApply Load(string s)
        {
            M2C_AddFriendApply p = new M2C_AddFriendApply();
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
			// The flag goes before pMsg, and UnpackMembers reads them in that order.
			p.Pack_boolean(IsSucced);
			p.Pack_string(pMsg);
			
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
            // Index after pMsg marks the end of this message in d.
            return p.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			IsSucced = u.Get_boolean();
			pMsg = u.Get_string();
			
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
        	
            // The flag is written as 1 or 0, so a success with message "ok" gives "1,ok,".
            sb.Append(IsSucced ? "1," : "0,");
            sb.Append(pMsg).Append(',');
            
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // 按参数定义顺序解析
        public override bool DefaultParse(ref string p)
        {
            // Null or empty text returns true with both fields unchanged.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            
        	// A leading '{' holds base text. p resumes after the first "}," that remains once the
        	// base has parsed.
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

            // If the flag fails to parse, pMsg is left unchanged and false is returned.
            if (!ProtocolBase.ParseBool(ref p, ref IsSucced)) return false;
            if (!ProtocolBase.ParseString(ref p, ref pMsg)) return false;
            
            return true;
        }

    }
}
