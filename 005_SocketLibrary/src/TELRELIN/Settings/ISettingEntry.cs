namespace TELRELIN.Settings
{
    /// <summary>
    /// 一筆設定
    /// </summary>
    public interface ISettingEntry
    {
        /// <summary>
        /// 無效的設定 (如空行) 不會載入
        /// </summary>
        bool IsValid { get; }
    }
}
