/*
 * Shows the quest list window, with four category tabs above a scrollable list of quest or chapter
 * rows. Create replaces any open window with a new one and fills it from an ID list. When no list
 * is given, it takes the top of g_EvtStack, a stack of earlier ID lists that QuestPanel pushes to
 * before opening a child list. When the window shows the root chapters, Start clears that stack,
 * saves the root chapter of each tab and opens the chapter for g_NowTab at once. Tab styles worked
 * out on the root window are kept in static arrays and applied to later child windows.
 */
using UnityEngine;
using System;
using TELRELIN.GameData;
using TELRELIN;
using TELRELIN.Network.Protocols;
using System.Collections.Generic;
using System.Collections;

public class QuestList : BaseWnd
{
    /// <summary>
    /// Row count that the list must exceed before CheckQuestListSlide enables dragging.
    /// </summary>
    private const int MAX_QUEST = 5;

    public const int MAX_TAB = 4;
    /// <summary>
    /// Each value is used as an index into m_Tabs, g_TabsState and g_RootQuests, and is added to
    /// SID_4730 to get that tab's caption string.
    /// </summary>
    public enum QST_TAB : byte
    {
        MAIN = 0
       ,SUB
       ,RAID
       ,ETC
    }

    public static QuestList g_Instance;
    /// <summary>
    /// Static, so the chosen tab survives when the window is destroyed and created again.
    /// </summary>
    public static QST_TAB g_NowTab = QST_TAB.MAIN;
    public static TELRELIN.GameData.QuestListEventParams g_QuestListEvt = null;
    /// <summary>
    /// Each entry is one full quest ID list; the bottom entry is the root chapter list once Start
    /// has cleared the stack and a chapter has been opened.
    /// </summary>
    public static Stack<uint[]> g_EvtStack = new Stack<uint[]>();

    private CommonTab[] m_Tabs;
    public UIGrid m_TabGrid;

    public DataQuestList m_QuestList;
    public UIDraggablePanel m_QuestListDraggablePanel;
    public UIGrid m_QuestListGrid;

    /// <summary>
    /// Static tab styles, written by TraceTabState(true) on a root window and read by
    /// TraceTabState(false) on later child windows.
    /// </summary>
    private static CommonTab.STYLE[] g_TabsState = 
        new CommonTab.STYLE[]{CommonTab.STYLE.TAB,
            CommonTab.STYLE.DISABLE,
            CommonTab.STYLE.DISABLE,
            CommonTab.STYLE.DISABLE};
    /// <summary>
    /// Root chapter for each tab, taken from the root window's panels in Start; OnBtnChapAllDis and
    /// the auto-open in Start read it.
    /// </summary>
    private static _QUEST_[] g_RootQuests = new _QUEST_[MAX_TAB];

    /// <summary>
    /// True only when the list has at least MAX_TAB IDs and every panel's quest is a root chapter;
    /// for example, a list of 3 IDs is never treated as the root.
    /// </summary>
    public bool IsRootChapters()
    {
        if (MAX_TAB > m_QuestList.QuestIDs.Length) return false;
        foreach (var itr in m_QuestList.QuestPanels)
        {
            if (!itr.QuestData.IsRootChapter()) return false;
        }
        return true;
    }

    /// <summary>
    /// Rebuilds the window with no ID list, so SetData takes the list on top of g_EvtStack, or
    /// closes the window if the stack is empty.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }
    
    /// <summary>
    /// Destroys any open instance first, so only one QuestList exists at a time. SetInitial must
    /// run before SetData, because SetData may call OnBtnExit.
    /// </summary>
    public static QuestList Create(bool isIgnorePreviousWnd = false, uint[] ql = null)
    {
        if (g_Instance != null)
        {
            UnityEngine.Object.Destroy(g_Instance.gameObject);
            g_Instance = null;
        }

        g_Instance = DataLoadManager.Instance.LoadUI<QuestList>("CalraRio/QuestWnd/QuestList");
        g_Instance.transform.parent = MainPanel.Instance.Main;

        g_Instance.SetInitial();
        g_Instance.SetData(ql);

        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);

        return g_Instance;
    }
    /// <summary>
    /// The caption ID is SID_4730 + idx, so the four tabs use four consecutive strings;
    /// OnBtnChapAllDis matches captions against the same formula.
    /// </summary>
    private void MakeTab(int idx
        , CommonTab.STYLE style
        , Action<GameObject> onTapAct
        , Action<GameObject> onTapActDis)
    {
        CommonTabInitParam p = new CommonTabInitParam();
        p.capTextID = (uint)_STRING_.SID.SID_4730 + (uint)idx;
        p.style = style;
        p.onTapAct = onTapAct;
        p.onTapActDisable = onTapActDis;
        p.disParam.IsShowDisableLock = true;

        MakeTab(idx, p);
    }
    private void MakeTab(int idx, CommonTabInitParam p)
    {
        m_Tabs[idx] = DataLoadManager.Instance.LoadUI<CommonTab>("CalraRio/Common/CommonTab");

        NGUITools.SetLayer(m_Tabs[idx].gameObject, this.gameObject.layer);

        m_Tabs[idx].SetData(p);
        m_Tabs[idx].transform.parent = m_TabGrid.transform;
        m_Tabs[idx].transform.localPosition = Vector3.zero;

        // A zero-padded index such as "00002" keeps name order the same as index order.
        m_Tabs[idx].gameObject.name = idx.ToString("00000");
    }

    /// <summary>
    /// Only the first tab starts in TAB style; Start later sets the real styles.
    /// </summary>
    public void SetInitial()
    {
        if (m_Tabs == null)
        {
            m_Tabs = new CommonTab[MAX_TAB];

            MakeTab(0, CommonTab.STYLE.TAB, OnBtnChapMain, OnBtnChapAllDis);
            MakeTab(1, CommonTab.STYLE.BUTTON, OnBtnChapSub, OnBtnChapAllDis);
            MakeTab(2, CommonTab.STYLE.BUTTON, OnBtnChapRaid, OnBtnChapAllDis);
            MakeTab(3, CommonTab.STYLE.BUTTON, OnBtnChapEtc, OnBtnChapAllDis);

            m_TabGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// A non-null ql wins over the stack; with ql null and an empty stack, the window exits instead
    /// of showing an empty list.
    /// </summary>
    public void SetData(uint[] ql = null)
    {
        // 이전꺼로 돌아가기.
        if (ql == null && g_EvtStack.Count > 0)
        {
            ql = g_EvtStack.Pop();
        }

        if (ql == null)
        {
            OnBtnExit();
            return;
        }

        // 리스트.
        m_QuestList.SetQuestList(ql);
    }

    /// <summary>
    /// Counts only active rows, because panels can hide themselves; with 6 active rows dragging is
    /// on, with 5 it is off.
    /// </summary>
    public void CheckQuestListSlide()
    {
        int child = 0;
        Transform tr = m_QuestListGrid.transform;
        foreach (Transform item in tr)
        {
            if (item.gameObject.activeSelf == true)
                child++;
        }

        m_QuestListDraggablePanel.enabled = (child > MAX_QUEST);
    }

    /// <summary>
    /// Handles a tap on any disabled tab. The tab index is found by comparing the tapped caption
    /// with each SID_4730 + i string. The matching root chapter is checked, and if the result is
    /// not 1 the reason is shown in a message window.
    /// </summary>
    public void OnBtnChapAllDis(GameObject go)
    {
        Logger.Instance.Debug(" Tap OnBtnChapAllDis  ");

        CommonTab cTab = go.GetComponentInParent<CommonTab>();
        if (cTab != null)
        {
            Logger.Instance.Debug(" OnBtnChapAllDis get cTab.name = " + cTab.m_CaptionWhite.text);

            string cTabName = cTab.m_CaptionWhite.text;

            TELRELIN.Game.Client.QuestManager qman = TELRELIN.Data.PlayerParams.Instance.QuestManager;

            // 탭이 어느 번째 것인지.
            for (int i = 0; i < m_Tabs.Length; ++i)
            {
                if (cTabName == _STRING_.GetString((uint)_STRING_.SID.SID_4730 + (uint)i))
                {
                    _QUEST_ qd = g_RootQuests[i];
                    if (qd == null) continue;

                    M2C_CanCatchQuest qr = qman.GetCanCatchQuest(qd);
                    if (qr.cResult != 1)
                    {
                        string msg = _QUEST_.CanCatchQuestResultToString(qr);

                        CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString((uint)_STRING_.SID.SID_4750), msg, null, null, "CalraRio/Common/CommonAskWnd");
                        return;
                    }
                }
            }
        }
    }

    public void OnBtnChapMainDis(GameObject go)
    {
        Logger.Instance.Debug(" Tap OnBtnChapMainDis  ");

        CommonTab cTab = go.GetComponentInParent<CommonTab>();
        if (cTab != null)
        {
            Logger.Instance.Debug(" OnBtnChapMainDis get cTab.name = " + cTab.m_CaptionWhite.text);
        }
    }

    /// <summary>
    /// The tab handlers only record the new tab and go back to the bottom of the stack; the chapter
    /// for g_NowTab is opened when a root window runs Start again.
    /// </summary>
    public void OnBtnChapMain(GameObject go)
    {
        Logger.Instance.Debug(" -- OnBtnChapMain ");

        g_NowTab = QST_TAB.MAIN;

        OnBtnBackToTop();
    }
    public void OnBtnChapSub(GameObject go)
    {
        Logger.Instance.Debug(" -- OnBtnChapSub ");

        g_NowTab = QST_TAB.SUB;

        OnBtnBackToTop();
    }

    public void OnBtnChapRaid(GameObject go)
    {
        Logger.Instance.Debug(" -- OnBtnChapRaid ");

        g_NowTab = QST_TAB.RAID;

        OnBtnBackToTop();
    }

    public void OnBtnChapEtc(GameObject go)
    {
        Logger.Instance.Debug(" -- OnBtnChapSP ");

        g_NowTab = QST_TAB.ETC;

        OnBtnBackToTop();
    }

    void OnClose()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// With two or more saved lists it goes back one step; otherwise it closes the window.
    /// </summary>
    void OnBtnBack()
    {
        if (g_EvtStack.Count > 1)
        {
            BackToPreWnd();
        }
        else
        {
            OnBtnExit();
        }
    }
    /// <summary>
    /// Pops every list except the bottom one, then goes back; with an empty stack it does nothing.
    /// </summary>
    public void OnBtnBackToTop()
    {
        while (g_EvtStack.Count > 1)
        {
            g_EvtStack.Pop();
        }

        if (g_EvtStack.Count == 1)
        {
            BackToPreWnd();
        }
    }

    public void OnBtnExit()
    {
        Logger.Instance.Notice("QuestList::OnBtnExit()");

        OnClickExit();
    }

    public override void OnClickExit()
    {
        Logger.Instance.Notice("QuestList OnClickExit.g_EvtStack.Clear ");

        base.OnClickExit();
    }

    /// <summary>
    /// With isRootTab true, it only records styles: tab i is disabled when panel i exists but is
    /// inactive, and a null panel counts as enabled. With false, it applies the recorded styles,
    /// turning each enabled tab into TAB if it is g_NowTab and BUTTON otherwise. For example,
    /// recorded {TAB, TAB, DISABLE, DISABLE} with g_NowTab SUB gives BUTTON, TAB, DISABLE, DISABLE.
    /// </summary>
    void TraceTabState(bool isRootTab)
    {
        QuestPanel[] qps = m_QuestList.QuestPanels;
        for (int i = 0; i < m_Tabs.Length; i++)
        {
            // Root 체크인지?.
            if (isRootTab)
            {
                // Tab index 에 해당하는 패널이 비활성화면, 이후 것들은 실제로 넣을 것이 없음.
                if (qps[i] != null && !qps[i].gameObject.activeSelf)
                {
                    g_TabsState[i] = CommonTab.STYLE.DISABLE;
                }
                else
                {
                    g_TabsState[i] = CommonTab.STYLE.TAB;
                }
            }
            else // 그렇지 않으면 반대로 넣기.
            {
                m_Tabs[i].Style = g_TabsState[i];    // 기본값을.
                // 비활성화가 아닌 것들은.
                if (m_Tabs[i].Style != CommonTab.STYLE.DISABLE)
                {
                    m_Tabs[i].Style = 
                        (i == (byte)g_NowTab) ? 
                        CommonTab.STYLE.TAB : CommonTab.STYLE.BUTTON;
                }
            }
        }
    }
    /// <summary>
    /// Does nothing if the directions window is already open; otherwise it opens it on the quest
    /// list page and destroys the current list window.
    /// </summary>
    public void OpenGameDirections()
    {
        if (GameDirections.g_Instance != null) return;

        GameDirections.Create();
        GameDirections.g_Instance.WakeUpQuestListPage();

        // Q&A 창을 여는 경우, 자기 자신이 루트 창이었던 경우에는 닫자.
        if (g_Instance != null)
        {
            UnityEngine.Object.Destroy(g_Instance.gameObject);
        }
    }

    /// <summary>
    /// Runs after SetData has filled the panels, so IsRootChapters and the root quest capture see
    /// the real rows.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if (IsRootChapters())
        {
            TELRELIN.Data.PlayerParams.Instance.QuestManager.bNeedUpdateQuestBoardMessage = true;

            Logger.Instance.Debug(" Start QuestList.g_EvtStack.Clear ");
            
            // A root window starts a new history, so the saved lists from earlier navigation are
            // dropped.
            g_EvtStack.Clear();

            m_QuestListDraggablePanel.SetActive(false);

            // Stores one quest per panel, in panel order, so index i matches tab i.
            g_RootQuests = Array.ConvertAll(m_QuestList.QuestPanels, i => i.QuestData);

            m_QuestListDraggablePanel.SetActive(true);

            // Root가 Chapter일때는 Tab이 고정됨.
            TraceTabState(true);

            int nQstTab = (int)g_NowTab;
            // Opening the chapter pushes this root list and replaces this window with the
            // chapter's child list.
            if (nQstTab < g_RootQuests.Length && g_RootQuests[nQstTab] != null)
            {
                QuestPanel.DoQuestCatchChapter(g_RootQuests[nQstTab]);
            }
        }
        else
        {
            TraceTabState(false);
        }
    }
}
