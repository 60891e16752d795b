/// <summary>
/// Stages where the main menu stays closed (the tutorial battles, alert 903).
/// </summary>
public static class StageSpecialCity
{
	/// <summary>
	/// The underlying type is uint, so values compare directly with stage ids.
	/// </summary>
	public enum MAP_ID : uint
	{
		SYLPH = 121,
		DEVILFACE = 122,
	}
}
