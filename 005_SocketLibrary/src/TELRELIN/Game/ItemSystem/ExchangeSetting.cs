/*
 * Maps each exchange.xml row onto public fields by XmlSerializer attribute binding. Only id is
 * parsed, as a uint; item, rank, count, price and the five numbered cost triples stay as raw text.
 * Index gives id to the indexable base class as the row's key, and IsValid accepts a row only when
 * that key is nonzero.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.ItemSystem
{
    [XmlSettingFile("exchange.xml")]
    public sealed class ExchangeSetting : IndexableSetting<uint, ExchangeSetting>
    {
        [XmlAttribute]
        public uint id;

        [XmlAttribute]
        public string item;

        [XmlAttribute]
        public string rank;

        [XmlAttribute]
        public string count;

        [XmlAttribute]
        public string price;

        /// <summary>
        /// Cost slots 1 to 5 each come as an item, rank and count field with the same digit suffix;
        /// a missing attribute leaves its string null, not empty.
        /// </summary>
        [XmlAttribute]
        public string item_cost1;
        
        [XmlAttribute]
        public string item_cost_rank1;

        [XmlAttribute]
        public string item_cost_count1;

        [XmlAttribute]
        public string item_cost2;

        [XmlAttribute]
        public string item_cost_rank2;

        [XmlAttribute]
        public string item_cost_count2;

        [XmlAttribute]
        public string item_cost3;

        [XmlAttribute]
        public string item_cost_rank3;

        [XmlAttribute]
        public string item_cost_count3;

        [XmlAttribute]
        public string item_cost4;

        [XmlAttribute]
        public string item_cost_rank4;

        [XmlAttribute]
        public string item_cost_count4;

        [XmlAttribute]
        public string item_cost5;

        [XmlAttribute]
        public string item_cost_rank5;

        [XmlAttribute]
        public string item_cost_count5;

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
