/*
 * Describes time_limit.xml entries that give a countdown to characters created within a date
 * range, and computes how much of that countdown is left.
 */
using TELRELIN.Settings;
using TELRELIN.Settings.Serialization;
using System;
using System.Xml.Serialization;

namespace TELRELIN.Game
{
    [XmlSettingFile("time_limit.xml")]
    public sealed class TimeLimitSetting
        : IndexableSetting<UInt32, TimeLimitSetting>
    {
        [XmlAttribute]
        public UInt32 id;
        [XmlIgnore]
        public DateTime create_character_after;
        [XmlIgnore]
        public DateTime create_character_before;
        [XmlIgnore]
        public TimeSpan duration;
        [XmlAttribute("create_character_after")]
        public String _after
        {
            // Written as yyyy/MM/dd HH:mm:ss and read back with DateTime.Parse, which follows the
            // current culture.
            get { return this.create_character_after.ToString("yyyy/MM/dd HH:mm:ss"); }
            set { this.create_character_after = DateTime.Parse(value); }
        }
        [XmlAttribute("create_character_before")]
        public String _before
        {
            get { return this.create_character_before.ToString("yyyy/MM/dd HH:mm:ss"); }
            set { this.create_character_before = DateTime.Parse(value); }
        }
        [XmlAttribute("duration")]
        public String _duration
        {
            // hh is the hours part only, so whole days of a duration are not written; reading uses
            // TimeSpan.Parse.
            get { return String.Format("{0:hh\\:mm\\:ss}", this.duration); }
            set { this.duration = TimeSpan.Parse(value); }
        }
        public override UInt32 Index
        {
            get { return id; }
        }
        public override Boolean IsValid
        {
            get { return id > 0; }
        }
        /// <summary>
        /// Example: a duration of 02:00:00, first seen at 10:00 with server time 11:30, gives
        /// 00:30:00; at 12:30 the result is negative.
        /// </summary>
        public TimeSpan GetRemainderTime(DateTime serverNow, DateTime createCharacter, DateTime firstSee)
        {
            if (firstSee > DateTime.MinValue && createCharacter > firstSee)
                throw new ArgumentException("create character time > first time");
            // A character created outside the after and before bounds gets zero, and a bound left
            // at DateTime.MinValue is not checked.
            if (this.create_character_after > DateTime.MinValue && this.create_character_after > createCharacter)
                return TimeSpan.Zero;
            if (this.create_character_before > DateTime.MinValue && this.create_character_before < createCharacter)
                return TimeSpan.Zero;
            // A zero or negative duration means no limit and returns TimeSpan.MaxValue.
            if (duration <= TimeSpan.Zero)
                return TimeSpan.MaxValue;
            // Not yet seen, so the full duration remains.
            if (firstSee == DateTime.MinValue)
                return duration;
            return firstSee + duration - serverNow;
        }
    }
}
