/*
 * Two hotkey messages, C2M_SetHotkey and M2C_SetHotkey, carry the same pair of DB_HOTKEY_DATA
 * lists and differ only in the ProtocolID their constructors set. Each converts to and from a
 * binary buffer: PackMembers and UnpackMembers handle the base members first and then
 * Set1HotkeyList and Set2HotkeyList, in that fixed order. Each also has a comma-separated text
 * form, built by DefaultToString and read back by DefaultParse in the same field order. The Load
 * overloads create a fresh instance and fill it from bytes through Unpack or from text through
 * Parse.
 */
namespace TELRELIN.Network.Protocols
{
	using System;
	
	public class C2M_SetHotkey : ProtocolBase
	{
		/// <summary>
		/// Both lists start as empty arrays rather than null, so a freshly constructed message
		/// holds two empty lists.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[] Set1HotkeyList = new TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[0];
		public TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[] Set2HotkeyList = new TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[0];
		
		public C2M_SetHotkey()
		{
			this.ID = ProtocolID.C2M_SetHotkey;
		}
		
		/// <summary>
		/// Creates a new message, fills it through Unpack and returns it; the constructor's ID
		/// stays unless the unpack path reads one from d.
		/// </summary>
		public static C2M_SetHotkey Load(byte[] d)
		{
			C2M_SetHotkey protocol = new C2M_SetHotkey();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static C2M_SetHotkey Load(string s)
		{
			C2M_SetHotkey protocol = new C2M_SetHotkey();
			protocol.Parse(s);
			return protocol;
		}
		
		/// <summary>
		/// The 32-bit ID is written first only when packID is true. A buffer packed without it must
		/// be unpacked with unpackID false, or DefaultUnpack reads the first member bytes as the
		/// ID.
		/// </summary>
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
			// Set1 is written before Set2 and UnpackMembers reads them in that order; since both
			// have the same element type, swapping either side would silently swap the lists on
			// arrival.
			p.PackArray(this.Set1HotkeyList);
			p.PackArray(this.Set2HotkeyList);
		}
		
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker u = new BinaryUnpacker(d);
			if (unpackID)
			{
				// The cast to ProtocolID keeps whatever number was read, even one with no named
				// member, and it replaces the ID set by the constructor.
				this.ID = (ProtocolID)u.GetU32();
			}
			this.UnpackMembers(ref u);
			// Index is the unpacker's position after the last field, which tells the caller how
			// far into d this message ran.
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			this.Set1HotkeyList = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>();
			this.Set2HotkeyList = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				// Non-empty base text is wrapped as '{base},'. For base text 'x' the output starts
				// '{x},', and each list then follows with its own trailing comma.
				ret.Insert(0,'{').Append("},");
			}
			ret.Append(ArrayToString(this.Set1HotkeyList)).Append(',');
			ret.Append(ArrayToString(this.Set2HotkeyList)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(ret);
		}
		
		public override bool DefaultParse(ref string p)
		{
			// Null or empty text counts as success and leaves both lists as they were.
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}
			if (p[0] == '{')
			{
				// The base part is parsed from the text after '{'. Only when that parse succeeds
				// and a '},' follows is p moved past it; otherwise p still starts at '{' when the
				// list parsers see it.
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
			// The list is passed as an out argument, so ParseArray assigns the field even when it
			// returns false. A failure on Set2 therefore still leaves Set1 replaced.
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>(ref p,out this.Set1HotkeyList))
			{
				return false;
			}
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>(ref p,out this.Set2HotkeyList))
			{
				return false;
			}
			return true; 
		}
	}
	
	
	/// <summary>
	/// Uses the same binary and text layout as C2M_SetHotkey, with the same two DB_HOTKEY_DATA
	/// lists in the same order; only the ID set in the constructor differs.
	/// </summary>
	public class M2C_SetHotkey : ProtocolBase
	{
		public TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[] Set1HotkeyList = new TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[0];
		public TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[] Set2HotkeyList = new TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA[0];
		
		public M2C_SetHotkey()
		{
			this.ID = ProtocolID.M2C_SetHotkey;
		}
		
		public static M2C_SetHotkey Load(byte[] d)
		{
			M2C_SetHotkey protocol = new M2C_SetHotkey();
			protocol.Unpack(d);
			return protocol;
		}
				
		public static M2C_SetHotkey Load(string s)
		{
			M2C_SetHotkey protocol = new M2C_SetHotkey();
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
			p.PackArray(this.Set1HotkeyList);
			p.PackArray(this.Set2HotkeyList);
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
			// Each list is read as DB_HOTKEY_DATA structures through GetArray_ProtocolBase,
			// matching the PackArray calls in PackMembers.
			this.Set1HotkeyList = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>();
			this.Set2HotkeyList = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>();
		}
		
		public override string DefaultToString()
		{
			System.Text.StringBuilder ret = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (ret.Length > 0)
			{
				ret.Insert(0,'{').Append("},");
			}
			ret.Append(ArrayToString(this.Set1HotkeyList)).Append(',');
			ret.Append(ArrayToString(this.Set2HotkeyList)).Append(',');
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
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>(ref p,out this.Set1HotkeyList))
			{
				return false;
			}
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_HOTKEY_DATA>(ref p,out this.Set2HotkeyList))
			{
				return false;
			}
			return true; 
		}
	}
}
