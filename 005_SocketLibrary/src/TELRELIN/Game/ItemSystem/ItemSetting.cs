/*
 * One row type read from six item files and indexed by id, so an id can appear in only one row
 * across them; id 0 is not valid.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.ItemSystem
{
    [XmlSettingFile("item.xml")]
    [XmlSettingFile("item_pet_card.xml")]
    [XmlSettingFile("item_quest.xml")]
    [XmlSettingFile("item_crystal.xml")]
    [XmlSettingFile("item_defend.xml")]
    [XmlSettingFile("item_weapon.xml")]
    public sealed class ItemSetting
        : IndexableSetting<UInt32, ItemSetting>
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
