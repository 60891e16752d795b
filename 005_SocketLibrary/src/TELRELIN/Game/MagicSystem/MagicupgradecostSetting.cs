/*
 * Holds magicupgradecost.xml rows keyed by id, each naming a magic_id, a JobType, four material
 * strings and a cost_money amount; IsValid accepts only nonzero ids.
 */
using System.Xml.Serialization;
using TELRELIN.Game.BuffSystem;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.JobSystem;
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.MagicSystem
{
    [XmlSettingFile("magicupgradecost.xml")]
    public sealed class MagicupgradecostSetting : IndexableSetting<uint, MagicupgradecostSetting>
    {
        [XmlAttribute]
        public uint id;
        /// <summary>
        /// magic_id is text while MagicSetting.id is a uint, so matching the two needs a parse.
        /// </summary>
        [XmlAttribute]
        public string magic_id;
        [XmlAttribute]
        public JobType job;
        [XmlAttribute]
        public string material_1;
        [XmlAttribute]
        public string material_2;
        [XmlAttribute]
        public string material_3;
        [XmlAttribute]
        public string material_4;
        /// <summary>
        /// Typed as long, so amounts beyond the uint range load without overflow.
        /// </summary>
        [XmlAttribute]
        public long cost_money;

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
