/*
 * Maps each iab.xml entry to a purchasable product keyed by its sku string rather than by a
 * number.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.WalletSystem
{
    [XmlSettingFile("iab.xml")]
    public sealed class IabSetting
        : IndexableSetting<String, IabSetting>
    {
        [XmlAttribute]
        public String sku;
        [XmlAttribute]
        public Int32 icon;
        [XmlAttribute]
        public IabType type;
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public UInt32 buy_count_limit;
        [XmlAttribute]
        public UInt32 time_limit;
        [XmlAttribute]
        public Int32 price;
        [XmlAttribute]
        public Int32 point;
        [XmlAttribute]
        public Int32 free_point;
        [XmlAttribute]
        public UInt32 make_item_group;
        [XmlAttribute]
        public String atlas;
        [XmlAttribute]
        public String sprite;
        [XmlAttribute]
        public String comment;
        /// <summary>
        /// The key is the sku text itself, so this type's container is looked up by string rather
        /// than by a numeric id.
        /// </summary>
        public override String Index
        {
            get{ return sku; }
        }
        public override Boolean IsValid
        {
            // An entry with a null or empty sku is invalid; no other field, such as price or
            // point, is checked.
            get { return !String.IsNullOrEmpty(sku); }
        }
    }
}
