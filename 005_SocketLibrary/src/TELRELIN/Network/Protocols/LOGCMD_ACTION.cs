/*
 * Records one logged player action (login id, log time, action type, player and account names, a
 * parameter array, an argument string, server id and server set) as a protocol message.
 * PackMembers and UnpackMembers walk the fields in the same order with no field tags, and
 * DefaultToString and DefaultParse do the same for the comma-separated text, so a change to one of
 * these lists must be made in the other three.
 */
using System;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	public class LOGCMD_ACTION : ProtocolBase {
		public const byte MAX_DB_SIZE = 3;
		public Int64 login_id;
		public Int64 lLogTime;
		public Int16 cActionType;
		public string pPlayerName;
		public string pAccount;
		/// <summary>
		/// Starts with three zero slots, but UnpackMembers and DefaultParse replace the whole
		/// array, so after either one its length is whatever the input held.
		/// </summary>
		public Int64[] lParam = new Int64[3];
		public string pArg;
		public UInt32 ServerID;
		public Byte ServerSet;
		
		public LOGCMD_ACTION() : base() {
			this.ID = ProtocolID.LOGCMD_ACTION;
		}
		
		public static LOGCMD_ACTION Load(byte[] d) {
			var p = new LOGCMD_ACTION();
			p.Unpack(d);
			return p;
		}
		
		public static LOGCMD_ACTION Load(string s) {
			var p = new LOGCMD_ACTION();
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
			p.Pack_int64(this.login_id);
			p.Pack_int64(this.lLogTime);
			p.Pack_int16(this.cActionType);
			p.Pack_string(this.pPlayerName);
			p.Pack_string(this.pAccount);
			p.PackArray(this.lParam);
			p.Pack_string(this.pArg);
			p.Pack_uint32(this.ServerID);
			p.Pack_byte(this.ServerSet);
		}
		
		/// <summary>
		/// Returns the unpacker's Index once the last field, ServerSet, has been read; with
		/// unpackID false, d must start directly at the base class members.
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
			this.login_id= u.Get_int64();
			this.lLogTime= u.Get_int64();
			this.cActionType= u.Get_int16();
			this.pPlayerName= u.Get_string();
			this.pAccount= u.Get_string();
			this.lParam= u.GetArray_int64();
			this.pArg= u.Get_string();
			this.ServerID= u.Get_uint32();
			this.ServerSet= u.Get_byte();
		}
		
		public override string DefaultToString() {
			var builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0) { builder.Insert(0, '{').Append("},"); }
			builder.AppendFormat("{0:x}", this.login_id).Append(',');
			builder.AppendFormat("{0:x}", this.lLogTime).Append(',');
			builder.AppendFormat("{0:x}", this.cActionType).Append(',');
			builder.Append(this.pPlayerName).Append(',');
			builder.Append(this.pAccount).Append(',');
			// The whole array is written by ArrayToString as a single field, and DefaultParse
			// reads it back with ParseArray at the same position.
			builder.Append(ArrayToString(this.lParam)).Append(',');
			builder.Append(this.pArg).Append(',');
			builder.AppendFormat("{0:x}", this.ServerID).Append(',');
			builder.AppendFormat("{0:x}", this.ServerSet).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}
		
		public override bool DefaultParse(ref string p) {
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			// A leading brace marks base class text: the base parser reads from just after the
			// brace, then p jumps past the first }, in what it leaves. If the base parse fails or
			// no }, is found, p keeps its brace and field parsing starts on it.
			if (p[0] == '{') {
				var rem = p.Substring(1);
				if (base.DefaultParse(ref rem)) {
					var end = rem.IndexOf("},", StringComparison.Ordinal);
					if (end >= 0) {
						p = rem.Substring(end + 2);
					}
				}
			}
			// Each Parse call returns false at the first field it cannot read; fields after that
			// one are not touched, while earlier ones already hold their parsed values.
			if (!ParseLong(ref p, ref this.login_id)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.lLogTime)) {
				return false;
			}
			if (!ParseShort(ref p, ref this.cActionType)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pPlayerName)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pAccount)) {
				return false;
			}
			if (!ParseArray(ref p, out this.lParam)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pArg)) {
				return false;
			}
			if (!ParseUInt(ref p, ref this.ServerID)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.ServerSet)) {
				return false;
			}
			return true;
		}
	}
}
