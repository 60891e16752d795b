/*
 * Carries a friend-list reply: an array of DB_CLIENT_DATA records plus three arrays of 64-bit IDs,
 * with both binary and text round-trips. Binary packing writes an optional 32-bit message ID, then
 * the base members, then Friends, TrackID, TargetID and BlackListID in that order. Unpacking reads
 * them back in the same order, so the two member lists must change together. The text form keeps
 * the same order and puts any base text, wrapped as "{…},", in front.
 */
using System;
using TELRELIN.Network.Protocols;

namespace TELRELIN.Network.Protocols
{
	public class M2C_RequestFriend : ProtocolBase
	{
		/// <summary>
		/// Each array starts as a zero-length array, so an instance that is never filled holds
		/// empty lists rather than null.
		/// </summary>
		public TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA[] Friends = new TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA[0];
		public long[] TrackID = new long[0];
		public long[] TargetID = new long[0];
		public long[] BlackListID = new long[0];

		public M2C_RequestFriend()
		{
			ID = ProtocolID.M2C_RequestFriend;
		}

		public static M2C_RequestFriend Load(byte[] d)
		{
			M2C_RequestFriend ret = new M2C_RequestFriend();
			ret.Unpack(d);
			return ret;
		}

		public static M2C_RequestFriend Load(string s)
		{
			M2C_RequestFriend ret = new M2C_RequestFriend();
			ret.Parse(s);
			return ret;
		}

		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();

			// The message ID is written first only when packID is true, so DefaultUnpack must be
			// called with the same flag.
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
			p.PackArray(Friends);
			p.PackArray(TrackID);
			p.PackArray(TargetID);
			p.PackArray(BlackListID);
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
			Friends = u.GetArray_ProtocolBase<TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>();
			TrackID = u.GetArray_int64();
			TargetID = u.GetArray_int64();
			BlackListID = u.GetArray_int64();
		}

		public override string DefaultToString()
		{
			System.Text.StringBuilder sb = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (sb.Length > 0)
			{
				// Base text, when present, is wrapped so the parser can split it off: base output
				// "x" becomes "{x}," before the arrays.
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(ArrayToString(Friends)).Append(',');
			sb.Append(ArrayToString(TrackID)).Append(',');
			sb.Append(ArrayToString(TargetID)).Append(',');
			sb.Append(ArrayToString(BlackListID)).Append(',');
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
					// Searches what the base parser left for the closing "},", and only then moves
					// p past it. If the base parse fails or no marker is found, p still starts
					// with '{' when the arrays are parsed.
					int c = t.IndexOf("},", StringComparison.Ordinal);

					if (c >= 0)
					{
						p = t.Substring(c + 2);
					}
				}
			}

			// Arrays are read in the order DefaultToString writes them. The first failure returns
			// false at once, and later arrays are not touched.
			if (!ParseArray<TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>(ref p, out Friends))
			{
				return false;
			}

			if (!ParseArray(ref p, out TrackID))
			{
				return false;
			}

			if (!ParseArray(ref p, out TargetID))
			{
				return false;
			}

			if (!ParseArray(ref p, out BlackListID))
			{
				return false;
			}

			return true;
		}
	}
}
