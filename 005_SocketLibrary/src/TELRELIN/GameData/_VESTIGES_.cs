namespace TELRELIN.GameData
{
	/// <summary>
	/// 遺跡表 (vestiges.xml)
	/// </summary>
	public sealed class _VESTIGES_ : _GAME_SETTING_<_VESTIGES_>
	{
	}
}
