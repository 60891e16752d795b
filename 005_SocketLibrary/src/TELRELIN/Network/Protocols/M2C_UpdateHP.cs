// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Message carrying a 64-bit target followed by two signed 32-bit values, hp and max_hp, in the
	/// same order in the binary and text forms.
	/// </summary>
	public class M2C_UpdateHP : ProtocolBase
	{
		public Int64 target;
		/// <summary>
		/// Signed 32-bit, so a negative value survives a round trip through both the binary and the
		/// hex text form.
		/// </summary>
		public Int32 hp;
		public Int32 max_hp;
		public M2C_UpdateHP()
		{
			// The ID is set in the constructor, so objects returned by Load start with it.
			ID = ProtocolID.M2C_UpdateHP;
		}

		static public M2C_UpdateHP Load(System.Byte[] d)
		{
			var ret = new M2C_UpdateHP();
			ret.Unpack(d);
			return ret;
		}

		static public M2C_UpdateHP Load(string s)
		{
			var ret = new M2C_UpdateHP();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// The 32-bit ID is written first only for a true packID; DefaultUnpack must be
				// told the same through unpackID.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Eight bytes of target come before four bytes of hp and four of max_hp; UnpackMembers
			// reads them in exactly this order.
			p.Pack_int64(target);
			p.Pack_int32(hp);
			p.Pack_int32(max_hp);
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
			// The Index left after max_hp is read becomes the return value.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			target = u.Get_int64();
			hp = u.Get_int32();
			max_hp = u.Get_int32();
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
			sb.AppendFormat("{0:x}", target).Append(',');
			// Hex output: hp 100 prints "64," and hp -1 prints "ffffffff,", the 32-bit
			// two's-complement form.
			sb.AppendFormat("{0:x}", hp).Append(',');
			sb.AppendFormat("{0:x}", max_hp).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// Null or empty text returns true and changes none of the three fields.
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
						// The base part ends at the first "}," after the base parse, and p
						// restarts just past it.
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			if(!ParseLong(ref p, ref target)) return false;
			// Parsing follows the print order. The first failing field returns false, and fields
			// parsed before it keep their new values.
			if(!ParseInt(ref p, ref hp)) return false;
			if(!ParseInt(ref p, ref max_hp)) return false;
			return true;
		}


	} // class M2C_UpdateHP
} // namespace TELRELIN.Network.Protocols
