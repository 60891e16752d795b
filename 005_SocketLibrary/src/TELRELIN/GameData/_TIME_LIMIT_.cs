namespace TELRELIN.GameData
{
	/// <summary>
	/// 時限條件表 (time_limit.xml)
	/// </summary>
	public sealed class _TIME_LIMIT_ : _GAME_SETTING_<_TIME_LIMIT_>
	{
	}
}
