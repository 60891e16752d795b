/*
 * Drives the lottery shop window: the price and balance labels, the single and ten-draw buttons,
 * the recommended item slots and the gacha banners. Create keeps one instance. SetData picks the
 * currency by paid type, then calls UpdateRemain to count affordable draws and gray the buttons.
 * It then calls ReadData, which posts a recommend request whose reply is applied in
 * HandleM2C_ShopRecommend. Draw clicks confirm through a yes/no dialog before posting a buy
 * packet, and UpdateLottery plays the result animation. Start builds the banners, then chooses
 * between the banner layout and the plain shop icon.
 */
using UnityEngine;
using System.Linq;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Network.Protocols;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;
using TELRELIN.Game;

/// <summary>
/// iconimage商城物品背包ListObj
/// </summary>
public class ShopLotteryListObj : BaseWnd
{
    public const string POINT_ICON = "Icon0072";
    public const string MONEY_ICON = "Icon0001";
    public const string ONE_BOUT = "1bout";
    public const string TEN_BOUT = "10bout";
    public const string TEN_ADD_ONE_BOUT = "10and1bout";
    public const string BUBBLE_TAG = "bubbletag";
    /// <summary>
    /// Only one instance is kept in g_Instance. An existing one is destroyed before the prefab is
    /// loaded and placed at the origin of the main panel.
    /// </summary>
    public static ShopLotteryListObj Create()
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<ShopLotteryListObj>("CalraRio/ShopWnd/ShopLotteryListObj");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.transform.localPosition = Vector3.zero;
        g_Instance.ChangeNowWnd(false);

        return g_Instance;
    }
    public static ShopLotteryListObj g_Instance;

    public UISprite m_ShopItemIcon;//商品Icon
    public UILabel m_ShopItemPrice;//商品售價
    public UILabel m_CostTypeTitleLabel;//扣取物名稱
    public UILabel m_CostTypeRemainTitleLabel;//扣取物名稱
    public UILabel m_CostTypeRemainValueLabel;//扣取物剩餘數量
    public UILabel m_PurchaseRemainLabel;//可抽幾次
    public GameObject m_SeparateLine;//分隔線
    //抽一次物件
    public GameObject m_DrawButton;//單抽Button
    public UISprite m_TitleSprite;
    public UISprite m_IconSprite;//幣的圖片
    public UILabel m_CostNumLabel;//花了多少
    //抽十次物件
    public GameObject m_DrawTenButton;//十連抽Button
    public UISprite m_TenTitleSprite;
    public UISprite m_TenIconSprite;//幣的圖片
    public UILabel m_TenCostNumLabel;//花了多少
    //商品牌子
    public UISprite m_BubbleFrame;//表牌子
    public UISprite m_BubbleTag;//寫牌子
    //限定時間 && 期限
    public GameObject m_SoldTimeObj;
    public UILabel m_SoldTimeNumber;
    //說明用的 NodeItem
    public NodeItem[] m_ShopItem;

    public UISprite m_SDbgSprite;
    //Gacha Banner
    public GameObject m_NodeGachaImagesOld;
    public GameObject m_NodeGachaImagesNew;
    public GameObject m_NewsBannerPrefab = null;
    public GameObject m_NodeGachaBanner = null; //招待banner
    public GameObject m_NodeGachaImage = null; //scroll image

    NewsBanner m_GachaBanner = null;
    NewsBanner m_GachaImage = null;

    public DB_GOVERNMENT_DATA m_NewsGacha { get; private set; }

    /// <summary>
    /// Track whether each button's widgets are currently darkened, so that repeated graying or
    /// restoring multiplies the colors only once.
    /// </summary>
    bool DrawButtonGray = false;
    bool DrawTenButtonGray = false;

    /// <summary>
    /// Set only for the CostItem paid type. The draw confirmations use its name when it is present,
    /// and otherwise the string for m_Coinstr.
    /// </summary>
    _ITEM_ m_CostItem;
    uint m_Coinstr = 0;

    public _SHOP_ m_ShopData;

    public void SetData(_SHOP_ data, DB_GOVERNMENT_DATA newsGacha)
    {
        m_ShopData = data;
        // Price after discounts, shown in the price label. The per-draw and ten-draw cost labels
        // are filled in UpdateRemain.
        long SummedShopPrice = PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData);
        m_ShopItemPrice.text = SummedShopPrice.ToString();
        switch (m_ShopData.Paid)
        {
            case ShopPaid.InGameMoney:
                m_Coinstr = (uint)_STRING_Index.DMD;
                m_CostTypeTitleLabel.text = _STRING_.Format((uint)_STRING_Index.COST, _STRING_.GetString(m_Coinstr));
                m_CostTypeRemainTitleLabel.text = _STRING_.Format((uint)_STRING_Index.REMAIN, _STRING_.GetString(m_Coinstr));
                m_IconSprite.spriteName = MONEY_ICON;
                m_TenIconSprite.spriteName = MONEY_ICON;
                m_IconSprite.transform.localPosition = new Vector3(-53f, -11f, -4f);
                m_TenIconSprite.transform.localPosition = new Vector3(-53f, -11f, -4f);
                break;
            case ShopPaid.ShopPoint:
                m_Coinstr = (uint)_STRING_Index.SHOP_POINT;
                m_CostTypeTitleLabel.text = _STRING_.Format((uint)_STRING_Index.COST, _STRING_.GetString(m_Coinstr));
                m_CostTypeRemainTitleLabel.text = _STRING_.Format((uint)_STRING_Index.REMAIN, _STRING_.GetString(m_Coinstr));
                m_IconSprite.spriteName = POINT_ICON;
                m_TenIconSprite.spriteName = POINT_ICON;
                break;
            case ShopPaid.ShopPointNotFreeOnly:
                m_Coinstr = (uint)_STRING_Index.ARENA_COIN;
                m_CostTypeTitleLabel.text = _STRING_.Format((uint)_STRING_Index.COST, _STRING_.GetString(m_Coinstr));
                m_CostTypeRemainTitleLabel.text = _STRING_.Format((uint)_STRING_Index.REMAIN, _STRING_.GetString(m_Coinstr));
                m_IconSprite.spriteName = POINT_ICON;
                m_TenIconSprite.spriteName = POINT_ICON;
                break;
            // The currency here is an item, so both coin icons are hidden and the cost and remain
            // titles use the item's name.
            case ShopPaid.CostItem:
                m_CostItem = _ITEM_.GetData((uint)m_ShopData.CostItemId);
                m_CostTypeTitleLabel.text = _STRING_.Format((uint)_STRING_Index.COST, m_CostItem.pName);
                m_CostTypeRemainTitleLabel.text = _STRING_.Format((uint)_STRING_Index.REMAIN, m_CostItem.pName);
                m_IconSprite.SetActive(false);
                m_TenIconSprite.SetActive(false);
                break;
            default:
                TELRELIN.Logger.Instance.Error("Unknow paid type {0} of SetData",m_ShopData.Paid);
                break;
        }
        m_IconSprite.transform.localScale = new Vector3(30f, 30f, 0f);
        m_TenIconSprite.transform.localScale = new Vector3(30f, 30f, 0f);
        // UpdateRemain needs m_ShopData, which is set above. ReadData comes last and posts the
        // recommend request.
        UpdateRemain();
        ReadData(newsGacha);
    }

    /// <summary>
    /// Recomputes the balance for the paid type and how many single draws it covers. Example: a
    /// balance of 250 at 30 per draw gives 8, so the single button stays active and the ten button
    /// is grayed. A price of zero counts as one affordable draw, which avoids dividing by zero.
    /// </summary>
    public void UpdateRemain()
    {
        long count = 0;
        long remain = 0;
        PlayerParams param =  PlayerParams.Instance;
        long SummedShopPrice = PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData);
        m_CostNumLabel.text = "x" + SummedShopPrice;
        // The ten-draw label shows ten times the discounted single price.
        m_TenCostNumLabel.text = "x" + SummedShopPrice * 10;

        switch (m_ShopData.Paid)
        {
            case ShopPaid.InGameMoney:
                remain = param.m_lMoney;
                count = SummedShopPrice == 0 ? 1 : remain / SummedShopPrice;
                m_CostNumLabel.transform.localPosition = new Vector3(-31f, -11f, -4f);
                m_TenCostNumLabel.transform.localPosition = new Vector3(-31f,-11f,-4f);
                break;
            case ShopPaid.ShopPoint:
                remain = param.m_PointManager.GetTotalPoint();
                count = SummedShopPrice == 0 ? 1 : remain / SummedShopPrice;
                break;
            case ShopPaid.ShopPointNotFreeOnly:
                remain = param.m_PointManager.GetNotFreePoint();
                count = SummedShopPrice == 0 ? 1 : remain / SummedShopPrice;
                break;
            case ShopPaid.CostItem:
                //測試道具數量 是否不足
                DB_ITEM_DATA item = param.Items.BagItems.FirstOrDefault(i => i.ItemData.id == m_ShopData.CostItemId);
                int count2 = item == null ? 0 : item.nCount;
                remain = count2;
                count = SummedShopPrice == 0 ? 1 : count2 / SummedShopPrice;
                break;
            default:
                TELRELIN.Logger.Instance.Error("Unknow paid type {0} of UpdateRemain", m_ShopData.Paid);
                break;
        }

        m_PurchaseRemainLabel.text = count.ToString();
        m_CostTypeRemainValueLabel.text = remain.ToString();

        SetDrawButtonGray(count < 1);
        SetDrawTenButtonGray(count < 10);
    }

    /// <summary>
    /// Shows a yes/no dialog with the price, the currency name and the balance currently displayed.
    /// Only the yes callback posts the buy packet, for one draw.
    /// </summary>
    public void ClickDraw()
    {
        System.Func<bool> Callback =
            () =>
            {
                NetworkTask.PostPacket(new C2M_BuyShopItem() { uShopID = (uint)m_ShopData.id, BuyCount = 1 });
                return true;
            };
        string CoinType = m_CostItem == null ? _STRING_.GetString(m_Coinstr) : m_CostItem.pName;
        long SummedShopPrice = PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData,1);
        string msg = _STRING_.Format((uint)_STRING_Index.SHOP_DRAW_ONCE_YESNO, SummedShopPrice, CoinType, m_CostTypeRemainValueLabel.text);
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), msg, Callback);
    }

    /// <summary>
    /// Same flow as ClickDraw with a count of 10, priced through SumShopDiscountsPrice for ten
    /// draws.
    /// </summary>
    public void ClickTenDraw()
    {
        System.Func<bool> Callback =
            () =>
            {
                NetworkTask.PostPacket(new C2M_BuyShopItem() { uShopID = (uint)m_ShopData.id, BuyCount = 10});
                return true;
            };
        string CoinType = m_CostItem == null ? _STRING_.GetString(m_Coinstr) : m_CostItem.pName;
        long SummedShopPrice = PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData, 10);
        string msg = _STRING_.Format((uint)_STRING_Index.SHOP_DRAW_ONCE_YESNO, SummedShopPrice, CoinType, m_CostTypeRemainValueLabel.text);
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), msg, Callback);
    }

    /// <summary>
    /// Asks the server for the lottery contents of this shop entry.
    /// </summary>
    public void ClickShowInfo()
    {
        //發包 C2M_RequestLotteryInfo
        NetworkTask.PostPacket(new C2M_RequestLotteryInfo()
        {
            uShopID = (uint)m_ShopData.id,
        });
    }

    /// <summary>
    /// Graying multiplies every child widget color, inactive ones included, by Color.gray, which
    /// halves RGB. Restoring multiplies by 2, e.g. white (1,1,1) becomes (0.5,0.5,0.5) and then
    /// returns to (1,1,1). The flag makes each direction apply once. The collider toggle decides
    /// whether clicks reach the button.
    /// </summary>
    public void SetDrawButtonGray(bool isSetGray)
    {
        if (isSetGray)
        {
            // 先灰化再让button的连点无效(此程序顺序不可交换)
            if (!DrawButtonGray)
            {
                foreach (UIWidget comp in m_DrawButton.GetComponentsInChildren<UIWidget>(true))
                {
                    comp.color *= Color.gray;
                }
            }
            DrawButtonGray = true;
            m_DrawButton.GetComponent<Collider>().enabled = false;
        }
        else
        {
            // 先恢复颜色再开放button的连点(此程序顺序不可交换)
            if (DrawButtonGray)
            {
                foreach (UIWidget comp in m_DrawButton.GetComponentsInChildren<UIWidget>(true))
                {
                    comp.color *= new Color(2f, 2f, 2f, 1f);
                }
            }
            DrawButtonGray = false;
            m_DrawButton.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Mirrors SetDrawButtonGray for the ten-draw button, using its own flag.
    /// </summary>
    public void SetDrawTenButtonGray(bool isSetGray)
    {
        if (isSetGray)
        {
            // 先灰化再让button的连点无效(此程序顺序不可交换)
            if (!DrawTenButtonGray)
            {
                foreach (UIWidget comp in m_DrawTenButton.GetComponentsInChildren<UIWidget>(true))
                {
                    comp.color *= Color.gray;
                }
            }
            DrawTenButtonGray = true;
            m_DrawTenButton.GetComponent<Collider>().enabled = false;
        }
        else
        {
            // 先恢复颜色再开放button的连点(此程序顺序不可交换)
            if (DrawTenButtonGray)
            {
                foreach (UIWidget comp in m_DrawTenButton.GetComponentsInChildren<UIWidget>(true))
                {
                    comp.color *= new Color(2f, 2f, 2f, 1f);
                }
            }
            DrawTenButtonGray = false;
            m_DrawTenButton.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Applies the news entry for this gacha: the bubble tag, the sale-period indicator, the
    /// recommended draw ids and the sale date range text.
    /// </summary>
    void ReadData(DB_GOVERNMENT_DATA newsGacha)
    {
        m_NewsGacha = newsGacha;
        if (m_NewsGacha.uBubbleTag > 0)
        {
            // The tag number is padded to two digits, e.g. 3 gives "bubbletag03". A tag of 0 hides
            // both bubble sprites instead.
            m_BubbleTag.spriteName = BUBBLE_TAG + m_NewsGacha.uBubbleTag.ToString("00");
        }
        else
        {
            m_BubbleFrame.SetActive(false);
            m_BubbleTag.SetActive(false);
        }
        System.DateTime startTime = m_NewsGacha.lStartTime;
        System.DateTime endTime = m_NewsGacha.lEndTime;
        // The sale-period object is shown when the end time is 60 days or less from server time,
        // which includes an end time already passed.
        double days = ( endTime - PlayerParams.ServerTime).TotalDays;
        if (days <= 60)
        {
            m_SoldTimeObj.SetActive(true);
        }
        else
        {
            m_SoldTimeObj.SetActive(false);
        }

        // content_short holds comma-separated ids, e.g. "101,205" becomes {101, 205}. uint.Parse
        // throws on an empty or non-numeric entry.
        string drawid = m_NewsGacha.content_short;

        //以 id 不確定長度而寫的 code
        uint[] id = drawid.Split(',')
                          .Select(s => uint.Parse(s)).ToArray();

        SendShopRecommend(id);

        string year = _STRING_.GetString((uint)_STRING_Index.YEAR);
        string month = _STRING_.GetString((uint)_STRING_Index.MONTH);
        string day = _STRING_.GetString((uint)_STRING_Index.DAY);
        // Joins the plain numbers with the localized year, month and day strings, without zero
        // padding, for both the start and end dates.
        m_SoldTimeNumber.text = string.Empty + startTime.Year + year + startTime.Month + month + startTime.Day + day + " - " + endTime.Year + year + endTime.Month + month + endTime.Day + day;
    }

    void SendShopRecommend(uint[] drawid)
    {
        NetworkTask.PostPacket(new C2M_ShopRecommend()
        {
            InfoShopID = (uint)m_ShopData.id,
            DrawId = drawid
        });
    }

    /// <summary>
    /// Fills the recommended item slots from the reply and adapts the draw buttons to the draw
    /// options it offers.
    /// </summary>
    public void HandleM2C_ShopRecommend(M2C_ShopRecommend data)
    {
        //背景色變換
        UIAtlas atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        for (int i = 0; i < m_ShopItem.Length; i++)
        {
            // Slots past the end of the reply's id list get id 0 from ElementAtOrDefault. A slot
            // whose GetData result is null is left unchanged. ItemRank is indexed directly, so it
            // needs an entry for every slot that receives an item.
            _ITEM_ item = _ITEM_.GetData(data.ItemId.ElementAtOrDefault(i));
            if (item == null) continue;
            m_ShopItem[i].SetSprite(item);
            m_ShopItem[i].m_RankBorder.atlas = atlas;
            m_ShopItem[i].m_RankBorder.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame((byte)data.ItemRank[i]);
            // dbitem is declared inside the loop, so each click handler opens its own slot's item.
            DB_ITEM_DATA dbitem = DB_ITEM_DATA.CreateItem(item, 0, (byte)data.ItemRank[i]);
            UIEventListener.Get(m_ShopItem[i].gameObject).onClick =
                (GameObject x) =>
                {
                    ItemWndDetail.Create(dbitem);
                };
        }

        // Option 2 (ten plus one) takes precedence over option 1 (ten) for the ten-draw title. Its
        // wider sprite gets a width of 120 instead of 100.
        if (data.DeawOption[2] > 0)
        {
            m_TenTitleSprite.spriteName = TEN_ADD_ONE_BOUT;
            m_TenTitleSprite.transform.localScale = new Vector3(120f, 48f, 0f);
        }
        else if (data.DeawOption[1] > 0)
        {
            m_TenTitleSprite.spriteName = TEN_BOUT;
            m_TenTitleSprite.transform.localScale = new Vector3(100f, 48f, 0f);
        }
        else if (data.DeawOption[1] > 0) //100抽 但是未開放
        {
            m_DrawButton.transform.localPosition = new Vector3(0f, -478f, 0f);
            m_DrawTenButton.SetActive(false);
        }

        // When there is no single-draw option but a ten-draw option exists, the single button is
        // hidden and the ten button moves to y = -478.
        if (data.DeawOption[0] <= 0)
        {
            if (data.DeawOption[1] > 0 || data.DeawOption[2] > 0)
            {
                m_DrawTenButton.transform.localPosition = new Vector3(0f, -478f, 0f);
                m_DrawButton.SetActive(false);
            }
        }
    }

    #region Button Actions

    void OnBtnExit()
    {
        OnClickExit();
    }
    void OnBtnBack()
    {
        BackToPreWnd();
    }

    /// <summary>
    /// The new layout needs both banner objects and at least two picture URLs. The first URL goes
    /// to the banner and the second to the scroll image. Otherwise the shop's own icon is shown,
    /// with a frame chosen by paid type.
    /// </summary>
    void UpdateGachaImages()
    {
        if (m_NewsGacha != null && null != m_GachaBanner && null != m_GachaImage && 1 < m_NewsGacha.PicUrls().Length)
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
            m_ShopItemIcon.atlas = DataLoadManager.Instance.LoadAtlas(m_ShopData.pAtlas);
            m_ShopItemIcon.spriteName = m_ShopData.pSprite;
            m_SDbgSprite.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/shop");
            m_SDbgSprite.spriteName = (m_ShopData.Paid == ShopPaid.InGameMoney) ? "IconFrame0063" : "IconFrame0064";

            m_NodeGachaImagesOld.SetActive(true);
            m_NodeGachaImagesNew.SetActive(false);
        }
    }
    /// <summary>
    /// bnr is passed by ref, so the caller's field is replaced. Any previous banner is destroyed
    /// first, so calling this again does not stack copies.
    /// </summary>
    void InitGachaBannerOne(ref NewsBanner bnr, GameObject parent, NewsBanner.STYLE style)
    {
        if (bnr != null)
            Object.Destroy(bnr.gameObject);
        bnr = m_NewsBannerPrefab.Duplicate(false).GetComponent<NewsBanner>();
        bnr.transform.parent = parent.transform;
        bnr.transform.localPosition = Vector3.zero;
        bnr.m_Style = style;
    }
    void InitGachaBanner()
    {
        // Without news data no banners are built, and UpdateGachaImages then falls back to the
        // plain icon.
        if (m_NewsGacha == null) return;
        InitGachaBannerOne(ref m_GachaBanner, m_NodeGachaBanner, NewsBanner.STYLE.GACHA);
        InitGachaBannerOne(ref m_GachaImage, m_NodeGachaImage, NewsBanner.STYLE.GACHA_DETAIL);
    }

    /// <summary>
    /// Plays the draw result when the server returns at least one item and one count. The draw
    /// count is capped at 10, e.g. 11 returned items still price and replay as 10 draws. The again
    /// button reposts a buy for that same count.
    /// </summary>
    public void UpdateLottery(uint[] items,uint[] counts,byte[] ranks)
    {
        if (items.Length > 0 && counts.Length > 0)
        {
            StoneDrawAnime anime = StoneDrawAnime.Create();
            uint number = (uint)(items.Length >= 10 ? 10 : items.Length);
            long SummedShopPrice = PlayerParams.Instance.SumShopDiscountsPrice(m_ShopData, number);
            // Any paid type other than in-game money counts as a point draw.
            anime.SetData(new StoneDrawAnime.Arguments()
            {
                ItemIds = items,
                Ranks = ranks,
                PointDraw = ( m_ShopData.Paid != ShopPaid.InGameMoney ),
                SpecialFirstDraw = ( m_ShopData.id == 2012 ), //含決鬥點數 第一次不能吐劍
                Price = SummedShopPrice,
                OnClickAgain = ( () => { NetworkTask.PostPacket(new C2M_BuyShopItem() { uShopID = (uint)m_ShopData.id, BuyCount = number }); } )
            });
            anime.SetActive(true);
        }
    }
    #endregion

    protected override void Start()
    {
        base.Start();
        // Banners are built before UpdateGachaImages, which takes the banner layout only when they
        // exist. Both steps read m_NewsGacha, so SetData has to run before Start.
        InitGachaBanner();
        UpdateGachaImages();
    }
}
