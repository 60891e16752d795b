/*
 * Holds one client-side job constant, JOB_SP_ID, fixed at 99.
 */
namespace TELRELIN.Game.Client
{
    public static class JOB_CLT
    {
        public const int JOB_SP_ID = 99;
    }
}
