namespace TELRELIN.GameData
{
	/// <summary>
	/// 字串表 (string.xml: id, text)
	/// </summary>
	public sealed class _STRING_ : _GAME_SETTING_<_STRING_>
	{
		/// <summary>
		/// 程式裡直接引用的字串編號
		/// </summary>
		public enum SID : uint
		{
			SID_4730 = 4730,
			SID_4750 = 4750,
			SID_4756 = 4756,
		}

		public string pString = GetString("text");

		/// <summary>
		/// 字串; 表中沒有時為 "#編號", 讓缺的字串看得出來
		/// </summary>
		public static string GetString(uint id)
		{
			// A missing id such as 4750 reads as "#4750". Format on it ignores args because it has
			// no placeholders.
			return GetStringOrDefeult(id) ?? "#" + id;
		}

		/// <summary>
		/// 字串; 表中沒有時為 null
		/// </summary>
		public static string GetStringOrDefeult(uint id)
		{
			var data = GetData(id);
			return data != null ? data.pString : null;
		}

		public static string Format(uint id, params object[] args)
		{
			return string.Format(GetString(id), args);
		}
	}
}
