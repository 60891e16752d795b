/*
 * Holds a character's feat records grouped by group ID, each group sorted by record end time, and
 * evaluates feat progress against them. FeatLoad rebuilds the store from a full record list,
 * FeatUpdate and FeatCounterUpdate patch it in place, and RemoveRecord deletes records by end
 * time. The latest record in a group is the one with the largest end time, which FindGroupLast and
 * FindAlivesAll rely on. GetValue turns a feat step into a current number, either a stored counter
 * found by the step's counter key or a live value from the character. IsFinished compares that
 * number with the step's needed amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Utilities;
namespace TELRELIN.Game
{
    /// <summary>
    /// 任務成就基本功能，擁有管理資料的list
    /// </summary>
    public abstract class FeatManagerBase
    {
        /// <summary>
        /// 控制器
        /// </summary>
        protected readonly ICharacter m_Character;
        /// <summary>
        /// 快照DB
        /// </summary>
        protected List<long> m_snapDB;
        /// <summary>
        /// 存放紀錄
        /// </summary>
        protected readonly SortedList<uint, SortedList<long, FeatRecord>> m_All;
        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="character"></param>
        protected FeatManagerBase(ICharacter character)
        {
            this.m_Character = character;
            // Holds the end times of the records from the last FeatLoad; FeatUpdate does not add
            // to it.
            this.m_snapDB = new List<long>();
            // The outer key is the group and the inner key is the end time; both are sorted, so a
            // group's last value has the latest end time.
            this.m_All = new SortedList<uint, SortedList<long, FeatRecord>>();
        }
        /// <summary>
        /// 讀取
        /// </summary>
        /// <param name="records"></param>
        public virtual void FeatLoad(DB_FEAT_RECORD[] records)
        {
            // Each inner list and then the outer map are emptied, so a reload starts from nothing.
            this.m_snapDB.Clear();
            foreach (var eachList in this.m_All.Values)
            {
                eachList.Clear();
            }
            this.m_All.Clear();

            foreach (var r in records)
            {
                this.m_snapDB.Add(r.lEndTime);
                // SortedList.Add throws on a second record with the same end time in one group, so
                // the loaded list must not repeat a group and end-time pair.
                this.m_All.GetOrCreate(r.uGroup).Add(r.lEndTime, new FeatRecord(r));
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="records"></param>
        public virtual void FeatUpdate(DB_FEAT_RECORD[] records)
        {
            foreach (var dbRecord in records)
            {
                // Unlike FeatLoad this uses the indexer, so a record with an existing group and
                // end time replaces the old one, and a new group is created on demand.
                var list = this.m_All.GetOrCreate(dbRecord.uGroup);
                var localRecord = new FeatRecord(dbRecord);
                list[dbRecord.lEndTime] = localRecord;
            }
        }

        /// <summary>
        /// 計數器更新: 寫入各記錄的counter, 新增的counter放入newAdded
        /// </summary>
        /// <param name="updates"></param>
        /// <param name="newAdded"></param>
        public virtual void FeatCounterUpdate(A_FEAT_COUNTER[] updates, List<A_FEAT_COUNTER> newAdded = null)
        {
            foreach (var update in updates)
            {
                // Counters are matched to records by group and end time; an update for an unknown
                // record is logged and skipped.
                var record = this.FindRecord(update.lEndTime, update.uGroup);
                if (record == null)
                {
                    Logger.Instance.Warning("FeatCounterUpdate record grp={0} end={1} not found", update.uGroup, update.lEndTime);
                    continue;
                }
                // When UpdateValue returns null, the counter is written through SetValue instead,
                // which receives newAdded for the counters it adds.
                if (record.UpdateValue(update.Counter.TypeIdx, update.Counter.Value, false) == null)
                {
                    record.SetValue(update.uGroup, update.Counter.TypeIdx, update.Counter.Value, newAdded);
                }
            }
        }
        /// <summary>
        /// 找指定grp的最後一筆
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public FeatRecord FindGroupLast(uint group)
        {
            SortedList<long, FeatRecord> l;
            if (this.m_All.TryGetValue(group, out l) == false)
                return null;
            // find last in list
            var result = l.Values.LastOrDefault();
            // Possible when RemoveRecord has emptied a group, because it removes records but never
            // the group entry itself.
            if (result == null)
            {
                Logger.Instance.Warning("FindGroupLast.grp={0} af LastOrDefault get NULL !? ", group);
            }
            return result;
        }
        /// <summary>
        /// 找全部已過期的記錄
        /// </summary>
        /// <returns></returns>
        public List<FeatRecord> FindExpiredAll()
        {
            // Scans every record of every group, not only the latest one, and keeps those that are
            // valid and expired.
            return this.m_All.Values
                .SelectMany(p => p.Values)
                .Where(r => r.IsValid && r.IsExpired)
                .ToList();
        }
        /// <summary>
        /// 找全部aliving值
        /// </summary>
        /// <returns></returns>
        public List<FeatRecord> FindAlivesAll()
        {
            // Only each group's latest record is considered, so an older record that is still
            // alive is not returned.
            return this.m_All.Keys
                .Select(FindGroupLast)
                .Where(r => r != null && r.IsAlive)
                .ToList();
        }
        /// <summary>
        /// 找指定時間的element值
        /// </summary>
        /// <param name="endTime"></param>
        /// <param name="uGroup"></param>
        /// <returns></returns>
        public FeatRecord FindRecord(long endTime, uint uGroup)
        {
            // Null when either the group or the end time is unknown.
            SortedList<long, FeatRecord> l;
            if (this.m_All.TryGetValue(uGroup, out l) == false)
                return null;

            FeatRecord r;
            if (l.TryGetValue(endTime, out r) == false)
                return null;

            return r;
        }
        /// <summary>
        /// 刪除記錄
        /// </summary>
        /// <param name="records"></param>
        public void RemoveRecord(long[] records)
        {
            foreach (var endTime in records)
            {
                // The end time is removed from every group that holds it, not just one, and groups
                // left empty stay in m_All.
                foreach (var list in this.m_All.Values)
                {
                    list.Remove(endTime);
                }
            }
        }
        /// <summary>
        /// 取得已完成
        /// </summary>
        /// <param name="record">指定的記錄</param>
        /// <returns> eachFeat id </returns>
        public uint[] GetFinished(FeatRecord record)
        {
            // Every feat of the record's group is tested against this one record; the result is
            // the IDs of the feats whose step value reached the needed amount.
            var featList = _FEAT_.GetGroupFeats(record.Record.uGroup);
            if (featList != null)
                return featList
                    .Where(f => this.IsFinished(new FeatUnit(f, record)))
                    .Select(f => f.id)
                    .ToArray();
            return new uint[0];
        }
        /// <summary>
        /// 取得是否已完成
        /// </summary>
        /// <param name="record">指定的記錄</param>
        /// <returns> is any eachFeat finished </returns>
        public bool IsFinished(FeatRecord record)
        {
            var featList = _FEAT_.GetGroupFeats(record.Record.uGroup);
            // False when the group has no feat list; otherwise true as soon as one feat's step is
            // met.
            return featList != null && featList
                .Select(define => new FeatUnit(define, record))
                .Any(this.IsFinished);
        }
        /// <summary>
        /// 取得是否已完成
        /// </summary>
        /// <param name="featAlive">指定的feat</param>
        /// <returns> isFinished </returns>
        public bool IsFinished(FeatUnit featAlive)
        {
            // A null unit counts as unfinished.
            if (featAlive.IsNull)
                return false; // 無法比較
            // Finished once the value reaches needAmount; 10 kills against a needAmount of 10 is
            // finished.
            if (this.GetValue(featAlive) >= featAlive.Step.needAmount)
                return true;
            return false;
        }
        /// <summary>
        /// 取得同步記錄表
        /// </summary>
        /// <returns></returns>
        public DB_FEAT_RECORD[] GetSendRecords(uint[] groups = null)
        {
            // Null sends every record of every group; otherwise only the listed groups are sent,
            // and unknown groups are skipped.
            if (groups == null)
                return this.m_All.Values
                    .SelectMany(v => v.Values)
                    .Select(r => r.ToDB(false))
                    .ToArray();

            var recordList = new List<DB_FEAT_RECORD>();
            foreach (var grp in groups)
            {
                SortedList<long, FeatRecord> l;
                if (this.m_All.TryGetValue(grp, out l))
                {
                    foreach (var record in l.Values)
                    {
                        recordList.Add(record.ToDB(false));
                    }
                }
            }
            return recordList.ToArray();
        }
        /// <summary>
        /// 取得feature指定的counter值
        /// </summary>
        /// <returns></returns>
        public Int64 GetValue(FeatUnit fu)
        {

            // Stays -1 when a stored counter is not found.
            Int64 val = -1;
            var attrib = this.m_Character.Attribute;
            switch (fu.Step.type)
            {
                // Kill counts are looked up by the step's counter key in the unit's record.
                case _FEAT_STEP_.TYPE.MOB_KILL:
                    {
                        var record = fu.Record;
                        var key = fu.Step.CounterKey();
                        if (record.TryFindValue(key, out val) == false)
                            val = -1;
                    }
                    break;
                // Attribute, job, quest and guild types return live character values and never
                // read the record.
                case _FEAT_STEP_.TYPE.CHAR_ATTR_BAT_PWR:
                    return attrib.Power;
                case _FEAT_STEP_.TYPE.CHAR_ATTR_ATK:
                    return attrib.GetElementDamage((AttribSystem.Element)fu.Step.AgosElement);
                case _FEAT_STEP_.TYPE.CHAR_ATTR_DEF:
                    return attrib.GetElementResist((AttribSystem.Element)fu.Step.AgosElement);
                case _FEAT_STEP_.TYPE.CHAR_ATTR_HP:
                    return attrib[_ATTRIB_.Index.MAX_HP];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_MP:
                    return attrib[_ATTRIB_.Index.MAX_MP];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_ATK_PHY:
                    return attrib[_ATTRIB_.Index.ATTACK];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_ATK_MAG:
                    return attrib[_ATTRIB_.Index.MAGIC_ATTACK];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_DEF_PHY:
                    return attrib[_ATTRIB_.Index.DEFEND];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_DEF_MAG:
                    return attrib[_ATTRIB_.Index.MAGIC_DEFEND];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_DODGE:
                    return attrib[_ATTRIB_.Index.DODGE];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_HIT:
                    return attrib[_ATTRIB_.Index.HIT];
                case _FEAT_STEP_.TYPE.CHAR_ATTR_CRITICAL:
                    return attrib[_ATTRIB_.Index.CRITICAL];
                case _FEAT_STEP_.TYPE.JOB_LEVEL:
                    return this.m_Character.JobsBase.GetLevelByType(fu.Step.JobType);
                case _FEAT_STEP_.TYPE.QST_PASSED:
                    // Passed quests count as 1 and unpassed ones as 0, so a needAmount of 1 means
                    // the quest is passed.
                    return this.m_Character.QuestBase.IsQuestPassed(fu.Step.QuestId) ? 1 : 0;
                //================================ 其他特殊需求判斷
                case _FEAT_STEP_.TYPE.SOCIAL_GUILD_JOIN:
                    // Any nonzero guild ID counts as 1, so a step needing 1 is met once the
                    // character is in any guild.
                    return (this.m_Character.GuildID == 0L) ? 0 : 1;

                // 以下直接收集數
                //================================ 登錄
                case _FEAT_STEP_.TYPE.LOGIN_SUM:
                    // Only the low 16 bits of the stored counter are used; 0x10096 gives 150.
                    if (fu.Record.TryFindValue(fu.Step.CounterKey(), out val) == false)
                        val = -1;
                    else
                        val = val & 0xffff;
                    break;
                case _FEAT_STEP_.TYPE.LOGIN_TIME:
                    // Takes the low 16 bits and divides by 60 with integer division, so 150
                    // becomes 2.
                    if (fu.Record.TryFindValue(fu.Step.CounterKey(), out val) == false)
                        val = -1;
                    else
                        val = (val & 0xffff) / 60; // 小時
                    break;
                default:
                    // Every other type reads its counter by key and gives -1 if the counter is
                    // absent.
                    if (fu.Record.TryFindValue(fu.Step.CounterKey(), out val) == false)
                        val = -1;
                    break;
            }

            return val;
        }
    }
}
