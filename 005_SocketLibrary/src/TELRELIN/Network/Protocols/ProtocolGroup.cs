/*
 * Defines message classes for group and guild operations. Each one derives from ProtocolBase and
 * carries a few fields in two forms: a binary buffer and a comma-separated text line. Each
 * constructor sets the class's ProtocolID. DefaultPack can write that ID as an unsigned 32-bit
 * value, and PackMembers then writes the base fields followed by the class's own fields.
 * DefaultUnpack and UnpackMembers read them back in that same order. DefaultToString and
 * DefaultParse mirror this for text, wrapping any base text in braces and writing numbers in
 * hexadecimal. M2C_GuildApplicantAdd and A2M_GuildApplicantGet reuse M2C_GUILDAPPLICANT_DATA as a
 * nested record.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Carries only the obsolete assign-type byte. It is still packed, unpacked, printed and
	/// parsed, so the byte stays part of this message's wire layout.
	/// </summary>
	public class C2M_GroupAssignDropTypeChange : ProtocolBase
	{
		/// <summary>
		/// Removing this field would also remove its byte from PackMembers and UnpackMembers and
		/// change the layout that both ends exchange.
		/// </summary>
		[Obsolete("Keep for protocol")]
		public byte bAssignType;
		
		public C2M_GroupAssignDropTypeChange()
		{
			// The tag is fixed here. DefaultPack writes it only when packID is true, and
			// DefaultUnpack overwrites it only when unpackID is true.
			this.ID = ProtocolID.C2M_GroupAssignDropTypeChange;
		}
		
		
		/// <summary>
		/// Builds a fresh instance, so ID already holds this message's tag, then fills it from the
		/// byte buffer through the base Unpack.
		/// </summary>
		public static C2M_GroupAssignDropTypeChange Load(byte[] d)
		{
			C2M_GroupAssignDropTypeChange protocol = new C2M_GroupAssignDropTypeChange();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		/// <summary>
		/// Text counterpart of the byte-buffer Load. It fills a new instance through the base
		/// Parse. Any value Parse returns is not checked here, so the caller always receives the
		/// instance.
		/// </summary>
		public static C2M_GroupAssignDropTypeChange Load(string s)
		{
			C2M_GroupAssignDropTypeChange protocol = new C2M_GroupAssignDropTypeChange();
			protocol.Parse(s);
			return protocol;
		}
		
		/// <summary>
		/// A new packer is created on each call, so the returned buffer holds only this message:
		/// the optional tag first, then the members.
		/// </summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				// The enum is cast to uint because the tag travels as an unsigned 32-bit value.
				// DefaultUnpack casts it back to ProtocolID.
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		/// <summary>
		/// Base fields go first, then this class's byte. UnpackMembers must read in exactly the
		/// same order, or every later value shifts.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			p.Pack_byte(this.bAssignType);
		}
		
		/// <summary>
		/// Returns unpacker.Index, the position after the last value read, which tells the caller
		/// how much of d this message used. unpackID must match the packID used when the buffer was
		/// built, or the tag and the first member are read out of place.
		/// </summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.bAssignType = u.Get_byte();
		}
		
		/// <summary>
		/// Builds the text form in a builder from ProtocolStringBuilderCache. Any non-empty base
		/// text becomes {base}, and each field is then written in hexadecimal followed by a comma.
		/// With empty base text and bAssignType 10, the result is a, (lowercase a and a comma).
		/// </summary>
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			buff.AppendFormat("{0:x}", this.bAssignType).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		/// <summary>
		/// Reads fields back from p in declaration order, and each parser consumes its part of p
		/// through ref. It returns false at the first field that fails, and earlier fields keep the
		/// values already read. A null or empty string counts as success and leaves every field
		/// unchanged.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			// A leading brace marks base text. Base parsing runs on a copy without the brace, and
			// p then moves past the first }, left in that copy. If base parsing fails or no }, is
			// found, p is left exactly as it was.
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				if(!ProtocolBase.ParseByte(ref p, ref this.bAssignType))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Uses the same scheme as the client-side message, with group_id and login_id placed before
	/// the obsolete byte.
	/// </summary>
	public class M2A_GroupAssignDropTypeChange : ProtocolBase
	{
		public long group_id;
		public long login_id;
		[Obsolete("Keep for protocol")]
		public byte bAssignType;
		
		public M2A_GroupAssignDropTypeChange()
		{
			this.ID = ProtocolID.M2A_GroupAssignDropTypeChange;
		}
		
		
		public static M2A_GroupAssignDropTypeChange Load(byte[] d)
		{
			M2A_GroupAssignDropTypeChange protocol = new M2A_GroupAssignDropTypeChange();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static M2A_GroupAssignDropTypeChange Load(string s)
		{
			M2A_GroupAssignDropTypeChange protocol = new M2A_GroupAssignDropTypeChange();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// The order is group_id, login_id, bAssignType. UnpackMembers, DefaultToString and
			// DefaultParse all follow it, and changing one without the others breaks round trips
			// between binary or text and the object.
			p.Pack_int64(this.group_id);
			p.Pack_int64(this.login_id);
			p.Pack_byte(this.bAssignType);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.group_id = u.Get_int64();
			this.login_id = u.Get_int64();
			// Reads the byte last, matching its position in PackMembers.
			this.bAssignType = u.Get_byte();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			// With empty base text, group_id 16, login_id 255 and bAssignType 1 give 10,ff,1,. A
			// negative long is written in two's-complement hex, so -1 appears as ffffffffffffffff.
			buff.AppendFormat("{0:x}", this.group_id).Append(',');
			buff.AppendFormat("{0:x}", this.login_id).Append(',');
			buff.AppendFormat("{0:x}", this.bAssignType).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					// Searches s after base.DefaultParse may have advanced it through ref. The
					// index c is therefore relative to what base parsing left, not to the original
					// p.
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// Each ParseLong call advances p past what it read, which is why these blocks must
				// stay in the same order as PackMembers.
				if(!ProtocolBase.ParseLong(ref p, ref this.group_id))
				{
					return false;
				}
			}

	{
				if(!ProtocolBase.ParseLong(ref p, ref this.login_id))
				{
					return false;
				}
			}

	{
				// Reached only if both ids parsed. A failure here still leaves group_id and
				// login_id holding their new values.
				if(!ProtocolBase.ParseByte(ref p, ref this.bAssignType))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Carries a single group_id and is the one-field case of the scheme: the optional tag, the
	/// base fields, then one long.
	/// </summary>
	public class A2M_GroupDisband : ProtocolBase
	{
		public long group_id;
		
		public A2M_GroupDisband()
		{
			this.ID = ProtocolID.A2M_GroupDisband;
		}
		
		
		public static A2M_GroupDisband Load(byte[] d)
		{
			A2M_GroupDisband protocol = new A2M_GroupDisband();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static A2M_GroupDisband Load(string s)
		{
			A2M_GroupDisband protocol = new A2M_GroupDisband();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// The only value after the base fields. UnpackMembers reads it back with Get_int64.
			p.Pack_int64(this.group_id);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.group_id = u.Get_int64();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			// With empty base text, group_id 4096 is written as 1000,.
			buff.AppendFormat("{0:x}", this.group_id).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// A failure here makes the whole parse return false, even though any base text was
				// already consumed from p.
				if(!ProtocolBase.ParseLong(ref p, ref this.group_id))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Has no fields of its own. Its binary form is the optional tag plus whatever the base writes,
	/// and its text form is only the braced base text.
	/// </summary>
	public class C2M_GroupDisband : ProtocolBase
	{
		public C2M_GroupDisband()
		{
			this.ID = ProtocolID.C2M_GroupDisband;
		}
		
		
		public static C2M_GroupDisband Load(byte[] d)
		{
			C2M_GroupDisband protocol = new C2M_GroupDisband();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static C2M_GroupDisband Load(string s)
		{
			C2M_GroupDisband protocol = new C2M_GroupDisband();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			// Nothing follows the base fields, and UnpackMembers likewise reads only base fields.
			base.PackMembers(ref p);
			
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			// With empty base text this returns an empty string, and DefaultParse treats an empty
			// string as success.
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}

			// With no own fields, parsing returns true once the brace handling is done. This
			// happens even if base parsing failed or text remains in p.
			return true;
		}
	}
	/// <summary>
	/// Has the same single group_id layout as A2M_GroupDisband, so the two differ only in their
	/// tag.
	/// </summary>
	public class M2A_GroupDisband : ProtocolBase
	{
		public long group_id;
		
		public M2A_GroupDisband()
		{
			// This tag is the only difference from A2M_GroupDisband. Buffers packed without the
			// tag are identical for the two classes.
			this.ID = ProtocolID.M2A_GroupDisband;
		}
		
		
		public static M2A_GroupDisband Load(byte[] d)
		{
			M2A_GroupDisband protocol = new M2A_GroupDisband();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static M2A_GroupDisband Load(string s)
		{
			M2A_GroupDisband protocol = new M2A_GroupDisband();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// Same position and width as in A2M_GroupDisband, so a buffer without a tag fits
			// either class.
			p.Pack_int64(this.group_id);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.group_id = u.Get_int64();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			buff.AppendFormat("{0:x}", this.group_id).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// The only field, so success here means the whole text was accepted.
				if(!ProtocolBase.ParseLong(ref p, ref this.group_id))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// A third message with the single group_id layout, distinguished from the other two only by
	/// its tag.
	/// </summary>
	public class M2C_GroupDisband : ProtocolBase
	{
		public long group_id;
		
		public M2C_GroupDisband()
		{
			this.ID = ProtocolID.M2C_GroupDisband;
		}
		
		
		public static M2C_GroupDisband Load(byte[] d)
		{
			M2C_GroupDisband protocol = new M2C_GroupDisband();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static M2C_GroupDisband Load(string s)
		{
			M2C_GroupDisband protocol = new M2C_GroupDisband();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// Written after the base fields, as in the other disband messages.
			p.Pack_int64(this.group_id);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.group_id = u.Get_int64();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			// Printed in lowercase hex with a trailing comma. DefaultParse's ParseLong call
			// consumes that same position.
			buff.AppendFormat("{0:x}", this.group_id).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// Returns false if group_id cannot be read from what remains of p.
				if(!ProtocolBase.ParseLong(ref p, ref this.group_id))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Carries one login_id. The layout matches the single-long messages; only the field and the
	/// tag differ.
	/// </summary>
	public class C2M_GroupKick : ProtocolBase
	{
		public long login_id;
		
		public C2M_GroupKick()
		{
			this.ID = ProtocolID.C2M_GroupKick;
		}
		
		
		public static C2M_GroupKick Load(byte[] d)
		{
			C2M_GroupKick protocol = new C2M_GroupKick();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static C2M_GroupKick Load(string s)
		{
			C2M_GroupKick protocol = new C2M_GroupKick();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// The long after the base fields. UnpackMembers must read it with Get_int64 at the
			// same point.
			p.Pack_int64(this.login_id);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.login_id = u.Get_int64();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			// login_id 42 with empty base text is written as 2a,.
			buff.AppendFormat("{0:x}", this.login_id).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// The only field read from p, after any braced base text has been skipped.
				if(!ProtocolBase.ParseLong(ref p, ref this.login_id))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Another message with no fields of its own. Everything it sends comes from the tag and the
	/// base fields.
	/// </summary>
	public class C2M_GroupLeave : ProtocolBase
	{
		public C2M_GroupLeave()
		{
			this.ID = ProtocolID.C2M_GroupLeave;
		}
		
		
		public static C2M_GroupLeave Load(byte[] d)
		{
			C2M_GroupLeave protocol = new C2M_GroupLeave();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static C2M_GroupLeave Load(string s)
		{
			C2M_GroupLeave protocol = new C2M_GroupLeave();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			// No members follow the base. Adding one here requires the same addition in
			// UnpackMembers, DefaultToString and DefaultParse.
			base.PackMembers(ref p);
			
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}

			// Returns true even when base parsing failed, since there are no own fields left to
			// check.
			return true;
		}
	}
	/// <summary>
	/// Carries one login_id under its own tag, laid out the same way as C2M_GroupKick.
	/// </summary>
	public class M2A_GroupLeave : ProtocolBase
	{
		public long login_id;
		
		public M2A_GroupLeave()
		{
			this.ID = ProtocolID.M2A_GroupLeave;
		}
		
		
		public static M2A_GroupLeave Load(byte[] d)
		{
			M2A_GroupLeave protocol = new M2A_GroupLeave();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static M2A_GroupLeave Load(string s)
		{
			M2A_GroupLeave protocol = new M2A_GroupLeave();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// Must stay in step with the Get_int64 call in UnpackMembers.
			p.Pack_int64(this.login_id);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.login_id = u.Get_int64();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			buff.AppendFormat("{0:x}", this.login_id).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// A failure returns false, leaving login_id with whatever the parse left in it.
				if(!ProtocolBase.ParseLong(ref p, ref this.login_id))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Pairs a long lApplyTime with a nested DB_CLIENT_DATA record. The applicant messages below
	/// use this class as a nested member.
	/// </summary>
	public class M2C_GUILDAPPLICANT_DATA : ProtocolBase
	{
		public long lApplyTime;
		public DB_CLIENT_DATA client;
		
		public M2C_GUILDAPPLICANT_DATA()
		{
			this.ID = ProtocolID.M2C_GUILDAPPLICANT_DATA;
		}
		
		
		public static M2C_GUILDAPPLICANT_DATA Load(byte[] d)
		{
			M2C_GUILDAPPLICANT_DATA protocol = new M2C_GUILDAPPLICANT_DATA();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static M2C_GUILDAPPLICANT_DATA Load(string s)
		{
			M2C_GUILDAPPLICANT_DATA protocol = new M2C_GUILDAPPLICANT_DATA();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// lApplyTime comes before the nested record, and UnpackMembers reads them in that
			// order.
			p.Pack_int64(this.lApplyTime);
			// The nested record is packed with false here and unpacked with false in
			// UnpackMembers. The two flags must stay equal so the nested layout lines up.
			p.PackProtocolBase(this.client, false);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.lApplyTime = u.Get_int64();
			// Reads the nested record from the bytes right after lApplyTime, using the same false
			// flag as packing.
			this.client = u.GetProtocolBase<DB_CLIENT_DATA>(false);
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			buff.AppendFormat("{0:x}", this.lApplyTime).Append(',');
			// The record's text is wrapped in braces and followed by a comma, so its inner commas
			// stay inside one outer item. A null client appends nothing between the braces and
			// leaves {},.
			buff.Append('{').Append(this.client).Append("},");
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// lApplyTime is read first because DefaultToString writes it before the braced
				// client record.
				if(!ProtocolBase.ParseLong(ref p, ref this.lApplyTime))
				{
					return false;
				}
			}

	{
				// client is an out argument, so ParseProtocol assigns it on every call that
				// returns, whether parsing succeeds or not.
				if(!ProtocolBase.ParseProtocol<DB_CLIENT_DATA>(ref p, out this.client))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Wraps one M2C_GUILDAPPLICANT_DATA. Its binary form is the optional tag, the base fields,
	/// then the applicant's members, which in turn hold the nested client record.
	/// </summary>
	public class M2C_GuildApplicantAdd : ProtocolBase
	{
		public M2C_GUILDAPPLICANT_DATA applicant;
		
		public M2C_GuildApplicantAdd()
		{
			this.ID = ProtocolID.M2C_GuildApplicantAdd;
		}
		
		
		public static M2C_GuildApplicantAdd Load(byte[] d)
		{
			M2C_GuildApplicantAdd protocol = new M2C_GuildApplicantAdd();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static M2C_GuildApplicantAdd Load(string s)
		{
			M2C_GuildApplicantAdd protocol = new M2C_GuildApplicantAdd();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// Uses the same false flag as GetProtocolBase in UnpackMembers, so the nested
			// applicant lines up on both sides.
			p.PackProtocolBase(this.applicant, false);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			// Reads the whole applicant, including its nested client, from the bytes after the
			// base fields.
			this.applicant = u.GetProtocolBase<M2C_GUILDAPPLICANT_DATA>(false);
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			// The text nests two levels: the applicant goes in braces, and its client record goes
			// in braces inside that.
			buff.Append('{').Append(this.applicant).Append("},");
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// applicant is assigned through out on every call that returns, so a failed parse
				// can replace an applicant that was already set.
				if(!ProtocolBase.ParseProtocol<M2C_GUILDAPPLICANT_DATA>(ref p, out this.applicant))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Pairs a login_id with a list of applicant records packed as one array.
	/// </summary>
	public class A2M_GuildApplicantGet : ProtocolBase
	{
		public long login_id;
		/// <summary>
		/// Starts as an empty array rather than null, so a new message carries zero applicants
		/// until it is filled.
		/// </summary>
		public M2C_GUILDAPPLICANT_DATA[] applicants = new M2C_GUILDAPPLICANT_DATA[0];
		
		public A2M_GuildApplicantGet()
		{
			this.ID = ProtocolID.A2M_GuildApplicantGet;
		}
		
		
		public static A2M_GuildApplicantGet Load(byte[] d)
		{
			A2M_GuildApplicantGet protocol = new A2M_GuildApplicantGet();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static A2M_GuildApplicantGet Load(string s)
		{
			A2M_GuildApplicantGet protocol = new A2M_GuildApplicantGet();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			p.Pack_int64(this.login_id);
			// The array comes after login_id. UnpackMembers reads it back with
			// GetArray_ProtocolBase, so the element type must stay M2C_GUILDAPPLICANT_DATA on both
			// sides.
			p.PackArray(this.applicants);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.login_id = u.Get_int64();
			// Replaces the initial empty array with the records read from u.
			this.applicants = u.GetArray_ProtocolBase<M2C_GUILDAPPLICANT_DATA>();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			buff.AppendFormat("{0:x}", this.login_id).Append(',');
			// ArrayToString turns the whole array into a single item, followed by one comma like
			// the other fields.
			buff.Append(ProtocolBase.ArrayToString(this.applicants)).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				if(!ProtocolBase.ParseLong(ref p, ref this.login_id))
				{
					return false;
				}
			}

	{
				// applicants is an out argument, so ParseArray overwrites it here even when it
				// returns false.
				if(!ProtocolBase.ParseArray<M2C_GUILDAPPLICANT_DATA>(ref p, out this.applicants))
				{
					return false;
				}
			}

			return true;
		}
	}
	/// <summary>
	/// Carries one lGuildID under its own tag, with the same single-long layout as the group
	/// messages.
	/// </summary>
	public class C2M_GuildApplicantGet : ProtocolBase
	{
		public long lGuildID;
		
		public C2M_GuildApplicantGet()
		{
			this.ID = ProtocolID.C2M_GuildApplicantGet;
		}
		
		
		public static C2M_GuildApplicantGet Load(byte[] d)
		{
			C2M_GuildApplicantGet protocol = new C2M_GuildApplicantGet();
			protocol.Unpack(d);
			return protocol;
		}
		
		
		public static C2M_GuildApplicantGet Load(string s)
		{
			C2M_GuildApplicantGet protocol = new C2M_GuildApplicantGet();
			protocol.Parse(s);
			return protocol;
		}
		
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			
			if (packID)
			{
				packer.PackU32((uint)this.ID);
			}
			this.PackMembers(ref packer);
			return packer.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			
			// The only value after the base fields. UnpackMembers reads it at the same position.
			p.Pack_int64(this.lGuildID);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			
			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}
			this.UnpackMembers(ref unpacker);
			return unpacker.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			
			this.lGuildID = u.Get_int64();
		}
		
		public override string DefaultToString()
		{
			StringBuilder buff = ProtocolStringBuilderCache.Acquire(128);
			buff.Append(base.DefaultToString());
			
			if (buff.Length > 0)
			{
				buff.Insert(0, '{').Append("},");
			}
			
			// lGuildID 255 with empty base text is written as ff,.
			buff.AppendFormat("{0:x}", this.lGuildID).Append(',');
			
			return ProtocolStringBuilderCache.GetStringAndRelease(buff);
		}
		
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			
			if (p[0] == '{')
			{
				string s = p.Substring(1);
				if (base.DefaultParse(ref s))
				{
					int c = s.IndexOf("},", System.StringComparison.Ordinal);
					if (c >= 0)
					{
						p = s.Substring(c + 2);
					}
				}
			}
			
	{
				// Success here means the whole message parsed, since lGuildID is the last field.
				if(!ProtocolBase.ParseLong(ref p, ref this.lGuildID))
				{
					return false;
				}
			}

			return true;
		}
	}
}
