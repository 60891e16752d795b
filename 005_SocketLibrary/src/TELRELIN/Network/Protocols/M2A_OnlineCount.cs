/*
 * Reports a count together with two one-byte set identifiers. After the base members it packs
 * cSetID, cSubSetID, then Count as uint32, and every other path reads them in that order. The text
 * form writes each field in hex followed by a comma. Load builds an instance from bytes or text.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
	/// <summary>目前大區在線人數</summary>
	public class M2A_OnlineCount : ProtocolBase
	{
		public M2A_OnlineCount() { ID = ProtocolID.M2A_OnlineCount; }

		public byte cSetID;
		public byte cSubSetID;
		/// <summary>回應人數</summary>
		public uint Count;
		
		public static M2A_OnlineCount Load(byte[] d)
		{
			M2A_OnlineCount p = new M2A_OnlineCount();
			p.Unpack(d); return p;
		}
		public static M2A_OnlineCount Load(string s)
		{
			M2A_OnlineCount p = new M2A_OnlineCount();
			p.Parse(s); return p;
		}
		/// <summary>创建方便客户端保存协议的方法</summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker m_packer = new BinaryPacker();
			// The protocol ID prefix is present only when packID is true.
			if (packID) { m_packer.PackU32((uint)ID); }
			PackMembers(ref m_packer);
			return m_packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The wire order is cSetID, cSubSetID, Count; UnpackMembers must match it.
			p.Pack_byte(cSetID);
			p.Pack_byte(cSubSetID);
			p.Pack_uint32(Count);
		}
		/// <summary>创建方便服务器保存协议的方法</summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker up = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)up.GetU32(); }
			// The returned Index points just past Count.
			UnpackMembers(ref up); return up.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			cSetID = u.Get_byte();
			cSubSetID = u.Get_byte();
			Count = u.Get_uint32();
			
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			// Byte fields print in hex, so a value of 10 shows as a.
			sb.AppendFormat("{0:x}", cSetID).Append(',');
			sb.AppendFormat("{0:x}", cSubSetID).Append(',');
			// A Count of 1500 is written as 5dc.
			sb.AppendFormat("{0:x}", Count).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			// Empty input succeeds without touching any field.
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string t = p.Substring(1);
				if (base.DefaultParse(ref t))
				{
					int off = t.IndexOf("},", StringComparison.Ordinal);
					if (off >= 0) { p = t.Substring(off + 2); }
				}
			}
			if (!ParseByte(ref p, ref cSetID)) { return false; }
			if (!ParseByte(ref p, ref cSubSetID)) { return false; }
			// Parsing stops at the first field that fails; the bytes parsed before it keep their
			// new values.
			if (!ParseUInt(ref p, ref Count)) { return false; }
			
			return true;
		}
	}
}
