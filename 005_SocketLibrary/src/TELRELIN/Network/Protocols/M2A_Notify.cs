/*
 * Notice message carrying an array of DB_NOTIFY_DATA records. After the base members, the whole
 * array is packed with PackArray and read back with GetArray_ProtocolBase, so each element uses
 * its own packing logic. The text form writes the array through ArrayToString, and DefaultParse
 * reads it with the generic ParseArray. Load builds an instance from either form.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
	/// <summary>通知公告</summary>
	public class M2A_Notify : ProtocolBase
	{
		public M2A_Notify() { ID = ProtocolID.M2A_Notify; }

		/// <summary>
		/// Starts as an empty array, so a fresh instance packs an empty list rather than null.
		/// </summary>
		public DB_NOTIFY_DATA[] Notifys = new DB_NOTIFY_DATA[0];

		
		public static M2A_Notify Load(byte[] d)
		{
			M2A_Notify p = new M2A_Notify();
			p.Unpack(d); return p;
		}
		public static M2A_Notify Load(string s)
		{
			M2A_Notify p = new M2A_Notify();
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
			// The array is the only field after the base members.
			p.PackArray(Notifys);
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
			// Each element is unpacked as a DB_NOTIFY_DATA, in the order the array was packed.
			Notifys = u.GetArray_ProtocolBase<DB_NOTIFY_DATA>();
			
		}



		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			// Elements are rendered by ArrayToString and followed by one trailing comma.
			sb.Append(ArrayToString(Notifys)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			// Empty text is a success and keeps the current array.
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
			// The type argument tells ParseArray to build DB_NOTIFY_DATA elements.
			if (!ParseArray<DB_NOTIFY_DATA>(ref p, out Notifys)) { return false; }
			
			return true;
		}
	}
}
