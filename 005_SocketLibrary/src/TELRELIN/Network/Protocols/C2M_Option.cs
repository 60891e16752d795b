/*
 * Client message with a 32-bit start_group and a one-byte option. Both are packed after the base
 * members in that order, and unpacking, DefaultToString and DefaultParse all keep the same order.
 * The text form writes each value in hex followed by a comma. Load creates an instance from bytes
 * or text.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
	public class C2M_Option : ProtocolBase
	{
		public C2M_Option() { ID = ProtocolID.C2M_Option; }

		public UInt32 start_group;
		public byte option;
		
		public static C2M_Option Load(byte[] d)
		{
			C2M_Option p = new C2M_Option();
			p.Unpack(d); return p;
		}
		public static C2M_Option Load(string s)
		{
			C2M_Option p = new C2M_Option();
			p.Parse(s); return p;
		}
		/// <summary>创建方便客户端保存协议的方法</summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker m_packer = new BinaryPacker();
			// The leading ID is optional; the reader's unpackID flag must match the writer's
			// packID.
			if (packID) { m_packer.PackU32((uint)ID); }
			PackMembers(ref m_packer);
			return m_packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// start_group goes first, then option; UnpackMembers reads them the same way.
			p.Pack_uint32(start_group);
			p.Pack_byte(option);
		}
		/// <summary>创建方便服务器保存协议的方法</summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker up = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)up.GetU32(); }
			// The return value is the byte offset after option.
			UnpackMembers(ref up); return up.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			start_group = u.Get_uint32();
			option = u.Get_byte();
			
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			// Hex output: a start_group of 4096 is written as 1000.
			sb.AppendFormat("{0:x}", start_group).Append(',');
			sb.AppendFormat("{0:x}", option).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) { return true; }
			// An empty string is accepted and leaves both fields unchanged.
			if (p[0] == '{')
			{
				string t = p.Substring(1);
				if (base.DefaultParse(ref t))
				{
					int off = t.IndexOf("},", StringComparison.Ordinal);
					// p moves past the first "}," only after base parsing succeeds.
					if (off >= 0) { p = t.Substring(off + 2); }
				}
			}
			if (!ParseUInt(ref p, ref start_group)) { return false; }
			if (!ParseByte(ref p, ref option)) { return false; }
			
			return true;
		}
	}
}
