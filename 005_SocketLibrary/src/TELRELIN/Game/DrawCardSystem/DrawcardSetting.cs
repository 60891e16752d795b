/*
 * Row type for drawcard.xml whose rows are grouped by prob0, so rows with the same prob0 value
 * share a group; IsValid is false when prob1 is 0.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game.DrawCardSystem
{
    [XmlSettingFile("drawcard.xml")]
    public sealed class DrawcardSetting
        : GroupingSetting<Int32, DrawcardSetting>
    {
        [XmlAttribute]
        public Int32 prob0;
        [XmlAttribute]
        public Int32 prob1;
        [XmlAttribute]
        public Int32 prob2;
        [XmlAttribute]
        public Int32 prob3;
        [XmlAttribute]
        public Int32 prob4;
        [XmlAttribute]
        public Int32 prob5;
        [XmlAttribute]
        public Int32 prob6;
        public override Int32 GroupKey
        {
            get { return prob0; }
        }
        public override Boolean IsValid
        {
            get { return prob1 != 0; }
        }
    }
}
