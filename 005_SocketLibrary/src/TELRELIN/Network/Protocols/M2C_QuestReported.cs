using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 通知 client 墓碑或賞金任務的資訊與狀態
    /// </summary>
    public class M2C_QuestReported : ProtocolBase
    {
        /// <summary>
        /// 任務資料以及狀態
        /// </summary>
        public DB_QUEST_DATA QuestDataDB;

        /// <summary>
        /// 玩家資料統一封包結構
        /// </summary>
		public M2C_UpdateState Player;

        /// <summary>
        /// 協議初始化
        /// </summary>
        public M2C_QuestReported()
        {
            ID = ProtocolID.M2C_QuestReported;
		}


		#region Network functions

		/// <summary>
		/// 解析 Default Packing 的封包
		/// </summary>
		/// <param name="d">封包內容</param>
		/// <returns>封包類別</returns>
        public static M2C_QuestReported Load(byte[] d) { M2C_QuestReported p = new M2C_QuestReported(); p.Unpack(d); return p; }

		/// <summary>
		/// 解析 Default String 的封包
		/// </summary>
		/// <param name="s">字串內容</param>
		/// <returns>封包類別</returns>
        public static M2C_QuestReported Load(string s) { M2C_QuestReported p = new M2C_QuestReported(); p.Parse(s); return p; }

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
			base.PackMembers(ref p);
            // QuestDataDB is packed before Player, and UnpackMembers must read them in that order;
            // both stay null until assigned.
            p.PackProtocolBase(QuestDataDB);
            p.PackProtocolBase(Player);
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
			// Returns the bytes consumed, including both nested objects.
			return p.Index;
		}

		/// <summary>
		/// 預設解封 成員變數
		/// </summary>
		/// <param name="u">Binary 封包</param>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
            // Each nested object is read with its own field order, so changing DB_QUEST_DATA or
            // M2C_UpdateState changes this message's layout.
            QuestDataDB = u.GetProtocolBase<DB_QUEST_DATA>();
            Player = u.GetProtocolBase<M2C_UpdateState>();
        }

		/// <summary>
		/// 預設字串化
		/// </summary>
		/// <returns>封包內容</returns>
		public override string DefaultToString()
		{
			StringBuilder s = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
			if (s.Length > 0) s.Insert(0, '{').Append("},");
			// StringBuilder appends nothing for null, so an unset object prints as "{},".
			s.Append('{').Append(QuestDataDB).Append("},");
			s.Append('{').Append(Player).Append("},");
			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		/// <summary>
		/// 預設字串解析
		/// </summary>
		/// <param name="p">欲解析字串</param>
		public override bool DefaultParse(ref string p)
		{
			// Null or empty text counts as success and leaves both objects unchanged.
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{') {
				string header = p.Substring(1);
				if (base.DefaultParse(ref header)) {
					int headerEndIdx = header.IndexOf("},", System.StringComparison.Ordinal);
					// p skips the header only when the base parse succeeds and "}," is found.
					if (headerEndIdx >= 0) { p = header.Substring(headerEndIdx + 2); }
				}
			}
            // The nested objects are parsed in DefaultToString order; a failure in the first stops
            // before Player is touched.
            if(!ParseProtocol<DB_QUEST_DATA>(ref p, out QuestDataDB)) return false;
            if(!ParseProtocol<M2C_UpdateState>(ref p, out Player)) return false;
            return true;
		}

		#endregion
	}
}
