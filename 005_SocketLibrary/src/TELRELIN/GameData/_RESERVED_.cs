/*
 * Reserved-word rows, plus a check whether a name contains any non-empty row text, ignoring case;
 * null or empty names never match.
 */
using System;
using System.Linq;

namespace TELRELIN.GameData
{
	/// <summary>
	/// 保留字表 (reserved.xml: id, text): 名稱中不可出現的字
	/// </summary>
	public sealed class _RESERVED_ : _GAME_SETTING_<_RESERVED_>
	{
		public string pText = GetString("text");

		public static bool IsReservedWord(string name)
		{
			return !string.IsNullOrEmpty(name) && GetDataList().Any(r => r.pText.Length > 0 && name.IndexOf(r.pText, StringComparison.OrdinalIgnoreCase) >= 0);
		}
	}
}
