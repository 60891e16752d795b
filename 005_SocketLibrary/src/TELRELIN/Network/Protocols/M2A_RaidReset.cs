using System.Text;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 刪除隊伍內掃蕩的 dirty tag
    /// </summary>
    public class M2A_RaidReset : ProtocolBase
    {


        /// <summary>
        /// 玩家 ID
        /// </summary>
        public long LoginId;


        /// <summary>
        /// 公會 ID
        /// </summary>
        public long GuildId;


        /// <summary>
        /// 隊伍編號
        /// </summary>
        public long GroupId;


        /// <summary>
        /// 協議初始化
        /// </summary>
        public M2A_RaidReset()
        {
            // The ID set here is the only thing that tells this message apart from A2M_RaidReset,
            // which packs the same three int64 fields in the same order.
            ID = ProtocolID.M2A_RaidReset;
		}


		#region Network functions

		/// <summary>
		/// 解析 Default Packing 的封包
		/// </summary>
		/// <param name="d">封包內容</param>
		/// <returns>封包類別</returns>
        public static M2A_RaidReset Load(byte[] d) { M2A_RaidReset p = new M2A_RaidReset(); p.Unpack(d); return p; }

		/// <summary>
		/// 解析 Default String 的封包
		/// </summary>
		/// <param name="s">字串內容</param>
		/// <returns>封包類別</returns>
        public static M2A_RaidReset Load(string s) { M2A_RaidReset p = new M2A_RaidReset(); p.Parse(s); return p; }

		/// <summary>
		/// 預設封裝
		/// </summary>
		/// <param name="packID">是否要寫入 protocol ID</param>
		/// <returns>封包內容</returns>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			// The 4-byte ID comes before the fields only when packID is true; the reader must pass
			// the same flag to DefaultUnpack or every field shifts by 4 bytes.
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
			// Base fields first, then LoginId, GuildId and GroupId at 8 bytes each; UnpackMembers
			// must read them in exactly this order.
			base.PackMembers(ref p);
            p.Pack_int64(LoginId);
            p.Pack_int64(GuildId);
            p.Pack_int64(GroupId);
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
			// Bytes consumed: the base fields plus 24, plus 4 more when the ID was read.
			return p.Index;
		}

		/// <summary>
		/// 預設解封 成員變數
		/// </summary>
		/// <param name="u">Binary 封包</param>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
            LoginId = u.Get_int64();
            GuildId = u.Get_int64();
            GroupId = u.Get_int64();
        }

		/// <summary>
		/// 預設字串化
		/// </summary>
		/// <returns>封包內容</returns>
		public override string DefaultToString()
		{
			StringBuilder s = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
			if (s.Length > 0) s.Insert(0, '{').Append("},");
			// Hex output; a negative id such as -1 prints as ffffffffffffffff.
			s.AppendFormat("{0:x}", LoginId).Append(',');
			s.AppendFormat("{0:x}", GuildId).Append(',');
			s.AppendFormat("{0:x}", GroupId).Append(',');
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
					// p moves past the header only when the base parse succeeds and "}," is found;
					// otherwise fields are parsed from the text as given.
					if (headerEndIdx >= 0) { p = header.Substring(headerEndIdx + 2); }
				}
			}
			// Fields are read in DefaultToString order, and the first one that fails makes the
			// whole parse return false.
			if(!ParseLong(ref p, ref LoginId)) return false;
			if(!ParseLong(ref p, ref GuildId)) return false;
			if(!ParseLong(ref p, ref GroupId)) return false;
            return true;
		}

		#endregion
	}
}
