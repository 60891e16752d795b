using System.Text;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 向 world 取得排行榜
    /// </summary>
    public class C2M_RankingGet : ProtocolBase
    {


        /// <summary>
        /// 每次一次回的人數;
        /// </summary>
        public const uint QUERY_AMOUNT = 20;


        /// <summary>
        /// 有哪些種類檔排約嗎
        /// </summary>
        public enum QUERY_TYPE: byte
        {
            None = 0,
            BATPWR = 1,
            HP = 2,
            SP = 3,
            PHYATK = 4,
            PHYDEF = 5,
            MAGATK = 6,
            MAGDEF = 7,
            /// <summary>
            /// LV keeps the value 8 so later members do not shift; using it raises a compiler
            /// warning.
            /// </summary>
            [System.Obsolete("AGOS account 表上的 level 已無作用 請改查 job")]
            LV = 8,
            MONEY = 9,
            /// <summary>
            /// Values continue implicitly from MONEY: RANKING_RESTRICTION is 10 through
            /// RANKING_ARENA at 15. Inserting a member above them renumbers them and changes what
            /// cQuertType sends.
            /// </summary>
            RANKING_RESTRICTION,
            RANKING_COUNTRY,
            RANKING_COUNTRY_NEGO,
            RANKING_ARTIFACT_NEGO,
            RANKING_HERO_NEGO,
            RANKING_ARENA,
        };


        /// <summary>
        /// 預設的種類
        /// </summary>
        public const QUERY_TYPE DEFAULT_QUERY_TYPE = QUERY_TYPE.BATPWR;

        /// <summary>
        /// 索引
        /// </summary>
        public uint uOrder;

        /// <summary>
        /// 方向
        /// </summary>
        public uint uRange;

        /// <summary>
        /// 職業過濾
        /// </summary>
        public uint uJobFilter = 1;

        /// <summary>
        /// 排行榜種類
        /// </summary>
        public byte cQuertType;

        /// <summary>
        /// 協議初始化
        /// </summary>
        public C2M_RankingGet()
        {
            // Only the ID is set here; cQuertType stays 0 (None) rather than DEFAULT_QUERY_TYPE,
            // and uJobFilter starts at 1 from its initialiser.
            ID = ProtocolID.C2M_RankingGet;
		}


		#region Network functions

		/// <summary>
		/// 解析 Default Packing 的封包
		/// </summary>
		/// <param name="d">封包內容</param>
		/// <returns>封包類別</returns>
        public static C2M_RankingGet Load(byte[] d) { C2M_RankingGet p = new C2M_RankingGet(); p.Unpack(d); return p; }

		/// <summary>
		/// 解析 Default String 的封包
		/// </summary>
		/// <param name="s">字串內容</param>
		/// <returns>封包類別</returns>
        public static C2M_RankingGet Load(string s) { C2M_RankingGet p = new C2M_RankingGet(); p.Parse(s); return p; }

		/// <summary>
		/// 預設封裝
		/// </summary>
		/// <param name="packID">是否要寫入 protocol ID</param>
		/// <returns>封包內容</returns>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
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
			base.PackMembers(ref p);
            // Wire order is uOrder, uRange, uJobFilter, then the one-byte query type;
            // UnpackMembers must mirror it.
            p.Pack_uint32(uOrder);
            p.Pack_uint32(uRange);
            p.Pack_uint32(uJobFilter);
            p.Pack_byte(cQuertType);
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
            uRange = u.Get_uint32();
            uJobFilter = u.Get_uint32();
            // The byte is stored as is and is not checked against QUERY_TYPE, so values outside
            // the enum pass through.
            cQuertType = u.Get_byte();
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
			s.AppendFormat("{0:x}", uRange).Append(',');
			s.AppendFormat("{0:x}", uJobFilter).Append(',');
			// Hex text, e.g. RANKING_ARENA (15) becomes "f,".
			s.AppendFormat("{0:x}", cQuertType).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		/// <summary>
		/// 預設字串解析
		/// </summary>
		/// <param name="p">欲解析字串</param>
		public override bool DefaultParse(ref string p)
		{
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{') {
				string header = p.Substring(1);
				if (base.DefaultParse(ref header)) {
					int headerEndIdx = header.IndexOf("},", System.StringComparison.Ordinal);
					if (headerEndIdx >= 0) { p = header.Substring(headerEndIdx + 2); }
				}
			}
            // Fields are parsed in written order; a failure returns false and leaves later fields
            // at their previous values, e.g. uJobFilter keeps 1 on a fresh object.
            if(!ParseUInt(ref p, ref uOrder)) return false;
            if(!ParseUInt(ref p, ref uRange)) return false;
            if(!ParseUInt(ref p, ref uJobFilter)) return false;
            if(!ParseByte(ref p, ref cQuertType)) return false;
            return true;
		}

		#endregion
	}
}
