/// <summary>
/// News tag ids with a meaning of their own (DB_NEWS_TAG_DATA.id).
/// A news item whose first tag is MARQUEE runs in the marquee, not in the news list.
/// </summary>
public enum eNewsTag : byte
{
    MARQUEE = 0xfd,
}
