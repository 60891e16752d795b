using System.Text;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Network.Protocols
{
    /// <summary>
    /// 墓碑跳轉到賞金的位置，有開地圖，沒開地圖都會使用
    /// 不驗證資格，因為前端會驗證
    /// </summary>
    public class C2M_QuestWarpToTarget : ProtocolBase
    {
        /// <summary>
        /// 任務編號
        /// </summary>
        public int cDemandIndex;

        /// <summary>
        /// 協議初始化
        /// </summary>
        public C2M_QuestWarpToTarget()
        {
            ID = ProtocolID.C2M_QuestWarpToTarget;
		}


		#region Network functions

		/// <summary>
		/// 解析 Default Packing 的封包
		/// </summary>
		/// <param name="d">封包內容</param>
		/// <returns>封包類別</returns>
        public static C2M_QuestWarpToTarget Load(byte[] d) { C2M_QuestWarpToTarget p = new C2M_QuestWarpToTarget(); p.Unpack(d); return p; }

		/// <summary>
		/// 解析 Default String 的封包
		/// </summary>
		/// <param name="s">字串內容</param>
		/// <returns>封包類別</returns>
        public static C2M_QuestWarpToTarget Load(string s) { C2M_QuestWarpToTarget p = new C2M_QuestWarpToTarget(); p.Parse(s); return p; }

		/// <summary>
		/// 預設封裝
		/// </summary>
		/// <param name="packID">是否要寫入 protocol ID</param>
		/// <returns>封包內容</returns>
		public override byte[] DefaultPack(bool packID)
		{
			BinaryPacker p = new BinaryPacker();
			// The 4-byte ID is written only when packID is true; DefaultUnpack must be called with
			// the matching flag or cDemandIndex is read from the wrong bytes.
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
            // The only field after the base fields is cDemandIndex as a 4-byte int32;
            // UnpackMembers must read it as an int32 too.
            p.Pack_int32(cDemandIndex);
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
			// Bytes consumed: the base fields plus 4, plus 4 more when the ID was read.
			return p.Index;
		}

		/// <summary>
		/// 預設解封 成員變數
		/// </summary>
		/// <param name="u">Binary 封包</param>
		public override void UnpackMembers(ref BinaryUnpacker u)
		{
			base.UnpackMembers(ref u);
            cDemandIndex = u.Get_int32();
        }

		/// <summary>
		/// 預設字串化
		/// </summary>
		/// <returns>封包內容</returns>
		public override string DefaultToString()
		{
			StringBuilder s = ProtocolStringBuilderCache.Acquire().Append(base.DefaultToString());
			if (s.Length > 0) s.Insert(0, '{').Append("},");
			// Written as hex, so 26 becomes "1a" and -1 becomes "ffffffff".
			s.AppendFormat("{0:x}", cDemandIndex).Append(',');
			return ProtocolStringBuilderCache.GetStringAndRelease(s);
		}

		/// <summary>
		/// 預設字串解析
		/// </summary>
		/// <param name="p">欲解析字串</param>
		public override bool DefaultParse(ref string p)
		{
			// Null or empty text counts as success and leaves cDemandIndex unchanged.
			if (string.IsNullOrEmpty(p)) return true;
			if (p[0] == '{') {
				string header = p.Substring(1);
				if (base.DefaultParse(ref header)) {
					int headerEndIdx = header.IndexOf("},", System.StringComparison.Ordinal);
					// p skips the header only when the base parse succeeds and "}," is found;
					// otherwise the index is parsed from the text as given.
					if (headerEndIdx >= 0) { p = header.Substring(headerEndIdx + 2); }
				}
			}
            if(!ParseInt(ref p, ref cDemandIndex)) return false;
            return true;
		}

		#endregion
	}
}
