/*
 * Moves a login_id and an isExist flag through two matching encodings. DefaultPack builds the
 * binary form and DefaultUnpack reads it. DefaultToString builds a comma-separated text form and
 * DefaultParse reads it. Both forms put the base class's members first, then login_id, then
 * isExist, so any field change must be made in all four paths at once.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
    public class A2M_GuildExistCheck : ProtocolBase
    {
    	// Members
	public long login_id;
	public bool isExist;


        // Constructor
        #region Constructor
		
		public A2M_GuildExistCheck()
        {
			ID = ProtocolID.A2M_GuildExistCheck;
        }
		
		#endregion

        // Load & Save base functions
        #region Static Load Functions
        public static A2M_GuildExistCheck Load(byte[] d)
        {
			A2M_GuildExistCheck ret = new A2M_GuildExistCheck();
            ret.Unpack(d);
            return ret;
        }

        public static A2M_GuildExistCheck Load(string s)
        {
			A2M_GuildExistCheck ret = new A2M_GuildExistCheck();
            ret.Parse(s);
            return ret;
        }
        #endregion
        #region Pack Functions
		/// <summary>
		/// When packID is false no ID is written, so the reader must unpack with unpackID false or
		/// it will take the first field's bytes as the ID.
		/// </summary>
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
			p.Pack_boolean(isExist);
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
			isExist = u.Get_boolean();
        }
		#endregion
        #region ToString Functions
        public override string DefaultToString()
        {
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			// Base text, if there is any, is wrapped as "{...}," so DefaultParse can find where it
			// ends.
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			
			// Longs are written in lowercase hex with no prefix, so login_id 26 becomes "1a,".
			sb.AppendFormat("{0:x}", login_id).Append(',');
			sb.Append(isExist ? "1," : "0,");

			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }
		#endregion
        #region Parse Functions

        public override bool DefaultParse(ref string p)
        {
			// Null or empty input counts as success and leaves every field as it was.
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
			
			// The first field that fails to parse stops the walk and returns false, and fields
			// read before it keep their new values.
			if (!ParseLong(ref p, ref login_id)) { return false; }
			if (!ParseBool(ref p, ref isExist)) { return false; }
				
			return true;
        }
		#endregion
    }
}
