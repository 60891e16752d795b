/*
 * Maps each stage.xml entry to a stage definition that is looked up by its id and also gathered
 * into groups by its group field.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.StageSyatem
{
    [XmlSettingFile("stage.xml")]
    public sealed class StageSetting
        : IndexableSettingGroup<UInt32, UInt32, StageSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public StageType type;
        [XmlAttribute]
        public Byte param;
        [XmlAttribute]
        public Byte subset;
        [XmlAttribute]
        public UInt32 group;
        [XmlAttribute]
        public String model;
        [XmlAttribute]
        public String collider;
        [XmlAttribute]
        public String camera_offset;
        [XmlAttribute]
        public UInt16 depth_append;
        [XmlAttribute]
        public UInt16 zoom_out_limit;
        [XmlAttribute]
        public UInt16 zoom_in_limit;
        [XmlAttribute]
        public YesNo auto_group;
        [XmlAttribute]
        public UInt32 revive_map;
        [XmlAttribute]
        public Byte revive_tag;
        [XmlAttribute]
        public String enter_event;
        [XmlAttribute]
        public String player_enable_event;
        [XmlAttribute]
        public String player_died_event;
        [XmlAttribute]
        public String BGM;
        [XmlAttribute]
        public String effect;
        [XmlAttribute]
        public UInt32 time_limit;
        [XmlAttribute]
        public String cycle_sound;
        [XmlAttribute]
        public UInt32 cycle_sound_interval;
        /// <summary>
        /// Index and GroupKey come from different fields: an entry with id 5 and group 2 is found
        /// as stage 5 and is also listed under group 2.
        /// </summary>
        public override UInt32 Index
        {
            get { return id; }
        }
        public override UInt32 GroupKey
        {
            get { return group; }
        }
        /// <summary>
        /// Only id is checked, so an entry with group 0 is valid and goes into group 0; revive_map,
        /// time_limit and the event strings are not checked either.
        /// </summary>
        public override Boolean IsValid
        {
            get { return id > 0; }
        }
    }
}
