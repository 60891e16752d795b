/*
 * Each setting type has one current container: a container's constructor makes itself
 * SettingContainer<TSetting>.Current. Every load goes through Load, which skips entries whose
 * IsValid is false.
 */
using System.Collections.Generic;

namespace TELRELIN.Settings
{
    /// <summary>
    /// 設定容器的共同部分; 最後建立的容器是 ReadXmlDirectory 與 SettingIO.BinarySerializer 讀寫的容器
    /// </summary>
    public abstract class SettingContainer<TSetting>
        where TSetting : ISettingEntry
    {
        public static SettingContainer<TSetting> Current { get; private set; }

        protected SettingContainer()
        {
            // Current is static per TSetting, so creating a second container of the same type
            // redirects later loads to it; Current is null until one is built.
            Current = this;
        }

        /// <summary>
        /// 所有設定
        /// </summary>
        public abstract IEnumerable<TSetting> All { get; }

        public abstract void Clear();

        protected abstract void Add(TSetting setting);

        /// <summary>
        /// 載入有效的設定; append 為 false 時先清空
        /// </summary>
        public void Load(IEnumerable<TSetting> settings, bool append)
        {
            if (!append)
                Clear();
            foreach (var setting in settings)
            {
                if (setting.IsValid)
                    Add(setting);
            }
        }
    }
}
