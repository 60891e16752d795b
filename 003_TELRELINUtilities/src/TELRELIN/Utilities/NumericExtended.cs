using System;

namespace TELRELIN.Utilities
{
    public static class NumericExtended
    {
        public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
        {
            // Min is checked first, so when min exceeds max a low value returns min.
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }
    }
}
