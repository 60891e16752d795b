/*
 * Describes magic.xml rows that have both their own key and a group key: Index returns id and
 * GroupKey returns group, so IndexableSettingGroup can reach a row by itself or with others of its
 * group. Only id, group, level, class_level_need, target and shoot_model are parsed into typed
 * values. Costs, timings, shoot offsets, hit and the four rule blocks stay as raw text. IsValid
 * tests id alone.
 */
using System.Xml.Serialization;
using TELRELIN.Game.BuffSystem;
using TELRELIN.Game.JobSystem;
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.MagicSystem
{
    [XmlSettingFile("magic.xml")]
    public sealed class MagicSetting : IndexableSettingGroup<uint, uint, MagicSetting>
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
        public uint group;

        /// <summary>
        /// level and class_level_need are bytes, so the XML must give values from 0 to 255.
        /// </summary>
        [XmlAttribute]
        public byte level;


        [XmlAttribute]
        public string pre_skill;

        [XmlAttribute]
        public byte class_level_need;

        [XmlAttribute]
        public string weapon_limit;


        [XmlAttribute]
        public string normal;                       

        [XmlAttribute]
        public string attack;                       

        [XmlAttribute]
        public string magical;                      

        /// <summary>
        /// The five cost_ fields are strings, so a missing attribute is null and any numeric
        /// meaning must be worked out by whatever reads them.
        /// </summary>
        [XmlAttribute]
        public string cost_mp;

        [XmlAttribute]
        public string cost_ocp;

        [XmlAttribute]
        public string cost_money;

        [XmlAttribute]
        public string cost_item;

        [XmlAttribute]
        public string cost_buff;

        [XmlAttribute]
        public string add_ocp;                      


        [XmlAttribute]
        public string effect;

        [XmlAttribute]
        public string charge_effect;

        [XmlAttribute]
        public string charge_time;

        [XmlAttribute]
        public string cd;



        [XmlAttribute]
        public string uninterrupted;

        [XmlAttribute]
        public string stun_attacker;

        [XmlAttribute]
        public string stun_defender;

        /// <summary>
        /// target and shoot_model are parsed from enum member names; text that names no member
        /// makes XmlSerializer throw.
        /// </summary>
        [XmlAttribute]
        public MagicTarget target;

        [XmlAttribute]
        public string shoot_x;

        [XmlAttribute]
        public string shoot_z;

        [XmlAttribute]
        public MagicShootModel shoot_model;

        [XmlAttribute]
        public string ignore_shoot_after_charge;

        [XmlAttribute]
        public string hit;

        /// <summary>
        /// Unlike the BuffRule fields in JobBuffSetting, rule1 to rule4 here are plain strings,
        /// each followed by three parameter strings, so no rule name is checked at load time.
        /// </summary>
        [XmlAttribute]
        public string rule1;

        [XmlAttribute]
        public string param1_1;

        [XmlAttribute]
        public string param1_2;

        [XmlAttribute]
        public string param1_3;

        [XmlAttribute]
        public string rule2;

        [XmlAttribute]
        public string param2_1;

        [XmlAttribute]
        public string param2_2;

        [XmlAttribute]
        public string param2_3;

        [XmlAttribute]
        public string rule3;

        [XmlAttribute]
        public string param3_1;

        [XmlAttribute]
        public string param3_2;

        [XmlAttribute]
        public string param3_3;

        [XmlAttribute]
        public string rule4;

        [XmlAttribute]
        public string param4_1;

        [XmlAttribute]
        public string param4_2;

        [XmlAttribute]
        public string param4_3;

        [XmlAttribute]
        public string comment;

        public override uint Index
        {
            get { return id; }
        }

        public override bool IsValid
        {
            // Only id is checked, so a row with a missing or zero group still counts as valid and
            // then reports 0 as its GroupKey.
            get { return id != 0; }
        }

        public override uint GroupKey
        {
            get { return group; }
        }
    }
}
