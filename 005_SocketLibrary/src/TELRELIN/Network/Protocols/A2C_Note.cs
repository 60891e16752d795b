/*
 * Carries a note message made of a numeric note ID and string parameters, in binary or
 * comma-separated text form. Load builds an instance from either form through the inherited Unpack
 * or Parse. PackMembers and UnpackMembers handle the base fields first, then uNoteID and Params,
 * always in that order. DefaultToString and DefaultParse use the same order in text, with any base
 * text wrapped in braces.
 */
using System;
using System.Text;

namespace TELRELIN.Network.Protocols
{
	/// <summary>认证登录服务器</summary>
	public class A2C_Note : ProtocolBase
	{
		/// <summary>
		/// Note ID value 208, which can be put in uNoteID, for example through
		/// Create(ID_VERSION_MISMATCH).
		/// </summary>
		public const UInt32 ID_VERSION_MISMATCH = 208;

		public A2C_Note() { ID = ProtocolID.A2C_Note; }

		/// <summary>NoteID</summary>
		public UInt32 uNoteID;
		/// <summary>提示内容参数</summary>
		public string[] Params;

		
		public static A2C_Note Load(byte[] d)
		{
			A2C_Note p = new A2C_Note();
			p.Unpack(d); return p;
		}
		public static A2C_Note Load(string s)
		{
			A2C_Note p = new A2C_Note();
			p.Parse(s); return p;
		}
		/// <summary>创建方便客户端保存协议的方法</summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker m_packer = new BinaryPacker();
			// With packID the uint32 protocol ID leads the buffer, so the reader must unpack with
			// unpackID true to stay aligned.
			if (packID) { m_packer.PackU32((uint)ID); }
			PackMembers(ref m_packer);
			return m_packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// This sequence is the wire layout; UnpackMembers must read the fields back in exactly
			// this order.
			p.Pack_uint32(uNoteID);
			p.PackArray(Params);
		}
		/// <summary>创建方便服务器保存协议的方法</summary>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker up = new BinaryUnpacker(d);
			// The ID read here replaces the one the constructor set.
			if (unpackID) { ID = (ProtocolID)up.GetU32(); }
			// Index is the position just past the last field read, which tells the caller how many
			// bytes this message used.
			UnpackMembers(ref up); return up.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			uNoteID = u.Get_uint32();
			Params = u.GetArray_string();
			
		}
		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			// Base text, if any, becomes {base}, so DefaultParse can recognise it by the leading
			// brace and skip past it.
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			// The value is written as hex with no prefix, so a uNoteID of 208 is written as d0.
			sb.AppendFormat("{0:x}", uNoteID).Append(',');
			sb.Append(ArrayToString(Params)).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			// Empty input counts as success and leaves every field as it was.
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string t = p.Substring(1);
				if (base.DefaultParse(ref t))
				{
					// p moves past the first "}," only when base parsing succeeds; otherwise the
					// fields are parsed from the original string.
					int off = t.IndexOf("},", StringComparison.Ordinal);
					if (off >= 0) { p = t.Substring(off + 2); }
				}
			}
			if (!ParseUInt(ref p, ref uNoteID)) { return false; }
			if (!ParseArray(ref p, out Params)) { return false; }

			return true;
		}

		/// <summary>
		/// The plain constructor leaves Params null; Create sets the given note ID and an empty
		/// parameter array.
		/// </summary>
		public static A2C_Note Create(UInt32 id)
		{
			return new A2C_Note {
				uNoteID = id,
				Params = new string[0]
			};
		}
	}
}
