/*
 * Settings are keyed by their Index and held sorted by it. Constructing the nested Container makes
 * it the one that ReadXmlDirectory and the binary reader fill.
 */
using System.Collections.Generic;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Settings
{
    /// <summary>
    /// 以 Index 查詢的設定
    /// </summary>
    public abstract class IndexableSetting<TIndex, TSetting> : ISettingEntry
        where TSetting : IndexableSetting<TIndex, TSetting>, new()
    {
        public abstract TIndex Index { get; }

        public abstract bool IsValid { get; }

        public class Container : SettingContainer<TSetting>
        {
            private readonly SortedDictionary<TIndex, TSetting> m_Settings = new SortedDictionary<TIndex, TSetting>();

            public override IEnumerable<TSetting> All
            {
                get { return m_Settings.Values; }
            }

            public override void Clear()
            {
                m_Settings.Clear();
            }

            protected override void Add(TSetting setting)
            {
                // This assigns rather than calling Add, so a repeated Index replaces the earlier
                // entry; e.g. with indexes 5, 3, 5, All yields 3 and then the second 5.
                m_Settings[setting.Index] = setting;
            }
        }

        public static void ReadXmlDirectory(string directory)
        {
            SettingIO.ReadXmlDirectory<TSetting>(directory);
        }
    }
}
