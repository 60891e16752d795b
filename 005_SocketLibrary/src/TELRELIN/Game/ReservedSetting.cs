/*
 * Binds reserved.xml entries to a setting keyed by id, in the same shape as the string and filter
 * settings.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game
{
    [XmlSettingFile("reserved.xml")]
    public sealed class ReservedSetting
        : IndexableSetting<UInt32, ReservedSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        [XmlAttribute]
        public String text;
        [XmlAttribute]
        public String text_fts;
        public override UInt32 Index
        {
            get { return id; }
        }
        public override Boolean IsValid
        {
            // Entries with id 0 or without text_fts fail this check; the text field is not looked
            // at.
            get { return id > 0 && !String.IsNullOrEmpty(text_fts); }
        }
    }
}
