/*
 * One card in the popup news list. SetData creates a POP-style banner and fills the button labels
 * with the content collapsed. Start then shows the banner through SetDisplay. The content button
 * shows or hides the short text and flags the list for relayout. The act button runs the shared
 * news action and closes the list when that returns true.
 */
using TELRELIN.Data;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using UnityEngine;
using TELRELIN;

public class NewsPanelPOP : MonoBehaviour
{
    public UISprite m_Background;
    public GameObject m_BackgroundCorner;
    public UITable m_TableAnchor;

    public GameObject m_NewsCaptionPrefab;
    public GameObject m_NewsBannerPrefab;

    [HideInInspector]
    public NewsCaption m_NewsCaption;
    public GameObject m_AnchorBanner;

    [HideInInspector]
    public NewsBanner m_NewsBanner;
    public UILabel m_NewsContentShort;

    public UILabel m_ButtonActName;
    public UILabel m_ButtonContentName;

    DB_GOVERNMENT_DATA m_NewsDB;

    public void AdjustSize()
    {
        m_TableAnchor.repositionNow = true;

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_TableAnchor.transform);

        var x = m_Background.gameObject.transform.localScale.x;
        // Adds 24 when text is shown to the table height plus 32. A 200 table gives 256 when
        // expanded and 232 when collapsed.
        var y = (string.IsNullOrEmpty(m_NewsContentShort.text) ? 0 : 24) + bounds.size.y + 32f;

        m_Background.gameObject.transform.localScale = new Vector3(x, y, 1);

        // Keeps the corner at x 294 and 10 above the bottom edge; for y 256 it sits at -246.
        m_BackgroundCorner.transform.localPosition = new Vector3(294, -(y - 10), 0);
    }

    public byte SetDisplay()
    {
        m_AnchorBanner.SetActive(true);
        m_NewsBanner.SetData(m_NewsDB);
        m_NewsBanner.SetBannerWWW(0);

        m_TableAnchor.repositionNow = true;
        return 0;
    }

    public void SetData(DB_GOVERNMENT_DATA newsDB)
    {
        m_NewsDB = newsDB;
        if (m_NewsBanner) Destroy(m_NewsBanner.gameObject);
        m_NewsBanner = m_NewsBannerPrefab.Duplicate().GetComponent<NewsBanner>();
        m_NewsBanner.transform.parent = m_AnchorBanner.transform;
        m_NewsBanner.transform.localPosition = Vector3.zero;
        m_NewsBanner.m_Style = NewsBanner.STYLE.POP;

        // An empty label means collapsed, and the toggle below depends on that.
        m_NewsContentShort.text = string.Empty;
        m_ButtonContentName.text = TELRELIN.GameData._STRING_.GetString(5401);
        m_ButtonActName.text = m_NewsDB.GetActButtonName();
    }

    public void OnBtnNewsPopContentShow(GameObject go)
    {
        Logger.Instance.Debug("OnBtnNewsPopContentShow");

        // If content_short is itself empty, expanding leaves the label empty, so the next tap
        // takes this branch again.
        if (string.Empty == m_NewsContentShort.text)
        {
            m_NewsContentShort.text = m_NewsDB.content_short;
            m_ButtonContentName.text = TELRELIN.GameData._STRING_.GetString(5402);
        }
        else
        {
            m_NewsContentShort.text = string.Empty;
            m_ButtonContentName.text = TELRELIN.GameData._STRING_.GetString(5401);
        }

        if(NewsListPOP.g_Instance)
        {
            // The list measures again on its next LateUpdate.
            NewsListPOP.g_Instance.repositionNow = true;
        }
    }

    public void OnBtnNewsPopAct(GameObject go)
    {
        Logger.Instance.Debug("OnBtnNewsPopAct");

        if (NewsDetail.OnBtnNewsActionStatic(m_NewsDB))
        {
            if (NewsListPOP.g_Instance)
            {
                NewsListPOP.g_Instance.OnBtnExit();
            }
        }
    }

    void Start()
    {
        m_Background.gameObject.AddComponent<UIDragPanelContents>();
        SetDisplay();
    }
}
