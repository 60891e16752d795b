/*
 * Tells the client which UI to open, using a single type byte. After the base members only cType
 * is packed, unpacked, written as hex text and parsed back. The nested TYPE enum names the values
 * defined for that byte. Load builds an instance from bytes or text.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
	/// <summary>打開與玩家相關的UI</summary>
	public class M2C_OpenUI : ProtocolBase
	{
		public M2C_OpenUI() { ID = ProtocolID.M2C_OpenUI; }

		/// <summary>
		/// Stored as a raw byte, not as TYPE; assign a value such as (byte)TYPE.SHOP.
		/// </summary>
		public byte cType;
		/// <summary>打開與玩家相關的UI</summary>
		public enum TYPE : byte
		{
			/// <summary>
			/// Implicit numbering gives SOCIAL 0, SHOP 1 and REVIVE 2.
			/// </summary>
			SOCIAL = 0,
			SHOP,
			REVIVE,
		}
		public static M2C_OpenUI Load(byte[] d)
		{
			M2C_OpenUI p = new M2C_OpenUI();
			p.Unpack(d); return p;
		}
		public static M2C_OpenUI Load(string s)
		{
			M2C_OpenUI p = new M2C_OpenUI();
			p.Parse(s); return p;
		}
		/// <summary>创建方便客户端保存协议的方法</summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker m_packer = new BinaryPacker();
			if (packID) { m_packer.PackU32((uint)ID); }
			PackMembers(ref m_packer);
			return m_packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// cType is the only member after the base fields.
			p.Pack_byte(cType);
		}
		/// <summary>创建方便服务器保存协议的方法</summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker up = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)up.GetU32(); }
			// Index ends just past cType.
			UnpackMembers(ref up); return up.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// No range check is applied; any byte read is stored unchanged.
			cType = u.Get_byte();
		}



		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			// A cType of 2 (REVIVE) is written as 2, followed by a comma.
			sb.AppendFormat("{0:x}", cType).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			// Empty input returns true and leaves cType unchanged.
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
			// cType is read from whatever text remains after the optional braced base block.
			if (!ParseByte(ref p, ref cType)) { return false; }
			
			return true;
		}
	}
}
