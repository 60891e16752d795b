/*
 * Reads questrwd.xml rows grouped under quest_id through GroupKey, each holding reward item and
 * rank lists as raw text; IsValid rejects quest_id 0.
 */
using System.Xml.Serialization;
using TELRELIN.Settings;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.QuestSystem
{
    [XmlSettingFile("questrwd.xml")]
    public sealed class QuestrwdSetting : GroupingSetting<uint, QuestrwdSetting>
    {
        [XmlAttribute]
        public uint quest_id;

        /// <summary>
        /// The two lists are separate strings, so nothing here checks that their entries match up.
        /// </summary>
        [XmlAttribute]
        public string rwd_items;

        [XmlAttribute]
        public string rwd_items_rank;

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
