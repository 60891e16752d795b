/*
 * Shows one quest in a window with three modes, picked from the player's current main quest:
 * accepting a quest, viewing the active quest, or reporting it finished. Create destroys any
 * earlier window, loads a new one and adds one clickable job icon for each distinct job in the
 * quest's buff group. It then calls SetData, which picks the mode, fills the labels and hands off
 * to SetDataDemand and SetDataRwdItems. The shown demand index is kept in
 * QuestStatic.g_SelectQuestDemandIdx, and the arrow buttons step it round, skipping empty demands.
 * Static flags carry intent between calls: g_AutoReport starts a countdown that sends the report,
 * and g_IsChangeChannel sends a confirmed quest to the channel window instead of the add-quest
 * packet.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestCatch : BaseWnd
{
    /// <summary>
    /// Auto-report delay in milliseconds. Countdown subtracts elapsed time from this constant
    /// directly, so the label matches the real delay only when DelayToReport is given this value.
    /// </summary>
    const int DELAY_REPORT_MSEC = 19000;

    /// <summary>
    /// The one live window. Create replaces it, and the REPORT branch of SetData walks its
    /// children.
    /// </summary>
    static public QuestCatch g_Instance;
    /// <summary>
    /// When true, Start begins the timed report, and OnBtnBack and OnDestroy report instead of just
    /// leaving. OnBtnRewardGet clears it before posting, so one report goes out through these
    /// paths.
    /// </summary>
    static public bool g_AutoReport = false;
    /// <summary>
    /// Id of the last quest shown. SetData writes it and Resume uses it to rebuild the window.
    /// </summary>
    static public uint g_QuestId;
    /// <summary>
    /// Picks the branch in IsQuestCatchYes: true opens the channel change for the quest, false
    /// posts the add-quest packet. OnBtnChannelOpen and OnBtnAddQuest set it before confirming.
    /// </summary>
    static public bool g_IsChangeChannel = false;

    /// <summary>
    /// Modes chosen in SetData: CATCH for a quest that is not the current main quest, DETAIL for
    /// the current one that cannot be reported yet, and REPORT once it can be reported.
    /// </summary>
    public enum STYLE : byte
    {
        CATCH,
        DETAIL,
        REPORT,
    }

    public GameObject m_RootCatch;
    public GameObject m_RootReport;

    public UILabel m_QuestName;
    public UILabel m_QuestName_Report;
    public UILabel m_QuestRwdExp;
    public UILabel m_QuestRwdJexp;
    public UILabel m_QuestRwdMoney;
    public UILabel m_QuestDemandFull;
    public UILabel m_QuestDemandShort;
    public UILabel m_QuestDetailFull;
    public UILabel m_QuestDetailFinished;
    public UILabel m_QuestTargetRT;
    public UILabel m_QuestTargetLD;

    public GameObject m_AnchorPanelMob3D;
    public GameObject m_AnchorPanelMob3D_Report;
    public GameObject m_AnchorExp_Report;
    public GameObject m_NodeRwdExpGold;
    public GameObject m_NodeButtonCatch;
    public GameObject m_NodeButtonReport;
    public GameObject m_NodeButtonDrop;
    public GameObject m_IconQstDone;
    public GameObject m_AnchorRwdItems;
    public GameObject m_AnchorRwdItems_Report;
    /// <summary>
    /// Reward list panel loaded in SetDataRwdItems. It stays null while the test option hides it,
    /// which also stops Effect from opening the reward popup.
    /// </summary>
    QuestRewardItems m_RwdItems;
    public GameObject m_ButtonDemandLeft;
    public GameObject m_ButtonDemandRight;
    public Transform m_CongratulationTransf;
    public UISprite m_SptCongratulation;
    public UILabel m_CountdownLabel;
    public GameObject m_NodeQstDetail;
    /// <summary>
    /// Whole seconds last written to the countdown label. It starts at the full delay in seconds
    /// and only goes down, so the label is rewritten about once per second rather than every frame.
    /// </summary>
    uint m_FlagCount = 0;

    /// <summary>
    /// 3D preview panel. It is null when the test option hides it, so every use checks it first.
    /// </summary>
    PanelMob3D m_PanelMob3D;

    /// <summary>
    /// Static, so it keeps the style SetData last chose. SetDataDemand reads it to force progress
    /// to zero in CATCH mode.
    /// </summary>
    public static STYLE g_Style = STYLE.CATCH;

    /// <summary>
    /// Set only by SetData, after the quest lookup succeeds.
    /// </summary>
    public TELRELIN.GameData._QUEST_ QuestData{ get; private set; }

    static TELRELIN.Game.Client.QuestManager Manager
    {
        get
        {
            return PlayerParams.Instance.QuestManager;
        }
    }

    /// <summary>
    /// Rebuilds the window for the last quest shown, passing true as isIgnorePreviousWnd to
    /// ChangeNowWnd.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        QuestCatch.Create(QuestCatch.g_QuestId, true);
    }

   /// <summary>
   /// The previous instance is destroyed first, so at most one window exists. When the quest lookup
   /// returns null, no job icons are made and SetData closes the window again.
   /// </summary>
   static public QuestCatch Create(uint questId = 0, bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
        {
            UnityEngine.Object.Destroy(g_Instance.gameObject);
            g_Instance = null;
        }

        g_Instance = DataLoadManager.Instance.LoadUI<QuestCatch>("CalraRio/QuestWnd/QuestCatch");
        g_Instance.transform.parent = MainPanel.Instance.Main;
    
        // These two lists run in parallel: entry i of CommentList holds every comment for the job
        // at entry i of JobIconList. Each icon's click handler captures both lists, so the popup
        // also shows comments added after that icon was made.
        List<uint> JobIconList = new List<uint>();
        List<string> CommentList = new List<string>();
        TELRELIN.GameData._QUEST_ questInfo = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._QUEST_>.GetData(questId);
        List<TELRELIN.GameData._QUEST_BUFF_> questBuffList = questInfo != null ? TELRELIN.GameData._QUEST_BUFF_.Range(questInfo.job_buff_group) : new List<TELRELIN.GameData._QUEST_BUFF_>();

        int num = 0;
        // Example: buffs for jobs A, B, A give two icons, at x -250 and -175, and A's comment
        // entry becomes its first comment, a newline, then the third comment.
        foreach (TELRELIN.GameData._QUEST_BUFF_ buff in questBuffList)
        {
            if (JobIconList.Contains(buff.CondJob))
            {
                // Contains has already matched, so the index found here is never negative.
                int index = g_Instance.FindListNode(JobIconList, buff.CondJob);
                if (index >= 0)
                {
                    CommentList[index] += "\n" + buff.Comment;
                }
            }
            else
            {
                // Builds one clickable 70x70 icon with a trigger collider. SetData later finds
                // these icons by the name set here.
                UISprite uiSprite = new GameObject().AddComponent<UISprite>();
                GameObject gameObject = uiSprite.gameObject;

                Transform transform = uiSprite.gameObject.transform;
                gameObject.AddComponent<BoxCollider>().isTrigger = true;
                gameObject.GetComponent<BoxCollider>().size = new Vector3(1, 1, -400);
                gameObject.name = "QuestBuffJobIcon(Clone)";

                transform.parent = g_Instance.gameObject.transform;
                transform.Translate(g_Instance.gameObject.transform.position);
                // Icons start at x -250 and each new job moves 75 to the right, so num counts only
                // distinct jobs.
                transform.localPosition = new Vector3(-250f + num * 75, 130f, -55f);
                transform.localScale = new Vector3(70f, 70f, 0f);
                UtilityUI.SetJobIcon(uiSprite, buff.CondJob, true);
                UIEventListener.Get(gameObject).onClick = (GameObject o) =>
                {
                    QuestBuffCommentWnd.Create(JobIconList, CommentList);
                };
                num++;
                JobIconList.Add(buff.CondJob);
                CommentList.Add(buff.Comment);
            }
        }

        // With this test option set, the window is shown but never filled.
        if (!TestOption.Instance.m_HideQstCatchAll)
          g_Instance.SetData(questId);
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);

        return g_Instance;
    }

    /// <summary>
    /// Linear search that returns the first matching index, or -1 when nothing matches.
    /// </summary>
    int FindListNode (List<uint> JobIconList, uint condJob)
    {
        for (int i = 0; i < JobIconList.Count; ++i)
        {
            if (condJob == JobIconList[i])
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// When the quest lookup fails, the window closes and g_QuestId and QuestData keep their old
    /// values. Otherwise every root and button is hidden first, and only the ones for the chosen
    /// style are turned back on.
    /// </summary>
    void SetData(uint questId)
    {
        var d = TELRELIN.GameData._GAME_SETTING_<uint, TELRELIN.GameData._QUEST_>.GetData(questId);
        if (d == null)
        {
            OnBtnExit();
            return;
        }

        m_RootCatch.SetActive(false);
        m_RootReport.SetActive(false);
        m_NodeButtonCatch.SetActive(false);
        m_NodeButtonReport.SetActive(false);
        m_NodeButtonDrop.SetActive(false);
        m_IconQstDone.SetActive(false);

        // These defaults match CATCH and DETAIL; REPORT swaps in the report anchors.
        GameObject achPanelMob = m_AnchorPanelMob3D;
        GameObject achRwdItems = m_AnchorRwdItems;

        g_QuestId = d.id;
        QuestData = d;

        var mgr = PlayerParams.Instance.QuestManager;
        var quest = mgr.CurrentMainQuest;

        // Only the player's current main quest can be DETAIL or REPORT. Any other id is shown as a
        // quest to accept, with the demand index reset to 0.
        if (quest != null && quest.questId == questId)
        {
            // For a sequential quest the shown demand follows the manager's current step. For a
            // non-sequential current quest, the global index keeps its previous value.
            if (d.IsSequential())
            {
                QuestStatic.g_SelectQuestDemandIdx = mgr.QuestDemandIndex;
            }

            if (mgr.CanReportQuest(quest))
            {
                g_Style = STYLE.REPORT;
            }
            else
            {
                g_Style = STYLE.DETAIL;
            }
        }
        else
        {
            QuestStatic.g_SelectQuestDemandIdx = 0;
            g_Style = STYLE.CATCH;
        }

        switch (g_Style)
        {
            case STYLE.CATCH:
                m_RootCatch.SetActive(true);
                achPanelMob = m_AnchorPanelMob3D;
                achRwdItems = m_AnchorRwdItems;
                m_NodeButtonCatch.SetActive(true);
                // The report count is reset only when the quest is offered, not while viewing or
                // reporting it.
                mgr.ClientReportCountReset(QuestData);
                break;

            case STYLE.DETAIL:
                m_RootCatch.SetActive(true);
                achPanelMob = m_AnchorPanelMob3D;
                achRwdItems = m_AnchorRwdItems;
                m_NodeButtonDrop.SetActive(true);
                break;

            case STYLE.REPORT:
                m_RootReport.SetActive(true);
                achPanelMob = m_AnchorPanelMob3D_Report;
                achRwdItems = m_AnchorRwdItems_Report;
                // Moves the exp and gold node under the report anchor and snaps it to that
                // anchor's world position. Nothing moves it back for this instance.
                m_NodeRwdExpGold.transform.parent = m_AnchorExp_Report.transform;
                m_NodeRwdExpGold.transform.position = m_AnchorExp_Report.transform.position;
                // Both coroutines run on this window and stop when it is destroyed.
                StartCoroutine(QstDetailAni());
                StartCoroutine(Effect());
                m_NodeButtonReport.SetActive(true);

                // Moves the job icons made in Create down to y -50 for the report layout. They are
                // found by name, so the two strings must match.
                foreach (Transform obj in g_Instance.gameObject.transform)
                {
                    if (obj.gameObject.name == "QuestBuffJobIcon(Clone)")
                    {
                        obj.localPosition = new Vector3(obj.localPosition.x, -50f, obj.localPosition.z);
                    }
                }
                break;
        }

        if (!TestOption.Instance.m_HideQstCatchMob3D)
          m_PanelMob3D = PanelMob3D.CreateQuestTarget(achPanelMob);
        m_QuestName.text = QuestData.pName;
        m_QuestName_Report.text = QuestData.pName;

        var rwd = mgr.GetRewardThisTime(QuestData);

        // EXP entry 0 fills the exp label and entry 1 fills the job exp label.
        m_QuestRwdExp.text = rwd.EXP[0].ToString();
        m_QuestRwdJexp.text = rwd.EXP[1].ToString();
        m_QuestRwdMoney.text = rwd.Money.ToString();

        m_QuestDetailFull.text = QuestData.pComment;
        m_QuestDetailFinished.text = QuestData.pCommentFinished;

        // Arrow buttons appear only for a non-sequential quest whose second demand is not None. A
        // sequential quest shows the step chosen above.
        bool bActiveDemand = !QuestData.IsSequential() && QuestData.QuestDemands[1].type != QUEST.DemandType.None;
        m_ButtonDemandLeft.SetActive(bActiveDemand);
        m_ButtonDemandRight.SetActive(bActiveDemand);

        // Must run after QuestData and g_Style are set, because SetDataDemand reads both.
        SetDataDemand();
        SetDataRwdItems(achRwdItems);
    }

    /// <summary>
    /// Loads a new reward list on each call unless the test option hides it. When hidden,
    /// m_RwdItems keeps its earlier value and is null on the first call. SetData passes the anchor
    /// for its style.
    /// </summary>
    void SetDataRwdItems(GameObject achRwdItems)
    {
        if (!TestOption.Instance.m_HideQstCatchRwdList)
          m_RwdItems = DataLoadManager.Instance.LoadUI<QuestRewardItems>("CalraRio/QuestWnd/QuestRewardItems");

        if(m_RwdItems != null)
        {
            var rwd = Manager.GetQuestReward(QuestData);
            m_RwdItems.SetData(rwd, achRwdItems);
        }
    }

    /// <summary>
    /// Runs the action at the end of the current frame, after the rest of this frame's work.
    /// </summary>
    IEnumerator DoAfterFrameEnd(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    /// <summary>
    /// Shows the demand at the global selected index. Each case sets the demand text, the progress
    /// text, the target labels and the 3D model. A non-empty demand name then replaces the demand
    /// text.
    /// </summary>
    void SetDataDemand()
    {
        var dm = QuestData.GetDemand(QuestStatic.g_SelectQuestDemandIdx);

        if (dm == null)
        {
            TELRELIN.Logger.Instance.Error(" QstCatch.SetDataDemand invalid demand idx=" + QuestStatic.g_SelectQuestDemandIdx);
            return;
        }

        TELRELIN.Network.Protocols.Structure.DB_QUEST_DATA quest;
        // TryGetValue leaves quest null when the player has no record for it, which gives progress
        // 0.
        Manager.Quests.TryGetValue(QuestData.id, out quest);
        var param = quest != null ? quest.param[QuestStatic.g_SelectQuestDemandIdx] : 0;
        // In CATCH mode a saved progress is ignored, so 3 of 10 still shows as 0/10.
        if (g_Style == STYLE.CATCH) param = 0;

        m_QuestTargetRT.text = _STRING_.GetString(4701);
        m_QuestTargetLD.text = _STRING_.GetString(4702);

        switch (dm.type)
        {
            case QUEST.DemandType.Kill:
                {
                    var md = _GAME_SETTING_<uint, _MONSTER_>.GetData(dm.mobId);
                    var mp = _GAME_SETTING_<uint, _STAGE_>.GetData(dm.mapId);
                    m_QuestDemandFull.text = md.pName + "\n" + (mp != null ? mp.pName : string.Empty);
                    // Starting from string.Empty makes + join strings: param 3 with needAmount 10
                    // gives "3/10".
                    m_QuestDemandShort.text = string.Empty + param + "/" + dm.needAmount;
                    // The model update waits until the frame ends and checks the panel inside,
                    // because the panel may be missing.
                    StartCoroutine(DoAfterFrameEnd(() =>
                        {
                            if (m_PanelMob3D != null)
                            {
                                m_PanelMob3D.UpdateModel(md);
                            }
                        }));
                    break;
                }
            case QUEST.DemandType.Hunt:
                {
                    var md = _GAME_SETTING_<uint, _MONSTER_>.GetData(dm.mobId);
                    var gd = _ITEM_.GetData(dm.itemId);
                    m_QuestDemandFull.text = md.pName + "\n" + gd.pName;
                    m_QuestDemandShort.text = string.Empty + param + "/" + dm.needAmount;
                    StartCoroutine(DoAfterFrameEnd(() =>
                        {
                            if (m_PanelMob3D != null)
                            {
                              m_PanelMob3D.UpdateModel(md);
                            }
                        }));
                    break;
                }
            case QUEST.DemandType.Exam:
                {
                    var md = _GAME_SETTING_<uint, _MONSTER_>.GetData(dm.mobId);
                    var sd = _GAME_SETTING_<uint, _STAGE_>.GetData(dm.mapId);
                    // With no monster a fixed string is shown; otherwise string 4715 is formatted
                    // with the monster's name.
                    string ms = md == null ? _STRING_.GetString(4714) : _STRING_.Format(4715, md.pName);
                    m_QuestDemandFull.text = ms + "\n" + sd.pName;
                    m_QuestDemandShort.text = "--/--";
                    StartCoroutine(DoAfterFrameEnd(() =>
                    {
                        if (m_PanelMob3D != null)
                        {
                            m_PanelMob3D.UpdateModel(md);
                        }
                    }));
                    break;
                }
            case QUEST.DemandType.Talk:
                {
                    // The talk target is looked up by map and tag. Here the two target labels
                    // trade roles: LD gets string 4701, which every other case puts in RT.
                    var id = _OBJECT_.GetData(dm.mapId, dm.TagId);
                    var sd = _GAME_SETTING_<uint, _STAGE_>.GetData(dm.mapId);
                    m_QuestTargetLD.text = _STRING_.GetString(4701);
                    m_QuestTargetRT.text = _STRING_.GetString(4720);
                    m_QuestDemandFull.text = sd == null ? string.Empty : sd.pName;
                    m_QuestDemandShort.text = id == null ? string.Empty : id.pName;
                    if (id != null)
                    {
                        StartCoroutine(DoAfterFrameEnd(() =>
                        {
                            if (m_PanelMob3D != null)
                            {
                                m_PanelMob3D.UpdateModelAsNPC(id.pPrefab);
                            }
                        }));
                    }
                    break;
                }
            // Collect has no model, so the model is cleared at once instead of waiting for the
            // frame to end.
            case QUEST.DemandType.Collect:
                {
                    var gd = _ITEM_.GetData(dm.itemId);
                    m_QuestDemandFull.text = gd.pName;
                    m_QuestDemandShort.text = string.Empty + param + "/" + dm.needAmount;
                    if (m_PanelMob3D != null)
                    {
                        m_PanelMob3D.ClearModel();
                    }
                    break;
                }
            // The slot number offsets the base string id, so slot 2 reads string 3878. The short
            // text changes only when the item id resolves; otherwise it keeps the text set for the
            // previously shown demand.
            case QUEST.DemandType.ChangeEquip:
                {
                    m_QuestDemandFull.text = TELRELIN.GameData._STRING_.GetString(3876);
                    if (dm.ChangeEquipSlot != 0)
                    {
                        m_QuestDemandFull.text = TELRELIN.GameData._STRING_.GetString(3876u + dm.ChangeEquipSlot);
                        if (dm.itemId > 0)
                        {
                            var gd = _ITEM_.GetData(dm.itemId);
                            if (gd != null)
                            {
                                m_QuestDemandShort.text = gd.pName;
                            }
                        }
                    }
                    break;
                }
            // Shows string 3115 followed by the job's name, and string 3113 followed by the amount
            // when the amount is positive.
            case QUEST.DemandType.Job:
                {
                    if (dm.JobID > 0)
                    {
                        m_QuestDemandFull.text = TELRELIN.GameData._STRING_.GetString(3115) + TELRELIN.GameData._GAME_SETTING_<uint, _JOB_>.GetData(dm.JobID).pName;
                        if (dm.needAmount > 0)
                        {
                            m_QuestDemandShort.text = TELRELIN.GameData._STRING_.GetString(3113) + dm.needAmount;
                        }
                    }
                    else
                    {
                        m_QuestDemandFull.text = TELRELIN.GameData._STRING_.GetString(3115);
                    }
                    break;
                }
            default:
                {
                    m_QuestDemandFull.text = "----";
                    m_QuestDemandShort.text = "--/--";
                    if (m_PanelMob3D != null)
                    {
                        m_PanelMob3D.ClearModel();
                    }
                    break;
                }
        }

        if (!string.IsNullOrEmpty(dm.pName))
        {
            m_QuestDemandFull.text = dm.pName;
        }
    }

    /// <summary>
    /// Steps back and wraps from 0 to the last demand, skipping None entries. Example: with four
    /// demands and entry 3 None, index 0 goes to 3 and then to 2. The buttons show only when demand
    /// 1 is not None, so the loop finds a demand.
    /// </summary>
    public void OnBtnDemandToLeft()
    {
        do
        {
            QuestStatic.g_SelectQuestDemandIdx
                = (QuestStatic.g_SelectQuestDemandIdx == 0) ? QuestData.QuestDemands.Length - 1 : QuestStatic.g_SelectQuestDemandIdx - 1;
        }
        while (QuestData.QuestDemands[QuestStatic.g_SelectQuestDemandIdx].type == QUEST.DemandType.None);

        SetDataDemand();
    }

    /// <summary>
    /// Steps forward and wraps from the last demand to 0, skipping None entries the same way.
    /// </summary>
    public void OnBtnDemandToRight()
    {
        do
        {
            QuestStatic.g_SelectQuestDemandIdx
                = (QuestStatic.g_SelectQuestDemandIdx == QuestData.QuestDemands.Length - 1) ? 0 : QuestStatic.g_SelectQuestDemandIdx + 1;
        }
        while (QuestData.QuestDemands[QuestStatic.g_SelectQuestDemandIdx].type == QUEST.DemandType.None);

        SetDataDemand();
    }

    public void OnBtnChannelOpen()
    {
        g_IsChangeChannel = true;
        OnBtnConfirmQuest();
    }

    /// <summary>
    /// Reports the manager's current main quest, which may not be the quest in QuestData. It sets
    /// QuestInfo.g_OnReport before posting, then turns off every box collider under the drop node.
    /// </summary>
    public void DoReportQuest()
    {
        var quest = Manager.CurrentMainQuest;
        if (quest == null) return;

        QuestInfo.g_OnReport = quest.QuestData.IsBackTownThenReportEvent();

        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_ReportQuest()
        {
            QuestId = quest.questId
        });

        Array.ForEach(m_NodeButtonDrop.GetComponentsInChildren<BoxCollider>(),
            c => { c.enabled = false; });
    }

    public void OnBtnRewardGet()
    {
        g_AutoReport = false;
        DoReportQuest();
    }

    public void OnBtnShowReward()
    {
        QuestReward.Create().SetData(QuestData, QuestReward.STYLE.CATCH);
    }

    /// <summary>
    /// An immutable quest only shows an alert. Otherwise a yes/no prompt opens: yes posts the drop
    /// packet and closes the window. Both callbacks return true.
    /// </summary>
    public void OnBtnDropQuest()
    {
        if (QuestData != null && QuestData.Immutable)
        {
            CommonAskWnd.Alert(4726, 1011);
            return;
        }

        string title = _STRING_.GetString(1011);
        string content = _STRING_.GetString(4724);
        Func<bool> yes = () =>
            {
                TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_DropQuest());
                OnBtnExit();
                return true;
            };
        Func<bool> no = () => { return true; };
        CommonAskWnd.CreateCommonYesNoWnd(title, content, yes, no);
    }

    public void OnBtnAddQuest()
    {
        g_IsChangeChannel = false;
        OnBtnConfirmQuest();
    }

    /// <summary>
    /// When a main quest already exists, the player must confirm first, because ActualAddQuest
    /// abandons it. Otherwise the quest is taken at once.
    /// </summary>
    public void OnBtnConfirmQuest()
    {
        if (Manager.CurrentMainQuest != null)
            OnBtnQuestCatchConfirm();
        else
            IsQuestCatchYes();
    }

    public void OnBtnQuestCatchConfirm()
    {
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1011), _STRING_.GetString(4717), IsQuestCatchYes, IsQuestCatchNo);
    }


    bool IsQuestCatchYes()
    {
        if (g_IsChangeChannel)
        {
            SetWndNew.OpenChannelChange(QuestData.id);
        }
        else
        {
            ActualAddQuest(QuestData.id);
        }
        return true;
    }

    bool IsQuestCatchNo()
    {
        return true;
    }

    /// <summary>
    /// Static, so it works without a window. When the raid check passes it abandons the old quest,
    /// clears QuestInfo and then posts the add packet, in that order.
    /// </summary>
    static public void ActualAddQuest(uint qid)
    {
        if (GroupInfo.IsPartnersInRaid(0))
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(4746), null, null);
            return;
        }

        // 若已有主线任务，则强制放弃
        var q = Manager.CurrentMainQuest;
        if (q != null)
        {
            Manager.QuestAbandon(q.questId);
        }

        QuestInfo.Clear();

        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_AddQuest() { questId = qid });
    }

    /// <summary>
    /// Destroys the object directly, without the base class's exit handling.
    /// </summary>
    void OnClose()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// With auto-report pending, going back sends the report instead of returning to the previous
    /// window.
    /// </summary>
    void OnBtnBack()
    {
        if (g_AutoReport)
        {
            OnBtnRewardGet();
        }
        else
        {
            BackToPreWnd();
        }
    }

    public void OnBtnExit()
    {
        OnClickExit();
    }

    public override void OnClickExit()
    {
        base.OnClickExit();
    }

    /// <summary>
    /// Timed by the wall clock (DateTime.Now), not by game time. The label updates every frame and
    /// the quest is reported when the time runs out; 19000 ms sets m_FlagCount to 19.
    /// </summary>
    protected IEnumerator DelayToReport(int msec)
    {
        var t = DateTime.Now;

            m_FlagCount = (uint)msec / 1000;
        while ((DateTime.Now - t).TotalMilliseconds < msec)
        {
            Countdown((DateTime.Now - t).TotalMilliseconds);
            yield return null;
        }
        OnBtnRewardGet();
    }

    /// <summary>
    /// Closes an open reward popup. If an auto-report is still pending, it is sent here, so closing
    /// the window does not skip it.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (QuestReward.g_Instance != null) QuestReward.g_Instance.OnBtnExit(gameObject);

        if (g_AutoReport)
        {
            g_AutoReport = false;
            DoReportQuest();
        }
    }

    /// <summary>
    /// Loads and places five particle effects. After 0.8 s it shows the done stamp and the
    /// congratulation sprite; after 2.5 s more it opens the reward popup, but only if the reward
    /// list has items.
    /// </summary>
    IEnumerator Effect()
    {
        GameObject star = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_qc01");
        star.transform.parent = m_RootReport.transform;
        star.gameObject.SetActive(true);
        star.transform.position = new Vector3(0, 383, -25);

        GameObject light = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_qc02");
        light.transform.parent = m_RootReport.transform;
        light.gameObject.SetActive(true);
        light.transform.position = new Vector3(0, 0, -30);

        GameObject feather = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_qc03");
        feather.transform.parent = m_RootReport.transform;
        feather.gameObject.SetActive(true);
        feather.transform.position = new Vector3(0, 0, -30);

        GameObject congratulation = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_con00");
        congratulation.transform.parent = m_CongratulationTransf.transform;
        congratulation.gameObject.SetActive(true);
        congratulation.transform.position = new Vector3(-1, 377, -10);

        GameObject stamp = DataLoadManager.Instance.LoadGameObject("Data/par0002/sys_qc00");
        stamp.transform.parent = m_IconQstDone.transform;
        stamp.gameObject.SetActive(true);
        stamp.transform.position = m_IconQstDone.transform.position + new Vector3(57, 0, -25);

        yield return new WaitForSeconds(0.8f);
        m_IconQstDone.SetActive(true);
        m_SptCongratulation.SetActive(true);

        yield return new WaitForSeconds(2.5f);
        if (m_RwdItems != null && m_RwdItems.Count > 0)
            QuestReward.Create().SetData(QuestData, QuestReward.STYLE.REPORT);
    }

    /// <summary>
    /// Example: 20 ms elapsed gives 18.98 s left. Since 19 &gt; 18.98 the label shows "19" and
    /// m_FlagCount becomes 18, and the next change comes once fewer than 18 s remain.
    /// </summary>
    void Countdown(double timecout)
    {
        var sec = (DELAY_REPORT_MSEC - timecout) / 1000;
        if (m_FlagCount > sec)
        {
            m_CountdownLabel.text = sec.ToString("#0");
            m_FlagCount = (uint)sec;
        }
    }

    /// <summary>
    /// Squashes and stretches the detail node three times, then moves it to y -525 and sets its
    /// scale back to 1. Each 0.08 s tween starts 0.05 s after the last, so they overlap.
    /// </summary>
    IEnumerator QstDetailAni()
    {
        float speedtime = 0.08f;
        float delaytime = 0.05f;

        TweenScale.Begin(m_NodeQstDetail, speedtime, new Vector3(0.95f, 0.9f, 1));
        yield return new WaitForSeconds(delaytime);
        TweenScale.Begin(m_NodeQstDetail, speedtime, new Vector3(0.9f, 0.95f, 1));
        yield return new WaitForSeconds(delaytime);
        TweenScale.Begin(m_NodeQstDetail, speedtime, new Vector3(0.95f, 0.9f, 1));
        yield return new WaitForSeconds(delaytime);
        TweenPosition.Begin(m_NodeQstDetail, speedtime, new Vector3(0f, -525f, 0f));
        TweenScale.Begin(m_NodeQstDetail, speedtime, new Vector3(1f, 1f, 1));
    }

    /// <summary>
    /// Starts the timed report only when the auto-report flag is already set at Start.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (g_AutoReport)
        {
            StartCoroutine(DelayToReport(QuestCatch.DELAY_REPORT_MSEC));
        }
    }
}
