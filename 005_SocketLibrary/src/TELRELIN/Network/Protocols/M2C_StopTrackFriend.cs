/*
 * Carries a one-byte result and a nested client record, with the same fields, order and
 * conversions as A2M_StopTrackFriend. It derives from ProtocolBase instead of ProtocolToClient and
 * also declares a RESULT enum. Packing writes the optional ID, the base members, cResult, then
 * Friend.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_StopTrackFriend : ProtocolBase
	{
		public byte cResult;
		/// <summary>
		/// Starts as a new record so that a new message has one to pack or print. Unpacking and
		/// parsing both assign a fresh one.
		/// </summary>
		public DB_CLIENT_DATA Friend = new DB_CLIENT_DATA();

		public M2C_StopTrackFriend()
		{
			ID = ProtocolID.M2C_StopTrackFriend;
		}

		public static M2C_StopTrackFriend Load(byte[] d)
		{
			var p = new M2C_StopTrackFriend();
			p.Unpack(d);
			return p;
		}

		public static M2C_StopTrackFriend Load(string s)
		{
			var p = new M2C_StopTrackFriend();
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
			p.Pack_byte(cResult);
			p.PackProtocolBase(Friend, false);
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
			cResult = u.Get_byte();
			Friend = u.GetProtocolBase<DB_CLIENT_DATA>(false);
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) {
				sb.Insert(0, '{').Append("},");
			}
			sb.AppendFormat("{0:x}", cResult).Append(',');
			sb.Append('{').Append(Friend).Append("},");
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
			if (!ParseByte(ref p, ref cResult)) return false;
			if (!ParseProtocol(ref p, out Friend)) return false;
			return true;
		}

		/// <summary>
		/// The members take the implicit values 0 to 3 in the listed order, so reordering them
		/// changes their numbers. cResult is a byte, so comparing it with these members needs a
		/// cast.
		/// </summary>
		public enum RESULT
		{
			DATA_ERROR,
			SUCCESS_UPDATE_TRAKCER,
			SUCCESS_UPDATE_TARGET,
			SUCCESS_ADD_BLACKLIST,
		}
	}
}
