/*
 * Three messages share one scheme. M2A_SendMail carries a login_id and one DB_MAIL_DATA,
 * M2C_SendMail carries a success flag and a message string, and A2M_ServerSwitchChange carries a
 * single open flag. Each packs an optional 32-bit ID, then the base members, then its own fields
 * in one fixed order, and unpacks them in that same order. In the text form every field ends in a
 * comma and any base text is wrapped in braces. DefaultParse reads the fields back in order and
 * returns false at the first one that fails.
 */
namespace TELRELIN.Network.Protocols
{
	using System;
	
	public class M2A_SendMail : ProtocolBase
	{
		public long login_id;
		/// <summary>
		/// Mail has no initializer, so it is null until it is set or unpacked.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_MAIL_DATA Mail;
		
		public M2A_SendMail()
		{
			this.ID = ProtocolID.M2A_SendMail;
		}
		
		public static M2A_SendMail Load(byte[] d)
		{
			M2A_SendMail protocol = new M2A_SendMail();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static M2A_SendMail Load(string s)
		{
			M2A_SendMail protocol = new M2A_SendMail();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker ret = new BinaryPacker();
			if (packID)
			{
				ret.PackU32((uint)this.ID);
			}
			this.PackMembers(ref ret);
			return ret.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// login_id goes before the mail, and UnpackMembers reads them in that order.
			p.Pack_int64(this.login_id);
			// The nested mail is packed with a false flag, and UnpackMembers passes the same false
			// flag to GetProtocolBase, which keeps the two sides symmetric.
			p.PackProtocolBase(this.Mail,false);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			// Returns the unpacker's position in d after the nested mail has been read.
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.login_id = u.Get_int64();
			this.Mail = u.GetProtocolBase<TELRELIN.Network.Protocols.Structure.DB_MAIL_DATA>(false);
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// login_id prints in hex with no prefix, so 255 becomes 'ff,' and -1 becomes
			// 'ffffffffffffffff,'.
			ret.AppendFormat("{0:x}",this.login_id).Append(',');
			// The mail is wrapped in braces. A null Mail appends nothing to the StringBuilder,
			// which gives '{},'.
			ret.Append('{').Append(this.Mail).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string left = p.Substring(1);
				if (base.DefaultParse(ref left))
				{
					int right = left.IndexOf("},",StringComparison.Ordinal);
					if (right >= 0)
					{
						p = left.Substring(right+2);
					}
				}
			}
			// login_id is parsed before the mail; if it fails, Mail is not touched.
			if (!ParseLong(ref p,ref this.login_id))
			{
				return false;
			}
			// Mail is passed as out, so ParseProtocol assigns it whether it succeeds or not.
			if (!ParseProtocol<TELRELIN.Network.Protocols.Structure.DB_MAIL_DATA>(ref p,out this.Mail))
			{
				return false;
			}
			return true; 
		}
	}
	
	
	public class M2C_SendMail : ProtocolBase
	{
		public bool IsSuccess;
		/// <summary>
		/// Msg starts as an empty string rather than null.
		/// </summary>
		public string Msg = string.Empty;
		
		public M2C_SendMail()
		{
			this.ID = ProtocolID.M2C_SendMail;
		}
		
		public static M2C_SendMail Load(byte[] d)
		{
			M2C_SendMail protocol = new M2C_SendMail();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static M2C_SendMail Load(string s)
		{
			M2C_SendMail protocol = new M2C_SendMail();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker ret = new BinaryPacker();
			if (packID)
			{
				ret.PackU32((uint)this.ID);
			}
			this.PackMembers(ref ret);
			return ret.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The flag is written before the string, and UnpackMembers reads them back in that
			// order.
			p.Pack_boolean(this.IsSuccess);
			p.Pack_string(this.Msg);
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
			this.IsSuccess = u.Get_boolean();
			this.Msg = u.Get_string();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// Booleans print as '1,' or '0,', so a successful reply with Msg 'ok' prints '1,ok,'
			// after any base part.
			ret.Append(this.IsSuccess?"1,":"0,");
			ret.Append(this.Msg).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string left = p.Substring(1);
				if (base.DefaultParse(ref left))
				{
					int right = left.IndexOf("},",StringComparison.Ordinal);
					if (right >= 0)
					{
						p = left.Substring(right+2);
					}
				}
			}
			if (!ParseBool(ref p,ref this.IsSuccess))
			{
				return false;
			}
			// A failure here returns false with IsSuccess already set by the line above.
			if (!ParseString(ref p,ref this.Msg))
			{
				return false;
			}
			return true; 
		}
	}
	
	
	public class A2M_ServerSwitchChange : ProtocolBase
	{
		/// <summary>
		/// IsOpen defaults to true, so a new message, or one parsed from null or empty text,
		/// reports open.
		/// </summary>
		public bool IsOpen = true;
		
		public A2M_ServerSwitchChange()
		{
			this.ID = ProtocolID.A2M_ServerSwitchChange;
		}
		
		public static A2M_ServerSwitchChange Load(byte[] d)
		{
			A2M_ServerSwitchChange protocol = new A2M_ServerSwitchChange();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static A2M_ServerSwitchChange Load(string s)
		{
			A2M_ServerSwitchChange protocol = new A2M_ServerSwitchChange();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker ret = new BinaryPacker();
			if (packID)
			{
				ret.PackU32((uint)this.ID);
			}
			this.PackMembers(ref ret);
			return ret.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The flag is the only member written after the base members.
			p.Pack_boolean(this.IsOpen);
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
			this.IsOpen = u.Get_boolean();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// Prints '1,' when open and '0,' when closed.
			ret.Append(this.IsOpen?"1,":"0,");
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string left = p.Substring(1);
				if (base.DefaultParse(ref left))
				{
					int right = left.IndexOf("},",StringComparison.Ordinal);
					if (right >= 0)
					{
						p = left.Substring(right+2);
					}
				}
			}
			// Parsing reads the single flag from whatever text is left after any base part.
			if (!ParseBool(ref p,ref this.IsOpen))
			{
				return false;
			}
			return true; 
		}
	}
}
