/*
 * Describes pet.xml rows keyed by a uint id, with typed scales, race, range and exp, plus text for
 * name, model, color, attrib and the three skill fields. IsValid rejects id 0.
 */
using System.Xml.Serialization;
using TELRELIN.Game.MonsterSystem;
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using TELRELIN.Game.CharacterSystem;

namespace TELRELIN.Game.PetSystem
{
    [XmlSettingFile("pet.xml")]
    public sealed class PetSetting : IndexableSetting<uint, PetSetting>
    {
        [XmlAttribute]
        public uint id;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string model;

        /// <summary>
        /// XmlSerializer parses float attributes without regard to culture, so decimals must use a
        /// dot whatever the machine's locale.
        /// </summary>
        [XmlAttribute]
        public float album_scale;

        [XmlAttribute]
        public float model_scale;

        [XmlAttribute]
        public string color;

        [XmlAttribute]
        public CharacterRace race;

        /// <summary>
        /// range is a signed int, so negative values load without error.
        /// </summary>
        [XmlAttribute]
        public int range;

        [XmlAttribute]
        public uint exp;

        [XmlAttribute]
        public string attrib;

        [XmlAttribute]
        public string attack_skill;

        [XmlAttribute]
        public string heal_skill;

        [XmlAttribute]
        public string assist_skill;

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
