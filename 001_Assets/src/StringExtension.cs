/// <summary>
/// 字串在記錄 (log) 裡的顯示形式
/// </summary>
public static class StringExtension
{
	/// <summary>Quoted, with its length, so that empty text and stray spaces show in the log</summary>
	public static string ToDebuggingString(this string text)
	{
		// Null logs as (null) instead of throwing, and "ab" logs as "ab" (2 chars).
		return text == null ? "(null)" : string.Format("\"{0}\" ({1} chars)", text, text.Length);
	}
}
