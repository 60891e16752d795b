namespace TELRELIN.Game
{
  /// <summary>
  /// Both rate arrays hold four entries beginning at 1.00; indexing past 3 throws
  /// IndexOutOfRangeException.
  /// </summary>
  public static class MOB
  {
    public const float EXP_RATE_NO_DMG = 0.1f;

    /// <summary>
    /// 経験値補正割合配列。
    /// ソロ。
    /// </summary>
    public static readonly float[] EXP_RATE_SOLO = new float[] { 1.00f, 0.55f, 0.40f, 0.35f, };

    /// <summary>
    /// 経験値補正割合配列。
    /// チーム。
    /// </summary>
    public static readonly float[] EXP_RATE_TEAM = new float[] { 1.00f, 0.65f, 0.50f, 0.45f, };
  }
}
