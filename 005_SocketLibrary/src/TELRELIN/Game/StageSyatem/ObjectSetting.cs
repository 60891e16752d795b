/*
 * Maps each object.xml entry to a scene object placed in a stage, grouped by the stage it belongs
 * to.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.StageSyatem
{
    [XmlSettingFile("object.xml")]
    public sealed class ObjectSetting
        : GroupingSetting<UInt32, ObjectSetting>
    {
        [XmlAttribute]
        public UInt32 stage;
        [XmlAttribute]
        public UInt32 tag;
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public YesNo enabled;
        [XmlAttribute]
        public String prefab;
        [XmlAttribute]
        public Single x;
        [XmlAttribute]
        public Single z;
        [XmlAttribute]
        public String dir;
        [XmlAttribute]
        public Single range;
        [XmlAttribute]
        public String collider;
        [XmlAttribute]
        public ObjectType type;
        /// <summary>
        /// The field needs the @ prefix because event is a C# keyword, and the attribute keeps the
        /// plain name event in the XML.
        /// </summary>
        [XmlAttribute("event")]
        public String @event;
        [XmlAttribute]
        public String param1;
        [XmlAttribute]
        public String param2;
        [XmlAttribute]
        public String param3;
        [XmlAttribute]
        public String param4;
        [XmlAttribute]
        public String param5;
        [XmlAttribute]
        public String param6;
        /// <summary>
        /// Objects are grouped by stage, so many entries can share one stage value; no single-entry
        /// index is defined here.
        /// </summary>
        public override UInt32 GroupKey
        {
            get { return stage; }
        }
        public override Boolean IsValid
        {
            // Both stage and tag must be nonzero, so an object with tag 0 is invalid.
            get { return stage > 0 && tag > 0; }
        }
    }
}
