/*
 * Row type for featstep.xml, grouped by feat_id so that the steps of one feat fall together;
 * feat_id 0 is not valid.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.FeatSystem
{
    [XmlSettingFile("featstep.xml")]
    public sealed class FeatstepSetting
        : GroupingSetting<UInt32, FeatstepSetting>
    {
        [XmlAttribute]
        public UInt32 feat_id;
        public override UInt32 GroupKey
        {
            get { return feat_id; }
        }
        public override Boolean IsValid
        {
            get { return feat_id > 0; }
        }
    }
}
