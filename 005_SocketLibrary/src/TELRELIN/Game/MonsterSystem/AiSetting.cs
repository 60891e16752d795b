/*
 * Binds ai.xml rows to fields: a uint id used as Index, prob and interval strings, two condition
 * blocks with three parameters each, one act with four parameters, and nextAI with its own
 * interval. Every field except id stays as raw text, and IsValid rejects id 0.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Game.MonsterSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.MonsterSystem
{
    [XmlSettingFile("ai.xml")]
    public sealed class AiSetting : IndexableSetting<uint, AiSetting>
    {
        [XmlAttribute]
        public uint id;

        [XmlAttribute]
        public string prob;

        [XmlAttribute]
        public string interval;

        [XmlAttribute]
        public string cond1;

        [XmlAttribute]
        public string cond_param1_1;

        [XmlAttribute]
        public string cond_param1_2;

        [XmlAttribute]
        public string cond_param1_3;

        [XmlAttribute]
        public string cond2;

        [XmlAttribute]
        public string cond_param2_1;

        [XmlAttribute]
        public string cond_param2_2;

        [XmlAttribute]
        public string cond_param2_3;

        [XmlAttribute]
        public string act;

        [XmlAttribute]
        public string act_param1;

        [XmlAttribute]
        public string act_param2;

        [XmlAttribute]
        public string act_param3;

        [XmlAttribute]
        public string act_param4;

        /// <summary>
        /// nextAI is a string rather than a uint, so it must be parsed before it can be compared
        /// with another row's id.
        /// </summary>
        [XmlAttribute]
        public string nextAI;

        [XmlAttribute]
        public string interval_nextAI;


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
