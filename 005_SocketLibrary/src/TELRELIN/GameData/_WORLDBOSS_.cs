namespace TELRELIN.GameData
{
	/// <summary>
    /// 世界王獎勵
	/// </summary>
	public sealed class _WORLDBOSS_ :_GAME_SETTING_<_WORLDBOSS_>
	{
		/// <summary>
		/// 做得好了排名往上提升
		/// </summary>
		public uint RankUp = GetUInt("rank_up");
		/// <summary>
		/// 做得不好，狀態下滑
		/// </summary>
		public uint RankDown = GetUInt("rank_down");
		/// <summary>
		/// 打得好，王的成數下滑
		/// </summary>
		public uint PercentUP = GetUInt("percent_up");
		/// <summary>
		/// 打得不好，王的成數上升
		/// </summary>
		public uint PercentDown = GetUInt("percent_down");

		/// <summary>
		/// Flat reward amounts, each from its own column and unsigned like the rank and percent
		/// fields above.
		/// </summary>
		public uint Money = GetUInt("money");
		public uint Point = GetUInt("point");
		public uint AP = GetUInt("ap");
		public uint Exp = GetUInt("exp"); 
		/// <summary>
		/// 物品ID A;#B#C#D 表示寶箱
		/// 的ID和隨機的物品ID
		/// </summary>
		public uint[] Item = GetUIntArray("item");
		
	}
}
