/*
 * Binds shop.xml rows to public fields, keeping only id as a parsed uint and every other attribute
 * as unconverted text. Index exposes id as the row's key for the indexable base class, and IsValid
 * passes a row only when id is nonzero.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.ItemSystem
{
    [XmlSettingFile("shop.xml")]
    public sealed class ShopSetting : IndexableSetting<uint, ShopSetting>
    {
        [XmlAttribute]
        public uint id;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string atlas;

        [XmlAttribute]
        public string sprite;

        [XmlAttribute]
        public string page;

        [XmlAttribute]
        public string special;

        [XmlAttribute]
        public string buy_count_limit;

        [XmlAttribute]
        public string time_limit;

        [XmlAttribute]
        public string paid;

        /// <summary>
        /// The paid, discount and effect fields each have numbered parameter strings beside them;
        /// none of these is parsed or checked in this class.
        /// </summary>
        [XmlAttribute]
        public string paid_param1;

        [XmlAttribute]
        public string paid_param2;

        [XmlAttribute]
        public string discount;

        [XmlAttribute]
        public string discount_param1;

        [XmlAttribute]
        public string discount_param2;

        [XmlAttribute]
        public string discount_param3;

        [XmlAttribute]
        public string effect;

        [XmlAttribute]
        public string effect_param1;

        [XmlAttribute]
        public string effect_param2;

        [XmlAttribute]
        public string comment;

        public override uint Index
        {
            get { return id; }
        }

        public override bool IsValid
        {
            get { return id != 0; }
        }
    }
}
