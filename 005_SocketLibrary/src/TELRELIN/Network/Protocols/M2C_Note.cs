/*
 * Note message sent to clients: a note ID, string parameters, a display flag, sender name and ID,
 * a type byte, an icon byte, an extra ID and a timestamp. PackMembers writes these in an order
 * that differs from their declaration order. UnpackMembers, DefaultToString and DefaultParse all
 * follow the packed order, so any new field must be added to all four in the same place. NoteTime
 * starts at construction time and pSender starts as the text _STRING_.GetString returns for its
 * fixed key; both are replaced when a message is unpacked or parsed. Create makes a note with only
 * the ID and an empty parameter array.
 */
using System;
using System.Text;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols
{
	public class M2C_Note : ProtocolBase
	{
		public M2C_Note() { ID = ProtocolID.M2C_Note; }

		/// <summary>提示ID，目前上限2的24次方的數值</summary>
		public UInt32 uNoteID;
		/// <summary>提示所需的參數</summary>
		public string[] Params = new string[0];
		/// <summary>訊息是否需要提示到聊天視窗</summary>
		public bool bShowTitle;
		/// <summary>
		/// <MsgCode></MsgCode>
		/// <Player></Player>
		/// <Teamster></Teamster>
		/// <Guild></Guild>
		/// <Careers></Careers>
		/// <World></World>
		/// <Province></Province>
		/// <Area></Area>
		/// <Country></Country>
		/// <Horn></Horn>
		/// <SystemMessage></SystemMessage>
		/// <GameMaster></GameMaster>
		/// <Other></Other>
		 /// </summary>
		public byte bType;
		/// <summary>提供給客戶端暫時使用，不需要放頻道和Sender。
		/// <Guild guildName = \"碎星魔族\" /></summary>
		public byte cIcon;
		/// <summary>
		/// 可以用來保存ID
		/// </summary>
		public long extraID;
		/// <summary>訊息送出時間</summary>
		public DateTime NoteTime = DateTime.Now;
		/// <summary>送出者名稱</summary>
		public string pSender = _STRING_.GetString(1067u);
		/// <summary>送出者ID</summary>
		public Int64 lSenderID;
		
		
		public static M2C_Note Load(byte[] d)
		{
			M2C_Note p = new M2C_Note();
			p.Unpack(d); return p;
		}
		public static M2C_Note Load(string s)
		{
			M2C_Note p = new M2C_Note();
			p.Parse(s); return p;
		}
		/// <summary>创建方便客户端保存协议的方法</summary>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker m_packer = new BinaryPacker();
			// When packID is set, the uint32 ID precedes the members and the reader must pass
			// unpackID true.
			if (packID) { m_packer.PackU32((uint)ID); }
			PackMembers(ref m_packer);
			return m_packer.GetBuffer();
		}
		public override void PackMembers(ref BinaryPacker p)
		{
			base.PackMembers(ref p);
			// The wire order is uNoteID, Params, bShowTitle, pSender, lSenderID, bType, cIcon,
			// extraID, NoteTime, not the order the fields are declared in.
			p.Pack_uint32(uNoteID);
			p.PackArray(Params);
			p.Pack_boolean(bShowTitle);
			p.Pack_string(pSender);
			p.Pack_int64(lSenderID);
			p.Pack_byte(bType);
			p.Pack_byte(cIcon);
			p.Pack_int64(extraID);
			// NoteTime comes last; a reader that stops early never overwrites the
			// construction-time default.
			p.Pack_datetime(NoteTime);
		}
		/// <summary>创建方便服务器保存协议的方法</summary>
		/// <param name="d">接收到的原始数据内容</param>
		/// <param name="unpackID">解开的协议是否含有协议id在数据内</param>
		/// <returns>返回序列化最后的位置</returns>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker up = new BinaryUnpacker(d);
			// The ID read from the stream replaces the constructor's ID.
			if (unpackID) { ID = (ProtocolID)up.GetU32(); }
			UnpackMembers(ref up); return up.Index;
		}
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			// Each read mirrors one Pack_ call above, in the same sequence.
			uNoteID = u.Get_uint32();
			Params = u.GetArray_string();
			bShowTitle = u.Get_boolean();
			pSender = u.Get_string();
			lSenderID = u.Get_int64();
			bType = u.Get_byte();
			cIcon = u.Get_byte();
			extraID = u.Get_int64();
			// The sent time replaces the DateTime.Now value set when the instance was created.
			NoteTime = u.Get_datetime();
		}



		public override string DefaultToString()
		{
			StringBuilder sb = ProtocolStringBuilderCache.Acquire(128);
			sb.Append(base.DefaultToString());
			if (sb.Length > 0) { sb.Insert(0, '{').Append("},"); }
			// Hex without prefix: a uNoteID of 255 is written as ff.
			sb.AppendFormat("{0:x}", uNoteID).Append(',');
			sb.Append(ArrayToString(Params)).Append(',');
			// The flag is written as 1 or 0 followed by a comma.
			sb.Append(bShowTitle ? "1," : "0,");
			// The sender name is written as is, not in hex.
			sb.Append(pSender).Append(',');
			sb.AppendFormat("{0:x}", lSenderID).Append(',');
			sb.AppendFormat("{0:x}", bType).Append(',');
			sb.AppendFormat("{0:x}", cIcon).Append(',');
			sb.AppendFormat("{0:x}", extraID).Append(',');
			// The time is kept to the second on a 24-hour clock; fractions of a second are dropped
			// from the text.
			sb.AppendFormat("{0:yyyy/MM/dd HH:mm:ss}", NoteTime).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(sb);
		}


		public override bool DefaultParse(ref string p)
		{
			// Empty text is accepted and keeps the defaults, including the construction-time
			// NoteTime.
			if (string.IsNullOrEmpty(p)) { return true; }
			if (p[0] == '{')
			{
				string t = p.Substring(1);
				if (base.DefaultParse(ref t))
				{
					int off = t.IndexOf("},", StringComparison.Ordinal);
					// p skips the braced base block only when base parsing succeeds.
					if (off >= 0) { p = t.Substring(off + 2); }
				}
			}
			if (!ParseUInt(ref p, ref uNoteID)) { return false; }
			if (!ParseArray(ref p, out Params)) { return false; }
			if (!ParseBool(ref p, ref bShowTitle)) { return false; }
			// The sender name follows bShowTitle, matching DefaultToString.
			if (!ParseString(ref p, ref pSender)) { return false; }
			if (!ParseLong(ref p, ref lSenderID)) { return false; }
			if (!ParseByte(ref p, ref bType)) { return false; }
			if (!ParseByte(ref p, ref cIcon)) { return false; }
			if (!ParseLong(ref p, ref extraID)) { return false; }
			// The time is parsed last, matching its position in the text.
			if (!ParseTime(ref p, ref NoteTime)) { return false; }

			return true;
		}

		/// <summary>
		/// Returns a note with the given ID and no parameters; the other fields keep their initial
		/// values.
		/// </summary>
		public static M2C_Note Create(uint id)
		{
			return new M2C_Note
			{
				uNoteID = id,
				Params = new string[0]
			};
		}
	}
}
