/*
 * Shows one pool-draw entry in the shop list. SetData stores the draw group and news entry, sets
 * the title (falling back to a generic gacha title), the point coin icon and the sale-period
 * indicator. Clicking the entry opens PoolDrawWnd with the same data and destroys this entry.
 */
using UnityEngine;
using TELRELIN.NetworkTasks;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Data;

/// <summary>
/// 商城神魂福袋共用ListObj
/// </summary>
public class ShopPoolDrawListObj : ShopDrawListObjBase
{
    public DB_POOL_DRAW_GROUP m_DrawData;

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(this.gameObject).onClick += this.OnClickOpen;
    }

    public void SetData(DB_POOL_DRAW_GROUP drawData, DB_GOVERNMENT_DATA newsGacha)
    {
        m_DrawData = drawData;
        m_NewsGacha = newsGacha;


        m_TitleLabel.text = m_NewsGacha == null || string.IsNullOrEmpty(m_NewsGacha.title) ?
                            _STRING_.GetString((uint)_STRING_Index.GACHA_TITLE) : m_NewsGacha.title;

        m_CoinSprite.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        m_CoinSprite.spriteName = "Icon0072";

        // Without news data the remaining days count as infinite, so the sale-period object stays
        // hidden. With news data it shows within 60 days of the end time.
        double days = newsGacha != null ? ((newsGacha.lEndTime) - PlayerParams.ServerTime).TotalDays : double.MaxValue;
        if (days <= 60)
        {
            m_SellTimeObj.SetActive(true);
        }
        else
        {
            m_SellTimeObj.SetActive(false);
        }
    }

    /// <summary>
    /// Swaps the icon node for the banner node when a banner exists and the news has at least one
    /// picture URL. Otherwise both nodes keep their current state.
    /// </summary>
    protected override void UpdateGachaImage()
    {
        if (null != m_GachaBanner && m_NewsGacha != null && m_NewsGacha.PicUrls().Length > 0)
        {
            m_GachaBanner.SetData(m_NewsGacha);
            m_GachaBanner.SetBannerWWW(0);

            m_NodeGachaIcon.SetActive(false);
            m_NodeGachaBanner.SetActive(true);
        }
    }

    void OnClickOpen(GameObject go)
    {
        // Ignores clicks until SetData has supplied draw data.
        if (m_DrawData == null) return;
        PoolDrawWnd.Create().SetData(m_DrawData, m_NewsGacha);
        Destroy(this.gameObject);
    }
}
