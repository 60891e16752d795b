/*
 * Carries an array of cooldown records, packed after the base members with PackArray and restored
 * with GetArray_ProtocolBase. ArrayToString produces the text form and ParseArray reads it back.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class M2C_SkillCoolDownGet : ProtocolBase
	{
		/// <summary>
		/// Starts as an empty array rather than null. A freshly built message therefore hands
		/// PackArray and ArrayToString an array with no entries.
		/// </summary>
		public DB_COOLDOWN_DATA[] CooldownMagics = new DB_COOLDOWN_DATA[0];

		public M2C_SkillCoolDownGet()
		{
			ID = ProtocolID.M2C_SkillCoolDownGet;
		}

		public static M2C_SkillCoolDownGet Load(byte[] d)
		{
			var p = new M2C_SkillCoolDownGet();
			p.Unpack(d);
			return p;
		}

		public static M2C_SkillCoolDownGet Load(string s)
		{
			var p = new M2C_SkillCoolDownGet();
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
			p.PackArray(CooldownMagics);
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
			// Replaces the array as a whole with what the buffer holds. The old instance is
			// dropped, not filled in.
			CooldownMagics = u.GetArray_ProtocolBase<DB_COOLDOWN_DATA>();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) {
				sb.Insert(0, '{').Append("},");
			}
			sb.Append(ArrayToString(CooldownMagics)).Append(',');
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
			// ParseArray writes through out, so CooldownMagics is reassigned by every call that
			// reaches this line, even when the call returns false.
			if (!ParseArray(ref p, out CooldownMagics)) return false;
			return true;
		}
	}
}
