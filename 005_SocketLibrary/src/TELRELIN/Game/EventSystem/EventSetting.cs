/*
 * One row type read from seven event files, all grouped by id, so rows from different files with
 * the same id land in one group; id 0 is not valid.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.EventSystem
{
    [XmlSettingFile("event_base.xml")]
    [XmlSettingFile("event_instance.xml")]
    [XmlSettingFile("event_job.xml")]
    [XmlSettingFile("event_main.xml")]
    [XmlSettingFile("event_sub.xml")]
    [XmlSettingFile("event_tower.xml")]
    [XmlSettingFile("event_tutorial.xml")]
    public sealed class EventSetting
        : GroupingSetting<UInt32, EventSetting>
    {
        [XmlAttribute]
        public UInt32 id;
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
