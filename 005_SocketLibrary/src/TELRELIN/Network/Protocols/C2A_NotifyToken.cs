/*
 * Client message that sends a token with a platform byte and a type byte. The three fields are
 * packed as byte, string, byte after the base members, and every other path reads them in that
 * order. The PLATFORM_ and TYPE_ constants give the values defined for the two bytes. Load builds
 * an instance from bytes or text.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
	public class C2A_NotifyToken : ProtocolBase
	{
		public C2A_NotifyToken() { ID = ProtocolID.C2A_NotifyToken; }

		/// <summary>
		/// The PLATFORM_ constants below are the values defined for this byte; type pairs with the
		/// TYPE_ constants.
		/// </summary>
		public byte platform;
		/// <summary>
		/// Starts as an empty string rather than null.
		/// </summary>
		public string token = string.Empty;
		public byte type;
		public const byte PLATFORM_EDITOR = 0;
		public const byte PLATFORM_ANDROID = 1;
		public const byte PLATFORM_IPHONE = 2;
		public const byte TYPE_SOLO = 0;
		public const byte TYPE_ALL = 1;
		
		public static C2A_NotifyToken Load(byte[] d)
		{
			C2A_NotifyToken p = new C2A_NotifyToken();
			p.Unpack(d); return p;
		}
		public static C2A_NotifyToken Load(string s)
		{
			C2A_NotifyToken p = new C2A_NotifyToken();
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
			// The wire order is platform, token, type; UnpackMembers mirrors it.
			p.Pack_byte(platform);
			p.Pack_string(token);
			p.Pack_byte(type);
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
			platform = u.Get_byte();
			// The string sits between the two bytes, so its length decides where type is read
			// from.
			token = u.Get_string();
			type = u.Get_byte();
			
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			sb.AppendFormat("{0:x}", platform).Append(',');
			// The token is appended as is, not in hex like the byte fields.
			sb.Append(token).Append(',');
			sb.AppendFormat("{0:x}", type).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			// Empty input returns true with no fields changed.
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string t = p.Substring(1);
				if (base.DefaultParse(ref t))
				{
					int off = t.IndexOf("},", StringComparison.Ordinal);
					// Only a successful base parse moves p past the braced block.
					if (off >= 0) { p = t.Substring(off + 2); }
				}
			}
			if (!ParseByte(ref p, ref platform)) { return false; }
			// token is taken from the text between platform and type.
			if (!ParseString(ref p, ref token)) { return false; }
			if (!ParseByte(ref p, ref type)) { return false; }
			
			return true;
		}
	}
}
