/*
 * Maps each url.xml entry to a URL pattern for one server environment and function, with up to
 * three parameters to inject.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game
{
    [XmlSettingFile("url.xml")]
    public sealed class UrlSetting
        : IndexableSetting<UInt32, UrlSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        [XmlAttribute]
        public ServerEnvironment environment;
        [XmlAttribute]
        public UrlFunction function;
        [XmlAttribute]
        public String url_pattern;
        [XmlAttribute]
        public UrlInjectPatam inject_param1;
        [XmlAttribute]
        public UrlInjectPatam inject_param2;
        [XmlAttribute]
        public UrlInjectPatam inject_param3;
        public override UInt32 Index
        {
            get { return id; }
        }
        public override Boolean IsValid
        {
            // Only the id is checked, so an entry with an empty url_pattern still counts as valid.
            get { return id > 0; }
        }
    }
}
