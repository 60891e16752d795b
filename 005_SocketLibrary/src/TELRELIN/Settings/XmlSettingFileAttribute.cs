/*
 * A settings type names its xml files through this attribute, once per file. GetDefines returns
 * those files for SettingIO.ReadXmlDirectory.
 */
using System;
using System.IO;
using System.Linq;

namespace TELRELIN.Settings
{
    /// <summary>
    /// 設定類別對應的 xml 檔; 檔中名為 NodeName 的節點各是一筆設定 (屬性名即欄位名)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class XmlSettingFileAttribute : Attribute
    {
        public readonly string FileName;

        /// <summary>
        /// 節點名, 預設為檔名 (不含副檔名)
        /// </summary>
        public string NodeName { get; set; }

        public XmlSettingFileAttribute(string fileName)
        {
            FileName = fileName;
            // E.g. "Data/Item.xml" gives the node name "Item"; setting NodeName overrides it.
            NodeName = Path.GetFileNameWithoutExtension(fileName);
        }

        public static XmlSettingFileAttribute[] GetDefines<TSetting>()
        {
            // inherit is false, so files declared only on a base class are not returned.
            return typeof(TSetting).GetCustomAttributes(typeof(XmlSettingFileAttribute), false)
                .Cast<XmlSettingFileAttribute>()
                .ToArray();
        }
    }
}
