/*
 * Reads quest_buff.xml rows that have no id of their own: GroupKey returns group as the only key,
 * and IsValid accepts any row whose group is nonzero. Every other attribute, including enable,
 * cond_job and three rule blocks with their parameters, is kept as raw text.
 */
using System.Xml.Serialization;
using TELRELIN.Game.BuffSystem;
using TELRELIN.Game.JobSystem;
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.QuestSystem
{
    [XmlSettingFile("quest_buff.xml")]
    public sealed class QuestBuffSetting : GroupingSetting<uint, QuestBuffSetting>
    {
        /// <summary>
        /// Here enable is a string, unlike the YesNo in JobBuffSetting, so IsValid never looks at
        /// it and a row still passes whatever its enable text says.
        /// </summary>
        [XmlAttribute]
        public string enable;

        [XmlAttribute]
        public string cond_job;

        [XmlAttribute]
        public uint group;

        [XmlAttribute]
        public string comment;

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

        public override uint GroupKey
        {
            get { return group; }
        }

        public override bool IsValid
        {
            get { return group != 0; }
        }
    }
}
