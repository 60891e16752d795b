/*
 * Holds six spell-cast messages. Some carry a target id, one carries a position vector, one
 * carries a nested stop record plus a vector, and two carry guild skill data, either as a full
 * record or as a number. Every class follows one pattern. A constructor sets its ID, and Load
 * builds an instance from bytes or text. Pack and Unpack walk the fields in one fixed order after
 * the base class's members, and DefaultToString and DefaultParse do the same for a comma-separated
 * text form. Changing a field means editing all four methods in step.
 */
using TELRELIN.Network.Protocols.Structure;
using System;

namespace TELRELIN.Network.Protocols
{
	public class M2C_Cast : ProtocolBase
	{
		/// <summary>
		/// Nested message, packed inline through PackProtocolBase and rebuilt with
		/// GetProtocolBase&lt;M2C_Stop&gt; on unpack.
		/// </summary>
		public M2C_Stop stop;
		public uint magic;
		public long defender;
		public Vector target;
		public short stun;
		public M2C_Cast()
		{
			ID = ProtocolID.M2C_Cast;
		}

		/// <summary>
		/// Builds a new instance and fills it from a binary buffer through the base class's Unpack.
		/// </summary>
		public static M2C_Cast Load(byte[] d)
		{
			var r = new M2C_Cast();
			r.Unpack(d);
			return r;
		}

		/// <summary>
		/// Builds a new instance and fills it from text through the base class's Parse.
		/// </summary>
		public static M2C_Cast Load(string s)
		{
			var r = new M2C_Cast();
			r.Parse(s);
			return r;
		}

		/// <summary>
		/// When packID is true the ID goes first as an unsigned 32-bit value, and DefaultUnpack
		/// must be called with the same flag to read it back. Otherwise the buffer starts directly
		/// with the members.
		/// </summary>
		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			// Both nested values are packed with the false flag, matching
			// GetProtocolBase<...>(false) in UnpackMembers, and the two sides must pass the same
			// flag.
			p.PackProtocolBase(stop, false);
			p.Pack_uint32(magic);
			p.Pack_int64(defender);
			p.PackProtocolBase(target, false);
			p.Pack_int16(stun);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			// Returns the unpacker's Index after the last field, the position reached in d.
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			// Base members come first, then the fields in exactly the order PackMembers wrote
			// them. Reordering either side shifts every later read.
			base.UnpackMembers(ref u);
			stop = u.GetProtocolBase<M2C_Stop>(false);
			magic = u.Get_uint32();
			defender = u.Get_int64();
			target = u.GetProtocolBase<Vector>(false);
			stun = u.Get_int16();
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				// Non-empty base text is wrapped as {base}, so DefaultParse can recognise it by
				// the leading brace and skip past the first "},".
				s.Insert(0, '{').Append("},");
			}
			// Nested values are wrapped in braces around their own text. A null stop appends
			// nothing and yields "{},".
			s.Append('{').Append(stop).Append("},");
			s.AppendFormat("{0:x}", magic).Append(',');
			s.AppendFormat("{0:x}", defender).Append(',');
			s.Append('{').Append(target).Append("},");
			// Numbers are written in hex. A stun of -1 prints as ffff, and a magic of 26 prints as
			// 1a.
			s.AppendFormat("{0:x}", stun).Append(',');
			

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			// Empty or null input counts as success and leaves every field as it was.
			if (string.IsNullOrEmpty(p)) return true;

			// A leading brace marks base-class text. The base parses what follows the brace, and p
			// moves past the first "}," only when that parse succeeds.
			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// Fields are read in the order DefaultToString writes them. The first failure returns
			// false, and the later fields are left untouched.
			if (!ParseProtocol(ref p, out stop)) return false;
			
			if (!ParseUInt(ref p, ref magic)) return false;
			
			if (!ParseLong(ref p, ref defender)) return false;
			
			if (!ParseProtocol(ref p, out target)) return false;
			
			if (!ParseShort(ref p, ref stun)) return false;
			
			
			return true;
		}

		
	}
	public class C2M_CastPos : ProtocolBase
	{
		public uint magic;
		/// <summary>
		/// Position vector, packed as a nested protocol value with the false flag on both sides.
		/// </summary>
		public Vector pos;
		public C2M_CastPos()
		{
			ID = ProtocolID.C2M_CastPos;
		}

		public static C2M_CastPos Load(byte[] d)
		{
			var r = new C2M_CastPos();
			r.Unpack(d);
			return r;
		}

		public static C2M_CastPos Load(string s)
		{
			var r = new C2M_CastPos();
			r.Parse(s);
			return r;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			// Magic first, then the nested position, which is the order UnpackMembers reads.
			p.Pack_uint32(magic);
			p.PackProtocolBase(pos, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			magic = u.Get_uint32();
			pos = u.GetProtocolBase<Vector>(false);
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			s.AppendFormat("{0:x}", magic).Append(',');
			// With empty base text, a magic of 1 and a pos whose own text is "x" give "1,{x},".
			s.Append('{').Append(pos).Append("},");
			

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			// Reads magic and then the braced position, mirroring DefaultToString.
			if (!ParseUInt(ref p, ref magic)) return false;
			
			if (!ParseProtocol(ref p, out pos)) return false;
			
			
			return true;
		}

		
	}
   
	public class A2M_CastTarget : ProtocolBase
	{
		/// <summary>
		/// Carried as the first member on the wire, ahead of magic and target.
		/// </summary>
		public long login_id;
		public uint magic;
		public long target;



		/// <summary>
		/// Full guild skill record, unlike M2A_CastTarget, which carries only an int
		/// guildSkillNumber.
		/// </summary>
		public DB_GUILDSKILL_DATA guildSkill;



		


		public A2M_CastTarget()
		{
			ID = ProtocolID.A2M_CastTarget;
		}

		public static A2M_CastTarget Load(byte[] d)
		{
			var r = new A2M_CastTarget();
			r.Unpack(d);
			return r;
		}

		public static A2M_CastTarget Load(string s)
		{
			var r = new A2M_CastTarget();
			r.Parse(s);
			return r;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			// Wire order is login id, magic, target, then the nested guild skill record, and
			// UnpackMembers reads the same order.
			p.Pack_int64(login_id);
			p.Pack_uint32(magic);
			p.Pack_int64(target);
			p.PackProtocolBase(guildSkill, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			magic = u.Get_uint32();
			target = u.Get_int64();
			guildSkill = u.GetProtocolBase<DB_GUILDSKILL_DATA>(false);
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			// login_id prints in hex, so 4096 becomes 1000.
			s.AppendFormat("{0:x}", login_id).Append(',');
			s.AppendFormat("{0:x}", magic).Append(',');
			s.AppendFormat("{0:x}", target).Append(',');
			s.Append('{').Append(guildSkill).Append("},");
			

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref login_id)) return false;
			
			if (!ParseUInt(ref p, ref magic)) return false;
			
			if (!ParseLong(ref p, ref target)) return false;
			
			// The guild skill record is parsed last, through ParseProtocol, as the braced block
			// DefaultToString wrote.
			if (!ParseProtocol(ref p, out guildSkill)) return false;
			
			
			return true;
		}

		
	}
   
	public class C2M_CastTarget : ProtocolBase
	{
		/// <summary>
		/// Wire order is magic then target, with no nested values.
		/// </summary>
		public uint magic;
		public long target;
		public C2M_CastTarget()
		{
			ID = ProtocolID.C2M_CastTarget;
		}

		public static C2M_CastTarget Load(byte[] d)
		{
			var r = new C2M_CastTarget();
			r.Unpack(d);
			return r;
		}

		public static C2M_CastTarget Load(string s)
		{
			var r = new C2M_CastTarget();
			r.Parse(s);
			return r;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			p.Pack_uint32(magic);
			p.Pack_int64(target);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			magic = u.Get_uint32();
			target = u.Get_int64();
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			s.AppendFormat("{0:x}", magic).Append(',');
			// With empty base text, a magic of 3 and a target of 16 give "3,10,".
			s.AppendFormat("{0:x}", target).Append(',');
			

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseUInt(ref p, ref magic)) return false;
			
			if (!ParseLong(ref p, ref target)) return false;
			
			
			return true;
		}

		
	}
   
	public class M2C_CastTargetGuild : ProtocolBase
	{
		/// <summary>
		/// Only member. It is packed and unpacked as a nested protocol value with the false flag.
		/// </summary>
		public DB_GUILDSKILL_DATA guildSkill;



		


		public M2C_CastTargetGuild()
		{
			ID = ProtocolID.M2C_CastTargetGuild;
		}

		public static M2C_CastTargetGuild Load(byte[] d)
		{
			var r = new M2C_CastTargetGuild();
			r.Unpack(d);
			return r;
		}

		public static M2C_CastTargetGuild Load(string s)
		{
			var r = new M2C_CastTargetGuild();
			r.Parse(s);
			return r;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			p.PackProtocolBase(guildSkill, false);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			guildSkill = u.GetProtocolBase<DB_GUILDSKILL_DATA>(false);
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			// A null guildSkill appends nothing, so the member text is just "{},".
			s.Append('{').Append(guildSkill).Append("},");
			

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseProtocol(ref p, out guildSkill)) return false;
			
			
			return true;
		}

		
	}
   
	public class M2A_CastTarget : ProtocolBase
	{
		public long login_id;
		public uint magic;
		public long target;
		/// <summary>
		/// Plain int used here in place of A2M_CastTarget's full guild skill record.
		/// </summary>
		public int guildSkillNumber;
		public M2A_CastTarget()
		{
			ID = ProtocolID.M2A_CastTarget;
		}

		public static M2A_CastTarget Load(byte[] d)
		{
			var r = new M2A_CastTarget();
			r.Unpack(d);
			return r;
		}

		public static M2A_CastTarget Load(string s)
		{
			var r = new M2A_CastTarget();
			r.Parse(s);
			return r;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);

			// Wire order is login id, magic, target, then the skill number. It matches
			// A2M_CastTarget for the first three fields.
			p.Pack_int64(login_id);
			p.Pack_uint32(magic);
			p.Pack_int64(target);
			p.Pack_int32(guildSkillNumber);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			magic = u.Get_uint32();
			target = u.Get_int64();
			guildSkillNumber = u.Get_int32();
		}



		public override string DefaultToString()
		{
			var s = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (s.Length > 0)
			{
				s.Insert(0, '{').Append("},");
			}
			s.AppendFormat("{0:x}", login_id).Append(',');
			s.AppendFormat("{0:x}", magic).Append(',');
			s.AppendFormat("{0:x}", target).Append(',');
			// Negative numbers print as two's-complement hex, so a guildSkillNumber of -1 becomes
			// ffffffff.
			s.AppendFormat("{0:x}", guildSkillNumber).Append(',');
			

			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;

			if (p[0] == '{')
			{
				var p1 = p.Substring(1);
				if (base.DefaultParse(ref p1))
				{
					var i = p1.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0) p = p1.Substring(i + 2);
				}
			}
			if (!ParseLong(ref p, ref login_id)) return false;
			
			if (!ParseUInt(ref p, ref magic)) return false;
			
			if (!ParseLong(ref p, ref target)) return false;
			
			// The skill number is the last field, and reaching it with success makes the whole
			// parse succeed.
			if (!ParseInt(ref p, ref guildSkillNumber)) return false;
			
			
			return true;
		}

		
	}
}
