/*
 * Wraps one DB_WORLDBOSS_DATA record as the M2A_AddWorldBossTimes message. The record is packed
 * inline after the base members and optional ID, and printed as a '{' ... "}," block for the text
 * form. The matching readers replace the record rather than updating the existing object.
 */
using System;
using System.Text;

using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2A_AddWorldBossTimes : ProtocolBase
    {

		/// <summary>
		/// A new instance is created so an unfilled message can still be packed. Unpacking or
		/// parsing swaps in a different object.
		/// </summary>
		public DB_WORLDBOSS_DATA WorldBoss = new DB_WORLDBOSS_DATA();


        public M2A_AddWorldBossTimes()
        {
            // Sets the ID that DefaultPack prefixes when packID is true.
            ID = ProtocolID.M2A_AddWorldBossTimes;
        }

        public static M2A_AddWorldBossTimes Load(byte[] d)
        {
            M2A_AddWorldBossTimes p = new M2A_AddWorldBossTimes();
            p.Unpack(d);
            return p;
        }

        public static M2A_AddWorldBossTimes Load(string s)
        {
            M2A_AddWorldBossTimes p = new M2A_AddWorldBossTimes();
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
			// Packed with false, matching GetProtocolBase<DB_WORLDBOSS_DATA>(false) below.
			p.PackProtocolBase(WorldBoss, false);
			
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
            // Returns the unpacker's Index after the nested record.
            return p.Index;
        }

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Replaces WorldBoss with the record the unpacker builds.
			WorldBoss = u.GetProtocolBase<DB_WORLDBOSS_DATA>(false);
			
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
        	
            // The record's own text is wrapped in braces so its fields stay apart from any
            // base-class block.
            sb.Append('{').Append(WorldBoss).Append("},");
            
            return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

        // 按参数定义顺序解析
        public override bool DefaultParse(ref string p)
        {
            // Null or empty input succeeds and leaves WorldBoss as it was.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }
            
        	// When text starts with '{', the base parses first, then p skips past the first "},"
        	// left over.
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

            // As an out argument, WorldBoss is reassigned by ParseProtocol whatever it returns.
            if (!ProtocolBase.ParseProtocol<DB_WORLDBOSS_DATA>(ref p, out WorldBoss)) return false;
            
            return true;
        }

    }
}
