/*
 * Holds one chat line (text, sender id, icon byte, send time) and converts it both to a positional
 * binary layout through BinaryPacker/BinaryUnpacker and to a comma-separated text form. Both forms
 * put the base class fields first and then these four fields in one fixed order, so all four
 * conversion methods must be changed together.
 */
using System;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	public class ChatLog : ProtocolBase {
		public string Message;
		public Int64 SenderID;
		public Byte Icon;
		public DateTime SendTime;
		
		public ChatLog() : base() {
			this.ID = ProtocolID.ChatLog;
		}
		
		public static ChatLog Load(byte[] d) {
			var p = new ChatLog();
			p.Unpack(d);
			return p;
		}
		
		public static ChatLog Load(string s) {
			var p = new ChatLog();
			p.Parse(s);
			return p;
		}
		
		/// <summary>
		/// With packID set, the ProtocolID goes first as a UInt32; the reader must then pass
		/// unpackID so those bytes are read before the members.
		/// </summary>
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
			p.Pack_string(this.Message);
			p.Pack_int64(this.SenderID);
			p.Pack_byte(this.Icon);
			p.Pack_datetime(this.SendTime);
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
			this.Message= u.Get_string();
			this.SenderID= u.Get_int64();
			this.Icon= u.Get_byte();
			this.SendTime= u.Get_datetime();
		}
		
		public override string DefaultToString() {
			var builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			// A non-empty base string is wrapped as {base}, so DefaultParse can find where it ends
			// by searching for },.
			if (builder.Length > 0) { builder.Insert(0, '{').Append("},"); }
			builder.Append(this.Message).Append(',');
			// Hex with no prefix: SenderID 255 prints as ff, and -1 as ffffffffffffffff.
			builder.AppendFormat("{0:x}", this.SenderID).Append(',');
			builder.AppendFormat("{0:x}", this.Icon).Append(',');
			// Only whole seconds are kept, so milliseconds are lost on a text round trip.
			builder.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", this.SendTime).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}
		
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
			if (!ParseString(ref p, ref this.Message)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.SenderID)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.Icon)) {
				return false;
			}
			if (!ParseTime(ref p, ref this.SendTime)) {
				return false;
			}
			return true;
		}
	}
}
