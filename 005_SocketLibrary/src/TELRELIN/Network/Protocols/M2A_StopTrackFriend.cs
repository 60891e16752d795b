/*
 * Pairs two signed 64-bit IDs, lLoginID then lTargetID, and moves them between binary and text.
 * PackMembers, UnpackMembers, DefaultToString and DefaultParse all use this order. Swapping the
 * two fields in one place but not the others would mix up the IDs without raising any error.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2A_StopTrackFriend : ProtocolBase
	{
		public long lLoginID;
		public long lTargetID;

		public M2A_StopTrackFriend()
		{
			ID = ProtocolID.M2A_StopTrackFriend;
		}

		public static M2A_StopTrackFriend Load(byte[] d)
		{
			var p = new M2A_StopTrackFriend();
			p.Unpack(d);
			return p;
		}

		public static M2A_StopTrackFriend Load(string s)
		{
			var p = new M2A_StopTrackFriend();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID) {
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// Both values have the same type, so the reader cannot tell them apart by content.
			// Only their position marks which is the login ID and which is the target.
			p.Pack_int64(lLoginID);
			p.Pack_int64(lTargetID);
		}

		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			var u = new BinaryUnpacker(d);
			if (unpackID) {
				ID = (ProtocolID)u.GetU32();
			}
			UnpackMembers(ref u);
			return u.Index;
		}

		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			lLoginID = u.Get_int64();
			lTargetID = u.Get_int64();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) {
				sb.Insert(0, '{').Append("},");
			}
			// Example: with an empty base, lLoginID 26 and lTargetID 255 print as "1a,ff,".
			sb.AppendFormat("{0:x}", lLoginID).Append(',');
			sb.AppendFormat("{0:x}", lTargetID).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}

		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			if (p[0] == '{') {
				var q = p.Substring(1);
				if (base.DefaultParse(ref q)) {
					var b = q.IndexOf("},", StringComparison.Ordinal);
					if (b >= 0) {
						p = q.Substring(b + 2);
					}
				}
			}
			// Stops at the first field that fails. If lLoginID cannot be read, lTargetID is left
			// untouched.
			if (!ParseLong(ref p, ref lLoginID)) return false;
			if (!ParseLong(ref p, ref lTargetID)) return false;
			return true;
		}
	}
}
