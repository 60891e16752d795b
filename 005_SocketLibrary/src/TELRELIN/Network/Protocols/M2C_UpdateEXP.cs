// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Message carrying a 64-bit target, a 64-bit EXP and a one-byte Lv, written in that fixed
	/// order in both the binary and the text form.
	/// </summary>
	public class M2C_UpdateEXP : ProtocolBase
	{
		public Int64 target;
		public Int64 EXP;
		/// <summary>
		/// A single byte, so it holds only values from 0 to 255.
		/// </summary>
		public Byte Lv;
		public M2C_UpdateEXP()
		{
			// Every instance gets this ID in its constructor, including those built by Load.
			ID = ProtocolID.M2C_UpdateEXP;
		}

		static public M2C_UpdateEXP Load(System.Byte[] d)
		{
			var ret = new M2C_UpdateEXP();
			ret.Unpack(d);
			return ret;
		}

		static public M2C_UpdateEXP Load(string s)
		{
			var ret = new M2C_UpdateEXP();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// A true packID writes the 32-bit ID first, and the reader must pass a matching
				// unpackID to DefaultUnpack.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_int64(target);
			p.Pack_int64(EXP);
			// Eight bytes of target and eight of EXP come before the single Lv byte; UnpackMembers
			// reads them back in the same order.
			p.Pack_byte(Lv);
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
			// The returned value is the unpacker's Index after Lv is read.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			target = u.Get_int64();
			EXP = u.Get_int64();
			Lv = u.Get_byte();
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
			sb.AppendFormat("{0:x}", EXP).Append(',');
			// All three fields print in hexadecimal: target 255 gives "ff,", and Lv 10 gives "a,".
			sb.AppendFormat("{0:x}", Lv).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// Empty or null input succeeds without touching target, EXP or Lv.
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
						// p continues right after the first "}," that follows the base parse,
						// dropping the wrapped base part.
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			// Fields are parsed in the order they are printed. The first failing field stops
			// parsing with false, and fields read before it keep their new values.
			if(!ParseLong(ref p, ref target)) return false;
			if(!ParseLong(ref p, ref EXP)) return false;
			if(!ParseByte(ref p, ref Lv)) return false;
			return true;
		}


	} // class M2C_UpdateEXP
} // namespace TELRELIN.Network.Protocols
