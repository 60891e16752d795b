/*
 * Builds the guild quest list and lets the player filter and renumber its rows. SetGuildQuestList
 * stores the difficulty in the static g_Style, clears the panel cache and calls the inherited
 * UpdateListDisplay. AnyListCount overrides the base row count, and Awake points the base
 * onCreateOneRow delegate at CallBackCreateGuildQuestOneRow. Every panel that factory accepts is
 * kept in m_GuildQuestList, so the filter handlers can show or hide it and the revert button can
 * rename it. Each filter or sort handler ends by calling the inherited SortAllPanelList.
 */
using UnityEngine;
using System.Collections.Generic;

using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;

public class DataGuildQuestList : DataAnyList {

    #region /// const & instance variables

    public GameObject m_GuildQuestPanel;
    public GameObject m_BtnFilterWndOpen;
    public GameObject m_BtnSortRevert;

    public UILabel m_CaptionFilter;

    #endregion /// const & instance variables

    #region /// variables

    List<GuildQuestPanel> m_GuildQuestList = new List<GuildQuestPanel>();
    /// <summary>
    /// Sign used by the sort-revert button: 1 numbers panels upward and -1 numbers them downward.
    /// It is negated after every press.
    /// </summary>
    int sortOrder = 1;

    #endregion /// variables

    public DataGuildQuestList()
    {
    }

    /// <summary>
    /// Static, so the chosen difficulty is shared by every instance and kept between calls. It
    /// starts as None.
    /// </summary>
    static public _QUEST_.Difficulty g_Style = _QUEST_.Difficulty.None;

    public void SetGuildQuestList(_QUEST_.Difficulty style = _QUEST_.Difficulty.None )
    {
        // Passing None (the default) keeps the difficulty stored earlier, so a call with no
        // argument redraws the same difficulty.
        if (style != _QUEST_.Difficulty.None)
        {
            g_Style = style;
        }

        m_CaptionFilter.text = _STRING_.GetString(5015);
        // Cleared before redrawing so the filters and renaming only touch panels from the new
        // display.
        m_GuildQuestList.Clear();
        UpdateListDisplay();
    }

    /// <summary>
    /// Row factory for index idx, which picks a quest id from the g_GuildQuest list for g_Style. It
    /// returns null when the quest has no master data, when its difficulty differs from g_Style,
    /// when the player has no stored record of it, or when the panel's SetData rejects it. Only
    /// rows that pass every check are added to m_GuildQuestList.
    /// </summary>
    public GameObject CallBackCreateGuildQuestOneRow(int idx)
    {
        uint questId = 0;
        List<uint> ids;
        if (_QUEST_.g_GuildQuest.TryGetValue(g_Style, out ids))
        {
            questId = ids[idx];
        }

        _QUEST_ QuestDataMS = _GAME_SETTING_<uint, _QUEST_>.GetData(questId);

        if (QuestDataMS == null)
        {
            return null;
        }

        if (QuestDataMS.cDifficulty != g_Style)
        {
            return null;
        }

        TELRELIN.Network.Protocols.Structure.DB_QUEST_DATA db_QuestData;
        if (!TELRELIN.Data.PlayerParams.Instance.QuestManager.Quests.TryGetValue(questId, out db_QuestData))
        {
            return null;
        }


        // Each row is a new copy of the template panel object.
        GuildQuestPanel Quest = m_GuildQuestPanel.gameObject.Duplicate(false).GetComponent<GuildQuestPanel>();

        if (Quest.SetData(questId))
        {
            m_GuildQuestList.Add(Quest);
            return Quest.gameObject;
        }
        else
        {
            return null;
        }

    }

    public void CallBackOpenFilterWnd(GameObject obj)
    {
        var FilterButtons = new List<FilterBtnParam> {
                                new FilterBtnParam(0, 5015, FilterByNone , -86),
                                new FilterBtnParam(1, 5016, FilterByIsReady , -86)
                            };

        ItemWndFilter.Create(4472);

        if (ItemWndFilter.g_Instance != null)
        {
            ItemWndFilter.g_Instance.SetWindowStyle(ItemWndFilter.ITM_WND_STYLE);
            ItemWndFilter.g_Instance.SetButtons(FilterButtons, false);
        }
    }

    /// <summary>
    /// Reactivates every stored panel and then re-sorts. The caption takes the text of the pressed
    /// button.
    /// </summary>
    public void FilterByNone(ItemWndFilterBtn fbt = null)
    {
        m_CaptionFilter.text = fbt.m_BtnText.text;

        foreach (GuildQuestPanel questPanel in m_GuildQuestList)
        {
            questPanel.gameObject.SetActive(true);
        }

        SortAllPanelList();
    }

    public void FilterByIsReady(ItemWndFilterBtn fbt = null)
    {
        m_CaptionFilter.text = fbt.m_BtnText.text;

        // Panels whose quest the quest manager says can be reported stay active. The others are
        // only deactivated, not removed, so FilterByNone can show them again.
        foreach (GuildQuestPanel questPanel in m_GuildQuestList)
        {
            if (TELRELIN.Data.PlayerParams.Instance.QuestManager.CanReportQuest(questPanel.QuestDataDB))
            {
                questPanel.gameObject.SetActive(true);
            }
            else
            {
                questPanel.gameObject.SetActive(false);
            }
        }

        SortAllPanelList();
    }

    public void CallBackSortOrderRevert(GameObject obj)
    {
        Logger.Instance.Debug("DataGuildQuestList::ChangeSortOrder");

        // Renames the panels with zero-padded five-digit numbers. With 3 panels and sortOrder 1
        // the names are 00000, 00001, 00002; after the flip the next press gives 00003, 00002,
        // 00001. The padding keeps string order equal to numeric order up to 99999.
        int text = sortOrder == -1 ? m_GuildQuestList.Count : 0;

        for (int i = 0; i < m_GuildQuestList.Count; i++)
        {
            m_GuildQuestList[i].gameObject.name = text.ToString("00000");
            text += sortOrder;
        }

        sortOrder = -sortOrder;
        SortAllPanelList();
    }

    #region /// override

    /// <summary>
    /// Uses the length of the id list for g_Style. When g_GuildQuest has no entry for it, the count
    /// falls back to 99 and each of those rows looks up quest id 0.
    /// </summary>
    public override int AnyListCount()
    {
        int num = 0;
        List<uint> ids;
        if (_QUEST_.g_GuildQuest.TryGetValue(g_Style, out ids))
        {
            num = ids.Count;
        }
        else
        {
            num = 99;
        }

        return num;
    }

    #endregion /// override

    #region /// mono-behavior

    void Awake()
    {
        // Registers the row factory with the base list's delegate.
        onCreateOneRow = CallBackCreateGuildQuestOneRow;
    }

    void Start()
    {
        // Hooks the filter-window and sort-revert buttons to their tap handlers.
        UIEventDispatcher.Get(m_BtnFilterWndOpen.gameObject).onTap += CallBackOpenFilterWnd;
        UIEventDispatcher.Get(m_BtnSortRevert.gameObject).onTap += CallBackSortOrderRevert;
    }

    #endregion /// mono-behavior

}
