/*
 * Builds and drives one row of the quest list, either a chapter that groups child quests or a
 * single quest. SetData stores the quest and chooses the chapter or quest path. Each path combines
 * the manager's can-catch result, the child or own activity period, and a per-player "new" flag
 * kept in PlayerPrefs to set the name, the status text and badge, and whether the row is grayed or
 * hidden. Tapping a row checks again whether the quest can be taken. It then either opens the
 * chapter's children as a new QuestList, after pushing the current ID list onto
 * QuestList.g_EvtStack, or starts taking the quest.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRELIN;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;


/// <summary>
/// Result of scanning a chapter's children: isNested is set when any child is itself a chapter,
/// childClear and childMax are the cleared and total child counts, and childActivity is the child
/// activity chosen for display.
/// </summary>
public class QuestChapterState
{
    public bool isNested = false;

    public int childClear = 0;
    public int childMax = 0;

    public DB_ACTIVITY_DATA childActivity;
}

public class QuestPanel : MonoBehaviour
{
    public enum STYLE : byte
    {
        CHAPTER = 0,
        QUEST,
    }

    /// <summary>
    /// Set by SetDataChapter or SetDataQuest; DoQuestCatch uses it to choose the tap action.
    /// </summary>
    public STYLE m_Style = STYLE.CHAPTER;

    public GameObject m_ColliderMain;

    public UILabel m_QuestName;
    public UILabel m_QuestNeed;

    public UISprite m_SptState; // + Clear 만 표시.

    public GameObject m_AnchorRewardIcon;
    public GuildQuestRewardIcon m_RewardIcon;

    private _QUEST_ m_QuestData = null;
    private static TELRELIN.Game.Client.QuestManager Manager { get { return TELRELIN.Data.PlayerParams.Instance.QuestManager; } }

    public _QUEST_ QuestData { get { return m_QuestData; } }
    
    public bool SetData(_QUEST_ qd)
    {
        // A null quest leaves the panel unchanged and returns false.
        if (qd == null) return false;

        m_QuestData = qd;

        TELRELIN.Data.PlayerParams.Instance.
            QuestManager.ClientReportCountReset(qd);

        if (qd.IsQuestChapter()) SetDataChapter();
        else SetDataQuest();

        return true;
    }

    private QuestChapterState CheckChapterState(_QUEST_ chap)
    {
        // 챕터 데이터가 없는 경우.
        QuestChapterState sttRslt = new QuestChapterState();

        // A chapter's children are the quest IDs in its first demand; without one, the zeroed
        // state is returned, which counts as cleared (0 of 0).
        _QUESTDEMAND_ qdem = chap.GetDemand(0);
        if (qdem == null)
        {
            Logger.Instance.Error(" QstPanel.CheckChapterState invalid demand[0] ,qid = " + chap.id);
            return sttRslt;
        }

        int count = 0;
        bool isNested = false;  // 타 챕터를 갖고 있는 경우 Percentage는 표기 없음.
        bool isCycleVarious = false;
        // Counts cycle children whose report count is zero.
        int isNewCicleCnt = 0;

        for (int i = 0; i < qdem.quests.Length; i++)
        {
            uint qid = qdem.quests[i];

            if (Manager.IsQuestPassed(qid)) count++;

            _QUEST_ qdNst = TELRELIN.GameData._QUEST_.GetData(qid);

            // The report count is refreshed before GetReportCount is read below.
            Manager.ClientReportCountReset(qdNst); // 즉시 확인할 때도 최신화.

            if (qdNst != null && qdNst.IsQuestChapter())
            {
                isNested = true;
            }

            // Cycle children are counted before the null check on the next line skips the activity
            // step.
            if (qdNst != null && IsQuestCycle(qdNst))
            {
                isCycleVarious = true;

                if (Manager.GetReportCount(qdNst.id) == 0)
                    isNewCicleCnt++;
            }

            if (qdNst == null) continue;

            // 아이템을 가지기 위한 퀘스트의 Activity 중 가장 빠른 것을 출력.
            DB_ACTIVITY_DATA da;
            TELRELIN.Data.PlayerParams.Instance.QuestManager.
                CanCatchQuestResult(qdNst, out da);

            // From here the chosen activity is kept: the first one found, then an active one over
            // an inactive one, and of two active ones the one with more time remaining. If both
            // are inactive, the earlier one is kept.
            if (da == null) continue;

            if (sttRslt.childActivity == null)
            {
                sttRslt.childActivity = da;
                continue;
            }

            if (da.IsActive(TELRELIN.Data.PlayerParams.ServerTime) &&
                sttRslt.childActivity.IsActive(TELRELIN.Data.PlayerParams.ServerTime))
            {
                if (sttRslt.childActivity.Remains(TELRELIN.Data.PlayerParams.ServerTime) 
                    < da.Remains(TELRELIN.Data.PlayerParams.ServerTime))
                {
                    sttRslt.childActivity = da;
                }
            }
            else if (da.IsActive(TELRELIN.Data.PlayerParams.ServerTime) &&
                !sttRslt.childActivity.IsActive(TELRELIN.Data.PlayerParams.ServerTime))
            {
                sttRslt.childActivity = da;
            }
        }

        sttRslt.isNested = isNested;
        sttRslt.childClear = count;
        sttRslt.childMax = qdem.quests.Length;

        // When any child is a cycle quest, the passed count is replaced: for example 5 children
        // with 2 passed and 1 cycle child not yet reported give childClear 5 - 1 = 4.
        if (isCycleVarious)
        {
            sttRslt.childClear = sttRslt.childMax - isNewCicleCnt;
        }

        // SetNew writes the flag of this panel's own quest, whatever chapter is scanned.
        if (sttRslt.childClear == 0)
        {
            SetNew();
        }

        return sttRslt;
    }
    /// <summary>
    /// Sets the name as "Name (max)" for nested chapters or "Name (clear/max)", for example "Name
    /// (3/5)". It returns true when every child counts as cleared.
    /// </summary>
    private bool CheckAndSetChapterClear(out QuestChapterState qstChStt)
    {
        qstChStt = CheckChapterState(m_QuestData);

        if (qstChStt.isNested)
        {
            m_QuestName.text = String.Format("{0} ({1})", m_QuestData.pName, qstChStt.childMax);
        }
        else
        {
            m_QuestName.text = String.Format("{0} ({1}/{2})", m_QuestData.pName, qstChStt.childClear, qstChStt.childMax);
        }

        return (qstChStt.childClear == qstChStt.childMax);
    }

    /// <summary>
    /// Handles a chapter whose prerequisite qd is not passed. A missing prerequisite hides the row.
    /// A prerequisite chapter whose children are all cleared is recorded as passed and the row is
    /// shown as takeable. A plain prerequisite quest hides root chapters and grays any other
    /// chapter.
    /// </summary>
    private void SetDataChapterFailPreQuest(_QUEST_ qd, bool isChapterClear)
    {
        if (qd == null)
        {
            gameObject.SetActive(false);
        }
        else if (qd.IsQuestChapter())
        {
            QuestChapterState qstChStt = CheckChapterState(qd);

            if (qstChStt.childClear >= qstChStt.childMax)
            {
                m_QuestNeed.text = string.Empty;
                SetDataChapterCanCatch(isChapterClear);
                Manager.AddQuestPassed(qd.id);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else if (m_QuestData.IsRootChapter())
        {
            gameObject.SetActive(false);
        }
        else
        {
            m_SptState.gameObject.SetActive(false);
            SetGray();
        }
    }
    /// <summary>
    /// The clear badge takes priority over the new badge; with neither, the badge is hidden.
    /// </summary>
    private void SetDataChapterCanCatch(bool isChapterClear)
    {
        if (isChapterClear == true)
        {
            m_SptState.spriteName = "Quest0002";
            m_SptState.gameObject.SetActive(true);
        }
        else if (isNew())
        {
            m_SptState.spriteName = "Quest0001";
            m_SptState.gameObject.SetActive(true);
        }
        else
        {
            m_SptState.gameObject.SetActive(false);
        }
    }
    private void SetDataChapter()
    {
        m_Style = STYLE.CHAPTER;

        DB_ACTIVITY_DATA actData;
        M2C_CanCatchQuest qr = 
            TELRELIN.Data.PlayerParams.Instance.QuestManager.
            CanCatchQuestResult(m_QuestData,out actData);

        QuestChapterState qstChStt;
        // Called before m_QuestNeed is set, because it only writes the name and flag.
        bool isChapterClear = CheckAndSetChapterClear(out qstChStt);

        // Display할 Layout을 채우는 과정.
        m_QuestNeed.text = _QUEST_.CanCatchQuestResultToString(qr);
        m_AnchorRewardIcon.SetActive(false);

        // 하부 lv 이면 하부에 띄우기.
        if (qstChStt.childActivity != null)
        {
            SetByActivity(qstChStt.childActivity);
            if (!qstChStt.childActivity.IsActive(TELRELIN.Data.PlayerParams.ServerTime))
            {
                qr.cResult = (byte)_QUESTRESULT_.INVALID_ACTIVITY_DATE;
            }
        }
        else
        {
            SetByActivity(actData);
        }

        // Special 조건.
        switch (qr.cResult)
        {
            case (byte)_QUESTRESULT_.INVALID_ACTIVITY_DATE: // 기간 만료.
                if (TestOption.Instance.m_QstDebugActivity)
                {
                    SetGray();
                }
                else
                {
                    gameObject.SetActive(false);
                }
                break;

            // nParam holds the ID of the prerequisite quest that is not yet passed.
            case (byte)_QUESTRESULT_.FAIL_NOT_PASSED_PRE_QUEST:    
            {
                _QUEST_ qd = _QUEST_.GetData(qr.nParam);
                SetDataChapterFailPreQuest(qd, isChapterClear);
            }
            break;

            case (byte)_QUESTRESULT_.OK:
                SetDataChapterCanCatch(isChapterClear);
                break;

            default: // 기본.
                m_SptState.gameObject.SetActive(false);
                SetGray();
                break;
        }
    }

    /// <summary>
    /// Overwrites the status text only when an activity exists. The debug option shows the activity
    /// ID, start and end times and the remaining seconds. Otherwise an active period shows the
    /// remaining time, and an ended one shows the SID_4756 string. paddingTail adds 8 trailing
    /// spaces.
    /// </summary>
    private void SetByActivity(DB_ACTIVITY_DATA activity, bool paddingTail=false)
    {
        if (activity != null)
        {
            if (TestOption.Instance.m_QstDebugActivity)
            {
                string timestr = String.Format("{0:M/d HH:mm}~{1:M/d HH:mm} total:{2:0.0}sec",
                    activity.StartTime(TELRELIN.Data.PlayerParams.ServerTime),
                    activity.EndTime(TELRELIN.Data.PlayerParams.ServerTime),
                    activity.Remains(TELRELIN.Data.PlayerParams.ServerTime).TotalSeconds);
                m_QuestNeed.text = activity.id + "."
                    + timestr + new string(' ', (paddingTail) ? 8 : 0);
            }
            else if (activity.IsActive(TELRELIN.Data.PlayerParams.ServerTime))
            {
                string timestr = TELRELIN.Game.Client.
                    UtilityUI.TimeSpanToMessage(activity.Remains(TELRELIN.Data.PlayerParams.ServerTime));
                m_QuestNeed.text = timestr + new string(' ', (paddingTail) ? 8 : 0);
            }
            else
            {
                m_QuestNeed.text = _STRING_.GetString((uint)_STRING_.SID.SID_4756);
            }
        }
    }

    private void SetDataQuest()
    {
        m_Style = STYLE.QUEST;

        DB_ACTIVITY_DATA actData;
        M2C_CanCatchQuest qr =
            TELRELIN.Data.PlayerParams.Instance.QuestManager.
            CanCatchQuestResult(m_QuestData, out actData);

        m_QuestName.text = m_QuestData.pName;
        m_QuestNeed.text = _QUEST_.CanCatchQuestResultToString(qr);
        m_AnchorRewardIcon.SetActive(true);
        m_RewardIcon.SetData(m_QuestData.id);

        // A reset cycle quest is only flagged as new here; the badge sprite is left as it is.
        if (IsQuestReset(m_QuestData))
        {
            SetNew();
        }
        else if (Manager.IsQuestPassed(m_QuestData.id))
        {   // 패스한 것은 무조건 + Clear.
            m_SptState.spriteName = "Quest0002";
            m_SptState.gameObject.SetActive(true);
        }
        else if (isNew())
        {
            m_SptState.spriteName = "Quest0001";
            m_SptState.gameObject.SetActive(true);
        }
        else
        {
            m_SptState.gameObject.SetActive(false);
        }

        // Runs after the result text is set, so an existing activity replaces that text.
        SetByActivity(actData, true);

        // Special 조건.
        switch (qr.cResult)
        {
            case (byte)_QUESTRESULT_.INVALID_ACTIVITY_DATE: // 기간 만료.
                if (TestOption.Instance.m_QstDebugActivity)
                {
                    SetGray();
                }
                else
                {
                    gameObject.SetActive(false);
                }
                break;

            case (byte)_QUESTRESULT_.FAIL_NOT_PASSED_PRE_QUEST: // 선행 퀘스트 미완료는 그냥 비활성.
                gameObject.SetActive(false);
                break;

            case (byte)_QUESTRESULT_.OK:
                break;

            // Sets the clear sprite name without changing whether the badge is shown.
            case (byte)_QUESTRESULT_.FAIL_ALREADY_QUEST_PASS:
                m_SptState.spriteName = "Quest0002";
                SetGray();
                break;

            case (byte)_QUESTRESULT_.FAIL_REPORT_COUNT_ZERO:
                gameObject.SetActive(false);
                break;

            default: // 기본.
                SetGray();
                break;
        }
    }

    /// <summary>
    /// Static so QuestList.Start can open a root chapter. The current list is pushed before Create
    /// replaces the window.
    /// </summary>
    public static void DoQuestCatchChapter(_QUEST_ qd)
    {
        _QUESTDEMAND_ qdem = qd.GetDemand(0);
        if (qdem == null)
        {
            Logger.Instance.Error(" QstPanel.OnBtnQuestCatch  STYLE.CHAPTER  invalid demand[0] ,qid = " + qd.id);
            return;
        }

        // Event Data // Pop could be other panel.
        if (QuestList.g_Instance != null)
        {
            QuestList.g_EvtStack.Push(QuestList.g_Instance.m_QuestList.QuestIDs);
        }

        // 보여지는 순서는 Reverse.
        uint[] ql = (uint[])qdem.quests.Clone();
        Array.Reverse(ql);
        QuestList.Create(false, ql);
    }

    public void DoQuestCatch(_QUEST_ qd)
    {
        // Preventers.
        M2C_CanCatchQuest r = TELRELIN.Data.PlayerParams.Instance.QuestManager.GetCanCatchQuest(qd);
        // Checked again at tap time, because the state may have changed since the row was built.
        if (r.cResult != (byte)_QUESTRESULT_.OK)
        {
            string msg = _QUEST_.CanCatchQuestResultToString(r);

            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString((uint)_STRING_.SID.SID_4750), msg, null, null);
            return;
        }

        switch (m_Style)
        {
            case STYLE.CHAPTER:
                DoQuestCatchChapter(qd);
                // New조건을 제거하려면.
                SetNotNew();
                break;

            case STYLE.QUEST:
                // Without a pre-message, the current list is pushed so going back returns here
                // before the catch window opens. Otherwise only a request is sent to the server
                // and nothing is pushed.
                if (qd.uTakePreMsg == 0)
                {
                    QuestList.g_EvtStack.Push(QuestList.g_Instance.m_QuestList.QuestIDs);

                    // Create call.
                    QuestCatch.Create(qd.id);
                }
                else
                {
                    TELRELIN.NetworkTasks.NetworkTask.PostPacket(
                        new C2M_QuestBeforeCatchEvent()
                        {
                            questId = qd.id
                        });
                }
                break;
        }

    }

    public void OnBtnQuestCatch(GameObject go)
    {
        DoQuestCatch(m_QuestData);
    }
    
    /// <summary>
    /// Includes inactive children. Each call multiplies again, so white becomes 0.5 after one call
    /// and 0.25 after two; widgets whose object name contains "NoGray" are skipped.
    /// </summary>
    public void SetGray()
    {
        UIWidget[] wgts = GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget wgt in wgts)
        {
            if (wgt.gameObject.name.Contains("NoGray")) continue;

            wgt.color *= Color.gray;
        }
    }

    public string KeyIsNew
    {
        get { return KEY_IS_NEW(m_QuestData.id); }
    }

    /// <summary>
    /// The key combines the quest ID and the player name, so each player on the device has separate
    /// flags.
    /// </summary>
    public static string KEY_IS_NEW(uint id)
    {
        return "AGOSmQst" + id + "by" + TELRELIN.Data.PlayerParams.Instance.m_pName;
    }

    public static void ResetAllFlag()
    {
    }


    /// <summary>
    /// A key that was never set reads as 0, so a quest counts as new until SetNotNew stores 1.
    /// </summary>
    public bool isNew() { return (1 != PlayerPrefs.GetInt(KeyIsNew)); }
    public void SetNotNew() { PlayerPrefs.SetInt(KeyIsNew, 1); }
    public void SetNew() { PlayerPrefs.SetInt(KeyIsNew, 0); }

    /// <summary>
    /// The row takes its parent's layer, since it is created outside the grid's hierarchy. The drag
    /// component is added only after the first frame has ended.
    /// </summary>
    void Start()
    {
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);

        UIEventListener.Get(m_ColliderMain).onClick += OnBtnQuestCatch;

        StartCoroutine(DelayToAddDrag());
    }

    IEnumerator DelayToAddDrag()
    {
        yield return new WaitForEndOfFrame();

        m_ColliderMain.gameObject.AddComponent<UIDragPanelContents>();
    }

    /// <summary>
    /// A cycle quest is one whose report count resets and is counted.
    /// </summary>
    public bool IsQuestCycle(_QUEST_ qd)
    {
        if (qd.resetReportCount != _QUEST_.ResetReportCount.Never
            && qd.isReportCount)
            return true;

        return false;
    }

    /// <summary>
    /// True for a cycle quest that has no reports in the current cycle.
    /// </summary>
    public bool IsQuestReset(_QUEST_ qd)
    {
        if (IsQuestCycle(qd) && Manager.GetReportCount(qd.id) == 0)
            return true;

        return false;
    }
}
