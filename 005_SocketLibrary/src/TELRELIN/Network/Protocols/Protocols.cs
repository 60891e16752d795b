/*
 * Defines request and reply messages that travel between endpoints as binary frames or as
 * comma-separated text, each class holding a few fields on top of ProtocolBase. Every class
 * follows the same pattern. The constructor fixes its ProtocolID. The static Load overloads build
 * an instance and fill it through the inherited Unpack or Parse. The pack and unpack pairs write
 * and read the base members first and then the class's own fields in one fixed order. The text
 * pair does the same, with the base text wrapped in braces ahead of the field values.
 */
using System;
using System.Text;
using TELRELIN.Network;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Request message carrying a single 64-bit login id; its answer in this file is D2A_LoadAward.
	/// </summary>
	public class A2D_LoadAward: ProtocolBase
	{
		/// <summary>
		/// Default is zero until set by the caller, UnpackMembers or DefaultParse.
		/// </summary>
		public long lLogin_id;
		/// <summary>
		/// Setting ID here is what lets DefaultPack(true) write the right message id without the
		/// caller supplying it.
		/// </summary>
		public A2D_LoadAward()
		{
			ID = ProtocolID.A2D_LoadAward; 
		}
		/// <summary>
		/// Returns a new instance filled from the buffer through the inherited Unpack; this method
		/// adds no error check of its own.
		/// </summary>
		public static A2D_LoadAward Load(byte[] d)
		{
			A2D_LoadAward p = new A2D_LoadAward();
			p.Unpack(d);
			return p;
		}
		/// <summary>
		/// Text counterpart of Load(byte[]), filling the instance through the inherited Parse; the
		/// Boolean result of parsing is not passed back to the caller.
		/// </summary>
		public static A2D_LoadAward Load(string s)
		{
			A2D_LoadAward p = new A2D_LoadAward();
			p.Parse(s);
			return p;
		}
		/// <summary>
		/// Builds a fresh buffer: an optional 32-bit message id, then everything PackMembers
		/// writes; packID must match the unpackID the reader will use.
		/// </summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				// The id goes in front of all members, so DefaultUnpack must read it first when
				// unpackID is true.
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		/// <summary>
		/// Base members come first and this class's fields after them; inserting a field anywhere
		/// but at the end of this method changes the layout every reader of this message expects.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(lLogin_id);
		}
		/// <summary>
		/// Reads the layout DefaultPack produced and returns u.Index, the unpacker's position after
		/// the last field read, so a caller can tell how much of d was used.
		/// </summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}
		/// <summary>
		/// Must read the same fields in the same order as PackMembers writes them; the base is read
		/// first for that reason.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			lLogin_id = u.Get_int64();
		}
		/// <summary>
		/// Text form is the base text in braces followed by "}," and then each field followed by a
		/// comma; DefaultParse reads this same shape back.
		/// </summary>
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			// When the base contributes nothing, no braces are written, so the output starts
			// directly with this class's fields.
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// Lowercase hex without prefix: 255 becomes "ff" and -1 becomes "ffffffffffffffff".
			// With an empty base the whole result is "ff,".
			sb.AppendFormat("{0:x}", lLogin_id);
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		/// <summary>
		/// Returns true on success and advances p past what it consumed, so a caller can keep
		/// parsing what follows. Empty or null input counts as success and leaves every field
		/// unchanged.
		/// </summary>
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			// A leading brace marks the base section written by DefaultToString. s1 drops the
			// brace and is handed to the base parser.
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					// Looks for the first "}," in whatever remains of s1 after the base parser
					// ran. p moves on only when the base parse succeeded and the marker was found;
					// otherwise p keeps its leading brace.
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						// For input "{abc},ff," where the base leaves s1 as "abc},ff,", iIndex is
						// 3 and p becomes "ff,".
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// Field parsing starts where the base section ended and stops at the first field that
			// fails.
			if (!ProtocolBase.ParseLong(ref p, ref lLogin_id))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Reply carrying an array of award records. It packs, prints and parses the array with the
	/// generic helpers used for record arrays.
	/// </summary>
	public class D2A_LoadAward: ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array rather than null, so packing or printing a freshly built reply
		/// does not depend on how the helpers treat null.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_AWARD_DATA[] awards = new DB_AWARD_DATA[0];
		public D2A_LoadAward()
		{
			ID = ProtocolID.D2A_LoadAward; 
		}
		public static D2A_LoadAward Load(byte[] d)
		{
			D2A_LoadAward p = new D2A_LoadAward();
			p.Unpack(d);
			return p;
		}
		public static D2A_LoadAward Load(string s)
		{
			D2A_LoadAward p = new D2A_LoadAward();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The whole array goes through PackArray, and GetArray_ProtocolBase reads it back in
			// UnpackMembers.
			p.PackArray(awards);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			// Replaces the field with the newly read array and does not merge with any earlier
			// contents.
			awards = u.GetArray_ProtocolBase<DB_AWARD_DATA>();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// The array text comes from ArrayToString, and ParseArray reads it back in
			// DefaultParse; the two must keep agreeing on that format.
			sb.Append(ProtocolBase.ArrayToString(awards));
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// ParseArray assigns awards through out, so a call that returns false may still have
			// replaced the field.
			if (!ProtocolBase.ParseArray<DB_AWARD_DATA>(ref p, out awards))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Request carrying one 64-bit account id. Its wire and text layouts are the same as the other
	/// single-long requests here, apart from the message id.
	/// </summary>
	public class A2D_LoadCharacterCover: ProtocolBase
	{
		public long AccountID;
		public A2D_LoadCharacterCover()
		{
			ID = ProtocolID.A2D_LoadCharacterCover; 
		}
		public static A2D_LoadCharacterCover Load(byte[] d)
		{
			A2D_LoadCharacterCover p = new A2D_LoadCharacterCover();
			p.Unpack(d);
			return p;
		}
		public static A2D_LoadCharacterCover Load(string s)
		{
			A2D_LoadCharacterCover p = new A2D_LoadCharacterCover();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(AccountID);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			AccountID = u.Get_int64();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// Printed as hex like the other long fields, for example 4096 becomes "1000,".
			sb.AppendFormat("{0:x}", AccountID);
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref AccountID))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Reply carrying one nested cover-data record, embedded without its own message id.
	/// </summary>
	public class D2A_LoadCharacterCover: ProtocolBase
	{
		/// <summary>
		/// Has no initializer, so it stays null until filled by UnpackMembers, DefaultParse or the
		/// caller.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.CharacterCoverData CoverData;
		public D2A_LoadCharacterCover()
		{
			ID = ProtocolID.D2A_LoadCharacterCover; 
		}
		public static D2A_LoadCharacterCover Load(byte[] d)
		{
			D2A_LoadCharacterCover p = new D2A_LoadCharacterCover();
			p.Unpack(d);
			return p;
		}
		public static D2A_LoadCharacterCover Load(string s)
		{
			D2A_LoadCharacterCover p = new D2A_LoadCharacterCover();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Packed with false and read back with false in UnpackMembers. Both sides must pass
			// the same flag so the reader expects the layout the writer produced.
			p.PackProtocolBase(CoverData, false);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			// GetProtocolBase creates the CharacterCoverData instance that replaces the field.
			CoverData = u.GetProtocolBase<CharacterCoverData>(false);
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// The nested record's text is wrapped in its own braces and followed by "},". A null
			// CoverData adds nothing, leaving "{},".
			sb.Append('{');
			sb.Append(CoverData);
			sb.Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// ParseProtocol is the inherited counterpart of the brace-wrapped form written by
			// DefaultToString.
			if (!ParseProtocol<CharacterCoverData>(ref p, out CoverData))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Request with one 64-bit login id, laid out the same way as A2D_LoadAward under a different
	/// message id.
	/// </summary>
	public class A2D_LoadItem: ProtocolBase
	{
		public long login_id;
		public A2D_LoadItem()
		{
			ID = ProtocolID.A2D_LoadItem; 
		}
		public static A2D_LoadItem Load(byte[] d)
		{
			A2D_LoadItem p = new A2D_LoadItem();
			p.Unpack(d);
			return p;
		}
		public static A2D_LoadItem Load(string s)
		{
			A2D_LoadItem p = new A2D_LoadItem();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(login_id);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			// Read after the base members, matching the position PackMembers gives it.
			login_id = u.Get_int64();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.AppendFormat("{0:x}", login_id);
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Reply carrying an array of item records. The array defaults to empty and is replaced as a
	/// whole on unpack or parse.
	/// </summary>
	public class D2A_LoadItem: ProtocolBase
	{
		public TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA[] items = new DB_ITEM_DATA[0];
		public D2A_LoadItem()
		{
			ID = ProtocolID.D2A_LoadItem; 
		}
		public static D2A_LoadItem Load(byte[] d)
		{
			D2A_LoadItem p = new D2A_LoadItem();
			p.Unpack(d);
			return p;
		}
		public static D2A_LoadItem Load(string s)
		{
			D2A_LoadItem p = new D2A_LoadItem();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.PackArray(items);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			// The record type given here must be the one whose packed form PackArray wrote, or the
			// fields will be read out of alignment.
			items = u.GetArray_ProtocolBase<DB_ITEM_DATA>();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.Append(ProtocolBase.ArrayToString(items));
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// Fails the whole parse when the array text cannot be read.
			if (!ProtocolBase.ParseArray<DB_ITEM_DATA>(ref p, out items))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Message with three fields: an array of upgrade records, a money amount and a nested item
	/// message. Their packed order differs from their declaration order.
	/// </summary>
	public class M2C_LoadMagicUpgrades: ProtocolBase
	{
		/// <summary>
		/// Declared first but packed second; the order in PackMembers, not the order of
		/// declarations, decides the layout.
		/// </summary>
		public long lMoney;
		public TELRELIN.Network.Protocols.Structure.DB_MAGIC_UPGRADE_DATA[] MagicUpgrades = new DB_MAGIC_UPGRADE_DATA[0];
		/// <summary>
		/// Starts as a new instance so packing a fresh message has a nested body to write;
		/// unpacking or parsing replaces it.
		/// </summary>
		public M2C_Items M2CItems = new M2C_Items();
		public M2C_LoadMagicUpgrades()
		{
			ID = ProtocolID.M2C_LoadMagicUpgrades; 
		}
		public static M2C_LoadMagicUpgrades Load(byte[] d)
		{
			M2C_LoadMagicUpgrades p = new M2C_LoadMagicUpgrades();
			p.Unpack(d);
			return p;
		}
		public static M2C_LoadMagicUpgrades Load(string s)
		{
			M2C_LoadMagicUpgrades p = new M2C_LoadMagicUpgrades();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		/// <summary>
		/// Wire order: base members, upgrade array, money, then the nested message without an id.
		/// UnpackMembers and both text methods keep the same sequence.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.PackArray(MagicUpgrades);
			p.Pack_int64(lMoney);
			p.PackProtocolBase(M2CItems, false);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}
		/// <summary>
		/// Each read picks up where the previous one stopped, so reordering any of these three
		/// lines shifts every later field.
		/// </summary>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			MagicUpgrades = u.GetArray_ProtocolBase<DB_MAGIC_UPGRADE_DATA>();
			lMoney = u.Get_int64();
			M2CItems = u.GetProtocolBase<M2C_Items>(false);
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.Append(ProtocolBase.ArrayToString(MagicUpgrades));
			sb.Append(',');
			// With lMoney = 1000 this writes "3e8,".
			sb.AppendFormat("{0:x}", lMoney);
			sb.Append(',');
			sb.Append('{');
			// Nested text sits in braces. For an empty array printed as s and lMoney 0, the tail
			// reads s + ",0,{" + nested text + "},".
			sb.Append(M2CItems);
			sb.Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// The three parses run in the printed order, and each one needs the previous one to
			// have moved p past its own text.
			if (!ProtocolBase.ParseArray<DB_MAGIC_UPGRADE_DATA>(ref p, out MagicUpgrades))
				return false;
			if (!ProtocolBase.ParseLong(ref p, ref lMoney))
				return false;
			if (!ParseProtocol<M2C_Items>(ref p, out M2CItems))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Request carrying one receiver string.
	/// </summary>
	public class A2D_LoadMail: ProtocolBase
	{
		/// <summary>
		/// Null by default. Pack_string receives it as is, so a request built without setting it
		/// passes null to the packer.
		/// </summary>
		public string ReceiverID;
		public A2D_LoadMail()
		{
			ID = ProtocolID.A2D_LoadMail; 
		}
		public static A2D_LoadMail Load(byte[] d)
		{
			A2D_LoadMail p = new A2D_LoadMail();
			p.Unpack(d);
			return p;
		}
		public static A2D_LoadMail Load(string s)
		{
			A2D_LoadMail p = new A2D_LoadMail();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_string(ReceiverID);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			ReceiverID = u.Get_string();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// The string is written as is, with no quoting or escaping, before its trailing comma.
			sb.Append(ReceiverID);
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// ParseString fills the field from the text left after the base section.
			if (!ProtocolBase.ParseString(ref p, ref ReceiverID))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Reply carrying an array of mail records. The array starts empty and is replaced as a whole
	/// when read.
	/// </summary>
	public class D2A_LoadMail: ProtocolBase
	{
		public TELRELIN.Network.Protocols.Structure.DB_MAIL_DATA[] mails = new DB_MAIL_DATA[0];
		public D2A_LoadMail()
		{
			ID = ProtocolID.D2A_LoadMail; 
		}
		public static D2A_LoadMail Load(byte[] d)
		{
			D2A_LoadMail p = new D2A_LoadMail();
			p.Unpack(d);
			return p;
		}
		public static D2A_LoadMail Load(string s)
		{
			D2A_LoadMail p = new D2A_LoadMail();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.PackArray(mails);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			// The whole array is read in one call from the unpacker's current position.
			mails = u.GetArray_ProtocolBase<DB_MAIL_DATA>();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.Append(ProtocolBase.ArrayToString(mails));
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			if (!ProtocolBase.ParseArray<DB_MAIL_DATA>(ref p, out mails))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Request with one 64-bit login id, in the same layout as A2D_LoadItem under its own message
	/// id.
	/// </summary>
	public class A2D_LoadPlayer: ProtocolBase
	{
		public long login_id;
		public A2D_LoadPlayer()
		{
			ID = ProtocolID.A2D_LoadPlayer; 
		}
		public static A2D_LoadPlayer Load(byte[] d)
		{
			A2D_LoadPlayer p = new A2D_LoadPlayer();
			p.Unpack(d);
			return p;
		}
		public static A2D_LoadPlayer Load(string s)
		{
			A2D_LoadPlayer p = new A2D_LoadPlayer();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(login_id);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// Hex output: a login id of 10 prints as "a,".
			sb.AppendFormat("{0:x}", login_id);
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Request that looks up players by an account string rather than by a numeric id.
	/// </summary>
	public class A2D_LoadPlayerByAccount: ProtocolBase
	{
		public string pAccount;
		public A2D_LoadPlayerByAccount()
		{
			ID = ProtocolID.A2D_LoadPlayerByAccount; 
		}
		public static A2D_LoadPlayerByAccount Load(byte[] d)
		{
			A2D_LoadPlayerByAccount p = new A2D_LoadPlayerByAccount();
			p.Unpack(d);
			return p;
		}
		public static A2D_LoadPlayerByAccount Load(string s)
		{
			A2D_LoadPlayerByAccount p = new A2D_LoadPlayerByAccount();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The only field after the base members, so nothing else in this message depends on
			// where its encoding ends.
			p.Pack_string(pAccount);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			pAccount = u.Get_string();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.Append(pAccount);
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// Fails when ParseString cannot read the account text.
			if (!ProtocolBase.ParseString(ref p, ref pAccount))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Reply holding a login id followed by an array of player records found for the account.
	/// </summary>
	public class D2A_LoadPlayerByAccount: ProtocolBase
	{
		public long login_id;
		public TELRELIN.Network.Protocols.Structure.PlayerDBData[] foundData = new PlayerDBData[0];
		public D2A_LoadPlayerByAccount()
		{
			ID = ProtocolID.D2A_LoadPlayerByAccount; 
		}
		public static D2A_LoadPlayerByAccount Load(byte[] d)
		{
			D2A_LoadPlayerByAccount p = new D2A_LoadPlayerByAccount();
			p.Unpack(d);
			return p;
		}
		public static D2A_LoadPlayerByAccount Load(string s)
		{
			D2A_LoadPlayerByAccount p = new D2A_LoadPlayerByAccount();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The long comes before the array in every form: packed, unpacked, printed and parsed.
			p.Pack_int64(login_id);
			p.PackArray(foundData);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			// The array is read only after the long, because the unpacker is sequential.
			foundData = u.GetArray_ProtocolBase<PlayerDBData>();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.AppendFormat("{0:x}", login_id);
			sb.Append(',');
			// With login_id 0 and array text s, the output after any base part is "0," + s + ",".
			sb.Append(ProtocolBase.ArrayToString(foundData));
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// A failure on the long stops parsing before the array is touched, so foundData keeps
			// its earlier value.
			if (!ProtocolBase.ParseLong(ref p, ref login_id))
				return false;
			if (!ProtocolBase.ParseArray<PlayerDBData>(ref p, out foundData))
				return false;
			return true;
		}

	}
	/// <summary>
	/// Request that looks up a player by an invite string.
	/// </summary>
	public class A2D_LoadPlayerByInviteID: ProtocolBase
	{
		/// <summary>
		/// Unlike the other string fields here it starts as the empty string, so a request sent
		/// without setting it packs "" rather than null.
		/// </summary>
		public string pInvite = String.Empty;
		public A2D_LoadPlayerByInviteID()
		{
			ID = ProtocolID.A2D_LoadPlayerByInviteID; 
		}
		public static A2D_LoadPlayerByInviteID Load(byte[] d)
		{
			A2D_LoadPlayerByInviteID p = new A2D_LoadPlayerByInviteID();
			p.Unpack(d);
			return p;
		}
		public static A2D_LoadPlayerByInviteID Load(string s)
		{
			A2D_LoadPlayerByInviteID p = new A2D_LoadPlayerByInviteID();
			p.Parse(s);
			return p;
		}
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			if (packID)
			{
				p.PackU32((UInt32)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_string(pInvite);
		}
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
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
			pInvite = u.Get_string();
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append (base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			sb.Append(pInvite);
			sb.Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease (sb);
		}
		public override bool DefaultParse(ref string p)
		{
			if(string.IsNullOrEmpty(p))
			{
				return true;
			}
			if(p[0]=='{')
			{
				string s1=p.Substring(1);
				if(base.DefaultParse(ref s1))
				{
					int iIndex=s1.IndexOf("},", StringComparison.Ordinal);
					if(iIndex>=0)
					{
						p=s1.Substring(iIndex+2);
					}
				}
			}
			// When the input string is empty, DefaultParse returns before reaching here and
			// pInvite keeps its current value.
			if (!ProtocolBase.ParseString(ref p, ref pInvite))
				return false;
			return true;
		}

	}
}
