/*
 * Logs one chat event (talker id and name, log time, chat type, target id and name, content,
 * server byte) as a protocol message, with a binary form written by BinaryPacker and read by
 * BinaryUnpacker plus a comma-separated text form. Field order is the only thing that ties bytes
 * or text to a field, so the four conversion methods must list the fields identically.
 */
using System;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	public class LOGCMD_CHAT : ProtocolBase {
		public Int64 lTalkerID;
		public Int64 lLogTime;
		public Byte cChatType;
		public string pTalkerName;
		public Int64 lTalkTargetID;
		public string pTalkTargetName;
		public string pContent;
		public Byte cServer;
		
		public LOGCMD_CHAT() : base() {
			this.ID = ProtocolID.LOGCMD_CHAT;
		}
		
		public static LOGCMD_CHAT Load(byte[] d) {
			var p = new LOGCMD_CHAT();
			p.Unpack(d);
			return p;
		}
		
		public static LOGCMD_CHAT Load(string s) {
			var p = new LOGCMD_CHAT();
			p.Parse(s);
			return p;
		}
		
		/// <summary>
		/// Produces only the member bytes, or the UInt32 ID followed by them when packID is set.
		/// </summary>
		public override byte[] DefaultPack(bool packID) {
			var p = new BinaryPacker();
			if (packID) {
				p.PackU32((UInt32) this.ID);
			}
			this.PackMembers(ref p);
			return p.GetBuffer();
		}
		
		/// <summary>
		/// The order here, from talker id through cServer, is the wire layout; UnpackMembers reads
		/// it back in the same sequence, so inserting a field in just one of the two shifts every
		/// later read.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p) {
			base.PackMembers(ref p);
			p.Pack_int64(this.lTalkerID);
			p.Pack_int64(this.lLogTime);
			p.Pack_byte(this.cChatType);
			p.Pack_string(this.pTalkerName);
			p.Pack_int64(this.lTalkTargetID);
			p.Pack_string(this.pTalkTargetName);
			p.Pack_string(this.pContent);
			p.Pack_byte(this.cServer);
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
			this.lTalkerID= u.Get_int64();
			this.lLogTime= u.Get_int64();
			this.cChatType= u.Get_byte();
			this.pTalkerName= u.Get_string();
			this.lTalkTargetID= u.Get_int64();
			this.pTalkTargetName= u.Get_string();
			this.pContent= u.Get_string();
			this.cServer= u.Get_byte();
		}
		
		public override string DefaultToString() {
			var builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			// Example with an empty base string, talker id 10 and chat type 2: the text begins
			// a,<log time in hex>,2,<talker name>, and every field, the last one included, is
			// followed by a comma.
			if (builder.Length > 0) { builder.Insert(0, '{').Append("},"); }
			builder.AppendFormat("{0:x}", this.lTalkerID).Append(',');
			builder.AppendFormat("{0:x}", this.lLogTime).Append(',');
			builder.AppendFormat("{0:x}", this.cChatType).Append(',');
			builder.Append(this.pTalkerName).Append(',');
			builder.AppendFormat("{0:x}", this.lTalkTargetID).Append(',');
			builder.Append(this.pTalkTargetName).Append(',');
			builder.Append(this.pContent).Append(',');
			builder.AppendFormat("{0:x}", this.cServer).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}
		
		public override bool DefaultParse(ref string p) {
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			// rem is passed by ref, so the search for }, runs on whatever the base parse left of
			// it, not on the whole input.
			if (p[0] == '{') {
				var rem = p.Substring(1);
				if (base.DefaultParse(ref rem)) {
					var end = rem.IndexOf("},", StringComparison.Ordinal);
					if (end >= 0) {
						p = rem.Substring(end + 2);
					}
				}
			}
			// Fields are read in the order DefaultToString writes them, talker id first and
			// cServer last.
			if (!ParseLong(ref p, ref this.lTalkerID)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.lLogTime)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cChatType)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pTalkerName)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.lTalkTargetID)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pTalkTargetName)) {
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
