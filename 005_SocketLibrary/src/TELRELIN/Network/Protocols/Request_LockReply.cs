/*
 * Reply to an account-lock request carrying one account string. The binary form is an optional
 * 32-bit ID, then the base members, then the string. The text form is any braced base text
 * followed by the account and a comma.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class D2A_RequestLockAccount : ProtocolBase
	{
		/// <summary>
		/// Starts as an empty string, not null.
		/// </summary>
		public string account = string.Empty;

		public D2A_RequestLockAccount()
		{
			ID = ProtocolID.D2A_RequestLockAccount;
		}

		public static D2A_RequestLockAccount Load(byte[] d)
		{
			D2A_RequestLockAccount ret = new D2A_RequestLockAccount();
			ret.Unpack(d);
			return ret;
		}

		public static D2A_RequestLockAccount Load(string s)
		{
			D2A_RequestLockAccount ret = new D2A_RequestLockAccount();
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
			p.Pack_string(account);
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
			account = u.Get_string();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Appended as is, so account "abc" with no base text formats as "abc,".
			sb.Append(account).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p))
			{
				return true;
			}

			// A leading '{' marks base text. The base parser gets the text after it, and p only
			// advances past "}," when the base parse succeeds and the marker is found.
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

			// Fails the parse if no string can be read. An empty input already returned true above
			// and leaves account unchanged.
			if (!ParseString(ref p, ref account))
			{
				return false;
			}

			return true;
		}
	}
}
