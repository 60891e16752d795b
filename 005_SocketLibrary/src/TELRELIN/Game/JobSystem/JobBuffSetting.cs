/*
 * Reads job_buff.xml rows keyed by job rather than by a row id: GroupKey returns cond_job, so
 * several rows can share one JobType key. The enum fields enable, cond_job, share, cond_weapon and
 * rule1 to rule3 are read by member name, while the rule parameters stay as text.
 */
using System.Xml.Serialization;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Settings;
using TELRELIN.Game.BuffSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.JobSystem
{
    [XmlSettingFile("job_buff.xml")]
    public sealed class JobBuffSetting : GroupingSetting<JobType, JobBuffSetting>
    {
        [XmlAttribute]
        public YesNo enable;

        [XmlAttribute]
        public JobType cond_job;            

        [XmlAttribute]
        public YesNo share;

        /// <summary>
        /// Stored as a byte, so the XML value must lie between 0 and 255.
        /// </summary>
        [XmlAttribute]
        public byte cond_job_lv;           

        [XmlAttribute]
        public ItemType cond_weapon;

        [XmlAttribute]
        public string comment;               

        [XmlAttribute]
        public string full_comment;


        [XmlAttribute]
        public BuffRule rule1;

        [XmlAttribute]
        public string param1_1;

        [XmlAttribute]
        public string param1_2;

        [XmlAttribute]
        public string param1_3;

        [XmlAttribute]
        public BuffRule rule2;

        [XmlAttribute]
        public string param2_1;

        [XmlAttribute]
        public string param2_2;

        [XmlAttribute]
        public string param2_3;

        [XmlAttribute]
        public BuffRule rule3;

        [XmlAttribute]
        public string param3_1;

        [XmlAttribute]
        public string param3_2;

        [XmlAttribute]
        public string param3_3;

        public override JobType GroupKey
        {
            get { return cond_job; }
        }

        public override bool IsValid
        {
            // A row passes only if enable is not the zero value of YesNo and cond_job is above
            // zero, so a missing enable or cond_job attribute, which leaves the enum at 0, rules
            // the row out.
            get { return enable != 0 && cond_job > 0; }
        }
    }
}
