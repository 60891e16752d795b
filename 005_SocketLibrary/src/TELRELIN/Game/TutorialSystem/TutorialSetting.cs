/*
 * Maps each tutorial.xml entry to one step, gathered into groups by id.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.TutorialSystem
{
    [XmlSettingFile("tutorial.xml")]
    public sealed class TutorialSetting
        : GroupingSetting<UInt32, TutorialSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public String pre_msg;
        [XmlAttribute]
        public String post_msg;
        [XmlAttribute]
        public UInt32 stage;
        [XmlAttribute]
        public TutorialFunction function;
        [XmlAttribute]
        public String param1;
        [XmlAttribute]
        public String param2;
        [XmlAttribute]
        public String param3;
        /// <summary>
        /// The group key is id itself, so every entry with the same id lands in one group, and a
        /// tutorial is the set of such entries rather than a single entry.
        /// </summary>
        public override UInt32 GroupKey
        {
            get { return id; }
        }
        
        public override Boolean IsValid
        {
            get { return id > 0; }
        }
    }
}
