/*
 * Shows one news entry's picture as a banner. SetData stores the news record and SetBannerWWW
 * stores an image index, both before Start. Start hides the border and runs UpdateBannerWWW once.
 * That method picks a URL from the record, asks NewsBannerManager for a download that has already
 * finished, and swaps the default sprite for the downloaded texture, sized by style. If anything
 * is missing, the default sprite stays.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Network.Protocols.Structure;

public class NewsBanner : MonoBehaviour
{
    public enum STYLE : byte
    {
        ROLLING = 0,
        POP,
        GACHA,
        GACHA_DETAIL,
    };
    public STYLE m_Style = STYLE.POP;

    public UISprite m_Banner = null;
    public UISprite m_Border = null;

    public UITexture m_BannerWWW = null;
    DB_GOVERNMENT_DATA m_NewsDB;
    int m_ImgIdx = 0;

    public bool IsDynamicBanner
    {
        get
        {
            return false;
        }
    }

    // ===== 顯示消息相關 Function

    public void SetData( DB_GOVERNMENT_DATA newsDB )
    {
        m_NewsDB = newsDB;
    }

    WWW SetBannerOneWWW(string url)
    {
        WWW top = null;
        // Any of these leads to the fallback: an empty URL, no downloader for the URL, a download
        // still running, or a download that failed.
        if (false == string.IsNullOrEmpty(url)
            && NewsBannerManager.Instance.TryGetDownloader(url, out top)
            && top.isDone && string.IsNullOrEmpty(top.error)
            )
        {
            m_BannerWWW.mainTexture = top.texture;
        }
        else
        {
            // top is null when the manager had no downloader for the URL.
            string sErr = (null == top) ? string.Empty : top.error;
            Logger.Instance.Warning("WWW img not ready -- [[{0}]]: {1}", url, sErr);

            m_Banner.gameObject.SetActive(true);
            m_BannerWWW.gameObject.SetActive(false);
            m_Border.gameObject.SetActive(false);
            return null;
        }
        return top;
    }

    public void SetBannerWWW(int imgIdx = 0)
    {
        m_ImgIdx = imgIdx;
    }

    void UpdateBannerWWW()
    {
        int iIndex = m_ImgIdx;

        // Without a news record there is nothing to show, and the default sprite stays.
        if (null == m_NewsDB)
            return;

        // Any open news list is told to lay out its entries again.
        if (NewsList.g_Instance) NewsList.g_Instance.repositionNow = true;
        if (NewsListPOP.g_Instance) NewsListPOP.g_Instance.repositionNow = true;

        string[] urls = m_NewsDB.PicUrls();
        // An index past the end falls back to the first picture, so with 3 URLs an index of 5 uses
        // URL 0.
        iIndex = (iIndex >= urls.Length) ? 0 : iIndex;
        string url = urls[iIndex];

        Logger.Instance.Notice(" NewsBanner Load www get [" + url + "]");
        WWW h = SetBannerOneWWW(url);
        if ( null == h )
            return;

        m_Banner.gameObject.SetActive(false);
        m_BannerWWW.gameObject.SetActive(true);

        switch(m_Style)
        {
            case STYLE.POP:
                // POP keeps the image's aspect ratio at a fixed width of 550. A 1100x400 texture
                // gives scale 0.5 and a size of 550x200.
                float padW = 550f; // 系統內定寬度
                float padH = h.texture.height;
                float scale = padW / h.texture.width;
                m_BannerWWW.transform.localScale = new Vector3(padW, padH * scale, 1);
                m_Border.gameObject.SetActive(false);
                break;

            case STYLE.ROLLING:
                // The other styles use fixed sizes whatever the image's aspect ratio.
                m_BannerWWW.transform.localScale = new Vector3(537, 101, 1);
                m_Border.gameObject.SetActive(false);
                break;

            case STYLE.GACHA:
                m_BannerWWW.transform.localScale = new Vector3(622, 282, 1);
                m_Border.gameObject.SetActive(false);
                break;

            case STYLE.GACHA_DETAIL:
                m_BannerWWW.transform.localScale = new Vector3(622, 536, 1);
                m_Border.gameObject.SetActive(false);
                break;
        }
    }

    // ===== Unity Flow Function

    void Start()
    {
        m_Border.SetActive(false);
        UpdateBannerWWW();
    }

	void OnDestroy()
	{
        // Passing true allows asset objects to be destroyed too.
        DestroyImmediate(m_BannerWWW.mainTexture, true);
        DestroyImmediate(m_BannerWWW.material, true);
	}
}
