namespace TELRELIN.GameData
{
    /// <summary>
    /// 教學旗標 (CommonAskWnd 確認購買時清除)
    /// </summary>
    public static class _PUZZLE_SETTING_
    {
        /// <summary>
        /// As a static field, one value is shared by the whole process, and it is false until set.
        /// </summary>
        public static bool IsTutorial;
    }
}
