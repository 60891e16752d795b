/*
 * Maps monster.xml rows to fields, with id as the single-row Index and group as the GroupKey, so
 * several rows can share one group while each keeps its own id. Apart from these two uints, every
 * attribute is kept as raw text, including model data, level, exp, money, drop, the AI parameters,
 * combat stats, resistances and seven element damage and resist pairs. IsValid checks id only.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Game.MonsterSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.MonsterSystem
{
    [XmlSettingFile("monster.xml")]
    public sealed class MonsterSetting : IndexableSettingGroup<uint, uint, MonsterSetting>
    {
        [XmlAttribute]
        public uint id;

        /// <summary>
        /// IsValid ignores group, so a row with no group attribute still passes and reports
        /// GroupKey 0.
        /// </summary>
        [XmlAttribute]
        public uint group;

        [XmlAttribute]
        public string killmax;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string model;

        [XmlAttribute]
        public string album_scale;

        [XmlAttribute]
        public string model_scale_rate;

        [XmlAttribute]
        public string color;

        [XmlAttribute]
        public string race;

        [XmlAttribute]
        public string hide;

        [XmlAttribute]
        public string range;

        /// <summary>
        /// level, exp, money and the stat fields below are strings, so an absent attribute gives
        /// null rather than 0; readers must handle both missing and non-numeric text.
        /// </summary>
        [XmlAttribute]
        public string level;

        [XmlAttribute]
        public string exp;

        [XmlAttribute]
        public string money;

        [XmlAttribute]
        public string drop;

        [XmlAttribute]
        public string keep_distance;

        [XmlAttribute]
        public string follow_range;

        /// <summary>
        /// ai_event has six ai_param strings beside it; nothing in this class ties them to
        /// AiSetting ids.
        /// </summary>
        [XmlAttribute]
        public string ai_event;


        [XmlAttribute]
        public string ai_param1;

        [XmlAttribute]
        public string ai_param2;

        [XmlAttribute]
        public string ai_param3;

        [XmlAttribute]
        public string ai_param4;

        [XmlAttribute]
        public string ai_param5;

        [XmlAttribute]
        public string ai_param6;

        [XmlAttribute]
        public string element;

        [XmlAttribute]
        public string max_hp;

        [XmlAttribute]
        public string max_mp;

        [XmlAttribute]
        public string attack;

        [XmlAttribute]
        public string defend;

        [XmlAttribute]
        public string magic_attack;

        [XmlAttribute]
        public string magic_defend;

        [XmlAttribute]
        public string hit;

        [XmlAttribute]
        public string dodge;

        [XmlAttribute]
        public string critical;

        [XmlAttribute]
        public string move_speed;

        [XmlAttribute]
        public string attack_speed;

        [XmlAttribute]
        public string charge_speed;

        [XmlAttribute]
        public string hp_recover;

        [XmlAttribute]
        public string mp_recover;

        [XmlAttribute]
        public string resist_debuff;

        [XmlAttribute]
        public string resist_stun;

        [XmlAttribute]
        public string resist_bump;

        /// <summary>
        /// Element slots 0 to 6 each come as a damage and resist pair with the same suffix,
        /// fourteen fields in all.
        /// </summary>
        [XmlAttribute]
        public string element_damage0;

        [XmlAttribute]
        public string element_resist0;

        [XmlAttribute]
        public string element_damage1;

        [XmlAttribute]
        public string element_resist1;

        [XmlAttribute]
        public string element_damage2;

        [XmlAttribute]
        public string element_resist2;

        [XmlAttribute]
        public string element_damage3;

        [XmlAttribute]
        public string element_resist3;

        [XmlAttribute]
        public string element_damage4;

        [XmlAttribute]
        public string element_resist4;

        [XmlAttribute]
        public string element_damage5;

        [XmlAttribute]
        public string element_resist5;

        [XmlAttribute]
        public string element_damage6;

        [XmlAttribute]
        public string element_resist6;

        [XmlAttribute]
        public string comment;

        public override uint Index
        {
            get { return id; }
        }

        public override uint GroupKey
        {
            get { return group; }
        }

        public override bool IsValid
        {
            // A row with id 0, including one whose id attribute is absent, is reported invalid.
            get { return id != 0; }
        }
    }
}
