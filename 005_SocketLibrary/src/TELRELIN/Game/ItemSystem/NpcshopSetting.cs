/*
 * Row type for npcshop.xml, indexed by its id attribute; IsValid is false for a row whose id is 0.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.ItemSystem
{
    [XmlSettingFile("npcshop.xml")]
    public sealed class NpcshopSetting
        : IndexableSetting<UInt32, NpcshopSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        public override UInt32 Index
        {
            get { return id; }
        }
        public override Boolean IsValid
        {
            get { return id > 0; }
        }
    }
}
