/*
 * Loads setting tables from parsed rows and answers lookups on them. Load walks the rows and puts
 * each row and its key in static fields, so the field initializers of V can read that row while
 * the V is being built. The results go into a new sorted list that replaces the old one only at
 * the end; old entries are marked invalid and the old list is emptied. Queries read the current
 * list, and the static state is separate for each V, so each table loads and answers alone.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace TELRELIN.GameData
{
    /// <summary>
    /// 以 uint 為鍵的配置表
    /// </summary>
    public abstract class _GAME_SETTING_<V> : _GAME_SETTING_<uint, V>
        where V : class
    {
    } // end class _GAME_SETTING_<V>

    /// <summary>
    /// 配置表: 每一行 (ParseSettingFromXML 的一個 Dictionary) 建立一個 V, 以 KeyFunc 取得的鍵保存.
    /// V 的欄位初始化式以 GetXxx(欄位名) 讀取正在載入的那一行.
    /// </summary>
    public abstract class _GAME_SETTING_<K, V> : _GAME_SETTING_
        where V : class
    {
        /// <summary>
        /// Returning false skips the row.
        /// </summary>
        public delegate bool KeyFunc(out K key);

        #region 載入中的狀態

        /// <summary>正在載入的那一行</summary>
        protected static IDictionary<string, string> m_Table;

        /// <summary>正在載入的那一行的鍵</summary>
        protected static K m_Key;

        /// <summary>所有資料, 以鍵排序</summary>
        protected static SortedList<K, V> m_datas;

        /// <summary>最後載入的 DEFINE 表</summary>
        private static IDictionary<string, string> m_Defines;

        /// <summary>
        /// Volatile, so a thread waiting on Done sees the change.
        /// </summary>
        private static volatile bool m_Done;

        /// <summary>載入完成 (其他表的載入可以等待它)</summary>
        public static bool Done
        {
            get { return m_Done; }
        }

        #endregion

        /// <summary>鍵</summary>
        public K id = m_Key;

        /// <summary>false: 配置表已經重新載入, 這筆資料已經過時</summary>
        public bool Valid { get; protected set; } = true;

        #region 載入

        public static void Load(List<Dictionary<string, string>> Data_list)
        {
            // The default key is read from the row's "id" column.
            Load(Data_list, (out K key) => TryParse(GetString("id"), out key));
        }

        public static void Load(List<Dictionary<string, string>> Data_list, KeyFunc keyFunc)
        {
            Load(Data_list, keyFunc, Create);
        }

        /// <summary>以 V 的無參數建構式 (可以是 private) 建立</summary>
        static V Create()
        {
            try
            {
                // true lets a private constructor be used.
                return (V)Activator.CreateInstance(typeof(V), true);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the constructor's own exception with its stack; the throw after it
                // never runs but lets the method end without a return.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        public static void Load(List<Dictionary<string, string>> Data_list, KeyFunc keyFunc, Func<V> creator)
        {
            // A null list leaves the current data and Done untouched.
            if (Data_list == null)
                return;

            // Done stays false until the new data is in place, and stays false if a row throws.
            m_Done = false;
            // Built apart, so queries during the load still see the old data.
            var datas = new SortedList<K, V>();
            try
            {
                foreach (var row in Data_list)
                {
                    // The row is set before keyFunc, because the default keyFunc reads "id"
                    // through GetString.
                    m_Table = row;
                    K key;
                    if (!keyFunc(out key))
                        continue;
                    m_Key = key;
                    // A repeated key replaces the earlier V, which is dropped without being marked
                    // invalid.
                    datas[key] = creator();
                }
            }
            finally
            {
                // Runs even when creator throws; the exception then leaves Load before Clear, so
                // the old data stays in use.
                m_Table = null;
                m_Key = default(K);
            }

            // Empties the old list in place, so a list from an earlier GetDataList, being a view
            // of it, turns empty.
            Clear();
            // The last row of the list serves as the DEFINE table, whether or not it also built a
            // V; an empty list leaves it null.
            m_Defines = Data_list.LastOrDefault();
            m_datas = datas;
            m_Done = true;
        }

        /// <summary>清空, 舊資料標為過時</summary>
        public static void Clear()
        {
            var old = m_datas;
            if (old == null)
                return;
            foreach (var v in old.Values)
            {
                // Only values that derive from this class can be marked invalid.
                var setting = v as _GAME_SETTING_<K, V>;
                if (setting != null)
                    setting.Valid = false;
            }
            old.Clear();
        }

        static bool TryParse(string text, out K key)
        {
            key = default(K);
            // An empty or missing id skips the row.
            if (string.IsNullOrEmpty(text))
                return false;
            // Convert.ChangeType throws on text it cannot convert, such as "abc" for uint.
            key = (K)Convert.ChangeType(text, typeof(K), CultureInfo.InvariantCulture);
            // A key equal to default, such as "0" for uint, skips the row.
            return !EqualityComparer<K>.Default.Equals(key, default(K));
        }

        #endregion

        #region 查詢

        public static V GetData(K key)
        {
            V value;
            var datas = m_datas;
            // The null test only matters for reference-type keys.
            if (datas == null || key == null || !datas.TryGetValue(key, out value))
                return null;
            return value;
        }

        public static IList<V> GetDataList()
        {
            var datas = m_datas;
            // A view of the current list, or an empty array before any load.
            return datas != null ? datas.Values : new V[0];
        }

        /// <summary>鍵在 [from, to] 之內的資料, 以鍵排序</summary>
        public static List<V> RangeData(K from, K to)
        {
            var result = new List<V>();
            var datas = m_datas;
            if (datas == null)
                return result;

            var comparer = Comparer<K>.Default;
            var keys = datas.Keys;
            // Binary search for the first key not below from: with keys 10, 20, 30 and from 15, lo
            // ends at index 1.
            int lo = 0, hi = keys.Count;
            while (lo < hi)
            {
                int mid = (lo + hi) / 2;
                if (comparer.Compare(keys[mid], from) < 0)
                    lo = mid + 1;
                else
                    hi = mid;
            }
            // Continuing that example with to 30, the loop adds the values for 20 and 30; when
            // from is above to the result is empty.
            for (int i = lo; i < keys.Count && comparer.Compare(keys[i], to) <= 0; i++)
                result.Add(datas.Values[i]);
            return result;
        }

        /// <summary>依鍵的順序取第 index 筆, 超出範圍時為 null</summary>
        public static V GetByIndex(int index)
        {
            var datas = m_datas;
            if (datas == null || index < 0 || index >= datas.Count)
                return null;
            return datas.Values[index];
        }

        /// <summary>DEFINE name 的整數值</summary>
        public static int GetDefineInt(string name, int defaultValue)
        {
            string value;
            int result;
            var defines = m_Defines;
            // A missing name or text that is not an integer gives defaultValue.
            if (defines != null && name != null && defines.TryGetValue(name, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultValue;
        }

        #endregion

        #region 讀取正在載入的那一行

        static string GetValue(string name)
        {
            string value;
            var table = m_Table;
            // An empty value counts as missing, so the typed getters return their default instead
            // of failing to parse.
            if (table == null || !table.TryGetValue(name, out value) || string.IsNullOrEmpty(value))
                return null;
            return value;
        }

        protected static string GetString(string name, string defaultValue = "")
        {
            return GetValue(name) ?? defaultValue;
        }

        protected static byte GetByte(string name, byte defaultValue = 0)
        {
            var value = GetValue(name);
            // Parse throws on bad or out-of-range text; "300" throws for a byte.
            return value == null ? defaultValue : byte.Parse(value, CultureInfo.InvariantCulture);
        }

        protected static ushort GetUShort(string name, ushort defaultValue = 0)
        {
            var value = GetValue(name);
            return value == null ? defaultValue : ushort.Parse(value, CultureInfo.InvariantCulture);
        }

        protected static uint GetUInt(string name, uint defaultValue = 0)
        {
            var value = GetValue(name);
            return value == null ? defaultValue : uint.Parse(value, CultureInfo.InvariantCulture);
        }

        protected static int GetInt(string name, int defaultValue = 0)
        {
            var value = GetValue(name);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        protected static long GetLong(string name, long defaultValue = 0)
        {
            var value = GetValue(name);
            return value == null ? defaultValue : long.Parse(value, CultureInfo.InvariantCulture);
        }

        protected static float GetFloat(string name, float defaultValue = 0f)
        {
            var value = GetValue(name);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        static T[] GetArray<T>(string name, Func<string, IFormatProvider, T> parse)
        {
            var value = GetValue(name);
            // A missing column gives an empty array, never null.
            if (value == null)
                return new T[0];
            // Pieces are split on DefaultValueSeparator, with empty pieces dropped.
            return value.Split(DefaultValueSeparator, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => parse(s, CultureInfo.InvariantCulture))
                .ToArray();
        }

        protected static uint[] GetUIntArray(string name)
        {
            return GetArray(name, uint.Parse);
        }

        protected static int[] GetIntArray(string name)
        {
            return GetArray(name, int.Parse);
        }

        protected static byte[] GetByteToArray(string name)
        {
            return GetArray(name, byte.Parse);
        }

        protected static string[] GetStringArray(string name)
        {
            return GetArray(name, (s, p) => s);
        }

        /// <summary>name1 .. nameN</summary>
        protected static int[] GetMultipleAttributeToIntArray(string name, int count)
        {
            // Example: name "atk" and count 3 read atk1, atk2 and atk3; a missing one gives 0.
            return Enumerable.Range(1, count).Select(i => GetInt(name + i)).ToArray();
        }

        protected static uint[] GetMultipleAttributeToUIntArray(string name, int count)
        {
            return Enumerable.Range(1, count).Select(i => GetUInt(name + i)).ToArray();
        }

        protected static byte[] GetMultipleAttributeToByteArray(string name, int count)
        {
            return Enumerable.Range(1, count).Select(i => GetByte(name + i)).ToArray();
        }

        protected static string[] GetMultipleAttributeToStringArray(string name, int count)
        {
            return Enumerable.Range(1, count).Select(i => GetString(name + i)).ToArray();
        }

        /// <summary>format 以 {0} = 1..count1, {1} = 1..count2 組成欄位名, 如 "param{0}_{1}"</summary>
        protected static int[,] GetMultipleAttributeToIntArray2D(string format, int count1, int count2)
        {
            // Example: "param{0}_{1}" with counts 2 and 3 reads param1_1 to param2_3, with
            // result[0,0] taken from param1_1.
            var result = new int[count1, count2];
            for (int i = 0; i < count1; i++)
                for (int j = 0; j < count2; j++)
                    result[i, j] = GetInt(string.Format(format, i + 1, j + 1));
            return result;
        }

        #endregion
    } // end class _GAME_SETTING_<K, V>
} // end namespace TELRELIN.GameData
