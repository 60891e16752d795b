/*
 * Defines network messages that each turn a fixed set of public fields into bytes and back, and
 * into a comma-separated text form and back. A message sets its ID in the constructor, and the
 * static Load overloads build one from bytes or from text. DefaultPack and DefaultUnpack add or
 * read an optional leading ID and then call PackMembers or UnpackMembers. Those methods run the
 * base class first and then the message's own fields, in one fixed order. DefaultToString and
 * DefaultParse follow the same field order for text, with the base part wrapped in braces at the
 * front.
 */
using System;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// Message that carries a single 64-bit value, UniqID. Its binary body is the base members
    /// followed by that one int64.
    /// </summary>
    public class M2C_ReadMail : ProtocolBase
    {	
        /// <summary>
        /// The constructor fixes ID, so a packer that writes the ID prefix always writes this
        /// message's own identifier, even before any field is set.
        /// </summary>
        public M2C_ReadMail()
        {
            ID = ProtocolID.M2C_ReadMail;
        }

        /// <summary>
        /// Builds a fresh instance and hands the bytes to the inherited Unpack, then returns the
        /// instance. Any failure from Unpack passes straight to the caller, and nothing here checks
        /// the result.
        /// </summary>
        public static M2C_ReadMail Load(byte[] d)
        {
            M2C_ReadMail pt = new M2C_ReadMail();
            pt.Unpack(d);
            return pt;
        }

        /// <summary>
        /// Text counterpart of the byte overload: it creates an instance and passes the string to
        /// the inherited Parse, so it expects the layout that DefaultToString produces.
        /// </summary>
        public static M2C_ReadMail Load(string s)
        {
            M2C_ReadMail pt = new M2C_ReadMail();
            pt.Parse(s);
            return pt;
        }
	
		/// <summary>
		/// Sent as a signed int64 in binary and shown in hexadecimal in text form.
		/// </summary>
		public long UniqID;

        /// <summary>
        /// Returns a new buffer holding the message. Pass packID true when the reader must learn
        /// the message type from the bytes, and false when the type is already known from outside.
        /// </summary>
        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            // The ID goes first as an unsigned 32-bit value, so a reader must call DefaultUnpack
            // with unpackID set the same way, or every later field shifts by that width.
            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            // Field bytes follow the optional ID directly; the packer holds all state between
            // these two calls.
            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        /// <summary>
        /// Writes base members first, then UniqID. UnpackMembers reads in exactly this order, so
        /// adding or moving a field here needs the same change there.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
			p.Pack_int64(UniqID);
		}

        /// <summary>
        /// Reads from the start of d. When unpackID is true it replaces ID with the value read,
        /// which can differ from the one the constructor set.
        /// </summary>
        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            // Index is the reader position after the last field, so the return value counts the
            // bytes consumed, including the 4-byte ID when it was read. Trailing bytes in d are
            // not checked.
            return unpack.Index;
        }

        /// <summary>
        /// Mirror of PackMembers: the base part, then one int64. Reading in a different order would
        /// put bytes into the wrong fields without any error.
        /// </summary>
        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
			UniqID = u.Get_int64();
		}

        /// <summary>
        /// Produces "{base},field," text, or only "field," when the base part is empty. Each field
        /// ends with a comma, which DefaultParse depends on to split values.
        /// </summary>
        public override string DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            // Braces are added only when the base wrote something, so a message whose base part is
            // empty has no "{}," prefix, and DefaultParse only looks for a prefix when the text
            // starts with '{'.
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }

			// Hex without a "0x" prefix: UniqID 255 gives "ff,". A negative value prints its
			// two's-complement form, so -1 gives sixteen 'f' characters.
			sb.AppendFormat("{0:x}", UniqID).Append(',');
			// The builder came from ProtocolStringBuilderCache.Acquire and is passed back through
			// this call together with the result, so sb is not touched after this line.
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
        }

		/// <summary>
		/// Reads fields in the same order DefaultToString writes them and returns false at the
		/// first field that fails. Fields parsed before the failure keep their new values.
		/// </summary>
		public override bool DefaultParse(ref string p)
        {
            // Null or empty text counts as success and leaves every field at its current value.
            if (string.IsNullOrEmpty(p))
            {
                return true;
            }

            // A leading brace marks the base part. The base parser gets the text after the brace,
            // and p moves past the closing "}," only when that parse succeeds and the marker is
            // found.
            if (p[0] == '{')
            {
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    // The search runs on uniqueParam after the base parser may have advanced it
                    // through ref. Ordinal comparison matches the two characters exactly, whatever
                    // the culture.
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			// ParseLong takes its value from the front of p, by ref, leaving the rest for any
			// later field.
			if( false == ParseLong( ref p, ref UniqID ) )
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Reply that carries a result code and an amount. Its binary body is the base members, then
	/// one byte, then one int64.
	/// </summary>
	public class M2C_ReceiveReward : ProtocolBase
	{
		/// <summary>
		/// The members take the implicit values 0, 1 and 2 in order, so NONE_ERROR is 0. The type
		/// is a byte so each value fits cResult exactly.
		/// </summary>
		public enum RESULT : byte
		{
			NONE_ERROR,
			ERROR_BAG_FULL,
			ERROR_FOUND_NO_REWARD,
		}
	
        public M2C_ReceiveReward()
        {
            ID = ProtocolID.M2C_ReceiveReward;
        }

        public static M2C_ReceiveReward Load(byte[] d)
        {
            M2C_ReceiveReward pt = new M2C_ReceiveReward();
            pt.Unpack(d);
            return pt;
        }

        public static M2C_ReceiveReward Load(string s)
        {
            M2C_ReceiveReward pt = new M2C_ReceiveReward();
            pt.Parse(s);
            return pt;
        }
	
		/// <summary>
		/// Declared as a plain byte rather than RESULT, so it needs a cast to compare with the
		/// enum, and any byte value can arrive on the wire.
		/// </summary>
		public byte cResult;
		public long lMoney;

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
			// One byte and then eight, in this order. UnpackMembers reads them back in the same
			// sequence.
			p.Pack_byte(cResult);
			p.Pack_int64(lMoney);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
			// The order must match PackMembers: a byte read here, then the int64.
			cResult = u.Get_byte();
			lMoney = u.Get_int64();
		}

        public override string DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }

			// With cResult 2 and lMoney 100 the text part is "2,64,": the byte prints as "2" and
			// 100 prints in hex as "64".
			sb.AppendFormat("{0:x}", cResult).Append(',');
			sb.AppendFormat("{0:x}", lMoney).Append(',');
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			// The byte is parsed before the long, matching the order DefaultToString writes them.
			if( false == ParseByte( ref p, ref cResult ) )
			{
				return false;
			}
			if( false == ParseLong( ref p, ref lMoney ) )
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Client-to-server message holding a 64-bit identifier followed by a one-byte value.
	/// </summary>
	public class C2M_Reconnect : ProtocolBase
	{	
        public C2M_Reconnect()
        {
            ID = ProtocolID.C2M_Reconnect;
        }

        public static C2M_Reconnect Load(byte[] d)
        {
            C2M_Reconnect pt = new C2M_Reconnect();
            pt.Unpack(d);
            return pt;
        }

        public static C2M_Reconnect Load(string s)
        {
            C2M_Reconnect pt = new C2M_Reconnect();
            pt.Parse(s);
            return pt;
        }
	
		/// <summary>
		/// Note the order: the long comes before the byte. This differs from M2C_ReceiveReward, so
		/// the two bodies cannot be read with each other's layout.
		/// </summary>
		public long login_id;
		public byte patch_type;

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
			// Eight bytes, then one byte. UnpackMembers and DefaultParse follow this same order.
			p.Pack_int64(login_id);
			p.Pack_byte(patch_type);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			patch_type = u.Get_byte();
		}

        public override string DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }

			// With login_id 4096 and patch_type 1, this and the next line give "1000,1,".
			sb.AppendFormat("{0:x}", login_id).Append(',');
			sb.AppendFormat("{0:x}", patch_type).Append(',');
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			// Long first, then byte, as DefaultToString writes them.
			if( false == ParseLong( ref p, ref login_id ) )
			{
				return false;
			}
			if( false == ParseByte( ref p, ref patch_type ) )
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Large server reply. It holds a text value, a 64-bit word packing a flag and a 63-bit value,
	/// and seven arrays whose element types come from the Structure namespace. Success and CRC read
	/// and write the two parts of that word.
	/// </summary>
	public class M2C_Reconnect : ProtocolBase
	{	
        public M2C_Reconnect()
        {
            ID = ProtocolID.M2C_Reconnect;
        }

        public static M2C_Reconnect Load(byte[] d)
        {
            M2C_Reconnect pt = new M2C_Reconnect();
            pt.Unpack(d);
            return pt;
        }

        public static M2C_Reconnect Load(string s)
        {
            M2C_Reconnect pt = new M2C_Reconnect();
            pt.Parse(s);
            return pt;
        }
	
		/// <summary>
		/// Starts as an empty string, not null, so a new instance can be packed or printed before
		/// anyone sets it.
		/// </summary>
		public string setting_md5 = string.Empty;
		/// <summary>
		/// Bit 63 is the flag read by Success, and the low 63 bits hold the value read by CRC. Use
		/// those properties to change one part without disturbing the other.
		/// </summary>
		public ulong success1_crc63;
		/// <summary>
		/// Each array field starts as an empty array, so a new instance has no null arrays for
		/// PackArray or ArrayToString.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_CHECKFRIEND_DATA[] new_check_friends = new TELRELIN.Network.Protocols.Structure.DB_CHECKFRIEND_DATA[0];
		public string[] del_friends = new string[0];
		public TELRELIN.Network.Protocols.Structure.DB_MAIL_DATA[] new_mails = new TELRELIN.Network.Protocols.Structure.DB_MAIL_DATA[0];
		public TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA[] new_governments = new TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA[0];
		public TELRELIN.Network.Protocols.Structure.DB_ACTIVITY_DATA[] new_activities = new TELRELIN.Network.Protocols.Structure.DB_ACTIVITY_DATA[0];
		public TELRELIN.Network.Protocols.Structure.DB_ACTIVITYAWARD_DATA[] new_gifts = new TELRELIN.Network.Protocols.Structure.DB_ACTIVITYAWARD_DATA[0];
		public TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_GROUP[] newPoolDraw = new TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_GROUP[0];

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
			// The string and the word come first, then seven arrays in a fixed order.
			// UnpackMembers, DefaultToString and DefaultParse all follow this exact order.
			p.Pack_string(setting_md5);
			p.Pack_uint64(success1_crc63);
			p.PackArray(new_check_friends);
			p.PackArray(del_friends);
			p.PackArray(new_mails);
			p.PackArray(new_governments);
			p.PackArray(new_activities);
			p.PackArray(new_gifts);
			p.PackArray(newPoolDraw);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
			setting_md5 = u.Get_string();
			success1_crc63 = u.Get_uint64();
			// Element types of ProtocolBase-derived structures are read through the generic
			// reader. The string list on the next line and the uint or long lists in other
			// messages use their own typed readers.
			new_check_friends = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_CHECKFRIEND_DATA>();
			del_friends = u.GetArray_string();
			new_mails = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_MAIL_DATA>();
			new_governments = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA>();
			new_activities = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ACTIVITY_DATA>();
			new_gifts = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_ACTIVITYAWARD_DATA>();
			newPoolDraw = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_POOL_DRAW_GROUP>();
		}

        public override string DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }

			// The string goes in as-is, with no hex formatting, unlike the numeric fields.
			sb.Append(setting_md5).Append(',');
			sb.AppendFormat("{0:x}", success1_crc63).Append(',');
			// Each array becomes one text item through ProtocolBase.ArrayToString, and a comma
			// then ends that item, just as for scalar fields.
			sb.Append(ProtocolBase.ArrayToString(new_check_friends)).Append(',');
			sb.Append(ProtocolBase.ArrayToString(del_friends)).Append(',');
			sb.Append(ProtocolBase.ArrayToString(new_mails)).Append(',');
			sb.Append(ProtocolBase.ArrayToString(new_governments)).Append(',');
			sb.Append(ProtocolBase.ArrayToString(new_activities)).Append(',');
			sb.Append(ProtocolBase.ArrayToString(new_gifts)).Append(',');
			sb.Append(ProtocolBase.ArrayToString(newPoolDraw)).Append(',');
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			// The string, the ulong and then the seven arrays are parsed in pack order. Each
			// ParseArray assigns its field through out, so from here on the array fields are set
			// by the parser's own output.
			if( false == ParseString( ref p, ref setting_md5 ) )
			{
				return false;
			}
			if( false == ParseULong( ref p, ref success1_crc63 ) )
			{
				return false;
			}
			if( false == ParseArray( ref p, out new_check_friends ) )
			{
				return false;
			}
			if( false == ParseArray( ref p, out del_friends ) )
			{
				return false;
			}
			if( false == ParseArray( ref p, out new_mails ) )
			{
				return false;
			}
			if( false == ParseArray( ref p, out new_governments ) )
			{
				return false;
			}
			if( false == ParseArray( ref p, out new_activities ) )
			{
				return false;
			}
			if( false == ParseArray( ref p, out new_gifts ) )
			{
				return false;
			}
			if( false == ParseArray( ref p, out newPoolDraw ) )
			{
				return false;
			}
			return true;
		}	
		/// <summary>
		/// True when bit 63 of success1_crc63 is set. Example: 0x8000000000000005 gives Success
		/// true and CRC 5.
		/// </summary>
		public bool Success
		{
			get
	        {	
				return (success1_crc63 & 0x8000000000000000) != 0;
			}
			set
	        {
				// XOR flips bit 63 only when the current state differs from the one asked for, so
				// setting the same value twice changes nothing and the low 63 bits are never
				// touched.
				if ( Success != value )
				{	
					success1_crc63 ^= 0x8000000000000000;
				}
			}
        }

        /// <summary>
        /// The low 63 bits of success1_crc63, with the Success flag masked off.
        /// </summary>
        public ulong CRC
        {
            get
	        {	
				return success1_crc63 & 0x7FFFFFFFFFFFFFFF;
            }
            set
	        {	
				// First keep only bit 63, then OR in the new value with its own bit 63 cleared. A
				// value with its top bit set therefore cannot change Success; 0x8000000000000007
				// stores just 7.
				success1_crc63 &= 0x8000000000000000;
				success1_crc63 |= value & 0x7FFFFFFFFFFFFFFF;
			}
        }
	}
	/// <summary>
	/// Message with no fields of its own. Its binary form is the optional ID and the base members,
	/// and its text form is only the wrapped base part.
	/// </summary>
	public class A2M_ReloadActivity : ProtocolBase
	{	
        public A2M_ReloadActivity()
        {
            ID = ProtocolID.A2M_ReloadActivity;
        }

        public static A2M_ReloadActivity Load(byte[] d)
        {
            A2M_ReloadActivity pt = new A2M_ReloadActivity();
            pt.Unpack(d);
            return pt;
        }

        public static A2M_ReloadActivity Load(string s)
        {
            A2M_ReloadActivity pt = new A2M_ReloadActivity();
            pt.Parse(s);
            return pt;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        /// <summary>
        /// Only the base members are written, so this body is exactly as long as the base part.
        /// </summary>
        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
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
                sb.Insert(0, '{');
                sb.Append("},");
            }

			// With an empty base part the result is an empty string.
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			// No fields of its own to read, so success depends only on reaching this line. Base
			// parse failures above do not change the result.
			return true;
		}
	}
	/// <summary>
	/// Another message with no fields of its own. Its binary and text forms match
	/// A2M_ReloadActivity except for the ID set in the constructor.
	/// </summary>
	public class A2M_ReloadGift : ProtocolBase
	{	
        public A2M_ReloadGift()
        {
            ID = ProtocolID.A2M_ReloadGift;
        }

        public static A2M_ReloadGift Load(byte[] d)
        {
            A2M_ReloadGift pt = new A2M_ReloadGift();
            pt.Unpack(d);
            return pt;
        }

        public static A2M_ReloadGift Load(string s)
        {
            A2M_ReloadGift pt = new A2M_ReloadGift();
            pt.Parse(s);
            return pt;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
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
                sb.Insert(0, '{');
                sb.Append("},");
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			return true;
		}
	}
	/// <summary>
	/// Message with no fields of its own. Only its constructor ID sets it apart from the other
	/// A2M_Reload messages.
	/// </summary>
	public class A2M_ReloadGovernment : ProtocolBase
	{	
        public A2M_ReloadGovernment()
        {
            ID = ProtocolID.A2M_ReloadGovernment;
        }

        public static A2M_ReloadGovernment Load(byte[] d)
        {
            A2M_ReloadGovernment pt = new A2M_ReloadGovernment();
            pt.Unpack(d);
            return pt;
        }

        public static A2M_ReloadGovernment Load(string s)
        {
            A2M_ReloadGovernment pt = new A2M_ReloadGovernment();
            pt.Parse(s);
            return pt;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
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
                sb.Insert(0, '{');
                sb.Append("},");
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			return true;
		}
	}
	/// <summary>
	/// Message with no fields of its own. Its payload is the base part alone, told apart from the
	/// others only by ID.
	/// </summary>
	public class A2M_ReloadSetting : ProtocolBase
	{	
        public A2M_ReloadSetting()
        {
            ID = ProtocolID.A2M_ReloadSetting;
        }

        public static A2M_ReloadSetting Load(byte[] d)
        {
            A2M_ReloadSetting pt = new A2M_ReloadSetting();
            pt.Unpack(d);
            return pt;
        }

        public static A2M_ReloadSetting Load(string s)
        {
            A2M_ReloadSetting pt = new A2M_ReloadSetting();
            pt.Parse(s);
            return pt;
        }

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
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
                sb.Insert(0, '{');
                sb.Append("},");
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			return true;
		}
	}
	/// <summary>
	/// Server reply holding a text value followed by two unsigned 64-bit values, written and read
	/// in that order.
	/// </summary>
	public class M2C_ReloadSetting : ProtocolBase
	{	
        public M2C_ReloadSetting()
        {
            ID = ProtocolID.M2C_ReloadSetting;
        }

        public static M2C_ReloadSetting Load(byte[] d)
        {
            M2C_ReloadSetting pt = new M2C_ReloadSetting();
            pt.Unpack(d);
            return pt;
        }

        public static M2C_ReloadSetting Load(string s)
        {
            M2C_ReloadSetting pt = new M2C_ReloadSetting();
            pt.Parse(s);
            return pt;
        }
	
		public string setting_md5 = string.Empty;
		/// <summary>
		/// Both values are written as uint64 and shown in hex in text form.
		/// </summary>
		public ulong crc_android;
		public ulong crc_iphone;

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
			// The string first, then the two uint64 values in declared order. A reader that swaps
			// them would swap the two values without any error.
			p.Pack_string(setting_md5);
			p.Pack_uint64(crc_android);
			p.Pack_uint64(crc_iphone);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
			setting_md5 = u.Get_string();
			crc_android = u.Get_uint64();
			crc_iphone = u.Get_uint64();
		}

        public override string DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }

			// The string is written raw and the two numbers in hex. For example, 255 and 16 give
			// "ff,10,".
			sb.Append(setting_md5).Append(',');
			sb.AppendFormat("{0:x}", crc_android).Append(',');
			sb.AppendFormat("{0:x}", crc_iphone).Append(',');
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			// The string, then the two ulongs, mirroring the output of DefaultToString.
			if( false == ParseString( ref p, ref setting_md5 ) )
			{
				return false;
			}
			if( false == ParseULong( ref p, ref crc_android ) )
			{
				return false;
			}
			if( false == ParseULong( ref p, ref crc_iphone ) )
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Server message holding one 64-bit identifier followed by a list of unsigned 32-bit values.
	/// </summary>
	public class M2C_RemoveBuff : ProtocolBase
	{	
        public M2C_RemoveBuff()
        {
            ID = ProtocolID.M2C_RemoveBuff;
        }

        public static M2C_RemoveBuff Load(byte[] d)
        {
            M2C_RemoveBuff pt = new M2C_RemoveBuff();
            pt.Unpack(d);
            return pt;
        }

        public static M2C_RemoveBuff Load(string s)
        {
            M2C_RemoveBuff pt = new M2C_RemoveBuff();
            pt.Parse(s);
            return pt;
        }
	
		public long target;
		/// <summary>
		/// Starts empty rather than null. An empty list is still written through PackArray and read
		/// back by GetArray_uint32.
		/// </summary>
		public uint[] buffs = new uint[0];

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
			// The scalar comes before the array, and UnpackMembers reads them in the same order.
			p.Pack_int64(target);
			p.PackArray(buffs);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
			target = u.Get_int64();
			// Replaces the field with the newly read array instead of filling the existing one, so
			// an array held elsewhere keeps its old contents.
			buffs = u.GetArray_uint32();
		}

        public override string DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }

			sb.AppendFormat("{0:x}", target).Append(',');
			// The whole list becomes one text item through ArrayToString and is then followed by a
			// comma.
			sb.Append(ProtocolBase.ArrayToString(buffs)).Append(',');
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			if( false == ParseLong( ref p, ref target ) )
			{
				return false;
			}
			// The array is parsed after the long, matching the text layout.
			if( false == ParseArray( ref p, out buffs ) )
			{
				return false;
			}
			return true;
		}
	}
	/// <summary>
	/// Message holding two 64-bit identifiers followed by a list of 64-bit values.
	/// </summary>
	public class A2M_RemoveChatRoomMember : ProtocolBase
	{	
        public A2M_RemoveChatRoomMember()
        {
            ID = ProtocolID.A2M_RemoveChatRoomMember;
        }

        public static A2M_RemoveChatRoomMember Load(byte[] d)
        {
            A2M_RemoveChatRoomMember pt = new A2M_RemoveChatRoomMember();
            pt.Unpack(d);
            return pt;
        }

        public static A2M_RemoveChatRoomMember Load(string s)
        {
            A2M_RemoveChatRoomMember pt = new A2M_RemoveChatRoomMember();
            pt.Parse(s);
            return pt;
        }
	
		public long lRoomID;
		public long lPlayerID;
		/// <summary>
		/// Starts as an empty array so packing and printing never see null. An incoming message
		/// replaces it with the array that was read.
		/// </summary>
		public long[] lReciverList = new long[0];

        public override byte[] DefaultPack(bool packID)
        {
            BinaryPacker pack = new BinaryPacker();

            if (packID)
            {
                pack.PackU32((uint)ID);
            }

            PackMembers(ref pack);
            return pack.GetBuffer();
        }

        public override void PackMembers(ref BinaryPacker p)
        {
            base.PackMembers(ref p);
			p.Pack_int64(lRoomID);
			p.Pack_int64(lPlayerID);
			// Two int64 values, then the array. DefaultToString and DefaultParse use the same
			// three-part order.
			p.PackArray(lReciverList);
		}

        public override int DefaultUnpack(byte[] d, bool unpackID)
        {
            BinaryUnpacker unpack = new BinaryUnpacker(d);

            if (unpackID)
            {
                ID = (ProtocolID)unpack.GetU32();
            }

            UnpackMembers(ref unpack);

            return unpack.Index;
        }

        public override void UnpackMembers(ref BinaryUnpacker u)
        {
            base.UnpackMembers(ref u);
			lRoomID = u.Get_int64();
			lPlayerID = u.Get_int64();
			// The array is read last because PackMembers writes it last. Its length comes from the
			// data rather than from this class.
			lReciverList = u.GetArray_int64();
		}

        public override string DefaultToString()
        {
            System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
            if (sb.Length > 0)
            {
                sb.Insert(0, '{');
                sb.Append("},");
            }

			sb.AppendFormat("{0:x}", lRoomID).Append(',');
			sb.AppendFormat("{0:x}", lPlayerID).Append(',');
			// With lRoomID 10 and lPlayerID 11 the text starts "a,b,", followed by the
			// ArrayToString form of the list and a final comma.
			sb.Append(ProtocolBase.ArrayToString(lReciverList)).Append(',');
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
                string uniqueParam = p.Substring(1);
                if (base.DefaultParse(ref uniqueParam))
                {
                    int pos = uniqueParam.IndexOf("},", StringComparison.Ordinal);
                    if (pos >= 0)
                    {
                        p = uniqueParam.Substring(pos + 2);
                    }
                }
            }

			if( false == ParseLong( ref p, ref lRoomID ) )
			{
				return false;
			}
			if( false == ParseLong( ref p, ref lPlayerID ) )
			{
				return false;
			}
			// The list is parsed last. A failure here leaves lRoomID and lPlayerID already set
			// from the text.
			if( false == ParseArray( ref p, out lReciverList ) )
			{
				return false;
			}
			return true;
		}
	}
}
