/*
 * Reports a stop for one entity: a signed 64-bit id, a nested Vector position and a one-byte
 * dir_div_3. The binary and text forms both list these in that order after the base members. In
 * the text form the Vector is wrapped in braces.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_Stop : ProtocolBase
	{
		public long id;
		/// <summary>
		/// Has no initializer, so pos holds the field's default until it is unpacked or parsed.
		/// </summary>
		public Vector pos;
		public byte dir_div_3;

		public M2C_Stop()
		{
			ID = ProtocolID.M2C_Stop;
		}

		public static M2C_Stop Load(byte[] d)
		{
			var p = new M2C_Stop();
			p.Unpack(d);
			return p;
		}

		public static M2C_Stop Load(string s)
		{
			var p = new M2C_Stop();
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
			p.Pack_int64(id);
			// The position sits between two scalars of different widths, so the packed size of the
			// Vector decides where the reader finds dir_div_3.
			p.PackProtocolBase(pos, false);
			p.Pack_byte(dir_div_3);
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
			id = u.Get_int64();
			pos = u.GetProtocolBase<Vector>(false);
			dir_div_3 = u.Get_byte();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) {
				sb.Insert(0, '{').Append("},");
			}
			// Example: id 10 and dir_div_3 20 give "a,{...},14," with the position inside the
			// braces.
			sb.AppendFormat("{0:x}", id).Append(',');
			sb.Append('{').Append(pos).Append("},");
			sb.AppendFormat("{0:x}", dir_div_3).Append(',');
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
			if (!ParseLong(ref p, ref id)) return false;
			if (!ParseProtocol(ref p, out pos)) return false;
			if (!ParseByte(ref p, ref dir_div_3)) return false;
			return true;
		}
	}
}
