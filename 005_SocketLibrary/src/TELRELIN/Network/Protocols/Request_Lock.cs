/*
 * Request to lock an account, carrying a lock type byte, a login ID and a lock ID string. On the
 * wire and in text the order is cLockType, pLockID, lLoginID, which differs from the order in
 * which the fields are declared. Pack, unpack, format and parse all follow that wire order and
 * must stay in step. The binary form is an optional 32-bit ID, then the base members, then those
 * three values.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class A2D_RequestLockAccount : ProtocolBase
	{
		public byte cLockType;
		public long lLoginID;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string pLockID = string.Empty;

		public A2D_RequestLockAccount()
		{
			ID = ProtocolID.A2D_RequestLockAccount;
		}

		public static A2D_RequestLockAccount Load(byte[] d)
		{
			A2D_RequestLockAccount ret = new A2D_RequestLockAccount();
			ret.Unpack(d);
			return ret;
		}

		public static A2D_RequestLockAccount Load(string s)
		{
			A2D_RequestLockAccount ret = new A2D_RequestLockAccount();
			ret.Parse(s);
			return ret;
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
			// Wire order is byte, string, long. UnpackMembers reads the same sequence, so
			// reordering either side shifts every later value.
			p.Pack_byte(cLockType);
			p.Pack_string(pLockID);
			p.Pack_int64(lLoginID);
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
			cLockType = u.Get_byte();
			pLockID = u.Get_string();
			lLoginID = u.Get_int64();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Numbers are formatted in hex and the string is written as is. With cLockType 1,
			// pLockID "ab", lLoginID 26 and no base text, the output is "1,ab,1a,".
			sb.AppendFormat("{0:x}", cLockType).Append(',');
			sb.Append(pLockID).Append(',');
			sb.AppendFormat("{0:x}", lLoginID).Append(',');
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
				string t = p.Substring(1);

				if (base.DefaultParse(ref t))
				{
					int c = t.IndexOf("},", StringComparison.Ordinal);

					if (c >= 0)
					{
						p = t.Substring(c + 2);
					}
				}
			}

			// Parsed in the same byte, string, long order the text was written. The first failure
			// returns false, and later fields keep their old values.
			if (!ParseByte(ref p, ref cLockType))
			{
				return false;
			}

			if (!ParseString(ref p, ref pLockID))
			{
				return false;
			}

			if (!ParseLong(ref p, ref lLoginID))
			{
				return false;
			}

			return true;
		}
	}
}
