/*
 * Builds the scrolling list of current news entries from the player's government list. Create
 * loads the window, and SetNewsPanels destroys any earlier panels. For each remaining entry it
 * skips those that ParseOrder claims, entries out of time, reserved ids, gacha entries and popups.
 * Each kept entry gets a NewsPanel keyed by a computed order, so the table lists them in that
 * order. Setting repositionNow makes LateUpdate resize dynamic banners and lay out the table again
 * once.
 */
using TELRELIN;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Data;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO.Compression;
using Ionic.Zip;

public class NewsList : BaseWnd
{
    public static NewsList g_Instance = null;

    public NewsPanel m_NewsPanelPrefab;
    public GameObject m_NodeList;
    public UIScrollBar m_Scroll;
    public UITable m_TableNews;
    /// <summary>
    /// SortedList.Add throws on a duplicate key, and CalculateOrder receives the keys already in
    /// use.
    /// </summary>
    SortedList<uint, NewsPanel> m_NewsPanels = new SortedList<uint, NewsPanel>();

    public bool repositionNow = false;

    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    public static NewsList Create(bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<NewsList>("CalraRio/NewsWnd/NewsList");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.SetData();
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }

    public void SetData()
    {
        SetNewsPanels();
    }

    public void SetNewsPanels()
    {
        foreach (var cached_panel in m_NewsPanels)
        {
            Destroy(cached_panel.Value.gameObject);
        }
        m_NewsPanels.Clear();


        // The same pList goes by reference to every ParseOrder call and then to CalculateOrder, so
        // earlier entries can affect the order of later ones.
        SortedList<long, uint> pList = new SortedList<long, uint>();

        PlayerParams character = PlayerParams.Instance;
        for (int i = 0; i < character.m_GovernmentList.Count; ++i)
        {
            var gov = character.m_GovernmentList.Values[i];

            if (gov.ParseOrder(ref pList))
            {
                continue;
            }

            if (!gov.IsInTime(PlayerParams.ServerTime))
            {
                continue;
            }

            if (gov.IsReservedId)
            {
                continue;
            }

            if ((gov.IsGacha))
            {
                continue;
            }
    
            if (gov.IsPOP)
            {
                continue;
            }

            NewsPanel panel = m_NewsPanelPrefab.Duplicate();

            NewsPanel nPanel = panel.GetComponent<NewsPanel>();

            byte result = nPanel.SetData(gov);
            // 0xfd from SetData means the caption rejected the entry, so the panel is destroyed
            // and never added.
            if (result == 0xfd)
            {
                Destroy(nPanel.gameObject);
            }
            else
            {
                nPanel.transform.parent = m_TableNews.transform;
                nPanel.transform.localPosition = Vector3.zero;

                uint order = gov.CalculateOrder(pList, m_NewsPanels.Keys);
                // The name is the order padded to five digits (42 becomes "00042"), so names sort
                // the same way as the keys.
                nPanel.name = order.ToString("00000");
                m_NewsPanels.Add(order, nPanel);
            }
        }

        m_TableNews.repositionNow = true;

        m_Scroll.scrollValue = 0f;
    }
        
    void OnClose()
    {
        Destroy(gameObject);
    }

    void OnBtnBack()
    {
        BackToPreWnd();
    }

    public void OnBtnExit()
    {
        OnClickExit();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            // Clearing the flag first makes each request run AdjustList only once.
            repositionNow = false;
            AdjustList();
        }
    }

    public void AdjustList()
    {
        foreach (var item in m_NewsPanels)
        {
            // Only dynamic banners are resized before the table is laid out again.
            if (item.Value.IsDynamicBanner)
            {
                item.Value.AdjustSize();
            }
        }
        m_TableNews.repositionNow = true;
    }
}
