/*
 * Extends M2C_Cast with one 16-bit attack_speed. Every path first lets M2C_Cast handle its own
 * members through the base call, then adds attack_speed at the end. Binary and text forms
 * therefore both place attack_speed after all of M2C_Cast's data. Load builds an instance from
 * either form.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
	public class M2C_NormalAttack : M2C_Cast
	{
		/// <summary>
		/// Sets its own protocol ID after the M2C_Cast constructor has run.
		/// </summary>
		public M2C_NormalAttack() { ID = ProtocolID.M2C_NormalAttack; }

		public short attack_speed;
		
		public static M2C_NormalAttack Load(byte[] d)
		{
			M2C_NormalAttack p = new M2C_NormalAttack();
			p.Unpack(d); return p;
		}
		public static M2C_NormalAttack Load(string s)
		{
			M2C_NormalAttack p = new M2C_NormalAttack();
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
			// attack_speed is appended after all of M2C_Cast's packed members.
			base.PackMembers(ref p);
			p.Pack_int16(attack_speed);
			
		}
		/// <summary>创建方便服务器保存协议的方法</summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker up = new BinaryUnpacker(d);
			if (unpackID) { ID = (ProtocolID)up.GetU32(); }
			UnpackMembers(ref up); return up.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// It must be read last, after the base members, to match PackMembers.
			attack_speed = u.Get_int16();
			
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			// Hex on a short: an attack_speed of -1 prints as ffff.
			sb.AppendFormat("{0:x}", attack_speed).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string t = p.Substring(1);
				// The braced prefix holds M2C_Cast's text, which base.DefaultParse reads.
				if (base.DefaultParse(ref t))
				{
					int off = t.IndexOf("},", StringComparison.Ordinal);
					if (off >= 0) { p = t.Substring(off + 2); }
				}
			}
			// attack_speed is the only field parsed after the base block.
			if (!ParseShort(ref p, ref attack_speed)) { return false; }
			
			return true;
		}
	}
}
