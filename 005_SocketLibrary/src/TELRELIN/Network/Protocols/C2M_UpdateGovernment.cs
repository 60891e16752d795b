// Auto Generated. Don't modify unless you know what you are doing.

using TELRELIN.Network.Protocols;
using System;

namespace TELRELIN.Network.Protocols
{
	/// <summary>
	/// Message holding a single signed 64-bit value, lgovernment, after the base members, in both
	/// its binary and text forms.
	/// </summary>
	public class C2M_UpdateGovernment : ProtocolBase
	{
		public Int64 lgovernment;
		public C2M_UpdateGovernment()
		{
			// Each instance takes this ID on construction, so both Load overloads return an object
			// with it already set.
			ID = ProtocolID.C2M_UpdateGovernment;
		}

		static public C2M_UpdateGovernment Load(System.Byte[] d)
		{
			var ret = new C2M_UpdateGovernment();
			ret.Unpack(d);
			return ret;
		}

		static public C2M_UpdateGovernment Load(string s)
		{
			var ret = new C2M_UpdateGovernment();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			// Skip serialize protocol ID if needed.

			var packer = new BinaryPacker();

			if (packID)
			{
				// The optional 32-bit ID comes before the members, so packID here and unpackID on
				// the reading side must agree.
				packer.PackU32((UInt32)this.ID);
			}

			this.PackMembers(ref packer);

			return packer.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Position after the base members; UnpackMembers reads lgovernment back from the same
			// place.
			p.Pack_int64(lgovernment);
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
			// Returns the unpacker's Index after reading the ID (if asked) and the members.
			return unpacker.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			lgovernment = u.Get_int64();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				// A base string "b," turns into "{b,}," so DefaultParse can find the base part by
				// its leading brace.
				sb.Insert(0, '{');
				sb.Append("},");
			}
			// Written in hexadecimal: 4096 becomes "1000,".
			sb.AppendFormat("{0:x}", lgovernment).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref String p)
		{
			if(String.IsNullOrEmpty(p))
			{
				// Null or empty input succeeds and leaves lgovernment untouched.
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
						// After the base parse, p is set to the text following the first "},", so
						// that only this class's field remains to read.
						p = tmp.Substring(iEnd + 2);
					}
				}
			}

			// Reads the single field in the same order DefaultToString writes it; a failure
			// returns false.
			if(!ParseLong(ref p, ref lgovernment)) return false;
			return true;
		}


	} // class C2M_UpdateGovernment
} // namespace TELRELIN.Network.Protocols
