using System;
using System.Text;

namespace TELRELIN.Network
{
    /// <summary>
    /// This class caches a StringBuilder object to reduce the pressure on the GC.
    /// </summary>
    /// <remarks>
    /// Hold a single StringBuilder object. The StringBuilder does not grow unboundedly in size because
    /// we limit it to 640 characters. If the StringBuilder is asked for a capacity larger than this,
    /// we just create a new StringBuilder. At the end of its lifetime it can only grow to be as large
    /// as the largest StringBuilder requested, at the most the MAX_BUILDER_SIZE amount.
    /// </remarks>
    internal static class ProtocolStringBuilderCache
    {
        /// <summary>
        /// Each thread has its own slot, so no locking is needed; the slot starts null on every
        /// thread.
        /// </summary>
        [ThreadStatic]
        private static StringBuilder CachedInstance;
        private const int MAX_BUILDER_SIZE = 640;

        public static StringBuilder Acquire(int capacity = 128)
        {
            // See if a StringBuilder of requested size can be supported by our cached builder
            if (capacity <= MAX_BUILDER_SIZE)
            {
                StringBuilder cachedInstance = CachedInstance;
                if (cachedInstance != null && capacity <= cachedInstance.Capacity)
                {
                    // Clearing the slot before returning means a second Acquire before Release
                    // gets a fresh builder, so two callers never share one.
                    CachedInstance = null;
                    cachedInstance.Length = 0;
                    return cachedInstance;
                }
            }

            // Otherwise just create a new one.
            return new StringBuilder(capacity);
        }

        public static void Release(StringBuilder sb)
        {
            // A builder that grew past the limit while in use is dropped, not cached.
            if (sb.Capacity <= MAX_BUILDER_SIZE)
            {
                CachedInstance = sb;
            }
        }

        public static string GetStringAndRelease(StringBuilder sb)
        {
            // The string is taken first because the next Acquire resets Length.
            string result = sb.ToString();
            Release(sb);
            return result;
        }
    }
}
