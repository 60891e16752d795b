/*
 * Describes one effect event: two unsigned numbers (magic, effect), two signed 64-bit IDs
 * (attacker, defender) and two nested Vector records (cast_pos, target). PackMembers and
 * UnpackMembers handle them in exactly that order after the base members. The text form keeps the
 * same order and wraps each Vector in braces.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_StageCharEffect : ProtocolBase
	{
		public uint magic;
		public uint effect;
		public long attacker;
		public long defender;
		/// <summary>
		/// Neither Vector field has an initializer, so each holds its default value until it is
		/// unpacked or parsed.
		/// </summary>
		public Vector cast_pos;
		public Vector target;

		public M2C_StageCharEffect()
		{
			ID = ProtocolID.M2C_StageCharEffect;
		}

		public static M2C_StageCharEffect Load(byte[] d)
		{
			var p = new M2C_StageCharEffect();
			p.Unpack(d);
			return p;
		}

		public static M2C_StageCharEffect Load(string s)
		{
			var p = new M2C_StageCharEffect();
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
			p.Pack_uint32(magic);
			p.Pack_uint32(effect);
			p.Pack_int64(attacker);
			p.Pack_int64(defender);
			// This false argument matches the false passed to GetProtocolBase when unpacking, and
			// the two must stay paired for each nested Vector.
			p.PackProtocolBase(cast_pos, false);
			p.PackProtocolBase(target, false);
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
			magic = u.Get_uint32();
			effect = u.Get_uint32();
			attacker = u.Get_int64();
			defender = u.Get_int64();
			cast_pos = u.GetProtocolBase<Vector>(false);
			target = u.GetProtocolBase<Vector>(false);
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) {
				sb.Insert(0, '{').Append("},");
			}
			// Example: magic 16, effect 2, attacker 4096 and defender 7 print as "10,2,1000,7,"
			// before the two braced vectors.
			sb.AppendFormat("{0:x}", magic).Append(',');
			sb.AppendFormat("{0:x}", effect).Append(',');
			sb.AppendFormat("{0:x}", attacker).Append(',');
			sb.AppendFormat("{0:x}", defender).Append(',');
			sb.Append('{').Append(cast_pos).Append("},");
			sb.Append('{').Append(target).Append("},");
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
			if (!ParseUInt(ref p, ref magic)) return false;
			if (!ParseUInt(ref p, ref effect)) return false;
			if (!ParseLong(ref p, ref attacker)) return false;
			if (!ParseLong(ref p, ref defender)) return false;
			// If cast_pos fails to parse, the method returns false before target is read, so
			// target keeps its previous value.
			if (!ParseProtocol(ref p, out cast_pos)) return false;
			if (!ParseProtocol(ref p, out target)) return false;
			return true;
		}
	}
}
