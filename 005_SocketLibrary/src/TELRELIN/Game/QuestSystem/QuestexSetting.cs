/*
 * Reads questex.xml rows that have no index of their own: GroupKey returns quest_id, so the rows
 * for one quest share that key, and IsValid rejects any row whose quest_id is 0. Every other
 * field, from demand_id through the five params to warp_stage, is raw text.
 */
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.QuestSystem
{
    [XmlSettingFile("questex.xml")]
    public sealed class QuestexSetting : GroupingSetting<uint, QuestexSetting>
    {
        /// <summary>
        /// An absent quest_id attribute gives 0 and fails IsValid.
        /// </summary>
        [XmlAttribute]
        public uint quest_id;

        [XmlAttribute]
        public string demand_id;

        [XmlAttribute]
        public string guide_stage;

        [XmlAttribute]
        public string guide_point;

        [XmlAttribute]
        public string type;

        [XmlAttribute]
        public string param1;

        [XmlAttribute]
        public string param2;

        [XmlAttribute]
        public string param3;

        [XmlAttribute]
        public string param4;

        [XmlAttribute]
        public string param5;

        [XmlAttribute]
        public string warp_stage;

        [XmlAttribute]
        public string name;

        public override uint GroupKey
        {
            get { return quest_id; }
        }

        public override bool IsValid
        {
            get { return quest_id != 0; }
        }
    }
}
