/*
 * Client request with no fields of its own. Its binary form is just the optional 32-bit ID plus
 * the base members, and its text form is just any base text wrapped in "{…},". Load builds a fresh
 * instance from bytes or text.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class C2M_RequestMate : ProtocolBase
	{
		public C2M_RequestMate()
		{
			ID = ProtocolID.C2M_RequestMate;
		}

		public static C2M_RequestMate Load(byte[] d)
		{
			C2M_RequestMate ret = new C2M_RequestMate();
			ret.Unpack(d);
			return ret;
		}

		public static C2M_RequestMate Load(string s)
		{
			C2M_RequestMate ret = new C2M_RequestMate();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();

			if (packID)
			{
				// The ID is written only when packID is true, and DefaultUnpack reads it only
				// under the matching flag.
				p.PackU32((UInt32)ID);
			}

			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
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
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				sb.Insert(0, '{').Append("},");
			}
			// Returns an empty string when the base has nothing to write.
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

			// Returns true after the optional base section, since there are no members of its own
			// to parse.
			return true;
		}
	}
}
