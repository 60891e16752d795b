/*
 * Maps job.xml rows onto typed fields: the enable_ flags as YesNo, two byte level fields, exp,
 * replace and effect as uint, default_weapon as ItemType, eight ushort _grow_rate100 fields, and
 * name, pre_job and comment as text. Index returns the byte id as the lookup key, and IsValid
 * refuses any row whose id is 0.
 */
using System;
using System.Xml.Serialization;
using TELRELIN.Game.CharacterSystem;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Settings;
using TELRELIN.Game.BuffSystem;
using TELRELIN.Settings.Serialization;

namespace TELRELIN.Game.JobSystem
{
    [XmlSettingFile("job.xml")]
    public sealed class JobSetting : IndexableSetting<byte, JobSetting>
    {
        [XmlAttribute]
        public byte id;

        [XmlAttribute]
        public string name;              

        /// <summary>
        /// Each enable_ field is a YesNo read by member name; an absent attribute leaves the enum's
        /// zero value.
        /// </summary>
        [XmlAttribute]
        public YesNo enable_shield;


        [XmlAttribute]
        public YesNo enable_dagger;           

        [XmlAttribute]
        public YesNo enable_sword;             

        [XmlAttribute]
        public YesNo enable_epee;             


        [XmlAttribute]
        public YesNo enable_bow;           


        [XmlAttribute]
        public YesNo enable_book;   

        [XmlAttribute]
        public YesNo enable_stick;         

        [XmlAttribute]
        public YesNo enable_staff;

        [XmlAttribute]
        public YesNo enable_dual;            


        [XmlAttribute]
        public YesNo enable_gun;           


        [XmlAttribute]
        public YesNo enable_boxing;



        /// <summary>
        /// The byte fields assign_create_level and level_limit take only 0 to 255; a larger number
        /// in the XML fails to parse.
        /// </summary>
        [XmlAttribute]
        public byte assign_create_level;   


        [XmlAttribute]
        public byte level_limit;        

        [XmlAttribute]
        public uint exp;                                    


        [XmlAttribute]
        public uint replace;        

        /// <summary>
        /// Parsed as an ItemType member name, so the text must match a declared member exactly.
        /// </summary>
        [XmlAttribute]
        public ItemType default_weapon;    


        [XmlAttribute]
        public uint effect;    

        [XmlAttribute]
        public string pre_job;

        /// <summary>
        /// The eight _grow_rate100 fields are ushort, so each accepts a whole number from 0 to
        /// 65535.
        /// </summary>
        [XmlAttribute]
        public ushort hp_grow_rate100;

        [XmlAttribute]
        public ushort mp_grow_rate100;

        [XmlAttribute]
        public ushort atk_grow_rate100;

        [XmlAttribute]
        public ushort def_grow_rate100;

        [XmlAttribute]
        public ushort matk_grow_rate100;

        [XmlAttribute]
        public ushort mdef_grow_rate100;

        [XmlAttribute]
        public ushort dodg_grow_rate100;

        [XmlAttribute]
        public ushort hit_grow_rate100;

        [XmlAttribute]
        public string comment;

        public override byte Index
        {
            get { return id; }
        }

        public override bool IsValid
        {
            // For a byte, id > 0 is the same test as id != 0.
            get { return id > 0; }
        }
    }
}
