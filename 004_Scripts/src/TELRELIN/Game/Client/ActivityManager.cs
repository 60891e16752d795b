/*
 * Keeps the client's activity list, award list and per-activity battle logs built from server data
 * arrays. LoadActivity and LoadActivityAward replace their lists. LoadActivityLogData merges into
 * the existing log, keeping the higher score for a repeated key. GetArgs picks the active quest
 * activity with the lowest sort value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
	public class ActivityManager
	{
        public List<DB_ACTIVITYAWARD_DATA> m_ActivityAwardList = new List<DB_ACTIVITYAWARD_DATA>();

        public List<DB_ACTIVITY_DATA> m_Activities = new List<DB_ACTIVITY_DATA>();

        /// <summary>
        /// The SortedDictionary keeps entries ordered by the combined activity/battle key.
        /// </summary>
        public IDictionary<long,DB_ACTIVITYLOG_DATA> m_ActivityLogList = new SortedDictionary<long,DB_ACTIVITYLOG_DATA>();

        //===================================Public Method====================================

        public void LoadActivity(DB_ACTIVITY_DATA[] activities)
        {
            m_Activities.Clear();
            m_Activities.AddRange(activities);
        }

        public void LoadActivityLogData(DB_ACTIVITYLOG_DATA[] dbData)
        {
            // Log data is never cleared here, so entries accumulate across calls.
            DB_ACTIVITYLOG_DATA temp;
            foreach(DB_ACTIVITYLOG_DATA data in dbData)
            {
                // Combines the two ids into one key. For example, ActivityID 2 and battle 10 give
                // 2*65535+10 = 131080. Keys stay distinct only while nBattleID is below 65535.
                var key = (uint)(data.ActivityID * 65535 + data.nBattleID);
                if (!m_ActivityLogList.TryGetValue(key, out temp))
                {
                    m_ActivityLogList.Add(key, data);
                }
                else
                {
                    // For a repeated key, the score is raised on the entry fetched from the
                    // dictionary instead of the stored entry being replaced.
                    if (data.cScore > temp.cScore)
                        temp.cScore = data.cScore;
                }
            }
        }

        /// <summary>
        /// The words of the quest activity running now (the quest board shows them), or empty.
        /// </summary>
        public string GetArgs(DateTime now)
        {
            // When sort values tie, OrderBy is stable, so the earlier activity in the list wins.
            // If no quest is active, the result is null.
            DB_ACTIVITY_DATA activity = m_Activities
                .Where(a => a.type == DB_ACTIVITY_DATA.QUEST && a.IsActive(now))
                .OrderBy(a => a.sort)
                .FirstOrDefault();
            // Both a missing activity and null args produce an empty string.
            return activity == null ? string.Empty : activity.args ?? string.Empty;
        }

        public void LoadActivityAward(DB_ACTIVITYAWARD_DATA[] data)
        {
            m_ActivityAwardList.Clear();
            for (int i = 0; i < data.Length; i++)
            {
                m_ActivityAwardList.Add(data[i]);
            }
        }
	}
}
