/*
 * One news entry card, used in the list and inside the detail window. SetData rebuilds the caption
 * and banner from prefabs and lets the caption reject the entry with 0xfd. It then picks the
 * rolling banner style or the basic style, sets the background to that style's fixed size and
 * fills the short text. AdjustSize can later stretch the background to the measured widgets for
 * dynamic banners. Tapping the background opens NewsDetail with this entry and style unless a
 * detail window is already open.
 */
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;


public class NewsPanel : MonoBehaviour
{
    public enum STYLE : byte
    {
        BASIC = 0,
        BANNER = 1,
    }

    /// <summary>
    /// Kept so that the detail window gets the same style through SetData.
    /// </summary>
    public byte m_Style = (byte)STYLE.BASIC;

    public BoxCollider m_BoxColl;
    public UISprite m_Background;
    public UISprite m_BackgroundContent;
    public UITable m_TableAnchor;

    public GameObject m_NewsCaptionPrefab;
    public GameObject m_NewsBannerPrefab;

    public GameObject m_AnchorCaption;
    public NewsCaption m_NewsCaption;
    public GameObject m_AnchorBanner;
    public NewsBanner m_NewsBanner;
    public UILabel m_NewsContentShort;
    public GameObject m_ButtonDetail;

    DB_GOVERNMENT_DATA m_NewsDB;

    /// <summary>
    /// Reads the banner, so SetData must have created it first.
    /// </summary>
    public bool IsDynamicBanner { get { return m_NewsBanner.IsDynamicBanner; } }

    /// <summary>
    /// Background sizes are 588 wide with a fixed height of 155 for basic or 275 for banner.
    /// </summary>
    static readonly NewsPanelScaleParam STYLE_BASIC = new NewsPanelScaleParam(155);
    static readonly NewsPanelScaleParam STYLE_BANNER = new NewsPanelScaleParam(275);

    public void AdjustSize()
    {
        var panelBound = NGUIMath.CalculateRelativeWidgetBounds(this.transform);

        var x = m_Background.gameObject.transform.localScale.x;
        // The new height is the measured height plus 48 (300 becomes 348), and the width stays the
        // same.
        var y = panelBound.size.y + 48f;

        m_Background.gameObject.transform.localScale = new Vector3(x, y, 1);
    }

    public byte SetData(DB_GOVERNMENT_DATA newsDB)
    {
        m_NewsDB = newsDB;
        // Destroying the old children first keeps repeated SetData calls from stacking captions
        // and banners.
        if (m_NewsCaption != null) Destroy(m_NewsCaption.gameObject);
        if (m_NewsBanner != null) Destroy(m_NewsBanner.gameObject);

        m_NewsCaption = m_NewsCaptionPrefab.Duplicate().GetComponent<NewsCaption>();
        m_NewsBanner = m_NewsBannerPrefab.Duplicate().GetComponent<NewsBanner>();

        m_NewsCaption.transform.parent = m_AnchorCaption.transform;
        m_NewsCaption.transform.localPosition = Vector3.zero;
        m_NewsBanner.transform.parent = m_AnchorBanner.transform;
        m_NewsBanner.transform.localPosition = Vector3.zero;

        byte result = m_NewsCaption.SetData(newsDB);
        if (result == 0xfd)
        {
            // On rejection it returns early with style, background and text not set; callers
            // destroy the panel.
            return result;
        }

        if (newsDB.IsRollingBanner)
        {
            m_Style = (byte)STYLE.BANNER;
            m_AnchorBanner.SetActive(true);
            m_NewsBanner.m_Style = NewsBanner.STYLE.ROLLING;
            m_NewsBanner.SetData(newsDB);

            var scaleParam = STYLE_BANNER;
            m_Background.gameObject.transform.localScale = new Vector3(scaleParam.BackgroundSize.x, scaleParam.BackgroundSize.y, 1);

            Logger.Instance.Debug("newsP.SetData() af m_NewsBanner.SetData.. m_NewsBanner.bound.size.y ... ");

            // These bounds are only logged and do not change the layout.
            var bound = NGUIMath.CalculateRelativeWidgetBounds(transform);
            Logger.Instance.Notice(" -- this. b.size.y=" + bound.size.y);

            var captionBound = NGUIMath.CalculateRelativeWidgetBounds(m_TableAnchor.transform);
            Logger.Instance.Notice(" -- Table b.size.y=" + captionBound.size.y);

            // The banner style hides the detail button, and the basic style shows it.
            m_ButtonDetail.gameObject.SetActive(false);
        }
        else
        {
            m_Style = (byte)STYLE.BASIC;
            m_AnchorBanner.SetActive(false);

            var scaleParam = STYLE_BASIC;
            m_Background.gameObject.transform.localScale = new Vector3(scaleParam.BackgroundSize.x, scaleParam.BackgroundSize.y, 1);
            m_ButtonDetail.gameObject.SetActive(true);
        }

        m_NewsContentShort.text = newsDB.content_short;
        m_TableAnchor.repositionNow = true;
        return result;
    }

    public void OnBtnNewsPanelTap(GameObject go)
    {
        // Only one detail window is allowed at a time.
        if(NewsDetail.g_Instance)
        {
            return;
        }

        NewsDetail.Create(false);
        if (NewsDetail.g_Instance)
        {
            // SetData runs before the new window's Start, which is where MakeNewsPanel reads this
            // entry.
            NewsDetail.g_Instance.SetData(m_NewsDB, m_Style);
        }
    }

    void Start()
    {
        // Lets dragging the card scroll the list that contains it.
        m_Background.gameObject.AddComponent<UIDragPanelContents>();
        UIEventDispatcher.Get(m_Background.gameObject).onTap += OnBtnNewsPanelTap;
    }
}
