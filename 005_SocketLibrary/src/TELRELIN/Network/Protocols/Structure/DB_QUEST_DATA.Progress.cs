/*
 * Reads the quest record's attrib array as packed progress fields and adds the rules for starting,
 * ending, keeping and resetting a quest. attrib[REPORT_COUNT] holds two 32-bit halves: the report
 * count in the low half and a day number from a fixed base date in the high half.
 * attrib[TIME_START] holds start ticks, and attrib[STATE] holds the STATE value. ReportCountReset
 * picks a rule from the quest configuration in QuestData. When the stored day falls outside the
 * current period, ReportCountResetCore zeroes the count and stamps today's day number.
 */
using System;
using TELRELIN.GameData;

namespace TELRELIN.Network.Protocols.Structure
{
    public partial class DB_QUEST_DATA
        : ProtocolBase
    {
        /// <summary>
        /// Zero means no start time has been set, and IsStart relies on that.
        /// </summary>
        public long lStartTime { get { return this.attrib[(int)ATTRIB_TYPE.TIME_START]; } }
        
        public DateTime StartTime
        {
            get
            {
                // Treats the stored value as ticks, so an unset start of 0 yields
                // DateTime.MinValue.
                return new DateTime(this.lStartTime);
            }
            set
            {
                this.attrib[(int)ATTRIB_TYPE.TIME_START] = (value).Ticks;
            }
        }

        public int ReportCount
        {
            get
            {
                // Masks to the low 32 bits, e.g. a stored (5L << 32) | 3 gives a count of 3.
                return (int)(this.attrib[(int)ATTRIB_TYPE.REPORT_COUNT] & (uint.MaxValue));
            }
            set
            {
                var addValue = (Int64)value;
                var count = this.attrib[(int)ATTRIB_TYPE.REPORT_COUNT];
                // Clears the low half and keeps the day number in the high half before OR-ing in
                // the new count.
                count &= ~(Int64)uint.MaxValue;
                count |= addValue;
                this.attrib[(int)ATTRIB_TYPE.REPORT_COUNT] = count;
            }
        }

        public int ReportCountUpdateDays
        {
            get
            {
                // Shifts the high half down, so (5L << 32) | 3 gives 5 days.
                return (int)(this.attrib[(int)ATTRIB_TYPE.REPORT_COUNT] >> 32);
            }
            set
            {
                var addValue = (Int64)value << 32;
                var count = this.attrib[(int)ATTRIB_TYPE.REPORT_COUNT];
                // Keeps only the low 32 bits (the count), so the new day number replaces the old
                // one.
                count &= uint.MaxValue;
                count |= addValue;
                this.attrib[(int)ATTRIB_TYPE.REPORT_COUNT] = count;
            }
        }

        public DateTime ReportCountUpdateTime
        { 
            get
            {
                // Day numbers are offsets from this base date. Both accessors and
                // ReportCountResetCore parse the same string, so all three must stay in step.
                var begTime = DateTime.Parse("2017-01-01 00:00:00");
                Logger.Instance.Debug("ReportCountUpdateTime _QST_.{0} get {1}", this.questId, this.ReportCountUpdateDays);
                return begTime.AddDays(this.ReportCountUpdateDays);
            }
            set
            {
                var begTime = DateTime.Parse("2017-01-01 00:00:00");
                // Uses only the date part of value and truncates TotalDays to int, so the time of
                // day is dropped.
                var days = (value.Date - begTime);
                Logger.Instance.Debug("ReportCountUpdateTime _QST_.{0} set ReportCountUpdateDays={1}", this.questId, days.TotalDays);
                this.ReportCountUpdateDays = (int)days.TotalDays;  
            }
        }

        public STATE state
        {
            get
            {
                return (STATE)this.attrib[(int)ATTRIB_TYPE.STATE];
            }
            set
            {
                this.attrib[(int)ATTRIB_TYPE.STATE] = (Int64)value;
            }
        }

        public _QUEST_ QuestData
        {
            get
            {
                // m_QuestData is passed by ref so the helper can store the entry it resolves for
                // questId.
                return Verification.EnsureAvailable(this.m_QuestData, this.questId, ref this.m_QuestData);
            }
        }
        protected _QUEST_ m_QuestData;

        public bool IsStart()
        {
            // A quest with no time limit counts as started at once. Otherwise it needs a nonzero
            // start tick.
            if (this.QuestData.uTimeLimitSec == 0) return true;

            return this.lStartTime != 0;
        }

        /// <summary>
        /// only done or failed quests can be reported
        /// </summary>
        public bool IsQuestEnd()
        {
            var questEnd = (STATE.FAILED == this.state) || (STATE.DONE == this.state);
                
            return questEnd;
        }
        
        public bool IsOnGoing()
        {
            // finish holds DateTime.MinValue until the quest is finished. Reset restores that
            // value, and CleanUp replaces it.
            if (DateTime.MinValue == this.finish)
            {
                return true;
            }
            return false;
        }
        public bool IsReported()
        {
            return !this.IsOnGoing();
        }

        /// <summary>
        /// NOT need to send DB_QUEST_DATA.REMOVE to C
        /// </summary>
        public bool IsKeptInDB()
        {
            // Report-count quests are always kept. Daily-reset quests are kept only when finish
            // falls on today's local date.
            if (this.QuestData.isReportCount)//if the type is only report count, just KEEP IT                            
            {
                //ok
                return true;
            }

            if (_QUEST_.ResetType.Daily == this.QuestData.resetType)
            {
                if (DateTime.Today == this.finish.Date)
                {
                    //ok
                    return true;
                }
            }               

            return false;
        }

        /// <summary>
        /// call me only if !isReported .
        /// </summary>
        public void ReportCountResetCore(DateTime dtNow)
        {
            // Only report-count quests whose reset rule is not Never are changed.
            if (!this.QuestData.isReportCount)
            {
                return;
            }

            if (_QUEST_.ResetReportCount.Never == this.QuestData.resetReportCount)
            {
                return;
            }

            var begTime = DateTime.Parse("2017-01-01 00:00:00");
            var days = (dtNow.Date - begTime);
            Logger.Instance.Warning("ReportCountResetCore set ReportCountUpdateDays={0}", days.TotalDays);
            var addValue = (long)(days.TotalDays) << 32;
            // Overwrites the whole slot with the day number in the high half and zero in the low
            // half, e.g. 10 days after the base date stores 10L << 32, which means count 0.
            this.attrib[(int)ATTRIB_TYPE.REPORT_COUNT] = addValue;//set lasttime and reset count to 0
        }

        public void ReportCountReset(DateTime dtNow, DB_ACTIVITY_DATA[] activities)
        {
           
            var reset = this.QuestData.resetReportCount;
            // Rules without a case below fall out of the switch and leave the count alone.
            switch (reset)
            {
            case _QUEST_.ResetReportCount.Daily:

                // Daily rule: there is no reset when the last update already falls on dtNow's
                // date.
                if (dtNow.Date == this.ReportCountUpdateTime.Date)
                {
                    //ok
                    return;
                }
                this.ReportCountResetCore(dtNow);
                break;
            case _QUEST_.ResetReportCount.Activity:

                // Activity rule: resets only while a matching activity is active and the last
                // update date lies outside that activity's start and end as computed for dtNow.
                var activityNow = this.QuestData.FindActivity(activities, dtNow);
                if (activityNow != null && activityNow.IsActive(dtNow))
                {
                    var lastTime = this.ReportCountUpdateTime.Date;
                    //this.ReportCountUpdateTime.Date beyond the span of date_start - date_end
                    if (activityNow.StartTime(dtNow).Date <= lastTime
                        && lastTime <= activityNow.EndTime(dtNow).Date)
                    {
                        //ok
                        return;
                    }
                    this.ReportCountResetCore(dtNow);
                }
                break;
            case _QUEST_.ResetReportCount.Date:

                // Date rule: the same test as Activity, but against the activity's stored
                // date_start and date_end fields.
                var activity = this.QuestData.FindActivity(activities, dtNow);
                if (activity != null && activity.IsActive(dtNow))
                {
                    var lastTime = this.ReportCountUpdateTime.Date;
                    //this.ReportCountUpdateTime.Date beyond the span of date_start - date_end
                    if (!(activity.date_start <= lastTime && lastTime <= activity.date_end))
                    {
                        this.ReportCountResetCore(dtNow);
                    }
                }
                break;            
            }
        }
        



    }
}
