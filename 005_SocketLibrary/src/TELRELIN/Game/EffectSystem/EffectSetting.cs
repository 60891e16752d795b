/*
 * Row type for effect.xml, grouped by id so several rows may share one id; IsValid is false for id
 * 0.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.EffectSystem
{
    [XmlSettingFile("effect.xml")]
    public sealed class EffectSetting
        : GroupingSetting<UInt32, EffectSetting>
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
