/*
 * Carries a DB_GUILD_DATA record, a DB_GUILDMEMBER_DATA record, a bIsSuccess flag and a pMsg
 * string, through bytes and text. After the base members, the two records are packed and unpacked
 * as nested protocol objects without their IDs, followed by the flag and the message. In text each
 * record sits inside "{" and "},", the flag is "1" or "0", and the message is written raw.
 * DefaultParse reads them in the same order.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    public class M2C_GuildDelete : ProtocolBase
    {
    	// Members
	public DB_GUILD_DATA Guild = new DB_GUILD_DATA();
	public DB_GUILDMEMBER_DATA Member = new DB_GUILDMEMBER_DATA();
	public bool bIsSuccess;
	/// <summary>
	/// Starts as an empty string rather than null, so a new instance has a message to pack and
	/// print.
	/// </summary>
	public string pMsg = string.Empty;


        // Constructor
        #region Constructor
		
		public M2C_GuildDelete()
        {
			ID = ProtocolID.M2C_GuildDelete;
        }
		
		#endregion

        // Load & Save base functions
        #region Static Load Functions
        public static M2C_GuildDelete Load(byte[] d)
        {
			M2C_GuildDelete ret = new M2C_GuildDelete();
            ret.Unpack(d);
            return ret;
        }

        public static M2C_GuildDelete Load(string s)
        {
			M2C_GuildDelete ret = new M2C_GuildDelete();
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
			
			p.PackProtocolBase(Guild, false);
			// Member follows Guild and both leave out their IDs, so UnpackMembers reads them back
			// in this order with false.
			p.PackProtocolBase(Member, false);
			p.Pack_boolean(bIsSuccess);
			p.Pack_string(pMsg);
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
			
			Guild = u.GetProtocolBase<DB_GUILD_DATA>(false);
			// Both records are replaced by the instances that GetProtocolBase returns.
			Member = u.GetProtocolBase<DB_GUILDMEMBER_DATA>(false);
			bIsSuccess = u.Get_boolean();
			pMsg = u.Get_string();
        }
		#endregion
        #region ToString Functions
        public override string DefaultToString()
        {
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			
			sb.Append('{').Append(Guild).Append("},");
			sb.Append('{').Append(Member).Append("},");
			// true gives "1," and false gives "0,".
			sb.Append(bIsSuccess ? "1," : "0,");
			sb.Append(pMsg).Append(',');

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
					if (endpos >= 0)
					{
						p = inner.Substring(endpos + 2);
					}
				}
			}
			
			if (!ParseProtocol<DB_GUILD_DATA>(ref p, out Guild)) { return false; }
			// Guild and Member are out arguments, so each is reassigned by its ParseProtocol call
			// even when that call returns false, and Member is reached only once Guild succeeds.
			if (!ParseProtocol<DB_GUILDMEMBER_DATA>(ref p, out Member)) { return false; }
			if (!ParseBool(ref p, ref bIsSuccess)) { return false; }
			if (!ParseString(ref p, ref pMsg)) { return false; }
				
			return true;
        }
		#endregion
    }
}
