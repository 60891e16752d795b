// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// This attribute produces a compiler warning wherever the class is referenced, without
	/// changing how it packs or parses.
	/// </summary>
	[System.Obsolete("XQZ 2016OCT06 Obsolete Protocol")]
	public class M2C_UpdateFriendNumber : ProtocolBase
	{
		/// <summary>
		/// A signed 64-bit field that follows the base members in the binary form and is printed in
		/// hexadecimal in the text form.
		/// </summary>
		public Int64 lFriendNumber;
		public M2C_UpdateFriendNumber()
		{
			// Assigned here, so the ID is already set on the object that either Load overload
			// returns.
			ID = ProtocolID.M2C_UpdateFriendNumber;
		}

		static public M2C_UpdateFriendNumber Load(System.Byte[] d)
		{
			var ret = new M2C_UpdateFriendNumber();
			ret.Unpack(d);
			return ret;
		}

		static public M2C_UpdateFriendNumber Load(string s)
		{
			var ret = new M2C_UpdateFriendNumber();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// The ID precedes the members only when packID is true; the flag given to
				// DefaultUnpack must match, or the 64-bit value is read from shifted bytes.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The position matches the Get_int64 call in UnpackMembers.
			p.Pack_int64(lFriendNumber);
		}

		public override Int32 DefaultUnpack(Byte[] d, bool unpackID)
		{
			// Skip deserialize protocol ID if needed.

			var unpacker = new BinaryUnpacker(d);

			if (unpackID)
			{
				this.ID = (ProtocolID)unpacker.GetU32();
			}

			this.UnpackMembers(ref unpacker);
			// Returns the Index the unpacker reached after lFriendNumber.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			lFriendNumber = u.Get_int64();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// Prints as hex, so 16 is written as "10," and a negative value appears as its full
			// 16-digit two's-complement form.
			sb.AppendFormat("{0:x}", lFriendNumber).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// Null or empty input returns true with the field left unchanged.
				return true;
			}

			if(p[0] == '{')
			{
				string tmp = p.Substring(1);
				if(base.DefaultParse(ref tmp))
				{
					int iEnd = tmp.IndexOf("},", StringComparison.Ordinal);
					if( iEnd >= 0 )
					{
						// After a successful base parse, p drops everything up to and including
						// the first "},".
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			// If ParseLong fails, the method returns false.
			if(!ParseLong(ref p, ref lFriendNumber)) return false;
			return true;
		}


	} // class M2C_UpdateFriendNumber
} // namespace TELRELIN.Network.Protocols
