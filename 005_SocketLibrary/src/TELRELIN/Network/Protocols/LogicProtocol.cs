/*
 * Defines message types that each stamp their own protocol ID in the constructor and convert their
 * fields to and from a binary buffer and a comma-terminated text form. The binary path runs
 * DefaultPack, which writes an optional U32 ID and then PackMembers with base fields before the
 * type's own fields; DefaultUnpack mirrors this through GetU32 and UnpackMembers, so each pair of
 * member lists must stay in the same order. The text path wraps any base text in "{...}," and
 * writes longs in hex, and DefaultParse reads the pieces back in that same order. The static Load
 * overloads create a fresh instance and pass it to Unpack or Parse.
 */
namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Carries two 64-bit values, MonsterId and Money, after whatever fields ProtocolBase
	/// contributes.
	/// </summary>
	public class M2C_KillMobMoney : ProtocolBase
	{
		public long MonsterId;
		public long Money;
		public M2C_KillMobMoney()
		{
			// Every instance, including those built by Load, starts with this type's ID;
			// DefaultUnpack with unpackID true replaces it with whatever ID the buffer holds.
			ID = ProtocolID.M2C_KillMobMoney;
		}
		/// <summary>
		/// Builds an empty message and hands the bytes to the inherited Unpack, so the result has
		/// whatever state Unpack leaves after reading d.
		/// </summary>
		public static M2C_KillMobMoney Load(byte[] d)
		{
			M2C_KillMobMoney msg = new M2C_KillMobMoney();
			msg.Unpack(d);
			return msg;
		}
		/// <summary>
		/// Text counterpart of the byte overload; the string goes to the inherited Parse rather
		/// than straight to DefaultParse.
		/// </summary>
		public static M2C_KillMobMoney Load(string s)
		{
			M2C_KillMobMoney msg = new M2C_KillMobMoney();
			msg.Parse(s);
			return msg;
		}
		/// <summary>
		/// packID decides whether the buffer is self-describing. Without the ID prefix, the reader
		/// must already know the message type and call DefaultUnpack with unpackID false.
		/// </summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker packer = new BinaryPacker();
			if (packID)
			{
				// The ID is written as an unsigned 32-bit value ahead of every member. A reader
				// whose unpackID flag does not match this choice reads every later field at the
				// wrong offset.
				packer.PackU32((uint)ID);
			}
			PackMembers(ref packer);
			return packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			// Base fields go first, and UnpackMembers reads them first too; reordering either list
			// breaks the match between writer and reader.
			base.PackMembers(ref p);
			p.Pack_int64(MonsterId);
			p.Pack_int64(Money);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker unpacker = new BinaryUnpacker(d);
			if (unpackID)
			{
				// The raw U32 is cast to ProtocolID with no comparison against this type's ID, so
				// a buffer for another message still decodes here.
				ID = (ProtocolID)unpacker.GetU32();
			}
			UnpackMembers(ref unpacker);
			// Returns the unpacker's Index once all fields are read, which lets the caller see how
			// much of d this message used.
			return unpacker.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			MonsterId = u.Get_int64();
			Money = u.Get_int64();
		}
		public override string DefaultToString()
		{
			// The builder is borrowed from a shared cache with a starting capacity of 128 and is
			// seeded with the base class's text.
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				// Base text is bracketed only when it exists. An empty base gives no braces at
				// all, which is why DefaultParse treats the leading '{' as optional.
				sb.Insert(0, '{').Append("},");
			}
			// Longs are formatted as lowercase hex with a trailing comma. With an empty base,
			// MonsterId 255 and Money 16 give "ff,10,", and -1 prints as sixteen 'f' characters
			// because the two's-complement bits are shown.
			sb.AppendFormat("{0:x}", MonsterId).Append(',');
			sb.AppendFormat("{0:x}", Money).Append(',');
			// Returns the text and gives the builder back to the cache, so sb must not be used
			// after this call.
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			// Null or empty input counts as success and leaves every field at its current value.
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			// A leading '{' marks base-class text. The base parses a copy with the brace removed,
			// so p is untouched while it runs.
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					// Skips past the first "}," with an ordinal search. For "{X},ff,10,", rest is
					// "X},ff,10,", i is 1 and p becomes "ff,10,". If the base parse fails or the
					// marker is missing, p keeps its leading '{'.
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// Fields are read in the order DefaultToString writes them. The first failure returns
			// false at once, so fields parsed before it keep their new values and later ones keep
			// their old values.
			if (!ProtocolBase.ParseLong(ref p, ref MonsterId))
			{
				return false;
			}
			if (!ProtocolBase.ParseLong(ref p, ref Money))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries a single 64-bit login_id after the base fields.
	/// </summary>
	public class C2M_LeaderChange : ProtocolBase
	{
		public long login_id;
		public C2M_LeaderChange()
		{
			ID = ProtocolID.C2M_LeaderChange;
		}
		public static C2M_LeaderChange Load(byte[] d)
		{
			C2M_LeaderChange msg = new C2M_LeaderChange();
			msg.Unpack(d);
			return msg;
		}
		public static C2M_LeaderChange Load(string s)
		{
			C2M_LeaderChange msg = new C2M_LeaderChange();
			msg.Parse(s);
			return msg;
		}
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
			// login_id is the only field of this type on the wire, so packer and unpacker each
			// handle exactly one int64 beyond the base fields.
			p.Pack_int64(login_id);
		}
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
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Same hex format as the other longs. A login_id of 4096 with no base text becomes
			// "1000,".
			sb.AppendFormat("{0:x}", login_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// The single ParseLong must match the single hex field written by DefaultToString.
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries group_id and then login_id, both 64-bit, in that order on the wire and in text.
	/// </summary>
	public class M2A_LeaderChange : ProtocolBase
	{
		public long group_id;
		public long login_id;
		public M2A_LeaderChange()
		{
			ID = ProtocolID.M2A_LeaderChange;
		}
		public static M2A_LeaderChange Load(byte[] d)
		{
			M2A_LeaderChange msg = new M2A_LeaderChange();
			msg.Unpack(d);
			return msg;
		}
		public static M2A_LeaderChange Load(string s)
		{
			M2A_LeaderChange msg = new M2A_LeaderChange();
			msg.Parse(s);
			return msg;
		}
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
			// group_id precedes login_id, and UnpackMembers and DefaultParse read them in that
			// same order.
			p.Pack_int64(group_id);
			p.Pack_int64(login_id);
		}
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
			group_id = u.Get_int64();
			login_id = u.Get_int64();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// With no base text, group_id 10 and login_id 11 give "a,b,".
			sb.AppendFormat("{0:x}", group_id).Append(',');
			sb.AppendFormat("{0:x}", login_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// On failure the method returns before login_id is read, so login_id keeps its
			// previous value.
			if (!ProtocolBase.ParseLong(ref p, ref group_id))
			{
				return false;
			}
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries one string, sLinkAuthId, after the base fields.
	/// </summary>
	public class A2C_LinkAuthId : ProtocolBase
	{
		/// <summary>
		/// Starts as string.Empty rather than null, so a fresh message packs and prints without
		/// first being filled.
		/// </summary>
		public string sLinkAuthId = string.Empty;
		public A2C_LinkAuthId()
		{
			ID = ProtocolID.A2C_LinkAuthId;
		}
		public static A2C_LinkAuthId Load(byte[] d)
		{
			A2C_LinkAuthId msg = new A2C_LinkAuthId();
			msg.Unpack(d);
			return msg;
		}
		public static A2C_LinkAuthId Load(string s)
		{
			A2C_LinkAuthId msg = new A2C_LinkAuthId();
			msg.Parse(s);
			return msg;
		}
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
			// Pack_string and Get_string must stay paired so that the string's encoded form is
			// read back the same way it was written.
			p.Pack_string(sLinkAuthId);
		}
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
			sLinkAuthId = u.Get_string();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Strings are appended as they are, not hex-formatted. An id "abc" with no base text
			// yields "abc,".
			sb.Append(sLinkAuthId).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// ParseString takes p by ref, so it both fills the field and moves p forward for any
			// later fields.
			if (!ProtocolBase.ParseString(ref p, ref sLinkAuthId))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries one string, sLinkAuthToken; its layout matches A2C_LinkAuthId except for the ID and
	/// field name.
	/// </summary>
	public class C2A_LinkAuthToken : ProtocolBase
	{
		/// <summary>
		/// Defaults to string.Empty, so packing or printing a fresh message has a string to write.
		/// </summary>
		public string sLinkAuthToken = string.Empty;
		public C2A_LinkAuthToken()
		{
			ID = ProtocolID.C2A_LinkAuthToken;
		}
		public static C2A_LinkAuthToken Load(byte[] d)
		{
			C2A_LinkAuthToken msg = new C2A_LinkAuthToken();
			msg.Unpack(d);
			return msg;
		}
		public static C2A_LinkAuthToken Load(string s)
		{
			C2A_LinkAuthToken msg = new C2A_LinkAuthToken();
			msg.Parse(s);
			return msg;
		}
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
			// The token is the only member this type adds to the buffer after the base fields.
			p.Pack_string(sLinkAuthToken);
		}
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
			sLinkAuthToken = u.Get_string();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// The token text is appended as is, followed by the field-terminating comma.
			sb.Append(sLinkAuthToken).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// Reads the token back from the text that DefaultToString wrote.
			if (!ProtocolBase.ParseString(ref p, ref sLinkAuthToken))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries sProductID, sOrderID and an array of DB_POINT_DATA, in that order on the wire and in
	/// text.
	/// </summary>
	public class M2C_LinkPurchaseBuyEnd : ProtocolBase
	{
		public string sProductID;
		public string sOrderID;
		/// <summary>
		/// The array starts empty rather than null, so PackArray and ArrayToString get an array on
		/// a fresh message.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_POINT_DATA[] points = new TELRELIN.Network.Protocols.Structure.DB_POINT_DATA[0];
		public M2C_LinkPurchaseBuyEnd()
		{
			ID = ProtocolID.M2C_LinkPurchaseBuyEnd;
		}
		public static M2C_LinkPurchaseBuyEnd Load(byte[] d)
		{
			M2C_LinkPurchaseBuyEnd msg = new M2C_LinkPurchaseBuyEnd();
			msg.Unpack(d);
			return msg;
		}
		public static M2C_LinkPurchaseBuyEnd Load(string s)
		{
			M2C_LinkPurchaseBuyEnd msg = new M2C_LinkPurchaseBuyEnd();
			msg.Parse(s);
			return msg;
		}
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
			p.Pack_string(sProductID);
			p.Pack_string(sOrderID);
			// The array is packed last, after both strings; UnpackMembers has to read the strings
			// before GetArray_ProtocolBase.
			p.PackArray(points);
		}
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
			sProductID = u.Get_string();
			sOrderID = u.Get_string();
			// Replaces the field with a new array from the unpacker rather than filling the
			// existing one.
			points = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_POINT_DATA>();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(sProductID).Append(',');
			sb.Append(sOrderID).Append(',');
			// ArrayToString produces the array's text form, and the trailing comma separates it
			// like any scalar field.
			sb.Append(ProtocolBase.ArrayToString(points)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			if (!ProtocolBase.ParseString(ref p, ref sProductID))
			{
				return false;
			}
			if (!ProtocolBase.ParseString(ref p, ref sOrderID))
			{
				return false;
			}
			// Because ParseArray assigns points through an out parameter, the field is overwritten
			// even when the call returns false.
			if (!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_POINT_DATA>(ref p, out points))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Adds no fields of its own, so its binary and text forms contain only the optional ID and the
	/// base members.
	/// </summary>
	public class C2M_LinkPurchaseBuyStart : ProtocolBase
	{
		public C2M_LinkPurchaseBuyStart()
		{
			ID = ProtocolID.C2M_LinkPurchaseBuyStart;
		}
		public static C2M_LinkPurchaseBuyStart Load(byte[] d)
		{
			C2M_LinkPurchaseBuyStart msg = new C2M_LinkPurchaseBuyStart();
			msg.Unpack(d);
			return msg;
		}
		public static C2M_LinkPurchaseBuyStart Load(string s)
		{
			C2M_LinkPurchaseBuyStart msg = new C2M_LinkPurchaseBuyStart();
			msg.Parse(s);
			return msg;
		}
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
			// Only the base class contributes members, so this override and UnpackMembers stay
			// symmetric without further calls.
			base.PackMembers(ref p);
		}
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
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				// With no fields of its own, the text is either empty or just the bracketed base
				// text followed by "},".
				sb.Insert(0, '{').Append("},");
			}
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// Returns true even when the base parse fails, since no fields of this type remain to
			// read.
			return true;
		}
	}
	/// <summary>
	/// Mirrors C2M_LinkPurchaseBuyStart with its own ID and no added fields.
	/// </summary>
	public class M2C_LinkPurchaseBuyStart : ProtocolBase
	{
		public M2C_LinkPurchaseBuyStart()
		{
			ID = ProtocolID.M2C_LinkPurchaseBuyStart;
		}
		public static M2C_LinkPurchaseBuyStart Load(byte[] d)
		{
			M2C_LinkPurchaseBuyStart msg = new M2C_LinkPurchaseBuyStart();
			msg.Unpack(d);
			return msg;
		}
		public static M2C_LinkPurchaseBuyStart Load(string s)
		{
			M2C_LinkPurchaseBuyStart msg = new M2C_LinkPurchaseBuyStart();
			msg.Parse(s);
			return msg;
		}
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
			// The buffer holds nothing from this type beyond what the base class writes.
			base.PackMembers(ref p);
		}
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
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// The result is empty whenever the base class produces no text.
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// Succeeds regardless of what follows the base text, because nothing further is
			// parsed.
			return true;
		}
	}
	/// <summary>
	/// Carries one array of DB_ACHIEVE_DATA as its only field.
	/// </summary>
	public class M2C_LoadAchieve : ProtocolBase
	{
		/// <summary>
		/// An empty array by default, so packing a fresh message writes an empty array.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_ACHIEVE_DATA[] Datas = new TELRELIN.Network.Protocols.Structure.DB_ACHIEVE_DATA[0];
		public M2C_LoadAchieve()
		{
			ID = ProtocolID.M2C_LoadAchieve;
		}
		public static M2C_LoadAchieve Load(byte[] d)
		{
			M2C_LoadAchieve msg = new M2C_LoadAchieve();
			msg.Unpack(d);
			return msg;
		}
		public static M2C_LoadAchieve Load(string s)
		{
			M2C_LoadAchieve msg = new M2C_LoadAchieve();
			msg.Parse(s);
			return msg;
		}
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
			p.PackArray(Datas);
		}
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
			// The array is replaced with a new one built element by element from the buffer.
			Datas = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ACHIEVE_DATA>();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(ProtocolBase.ArrayToString(Datas)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// The out parameter means Datas is reassigned by this call whether parsing succeeds or
			// fails.
			if (!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_ACHIEVE_DATA>(ref p, out Datas))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries one 64-bit lLogin_id; its layout is the same as C2M_LeaderChange apart from the ID.
	/// </summary>
	public class A2D_LoadActivityLog : ProtocolBase
	{
		public long lLogin_id;
		public A2D_LoadActivityLog()
		{
			ID = ProtocolID.A2D_LoadActivityLog;
		}
		public static A2D_LoadActivityLog Load(byte[] d)
		{
			A2D_LoadActivityLog msg = new A2D_LoadActivityLog();
			msg.Unpack(d);
			return msg;
		}
		public static A2D_LoadActivityLog Load(string s)
		{
			A2D_LoadActivityLog msg = new A2D_LoadActivityLog();
			msg.Parse(s);
			return msg;
		}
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
			// The only member this type adds to the buffer, written after the base fields.
			p.Pack_int64(lLogin_id);
		}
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
			lLogin_id = u.Get_int64();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// The value is written as hex, so 255 becomes "ff,".
			sb.AppendFormat("{0:x}", lLogin_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// Reads the one hex field produced by DefaultToString.
			if (!ProtocolBase.ParseLong(ref p, ref lLogin_id))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries an array of DB_ACTIVITYLOG_DATA as its only field.
	/// </summary>
	public class D2A_LoadActivityLog : ProtocolBase
	{
		/// <summary>
		/// Defaults to an empty array, so packing or printing a fresh message writes an empty
		/// array.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_ACTIVITYLOG_DATA[] logs = new TELRELIN.Network.Protocols.Structure.DB_ACTIVITYLOG_DATA[0];
		public D2A_LoadActivityLog()
		{
			ID = ProtocolID.D2A_LoadActivityLog;
		}
		public static D2A_LoadActivityLog Load(byte[] d)
		{
			D2A_LoadActivityLog msg = new D2A_LoadActivityLog();
			msg.Unpack(d);
			return msg;
		}
		public static D2A_LoadActivityLog Load(string s)
		{
			D2A_LoadActivityLog msg = new D2A_LoadActivityLog();
			msg.Parse(s);
			return msg;
		}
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
			p.PackArray(logs);
		}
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
			// Unpacks the array after the base fields, matching where PackArray wrote it.
			logs = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ACTIVITYLOG_DATA>();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(ProtocolBase.ArrayToString(logs)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// Assigns logs through out, so a failed parse still replaces the existing array.
			if (!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_ACTIVITYLOG_DATA>(ref p, out logs))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries one 64-bit lLogin_id, laid out like A2D_LoadActivityLog but under its own ID.
	/// </summary>
	public class A2D_LoadActivitySoloAward : ProtocolBase
	{
		public long lLogin_id;
		public A2D_LoadActivitySoloAward()
		{
			ID = ProtocolID.A2D_LoadActivitySoloAward;
		}
		public static A2D_LoadActivitySoloAward Load(byte[] d)
		{
			A2D_LoadActivitySoloAward msg = new A2D_LoadActivitySoloAward();
			msg.Unpack(d);
			return msg;
		}
		public static A2D_LoadActivitySoloAward Load(string s)
		{
			A2D_LoadActivitySoloAward msg = new A2D_LoadActivitySoloAward();
			msg.Parse(s);
			return msg;
		}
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
			// Packs the same single int64 that UnpackMembers reads back.
			p.Pack_int64(lLogin_id);
		}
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
			lLogin_id = u.Get_int64();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Formats lLogin_id as lowercase hex with a trailing comma.
			sb.AppendFormat("{0:x}", lLogin_id).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// On failure lLogin_id keeps whatever value it held before the call.
			if (!ProtocolBase.ParseLong(ref p, ref lLogin_id))
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Carries an array of DB_ACTIVITYAWARD_DATA as its only field.
	/// </summary>
	public class D2A_LoadActivitySoloAward : ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array so that a fresh message has an array to pack or print.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_ACTIVITYAWARD_DATA[] awards = new TELRELIN.Network.Protocols.Structure.DB_ACTIVITYAWARD_DATA[0];
		public D2A_LoadActivitySoloAward()
		{
			ID = ProtocolID.D2A_LoadActivitySoloAward;
		}
		public static D2A_LoadActivitySoloAward Load(byte[] d)
		{
			D2A_LoadActivitySoloAward msg = new D2A_LoadActivitySoloAward();
			msg.Unpack(d);
			return msg;
		}
		public static D2A_LoadActivitySoloAward Load(string s)
		{
			D2A_LoadActivitySoloAward msg = new D2A_LoadActivitySoloAward();
			msg.Parse(s);
			return msg;
		}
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
			p.PackArray(awards);
		}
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
			// Replaces awards with the array decoded after the base fields.
			awards = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ACTIVITYAWARD_DATA>();
		}
		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(ProtocolBase.ArrayToString(awards)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				string rest = p.Substring(1);
				if (base.DefaultParse(ref rest))
				{
					int i = rest.IndexOf("},", System.StringComparison.Ordinal);
					if (i >= 0)
					{
						p = rest.Substring(i + 2);
					}
				}
			}
			// ParseArray assigns awards through out, so the field changes even when the method
			// returns false.
			if (!ProtocolBase.ParseArray<TELRELIN.Network.Protocols.Structure.DB_ACTIVITYAWARD_DATA>(ref p, out awards))
			{
				return false;
			}
			return true;
		}
	}
}
