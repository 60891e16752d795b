/*
 * M2C_ShowDrop carries a 64-bit MonsterId and a one-byte Rank, and C2M_SkillCoolDownGet carries
 * only a 64-bit login_id. Both write an optional 32-bit ID, then the base members, then their own
 * fields. They unpack, print and parse those fields in that same order. In the text form each
 * number is printed in hex and followed by a comma.
 */
namespace TELRELIN.Network.Protocols
{
	using System;
	
	public class M2C_ShowDrop : ProtocolBase
	{
		public long MonsterId;
		public byte Rank;
		
		public M2C_ShowDrop()
		{
			this.ID = ProtocolID.M2C_ShowDrop;
		}
		
		public static M2C_ShowDrop Load(byte[] d)
		{
			M2C_ShowDrop protocol = new M2C_ShowDrop();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static M2C_ShowDrop Load(string s)
		{
			M2C_ShowDrop protocol = new M2C_ShowDrop();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker ret = new BinaryPacker();
			if (packID)
			{
				// The ID is written first only when packID is set. DefaultUnpack must be given the
				// same choice, or it reads the first member bytes as the ID.
				ret.PackU32((uint)this.ID);
			}
			this.PackMembers(ref ret);
			return ret.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(this.MonsterId);
			// Rank follows MonsterId, and UnpackMembers reads them in that order.
			p.Pack_byte(this.Rank);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			// Returns where the unpacker stopped in d, which is just after Rank.
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.MonsterId = u.Get_int64();
			this.Rank = u.Get_byte();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// Both fields print in hex: MonsterId 4096 gives '1000,' and Rank 10 gives 'a,', so
			// the pair prints '1000,a,'.
			ret.AppendFormat("{0:x}",this.MonsterId).Append(',');
			ret.AppendFormat("{0:x}",this.Rank).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				// Empty text succeeds and keeps both fields as they were, which is zero for a new
				// message.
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
			if (!ParseLong(ref p,ref this.MonsterId))
			{
				return false;
			}
			// Rank is filled by ref after MonsterId is already set, so a failure here returns
			// false with MonsterId kept.
			if (!ParseByte(ref p,ref this.Rank))
			{
				return false;
			}
			return true; 
		}
	}
	
	public class C2M_SkillCoolDownGet : ProtocolBase
	{
		/// <summary>
		/// login_id is the only field this request adds to the base members.
		/// </summary>
		public long login_id;
		
		public C2M_SkillCoolDownGet()
		{
			this.ID = ProtocolID.C2M_SkillCoolDownGet;
		}
		
		public static C2M_SkillCoolDownGet Load(byte[] d)
		{
			C2M_SkillCoolDownGet protocol = new C2M_SkillCoolDownGet();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static C2M_SkillCoolDownGet Load(string s)
		{
			C2M_SkillCoolDownGet protocol = new C2M_SkillCoolDownGet();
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
			// Writes the single field after the base members; UnpackMembers reads it back with
			// Get_int64.
			p.Pack_int64(this.login_id);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			// Returns where the unpacker stopped in d, after the base members and login_id.
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.login_id = u.Get_int64();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			// A negative login_id prints as its 64-bit two's-complement hex, so -1 gives
			// 'ffffffffffffffff,'.
			ret.AppendFormat("{0:x}",this.login_id).Append(',');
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
				// Any base text inside leading braces is parsed first, so login_id is read from
				// what follows the first '},'.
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
			// The single field is parsed from whatever text is left after any base part; if it
			// fails, the method returns false.
			if (!ParseLong(ref p,ref this.login_id))
			{
				return false;
			}
			return true; 
		}
	}
}
