/*
 * Row type for feat.xml, indexed by id and also grouped by group_id, so one feat can be found
 * alone or with its group; id 0 is not valid.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.FeatSystem
{
    [XmlSettingFile("feat.xml")]
    public sealed class FeatSetting
        : IndexableSettingGroup<UInt32, UInt32, FeatSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        [XmlAttribute]
        public UInt32 group_id;
        public override UInt32 Index
        {
            get { return id; }
        }
        public override UInt32 GroupKey
        {
            get { return group_id; }
        }
        public override Boolean IsValid
        {
            get { return id > 0; }
        }
    }
}
