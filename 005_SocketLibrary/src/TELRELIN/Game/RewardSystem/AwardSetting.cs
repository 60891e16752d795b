/*
 * Maps each award.xml entry to a setting keyed by id, holding its condition, finishing rule,
 * reward amounts and item lists as read from the attributes.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.RewardSystem
{
    [XmlSettingFile("award.xml")]
    public sealed class AwardSetting
        : IndexableSetting<UInt32, AwardSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public String condition;
        [XmlAttribute]
        public AwardType type;
        [XmlAttribute]
        public UInt32 before;
        [XmlAttribute]
        public AwardFinType fintype;
        [XmlAttribute]
        public UInt32 finterm;
        [XmlAttribute]
        public Int32 finval;
        [XmlAttribute]
        public UInt32 reputation;
        [XmlAttribute]
        public UInt32 money;
        [XmlAttribute]
        public UInt32 point;
        [XmlAttribute]
        public UInt32 ap;
        [XmlAttribute]
        public UInt32 exp;
        [XmlAttribute]
        public String item;
        [XmlAttribute]
        public String items_rank;
        [XmlAttribute]
        public String items_number;
        public override UInt32 Index
        {
            get { return id; }
        }
        public override Boolean IsValid
        {
            // Validity rests on the id alone, so an entry with no condition, zero rewards or empty
            // item strings still passes; item, items_rank and items_number stay as raw strings and
            // are not parsed here.
            get { return id > 0; }
        }
    }
}
