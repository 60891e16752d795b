/*
 * Builds a scrolling list of player rows for guild members or guild applicants. It clones the
 * template m_FriendListObj under the grid for each player. m_FriendObjList holds the rows in sort
 * order, and the grid children are what filtering turns on and off. Rows are laid out by hand in
 * the RearrangePositon coroutine at the end of the frame: visible rows are stacked top-down in
 * list order, or in reverse when SortBigToSmall is false. The filter and sort choices come from an
 * ItemWndFilter window, which calls back into StartFilter or one of the Sort methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;
using TELRELIN.Data;
using UnityEngine;

public class NodePlayerList : MonoBehaviour 
{
    /// <summary>
    /// Chooses which list SetPlayerList builds and which sort options the sort window offers.
    /// </summary>
    public FriendListObj.STYLE m_ListStyle = FriendListObj.STYLE.MEMBER;
    public GameObject m_FriendListObj;
    public UIGrid m_FriendListGrid;
    public UIScrollBar m_FriendListScroll;
    public UILabel m_FriendCountLabel;
    public UILabel m_FilterTypeLabel;
    public UILabel m_SortOrderLabel;
    public GameObject m_SortOrderButton;

    /// <summary>
    /// Denominator of the count label: 50 for applicants, or the table value for the guild level
    /// for members.
    /// </summary>
    int m_MaxFriend;
    List<FriendListObj> m_FriendObjList = new List<FriendListObj>();
    /// <summary>
    /// Toggling this does not re-sort. It only reverses the order in which RearrangePositon walks
    /// the list.
    /// </summary>
    bool SortBigToSmall = true;

    public int Count()
    {
        return m_FriendObjList.Count;
    }

    /// <summary>
    /// Counts rows whose expand area is open, whether or not the row itself is filtered out.
    /// </summary>
    public int ExpandAreaCount()
    {
        int cnt = 0;
        foreach (FriendListObj fobj in m_FriendObjList)
        {
            if (fobj.m_ExpandArea.activeSelf)
	        {
                cnt++;
	        }
        }
        return cnt;
    }

    public void SetGuildApplicantList()
    {
        TELRELIN.Logger.Instance.Debug("SetGuildApplicantList -> mList ");
        ClearPlayerList();
        foreach (M2C_GUILDAPPLICANT_DATA dataFriend in PlayerParams.Instance.Guilds.m_GuildApplicants.Values)
        {
            m_FriendObjList.Add(MakeOneFriendListObj(dataFriend.client));
        }
        m_MaxFriend = 50;
        // StartFilter's layout coroutine waits until the end of the frame. Sorting is synchronous,
        // so that layout already uses the sorted order.
        StartFilter(null);
        SortBigToSmall = true;
        SortByGuildApplyTime();
    }

    public void SetGuildMemberList()
    {
        ClearPlayerList();
        foreach (DB_GUILDMEMBER_CLIENT_DATA dataMember in PlayerParams.Instance.Guilds.m_GuildMembers.Values)
        {
            m_FriendObjList.Add(MakeOneFriendListObj(dataMember.client));
        }
        m_MaxFriend = (Int32)_EXP_.g_GuildMemberNumber.GetExp(PlayerParams.Instance.Guilds.m_Guild.cLevel);
        StartFilter(null);
        SortBigToSmall = true;
        SortByLogOutTime();
    }

    public void ClearPlayerList()
    {
        // Stopping coroutines first keeps a pending layout from running over a list that is being
        // emptied.
        StopAllCoroutines();
        m_FriendObjList.Clear();
        m_FriendListGrid.DestroyChildrenObjects();
    }

    public void SetPlayerList()
    {
        switch (m_ListStyle)
        {
            case FriendListObj.STYLE.MEMBER   : SetGuildMemberList(); break;
            case FriendListObj.STYLE.APPLY    : SetGuildApplicantList(); break;
        }
    }

    public FriendListObj MakeOneFriendListObj(DB_CLIENT_DATA FriendClient)
    {
        // The row starts at local zero. RearrangePositon sets its Y later.
        FriendListObj FriendListObj = m_FriendListObj.Duplicate(false).GetComponent<FriendListObj>();
        FriendListObj.transform.parent = m_FriendListGrid.transform;
        NGUITools.SetLayer(FriendListObj.gameObject, m_FriendListGrid.gameObject.layer);
        FriendListObj.transform.localPosition = Vector3.zero;
        FriendListObj.SetData(FriendClient);
        FriendListObj.SetStyle(m_ListStyle);
        FriendListObj.m_bEnableExpand = true;
        // Lets a row, for example when it expands, ask for the whole list to be laid out again.
        FriendListObj.onCallRearrange = CallRearrangePositon;

        FriendListObj.gameObject.SetActive(true);
        
        // Rows are grayed when the last login is not after the last logout, and equal times count
        // too.
        if (FriendClient.LastLoginTime <= FriendClient.LastLogoutTime)
        {
            FriendListObj.SetGray();
        }
        return FriendListObj;
    }

    /// <summary>
    /// A null obj shows every row and resets the filter label. An obj carrying CommonFilterObj
    /// applies its job filter, where 0 means all. Any non-null obj also closes the filter window.
    /// </summary>
    public void StartFilter(GameObject obj)
    {
        if (obj != null)
        {
            CommonFilterObj fobj = obj.GetComponent<CommonFilterObj>();
            if (fobj != null)
            {
                for (int i = 0; i < m_FriendListGrid.transform.childCount; i++)
                {
                    if (fobj.m_FilterNum == 0)
                    {
                        m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        FriendListObj FObjList = m_FriendListGrid.transform.GetChild(i).gameObject.GetComponent<FriendListObj>();
                        if (FObjList != null)
                        {
                            // Shows the row only when its current job type equals the filter
                            // number. Grid children without FriendListObj are hidden.
                            m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(FObjList.m_ClientData.CurrentJobType == fobj.m_FilterNum);
                        }
                        else
                        {
                            m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                }
                m_FilterTypeLabel.text = fobj.m_FilterText.text;
            }
            CloseFilterArea();
        }
        else
        {
            for (int i = 0; i < m_FriendListGrid.transform.childCount; i++)
            {
                m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(true);
            }
            m_FilterTypeLabel.text = _STRING_.GetString(4474u);
        }
        m_FriendListScroll.scrollValue = 0.0f;
        StartCoroutine(RearrangePositon());
        // Counts all grid children, filtered or not, so 12 rows with a maximum of 30 show "12/30"
        // under any filter.
        m_FriendCountLabel.text = m_FriendListGrid.transform.childCount + "/" + m_MaxFriend;
    }

    public void ChangeSortOrder()
    {
        SortBigToSmall = !SortBigToSmall;
        // The button is rotated 180 degrees when SortBigToSmall is false, and upright when it is
        // true.
        m_SortOrderButton.transform.eulerAngles = new Vector3(0.0f, 0.0f, SortBigToSmall ? 0.0f : 180.0f);
        StartCoroutine(RearrangePositon());
    }

    public void ClickSelectSortTypeButton()
    {
        switch (m_ListStyle)
        {
            case FriendListObj.STYLE.MEMBER:
                {
                    List<FilterBtnParam> filters = new List<FilterBtnParam>();
                    // Members get three options: battle point, join time and logout time.
                    // Applicants get two: battle point and apply time.
                    filters.Add(new FilterBtnParam(0, 4476u, SortByBattlePoint,  -86.0f));
                    filters.Add(new FilterBtnParam(1, 5024u, SortByGuildJoinTime,-86.0f));
                    filters.Add(new FilterBtnParam(2, 4475u, SortByLogOutTime,   -86.0f));
                     ItemWndFilter.Create(4473u);	// 정렬순서
                    if (ItemWndFilter.g_Instance != null)
                    {
                        ItemWndFilter.g_Instance.SetWindowStyle(ItemWndFilter.ITM_WND_STYLE);
                        ItemWndFilter.g_Instance.SetButtons(filters);
                    }
                    break;
                }
            case FriendListObj.STYLE.APPLY:
                {
                    List<FilterBtnParam> filters = new List<FilterBtnParam>();
                    filters.Add(new FilterBtnParam(0, 4476u, SortByBattlePoint,-86.0f));
                    filters.Add(new FilterBtnParam(1, 5025u, SortByGuildApplyTime,  -86.0f));
                    ItemWndFilter.Create(4473u);	// 정렬순서
                    if (ItemWndFilter.g_Instance != null)
                    {
                        ItemWndFilter.g_Instance.SetWindowStyle(ItemWndFilter.ITM_WND_STYLE);
                        ItemWndFilter.g_Instance.SetButtons(filters);
                    }
                    break;
                }
        }
    }

    public void SortByBattlePoint(ItemWndFilterBtn fbt = null)
    {
        m_FriendObjList.Sort(delegate(FriendListObj x, FriendListObj y)
        {
            // Compares label text: longer text first, then ordinal descending. For plain digit
            // strings this orders numbers high to low, for example "1200" before "999" by length,
            // and "950" before "930" by characters.
            int lenCmp = y.m_BattlePoint.text.Length.CompareTo(x.m_BattlePoint.text.Length);
            if (lenCmp != 0)
            {
                return lenCmp;
            }
            return String.Compare(y.m_BattlePoint.text, x.m_BattlePoint.text, StringComparison.Ordinal);
        });
        // With no button, as when called directly, the label falls back to the default string.
        m_SortOrderLabel.text = fbt == null ? _STRING_.GetString(4476u) : fbt.m_BtnText.text;
        StartCoroutine(RearrangePositon());
        CloseFilterArea();
    }

    public void SortByLogOutTime(ItemWndFilterBtn fbt = null)
    {
        m_FriendObjList.Sort(delegate(FriendListObj x, FriendListObj y) 
        { 
            // Puts larger m_LogOutTime values first.
            return y.m_LogOutTime.CompareTo(x.m_LogOutTime); 
        });
        m_SortOrderLabel.text = fbt == null ? _STRING_.GetString(4475u) : fbt.m_BtnText.text;
        StartCoroutine(RearrangePositon());
        CloseFilterArea();
    }
    public void SortByGuildJoinTime(ItemWndFilterBtn fbt = null)
    {
        // When called without a button the label is left as it was. The sort still runs.
        if (fbt != null)
        {
            m_SortOrderLabel.text = fbt.m_BtnText.text;
        }
        // Reads each row's m_GuildMember, so every row needs that set for this sort.
        m_FriendObjList.Sort(delegate(FriendListObj x, FriendListObj y) { return y.m_GuildMember.lTimeJoin.CompareTo(x.m_GuildMember.lTimeJoin); });
        StartCoroutine(RearrangePositon());
        CloseFilterArea();
    }

    public void SortByGuildApplyTime(ItemWndFilterBtn fbt = null)
    {
        // Always uses this fixed string, even when a button is passed.
        m_SortOrderLabel.text = _STRING_.GetString(5025u);
        m_FriendObjList.Sort(delegate(FriendListObj x, FriendListObj y) { return y.m_GuildApplyTime.CompareTo(x.m_GuildApplyTime); });
        StartCoroutine(RearrangePositon());
        CloseFilterArea();
    }

    public void SortByFriendPoint()
    {
        // Sorts by login_id, descending.
        m_FriendObjList.Sort(delegate(FriendListObj x, FriendListObj y) { return y.m_ClientData.login_id.CompareTo(x.m_ClientData.login_id); });
        m_SortOrderLabel.text = _STRING_.GetString(4477u);
        StartCoroutine(RearrangePositon());
        CloseFilterArea();
    }

    /// <summary>
    /// Closes the open ItemWndFilter window, if there is one. Every sort and filter path calls
    /// this.
    /// </summary>
    public void CloseFilterArea()
    {
        if (ItemWndFilter.g_Instance != null)
        {
            ItemWndFilter.g_Instance.OnBtnExit();
        }
    }

    public void CallRearrangePositon(GameObject go)
    {
        StartCoroutine(RearrangePositon());
    }

    IEnumerator RearrangePositon()
    {
        // Waits until the end of the frame so activation changes and sorts made this frame are in
        // place before positions are read.
        yield return new WaitForEndOfFrame();
        float AxisY = 0.0f;
        if (SortBigToSmall)
        {
            for (int i = 0; i < m_FriendObjList.Count; i++)
            {
                // Inactive rows are skipped, so filtered-out rows leave no gap.
                if (!m_FriendObjList[i].gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 oldVector = m_FriendObjList[i].gameObject.transform.localPosition;
                m_FriendObjList[i].gameObject.transform.localPosition = new Vector3(oldVector.x, AxisY, oldVector.z);
                // Each visible row is placed at the current Y, then Y drops by its background's Y
                // scale plus 7. With 80-high backgrounds, rows land at 0, -87 and -174.
                AxisY -= m_FriendObjList[i].m_BG.transform.localScale.y + 7;
            }
        }
        else
        {
            // Same stacking, starting from the end of the list, so the last sorted row is drawn on
            // top.
            for (int i = m_FriendObjList.Count-1; i >= 0; i--)
            {
                if (!m_FriendObjList[i].gameObject.activeInHierarchy)
                {
                    continue;
                }
                Vector3 oldVector = m_FriendObjList[i].gameObject.transform.localPosition;
                m_FriendObjList[i].gameObject.transform.localPosition = new Vector3(oldVector.x, AxisY, oldVector.z);
                AxisY -= m_FriendObjList[i].m_BG.transform.localScale.y + 7;
            }
        }
    }

    public void ClickSelectFilterTypeButton()
    {
        ItemWndFilter.Create(4472u);	// 필터
        if (ItemWndFilter.g_Instance != null)
        {
            // The chosen filter button's object comes back into StartFilter through this callback.
            ItemWndFilter.g_Instance.onStartFilter = StartFilter;
            ItemWndFilter.g_Instance.ClickSelectFilterTypeButton();
        }
    }
}
