/*
 * Shows one news entry in detail and runs that entry's action. Create destroys any existing
 * window, loads a new one and makes it the current window. Callers then pass the entry with
 * SetData, and Start builds a NewsPanel copy under the anchor and hides its detail button and
 * background. OnBtnNewsActionStatic reads the entry's comma-separated action string. It routes
 * known keywords to main screen buttons or to a server packet, and opens anything else as a URL.
 * The popup list also uses it and closes itself when it returns true.
 */
using TELRELIN;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using System;
using System.Linq;
using TELRELIN.NetworkTasks;

public class NewsDetail : BaseWnd
{
    /// <summary>
    /// Holds the single live window; Create destroys the previous one before loading a new one.
    /// </summary>
    public static NewsDetail g_Instance = null;

    public NewsPanel m_NewsPanelPrefab;
    public UIScrollBar m_Scroll;
    public UITable m_TableNews;

    public GameObject m_AnchorPanel;
    NewsPanel m_NewsPanel;

    public GameObject m_AnchorCaption;
    public NewsCaption m_NewsCaption;
    public GameObject m_AnchorBanner;
    public NewsBanner m_NewsBanner;
    public UILabel m_NewsContent;

    public UILabel m_NewsButtonName;

    DB_GOVERNMENT_DATA m_NewsDB;
    byte m_Style = 0; // 0:excel style // 1: Banner Style

    public override void Resume()
    {
        base.Resume();
        // Create(true) replaces g_Instance with a newly loaded window, so the check below sees
        // that new window.
        Create(true);

        if(g_Instance != null)
        {
            g_Instance.OnBtnBack();    
        }
    }

    public static NewsDetail Create(bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<NewsDetail>("CalraRio/NewsWnd/NewsDetail");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.SetInit();
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }

    public void SetInit()
    {
        
    }

    public void SetData(DB_GOVERNMENT_DATA newsDB, byte style)
    {
        m_NewsDB = newsDB;
        m_Style = style;
        // The act button's label comes from the entry itself.
        m_NewsButtonName.text = m_NewsDB.GetActButtonName();
    }

    public void MakeNewsPanel()
    {
        if(m_NewsPanel != null)
        {
            GameObject.Destroy(m_NewsPanel.gameObject);
        }
        
        NewsPanel panel = m_NewsPanelPrefab.Duplicate();
        
        NewsPanel nPanel = panel.GetComponent<NewsPanel>();
        if (nPanel != null)
        {
            nPanel.SetData(m_NewsDB);
            nPanel.transform.parent = m_AnchorPanel.transform;
            nPanel.transform.localPosition = Vector3.zero;
            nPanel.name = "00000ND";
            m_NewsPanel = nPanel;
        }

        // Replaces the short text that NewsPanel.SetData wrote with the full content, so the
        // detail view shows the whole body.
        m_NewsPanel.m_NewsContentShort.text = m_NewsDB.content;
    }

    public void SetDataNewsPanel()
    {
        // Needs MakeNewsPanel to have run first, because it reads m_NewsPanel. Hiding the
        // background also hides the object that NewsPanel.Start gives its tap handler.
        m_NewsPanel.m_ButtonDetail.gameObject.SetActive(false);
        m_NewsPanel.m_Background.gameObject.SetActive(false);
        // Resets the scroll to the top for the newly built panel.
        m_Scroll.scrollValue = 0f;
    }

    public void SetDataOrigin(DB_GOVERNMENT_DATA newsDB, NewsCaption nCap, NewsBanner nBan, byte style)
    {
        m_NewsDB = newsDB;
        m_Style = style;

        m_NewsCaption = nCap;
        m_NewsBanner = nBan;

        // Moves the given caption and banner under this window's anchors at local zero.
        m_NewsCaption.transform.parent = m_AnchorCaption.transform;
        m_NewsCaption.transform.localPosition = Vector3.zero;
        m_NewsBanner.transform.parent = m_AnchorBanner.transform;
        m_NewsBanner.transform.localPosition = Vector3.zero;

        m_NewsContent.text = m_NewsDB.content;
        // Style 0 hides the banner anchor, and any other style shows it.
        if(m_Style == 0)
        {
            m_AnchorBanner.gameObject.SetActive(false);
        }
        else
        {
            m_AnchorBanner.gameObject.SetActive(true);
        }
    }

    static public bool OnBtnNewsActionStatic(DB_GOVERNMENT_DATA newsDB)
    {
        bool is_closed = false;
        // The first comma-separated token picks the action. A string with no comma is matched
        // whole, so a plain URL falls through to default.
        string[] tokens = newsDB.pUrl.Split(',');
        switch (tokens[0])
        {
            // VESTIGES, DRAW and ACTIVE are matched but do nothing and return false.
            case "VESTIGES":
                break;
            case "SHOP":
                if (MainScreenControll.g_Instance != null)
                {
                    MainScreenControll.g_Instance.ClickShopButton();
                }
                break;
            case "DRAW":
                break;
            case "ACTIVE":
                break;
            case "FRIEND":
                if (MainScreenControll.g_Instance != null)
                {
                    MainScreenControll.g_Instance.ClickCommunicateButton();
                }
                break;
            case "SET":
                if (MainScreenControll.g_Instance != null)
                {
                    MainScreenControll.g_Instance.SetOnClick();
                }
                break;
            case "MAP":
                // MAP and EVT send the news id to the server and return true, so the caller closes
                // its window.
                NetworkTask.PostPacket(new C2M_News_Act { lNewsId = newsDB.id });
                is_closed = true;
                break;
            case "EVT":
                NetworkTask.PostPacket(new C2M_News_Act { lNewsId = newsDB.id });
                is_closed = true;
                break;
            default:
                string orig = newsDB.pUrl;
                try
                {
                    // A string that is not a valid URI throws here; the warning is logged, the
                    // break skips opening, and the method returns false.
                    Uri uri = new Uri(orig);
                    string fragment = uri.Fragment ?? string.Empty;
                    // The fragment is split on '#' and '&', so a fragment of "#a&collect_env"
                    // yields "", "a" and "collect_env", and the last one matches.
                    if (fragment.Split('#', '&').Any((f) => f == "collect_env"))
                    {
                        orig = SetOptionWnd.CollectEnvironmentToQueryString(orig);
                    }
                }
                catch(Exception e)
                {
                    Logger.Instance.Warning($"original not valid uri: {e}");
                    break;
                }
                
                // Opens the string, possibly rewritten, only when it is non-empty.
                if (!string.IsNullOrEmpty(orig))
                {
                    Application.OpenURL(orig);
                }
                break;
        }

        return is_closed;
    }

    public void OnBtnNewsAction()
    {
        Logger.Instance.Debug("OnBtnNewsAction" + m_NewsDB.pUrl);

        // The detail closes only when the action returned true (MAP or EVT).
        if (OnBtnNewsActionStatic(m_NewsDB))
        {
            OnBtnExit();
        }        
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

    protected override void Start()
    {
        base.Start();
        // Order matters here: the panel must exist before SetDataNewsPanel trims it.
        MakeNewsPanel();
        SetDataNewsPanel();
    }
}
