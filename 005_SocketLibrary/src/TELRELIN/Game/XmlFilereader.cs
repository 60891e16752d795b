/*
 * Wraps one setting type's XML parser and its container's load step behind a non-generic base, so
 * Settings.AllXmlFileLoad can hold every type in one array. A caller uses XmlSettingFiles to learn
 * which file names belong to a type, opens the file, and calls Load with the stream and node name;
 * Load parses with Reader and passes the result to Loader.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System.IO;

namespace TELRELIN.Game
{
    public class XmlFileLoadProcess<TSetting>
        : XmlFileLoadProcess
            where TSetting : ISettingEntry
    {
        public readonly XmlRead<TSetting> Reader;
        public readonly Load<TSetting> Loader;

        public override XmlSettingFileAttribute[] XmlSettingFiles
        {
            // The file names are read from the XmlSettingFile attributes on TSetting, for example
            // filter.xml for FilterSetting.
            get { return XmlSettingFileAttribute.GetDefines<TSetting>(); }
        }

        public XmlFileLoadProcess(XmlRead<TSetting> reader, Load<TSetting> loader)
        {
            Reader = reader;
            Loader = loader;
        }

        private bool FirstLoad;

        public override void Load(Stream stream, string nodeName)
        {
            Loader(Reader(stream, nodeName), !FirstLoad);
            FirstLoad = false;
        }
    }

    public abstract class XmlFileLoadProcess
    {
        /// <summary>
        /// 可以加载的文件名列表
        /// </summary>
        public abstract XmlSettingFileAttribute[] XmlSettingFiles
        {
            get;
        }

        /// <summary>
        /// 加载过程
        /// </summary>
        public abstract void Load(Stream stream, string nodeName);


        /// <summary>
        /// 创建过程 这个静态函数是为了避免使用new的时候需要写明类型应该
        /// </summary>
        public static XmlFileLoadProcess<TSetting> Create<TSetting>(
            XmlRead<TSetting> reader, Load<TSetting> loader)
            where TSetting : ISettingEntry
        {
            return new XmlFileLoadProcess<TSetting>(reader, loader);
        }
    }
}
