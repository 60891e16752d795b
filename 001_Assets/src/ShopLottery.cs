/*
 * Runs one gacha shop window: it shows the draw buttons' prices, what the player can afford, the
 * rarity preview and the sale period, and it sends the purchase and info requests. SetData does
 * the setup: it picks the currency icon and text by payment type, then UpdateRemain fills
 * m_RemainCost and m_RemainCount, and ReadData posts a recommend request. HandleM2C_ShopRecommend
 * fills the preview slots and lays out the buttons from the reply data. The two Set...Gray methods
 * keep each button's tint in step with a bool flag, and the ten-draw button also has its click
 * handler swapped. Start hooks up the single-draw button and builds the banners, so SetData must
 * run before Start for the gacha images to appear.
 */
using UnityEngine;
using System;
using System.Linq;
using TELRELIN.Data;
using TELRELIN.Game.Client;
using GameData = TELRELIN.GameData;

public class ShopLottery : BaseWnd
{
    public const string POINT_ICON = "Icon0072";
    public const string MONEY_ICON = "Icon0001";
    public const string ONE_BOUT = "1bout";
    public const string TEN_BOUT = "10bout";
    public const string TEN_ADD_ONE_BOUT = "10and1bout";
    public const string BUBBLE_TAG = "bubbletag";


    public UISprite m_ShopItemIcon;
    public GameObject m_DrawButton;
    public UISprite m_TitleSprite;
    public UISprite m_IconSprite;
    public UILabel m_CostNumLabel;
    public GameObject m_DrawTenButton;
    public UISprite m_TenTitleSprite;
    public UISprite m_TenIconSprite;
    public UILabel m_TenCostNumLabel;
    public UISprite m_BubbleFrame;
    public UISprite m_BubbleTag;
    public GameObject m_SoldTimeObj;
    public UILabel m_SoldTimeNumber;
    public NodeItem[] m_ShopItem;
    public UISprite m_SDbgSprite;
    public TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA m_NewsGacha { get; private set; }
    public GameObject m_NodeGachaImagesOld;
    public GameObject m_NodeGachaImagesNew;
    public GameObject m_NewsBannerPrefab;
    public GameObject m_NodeGachaBanner;
    public GameObject m_NodeGachaImage;
    NewsBanner m_GachaBanner;
    NewsBanner m_GachaImage;

    bool DrawButtonGray = false;
    bool DrawTenButtonGray = false;

    TELRELIN.GameData._ITEM_ m_CostItem;
    /// <summary>
    /// String-table id for the currency name used in the confirm dialog when there is no cost item.
    /// </summary>
    uint m_Coinstr = 0;
    /// <summary>
    /// Number of single draws the current balance covers. The buttons are greyed from it: below 1
    /// greys both, and below 10 greys the ten-draw button.
    /// </summary>
    long m_RemainCount = 0;
    /// <summary>
    /// The player's current balance in the shop's currency. It is only shown in the confirm text.
    /// </summary>
    long m_RemainCost = 0;

    public TELRELIN.GameData._SHOP_ m_ShopData;

    /// <summary>
    /// Each case sets m_Coinstr and the icon sprites. The CostItem case hides the icons and keeps
    /// the item's data so its name can be used as the currency title. Only InGameMoney moves the
    /// icons; the point cases leave the prefab positions as they are.
    /// </summary>
    public void SetData(TELRELIN.GameData._SHOP_ data, TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA newsGacha)
    {
        m_ShopData = data;
        switch (m_ShopData.Paid)
        {
            case (TELRELIN.GameData.ShopPaid.InGameMoney):
                m_Coinstr = 5517;
                m_IconSprite.spriteName = MONEY_ICON;
                m_TenIconSprite.spriteName = MONEY_ICON;
                m_IconSprite.transform.localPosition = new Vector3(-50, -14, -4);
                m_TenIconSprite.transform.localPosition = new Vector3(-50, -14, -4);
                break;
            case (TELRELIN.GameData.ShopPaid.ShopPoint):
                m_Coinstr = 4810;
                m_IconSprite.spriteName = POINT_ICON;
                m_TenIconSprite.spriteName = POINT_ICON;
                break;
            case (TELRELIN.GameData.ShopPaid.ShopPointNotFreeOnly):
                m_Coinstr = 4840;
                m_IconSprite.spriteName = POINT_ICON;
                m_TenIconSprite.spriteName = POINT_ICON;
                break;
            case (TELRELIN.GameData.ShopPaid.CostItem):
                m_CostItem = TELRELIN.GameData._ITEM_.GetData(m_ShopData.CostItemId);
                m_IconSprite.SetActive(false);
                m_TenIconSprite.SetActive(false);
                break;
            default:
                TELRELIN.Logger.Instance.Error("Unknow paid type {0} of SetData", m_ShopData.Paid);
                break;
        }

        m_IconSprite.transform.localScale = new Vector3(30, 30, 0);
        m_TenIconSprite.transform.localScale = new Vector3(30, 30, 0);
        // UpdateRemain needs m_ShopData, so it must come after the assignment above.
        UpdateRemain();

        ReadData(newsGacha);
    }

    public void UpdateRemain()
    {
        var parameter = TELRELIN.Data.PlayerParams.Instance;
        // Price of one draw after discounts. The ten-draw label shows ten times this value, while
        // ClickTenDraw asks SumShopDiscountsPrice for the price of ten.
        var cost = TELRELIN.Data.PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData, 1);

        m_CostNumLabel.text = "x" + cost;
        m_TenCostNumLabel.text = "x" + cost * 10;
        switch (m_ShopData.Paid)
        {
            case (TELRELIN.GameData.ShopPaid.InGameMoney):
                m_RemainCost = parameter.m_lMoney;
                // A cost of zero skips the division and counts as one affordable draw. So a free
                // shop enables the single button but greys the ten button (1 < 10). Example: a
                // balance of 1250 at cost 100 gives 12, which enables both buttons; 950 gives 9,
                // which greys only the ten button.
                m_RemainCount = cost == 0 ? 1 : m_RemainCost / cost;
                m_CostNumLabel.transform.localPosition = new Vector3(-29, -15, -4);
                m_TenCostNumLabel.transform.localPosition = new Vector3(-29, -15, -4);
                break;
            case (TELRELIN.GameData.ShopPaid.ShopPoint):
                m_RemainCost = parameter.m_PointManager.GetTotalPoint();
                m_RemainCount = cost == 0 ? 1 : m_RemainCost / cost;
                break;
            case (TELRELIN.GameData.ShopPaid.ShopPointNotFreeOnly):
                m_RemainCost = parameter.m_PointManager.GetNotFreePoint();
                m_RemainCount = cost == 0 ? 1 : m_RemainCost / cost;
                break;
            case (TELRELIN.GameData.ShopPaid.CostItem):
                // Without a matching bag stack the balance is 0, so the count is 0 unless the cost
                // is 0.
                var Item = parameter.Items.BagItems.FirstOrDefault(i => i.ItemData.id == m_ShopData.CostItemId);
                var Count = Item == null ? 0 : Item.nCount;
                m_RemainCost = Count;
                m_RemainCount = cost == 0 ? 1 : Count / cost;
                break;
            default:
                TELRELIN.Logger.Instance.Error("Unknow paid type {0} of UpdateRemain", m_ShopData.Paid);
                break;
        }

        // Greying only changes state when the flag flips, so calling UpdateRemain again after each
        // purchase does not darken the buttons more.
        SetDrawButtonGray(m_RemainCount < 1);
        SetDrawTenButtonGray(m_RemainCount < 10);
    }

    public void ClickDraw(GameObject obj)
    {
        // The single-draw handler is never swapped, so the affordability check lives here. The
        // ten-draw button relies on its handler being swapped in SetDrawTenButtonGray instead.
        if (m_RemainCount < 1)
        {
            RemainNotEnough(obj);
            return;
        }

        // The buy packet is only sent if the player confirms the dialog.
        Func<bool> yesClicked = () =>
        {
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_BuyShopItem
            {
                uShopID = m_ShopData.id,
                BuyCount = 1
            });
            return true;
        };

        var title = m_CostItem == null ? GameData._STRING_.GetString(m_Coinstr) : m_CostItem.pName;
        var Count = TELRELIN.Data.PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData, 1);
        // The confirm text gets the discounted price, the currency name and the current balance.
        var msg = GameData._STRING_.Format(4834, Count, title, m_RemainCost);

        CommonAskWnd.CreateCommonYesNoWnd(
            GameData._STRING_.GetString(1017),
            msg,
            yesClicked);
    }

    public void ClickTenDraw(GameObject obj)
    {
        Func<bool> yesClicked = () =>
        {
            TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_BuyShopItem
            {
                uShopID = m_ShopData.id,
                BuyCount = 10
            });
            return true;
        };
        var title = m_CostItem == null ? GameData._STRING_.GetString(m_Coinstr) : m_CostItem.pName;
        // Here the price comes from SumShopDiscountsPrice for a count of 10, not from ten times
        // the single price.
        var Count = TELRELIN.Data.PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData, 10);
        var msg = GameData._STRING_.Format(4834, Count, title, m_RemainCost);


        CommonAskWnd.CreateCommonYesNoWnd(
            GameData._STRING_.GetString(1017),
            msg,
            yesClicked);
    }

    public void ClickShowInfo()
    {
        // Asks for the lottery's drop table. ShopLotteryInfo.SetData takes the
        // M2C_RequestLotteryInfo reply.
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_RequestLotteryInfo
            {
                uShopID = m_ShopData.id
            }
        );
    }

    public void SetDrawButtonGray(bool isSetGray)
    {
        if (isSetGray)
        {
            if (!DrawButtonGray)
            {
                foreach (UIWidget w in m_DrawButton.GetComponentsInChildren<UIWidget>(true))
                {
                    // Color.gray is (0.5, 0.5, 0.5, 1), and the (2, 2, 2, 1) multiply below undoes
                    // it. The flags make sure each tint is applied at most once per state change,
                    // so colours round-trip. The true argument includes inactive children.
                    w.color *= Color.gray;
                }
            }
            DrawButtonGray = true;
        }
        else
        {
            if (DrawButtonGray)
            {
                foreach (UIWidget w in m_DrawButton.GetComponentsInChildren<UIWidget>(true))
                {
                    w.color *= new Color(2, 2, 2, 1);
                }
            }
            DrawButtonGray = false;
        }
    }

    public void SetDrawTenButtonGray(bool isSetGray)
    {
        if (isSetGray)
        {
            if (!DrawTenButtonGray)
            {
                foreach (UIWidget w in m_DrawTenButton.GetComponentsInChildren<UIWidget>(true))
                {
                    w.color *= Color.gray;
                }
            }
            DrawTenButtonGray = true;
            // When greyed, a tap shows the shortfall dialog instead of the purchase confirm.
            UIEventListener.Get(m_DrawTenButton).onClick = RemainNotEnough;
        }
        else
        {
            if (DrawTenButtonGray)
            {
                foreach (UIWidget w in m_DrawTenButton.GetComponentsInChildren<UIWidget>(true))
                {
                    w.color *= new Color(2, 2, 2, 1);
                }
            }
            DrawTenButtonGray = false;
            UIEventListener.Get(m_DrawTenButton).onClick = ClickTenDraw;
        }
    }

    private void RemainNotEnough(GameObject obj)
    {
        switch (m_ShopData.Paid)
        {
            case (TELRELIN.GameData.ShopPaid.InGameMoney):
                CommonAskWnd.CreateCommonYesNoWnd(
                    GameData._STRING_.GetString(1017),
                    GameData._STRING_.GetString(4848));
                break;
            case (TELRELIN.GameData.ShopPaid.ShopPoint):

                // For point shops, choosing yes either opens the point purchase window or, when
                // PlayerParams.IsEnableIAB() returns false, shows an info dialog.
                Func<bool> yesClicked = () =>
                {
                    if (PlayerParams.Instance.IsEnableIAB())
                    {
                        BuyPointWnd.Create();
                    }
                    else
                    {
                        CommonAskWnd.CreateCommonAskWnd(
                     GameData._STRING_.GetString(1011),
                     GameData._STRING_.GetString(4833),
                     null,
                     null
                         , "CalraRio/Common/CommonAskWnd"
                    );
                    }
                    return true;
                };
                CommonAskWnd.CreateCommonYesNoWnd(
                    GameData._STRING_.GetString(1017),
                    GameData._STRING_.GetString(4849),
                    yesClicked);
                break;
            case (TELRELIN.GameData.ShopPaid.ShopPointNotFreeOnly):
                break;
            case (TELRELIN.GameData.ShopPaid.CostItem):
                CommonAskWnd.CreateCommonYesNoWnd(
                    GameData._STRING_.GetString(1017),
                    GameData._STRING_.GetString(4850));
                break;
            default:
                TELRELIN.Logger.Instance.Error("Unknow paid type {0} of RemainNotEnough", m_ShopData.Paid);
                break;
        }
    }

    void ReadData(TELRELIN.Network.Protocols.Structure.DB_GOVERNMENT_DATA newsGacha)
    {
        m_NewsGacha = newsGacha;

        // A tag value of 3 formats as "bubbletag03". Zero hides both the tag and its frame.
        if (m_NewsGacha.uBubbleTag > 0)
        {
            m_BubbleTag.spriteName = BUBBLE_TAG + m_NewsGacha.uBubbleTag.ToString("00");
        }
        else
        {
            m_BubbleFrame.SetActive(false);
            m_BubbleTag.SetActive(false);
        }

        DateTime StartTime = m_NewsGacha.lStartTime;
        DateTime EndTime = m_NewsGacha.lEndTime;

        // Days left until EndTime, measured against the server clock. The sale period label is
        // shown only when 60 days or fewer remain, and also once the end has passed, since
        // timeleft is then negative.
        double timeleft = (EndTime - TELRELIN.Data.PlayerParams.ServerTime).TotalDays;
        m_SoldTimeObj.SetActive(timeleft <= 60);

        string drawIdString = m_NewsGacha.content_short;
        // content_short must be a comma-separated list of unsigned integers. Otherwise
        // UInt32.Parse throws, and the date label below is never set.
        var ids = drawIdString.Split(',').Select((s) => UInt32.Parse(s)).ToArray();
        SendShopRecommend(ids);

        string ja_dot_year = GameData._STRING_.GetString(218);
        string ja_dot_month = GameData._STRING_.GetString(219);
        string ja_dot_day = GameData._STRING_.GetString(220);
        // Builds "Y<year>M<month>D<day> - ..." from the three string-table suffixes, with no zero
        // padding.
        m_SoldTimeNumber.text = string.Concat(string.Empty, StartTime.Year, ja_dot_year,
            StartTime.Month, ja_dot_month, StartTime.Day, ja_dot_day,
           " - ",
           EndTime.Year, ja_dot_year, EndTime.Month, ja_dot_month, EndTime.Day, ja_dot_day);
    }

    void SendShopRecommend(uint[] drawid)
    {
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_ShopRecommend
        {
            InfoShopID = m_ShopData.id,
            DrawId = drawid
        });
    }

    public void HandleM2C_ShopRecommend(TELRELIN.Network.Protocols.M2C_ShopRecommend data)
    {
        var atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main", false);
        // ElementAtOrDefault gives 0 once the ID list is shorter than the slot array, and a null
        // lookup leaves that slot untouched. ItemRank is indexed directly, so it must have an
        // entry for every slot that gets an item.
        for (int i = 0; i < m_ShopItem.Length; ++i)
        {
            var item = TELRELIN.GameData._ITEM_.GetData(data.ItemId.ElementAtOrDefault(i));
            if (item == null) continue;
            m_ShopItem[i].SetSprite(item);
            m_ShopItem[i].m_RankBorder.atlas = atlas;
            m_ShopItem[i].m_RankBorder.spriteName = ITEM.GetItemRankFrame(((byte)data.ItemRank[i]), 0);
            var dbitem = TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA.CreateItem(item, 0, (byte)data.ItemRank[i]);
            // dbitem is declared inside the loop, so each slot's click handler captures its own
            // item.
            UIEventListener.Get(m_ShopItem[i].gameObject).onClick = (x) => { ItemWndDetail.Create(dbitem); };
        }

        // Option 2 takes priority over option 1 for the ten-draw title. Example: options {0, 1, 0}
        // show TEN_BOUT and hide the single button further down. Options {1, 0, 0} hide the ten
        // button and move the single button down to -397.
        if (data.DeawOption[2] > 0)
        {
            m_TenTitleSprite.spriteName = TEN_ADD_ONE_BOUT;
            m_TenTitleSprite.transform.localScale = new Vector3(142, 48, 0);
        }
        else if (data.DeawOption[1] > 0)
        {
            m_TenTitleSprite.spriteName = TEN_BOUT;
            m_TenTitleSprite.transform.localScale = new Vector3(106, 48, 0);
        }
        else if (data.DeawOption[1] <= 0)
        {
            m_DrawButton.transform.localPosition = new Vector3(0, -397, 0);
            m_DrawTenButton.SetActive(false);
        }

        // When the single draw is unavailable but a ten-draw option exists, the ten button is
        // moved to where the single button would be.
        if (data.DeawOption[0] <= 0)
        {
            if (data.DeawOption[1] > 0 || data.DeawOption[2] > 0)
            {
                m_DrawTenButton.transform.localPosition = new Vector3(0, -402, 0);
                m_DrawButton.SetActive(false);
            }
        }
    }

    private void UpdateGachaImages()
    {
        // The two-image layout needs both banners (built by InitGachaBanner) and at least two
        // picture URLs: index 0 goes to the banner and index 1 to the detail image. Any other case
        // falls back to the shop's own atlas sprite.
        if (null != m_NewsGacha
            && null != m_GachaBanner
            && null != m_GachaImage
            && 1 < m_NewsGacha.PicUrls().Length)
        {
            m_GachaBanner.SetData(m_NewsGacha);
            m_GachaBanner.SetBannerWWW(0);
            m_GachaImage.SetData(m_NewsGacha);
            m_GachaImage.SetBannerWWW(1);
            m_NodeGachaImagesOld.SetActive(false);
            m_NodeGachaImagesNew.SetActive(true);
        }
        else
        {
            m_ShopItemIcon.atlas = DataLoadManager.Instance.LoadAtlas(m_ShopData.pAtlas, false);
            m_ShopItemIcon.spriteName = m_ShopData.pSprite;
            m_SDbgSprite.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/shop", false);
            // The frame sprite depends only on whether the shop sells for in-game money.
            m_SDbgSprite.spriteName = m_ShopData.Paid == (TELRELIN.GameData.ShopPaid.InGameMoney) ? "IconFrame0063" : "IconFrame0064";
            m_NodeGachaImagesOld.SetActive(true);
            m_NodeGachaImagesNew.SetActive(false);
        }
    }

    /// <summary>
    /// bnr is passed by ref so the field itself gets the new instance. Destroying the old one first
    /// stops repeat calls from stacking copies under the parent.
    /// </summary>
    private void InitGachaBannerOne(ref NewsBanner bnr, GameObject parent, NewsBanner.STYLE style)
    {
        if (null != bnr)
        {
            Destroy(bnr.gameObject);
        }
        bnr = m_NewsBannerPrefab.Duplicate().GetComponent<NewsBanner>();
        bnr.transform.parent = parent.transform;
        bnr.transform.localPosition = Vector3.zero;
        bnr.m_Style = style;
    }

    private void InitGachaBanner()
    {
        if (null == m_NewsGacha)
        {
            return;
        }
        InitGachaBannerOne(ref m_GachaBanner, m_NodeGachaBanner, NewsBanner.STYLE.GACHA);
        InitGachaBannerOne(ref m_GachaImage, m_NodeGachaImage, NewsBanner.STYLE.GACHA_DETAIL);
    }

    public void UpdateLottery(uint[] items, uint[] counts, byte[] ranks)
    {
        if (items.Length > 0 && counts.Length > 0)
        {
            var drawAnimator = StoneDrawAnime.Create();
            // More than ten returned items still charge and repeat as ten. Example: 11 items give
            // realCount 10, so "again" buys 10; 1 item gives 1.
            var realCount = (uint)(items.Length >= 10 ? 10 : items.Length);
            var price = TELRELIN.Data.PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData, realCount);
            drawAnimator.SetData(new StoneDrawAnime.Arguments
            {
                ItemIds = items,
                Ranks = ranks,
                PointDraw = m_ShopData.Paid != TELRELIN.GameData.ShopPaid.InGameMoney,
                SpecialFirstDraw = m_ShopData.id == 2012,
                Price = price,
                OnClickAgain = () =>
                {
                    TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_BuyShopItem
                    {
                        uShopID = m_ShopData.id,
                        BuyCount = realCount
                    });
                }
            });
            drawAnimator.SetActive(true);
        }
    }

    protected override void Start()
    {
        base.Start();

        UIEventListener.Get(m_DrawButton).onClick = (obj) => ClickDraw(obj);

        // Order matters: UpdateGachaImages only picks the new layout if the banners already exist.
        InitGachaBanner();
        UpdateGachaImages();
    }
}
