/*
 * Wraps a single UInt32 questId as the C2M_AddQuest message. It serialises the value to bytes
 * after any base-class members and the optional message ID, and to hex text, with readers that
 * consume the same order.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class C2M_AddQuest : ProtocolBase
    {

		/// <summary>
		/// questId is the only field this message adds to the base.
		/// </summary>
		public UInt32 questId;


        public C2M_AddQuest()
        {
            // The ID assigned here is written first by DefaultPack when packID is true.
            ID = ProtocolID.C2M_AddQuest;
        }

        public static C2M_AddQuest Load(byte[] d)
        {
            C2M_AddQuest p = new C2M_AddQuest();
            p.Unpack(d);
            return p;
        }

        public static C2M_AddQuest Load(string s)
        {
            C2M_AddQuest p = new C2M_AddQuest();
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
			// Pack_uint32 here must stay paired with Get_uint32 in UnpackMembers, or the byte
			// layout will not line up.
			p.Pack_uint32(questId);
			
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
            // Index after questId shows where this message's bytes end in d.
            return p.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			questId = u.Get_uint32();
			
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
        	
            // Printed in hex, so questId 1001 gives "3e9,".
            sb.AppendFormat("{0:x}",questId).Append(',');
            
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // 按参数定义顺序解析
        public override bool DefaultParse(ref string p)
        {
            // Empty or null input returns true and keeps questId as it was.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            
        	// The base section, if present, is wrapped in '{' and "},". Parsing resumes after the
        	// first "}," that remains once the base has read its part.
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

            // questId is parsed with ParseUInt, the UInt32 counterpart of the hex text written
            // above.
            if (!ProtocolBase.ParseUInt(ref p, ref questId)) return false;
            
            return true;
        }

    }
}
