using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace TELRELIN.Utilities
{
    public static class Utility
    {
        #region Flag

        /// <summary>
        /// True only when every bit of flag is set; a zero flag is always true.
        /// </summary>
        public static bool IsFlagSet(int value, int flag)
        {
            return (value & flag) == flag;
        }

        public static bool IsFlagSet(uint value, uint flag)
        {
            return (value & flag) == flag;
        }

        public static void SetFlag(ref int value, int flag, bool set)
        {
            // Clearing keeps every bit outside flag and clears every bit inside it.
            value = set ? (value | flag) : (value & ~flag);
        }

        public static void SetFlag(ref uint value, uint flag, bool set)
        {
            value = set ? (value | flag) : (value & ~flag);
        }

        #endregion

        #region Random

        public static int GetRandomInt(int max)
        {
            // Returns 0 to max - 1; a negative max throws.
            return Random.Shared.Next(max);
        }

        /// <summary>min inclusive, max exclusive</summary>
        public static int GetRandomInt(int min, int max)
        {
            return Random.Shared.Next(min, max);
        }

        public static float GetRandomFloat(float min, float max)
        {
            // NextDouble lies in [0, 1), so 2..5 at 0.5 gives 2 + 0.5 * 3 = 3.5.
            return min + (float)Random.Shared.NextDouble() * (max - min);
        }

        public static bool Prob100(int prob)
        {
            // Percent chance: 30 is true for 30 of the 100 outcomes; 0 or less is never true, 100
            // or more always.
            return Random.Shared.Next(100) < prob;
        }

        public static bool Prob1000(int prob)
        {
            // Per mille: 5 is true for 5 of the 1000 outcomes.
            return Random.Shared.Next(1000) < prob;
        }

        /// <summary>
        /// Picks an index from startIndex on, each with the weight distribution[i];
        /// returns distribution.Length when the weights sum to nothing
        /// </summary>
        public static int CumulativeDistribution(int[] distribution, int startIndex)
        {
            // A long sum cannot overflow while adding many large int weights.
            long total = 0;
            for (int i = startIndex; i < distribution.Length; i++)
                total += Math.Max(0, distribution[i]);
            if (total <= 0)
                return distribution.Length;
            // Weights {3, 0, 5} from 0 give a total of 8. Dice 0..2 picks 0 and 3..7 picks 2; a
            // zero weight is never picked.
            long dice = Random.Shared.NextInt64(total);
            for (int i = startIndex; i < distribution.Length; i++)
            {
                dice -= Math.Max(0, distribution[i]);
                if (dice < 0)
                    return i;
            }
            // Not reached while total > 0, since dice is always below total.
            return distribution.Length;
        }

        public static T GetRandomOne<T>(this T[] values)
        {
            // An empty array throws, since Next(0) returns 0.
            return values[Random.Shared.Next(values.Length)];
        }

        #endregion

        #region BigTime

        private static long s_LastBigTime;

        /// <summary>A unique id made of the time (ticks), readable back with BigToDate</summary>
        public static long BigTime()
        {
            // Local time; BigToDate gives back a DateTime of unspecified kind.
            return BigTime(DateTime.Now);
        }

        public static long BigTime(DateTime time)
        {
            long last, next;
            // Compare-exchange retry: each result exceeds every earlier one across threads, even
            // for an equal or earlier time.
            do
            {
                last = Interlocked.Read(ref s_LastBigTime);
                // Two calls in one tick give t and t + 1, so ids may run ahead of the clock and
                // read back slightly late.
                next = Math.Max(time.Ticks, last + 1);
            }
            while (Interlocked.CompareExchange(ref s_LastBigTime, next, last) != last);
            return next;
        }

        public static DateTime BigToDate(long bigTime)
        {
            return new DateTime(bigTime);
        }

        #endregion

        #region MD5

        public static byte[] MD5Hash(this byte[] data)
        {
            // A new hasher per call, disposed afterwards, so calls share no hasher state.
            using (MD5 md5 = MD5.Create())
                return md5.ComputeHash(data);
        }

        public static string ToHexString(this byte[] data)
        {
            // Two lowercase hex digits per byte: {0x0A, 0xFF} gives "0aff".
            StringBuilder sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public static string CalcMD5String(this byte[] data)
        {
            return data.MD5Hash().ToHexString();
        }

        #endregion

        #region Text

        /// <summary>Cuts text into pieces no wider than width (a full-width character counts 2)</summary>
        public static List<string> SeparateStringByWidth(this string text, int width)
        {
            List<string> pieces = new List<string>();
            int start = 0, w = 0;
            for (int i = 0; i < text.Length; i++)
            {
                // Any char above 0xFF counts 2 wide; all others count 1.
                int cw = text[i] > 0xff ? 2 : 1;
                // i > start keeps at least one char per piece, so a 2-wide char still fits alone
                // when width is 1. With width 3, "ab" followed by a 2-wide char splits after "ab".
                if (w + cw > width && i > start)
                {
                    pieces.Add(text.Substring(start, i - start));
                    start = i;
                    w = 0;
                }
                w += cw;
            }
            // An empty text still yields one empty piece.
            if (start < text.Length || pieces.Count == 0)
                pieces.Add(text.Substring(start));
            return pieces;
        }

        public static string ToHumanReadableDataSize(this long size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            // Stops at TB, so larger sizes show as many TB; negative sizes scale by magnitude.
            while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            // Under 1024 the exact integer is shown: 1023 gives "1023 B", 1536 gives "1.5 KB".
            return unit == 0 ? string.Format("{0} {1}", size, units[0]) : string.Format("{0:0.##} {1}", value, units[unit]);
        }

        public static void DebugLogWarning(string format, params object[] args)
        {
            Logger.Instance.Warning(format, args);
        }

        #endregion

        #region Collections

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
                action(item);
        }

        public static V GetOrCreate<K, V>(this IDictionary<K, V> dict, K key) where V : new()
        {
            return dict.GetOrCreate(key, () => new V());
        }

        public static V GetOrCreate<K, V>(this IDictionary<K, V> dict, K key, Func<V> create)
        {
            V value;
            // create runs only for a missing key, and its value is stored before being returned.
            if (!dict.TryGetValue(key, out value))
                dict.Add(key, value = create());
            return value;
        }

        /// <summary>The pairs whose key lies in [lower, upper]</summary>
        public static List<KeyValuePair<K, V>> Range<K, V>(this SortedList<K, V> list, K lower, K upper)
        {
            List<KeyValuePair<K, V>> range = new List<KeyValuePair<K, V>>();
            // The list's own comparer, so the bounds follow the same order the keys are sorted by.
            IComparer<K> comparer = list.Comparer;
            foreach (KeyValuePair<K, V> pair in list)
            {
                // Keys are sorted, so the walk stops at the first key above upper. Both bounds are
                // inclusive; lower above upper gives an empty list.
                if (comparer.Compare(pair.Key, upper) > 0)
                    break;
                if (comparer.Compare(pair.Key, lower) >= 0)
                    range.Add(pair);
            }
            return range;
        }

        public static List<V> RangeValue<K, V>(this SortedList<K, V> list, K lower, K upper)
        {
            return list.Range(lower, upper).ConvertAll(pair => pair.Value);
        }

        #endregion
    }
}
