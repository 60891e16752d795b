/*
 * Builds and drives a popup filter window. CreateGeneric turns a table of string ids and filter
 * actions into button parameters, then picks a window size and a layout mode. It then recreates
 * the single shared instance through Create and applies the style and the buttons. Create destroys
 * any previous instance before loading a new one, so g_Instance refers to at most one live window.
 * Buttons are either placed one by one at an anchor or handed to a list component, and the job
 * selector builds its entries from the job table. StartFilter passes the chosen object to
 * onStartFilter and then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.GameData;
using UnityEngine;


public partial class ItemWndFilter : BaseWnd
{
    public static readonly FilterWndScaleParam ITM_WND_STYLE = new FilterWndScaleParam(212, 360, 527);

    public static readonly FilterWndScaleParam JOB_WND_STYLE = new FilterWndScaleParam(373, 622, 768);

    /// <summary>
    /// Invoked by StartFilter with the chosen GameObject just before the window destroys itself; if
    /// it is unset, choosing only closes the window.
    /// </summary>
    public Action<GameObject> onStartFilter;

    // static instance of self
    public static ItemWndFilter g_Instance;
    public UILabel m_FilterWndTitle;

    // Filter List
    public UIGrid m_FilterBtnGrid;
    public GameObject m_FilterBtnAnchor;

    //【TMP】Generic Wnd
    public GameObject m_NodeBtnList;
    public DataFilterBtnList m_FilterBtnList;

    // Window Background Ctl
    public GameObject m_WindowRoot;
    public GameObject m_NodeBottomCorner;
    public UISprite m_BackgroundMain;
    public UISprite m_BackgroundInner;

    // Select Filter Type
    public GameObject m_SelectFilterTypeArea;
    public UIGrid m_FilterSelectGrid;
    public GameObject m_FilterObjProto;

    public bool isFilterSmallToBig = false;

    public UILabel m_FilterBtnText;

    public static void CreateGeneric(uint uTitleStrId, IDictionary<uint, FilterBtnSet> strId2Action, FilterWndScaleParam wndScale = null, bool usePanel = false)
    {
        var gapY = -86F;

        if (!usePanel)
        {
            // Without a panel, more than four entries force the larger style and list mode, so
            // gapY keeps its -86 default there.
            if (strId2Action.Count > 4)
            {
                wndScale = JOB_WND_STYLE;
                usePanel = true;
            }
            else
            {
                // Spreads the buttons over a fixed 258-unit span, e.g. 3 entries give -258 / 2 =
                // -129 and 4 entries give -86.
                gapY = -258F / (strId2Action.Count - 1);
            }
        }

        // Each entry takes its position in the dictionary's enumeration order as its index, plus
        // its string id, action, the shared gapY and its small flag.
        var dataList = strId2Action
            .Select((pair, index) => new FilterBtnParam(index, pair.Key, pair.Value.FilterAction, gapY, pair.Value.SmallFlag))
            .ToList();

        // Create replaces any window already open, so repeated calls do not stack popups.
        ItemWndFilter.Create(uTitleStrId);
        if (ItemWndFilter.g_Instance != null)
        {
            // A null style falls back to the small item style.
            if (wndScale == null)
            {
                wndScale = ITM_WND_STYLE;
            }
            ItemWndFilter.g_Instance.SetWindowStyle(wndScale);
            ItemWndFilter.g_Instance.SetButtons(dataList, usePanel);
        }
    }

    /// <summary>
    /// Destroys the existing instance, loads the prefab, parents it under the popup layer at the
    /// origin and sets the title from string table entry captionId.
    /// </summary>
    public static ItemWndFilter Create(uint captionId)
    {
        //Create from prefab
        if (ItemWndFilter.g_Instance != null)
        {
            Destroy(ItemWndFilter.g_Instance.gameObject);
        }

        ItemWndFilter.g_Instance = DataLoadManager.Instance.LoadUI<ItemWndFilter>("CalraRio/ItemWnd/ItemWndFilter");

        //set parent
        ItemWndFilter.g_Instance.transform.parent = MainPanel.Instance.Popup;
        ItemWndFilter.g_Instance.transform.localPosition = Vector3.zero;

        //Update title
        ItemWndFilter.g_Instance.m_FilterWndTitle.text = _GAME_SETTING_<uint, _STRING_>.GetData(captionId).pString;

        return ItemWndFilter.g_Instance;
    }


    /// <summary>
    /// List mode needs m_FilterBtnList assigned, and without it nothing is shown; otherwise one
    /// standalone button per entry is created at the anchor.
    /// </summary>
    public void SetButtons(List<FilterBtnParam> buttons, bool usePanel = false)
    {
        if (usePanel)
        {
            if (m_FilterBtnList != null)
            {
                m_NodeBtnList.SetActive(true); 
                m_FilterBtnList.SetFilterButtonList(buttons.ToArray());
            }
        }
        else
        {
            MakeButtons(buttons);
        }
    }

    private void MakeButtons(List<FilterBtnParam> buttons)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            var instance = ItemWndFilterBtn.Create();
            instance.SetData(buttons[i], m_FilterBtnAnchor);
        }
    }

    /// <summary>
    /// Places each button gapY further along y than the previous one, e.g. gapY -86 puts the third
    /// at y = -172.
    /// </summary>
    private void MakeButtons(List<uint> sList, int gapY)
    {
        for (int i = 0; i < sList.Count; i++)
        {
            var instance = ItemWndFilterBtn.Create();
            instance.SetData(sList[i], m_FilterBtnAnchor.gameObject, new Vector3(0, 0 + i * gapY, 0));
        }
    }

    /// <summary>
    /// Reads transform.parent for z, so the window must already be parented; x and y come from p.
    /// </summary>
    public void SetWindowStyle(FilterWndScaleParam p)
    {
        m_WindowRoot.transform.position = new Vector3(p.WindowPosition.x, p.WindowPosition.y, transform.parent.position.z);
        m_BackgroundMain.gameObject.transform.localScale = new Vector3(p.WindowSize.x, p.WindowSize.y, 1);
        m_BackgroundInner.gameObject.transform.localScale = new Vector3(p.BackgroundSize.x, p.BackgroundSize.y, 1);

        // The bottom corner sits WindowSize.y - 9 below the root, e.g. a height of 360 puts it 351
        // units down.
        var height = -(p.WindowSize.y - 9);
        m_NodeBottomCorner.transform.position = m_WindowRoot.transform.position + new Vector3(0, height, 0);
    }

    // 按钮响应
    public void OnBtnExit()
    {
        GameObject.Destroy(this.gameObject);
    }
    public void ClickSelectFilterTypeButton()
    {
        this.m_SelectFilterTypeArea.SetActive(true);
        SetWindowStyle(JOB_WND_STYLE);
        // Clearing first keeps entries from piling up when the button is pressed again.
        this.m_FilterSelectGrid.DestroyChildrenObjects();
        var CommonFilterObjAll = this.m_FilterObjProto.Duplicate(false).GetComponent<CommonFilterObj>();

        CommonFilterObjAll.transform.parent = this.m_FilterSelectGrid.transform;
        CommonFilterObjAll.transform.localPosition = Vector3.zero;
        // The first entry stands for all jobs, with id 0 and name 0000.
        CommonFilterObjAll.SetData(_STRING_.GetString(4474), 0);
        CommonFilterObjAll.name = "0000";
        CommonFilterObjAll.gameObject.SetActive(true);

        foreach (var job in _GAME_SETTING_<_JOB_>.GetDataList())
        {
            // Only job ids up to 99 get an entry.
            if (job.id > 99)
            {
                continue;
            }
            var CommonFilterObj = this.m_FilterObjProto.Duplicate(false).GetComponent<CommonFilterObj>();
            CommonFilterObj.transform.parent = this.m_FilterSelectGrid.transform;
            CommonFilterObj.transform.localPosition = Vector3.zero;
            CommonFilterObj.SetData(job.pName, job.id);
            // Names are zero-padded to four digits, e.g. job 7 becomes 0007, matching the 0000 of
            // the all-jobs entry so names compare in id order.
            CommonFilterObj.name = job.id.ToString("0000");
            CommonFilterObj.gameObject.SetActive(true);
        }
        // Asks the grid to lay out the newly added children.
        this.m_FilterSelectGrid.repositionNow = true;
    }

    public void StartFilter(GameObject obj)
    {

        if (onStartFilter != null)
            onStartFilter(obj);

        // The window closes only after the callback has run.
        OnBtnExit();
    }
}
