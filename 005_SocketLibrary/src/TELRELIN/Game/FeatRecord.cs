/*
 * Wraps one stored feat record and the counters of a single feat group. The counters live in a
 * sorted list keyed by type index, and a flag records any change so the record is known to need
 * saving. The time window comes from the group's feat table entry and the record's stored end
 * time; it is computed once and then cached. Each feat's progress is itself a counter. The Count
 * methods decode packed fields from counter keys and values to advance login, merge and
 * break-through tallies. ToDB writes the counters back into the record, and GetSendUpdate wraps
 * them into an M2C_FeatCounterUpdate message.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;

using WithTab = System.Tuple<TELRELIN.GameData._FEAT_, TELRELIN.GameData._FEAT_.UI_TAB>;
using ValidFeatUnit = System.Tuple<TELRELIN.GameData._FEAT_, TELRELIN.GameData._FEAT_STEP_, TELRELIN.GameData._FEAT_.UI_TAB>;

#endregion

namespace TELRELIN.Game
{
    public class FeatRecord
    {
        #region private

        /// <summary>
        /// Set by each method that writes a counter value and cleared only by ToDB(true); it starts
        /// false after loading.
        /// </summary>
        private bool m_NeedSaveDB;
        private DB_FEAT_RECORD m_Record;
        /// <summary>
        /// Counters keyed by TypeIdx; the sorted order is the order ToDB writes them back in.
        /// </summary>
        private SortedList<ulong, DB_FEAT_COUNTER> m_Counters;

        /// <summary>
        /// Cached window bounds where MinValue means not yet computed, which is why the fallbacks
        /// use MinValue plus a minute or a day: those values are then cached too.
        /// </summary>
        System.DateTime m_StartTime = System.DateTime.MinValue;
        System.DateTime m_EndTime = System.DateTime.MinValue;

        #endregion
        #region public

        public FeatRecord(DB_FEAT_RECORD r)
        {
            m_NeedSaveDB = false;
            m_Record = r;
            m_Counters = new SortedList<ulong, DB_FEAT_COUNTER>();
            // SortedList.Add throws ArgumentException if two loaded counters share a TypeIdx.
            foreach (DB_FEAT_COUNTER c in r.Counters)
            {
                m_Counters.Add(c.TypeIdx, c);
            }
        }

        public bool NeedSaveDB { get { return m_NeedSaveDB; } }
        public DB_FEAT_RECORD Record { get { return m_Record; } }
        #endregion

        #region Feat

        /// <summary>
        /// Looked up from the feat table by the record's group on every access; null when the group
        /// has no entry, and the time properties treat that as invalid.
        /// </summary>
        _FEAT_ FeatSymbol { get { return _FEAT_.GetSymbol(m_Record.uGroup); } }
        public System.DateTime StartTime
        {
            get
            {
                if (m_StartTime != System.DateTime.MinValue)
                    return m_StartTime;

                if (FeatSymbol == null)
                {
                    return m_StartTime = System.DateTime.MinValue.AddMinutes(1);
                }

                switch (FeatSymbol.cont_type)
                {
                    case _FEAT_.CONT_TYPE.NONE:
                        m_StartTime = System.DateTime.MinValue.AddMinutes(1);
                        break;
                    case _FEAT_.CONT_TYPE.LOOP:
                        // A looping feat's window ends at the record's stored end time and starts
                        // uPeriodDays earlier, so an end on day 30 with a 7-day period starts on
                        // day 23.
                        m_StartTime = EndTime.AddDays(-FeatSymbol.uPeriodDays);
                        break;
                    case _FEAT_.CONT_TYPE.ONCE:
                        m_StartTime = FeatSymbol.StartTime;
                        break;
                    default:
                        m_StartTime = System.DateTime.MinValue.AddMinutes(1);
                        break;
                }

                return m_StartTime;
            }
        }
        public System.DateTime EndTime
        {
            get
            {
                if (m_EndTime != System.DateTime.MinValue)
                    return m_EndTime;
                if (FeatSymbol == null)
                {
                    return m_EndTime = System.DateTime.MinValue.AddDays(1);
                }
                // The stored end time is a long converted by Utility.BigToDate, then truncated to
                // the whole minute.
                return m_EndTime = FeatTimeHelper.TimeWithoutSec(Utility.BigToDate(m_Record.lEndTime));
            }
        }
        public long lEndTime { get { return m_Record.lEndTime; } }
        public bool IsValid { get { return FeatSymbol != null; } }
        public bool IsAlive
        {
            get
            {
                if (FeatSymbol == null) return false;
                return IsInTime || IsComingSoon;
            }
        }
        public bool IsExpired
        {
            get
            {
                if (FeatSymbol == null) return true;
                // Mirrors IsAlive: a missing symbol counts as expired, otherwise expired means
                // neither running nor upcoming.
                return !IsInTime && !IsComingSoon;
            }
        }
        public bool IsInTime
        {
            get
            {
                if (FeatSymbol == null) return false;
                System.DateTime now = System.DateTime.Now;
                // Both bounds are exclusive, so at the exact start instant IsInTime and
                // IsComingSoon are both false and the record reads as expired.
                return StartTime < now && now < EndTime;
            }
        }
        public bool IsComingSoon
        {
            get
            {
                if (FeatSymbol == null) return false;
                return System.DateTime.Now < StartTime;
            }
        }
        #endregion

        #region Step
        public int Progress(uint featId)
        {
            // Progress is stored as a counter under the feat's progress key; -1 means no counter
            // exists yet.
            DB_FEAT_COUNTER db = GetCounter(FEAT.CounterKeyProgress(featId));
            if (db == null) return -1;
            else return (int)db.Value;
        }
        public void UpdateProgress(_FEAT_ fd, int stepIdx, List<A_FEAT_COUNTER> updated)
        {
            // Feats of another group are ignored, so this record only holds progress for its own
            // group.
            if (fd.uGroup != Record.uGroup)
                return;
            // Overwrites or creates the progress counter with stepIdx and reports it when a list
            // is given.
            SetValue(fd.uGroup, FEAT.CounterKeyProgress(fd.id), stepIdx, updated);
        }
        #endregion

        public _FEAT_.UI_TAB FeatUiTab
        {
            get
            {
                if (FeatSymbol == null)
                    return _FEAT_.UI_TAB.None;
                return FeatSymbol.UI_tab;
            }
        }

        public _FEAT_STEP_ GetFeatStep(uint featID)
        {
            // Looks up the step after the recorded progress: no counter gives -1 + 1 = step 0, and
            // progress 2 gives step 3. When no step is found, FeatUnit.UpdateStep reports false.
            return _FEAT_STEP_.GetFeatStep(featID, (uint)(Progress(featID) + 1));
        }

        public DB_FEAT_RECORD ToDB(bool unmarkNeedSave = false)
        {
            // Rebuilds the record's counter array from the sorted list before returning it, so
            // counters created by SetValue are included.
            m_Record.Counters = m_Counters.Values.ToArray();
            if (unmarkNeedSave)
                m_NeedSaveDB = false;
            return m_Record;
        }

        #region Counter

        public void SetValue(uint group, ulong key, long value, List<A_FEAT_COUNTER> updated = null)
        {
            // Unlike UpdateValue, this creates a counter for an unknown key, so a counter exists
            // at key afterwards.
            DB_FEAT_COUNTER counter = m_Counters.GetOrCreate(key, () => { return new DB_FEAT_COUNTER(key); });
            counter.Value = value;
            m_NeedSaveDB = true;
            if (updated != null)
                updated.Add(new A_FEAT_COUNTER(group, m_Record.lEndTime, counter));
        }
        public DB_FEAT_COUNTER UpdateValue(ulong key, long newValue, bool isAdd)
        {
            DB_FEAT_COUNTER counter;
            // Returns null without creating anything when the key is missing.
            if (!m_Counters.TryGetValue(key, out counter))
                return null;
            if (isAdd)
                counter.Value += newValue;
            else
                counter.Value = newValue;
            m_NeedSaveDB = true;
            return counter;
        }
        public bool TryFindValue(ulong key, out long value)
        {
            DB_FEAT_COUNTER counter;
            if (m_Counters.TryGetValue(key, out counter))
            {
                value = counter.Value;
                return true;
            }
            // A miss yields 0 and false, so 0 alone does not tell a missing counter from a zero
            // one.
            value = 0;
            return false;
        }
        DB_FEAT_COUNTER GetCounter(ulong key)
        {
            DB_FEAT_COUNTER counter;
            m_Counters.TryGetValue(key, out counter);
            return counter;
        }
        IEnumerable<A_FEAT_COUNTER> GetFeatCounters()
        {
            // Wraps each counter, in key order, with the record's group and raw end time; the
            // sequence is lazy and is re-evaluated on each enumeration.
            return m_Counters.Values.Select(v => { return new A_FEAT_COUNTER(Record.uGroup, lEndTime, v); });
        }
        public M2C_FeatCounterUpdate GetSendUpdate()
        {
            return new M2C_FeatCounterUpdate() { Counters = GetFeatCounters().ToArray() };
        }


        /// <summary>
        /// 장기 로그인 일수를 카운트 한다.
        /// </summary>
        /// <returns>업데이트 된 실적 카운터</returns>
        public List<A_FEAT_COUNTER> CountUpLogin()
        {
            var updated = new List<A_FEAT_COUNTER>();
            foreach (var counter in GetFeatCounters())
            {
                // Only the LOGIN_SUM counter is handled; its value packs a day index above bit 16
                // and a login-day count in the low 16 bits.
                if (counter.Counter.TypeIdx == TELRELIN.Game.FEAT.CounterKey(TELRELIN.GameData._FEAT_STEP_.TYPE.LOGIN_SUM))
                {
                    // Whole days since the window start; for a looping feat, that start is derived
                    // from the stored end time.
                    long cD = (long)(DateTime.Now - StartTime).TotalDays;

                    long cT = counter.Counter.Value >> 16;
                    // Counts at most once per day index. A stored 0x00050003 (day 5, count 3) with
                    // cD = 6 becomes count 4 and value 0x00060004; with cD = 5 nothing changes and
                    // nothing is reported.
                    if ((cD & 0xffff) != cT)
                    {
                        long cC = counter.Counter.Value & 0xffff;
                        long newTime = cD << 16;

                        cC += 1;

                        counter.Counter.Value = 0;
                        // Only 16 bits of the day index are kept, matching the 16-bit mask on cD
                        // in the comparison; the count also wraps within 16 bits.
                        counter.Counter.Value |= newTime & 0xffff0000L;
                        counter.Counter.Value |= cC & 0xffff;

                        m_NeedSaveDB = true;
                        updated.Add(counter);
                    }
                }
            }
            return updated;
        }


        /// <summary>
        /// 매일 로그인 하여서 서버의 종료시간 또는 다른 시간을 기준으로 접속 시간을 카운트 한다.
        /// </summary>
        /// <param name="endDate">증감 종료 시간</param>
        /// <param name="noUpTime">증감 유무</param>
        public List<A_FEAT_COUNTER> CountUpLoginTime(DateTime endDate, bool noUpTime = false)
        {
            DateTime cDT = DateTime.Now;
            // Time of day in ticks; the LOGIN_TIME counter keeps the last stamped time of day
            // above bit 16 and an accumulated count in the low 16 bits.
            long cTT = cDT.TimeOfDay.Ticks;

            var updated = new List<A_FEAT_COUNTER>();
            foreach (var counter in GetFeatCounters())
            {
                if (counter.Counter.TypeIdx == TELRELIN.Game.FEAT.CounterKey(TELRELIN.GameData._FEAT_STEP_.TYPE.LOGIN_TIME))
                {
                    long min = 0;

                    long sTT = counter.Counter.Value >> 16;
                    // Proceeds when today is on or after endDate's date, or when the current time
                    // of day is later than the stamp; otherwise the counter is left alone and not
                    // reported.
                    if (!(cDT.Date < endDate.Date) || (cTT > sTT))
                    {
                        bool notUpTime = true;
                        if (noUpTime == false)
                        {
                            // A zero stamp means nothing is stamped yet, so that pass only stamps
                            // the time and adds nothing; noUpTime forces the same.
                            if (sTT != 0)
                                notUpTime = false;
                        }

                        // Dividing the tick difference by 10,000,000 gives whole seconds, floored
                        // at zero: a stamp of 10:00:00 and a current time of 10:01:30 add 90.
                        min = notUpTime ? 0 : Math.Max(0, (cTT - sTT) / (10000000));
                        if (notUpTime == false)
                        {
                            if (cDT.Date == endDate.Date)
                            {
                                if (cDT < endDate)
                                {
                                    // On endDate's date, before endDate itself, a current time at
                                    // or before the stamp adds the seconds since midnight instead.
                                    min = cTT <= sTT ? cTT / 10000000 : min;
                                }
                            }
                        }

                        long cC = counter.Counter.Value & 0xffff;
                        long newTime = cTT << 16;

                        cC += min;

                        counter.Counter.Value = 0;
                        // The mask keeps bits 16 to 59, and a full day of ticks still fits after
                        // the shift.
                        counter.Counter.Value |= newTime & 0x0FFFFFFFFFFF0000L;
                        // The accumulated count wraps at 16 bits.
                        counter.Counter.Value |= cC & 0xffff;

                        m_NeedSaveDB = true;
                        updated.Add(counter);
                    }
                }
            }
            return updated;
        }


        /// <summary>
        /// 장비를 특정조건으로 강화 성장시킨 횟수를 체크 한다.
        /// </summary>
        /// <returns>업데이트 된 실적 카운터</returns>
        public List<A_FEAT_COUNTER> CountItemMergeElement(ulong currentElement, ulong currentRank, ulong currentEquipType, ulong currentLV)
        {
            var updated = new List<A_FEAT_COUNTER>();
            // The rank argument is compared after adding one.
            ++currentRank;
            foreach (var counter in GetFeatCounters())
            {
                // Only keys with 904 in bits 32 to 47 count; the lower 32 bits hold element, rank,
                // equipment type and level, one byte each from high to low.
                if ((counter.Counter.TypeIdx >> 32 & 0xffff) != 904) continue;

                ulong elementKey = counter.Counter.TypeIdx >> 24 & 0xff;
                ulong rankKey = counter.Counter.TypeIdx >> 16 & 0xff;
                ulong typeKey = counter.Counter.TypeIdx >> 8 & 0xff;
                ulong lvKey = counter.Counter.TypeIdx & 0xff;

                // A zero key field matches anything; otherwise element and type must be equal, and
                // rank and level must be at least the key's. Key element 2, rank 3, type 0, level
                // 10 matches element 2, rank 2 (3 after the increment), type 5 and level 12.
                if (currentElement == elementKey || elementKey == 0)
                {
                    if (typeKey == currentEquipType || typeKey == 0)
                    {
                        if (currentRank >= rankKey || rankKey == 0)
                        {
                            if (currentLV >= lvKey || lvKey == 0)
                                ++counter.Counter.Value;
                        }
                    }
                }

                // Every counter of this kind is reported and marks the record for saving, whether
                // or not its value was incremented.
                m_NeedSaveDB = true;
                updated.Add(counter);
            }
            return updated;
        }

        /// <summary>
        /// 장비를 특정조건으로 돌파 성장시킨 횟수를 체크 한다.
        /// </summary>
        /// <returns>업데이트 된 실적 카운터</returns>
        public List<A_FEAT_COUNTER> CountItemBreakThruElement(ulong currentElement, ulong currentRank, ulong currentEquipType, ulong currentBreakThru)
        {
            var updated = new List<A_FEAT_COUNTER>();
            ++currentRank;
            foreach (var counter in GetFeatCounters())
            {
                // Same layout and matching as CountItemMergeElement, with kind 906 and the low
                // byte compared against currentBreakThru.
                if ((counter.Counter.TypeIdx >> 32 & 0xffff) != 906) continue;

                ulong elementKey = counter.Counter.TypeIdx >> 24 & 0xff;
                ulong rankKey = counter.Counter.TypeIdx >> 16 & 0xff;
                ulong typeKey = counter.Counter.TypeIdx >> 8 & 0xff;
                ulong breakKey = counter.Counter.TypeIdx & 0xff;

                if (currentElement == elementKey || elementKey == 0)
                {
                    if (typeKey == currentEquipType || typeKey == 0)
                    {
                        if (currentRank >= rankKey || rankKey == 0)
                        {
                            if (currentBreakThru >= breakKey || breakKey == 0)
                                ++counter.Counter.Value;
                        }
                    }
                }

                m_NeedSaveDB = true;
                updated.Add(counter);
            }
            return updated;
        }

        /// <summary>
        /// 장비를 특정조건으로 강화 성장시킨 횟수를 체크 한다.
        /// </summary>
        /// <param name="currentElement"></param>
        /// <param name="currentRank"></param>
        /// <param name="currentEquipType"></param>
        /// <returns>업데이트 된 실적 카운터</returns>
        public List<A_FEAT_COUNTER> CountItemMergeElementLvMax(ulong currentElement, ulong currentRank, ulong currentEquipType)
        {
            var updated = new List<A_FEAT_COUNTER>();
            ++currentRank;
            foreach (var counter in GetFeatCounters())
            {
                ulong cHeroKey = counter.Counter.TypeIdx;

                // This kind sits lower, with 905 in bits 24 to 39 and then element, rank and
                // equipment type in the bytes below; there is no level test.
                if ((cHeroKey >> 24 & 0xffff) != 905) continue;

                ulong elementKey = cHeroKey >> 16 & 0xff;
                ulong rankKey = cHeroKey >> 8 & 0xff;
                ulong typeKey = cHeroKey & 0xff;

                if (currentElement == elementKey || elementKey == 0)
                {
                    if (typeKey == currentEquipType || typeKey == 0)
                    {
                        if (currentRank >= rankKey || rankKey == 0)
                        {
                            ++counter.Counter.Value;
                        }
                    }
                }

                // As above, every 905 counter is reported whether or not it matched.
                m_NeedSaveDB = true;
                updated.Add(counter);
            }
            return updated;
        }

        #endregion
    }
}
