/*
 * Login popup that lists news entries marked as popups, with a checkbox that hides it for a set
 * number of hours. GetLoginOpenUI gives the login flow three callbacks. LoginWait waits until news
 * data, banner textures and quest movement are ready. LoginCreate opens the window only if
 * IsReadyToShow passes. IsDone reports completion once the window is gone. SetNewsPanelsPOP builds
 * the list the way NewsList does but keeps only popup entries. Closing with the box checked stores
 * the hide time that IsReadyToShow checks.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class NewsListPOP : BaseWnd
{
    public static NewsListPOP g_Instance = null;

    public NewsPanelPOP m_NewsPanelPopPrefab;
    public UIScrollBar m_Scroll;
    public UITable m_TableNews;
    public bool repositionNow = false;

    public GameObject ButtonChecked;
    /// <summary>
    /// Checked by default and set back to true in Start; ButtonChecked shows the current state.
    /// </summary>
    bool isChecked = true;

    public UILabel m_LabelChecked;

    SortedList<uint, NewsPanelPOP> m_NewsPanelsPOP = new SortedList<uint, NewsPanelPOP>();

    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    public static bool IsReadyToShow()
    {
        if(TutorialWnd.InTutorial())
        {
            return false;
        }

        // A test option forces the popup open; only a running tutorial stops it before this point.
        if (SingletonMonoBehaviour<TestOption>.Instance.m_bTestMustOpenNewsPOP)
        {
            return true;
        }

        PlayerParams character = PlayerParams.Instance;
        int hours = character.GetNewsPopExpiredHours();

        // Compares dates only, so an entry that ends later today still counts as valid.
        bool has_valid_data = character.m_GovernmentList.Values.Count(x => (x.IsPOP) && (x.lEndTime.Date >= PlayerParams.ServerTime.Date)) > 0;
        if (!has_valid_data)
        {
            return false;
        }

        if(StageWnd.Instance && TELRELIN.GameData._STAGE_.IsTutorialStage(StageWnd.Instance.StageID))
        {
            return false;
        }

        // With no stored time the start is DateTime.MinValue, so the gap is huge and the popup
        // shows. With 24 hours set and a hide at 10:00, it stays hidden at 09:00 the next day (23
        // h) and shows at 10:00 (24 h).
        DateTime pop_hide_time = GamePrefs.GetPopHideEndTime(character.m_lLoginID) ?? DateTime.MinValue;
        TimeSpan diff_time = PlayerParams.ServerTime - pop_hide_time;
        if(hours <= diff_time.TotalHours)               // 설정한 시간 이상이 지났을 때만 띄운다.
        {
            return true;
        }

        return false;
    }

    public static NewsListPOP Create(bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<NewsListPOP>("CalraRio/NewsWnd/NewsListPOP");
        // Goes under the Popup layer, not Main like the other news windows.
        g_Instance.transform.parent = MainPanel.Instance.Popup;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.SetInit();
        g_Instance.SetData();
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }

    public void SetInit()
    {

    }

    public void SetData()
    {
        m_LabelChecked.text = TELRELIN.GameData._STRING_.Format(5404, PlayerParams.Instance.GetNewsPopExpiredHours());
        SetNewsPanelsPOP();
    }

    public void SetNewsPanelsPOP()
    {
        foreach (var cached_panel in m_NewsPanelsPOP.Values)
        {
            Destroy(cached_panel.gameObject);
        }
        m_NewsPanelsPOP.Clear();


        SortedList<long, uint> pList = new SortedList<long, uint>();

        PlayerParams character = PlayerParams.Instance;
        for (int i = 0; i < character.m_GovernmentList.Count; ++i)
        {
            var gov = character.m_GovernmentList.Values[i];
            // Unlike NewsList, this passes 0xfd to ParseOrder, and it does not filter gacha or
            // popup entries beforehand.
            if (gov.ParseOrder(ref pList, 0xfd))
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

            NewsPanelPOP panel = m_NewsPanelPopPrefab.Duplicate();

            NewsPanelPOP nPanel = panel.GetComponent<NewsPanelPOP>();

            // SetData runs before the IsPOP check, so a panel for a non-popup entry is built and
            // then destroyed.
            nPanel.SetData(gov);
            if (!gov.IsPOP)
            {
                Destroy(nPanel.gameObject);
            }
            else
            {
                nPanel.transform.parent = m_TableNews.transform;
                nPanel.transform.localPosition = Vector3.zero;

                uint order = gov.CalculateOrder(pList, m_NewsPanelsPOP.Keys);
                nPanel.name = order.ToString("00000");
                m_NewsPanelsPOP.Add(order, nPanel);
            }
        }

        m_TableNews.repositionNow = true;

        m_Scroll.scrollValue = 0f;
    }  

    public void OnBtnChecked()
    {
        isChecked = !isChecked;
        ButtonChecked.SetActive(isChecked);
    }

    void OnClose()
    {
        if(isChecked)
        {
            // Saved only when the box is checked; IsReadyToShow measures elapsed hours from this
            // time.
            GamePrefs.SetPopHideEndTime(PlayerParams.Instance.LoginID, DateTime.Now);
        }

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

    public override void OnClickExit()
    {
        base.OnClickExit();
        // Running OnClose after the base exit saves the hide time and destroys the window on every
        // exit.
        OnClose();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            AdjustList();
        }
    }

    
    protected override void Start()
    {
        base.Start();

        isChecked = true;
        StartCoroutine(DelayAdjustSize());
    }

    public void AdjustList()
    {
        foreach (var item in m_NewsPanelsPOP.Values)
        {
            item.AdjustSize();
        }
        m_TableNews.repositionNow = true;
    }

    public IEnumerator DelayAdjustSize()
    {
        // Waits half a second before flagging, so LateUpdate resizes the panels after their
        // banners have had time to set up.
        yield return new WaitForSeconds(0.5f);
        repositionNow = true;
        yield return null;
    }

    public static IEnumerator LoginWait(GameObject go)
    {
        PlayerParams character = PlayerParams.Instance;
        // The waits run in sequence: news entries present, banner textures downloaded, quest
        // movement unlocked, then MainPanel.WaitForAnyUI and one end of frame.
        yield return new WaitUntil(() => character.m_GovernmentList.Count > 0);
        yield return new WaitUntil(() => NewsBannerManager.Instance.IsBannerTextureDownloadDone);
        yield return new WaitWhile(() => QuestInfo.LockMoving);
        yield return MainPanel.WaitForAnyUI();

        yield return new WaitForEndOfFrame();

        yield break;
    }

    public static void LoginCreate()
    {
        if (!IsReadyToShow())
        {
            return;
        }

        if (MainScreenControll.g_Instance != null)
        {
            // Opens the main function buttons before the popup is created.
            MainScreenControll.g_Instance.OpenMainFunctionButtons();
        }

        Create(false);
    }

    public static bool IsDone(GameObject go)
    {
        // Reports done when there is no instance, either because the window was never opened or
        // because it has been destroyed.
        return g_Instance == null;
    }

    public static ParamLoginOpenUI GetLoginOpenUI()
    {
        return new ParamLoginOpenUI
        {
            LoginWait = LoginWait,
            LoginCreate = LoginCreate,
            IsDone = IsDone,
        };
    }
}
