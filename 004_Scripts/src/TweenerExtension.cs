/*
 * Resets one UITweener, or each in a sequence, and then plays it in the chosen direction.
 */
using System.Collections.Generic;

using TELRELIN.Utilities;

public static class UITweenerExtension
{
    public static void ResetToPlay(this UITweener tweener, bool forward)
    {
        tweener.Reset();
        tweener.Play(forward);
    }

    public static void ResetAllToPlay(this IEnumerable<UITweener> tweeners, bool forward)
    {
        tweeners.ForEach(tw => tw.ResetToPlay(forward));
    }
}
