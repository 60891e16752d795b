using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// A2M 排行榜
    /// </summary>
    public class A2M_RankingPlayers : ProtocolBase
    {


        /// <summary>
        /// 玩家 login id
        /// </summary>
        public long login_id;


        /// <summary>
        /// 職業過濾
        /// </summary>
        public uint uJobFilter;

        /// <summary>
        /// 排行榜種類
        /// </summary>
        public byte cQuertType;

        /// <summary>
        /// 排行玩家
        /// </summary>
        public M2C_RankingPlayer topPlayer;

        /// <summary>
        /// 自己的排名
        /// </summary>
        public M2C_RankingPlayer novaPlayer;

        /// <summary>
        /// 排行玩家
        /// </summary>
        public M2C_RankingPlayer[] rankingPlayers = new M2C_RankingPlayer[0];

        /// <summary>
        /// 協議初始化
        /// </summary>
        public A2M_RankingPlayers()
        {
            // The layout is that of M2C_RankingPlayers with login_id in front, so bytes packed by
            // one will not read correctly as the other.
            ID = ProtocolID.A2M_RankingPlayers;
		}


		#region Network functions

		/// <summary>
		/// 解析 Default Packing 的封包
		/// </summary>
		/// <param name="d">封包內容</param>
		/// <returns>封包類別</returns>
        public static A2M_RankingPlayers Load(byte[] d) { A2M_RankingPlayers p = new A2M_RankingPlayers(); p.Unpack(d); return p; }

		/// <summary>
		/// 解析 Default String 的封包
		/// </summary>
		/// <param name="s">字串內容</param>
		/// <returns>封包類別</returns>
        public static A2M_RankingPlayers Load(string s) { A2M_RankingPlayers p = new A2M_RankingPlayers(); p.Parse(s); return p; }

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
			// After the base fields come login_id (8 bytes), uJobFilter (4), cQuertType (1),
			// topPlayer, novaPlayer, then the array; UnpackMembers reads them in the same order.
			base.PackMembers(ref p);
			p.Pack_int64(login_id);
			p.Pack_uint32(uJobFilter);
			p.Pack_byte(cQuertType);
            p.PackProtocolBase(topPlayer);
            p.PackProtocolBase(novaPlayer);
            // rankingPlayers starts as an empty array rather than null, so a message packed before
            // it is assigned still hands PackArray an array.
            p.PackArray(rankingPlayers);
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
			// Returns the bytes consumed, which covers every nested player and array entry read.
			return p.Index;
		}

		/// <summary>
		/// 預設解封 成員變數
		/// </summary>
		/// <param name="u">Binary 封包</param>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
			login_id = u.Get_int64();
			uJobFilter = u.Get_uint32();
			cQuertType = u.Get_byte();
			topPlayer = u.GetProtocolBase<M2C_RankingPlayer>();
			novaPlayer = u.GetProtocolBase<M2C_RankingPlayer>();
			// Each nested M2C_RankingPlayer is read with its own field order, so changing that
			// type changes this message's layout too.
			rankingPlayers = u.GetArray_ProtocolBase<M2C_RankingPlayer>();
        }

		/// <summary>
		/// 預設字串化
		/// </summary>
		/// <returns>封包內容</returns>
		public override string DefaultToString()
		{
			StringBuilder s = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
			if (s.Length > 0) s.Insert(0, '{').Append("},");
			s.AppendFormat("{0:x}", login_id).Append(',');
			s.AppendFormat("{0:x}", uJobFilter).Append(',');
			s.AppendFormat("{0:x}", cQuertType).Append(',');
			// topPlayer and novaPlayer start as null; StringBuilder appends nothing for null, so
			// an unset player prints as "{},".
			s.Append('{').Append(topPlayer).Append("},");
			s.Append('{').Append(novaPlayer).Append("},");
			s.Append(ArrayToString(rankingPlayers)).Append(',');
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
            if(!ParseLong(ref p, ref login_id)) return false;
            if(!ParseUInt(ref p, ref uJobFilter)) return false;
            if(!ParseByte(ref p, ref cQuertType)) return false;
            if(!ParseProtocol(ref p, out topPlayer)) return false;
            if(!ParseProtocol(ref p, out novaPlayer)) return false;
            // Parse order mirrors DefaultToString; the first field that fails returns false.
            if(!ParseArray(ref p, out rankingPlayers)) return false;
            return true;
		}

		#endregion
	}
}
