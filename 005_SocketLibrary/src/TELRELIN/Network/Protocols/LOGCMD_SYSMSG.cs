/*
 * Logs one system message (log time, sending server byte, message type byte, text, server byte) as
 * a protocol message. The five fields are packed and unpacked by position after the base class
 * members and are written or read as comma-separated text, in the same order in all four
 * conversion methods.
 */
using System;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	public class LOGCMD_SYSMSG : ProtocolBase {
		/// <summary>
		/// Values run by position from SYS_ALL = 0 up to SYS_JOBEXP = 5. cSystemMsgType is a plain
		/// Byte, so reading it as this enum needs a cast, for example 3 becomes SYS_ITEM;
		/// reordering the names changes what stored bytes mean.
		/// </summary>
		public enum SYSTEMMSGTYPE : int {SYS_ALL, SYS_BORADCAST, SYS_AREA, SYS_ITEM, SYS_EXP, SYS_JOBEXP, }
		public Int64 lLogTime;
		public Byte cServerSender;
		public Byte cSystemMsgType;
		public string pContent;
		public Byte cServer;
		
		public LOGCMD_SYSMSG() : base() {
			this.ID = ProtocolID.LOGCMD_SYSMSG;
		}
		
		public static LOGCMD_SYSMSG Load(byte[] d) {
			var p = new LOGCMD_SYSMSG();
			p.Unpack(d);
			return p;
		}
		
		public static LOGCMD_SYSMSG Load(string s) {
			var p = new LOGCMD_SYSMSG();
			p.Parse(s);
			return p;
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
			p.Pack_int64(this.lLogTime);
			p.Pack_byte(this.cServerSender);
			p.Pack_byte(this.cSystemMsgType);
			p.Pack_string(this.pContent);
			p.Pack_byte(this.cServer);
		}
		
		/// <summary>
		/// Returns the reader's Index after cServer, which marks how far into d this message was
		/// read.
		/// </summary>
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
			this.lLogTime= u.Get_int64();
			this.cServerSender= u.Get_byte();
			this.cSystemMsgType= u.Get_byte();
			this.pContent= u.Get_string();
			this.cServer= u.Get_byte();
		}
		
		public override string DefaultToString() {
			var builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0) { builder.Insert(0, '{').Append("},"); }
			builder.AppendFormat("{0:x}", this.lLogTime).Append(',');
			builder.AppendFormat("{0:x}", this.cServerSender).Append(',');
			// A type of 5 prints as 5, but 10 or more prints as hex letters, so 10 becomes a.
			builder.AppendFormat("{0:x}", this.cSystemMsgType).Append(',');
			builder.Append(this.pContent).Append(',');
			builder.AppendFormat("{0:x}", this.cServer).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}
		
		public override bool DefaultParse(ref string p) {
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			// Base text is parsed from after the brace; p skips ahead only when that parse
			// succeeds and a }, follows it.
			if (p[0] == '{') {
				var rem = p.Substring(1);
				if (base.DefaultParse(ref rem)) {
					var end = rem.IndexOf("},", StringComparison.Ordinal);
					if (end >= 0) {
						p = rem.Substring(end + 2);
					}
				}
			}
			if (!ParseLong(ref p, ref this.lLogTime)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cServerSender)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cSystemMsgType)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pContent)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cServer)) {
				return false;
			}
			return true;
		}
	}
}
