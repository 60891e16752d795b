/*
 * Tracks a character's quests for progress checks and reward calculation. Server quest records
 * live in m_Quests. The set of passed quest IDs is rebuilt from a list of chain leaves by walking
 * prerequisites. One ongoing non-guild quest is kept as CurrentMainQuest, together with its demand
 * index. Demand checks read each record's param counters, and item demands recount the bag and
 * write the total back into param. Rewards combine per-quest values chosen by report count with a
 * reward-table lookup through _QUESTREWARD_, falling back to older quest fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game
{
    public abstract class QuestManagerBase
    {
        protected readonly ICharacter m_Character;

        /// <summary>
        /// QuestID - QuestData from server.
        /// </summary>
        public IDictionary<uint, DB_QUEST_DATA> Quests
        {
            get { return this.m_Quests; }
        }

        /// <summary>
        /// QuestID - QuestData from server.
        /// </summary>
        protected readonly SortedList<uint, DB_QUEST_DATA> m_Quests = new SortedList<uint, DB_QUEST_DATA>();
        /// <summary>
        /// Holds every passed quest ID, including all ancestors of the leaves. Only AddQuestPassed
        /// and InitQuestsPassed fill it.
        /// </summary>
        private HashSet<uint> m_QuestsPassed = new HashSet<uint>();

        protected QuestManagerBase(ICharacter character)
        {
            this.m_Character = character;
            // QuestsPassedLeaf has a private setter, so the list created here is the only one.
            // Later code clears and edits it in place.
            QuestsPassedLeaf = new List<uint>();

        }

        /// <summary>
        /// Lazily yields the buff settings in the group whose CondJob equals the character's
        /// current job type. The job is read as each item is reached.
        /// </summary>
        public IEnumerable<_QUEST_BUFF_> CollectActiveQuestBuffSettings(uint buffgroup)
        {
            foreach (var buffId in _QUEST_BUFF_.Range(buffgroup))
                if (buffId.CondJob == m_Character.JobsBase.CurrentType)
                    yield return buffId;
        }

        public virtual void QuestLoad(DB_QUEST_DATA[] quests)
        {
        }

        public void QuestLeafLoad(uint[] questLeaf)
        {
            InitQuestsPassed(questLeaf);
        }

        public int GetReportCount(uint questID)
        {
            var quest = _GAME_SETTING_<uint, _QUEST_>.GetData(questID);
            if (quest == null)
                return -1;
            return GetReportCount(quest);
        }

        /// <summary>
        /// Returns -1 for null and 0 for guild quests. For quests without isReportCount it returns
        /// 1 if passed, otherwise 0. Only counted quests read ReportCount from the loaded record,
        /// giving 0 when none is loaded.
        /// </summary>
        public int GetReportCount(_QUEST_ qd)
        {
            if (qd == null)
                return -1;
            if (qd.IsGuildQuest())
                return 0;
            if (!qd.isReportCount) return IsQuestPassed(qd.id) ? 1 : 0;
            DB_QUEST_DATA quest;
            return m_Quests.TryGetValue(qd.id, out quest) ? quest.ReportCount : 0;
        }

        private bool IsItemEnough(_QUESTDEMAND_ qdm, DB_QUEST_DATA dqd)
        {
            // Sums nCount over bag items with the demanded ID that pass IsValidQuestItem, so
            // boxed, locked or equipped copies don't count. The total is written into param as a
            // side effect, so checking a Hunt or Collect demand also refreshes its stored
            // progress.
            var count = (from items in m_Character.ItemsBase.BagItems where items.ItemID == qdm.itemId where IsValidQuestItem(items) select items).Sum(i => i.nCount);
            dqd.param[qdm.paramIdx] = count;
            return count >= qdm.needAmount;
        }

        /// <summary>
        /// 各任务需求的完成状态
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dqd"></param>
        /// <returns></returns>
        public bool IsFinished(int index, DB_QUEST_DATA dqd)
        {
            if (dqd == null)
                return false;
            var demand = dqd.QuestData.GetDemand(index);
            if (demand == null)
                return false;
            var jdemandType = demand.type;
            // Deliver, Exam, Talk and ChangeEquip only need a non-zero counter. Kill and AllDone
            // compare the counter with needAmount. A missing demand or an unlisted type counts as
            // unfinished.
            switch (jdemandType)
            {
                case QUEST.DemandType.None:
                    return true;
                case QUEST.DemandType.Deliver:
                    return dqd.param[index] > 0;
                case QUEST.DemandType.Kill:
                    return dqd.param[index] >= demand.needAmount;
                case QUEST.DemandType.Exam:
                    return dqd.param[index] > 0;
                case QUEST.DemandType.Talk:
                    return dqd.param[index] > 0;
                case QUEST.DemandType.Hunt:
                    return IsItemEnough(demand, dqd);
                case QUEST.DemandType.Collect:
                    return IsItemEnough(demand, dqd);
                case QUEST.DemandType.AllDone:
                    var needAmount = demand.needAmount;
                    return dqd.param[index] >= needAmount;
                case QUEST.DemandType.ChangeEquip:
                    return dqd.param[index] > 0;
                case QUEST.DemandType.Job:
                    var jobId = demand.JobID;
                    var jobLevel = demand.needAmount;
                    var jobData = m_Character.JobsBase.CurrentJobData;
                    // Here needAmount serves as the job level, and 0 or less accepts any level of
                    // the matching job.
                    return jobData != null && jobData.uType == jobId && ( jobLevel <= 0 || jobData.cLevel >= jobLevel );
            }
            return false;
        }

        public bool IsFinished(DB_QUEST_DATA dqd)
        {
            if (dqd == null)
                return false;
            // Demands are walked by param index, so a record with an empty param array counts as
            // finished.
            for (var i = 0; i < dqd.param.Length; i++)
            {
                if (!IsFinished(i, dqd))
                    return false;
            }
            return true;
        }

        public int ProgressGet(DB_QUEST_DATA dqd)
        {
            // Returns the index of the first unfinished demand, or the last index if all are
            // finished. A demand of type 0 stops the scan: at index k greater than 0 the result is
            // k-1, and at index 0 it is -1. Example: three finished demands give 2, and [Kill
            // done, Kill done, type 0] gives 1.
            int CheckIfSelectDemand = -1;
            int i = 0;
            for (; i < dqd.param.Length; i++)
            {
                if (dqd.QuestData.QuestDemands[i].type == 0) // select Demand
                {
                    CheckIfSelectDemand = i;
                    break;
                }
                if (!IsFinished(i, dqd))
                {
                    return i;
                }
            }

            //NOQA < 0 任务有选择 需求时返回任务起点，否则返回任务终点
            if (0 >= CheckIfSelectDemand)
                return i - 1;
            else
                return CheckIfSelectDemand - 1;
        }

        private uint GetRewardUint(uint questID, uint[] uRwd)
        {
            // Pays the first-time amount uRwd[0] until the quest has been reported, then uRwd[1]
            // if present. A one-element array pays the same every time. Example: {100, 40} gives
            // 100 first, then 40 on later reports.
            if (uRwd.Length == 0) { return 0u; }
            if (0 < GetReportCount(questID))
            {
                return uRwd.Length <= 1 ? uRwd[0] : uRwd[1];
            }
            return uRwd.Length == 0 ? 0 : uRwd[0];
        }

        private long GetRewardGEXP(_QUEST_ qd)
        {
            return qd.lGExp;
        }
        private long GetRewardJEXP(_QUEST_ qd)
        {
            return GetRewardUint(qd.id, qd.uJExp);
        }
        private long GetRewardMoney(_QUEST_ qd)
        {
            return GetRewardUint(qd.id, qd.uMoney);
        }
        private long GetRewardPointOld(_QUEST_ qd)
        {
            return GetRewardUint(qd.id, qd.uPoint);
        }
        private uint GetRewardSlotOld(_QUEST_ qd, byte cType)
        {
            if (208 == cType)
            {
                return GetRewardSlotWeaponOld(qd);
            }
            if (209 == cType)
            {
                return GetRewardSlotShieldOld(qd);
            }
            return 0;
        }
        private uint GetRewardSlotWeaponOld(_QUEST_ qd)
        {
            return GetRewardUint(qd.id, qd.uSuppSlotWp);
        }
        private uint GetRewardSlotShieldOld(_QUEST_ qd)
        {
            return GetRewardUint(qd.id, qd.uSuppSlotSh);
        }

        #region Deprecated Quest Code
        [Obsolete]
        public M2C_CanCatchQuest GetCanCatchQuest(_QUEST_ qd)
        {
            // Checks run in a fixed order and return at the first failure: an unpassed
            // prerequisite (252, with its ID in nParam), an alignment mismatch (253), battle power
            // below uReqBatPwr (247, with the requirement in nParam), an already-passed
            // never-reset quest (250), a daily cooldown (249). If all pass the result is 1. A zero
            // cAlign or uReqBatPwr skips that check.
            var pdata = new M2C_CanCatchQuest();
            pdata.uQuestId = qd.id;
            for (int i = 0; i < qd.uPreQuest.Length; i++)
            {
                if (!IsQuestPassed(qd.uPreQuest[i]))
                {
                    pdata.nParam = qd.uPreQuest[i];
                    pdata.cResult = 252;
                    return pdata;
                }
            }
            if (qd.cAlign != 0 && qd.cAlign != m_Character.Align)
            {
                pdata.cResult = 253;
                return pdata;
            }
            if (qd.uReqBatPwr != 0 && qd.uReqBatPwr > m_Character.Attribute.Power)
            {
                pdata.nParam = qd.uReqBatPwr;
                pdata.cResult = 247;
                return pdata;
            }
            if (_QUEST_.ResetType.Never == qd.resetType && IsQuestPassed(qd.id))
            {
                pdata.cResult = 250;
                return pdata;
            }
            if (IsQuestCD(qd.id))
            {
                pdata.cResult = 249;
                return pdata;
            }
            pdata.cResult = 1;
            return pdata;
        }


        public _QUESTREWARD_ GetQuestRewardOld(_QUEST_ qd)
        {
            return new _QUESTREWARD_(qd, IsQuestPassed(qd.id), GetRewardPointOld(qd), GetRewardSlotWeaponOld(qd), GetRewardSlotShieldOld(qd));
        }
        #endregion

        /// <summary>
        /// 取得任務報酬 (客戶端)
        /// </summary>
        /// <param name="qd"></param>
        /// <param name="reportCount"></param>
        /// <param name="includeGot">包括已達成(已結算報酬)任務</param>
        /// <returns></returns>
        public _QUESTREWARD_ GetQuestReward(_QUEST_ qd, int reportCount = -1, bool includeGot = false)
        {
            // A negative reportCount means the current count from GetReportCount is used.
            var reportCountUint = (uint)(reportCount < 0 ? GetReportCount(qd) : reportCount);
            if (!includeGot)
            {
                // Non-repeating quests that are already passed give no reward unless includeGot is
                // set.
                if (!qd.isReportCount && IsQuestPassed(qd.id)) return null;
            }
            var reward = _QUESTREWARD_.GetReward(qd.id, reportCountUint);
            // Only quests without isReportCount fall back, first to the count-0 table row and then
            // to a reward built from the legacy quest fields. Counted quests return null when no
            // row matches their count.
            if (!qd.isReportCount && reward == null)
            {
                reward = _QUESTREWARD_.GetReward(qd.id, 0);
                if (reward == null)
                {
                    reward = GetQuestRewardOld(qd);
                }
            }
            return reward;
        }

        public Reward GetRewardThisTime(_QUEST_ qd)
        {
            return GetReward(qd, (uint)GetReportCount(qd));
        }

        public Reward GetReward(_QUEST_ qd, uint reportCount)
        {
            if (qd == null)
                return null;
            var rwd = new Reward();
            rwd.QuestData = qd;
            // Job EXP and money come from the per-quest arrays through GetRewardUint, which uses
            // the live report count rather than the reportCount argument. Guild EXP is a flat
            // value.
            rwd.EXP[(int)Reward.EXP_TYPE.JOB] = GetRewardJEXP(qd);
            rwd.EXP[(int)Reward.EXP_TYPE.GUILD] = GetRewardGEXP(qd);
            rwd.Money = GetRewardMoney(qd);
            var questReward = GetQuestReward(qd, (int)reportCount);
            if (questReward == null) return rwd;
            // Loop items
            foreach (var item in questReward.GetItemsIncludeOld())
            {
                // Item IDs that match an SP_RWD_ITEM_ID value are wallet points, slot bonuses or
                // money and are added to those totals. Any other ID goes into RewardItems, where
                // Add throws if the same ItemRankData key arrives twice.
                QUEST.SP_RWD_ITEM_ID sp_item_id = (QUEST.SP_RWD_ITEM_ID)item.Key.ItemID;
                switch (sp_item_id)
                {
                    case QUEST.SP_RWD_ITEM_ID.FREE_POINT:
                        rwd[WalletType.Free] += item.Value;
                        break;
                    case QUEST.SP_RWD_ITEM_ID.SLOT_WEAPON:
                        rwd.Slots[(int)Reward.SLOT_TYPE.SUPP_WEAPON] += (uint)item.Value;
                        break;
                    case QUEST.SP_RWD_ITEM_ID.SLOT_SHIELD:
                        rwd.Slots[(int)Reward.SLOT_TYPE.SUPP_SHIELD] += (uint)item.Value;
                        break;
                    case QUEST.SP_RWD_ITEM_ID.MONEY:
                        rwd.Money += item.Value;
                        break;
                    default:
                        rwd.RewardItems.Add(item.Key, item.Value);
                        break;
                }
            }
            return rwd;
        }

        public int QuestDemandIndexUpdate()
        {
            if (CurrentMainQuest != null)
            {
                // Returns how far the demand index moved; for example, going from 1 to 3 gives 2.
                // With no main quest nothing changes and 0 is returned.
                var oldIndex = QuestDemandIndex;
                QuestDemandIndex = ProgressGet(CurrentMainQuest);
                return QuestDemandIndex - oldIndex;
            }
            return 0;
        }

        public bool MatchCurrentQuestRules(DB_QUEST_DATA dqd)
        {
            return dqd.QuestData != null && !dqd.QuestData.IsGuildQuest() && dqd.IsOnGoing();
        }

        public bool LoadQuestsAndSetMainQuest(DB_QUEST_DATA[] quests, bool FirstLoginAsSvrStart = false)
        {
            var QuestNeedSavePending = false;
            // Only the main quest is reset here. m_Quests is not cleared, so loading an ID that is
            // already present makes SortedList.Add throw.
            CurrentMainQuestReset();
            foreach (var dqd in quests)
            {
                if (dqd.QuestData == null)
                    continue;
                // Party-raid progress is wiped on the first login after server start, and the
                // return value tells the caller a save is needed.
                if (dqd.QuestData.IsPartyRaid() && FirstLoginAsSvrStart) //第一次上角色強停組隊任務進度;
                {
                    dqd.CleanUp();
                    QuestNeedSavePending = true;
                }
                // Records that are neither kept in the database nor ongoing are dropped before
                // being stored.
                if (!dqd.IsKeptInDB() && !dqd.IsOnGoing()) continue;
                DB_QUEST_DATA.Normalization(dqd);
                m_Quests.Add(dqd.questId, dqd);
                if (!MatchCurrentQuestRules(dqd)) continue;
                // A DONE record that now fails IsFinished is set back to STARTED. Because
                // IsFinished recounts bag items for Hunt and Collect demands, those counters are
                // refreshed here too.
                if (DB_QUEST_DATA.STATE.DONE == dqd.state && !IsFinished(dqd))
                {
                    dqd.state = DB_QUEST_DATA.STATE.STARTED;
                    Logger.Instance.Warning(" Fix a broken Qst.State from DONE to STARTED "); // 避免latent State == DONE hinder user way onwards.
                }
                // CurrentMainQuestUpdate assigns only while no main quest is set, so the first
                // matching record in array order becomes the main quest.
                CurrentMainQuestAssign(dqd);
            }
            return QuestNeedSavePending;
        }


        public bool QuestFailed(M2C_QuestFail send)
        {
            DB_QUEST_DATA quest;
            // Quests that have already ended are left unchanged, and unknown IDs also return
            // false.
            if (m_Quests.TryGetValue(send.questID, out quest) && !quest.IsQuestEnd())
            {
                quest.state = DB_QUEST_DATA.STATE.FAILED;
                return true;
            }
            return false;
        }

        public bool QuestAbandon(uint questId)
        {
            // Immutable quests and unknown IDs can't be abandoned. Records kept in the database
            // stay in m_Quests, are cleaned up only if ongoing, and still return true. Other
            // records are removed outright.
            if (m_Quests.TryGetValue(questId, out DB_QUEST_DATA questInfo) && !questInfo.QuestData.Immutable)
            {
                var result = false;
                if (questInfo.IsKeptInDB())
                {
                    if (questInfo.IsOnGoing())
                        questInfo.CleanUp();
                    result = true;
                }
                else
                    result = m_Quests.Remove(questId);
                CurrentMainQuestReset(questId);
                return result;
            }
            return false;
        }

        public DB_QUEST_DATA CurrentMainQuest
        {
            get;
            private set;
        }

        /// <summary>
        /// set currentMainQuest,第一次載入角色的時候設定任務
        /// </summary>
        /// <param name="dqd"></param>
        public bool CurrentMainQuestAssign(DB_QUEST_DATA dqd)
        {
            return CurrentMainQuestUpdate(dqd);
        }
        public bool CurrentMainQuestUpdate(DB_QUEST_DATA dqd)
        {
            // Returns true only when a main quest is newly set. For the same quest ID as the
            // current one, the new record replaces it while ongoing and clears it otherwise, both
            // returning false. A different ID is ignored while a main quest exists.
            bool result = false;
            if (CurrentMainQuest != null)
            {
                if (dqd.questId == CurrentMainQuest.questId)
                {
                    if (dqd.IsOnGoing())
                    {
                        CurrentMainQuest = dqd;
                    }
                    else
                    {
                        CurrentMainQuest = null;
                    }
                }
            }
            else
            {
                if (MatchCurrentQuestRules(dqd))
                {
                    CurrentMainQuest = dqd;
                    result = true;
                }
            }
            return result;
        }

        public void CurrentMainQuestReset(uint questId = 0)
        {
            // A questId of 0 clears unconditionally; any other ID clears only if it is the current
            // main quest.
            if (questId == 0)
            {
                CurrentMainQuest = null;
                return;
            }
            if (CurrentMainQuest != null && questId == CurrentMainQuest.questId)
                CurrentMainQuest = null;
        }

        public bool IsCurrentQuestEnd()
        {
            return CurrentMainQuest != null && CurrentMainQuest.IsQuestEnd();
        }


        public bool IsQuestPassed(uint qid)
        {
            return m_QuestsPassed.Contains(qid);
        }

        public bool IsQuestCD(uint qid)
        {
            DB_QUEST_DATA dbData = null;
            if (m_Quests.TryGetValue(qid, out dbData))
            {
                // Only daily-reset quests that have been reported are on cooldown, and quests that
                // are not loaded never are.
                if (_QUEST_.ResetType.Daily == (dbData.QuestData.resetType) && dbData.IsReported())
                    return true;
            }
            return false;
        }

        public bool IsValidQuestItem(DB_ITEM_DATA itemData)
        {
            // Items in a box, locked items and currently equipped items (matched by UniqID) are
            // excluded from quest counts.
            if (itemData.InBox)
                return false;
            if (itemData.IsLocked)
                return false;
            if (m_Character.EquipManager.GetAllEquipsID().Contains(itemData.UniqID))
                return false;
            return true;
        }

        /// <summary>
        /// Holds passed quests that are not a prerequisite of another passed leaf, the tips of
        /// completed chains. InitQuestsPassed rebuilds the full passed set from these.
        /// </summary>
        public List<uint> QuestsPassedLeaf
        {
            get;
            private set;
        }

        /// <summary>
        /// 添加任务数据到队列
        /// </summary>
        /// <param name="qi"></param>
        /// <returns></returns>
        public bool AddQuestPassed(uint qi)
        {
            // Returns false for a duplicate. Otherwise the leaf list is updated first, and the ID
            // is marked passed even if its setting is missing.
            if (IsQuestPassed(qi))
                return false;
            AddQuestPassedNewLeaf(qi);
            m_QuestsPassed.Add(qi);
            return true;
        }

        private void AddQuestPassedNewLeaf(uint qi)
        {
            var QuestData = _GAME_SETTING_<uint, _QUEST_>.GetData(qi);
            if (QuestData == null)
            {
                Logger.Instance.Error(" Fail to construct Quest-Relation-Tree, missing questId:" + qi);
                return;
            }
            // Passing a quest removes its prerequisites from the leaves, so with chain A then B,
            // passing B turns leaves {A} into {B}.
            foreach (var preQi in QuestData.uPreQuest) QuestsPassedLeaf.Remove(preQi);
            if (!QuestsPassedLeaf.Contains(qi))
                QuestsPassedLeaf.Add(qi);
        }
        /// <summary>
        /// 保留紀錄已完成的葉(任務鏈)，無上架關係的內容
        /// </summary>
        /// <param name="questLeaf"></param>
        public void InitQuestsPassed(uint[] questLeaf)
        {
            // Both collections are rebuilt from scratch: each leaf goes through
            // AddQuestPassedNewLeaf, and then every ancestor is marked passed.
            m_QuestsPassed.Clear();
            QuestsPassedLeaf.Clear();
            for (var i = 0; i < questLeaf.Length; i++)
            {
                AddQuestPassedNewLeaf(questLeaf[i]);
            }
            SetupQuestsPassed(QuestsPassedLeaf);
        }

        private void SetupQuestsPassed(List<uint> initQuests)
        {
            // Walks prerequisites one level at a time: each ID is marked passed, and its
            // prerequisites, without repeats, form the next level until a level is empty. Example:
            // leaf C with prerequisite B, and B with prerequisite A, marks C, then B, then A. An
            // ID that is already passed and has prerequisites is not expanded again.
            var preQuests = new List<uint>();
            var q = initQuests;
            preQuests.Clear();
            do
            {
                foreach (var x in q)
                {
                    var y = _GAME_SETTING_<uint, _QUEST_>.GetData(x);
                    if (!m_QuestsPassed.Contains(y.id))
                        m_QuestsPassed.Add(y.id);
                    else if (y.uPreQuest.Length != 0)
                        continue;
                    for (int i = 0; i < y.uPreQuest.Length; i++)
                        if (!preQuests.Contains(y.uPreQuest[i]))
                            preQuests.Add(y.uPreQuest[i]);
                }
                q = preQuests;
                preQuests = new List<uint>();
                preQuests.Clear();
            }
            while (q.Count > 0);
        }

        public int QuestDemandIndex
        {
            get
            {
                // Sequential quests keep their own index in m_QuestDemandIndex. Other quests read
                // the shared QuestStatic.g_SelectQuestDemandIdx, which this class never writes.
                if (CurrentMainQuest == null)
                    return 0;
                if (CurrentMainQuest.QuestData.IsSequential())
                    return m_QuestDemandIndex;
                else
                    return QuestStatic.g_SelectQuestDemandIdx;
            }
            private set
            {
                // This setter needs CurrentMainQuest to be set, and its only caller,
                // QuestDemandIndexUpdate, checks that first. Writes are ignored for non-sequential
                // quests.
                if (CurrentMainQuest.QuestData.IsSequential())
                    m_QuestDemandIndex = value;
            }
        }
        int m_QuestDemandIndex = 0;
    }

}
