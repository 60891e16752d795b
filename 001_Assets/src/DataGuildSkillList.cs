/*
 * Builds the guild skill list, one row per entry of _MAGIC_.g_GuildSkillGroups, and lets the
 * player filter and sort the rows. Awake points the inherited onCreateOneRow delegate at
 * CallBackCreateGuildSkillOneRow, and AnyListCount returns the group count. SetGuildSkillList
 * resets both captions, clears the panel cache and calls UpdateListDisplay. Each sort handler
 * reorders m_GuildSkillList, renames every panel to its zero-padded index and calls
 * SortAllPanelList. The shared sortOrder, flipped by the revert button, sets the direction used by
 * every comparator.
 */
using UnityEngine;
using System.Collections.Generic;

using TELRELIN;
using TELRELIN.Game;
using TELRELIN.GameData;

public class DataGuildSkillList : DataAnyList {

    #region /// const & instance variables

    public GameObject m_GuildSkillPanel;
    public GameObject m_BtnSortWndOpen;
    public GameObject m_BtnFilterWndOpen;
    public GameObject m_BtnSortRevert;

    public UILabel m_CaptionSort;
    public UILabel m_CaptionFilter;
    #endregion /// const & instance variables

    #region /// variables

    List<GuildSkillPanel> m_GuildSkillList = new List<GuildSkillPanel>();

    /// <summary>
    /// Either 1 or -1. It multiplies every comparator result and is negated by each revert press,
    /// so it also sets the direction of the next SortBy call.
    /// </summary>
    int sortOrder = 1;

    #endregion /// variables

    public DataGuildSkillList()
    {
    }

    public void SetGuildSkillList()
    {

        m_CaptionFilter.text = _STRING_.GetString(4990);
        m_CaptionSort.text = _STRING_.GetString(4994);

        m_GuildSkillList.Clear();
        UpdateListDisplay();
    }

    /// <summary>
    /// Every index gives a row here, with no checks; idx must be a valid index into
    /// g_GuildSkillGroups.
    /// </summary>
    public GameObject CallBackCreateGuildSkillOneRow(int idx)
    {
        // Each row is a new copy of the template panel, recorded for later filtering and sorting.
        GuildSkillPanel GuildSkill = m_GuildSkillPanel.gameObject.Duplicate(false).GetComponent<GuildSkillPanel>();

        GuildSkill.SetData(_MAGIC_.g_GuildSkillGroups[idx]);

        m_GuildSkillList.Add(GuildSkill);

        return GuildSkill.gameObject;
    }

    public void CallBackOpenFilterWnd(GameObject obj)
    {
        var FilterButtons = new List<FilterBtnParam> {
                                new FilterBtnParam(0, 4990, FilterByNone , -86),
                                new FilterBtnParam(1, 4991, FilterByIsReady , -86)   
                            };

        ItemWndFilter.Create(4472);

        if (ItemWndFilter.g_Instance != null)
        {
            ItemWndFilter.g_Instance.SetWindowStyle(ItemWndFilter.ITM_WND_STYLE);
            ItemWndFilter.g_Instance.SetButtons(FilterButtons, false);
        }
    }

    public void FilterByNone(ItemWndFilterBtn fbt = null)
    {
        // The caption takes the text of the pressed filter button.
        m_CaptionFilter.text = fbt.m_BtnText.text;

        foreach (GuildSkillPanel skillPanel in m_GuildSkillList)
        {
            skillPanel.gameObject.SetActive(true);
        }

        SortAllPanelList();
    }

    public void FilterByIsReady(ItemWndFilterBtn fbt = null)
    {
        m_CaptionFilter.text = fbt.m_BtnText.text;

        foreach (GuildSkillPanel skillPanel in m_GuildSkillList)
        {
            // A skill is shown only when its required class level is strictly below the guild's
            // level and its counter is under 3. For example, required 5, guild level 6 and counter
            // 2 shows the row; counter 3, or guild level 5, hides it.
            if (skillPanel.MagicData.cClassLevelNeed < skillPanel.m_GuildRef.cLevel && 3 > skillPanel.GuildSkill.iCounter)
            {
                skillPanel.gameObject.SetActive(true);
            }
            else
            {
                // Hidden panels stay in m_GuildSkillList, so FilterByNone can reactivate them.
                skillPanel.gameObject.SetActive(false);
            }
        }

        SortAllPanelList();
    }

    public void CallBackOpenSortWnd(GameObject obj)
    {
        var FilterButtons = new List<FilterBtnParam> {
                                new FilterBtnParam(0, 4994, SortByRequireGuildLV , -86),
                                new FilterBtnParam(1, 4995, SortByTodayUsedNumber , -86)   
                            };

        // Same filter window type as CallBackOpenFilterWnd, but created with a different id and
        // filled with the two sort buttons.
        ItemWndFilter.Create(4473);

        if (ItemWndFilter.g_Instance != null)
        {
            ItemWndFilter.g_Instance.SetWindowStyle(ItemWndFilter.ITM_WND_STYLE);
            ItemWndFilter.g_Instance.SetButtons(FilterButtons, false);
        }
    }

    public void CallBackSortOrderRevert(GameObject obj)
    {
        Logger.Instance.Debug("DataGuildSkillList::ChangeSortOrder");

        // Same renaming scheme as the quest list. With 4 panels, sortOrder 1 gives names 00000 to
        // 00003, and -1 gives 00004 down to 00001.
        int text = sortOrder == -1 ? m_GuildSkillList.Count : 0;

        for (int i = 0; i < m_GuildSkillList.Count; i++)
        {
            m_GuildSkillList[i].gameObject.name = text.ToString("00000");
            text += sortOrder;
        }

        sortOrder = -sortOrder;
        SortAllPanelList();
    }

    public void SortByRequireGuildLV(ItemWndFilterBtn fbt = null)
    {
        // Comparing y to x sorts by required level in descending order when sortOrder is 1 and
        // ascending when it is -1. For example, levels 3, 7 and 5 become 7, 5, 3 at sortOrder 1.
        m_GuildSkillList.Sort(delegate(GuildSkillPanel x, GuildSkillPanel y) { return y.MagicData.cClassLevelNeed.CompareTo(x.MagicData.cClassLevelNeed) * sortOrder; });

        m_CaptionSort.text = fbt.m_BtnText.text;

        for (int i = 0; i < m_GuildSkillList.Count; i++)
        {
            // Each name is set to the panel's new list position, so the names record the sorted
            // order.
            m_GuildSkillList[i].gameObject.name = i.ToString("00000");
        }
        SortAllPanelList();
    }

    public void SortByTodayUsedNumber(ItemWndFilterBtn fbt = null)
    {
        Logger.Instance.Debug(" SortByTodayUsedNumber ");

        // Same scheme applied to the counter: with sortOrder 1, the skill with the highest counter
        // comes first.
        m_GuildSkillList.Sort(delegate(GuildSkillPanel x, GuildSkillPanel y) { return y.GuildSkill.iCounter.CompareTo(x.GuildSkill.iCounter) * sortOrder; });

        m_CaptionSort.text = fbt.m_BtnText.text;

        for (int i = 0; i < m_GuildSkillList.Count; i++)
        {
            m_GuildSkillList[i].gameObject.name = i.ToString("00000");
        }
        SortAllPanelList();
    }

    public void SortByXXXX(ItemWndFilterBtn fbt = null)
    {
    }

    public void CloseFilterArea()
    {
    }

    public void CallRearrangePositon(GameObject go)
    {
    }

    #region /// override

    public override int AnyListCount()
	{
        // One row per guild skill group.
        return _MAGIC_.g_GuildSkillGroups.Count;
	}

	#endregion /// override

	#region /// mono-behavior

	void Awake () 
    {
        onCreateOneRow = CallBackCreateGuildSkillOneRow;
	}

    void Start()
    {
        // Hooks the filter, sort and revert buttons to their tap handlers.
        UIEventDispatcher.Get(m_BtnFilterWndOpen.gameObject).onTap += CallBackOpenFilterWnd;
        UIEventDispatcher.Get(m_BtnSortWndOpen.gameObject).onTap += CallBackOpenSortWnd;
        UIEventDispatcher.Get(m_BtnSortRevert.gameObject).onTap += CallBackSortOrderRevert;
    }

	#endregion /// mono-behavior

}
