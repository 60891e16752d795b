/*
 * Logs one item movement: where it came from (id, storage byte, owner name), where it went (the
 * same three), the item's unique id, creation time, type, id, count and a variable value, plus log
 * time, action type and a server byte. The message packs to bytes with BinaryPacker, reads them
 * back with BinaryUnpacker, and prints and parses a comma-separated text form; all four methods
 * walk the fifteen fields in the same order, so that order is the format.
 */
using System;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	public class LOGCMD_ITEM : ProtocolBase {
		public Int64 lFromID;
		public Int64 lLogTime;
		public Byte cActionType;
		public Byte cFromStorage;
		public string pFromOwnerName;
		public Int64 lToID;
		public Byte cToStorage;
		public string pToOwnerName;
		public Int64 lItemUniqulID;
		public Int64 lCreateTime;
		public Byte cItemType;
		public UInt32 uItemID;
		public UInt32 uItemCount;
		public Int32 nVariableValue;
		public Byte cServer;
		
		public LOGCMD_ITEM() : base() {
			this.ID = ProtocolID.LOGCMD_ITEM;
		}
		
		public static LOGCMD_ITEM Load(byte[] d) {
			var p = new LOGCMD_ITEM();
			p.Unpack(d);
			return p;
		}
		
		public static LOGCMD_ITEM Load(string s) {
			var p = new LOGCMD_ITEM();
			p.Parse(s);
			return p;
		}
		
		/// <summary>
		/// packID decides whether the ProtocolID leads the buffer as a UInt32, ahead of the base
		/// and item fields.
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
		/// Field widths differ: Int64 ids and times, single bytes for storage, type, action and
		/// server, UInt32 for item id and count, Int32 for nVariableValue. UnpackMembers must call
		/// the getter of the same width at each position, or every later field is misread.
		/// </summary>
		public override void PackMembers(ref BinaryPacker p) {
			base.PackMembers(ref p);
			p.Pack_int64(this.lFromID);
			p.Pack_int64(this.lLogTime);
			p.Pack_byte(this.cActionType);
			p.Pack_byte(this.cFromStorage);
			p.Pack_string(this.pFromOwnerName);
			p.Pack_int64(this.lToID);
			p.Pack_byte(this.cToStorage);
			p.Pack_string(this.pToOwnerName);
			p.Pack_int64(this.lItemUniqulID);
			p.Pack_int64(this.lCreateTime);
			p.Pack_byte(this.cItemType);
			p.Pack_uint32(this.uItemID);
			p.Pack_uint32(this.uItemCount);
			p.Pack_int32(this.nVariableValue);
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
			this.lFromID= u.Get_int64();
			this.lLogTime= u.Get_int64();
			this.cActionType= u.Get_byte();
			this.cFromStorage= u.Get_byte();
			this.pFromOwnerName= u.Get_string();
			this.lToID= u.Get_int64();
			this.cToStorage= u.Get_byte();
			this.pToOwnerName= u.Get_string();
			this.lItemUniqulID= u.Get_int64();
			this.lCreateTime= u.Get_int64();
			this.cItemType= u.Get_byte();
			this.uItemID= u.Get_uint32();
			this.uItemCount= u.Get_uint32();
			this.nVariableValue= u.Get_int32();
			this.cServer= u.Get_byte();
		}
		
		public override string DefaultToString() {
			var builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0) { builder.Insert(0, '{').Append("},"); }
			builder.AppendFormat("{0:x}", this.lFromID).Append(',');
			builder.AppendFormat("{0:x}", this.lLogTime).Append(',');
			builder.AppendFormat("{0:x}", this.cActionType).Append(',');
			builder.AppendFormat("{0:x}", this.cFromStorage).Append(',');
			builder.Append(this.pFromOwnerName).Append(',');
			builder.AppendFormat("{0:x}", this.lToID).Append(',');
			builder.AppendFormat("{0:x}", this.cToStorage).Append(',');
			builder.Append(this.pToOwnerName).Append(',');
			builder.AppendFormat("{0:x}", this.lItemUniqulID).Append(',');
			builder.AppendFormat("{0:x}", this.lCreateTime).Append(',');
			builder.AppendFormat("{0:x}", this.cItemType).Append(',');
			builder.AppendFormat("{0:x}", this.uItemID).Append(',');
			// uItemCount is unsigned and prints in hex, so 100 becomes 64; nVariableValue is a
			// signed Int32, so -1 prints as ffffffff rather than with a minus sign.
			builder.AppendFormat("{0:x}", this.uItemCount).Append(',');
			builder.AppendFormat("{0:x}", this.nVariableValue).Append(',');
			builder.AppendFormat("{0:x}", this.cServer).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(builder);
		}
		
		/// <summary>
		/// Null or empty input succeeds at once and changes no field, base class ones included.
		/// </summary>
		public override bool DefaultParse(ref string p) {
			if (string.IsNullOrEmpty(p)) {
				return true;
			}
			// When base text is present and parsed, p moves past its closing },; with no brace,
			// the item fields start at the first character.
			if (p[0] == '{') {
				var rem = p.Substring(1);
				if (base.DefaultParse(ref rem)) {
					var end = rem.IndexOf("},", StringComparison.Ordinal);
					if (end >= 0) {
						p = rem.Substring(end + 2);
					}
				}
			}
			if (!ParseLong(ref p, ref this.lFromID)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.lLogTime)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cActionType)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cFromStorage)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pFromOwnerName)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.lToID)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cToStorage)) {
				return false;
			}
			if (!ParseString(ref p, ref this.pToOwnerName)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.lItemUniqulID)) {
				return false;
			}
			if (!ParseLong(ref p, ref this.lCreateTime)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cItemType)) {
				return false;
			}
			// uItemID and uItemCount use ParseUInt and nVariableValue uses ParseInt, matching the
			// widths they are packed with.
			if (!ParseUInt(ref p, ref this.uItemID)) {
				return false;
			}
			if (!ParseUInt(ref p, ref this.uItemCount)) {
				return false;
			}
			if (!ParseInt(ref p, ref this.nVariableValue)) {
				return false;
			}
			if (!ParseByte(ref p, ref this.cServer)) {
				return false;
			}
			// Reaching here means all fifteen item fields were read in order.
			return true;
		}
	}
}
