/// <summary>
/// The values are explicit and byte-backed, and CUSTOM sorts above FULL.
/// </summary>
public enum EffectQuality : byte
{
    /// <summary>
    /// 最低
    /// </summary>
	BASIC = 0,
    /// <summary>
    /// 最高
    /// </summary>
	FULL = 1,
    /// <summary>
    /// 自定义
    /// </summary>
	CUSTOM = 2
}
/// <summary>
/// The values rise with the rate, so FPS60 compares greater than FPS15.
/// </summary>
public enum EffectUpdateRate : byte
{
    /// <summary>
    /// 低
    /// </summary>
	FPS15=0,
    /// <summary>
    /// 中
    /// </summary>
	FPS30=1,
    /// <summary>
    /// 高
    /// </summary>
	FPS60=2
}
