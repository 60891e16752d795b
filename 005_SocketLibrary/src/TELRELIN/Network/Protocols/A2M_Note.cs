/*
 * Note message holding an ID, string parameters, a one-byte channel type and a 64-bit extra ID. It
 * derives from ProtocolToClient, so that class's members are packed and parsed before these.
 * Packing writes uNoteID, Params, cType and lExtraID in that order. Unpacking, DefaultToString and
 * DefaultParse follow the same sequence, so all four must change together. Load turns bytes or
 * text into a new instance.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
	public class A2M_Note : ProtocolToClient
	{
		public A2M_Note() { ID = ProtocolID.A2M_Note; }

		/// <summary>提示ID，目前上限2的24次方的数值</summary>
		public uint uNoteID;
		/// <summary>提示所需的参数....QuickFix_MUI客户端接受消息无法保證參數的准確性</summary>
		public string[] Params;
		/// <summary>0:玩家, 1:私聊, 2:帮派, 3:小队, 4:世界, 5:省, 6:地区, 7:全国, 100:系统, 200:GM</summary>
		public byte cType;
		/// <summary>特殊用处, 玩家聊天时存放发送者ID</summary>
		public long lExtraID;

		
		public static A2M_Note Load(byte[] d)
		{
			A2M_Note p = new A2M_Note();
			p.Unpack(d); return p;
		}
		public static A2M_Note Load(string s)
		{
			A2M_Note p = new A2M_Note();
			p.Parse(s); return p;
		}
		/// <summary>创建方便客户端保存协议的方法</summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker m_packer = new BinaryPacker();
			// The protocol ID is written only when asked, and must be matched by unpackID on the
			// receiving side.
			if (packID) { m_packer.PackU32((uint)ID); }
			PackMembers(ref m_packer);
			return m_packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The wire order after the base members is uNoteID, Params, cType, lExtraID.
			p.Pack_uint32(uNoteID);
			p.PackArray(Params);
			p.Pack_byte(cType);
			p.Pack_int64(lExtraID);
		}
		/// <summary>创建方便服务器保存协议的方法</summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker up = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)up.GetU32(); }
			// The returned Index is the offset after lExtraID, the last field read.
			UnpackMembers(ref up); return up.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			uNoteID = u.Get_uint32();
			Params = u.GetArray_string();
			cType = u.Get_byte();
			lExtraID = u.Get_int64();
			
		}



		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			// Any base text is braced as {base}, so DefaultParse can skip it as one block.
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			sb.AppendFormat("{0:x}", uNoteID).Append(',');
			sb.Append(ArrayToString(Params)).Append(',');
			// cType and lExtraID are hex as well; an lExtraID of -1 prints as sixteen f digits,
			// the two's complement of a long.
			sb.AppendFormat("{0:x}", cType).Append(',');
			sb.AppendFormat("{0:x}", lExtraID).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			// An empty string parses successfully and changes nothing.
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string t = p.Substring(1);
				if (base.DefaultParse(ref t))
				{
					int off = t.IndexOf("},", StringComparison.Ordinal);
					// p skips past the braced base block only if the base parse succeeded.
					if (off >= 0) { p = t.Substring(off + 2); }
				}
			}
			if (!ParseUInt(ref p, ref uNoteID)) { return false; }
			if (!ParseArray(ref p, out Params)) { return false; }
			if (!ParseByte(ref p, ref cType)) { return false; }
			// Parsing stops at the first field that fails, so fields before it keep their new
			// values.
			if (!ParseLong(ref p, ref lExtraID)) { return false; }
			
			return true;
		}
	}
}
