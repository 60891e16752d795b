/*
 * Carries no fields of its own. Its Pack and Unpack overrides do not go through DefaultPack or
 * DefaultUnpack: Pack(bool) returns one zero byte, and Unpack reports one byte used whatever the
 * data.
 */
using System;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	public class Ping : ProtocolBase {
		
		public Ping() : base() {
			this.ID = ProtocolID.Ping;
		}
		
		public static Ping Load(byte[] d) {
			var p = new Ping();
			p.Unpack(d);
			return p;
		}
		
		public static Ping Load(string s) {
			var p = new Ping();
			p.Parse(s);
			return p;
		}
		
		/// <summary>
		/// Ignores packID and the base class fields; the single byte is zero.
		/// </summary>
		public override byte[] Pack(bool packID) {
			return new byte[1];
		}
		
		/// <summary>
		/// Reads nothing and leaves ID unchanged; it returns 1 even for an empty array.
		/// </summary>
		public override int Unpack(byte[] unpackData, bool unpackID) {
			return 1;
		}
		
		public override byte[] DefaultPack(bool packID) {
			var p = new BinaryPacker();
			if (packID) {
				p.PackU32((UInt32) this.ID);
			}
			this.PackMembers(ref p);
			return p.GetBuffer();
		}
		
		public override void PackMembers(ref BinaryPacker p) {
			base.PackMembers(ref p);
       	}
		
		public override int DefaultUnpack(byte[] d, bool unpackID) {
			var u = new BinaryUnpacker(d);
			if (unpackID) {
				this.ID = (ProtocolID) u.GetU32();
			}
			this.UnpackMembers(ref u);
			return u.Index;
		}
		
		public override void UnpackMembers(ref BinaryUnpacker u) {
			base.UnpackMembers(ref u);
      	}
		
		public override string DefaultToString() {
			var builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0) { builder.Insert(0, '{').Append("},"); }
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}
		
		/// <summary>
		/// Only the optional base text in braces is consumed; no fields follow it.
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			if (p[0] == '{') {
				var rem = p.Substring(1);
				if (base.DefaultParse(ref rem)) {
					var end = rem.IndexOf("},", StringComparison.Ordinal);
					if (end >= 0) {
						p = rem.Substring(end + 2);
					}
				}
			}
			return true;
		}
	}
}
