namespace TELRELIN.GameData
{
	/// <summary>
	/// 屏蔽詞表 (filter.xml)
	/// </summary>
	public sealed class _FILTER_ : _GAME_SETTING_<_FILTER_>
	{
	}
}
