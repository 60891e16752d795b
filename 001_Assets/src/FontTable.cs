public enum FontType : int
{
    TW = 0, // 繁体
    /// <summary>
    /// JP takes the implicit value 1 after TW, so reordering the members shifts it.
    /// </summary>
    JP,     // 日文
}
