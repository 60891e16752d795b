/*
 * Maps quest.xml rows to fields, exposing id as Index and group as GroupKey, so a quest can be
 * reached by its own number or with others in its group. Only id and group are parsed. Everything
 * else stays raw text, from map and NPC references through three type blocks of five parameters
 * each to rewards, messages and comments. IsValid checks id alone.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.QuestSystem
{
    [XmlSettingFile("quest.xml")]
    public sealed class QuestSetting : IndexableSettingGroup<uint, uint, QuestSetting>
    {
        [XmlAttribute]
        public uint id;

        /// <summary>
        /// IsValid ignores group, so a row without it still passes and reports GroupKey 0.
        /// </summary>
        [XmlAttribute]
        public uint group;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string difficulty;

        [XmlAttribute]
        public string reset;

        [XmlAttribute]
        public string immutable;

        [XmlAttribute]
        public string quest_type;

        [XmlAttribute]
        public string quest_tab;

        [XmlAttribute]
        public string stage_group_limit;

        [XmlAttribute]
        public string time_limit;

        [XmlAttribute]
        public string req_batpwr;

        [XmlAttribute]
        public string align;

        /// <summary>
        /// prequest, src_map, src_npc, dst_map and dst_npc are strings, so linking them to other
        /// rows' numeric ids needs parsing by the reader.
        /// </summary>
        [XmlAttribute]
        public string prequest;

        [XmlAttribute]
        public string src_map;

        [XmlAttribute]
        public string src_npc;

        [XmlAttribute]
        public string dst_map;

        [XmlAttribute]
        public string dst_npc;

        [XmlAttribute]
        public string seq_demand;

        /// <summary>
        /// Blocks 1 to 3 each pair a type string with param_1 to param_5 carrying the same digit,
        /// fifteen parameter strings in all.
        /// </summary>
        [XmlAttribute]
        public string type1;

        [XmlAttribute]
        public string param1_1;

        [XmlAttribute]
        public string param1_2;

        [XmlAttribute]
        public string param1_3;

        [XmlAttribute]
        public string param1_4;

        [XmlAttribute]
        public string param1_5;

        [XmlAttribute]
        public string type2;

        [XmlAttribute]
        public string param2_1;

        [XmlAttribute]
        public string param2_2;

        [XmlAttribute]
        public string param2_3;

        [XmlAttribute]
        public string param2_4;

        [XmlAttribute]
        public string param2_5;

        [XmlAttribute]
        public string type3;

        [XmlAttribute]
        public string param3_1;

        [XmlAttribute]
        public string param3_2;

        [XmlAttribute]
        public string param3_3;

        [XmlAttribute]
        public string param3_4;

        [XmlAttribute]
        public string param3_5;

        [XmlAttribute]
        public string job_buff_group;

        /// <summary>
        /// exp, jexp, gexp, money and point are strings, so a missing attribute gives null, not 0.
        /// </summary>
        [XmlAttribute]
        public string exp;

        [XmlAttribute]
        public string jexp;

        [XmlAttribute]
        public string gexp;

        [XmlAttribute]
        public string money;

        [XmlAttribute]
        public string point;

        [XmlAttribute]
        public string supp_slot_wp;

        [XmlAttribute]
        public string supp_slot_sh;

        [XmlAttribute]
        public string report_count_reset;

        [XmlAttribute]
        public string is_report_count;

        /// <summary>
        /// items and items2 come with item_rank and item_rank2 as separate strings; nothing in this
        /// class checks that their entries line up.
        /// </summary>
        [XmlAttribute]
        public string items;

        [XmlAttribute]
        public string items2;

        [XmlAttribute]
        public string item_rank;

        [XmlAttribute]
        public string item_rank2;

        [XmlAttribute]
        public string take_pre_msg;

        [XmlAttribute]
        public string take_msg;

        [XmlAttribute]
        public string take_next_msg;

        [XmlAttribute]
        public string finish_msg;

        [XmlAttribute]
        public string finish_next_msg;

        [XmlAttribute]
        public string player_die_home_evt;

        /// <summary>
        /// The extra space after string is only layout; the field binds to the
        /// finish_toscoring_website attribute like the others.
        /// </summary>
        [XmlAttribute]
        public string  finish_toscoring_website;

        [XmlAttribute]
        public string comment;

        [XmlAttribute]
        public string comment_finished;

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
            get { return id != 0; }
        }
    }
}
