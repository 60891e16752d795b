using System.Text;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// M2C 單個玩家的排行
    /// </summary>
    public class M2C_RankingPlayer : ProtocolBase
    {
        /// <summary>
        /// 排行
        /// </summary>
        public uint uOrder;

        /// <summary>
        /// 角色名稱
        /// </summary>
        public string sName;

        /// <summary>
        /// 排行所依附的指標
        /// </summary>
        public uint uValue;

        /// <summary>
        /// 角色 login id
        /// </summary>
        public long login_id;

        /// <summary>
        /// 玩家上傳的模型外觀
        /// </summary>
        public byte cPlayerIcon;

        /// <summary>
        /// 協議初始化
        /// </summary>
        public M2C_RankingPlayer()
        {
            // This type is also packed nested inside both ranking-list messages, so changing its
            // fields changes their layout as well.
            ID = ProtocolID.M2C_RankingPlayer;
		}


		#region Network functions

		/// <summary>
		/// 解析 Default Packing 的封包
		/// </summary>
		/// <param name="d">封包內容</param>
		/// <returns>封包類別</returns>
        public static M2C_RankingPlayer Load(byte[] d) { M2C_RankingPlayer p = new M2C_RankingPlayer(); p.Unpack(d); return p; }

		/// <summary>
		/// 解析 Default String 的封包
		/// </summary>
		/// <param name="s">字串內容</param>
		/// <returns>封包類別</returns>
        public static M2C_RankingPlayer Load(string s) { M2C_RankingPlayer p = new M2C_RankingPlayer(); p.Parse(s); return p; }

		/// <summary>
		/// 預設封裝
		/// </summary>
		/// <param name="packID">是否要寫入 protocol ID</param>
		/// <returns>封包內容</returns>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			// The 4-byte ID is written only when packID is true; DefaultUnpack must be called with
			// the matching flag.
			if (packID) p.PackU32((uint)ID);
			PackMembers(ref p);
			return p.GetBuffer();
		}

		/// <summary>
		/// 預設封裝 成員變數
		/// </summary>
		/// <param name="p">Binary 封包</param>
		public override void PackMembers(ref BinaryPacker p)
		{
			// After the base fields come uOrder (4 bytes), sName, uValue (4), login_id (8) and
			// cPlayerIcon (1); UnpackMembers must follow the same order.
			base.PackMembers(ref p);
            p.Pack_uint32(uOrder);
            p.Pack_string(sName);
            p.Pack_uint32(uValue);
            p.Pack_int64(login_id);
            p.Pack_byte(cPlayerIcon);
        }

		/// <summary>
		/// 預設解封
		/// </summary>
		/// <param name="d">封包內容</param>
		/// <param name="unpackID">是否要讀取 protocol ID</param>
		/// <returns>讀取長度</returns>
		public override int DefaultUnpack(byte[] d, bool unpackID)
		{
			BinaryUnpacker p = new BinaryUnpacker(d);
			if (unpackID) ID = (ProtocolID)p.GetU32();
			UnpackMembers(ref p);
			// Returns the bytes consumed, which lets a caller find where this entry ends.
			return p.Index;
		}

		/// <summary>
		/// 預設解封 成員變數
		/// </summary>
		/// <param name="u">Binary 封包</param>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
            uOrder = u.Get_uint32();
            // The name sits between two fixed-width fields, so the order here must match
            // PackMembers exactly.
            sName = u.Get_string();
            uValue = u.Get_uint32();
            login_id = u.Get_int64();
            cPlayerIcon = u.Get_byte();
        }

		/// <summary>
		/// 預設字串化
		/// </summary>
		/// <returns>封包內容</returns>
		public override string DefaultToString()
		{
			StringBuilder s = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
			if (s.Length > 0) s.Insert(0, '{').Append("},");
			s.AppendFormat("{0:x}", uOrder).Append(',');
			// sName is appended as it stands rather than as hex; a null name appends nothing.
			s.Append(sName).Append(',');
			s.AppendFormat("{0:x}", uValue).Append(',');
			s.AppendFormat("{0:x}", login_id).Append(',');
			// A cPlayerIcon of 12 prints as "c".
			s.AppendFormat("{0:x}", cPlayerIcon).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		/// <summary>
		/// 預設字串解析
		/// </summary>
		/// <param name="p">欲解析字串</param>
		public override bool DefaultParse(ref string p)
		{
			// Null or empty text counts as success and leaves every field unchanged.
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{') {
				string header = p.Substring(1);
				if (base.DefaultParse(ref header)) {
					int headerEndIdx = header.IndexOf("},", System.StringComparison.Ordinal);
					// p skips the header only when the base parse succeeds and "}," is found.
					if (headerEndIdx >= 0) { p = header.Substring(headerEndIdx + 2); }
				}
			}
            // Parse order mirrors DefaultToString; the first field that fails returns false.
            if(!ParseUInt(ref p, ref uOrder)) return false;
            if(!ParseString(ref p, ref sName)) return false;
            if(!ParseUInt(ref p, ref uValue)) return false;
            if(!ParseLong(ref p, ref login_id)) return false;
            if(!ParseByte(ref p, ref cPlayerIcon)) return false;
            return true;
		}

		#endregion
	}
}
