/*
 * Represents one demand of a quest, and SetData decodes a five-int parameter row according to the
 * demand type into map, monster, item, event or job fields. A demand is first built from a _QUEST_
 * row's columns and may later be rebuilt, or given guide points, from a _QUESTEX_ row. Stage
 * lookups are worked out on each read from _STAGE_, _MONSTER_ and _OBJECT_ data. Hunt and Collect
 * demands register their item in the shared QuestStatic.QuestItems collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using static TELRELIN.Game.QUEST;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.GameData
{
    public class _QUESTDEMAND_
    {
        public bool isEnable = false;
        public string pName { get; private set; }
        public int paramIdx { get; private set; }
        /// <summary>
        /// One-based counterpart of paramIdx, matching the demand_id numbering of _QUESTEX_ rows.
        /// </summary>
        public int DemandID { get { return paramIdx + 1; } }

        public DemandType type { get; private set; }
        int m_needAmount = 0;
        public int needAmount { get {
            // For AllDone, the target is recomputed on every read as the current number of quests
            // in the referenced group.
            if (DemandType.AllDone == type)
                return quests.Length;
            return m_needAmount;
        } private set { m_needAmount = value; } }

        public uint mapId { get; private set; }
        public int WarpStage { get; private set; }
        public uint StageGroup
        {
            get
            {
                var stg = _STAGE_.GetData(WarpStageId);
                if (null != stg)
                    return stg.uGroup;
                else
                    return 0;
            }
        }
        public uint WarpStageId
        {
            get
            {
                // A positive WarpStage overrides mapId. If the result is still 0 and mobId names a
                // known monster, the stage of its first spawn is used. Example: mapId 0, WarpStage
                // 0 and a mob first spawning in stage 12 give 12.
                uint stgId = mapId;
                if (0 < WarpStage)
                    stgId = (uint)WarpStage;
                if (0 == stgId && null != _MONSTER_.GetData(mobId))
                {
                    var obj = _OBJECT_.FindMonsterSpawn(mobId).FirstOrDefault();
                    if (null != obj)
                        stgId = obj.uStage;
                }
                return stgId;
            }
        }

        public uint mobId { get; private set; }

        public uint itemId { get; private set; }
        public int dropRate { get; private set; }
        public uint EventId { get; private set; }
        public byte TagId { get; private set; }

        public byte ChangeEquipSlot { get; private set; }
        public uint JobID { get; private set; }
        /// <summary>
        /// Kept so the copy constructor can replay the same parameters; the array is stored by
        /// reference, not copied.
        /// </summary>
        int[] m_params = new int[5];
        //quest group of group
        uint m_groupId;
        /// <summary>
        /// Members of the AllDone group, read from _QUEST_.g_QuestGroups on each access, so it
        /// reflects the quests loaded so far. An unknown group gives an empty array.
        /// </summary>
        public uint[] quests {
            get
            {
                SortedList<uint, _QUEST_> stList = null;
                if (_QUEST_.g_QuestGroups.TryGetValue(m_groupId, out stList))
                    return stList.Keys.ToArray();
                return new uint[0];
            }
        }

        /// <summary>
        /// Guide position per stage id; a later guide row for the same stage replaces the earlier
        /// point.
        /// </summary>
        public readonly System.Collections.Generic.SortedList<uint, Vector> GuidePoints = new System.Collections.Generic.SortedList<uint, Vector>();

        public _QUESTDEMAND_()
        {
            paramIdx = 0;
            type = TELRELIN.Game.QUEST.DemandType.None;
            SetData(new Int32[5]);
        }
        /// <summary>
        /// Copies only the index, the type and the fields derived from parameters. pName, WarpStage
        /// and GuidePoints start fresh, and the parameter array is shared with the source.
        /// </summary>
        public _QUESTDEMAND_(_QUESTDEMAND_ qdm)
        {
            paramIdx = qdm.paramIdx;
            type = qdm.type;
            SetData(qdm.m_params);
        }
        public _QUESTDEMAND_(_QUEST_ qd, int demandIdx)
        {
            paramIdx = demandIdx;
            type = qd.GetDemandType(demandIdx);
            SetData(qd.GetDemandParam(demandIdx));
        }

        public void SetGuideData(_QUESTEX_ qexd)
        {
            Vector pt = new Vector(0, 0);
            // Two or more values are a literal x, z position. A single value is an object index
            // within uGuideStage, whose position is used instead, and a missing object throws.
            if (1 < qexd.GuideXZ.Length)
            {
                pt.x = qexd.GuideXZ[0];
                pt.z = qexd.GuideXZ[1];
            }
            else
            {
                var objIdx = (byte)qexd.GuideXZ[0];
                var pObj = _OBJECT_.GetData(qexd.uGuideStage, objIdx);
                if (null == pObj)
                    throw new Exception(string.Format("_QUESTDEMAND_.SetGuideData by _QUESTEX_({0}) Get _OBJECT_#{1} is nell", new {qid = qexd.uQuestID, did = qexd.uDemandID }, new { stg = qexd.uGuideStage, oid = objIdx }));
   
                pt.x = pObj.pos.x;
                pt.z = pObj.pos.z;
            }
            GuidePoints[qexd.uGuideStage] = pt;
        }

        public void SetDemandData(_QUESTEX_ qexd)
        {
            // uDemandID is one-based, so demand_id 1 maps to paramIdx 0.
            paramIdx = qexd.uDemandID - 1;
            type = qexd.type;
            SetData(qexd.nParam);
            pName = qexd.pName;
            WarpStage = qexd.nWarpStage;
        }

        private void SetData(int[] param)
        {
            // Fields not assigned by the chosen case keep their earlier values. Talk and
            // ChangeEquip leave needAmount untouched, so it stays 0 on a fresh instance but is 1
            // after the default constructor has run.
            m_params = param;
            switch (type)
            {
                case DemandType.None:
                default:
                    {
                        needAmount = 1;
                        break;
                    }
                case DemandType.Talk:
                    {
                        mapId = (uint)param[0];
                        TagId = (byte)param[1];
                        EventId = (uint)param[2];
                        break;
                    }
                case DemandType.Kill:
                    {
                        mapId = (uint)param[0];
                        mobId = (uint)param[1];
                        needAmount = param[2];
                        break;
                    }
                case DemandType.Hunt:
                    {
                        mapId = (uint)param[0];
                        mobId = (uint)param[1];
                        itemId = (uint)param[2];
                        dropRate = param[3];
                        needAmount = param[4];
                        QuestStatic.QuestItems.Add(itemId);
                        break;
                    }
                case DemandType.Exam:
                    {
                        mapId = (uint)param[0];
                        mobId = (uint)param[1];
                        needAmount = 1;
                        break;
                    }
                case DemandType.Collect:
                    {
                        mapId = (uint)param[0];
                        TagId = (byte)param[1];
                        itemId = (uint)param[2];
                        needAmount = param[3];
                        QuestStatic.QuestItems.Add(itemId);
                        break;
                    }
                case DemandType.AllDone:
                    {
                        m_groupId = (uint)param[0];
                        break;
                    }
                case DemandType.ChangeEquip:
                    {
                        ChangeEquipSlot = (byte)param[0];
                        itemId = (uint)param[1];
                        break;
                    }
                case DemandType.Job:
                    {
                        JobID = (uint)param[0];
                        needAmount = param[1];
                        break;
                    }
            }
        }

        public bool IsTargetMob(uint pMobID, uint stgID)
        {
            // A mapId of 0 accepts the mob on any stage. For example, mapId 5 rejects stage 6 even
            // for the right mobId.
            if (0 != mapId && stgID != mapId)
                return false;
            return pMobID == mobId;
        }
        public bool IsShowQstInfoWarp(uint stgID)
        {
            // With an explicit warp stage the check is by stage group, so moving within the same
            // group does not show the warp, and an unknown current stage returns false. Otherwise
            // it compares stage ids directly.
            if (0 < WarpStage)
            {
                var stg = _STAGE_.GetData(stgID);
                if (null == stg)
                    return false;
                return StageGroup != stg.uGroup;
            }
            
            return WarpStageId != stgID;
        }   
    }
}
