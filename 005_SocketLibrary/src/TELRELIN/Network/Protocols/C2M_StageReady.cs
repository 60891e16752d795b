/*
 * Holds one unsigned stage number and moves it between a binary buffer and a text form.
 * PackMembers and UnpackMembers handle the base members first and the stage after. DefaultToString
 * emits the fields in the order DefaultParse reads them.
 */
using System;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	public class C2M_StageReady : ProtocolBase
	{
		public uint stage;

		public C2M_StageReady()
		{
			ID = ProtocolID.C2M_StageReady;
		}

		public static C2M_StageReady Load(byte[] d)
		{
			var p = new C2M_StageReady();
			p.Unpack(d);
			return p;
		}

		public static C2M_StageReady Load(string s)
		{
			var p = new C2M_StageReady();
			p.Parse(s);
			return p;
		}

		public override byte[] DefaultPack(bool packID)
		{
			var p = new BinaryPacker();
			if (packID) {
				// The ID goes ahead of the members only when packID is set. DefaultUnpack must be
				// called with a matching unpackID, or every later read lands off by the width of
				// the ID.
				p.PackU32((uint)ID);
			}
			PackMembers(ref p);
			return p.GetBuffer();
		}

		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			p.Pack_uint32(stage);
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
			stage = u.Get_uint32();
		}

		public override string DefaultToString()
		{
			var sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			// The base members appear, wrapped in braces, only if they print anything. A base with
			// no text leaves just the stage, so stage 300 gives "12c,".
			if (sb.Length > 0) {
				sb.Insert(0, '{').Append("},");
			}
			sb.AppendFormat("{0:x}", stage).Append(',');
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
			if (!ParseUInt(ref p, ref stage)) return false;
			return true;
		}
	}
}
