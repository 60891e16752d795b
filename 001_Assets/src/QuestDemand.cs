/*
 * Shows one objective of the quest held by QuestInfo's instance as a caption and a result label,
 * and reports whether that objective is met. Create loads the row's prefab under a parent, and
 * SetData chooses which demand it shows. UpdateDisplay reads the quest data through QuestInfo,
 * picks a helper by demand type to fill the labels and work out completion, and then colours the
 * caption. A finished demand can also raise an alert, post a progress packet or move the shared
 * selected-demand index. Completion checks use the player's QuestManager, EquipManager and job
 * data.
 */
using UnityEngine;
using System;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;

public class QuestDemand : MonoBehaviour
{
    /// <summary>
    /// Each Create call overwrites this, so it always refers to the most recently created row.
    /// </summary>
    public static QuestDemand g_Instance;

    public GameObject m_WholeDisplay;
    public bool IsFinished { get; private set; }
    public UILabel m_DemandCaption;
    public UILabel m_DemandResult;
    public GameObject m_DemandDoneSpt;
    public GameObject m_DemandCheckBoxSpt;

    private static TELRELIN.Game.Client.QuestManager Manager
    {
        get
        {
            return TELRELIN.Data.PlayerParams.Instance.QuestManager;
        }
    }
    /// <summary>
    /// Gives null when no QuestInfo instance exists, and UpdateDisplay then hides the row.
    /// </summary>
    private DB_QUEST_DATA m_QuestDataDB
    {
        get
        {
            QuestInfo QuestInfoRef = QuestInfo.g_Instance;
            return QuestInfoRef ? QuestInfoRef.QuestDataDB : null;
        }
    }

    /// <summary>
    /// Loads the prefab, reparents it under p at the parent's local origin, and stores the result
    /// in g_Instance before returning it.
    /// </summary>
    public static QuestDemand Create(GameObject p)
    {
        g_Instance = DataLoadManager.Instance.LoadUI<QuestDemand>
            ("CalraRio/QuestWnd/QuestDemand", true);

        g_Instance.transform.parent = p.transform;
        g_Instance.transform.localPosition = Vector3.zero;
        return g_Instance;
    }

    /// <summary>
    /// A value of -1 means no demand has been chosen, and UpdateDisplay hides the row and returns
    /// false.
    /// </summary>
    private int m_demandIdx = -1;

    public void SetData(int dIdx = 0)
    {
        m_demandIdx = dIdx;
    }

    /// <summary>
    /// The caption shows the required item's name, and the result label shows a slot string picked
    /// by the slot value. A nonzero itemId needs that exact item in the slot, while an itemId of 0
    /// accepts any item there. For example, itemId 0 with slot Weapon and any weapon equipped
    /// returns true. A slot of None counts as done, and a slot value with no matching case stays
    /// false.
    /// </summary>
    bool UpdateDisplayChangeEquip(_QUESTDEMAND_ qdm, _QUEST_ qd)
    {
        bool IsFinished = false;
        uint requireEquipItemId = qdm.itemId;
        _ITEM_ item = _ITEM_.GetData(requireEquipItemId);
        m_DemandCaption.text = null != item ? item.pName : string.Empty;

        _QUEST_.ChangeEquipSlot cEquipSlot = (_QUEST_.ChangeEquipSlot)(qdm.ChangeEquipSlot);
        // The string id is 3876 plus the raw slot value, so each slot has its own consecutive
        // entry.
        m_DemandResult.text = (cEquipSlot == _QUEST_.ChangeEquipSlot.None) ? string.Empty : (_STRING_.GetString(3876u + qdm.ChangeEquipSlot));

        EquipManager equipManager = PlayerParams.Instance.EquipManager;


        Func<EquipSlot, bool> CheckIsRequireItemId;

        // The check is chosen once here, so the switch below only has to map the quest slot enum
        // to the matching EquipSlot.
        if (0 < requireEquipItemId)
        {
            CheckIsRequireItemId = delegate(EquipSlot itemEquipSlot)
            {
                var templateItem = equipManager.GetActual(itemEquipSlot);
                return null != templateItem && templateItem.ItemID == requireEquipItemId;
            };
        }
        else
        {
            CheckIsRequireItemId = delegate(EquipSlot itemEquipSlot)
            {
                return null != equipManager.GetActual(itemEquipSlot);
            };
        }


        switch (cEquipSlot)
        {
            case _QUEST_.ChangeEquipSlot.Head:
                IsFinished = CheckIsRequireItemId(EquipSlot.HEAD);
                break;
            case _QUEST_.ChangeEquipSlot.Armor:
                IsFinished = CheckIsRequireItemId(EquipSlot.ARMOR);
                break;
            case _QUEST_.ChangeEquipSlot.Boots:
                IsFinished = CheckIsRequireItemId(EquipSlot.BOOTS);
                break;
            case _QUEST_.ChangeEquipSlot.Weapon:
                IsFinished = CheckIsRequireItemId(EquipSlot.WEAPON);
                break;
            case _QUEST_.ChangeEquipSlot.Decoration:
                IsFinished = CheckIsRequireItemId(EquipSlot.DECORATION);
                break;
            case _QUEST_.ChangeEquipSlot.Suit:
                IsFinished = CheckIsRequireItemId(EquipSlot.SUIT);
                break;
            case _QUEST_.ChangeEquipSlot.Back:
                IsFinished = CheckIsRequireItemId(EquipSlot.BACK);
                break;
            case _QUEST_.ChangeEquipSlot.Shield:
                IsFinished = CheckIsRequireItemId(EquipSlot.SHIELD);
                break;
            case _QUEST_.ChangeEquipSlot.Face:
                IsFinished = CheckIsRequireItemId(EquipSlot.FACE);
                break;
            case _QUEST_.ChangeEquipSlot.None:
                IsFinished = true;
                break;
        }
        return IsFinished;
    }
    /// <summary>
    /// Completion uses qdm.paramIdx rather than the demand's own index.
    /// </summary>
    bool UpdateDisplayExam(_QUESTDEMAND_ qdm, DB_QUEST_DATA dqd)
    {
        _MONSTER_ mob = _GAME_SETTING_<uint, _MONSTER_>.GetData(qdm.mobId);
        if (null == mob)
        {
            string Multilingual = _STRING_.GetString(4714);
            // When the monster is missing, the caption is cut to at most 7 characters of the
            // fallback string.
            m_DemandCaption.text = Multilingual.Substring(0, ((Multilingual.Length > 7) ? 7 : Multilingual.Length));
        }
        else
        {
            string pName = mob.pName;
            int AwardDescLen = pName.Length;
            // The value len is the length that the format string adds around the name. For
            // example, an 11-character name with 3 added characters gives len 3, so the name is
            // cut to 4 characters and the caption comes to 7 in all. If len is 7 or more, the name
            // is cut to 7 characters instead.
            int len = _STRING_.Format(4715, pName).Length - AwardDescLen;
            AwardDescLen = (7 - len) <= 0 ? 7 : (7 - len);
            pName = pName.Substring(0, ((pName.Length > AwardDescLen) ? AwardDescLen : pName.Length));
            m_DemandCaption.text = _STRING_.Format(4715, pName);
        }
        m_DemandResult.text = string.Empty;

        return Manager.IsFinished(qdm.paramIdx, dqd);
    }

    /// <summary>
    /// The row is made visible first, so every early exit must call ShowEmpty to hide it again. An
    /// exit returns false when the index, the quest data, the quest or the demand is missing.
    /// </summary>
    public bool UpdateDisplay()
    {
        m_WholeDisplay.SetActive(true);
        bool IsFinished = false;
        int demandIdx = m_demandIdx;
        if (demandIdx == -1)
        {
            ShowEmpty();
            return false;
        }

        DB_QUEST_DATA qData = m_QuestDataDB;
        if (null == qData)
        {
            ShowEmpty();
            return false;
        }

        _QUEST_ qst = qData.QuestData;
        if (null == qst)
        {
            ShowEmpty();
            return false;
        }

        _QUESTDEMAND_ qdm = m_QuestDataDB.QuestData.GetDemand(demandIdx);
        if (null == qdm)
        {
            TELRELIN.Logger.Instance.Error(" QstDemand.UpdateDisplay invalid demand idx=" + demandIdx);
            ShowEmpty();
            return false;
        }
        PlayerParams mp = PlayerParams.Instance;
        // Deliver and unknown types hide the row but still report completion. Kill uses demandIdx
        // as its param index, while Hunt and Collect go through qdm.paramIdx.
        switch (qdm.type)
        {
            case QUEST.DemandType.Deliver:
                ShowEmpty();
                IsFinished = Manager.IsFinished(demandIdx, qData);
                break;
            case QUEST.DemandType.Talk:
                _OBJECT_ obj = _OBJECT_.GetData(qdm.mapId, qdm.TagId);
                m_DemandResult.text = string.Empty;
                m_DemandCaption.text = null != obj ? obj.pName : string.Empty;

                IsFinished = Manager.IsFinished(demandIdx, qData);

                break;

            case QUEST.DemandType.Hunt:
                IsFinished = ShowItemAmount(qdm, qData);
                break;
            case QUEST.DemandType.Collect:
                IsFinished = ShowItemAmount(qdm, qData);
                break;
            case QUEST.DemandType.Exam:
                IsFinished = UpdateDisplayExam(qdm, qData);
                break;
            case QUEST.DemandType.Kill:
                _MONSTER_ mob = _GAME_SETTING_<uint, _MONSTER_>.GetData(qdm.mobId);
                ShowAmountDivByNeed(qData.param[demandIdx], qdm.needAmount, mob.pName);
                IsFinished = Manager.IsFinished(demandIdx, qData);
                break;
            case QUEST.DemandType.ChangeEquip:
                IsFinished = UpdateDisplayChangeEquip(qdm, qst);
                break;
            // The demand is met when the current job's type equals JobID and its level reaches
            // needAmount. A needAmount of 0 or less accepts any level, so need 20 with level 25 in
            // the same job gives true. A missing job clears both labels and stays unfinished.
            case QUEST.DemandType.Job:
                {
                    _JOB_ job = _GAME_SETTING_<uint, _JOB_>.GetData(qdm.JobID);

                    if (null == job)
                    {
                        m_DemandCaption.text = string.Empty;
                        m_DemandResult.text = string.Empty;
                        break;
                    }
                    m_DemandCaption.text = job.pName;
                    // The result text is string 3113 followed by the required level number.
                    m_DemandResult.text = _STRING_.GetString(3113u) + qdm.needAmount;
                    DB_JOB_DATA currentJob = mp.Jobs.CurrentJobData;

                    IsFinished = (currentJob.uType == qdm.JobID) &&
                        (qdm.needAmount <= 0 || currentJob.cLevel >= qdm.needAmount);
                }
                break;
            default:
                ShowEmpty();
                IsFinished = Manager.IsFinished(demandIdx, qData);
                break;
        }

        // A demand with its own name replaces whatever caption the type branch set and clears the
        // result text.
        if (!string.IsNullOrEmpty(qdm.pName))
        {
            m_DemandResult.text = string.Empty;
            m_DemandCaption.text = qdm.pName;
        }

        if (IsFinished)
        {
            if (m_QuestDataDB.QuestData.IsSequential())
            {
                // The flag is cleared before the alert and the packet, so both happen once until
                // the manager sets the flag again.
                if (Manager.QuestDemandIndexUpdate() > 0 && Manager.bGetNewQuestDemandUpdate)
                {
                    Manager.bGetNewQuestDemandUpdate = false;
                    CommonAskWnd.Alert(4722u, 1017u);
                    C2M_CurrentQuestProgressUpdate C2M = new C2M_CurrentQuestProgressUpdate();
                    TELRELIN.NetworkTasks.NetworkTask.PostPacket(C2M);
                    TELRELIN.Logger.Instance.Notice(" #TEST  +++ do C2M +++  PlayerParams.Instance.QuestDemandIndex = " + Manager.QuestDemandIndex);
                }
            }
            else
            {
                // This runs only for the row matching the shared selected index, and only when no
                // QuestCatch window exists. It recomputes the progress index and then stores it as
                // the new selection.
                if (QuestStatic.g_SelectQuestDemandIdx == m_demandIdx && null == QuestCatch.g_Instance)
                {
                    int idx = Manager.ProgressGet(m_QuestDataDB);
                    _QUESTDEMAND_ qdm0 = m_QuestDataDB.QuestData.GetDemand(idx);
                    // The alert fires only when progress has moved to a different demand that
                    // offers a warp on the current stage, and the quest as a whole is not yet
                    // finished.
                    if ((idx != QuestStatic.g_SelectQuestDemandIdx)
                        && qdm0.IsShowQstInfoWarp(mp.StageID))
                    {
                        if (Manager.IsFinished(m_QuestDataDB) == false)
                        {
                            CommonAskWnd.Alert(4722u, 1017u);
                        }
                    }
                    QuestStatic.g_SelectQuestDemandIdx = idx;
                }
            }


            m_DemandDoneSpt.SetActive(true);
            // The [RRGGBB]…[-] markers are NGUI colour tags, and they wrap the caption text set
            // above.
            m_DemandCaption.text = "[FFFFFF]" + m_DemandCaption.text + "[-]";
        }
        else
        {
            m_DemandDoneSpt.SetActive(false);
            // An unfinished demand stays white when it is the manager's current demand index, and
            // is drawn in the muted colour otherwise.
            if (demandIdx == Manager.QuestDemandIndex)
            {
                m_DemandCaption.text = "[FFFFFF]" + m_DemandCaption.text + "[-]";
            }
            else
            {
                m_DemandCaption.text = "[889988]" + m_DemandCaption.text + "[-]";
            }
        }
        return IsFinished;
    }

    /// <summary>
    /// The count label reads the quest param at qdm.paramIdx, and completion comes from the out
    /// value of IsItemCountUpdated. QuestInfo is notified only when that call reports a changed
    /// count.
    /// </summary>
    bool ShowItemAmount(_QUESTDEMAND_ qdm, DB_QUEST_DATA dqd)
    {
        bool IsFinished = false;
        _ITEM_ item = _ITEM_.GetData(qdm.itemId);
        ShowAmountDivByNeed(dqd.param[qdm.paramIdx], qdm.needAmount, item.pName);

        if (Manager.IsItemCountUpdated(dqd, qdm, out IsFinished))
        {
            if (QuestInfo.g_Instance != null)
            {
                QuestInfo.g_Instance.NoticeQuest();
            }
        }
        return IsFinished;
    }

    /// <summary>
    /// The shown amount is capped at need, and the caption is cut to 5 characters, or to 4 when
    /// need has two or more digits. For example, amount 12 with need 10 gives "(10/10)" and a
    /// 4-character name.
    /// </summary>
    void ShowAmountDivByNeed(int amount, int need, string name)
    {
        int amountNeed = need;
        int amountHave = amount > amountNeed ? amountNeed : amount;
        int cutLength = 5;
        if (amountNeed >= 10)
        {
            cutLength = 4;
        }
        m_DemandResult.text = "(" + amountHave + "/" + amountNeed + ")";
        m_DemandCaption.text = name.Substring(0, ((name.Length > cutLength) ? cutLength : name.Length));
    }

    /// <summary>
    /// This hides the whole row, and UpdateDisplay shows it again on its next call.
    /// </summary>
    public void ShowEmpty()
    {
        m_WholeDisplay.SetActive(false);
    }

    void Start()
    {
        // The done marker starts hidden until UpdateDisplay finds the demand finished.
        m_DemandDoneSpt.SetActive(false);
        // The row takes QuestInfo's layer when that window exists, and the main camera's layer
        // otherwise, so it is drawn by the same camera as its surroundings.
        if (QuestInfo.g_Instance != null)
        {
            NGUITools.SetLayer(gameObject, QuestInfo.g_Instance.gameObject.layer);
        }
        else
        {
            NGUITools.SetLayer(gameObject, Cameras.Instance.CameraMain.gameObject.layer);
        }
    }
}
