/*
 * Holds one read-only switch, Enable, set to true.
 */
namespace TELRELIN.Game
{
    /// <summary>
    /// 卡池抽卡
    /// </summary>
    public static class PoolDraw
    {
        public static readonly bool Enable = true;
    }
}
