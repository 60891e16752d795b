/*
 * Bundles several packed messages into one protocol message: Lengths holds each segment's size and
 * Datas holds all the segments back to back. Add appends a segment, SplitDatas cuts Datas back
 * into segments by walking Lengths, and SplitProtocols hands each segment to
 * ProtocolBase.ParseProtocolData. The two arrays are packed, unpacked, printed and parsed like any
 * other fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRELIN.Network.Protocols
{
	public class MultipleProtocol : ProtocolBase {
		public int[] Lengths = new int[0];
		public byte[] Datas = new byte[0];
		
		public MultipleProtocol() : base() {
			this.ID = ProtocolID.MultipleProtocol;
		}
		
		public static MultipleProtocol Load(byte[] d) {
			var p = new MultipleProtocol();
			p.Unpack(d);
			return p;
		}
		
		public static MultipleProtocol Load(string s) {
			var p = new MultipleProtocol();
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
			p.PackArray(this.Lengths);
			p.PackArray(this.Datas);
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
			this.Lengths= u.GetArray_int32();
			this.Datas= u.GetArray_byte();
		}
		
		public override string DefaultToString() {
			var builder = ProtocolStringBuilderCache.Acquire(128).Append(base.DefaultToString());
			if (builder.Length > 0) { builder.Insert(0, '{').Append("},"); }
			builder.Append(ArrayToString(this.Lengths)).Append(',');
			builder.Append(ArrayToString(this.Datas)).Append(',');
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
			if (!ParseArray(ref p, out this.Lengths)) {
				return false;
			}
			if (!ParseArray(ref p, out this.Datas)) {
				return false;
			}
			return true;
		}
		
		// 对协议列表和数据列表进行操作
		public void Add(ProtocolBase protocol) {
			// Stores the bytes returned by the message's own Pack() as one segment.
			this.Add(protocol.Pack());
		}
		
		public void Add(byte[] data) {
			// Both arrays grow by one copy on each call, so Lengths[i] stays the size of segment i
			// and segments stay in insertion order with no gaps.
			Array.Resize(ref this.Lengths, this.Lengths.Length + 1);
			this.Lengths[this.Lengths.Length - 1] = data.Length;
			// The new segment starts at the old end of Datas; for example, after segments of 3 and
			// 2 bytes it goes at offset 5.
			var base_offset = this.Datas.Length;
			Array.Resize(ref this.Datas, this.Datas.Length + data.Length);
			Buffer.BlockCopy(data, 0, this.Datas, base_offset, data.Length);
		}
		
		public IEnumerable<ProtocolBase> SplitProtocols() {
			// Lazy: nothing is split or parsed until the caller enumerates, and each segment is
			// parsed only when it is reached.
			foreach (var data in this.SplitDatas()) {
				yield return ProtocolBase.ParseProtocolData(data);
			}
		}
		
		public IEnumerable<byte[]> SplitDatas() {
			var index = 0;
			// Segments are cut in Lengths order starting at offset 0. With Lengths [3,4] and 5
			// bytes of Datas, the first segment is bytes 0 to 2, then 4 exceeds the 2 bytes left
			// and the walk stops; any bytes after the last listed segment are ignored.
			for (var i = 0; i < this.Lengths.Length; ++i) {
				var length = this.Lengths[i];
				if (length < 0 || length > this.Datas.Length - index) {
					yield break;
				}
				var data = new byte[length];
				Buffer.BlockCopy(this.Datas, index, data, 0, length);
				index += length;
				yield return data;
			}
		}
	}
}
