/*
 * Carries three 64-bit values, login_id, lGuildID and lExpDiff, plus a 32-bit uQuestId, in bytes
 * and in text. Pack and unpack both handle the base members, then the three longs, then the uint,
 * and the text methods use the same sequence. Unlike the longs, uQuestId goes through 32-bit
 * calls. Changing its type therefore means changing Pack_uint32, Get_uint32 and ParseUInt
 * together.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class M2A_GuildExpUpdate : ProtocolBase
    {
    	// Members
	public long login_id;
	public long lGuildID;
	public long lExpDiff;
	public uint uQuestId;


        // Constructor
        #region Constructor
		
		public M2A_GuildExpUpdate()
        {
			ID = ProtocolID.M2A_GuildExpUpdate;
        }
		
		#endregion

        // Load & Save base functions
        #region Static Load Functions
        public static M2A_GuildExpUpdate Load(byte[] d)
        {
			M2A_GuildExpUpdate ret = new M2A_GuildExpUpdate();
            ret.Unpack(d);
            return ret;
        }

        public static M2A_GuildExpUpdate Load(string s)
        {
			M2A_GuildExpUpdate ret = new M2A_GuildExpUpdate();
            ret.Parse(s);
            return ret;
        }
        #endregion
        #region Pack Functions
		public override byte[] DefaultPack(bool packID)
		{   
			BinaryPacker packer = new BinaryPacker();
			if (packID)
			{
				packer.PackU32((uint)ID);
			}

			PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
        public override void PackMembers(ref BinaryPacker p)
        {
			base.PackMembers(ref p);
			
			p.Pack_int64(login_id);
			p.Pack_int64(lGuildID);
			p.Pack_int64(lExpDiff);
			// Packed last, after all three longs, and UnpackMembers reads it last with Get_uint32
			// to match.
			p.Pack_uint32(uQuestId);
        }
		#endregion
        #region Unpack Function

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpacker = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)unpacker.GetU32();
			}
            UnpackMembers(ref unpacker);
            return unpacker.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
			base.UnpackMembers(ref u);
			
			login_id = u.Get_int64();
			lGuildID = u.Get_int64();
			lExpDiff = u.Get_int64();
			uQuestId = u.Get_uint32();
        }
		#endregion
        #region ToString Functions
        public override string DefaultToString()
        {
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			
			sb.AppendFormat("{0:x}", login_id).Append(',');
			sb.AppendFormat("{0:x}", lGuildID).Append(',');
			// A negative lExpDiff prints as its two's-complement hex, so -1 becomes
			// "ffffffffffffffff,".
			sb.AppendFormat("{0:x}", lExpDiff).Append(',');
			// uQuestId 20 becomes "14,".
			sb.AppendFormat("{0:x}", uQuestId).Append(',');

			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
		#endregion
        #region Parse Functions

        public override bool DefaultParse(ref string p)
        {
			if (String.IsNullOrEmpty(p))
			{
				return true;
			}

			if (p[0] == '{')
            {
                string inner = p.Substring(1);
				if (base.DefaultParse(ref inner))
				{
					int endpos = inner.IndexOf("},", StringComparison.Ordinal);
					// The ordinal search matches "}," exactly, whatever the current culture.
					if (endpos >= 0)
					{
						// Cutting at endpos + 2 drops the brace-comma pair, so p begins at
						// login_id.
						p = inner.Substring(endpos + 2);
					}
				}
			}
			
			// The order matches DefaultToString: three longs through ParseLong, then uQuestId
			// through ParseUInt, and the first failure returns false.
			if (!ParseLong(ref p, ref login_id)) { return false; }
			if (!ParseLong(ref p, ref lGuildID)) { return false; }
			if (!ParseLong(ref p, ref lExpDiff)) { return false; }
			if (!ParseUInt(ref p, ref uQuestId)) { return false; }
				
			return true;
        }
		#endregion
    }
}
