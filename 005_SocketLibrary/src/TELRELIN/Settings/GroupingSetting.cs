/*
 * Settings are gathered into one list per GroupKey, and the lists are kept sorted by key.
 * Constructing the nested Container makes it the target that ReadXmlDirectory and the binary
 * reader fill.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Settings
{
    /// <summary>
    /// 以 GroupKey 分組的設定
    /// </summary>
    public abstract class GroupingSetting<TGroup, TSetting> : ISettingEntry
        where TSetting : GroupingSetting<TGroup, TSetting>, new()
    {
        public abstract TGroup GroupKey { get; }

        public abstract bool IsValid { get; }

        public class Container : SettingContainer<TSetting>
        {
            /// <summary>
            /// Groups are sorted by TGroup's default comparer, so the key type must be comparable
            /// or Add throws.
            /// </summary>
            private readonly SortedDictionary<TGroup, List<TSetting>> m_Groups = new SortedDictionary<TGroup, List<TSetting>>();

            public override IEnumerable<TSetting> All
            {
                get { return m_Groups.Values.SelectMany(g => g); }
            }

            public override void Clear()
            {
                m_Groups.Clear();
            }

            protected override void Add(TSetting setting)
            {
                List<TSetting> settings;
                // A new key gets an empty list first, and duplicates are kept; e.g. adding A(2),
                // B(1), C(2) makes All yield B, A, C.
                if (!m_Groups.TryGetValue(setting.GroupKey, out settings))
                    m_Groups.Add(setting.GroupKey, settings = new List<TSetting>());
                settings.Add(setting);
            }
        }

        public static void ReadXmlDirectory(string directory)
        {
            SettingIO.ReadXmlDirectory<TSetting>(directory);
        }
    }
}
