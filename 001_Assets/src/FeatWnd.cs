/*
 * Hosts the feat window with four tabs: fixed, daily, event and login-time. The selected tab is
 * kept in the static g_Tab, which DataFeatList reads to count and build its rows. Create replaces
 * any existing window under MainPanel.Main and binds the FeatManager. Start resets the tab to
 * None, wires the tab buttons, and then either posts a refresh request or finishes the refresh
 * locally and opens the fixed tab. "Claim all" queues the finished steps and posts them, and
 * UpdateDisplay shows the queued rewards, empties the queue, redraws the current tab and updates
 * the tip icons.
 */
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.NetworkTasks;
using UnityEngine;

public partial class FeatWnd : BaseWnd
{
    //tabs bg image
    public const string FIXED_TAB_BG_UP = "featBtn08";
    public const string FIXED_TAB_BG_DN = "featBtn07";
    public const string DAILY_TAB_BG_UP = "featBtn06";
    public const string DAILY_TAB_BG_DN = "featBtn05";
    public const string EVENT_TAB_BG_UP = "featBtn04";
    public const string EVENT_TAB_BG_DN = "featBtn03";
    public const string TIME_TAB_BG_UP = "featBtn02";
    public const string TIME_TAB_BG_DN = "featBtn01";

    /// <summary>
    /// Stays None after Start until a tab handler runs.
    /// </summary>
    public static _FEAT_.UI_TAB g_Tab;

    /// <summary>
    /// Left null until SetData runs, and Create calls SetData right after loading.
    /// </summary>
    FeatManager m_FeatManager;
    public DataFeatList m_DataFeatList;
    public GameObject m_BtnTabFixed;
    public GameObject m_BtnTabDaily;
    public GameObject m_BtnTabEvent;
    public GameObject m_BtnTabTime;
    public UISprite m_TabFixedBG;
    public UISprite m_TabDailyBG;
    public UISprite m_TabEventBG;
    public UISprite m_TabTimeBG;
    public UISprite m_FixedTip;
    public UISprite m_DailyTip;
    public UISprite m_EventTip;
    public UISprite m_TimeTip;
    public UILabel m_FixedLabel;
    public UILabel m_DailyLabel;
    public UILabel m_EventLabel;
    public UILabel m_TimeLabel;

    /// <summary>
    /// Claim-all queue that OnBtnAllClaim fills and only ShowGetAllClaim empties. Until that
    /// happens, every later claim-all resends the entries already queued.
    /// </summary>
    List<C2M_FeatClaim> m_FeatClaimList = new List<C2M_FeatClaim>();

    public static FeatWnd g_Instance = null;

    public void ClickCloseButton()
    {
        OnClickExit();
    }

    public void ClickBackButton()
    {
        BackToHomeUI();
    }

    /// <summary>
    /// Rebuilds the whole window through Create, which destroys the current g_Instance and skips
    /// nothing for the resume flag except what ChangeNowWnd does with it.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    /// <summary>
    /// The steps run in a fixed order: destroy the old window, load and parent the new one, bind
    /// the manager, then switch to it.
    /// </summary>
    public static void Create(bool isResume = false)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<FeatWnd>("CalraRio/FeatWnd/FeatWnd",true);
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        g_Instance.SetData();
        g_Instance.ChangeNowWnd(isResume);
    }

    /// <summary>
    /// Each tab handler selects its tab, sets that tab's sprite to its DN image with a white label,
    /// and sets the other three to UP images with gray labels.
    /// </summary>
    public void OnBtnTabFixed(GameObject go)
    {
        OnBtnTab(_FEAT_.UI_TAB.FIXED);
        m_TabFixedBG.spriteName = FIXED_TAB_BG_DN;
        m_TabDailyBG.spriteName = DAILY_TAB_BG_UP;
        m_TabEventBG.spriteName = EVENT_TAB_BG_UP;
        m_TabTimeBG.spriteName = TIME_TAB_BG_UP;
        m_FixedLabel.color = Color.white;
        m_DailyLabel.color = Color.gray;
        m_EventLabel.color = Color.gray;
        m_TimeLabel.color = Color.gray;
    }

    public void OnBtnTabDaily(GameObject go)
    {
        OnBtnTab(_FEAT_.UI_TAB.DAILY);
        m_TabFixedBG.spriteName = FIXED_TAB_BG_UP;
        m_TabDailyBG.spriteName = DAILY_TAB_BG_DN;
        m_TabEventBG.spriteName = EVENT_TAB_BG_UP;
        m_TabTimeBG.spriteName = TIME_TAB_BG_UP;
        m_FixedLabel.color = Color.gray;
        m_DailyLabel.color = Color.white;
        m_EventLabel.color = Color.gray;
        m_TimeLabel.color = Color.gray;
    }

    public void OnBtnTabEvent(GameObject go)
    {
        OnBtnTab(_FEAT_.UI_TAB.EVENT);
        m_TabFixedBG.spriteName = FIXED_TAB_BG_UP;
        m_TabDailyBG.spriteName = DAILY_TAB_BG_UP;
        m_TabEventBG.spriteName = EVENT_TAB_BG_DN;
        m_TabTimeBG.spriteName = TIME_TAB_BG_UP;
        m_FixedLabel.color = Color.gray;
        m_DailyLabel.color = Color.gray;
        m_EventLabel.color = Color.white;
        m_TimeLabel.color = Color.gray;
    }
    public void OnBtnTabTime(GameObject go)
    {
        OnBtnTab(_FEAT_.UI_TAB.LOGINTIME);
        m_TabFixedBG.spriteName = FIXED_TAB_BG_UP;
        m_TabDailyBG.spriteName = DAILY_TAB_BG_UP;
        m_TabEventBG.spriteName = EVENT_TAB_BG_UP;
        m_TabTimeBG.spriteName = TIME_TAB_BG_DN;
        m_FixedLabel.color = Color.gray;
        m_DailyLabel.color = Color.gray;
        m_EventLabel.color = Color.gray;
        m_TimeLabel.color = Color.white;
    }

    /// <summary>
    /// Before redrawing, m_DestroyPanelsFlag is set false when the same tab is chosen again and
    /// true when the tab changes.
    /// </summary>
    public void OnBtnTab(_FEAT_.UI_TAB tab)
    {
        PanelAnyList anyOne = m_DataFeatList.m_PanelAnyList.ElementAtOrDefault(0);
        if (anyOne != null)
        {
            if (g_Tab == tab)
            {
                anyOne.m_DestroyPanelsFlag = false;
            }
            else
            {
                anyOne.m_DestroyPanelsFlag = true;
            }
        }
        g_Tab = tab;
        m_DataFeatList.SetFeatList();
    }

    public void OnBtnAllClaim(GameObject go)
    {
        var featStepFinishListInfo = m_FeatManager.GetFeatFinishList(g_Tab);

        // When no step of this tab is finished, nothing is posted and the queue stays as it was.
        if (featStepFinishListInfo.Count == 0) return;

        foreach (var featUnit in featStepFinishListInfo)
        {
            C2M_FeatClaim feat = new C2M_FeatClaim();
            feat.featstep_id = featUnit.Step.id;
            feat.lEndTime = featUnit.Record.lEndTime;
            //remove repeat feats
            if (!m_FeatClaimList.Any(f => f.featstep_id == feat.featstep_id))
            {
                m_FeatClaimList.Add(feat);
            }
        }

        // The packet holds the whole queue, including steps queued by earlier presses that have
        // not yet been shown.
        NetworkTask.PostPacket(new C2M_FeatsClaim() { feats = m_FeatClaimList.ToArray() });
    }

    /// <summary>
    /// Uses the same reward line as FeatPanel for each queued claim and separates the entries with
    /// blank lines. A claim whose step or item is not found adds no line. The queue is emptied
    /// after the scroll window opens.
    /// </summary>
    private void ShowGetAllClaim()
    {
        if (m_FeatClaimList.Count == 0) return;
        string strShow = string.Empty;
        for (int i = 0; i < m_FeatClaimList.Count; i++)
        {
            string strReward = string.Empty;
            _FEAT_STEP_ dataStep = _GAME_SETTING_<ulong, _FEAT_STEP_>.GetData(m_FeatClaimList[i].featstep_id);
            if (dataStep == null) continue;
            _ITEM_ dataItem = _ITEM_.GetData(dataStep.ItemsId.ElementAtOrDefault(0));
            if (dataItem == null) continue;
            strReward = dataItem.pName + " X " + dataStep.ItemsId.ElementAtOrDefault(1);
            strShow += string.Format(_STRING_.GetString(7100), dataStep.pName, strReward);

            if (i < m_FeatClaimList.Count - 1)
            {
                strShow += "\n\n";
            }
        }
        CommonAskWnd.CreateCommonScrollWnd(_STRING_.GetString(7101), strShow, null, null);
        m_FeatClaimList.Clear();
    }

    public void SetData()
    {
        m_FeatManager = PlayerParams.Instance.FeatManager;
    }

    public void UpdateDisplay()
    {
        // Runs before the redraw so that the claimed rewards are listed from the queue before it
        // is cleared.
        ShowGetAllClaim();
        OnBtnTab(g_Tab);
        ShowFeatWndTipIcon();
    }

    protected override void Start()
    {
        base.Start();
        // Setting the tab to None means the first tab selection counts as a tab change.
        g_Tab = _FEAT_.UI_TAB.None;
        UIEventDispatcher.Get(m_BtnTabFixed).onTap += OnBtnTabFixed;
        UIEventDispatcher.Get(m_BtnTabDaily).onTap += OnBtnTabDaily;
        UIEventDispatcher.Get(m_BtnTabEvent).onTap += OnBtnTabEvent;
        UIEventDispatcher.Get(m_BtnTabTime).onTap += OnBtnTabTime;
        // A null request means no refresh is needed; the refresh is then ended locally and the
        // fixed tab is opened at once, instead of after a server reply.
        C2M_FeatRefresh req = PlayerParams.Instance.FeatManager.RefreshBegin();
        if (req != null)
        {
            NetworkTask.PostPacket(req);
        }
        else
        {
            PlayerParams.Instance.FeatManager.RefreshEnd(null);
            OnBtnTabFixed(null);
            ShowFeatWndTipIcon();
        }
    }
}
