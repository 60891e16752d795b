/*
 * Computes a feat group's current time window directly from its feat table entry, without any
 * stored record. A looping feat's start is moved forward by whole intervals to the latest one not
 * after now, and its end is that start plus the period length. One-time feats use the table's
 * fixed times. Both bounds are computed once per instance and cached, so a helper kept past an
 * interval boundary still reports the old window. TimeWithoutSec is also used by FeatRecord for
 * minute truncation.
 */
using System;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Utilities;

namespace TELRELIN.Game
{
    public class FeatTimeHelper
    {
        public TELRELIN.GameData._FEAT_ FeatSymbol { get; private set; }

        /// <summary>
        /// MinValue marks a bound that is not yet computed.
        /// </summary>
        private System.DateTime m_StartTimeNow = System.DateTime.MinValue;
        private System.DateTime m_EndTimeNow = System.DateTime.MinValue;
        public FeatTimeHelper(uint uGroup) { FeatSymbol = TELRELIN.GameData._FEAT_.GetSymbol(uGroup); }
        /// <summary>
        /// Both constructors look up the symbol by group, so passing a feat resolves to its group's
        /// entry.
        /// </summary>
        public FeatTimeHelper(TELRELIN.GameData._FEAT_ f) { FeatSymbol = TELRELIN.GameData._FEAT_.GetSymbol(f.uGroup); }

        public bool IsAlive
        {
            get
            {
                return IsInTime || IsComingSoon;
            }
        }
        public bool IsComingSoon
        {
            get
            {
                if (FeatSymbol == null) return false;
                return DateTime.Now < StartTimeNow;
            }
        }
        public bool IsInTime
        {
            get
            {
                if (FeatSymbol == null) return false;
                // The bounds are exclusive, and DateTime.Now is read separately for each
                // comparison.
                return StartTimeNow < DateTime.Now && DateTime.Now < EndTimeNow;
            }
        }
        public System.DateTime StartTimeNow
        {
            get
            {
                if (m_StartTimeNow != System.DateTime.MinValue)
                    return m_StartTimeNow;

                if (FeatSymbol == null)
                {
                    return m_StartTimeNow = System.DateTime.MinValue.AddMinutes(1);
                }

                switch (FeatSymbol.cont_type)
                {
                    case TELRELIN.GameData._FEAT_.CONT_TYPE.NONE:
                        m_StartTimeNow = System.DateTime.MinValue.AddMinutes(1);
                        break;
                    case TELRELIN.GameData._FEAT_.CONT_TYPE.LOOP:
                        {
                            System.DateTime now = System.DateTime.Now;
                            if (now > FeatSymbol.StartTime)
                            {
                                TimeSpan diff = now - FeatSymbol.StartTime;
                                // Counts whole intervals since the table start. With start S, a
                                // 7-day interval and now at S plus 17 days 5 hours, diff.Days is
                                // 17 and floor(17/7) = 2, so the window starts at S plus 14 days.
                                double periods = System.Math.Floor(diff.Days / (float)FeatSymbol.uIntervalDays);
                                m_StartTimeNow = this.FeatSymbol.StartTime.AddDays(this.FeatSymbol.uIntervalDays * periods);
                            }
                            else
                            {
                                // Before the first start, the window is the first one.
                                m_StartTimeNow = FeatSymbol.StartTime;
                            }
                        }
                        break;
                    case TELRELIN.GameData._FEAT_.CONT_TYPE.ONCE:
                        m_StartTimeNow = FeatSymbol.StartTime;
                        break;
                    default:
                        m_StartTimeNow = System.DateTime.MinValue.AddMinutes(1);
                        break;
                }

                return m_StartTimeNow;
            }
        }
        public System.DateTime EndTimeNow
        {
            get
            {
                if (m_EndTimeNow != System.DateTime.MinValue)
                    return m_EndTimeNow;

                if (FeatSymbol == null)
                {
                    return m_EndTimeNow = System.DateTime.MinValue.AddDays(1);
                }

                switch (FeatSymbol.cont_type)
                {
                    case TELRELIN.GameData._FEAT_.CONT_TYPE.NONE:
                        // A feat with no continuation type ends ten years after this bound is
                        // first read.
                        m_EndTimeNow = System.DateTime.Now.AddYears(10);
                        break;
                    case TELRELIN.GameData._FEAT_.CONT_TYPE.LOOP:
                        m_EndTimeNow = StartTimeNow.AddDays(FeatSymbol.uPeriodDays);
                        break;
                    case TELRELIN.GameData._FEAT_.CONT_TYPE.ONCE:
                        m_EndTimeNow = FeatSymbol.EndTime;
                        break;
                    default:
                        m_EndTimeNow = System.DateTime.Now.AddYears(10);
                        break;
                }

                // Only the end is truncated to the minute; the start keeps its seconds.
                m_EndTimeNow = TimeWithoutSec(m_EndTimeNow);

                return m_EndTimeNow;
            }
        }

        public static System.DateTime TimeWithoutSec(System.DateTime dt)
        {
            // Integer division drops everything below a minute, so 10:15:42.5 becomes 10:15:00;
            // the result's Kind is Unspecified.
            long newTicks = dt.Ticks / TimeSpan.TicksPerMinute * TimeSpan.TicksPerMinute;
            return new System.DateTime(newTicks);
        }
    }
}
