/*
 * Shows one pool-draw group and handles its draw and clear-record requests. Create keeps a single
 * instance in Instance, destroying any earlier one. SetData stores the group and its news data,
 * then fills the price and currency labels, the remaining-draw count and the recommended-item
 * slots. Clicks post C2M_PoolDraw or C2M_ClearPoolDrawRecord after a yes/no dialog. The two
 * ShowResult overloads take the replies, refresh the same labels and play StoneDrawAnime after a
 * successful draw. PoolDrawData and m_NewsGacha are read by most methods, so SetData must run
 * before any click or result arrives.
 */
using System;
using System.Linq;
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.ItemSystem;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Utilities;

public class PoolDrawWnd : BaseWnd
{
    public static PoolDrawWnd Instance;
    public UILabel m_ShopItemPrice;
    public UILabel m_CostTypeTitleLabel;
    public UILabel m_CostTypeRemainTitleLabel;
    public UILabel m_CostTypeRemainValueLabel;
    public UILabel m_PurchaseRemainLabel;
    public GameObject m_SeparateLine;
    public GameObject m_DrawButton;
    public GameObject m_SoldTimeObj;
    public UILabel m_SoldTimeNumber;
    public NodeItem[] m_ShopItem;
    public UISprite m_SDbgSprite;
    public UILabel[] m_ItemCounts;
    public UILabel m_TotalCount;
    public UILabel m_CostNumLabel;
    /// <summary>
    /// Set by ReadData. Its dates drive the sale-period label, content_short lists the recommended
    /// item ids, and PicUrls feeds the banners.
    /// </summary>
    public DB_GOVERNMENT_DATA m_NewsGacha         { get; private set; }                 // 祈願資訊

    public GameObject   m_NodeGachaImagesOld            = null;                             // 新舊畫廊 + 祈願
    public GameObject   m_NodeGachaImagesNew            = null;
    public GameObject   m_NewsBannerPrefab              = null;
    public GameObject   m_NodeGachaBanner               = null;
    public GameObject   m_NodeGachaImage                = null;                             // keyword: [204923]

    private WindowTitle Title;
    
    private NewsBanner m_GachaBanner = null;
    private NewsBanner m_GachaImage = null;
    /// <summary>
    /// Records whether the draw button's colors are currently darkened, so SetDrawButtonGray
    /// darkens or restores them only once per state change.
    /// </summary>
    private bool DrawButtonGray = false;
    private bool DrawTenButtonGray = false;
    /// <summary>
    /// String-table id for the currency name, used in the cost labels and the confirmation message.
    /// </summary>
    private uint m_Coinstr;
    private DB_POOL_DRAW_GROUP PoolDrawData;

    protected override void Start()
    {
        base.Start();
        
        Title = WindowTitle.Create(this, _STRING_.GetString(4801));

        
        // InitGachaBanner must run first, because UpdateGachaImages uses the new banners only if
        // both exist. Both methods depend on m_NewsGacha, so the new layout appears only if
        // SetData ran before Start.
        InitGachaBanner();
        UpdateGachaImages();

        Title.OnClickBack += BackToPreWnd;
    }

    public static PoolDrawWnd Create()
    {
        // Only one window is kept. A second Create destroys the earlier window's GameObject and
        // replaces Instance.
        if (Instance != null) Destroy(Instance.gameObject);
        Instance = DataLoadManager.Instance.LoadUI<PoolDrawWnd>(@"CalraRio/DrawWnd/PoolDrawWnd");
        Instance.transform.parent = MainPanel.Instance.Main;
        Instance.transform.localPosition = Vector3.zero;
        Instance.ChangeNowWnd(false);
        return Instance;
    }

    public void SetData(DB_POOL_DRAW_GROUP data, DB_GOVERNMENT_DATA newsGacha)
    {
        PoolDrawData = data;

        string strPrice = PoolDrawData.Price.ToString();
        m_ShopItemPrice.text = strPrice;
        m_CostNumLabel.text = "x" + strPrice;

        // 貨幣種類
        m_Coinstr = 4810;
        m_CostTypeTitleLabel.text = _STRING_.Format(4817, _STRING_.GetString(m_Coinstr));
        m_CostTypeRemainTitleLabel.text = _STRING_.Format(4818, _STRING_.GetString(m_Coinstr));

        // UpdateRemain reads PoolDrawData, so it has to follow the assignment above. ReadData then
        // fills the dates and the item slots.
        UpdateRemain();
        ReadData(newsGacha);
    }

    public void UpdateRemain()
    {
        var playerPrams = PlayerParams.Instance;
        var pointMgr = playerPrams.m_PointManager;

        // 購買次數
        var valueRemain = (int)pointMgr.GetTotalPoint();
        // Integer division: for example, 250 points at price 100 gives 2. A price of 0 shows 1, so
        // the button is not grayed.
        var buyRemain = (int)(PoolDrawData.Price == 0 ? 1 : valueRemain / PoolDrawData.Price);
        m_PurchaseRemainLabel.text = buyRemain.ToString();

        // 擁有貨幣
        m_CostTypeRemainValueLabel.text = valueRemain.ToString();
        
        // 按鈕灰化
        SetDrawButtonGray(buyRemain < 1);
    }

    private void SendDraw()
    {
        // Changes no local state. The labels are only refreshed when a M2C_PoolDraw is passed to
        // ShowResult.
        NetworkTask.PostPacket(new C2M_PoolDraw { Id = PoolDrawData.Id });
    }

    public void ClickDraw(GameObject obj)
    {
        Func<bool> dFunc = () =>
        {
            SendDraw();
            return true;
        };

        var item1Str = _STRING_.GetString(m_Coinstr);
        // The held amount is read back from the label text that UpdateRemain last wrote, not from
        // the point manager.
        var messageStr = _STRING_.Format(4834, new object[] { PoolDrawData.Price, item1Str, m_CostTypeRemainValueLabel.text });
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), messageStr, dFunc, null);
    }

    public void ClickClearRecord()
    {
        Func<bool> dFunc = () =>
        {
            NetworkTask.PostPacket(new C2M_ClearPoolDrawRecord { Id = PoolDrawData.Id });
            return true;
        };

        var msg = _STRING_.GetString(4845);
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), msg, dFunc, null);
    }

    public void SetDrawButtonGray(bool isSetGray)
    {
        // Graying multiplies each widget color by gray (0.5) and restoring multiplies it by 2, so
        // white goes 1 to 0.5 and back to 1. The flag stops repeated calls from compounding. The
        // click handler is reassigned on every call.
        if (isSetGray)
        {
            if (!DrawButtonGray)
            {
                foreach (var widget in m_DrawButton.GetComponentsInChildren<UIWidget>(true))
                {
                    widget.color *= Color.gray;
                }
            }
            DrawButtonGray = true;
            UIEventListener.Get(m_DrawButton).onClick = RemainNotEnough;
        }
        else
        {
            if (DrawButtonGray)
            {
                foreach (var widget in m_DrawButton.GetComponentsInChildren<UIWidget>(true))
                {
                    widget.color *= new Color(2,2,2,1);
                }
            }
            DrawButtonGray = false;
            UIEventListener.Get(m_DrawButton).onClick = ClickDraw;
        }
    }

    private void ReadData(DB_GOVERNMENT_DATA newsGacha)
    {
        m_NewsGacha = newsGacha;

        var startTime = m_NewsGacha.lStartTime;
        var endTime = m_NewsGacha.lEndTime;

        // TimeSpan from server time to the end time. The sale-period panel shows when 60 days or
        // fewer remain, including after the end, when the span is negative.
        var remainTime = (endTime - PlayerParams.ServerTime);

        m_SoldTimeObj.SetActive(remainTime.TotalDays <= 60);
        SetRecommend();

        // 時間顯示
        var title_Y = _STRING_.GetString(218); // 年
        var title_M = _STRING_.GetString(219); // 月
        var title_D = _STRING_.GetString(220); // 日
        // Builds the start and end dates with localized year, month and day suffixes, joined by "
        // - ".
        m_SoldTimeNumber.text = string.Empty +
            startTime.Year + title_Y + startTime.Month + title_M + startTime.Day + title_D +
            " - " +
            endTime.Year + title_Y + endTime.Month + title_M + endTime.Day + title_D;
    }

    private void SetRecommend()
    {
        // content_short is a comma-separated list of item ids. Any entry that is not an unsigned
        // integer makes uint.Parse throw.
        var tmpArray = m_NewsGacha.content_short.Split(',');
        var rankArray = tmpArray.Select(s => uint.Parse(s)).ToArray();
        
        var drawManager = PlayerParams.Instance.PoolDraws;
        var record = drawManager.GetRecord(PoolDrawData.Id);

        var atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");
        
        for (var i = 0; i < m_ShopItem.Length; i++)
        {
            // Slots beyond the parsed list get id 0. Any slot whose item or settings are missing
            // is logged and skipped, and it keeps whatever it showed before.
            var itemId = rankArray.ElementAtOrDefault(i);
            var item = _ITEM_.GetData(itemId);
            if (item == null)
            {
                TELRELIN.Logger.Instance.Warning("Find pool draw item of {0} is empty.", new km<uint, uint>(PoolDrawData.Id, itemId));
                continue;
            }

            var settings = PoolDrawData.Settings.Where(s => s.ItemId == item.id).ToArray();
            if (settings.Length == 0)
            {
                TELRELIN.Logger.Instance.Warning("Find pool draw setting of {0} is empty.", new km<uint, uint>(PoolDrawData.Id, item.id));
                continue;
            }
            // Several settings can share an item id, and the highest itemRank wins. On a tie the
            // later one is kept, so ranks 2, 5, 5 pick the last entry.
            var setting = settings.Aggregate( (x,y) => x.itemRank > y.itemRank ? x : y );

            m_ShopItem[i].SetSprite(item);
            m_ShopItem[i].m_RankBorder.atlas = atlas;
            m_ShopItem[i].m_RankBorder.spriteName = TELRELIN.Game.Client.ITEM.GetItemRankFrame(setting.itemRank);

            // Shows "collected/Count" for the chosen setting's slot, with 0 collected when the
            // player has no record.
            var collectedCount = record == null ? 0 : record.GetSlotCollectedCount(setting.Slot);
            m_ItemCounts[i].text = string.Format("{0}/{1}", collectedCount, setting.Count);

            // Declared inside the loop, so each slot's click handler captures its own item.
            var dbitem = DB_ITEM_DATA.CreateItem(item, 0, setting.itemRank);
            UIEventListener.Get(m_ShopItem[i].gameObject).onClick = x => ItemWndDetail.Create(dbitem);
        }

        // The number of collected slots over the sum of Count across all settings. For example,
        // counts 1, 2 and 3 give a total of 6.
        var doneCount = record == null ? 0 : record.CollectedSlots.Length;
        var totalCount = PoolDrawData.Settings.Sum(s => s.Count);
        m_TotalCount.text = _STRING_.GetString(4844)+string.Format("{0}/{1}", doneCount, totalCount);
    }

    private void OnBtnExit()
    {
        OnClickExit();
    }

    private void OnBtnBack()
    {
        BackToPreWnd();
    }

    private void UpdateGachaImages()
    {
        // The new layout needs news data, both banners and at least two picture URLs: URL 0 for
        // the banner and URL 1 for the detail image. Anything less falls back to the static shop
        // sprite.
        if (null != m_NewsGacha
        &&  null != m_GachaBanner  && null != m_GachaImage                      // NOTE [5.5.0][keyword: 204923]
        &&  1 < m_NewsGacha.PicUrls().Length 
        )
        {
            // NOTE [5.5.0][keyword: 204923]
            m_GachaBanner.SetData(m_NewsGacha);
            m_GachaBanner.SetBannerWWW(0);
            m_GachaImage.SetData(m_NewsGacha);
            m_GachaImage.SetBannerWWW(1);
            m_NodeGachaImagesOld.SetActive(false);
            m_NodeGachaImagesNew.SetActive(true);
        }
        else
        {
            // 舊祈願圖片 - v5.5.0 調為預設
            m_SDbgSprite.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/shop");
            m_SDbgSprite.spriteName = "IconFrame0064";
            // NOTE [5.5.0][keyword: 204923]
            m_NodeGachaImagesOld.SetActive(true);
            m_NodeGachaImagesNew.SetActive(false);
        }
    }

    /// <summary>
    /// Passed by ref so the caller's field receives the new banner. Any existing banner is
    /// destroyed first so that re-initializing leaves no duplicate.
    /// </summary>
    private void InitGachaBannerOne(ref NewsBanner banner, GameObject parent, NewsBanner.STYLE style)
    {
        if ( null != banner )
        {
            UnityEngine.Object.Destroy(banner.gameObject);
        }
        banner = m_NewsBannerPrefab.Duplicate(false).GetComponent<NewsBanner>();
        banner.transform.parent = parent.transform;
        banner.transform.localPosition = Vector3.zero;
        banner.m_Style = style;
    }

    private void InitGachaBanner()
    {
        if (null == m_NewsGacha)
        {
            return;
        }

        // NOTE [5.5.0][keyword: 204923]
        InitGachaBannerOne(ref m_GachaBanner, m_NodeGachaBanner, NewsBanner.STYLE.GACHA);
        InitGachaBannerOne(ref m_GachaImage, m_NodeGachaImage, NewsBanner.STYLE.GACHA_DETAIL);
    }

    public void ShowResult(M2C_ClearPoolDrawRecord response)
    {
        string msg;

        // Success refreshes the labels and returns without an alert. Timeout and NoRecord show a
        // message, and any other value throws.
        switch (response.Result)
        {
            case ClearPoolDrawRecordResult.Timeout:
                msg = _STRING_.GetString(4846);
                break;
            case ClearPoolDrawRecordResult.NoRecord:
                msg = _STRING_.GetString(4838);
                break;
            case ClearPoolDrawRecordResult.Success:
                UpdateRemain();
                // Re-running ReadData with the stored news data refreshes the collected counts
                // through SetRecommend.
                ReadData(m_NewsGacha);
                return;
            default:
                throw new NotSupportedException(string.Format("Unknow fail result: {0}", response.Result));
        }

        CommonAskWnd.Alert(msg, string.Empty);
    }

    /// <summary>
    /// Click handler while the button is grayed. On confirmation it opens point purchase when
    /// in-app billing is enabled, and otherwise shows an information dialog.
    /// </summary>
    private void RemainNotEnough(GameObject obj)
    {
        Func<bool> nFunc = () =>
        {
            if (PlayerParams.Instance.IsEnableIAB())
            {
                BuyPointWnd.Create();
            }
            else
            {
                CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4833), null, null, @"CalraRio/Common/CommonAskWnd");
            }
            return true;
        };
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), _STRING_.GetString(4849), nFunc, null);
    }

    public void ShowResult(M2C_PoolDraw response)
    {
        // Maps failure codes to messages. Success has no case and would throw, so fn is called
        // only for failures or with NoItemData.
        Func<PoolDrawResult, string> fn = result =>
        {
            switch (result)
            {
                case PoolDrawResult.NoItemData:
                    return _STRING_.GetString(264);
                case PoolDrawResult.AllSlotAlreadyCollected:
                    return _STRING_.GetString(4838);
                case PoolDrawResult.PointNotEnough:
                    return _STRING_.GetString(306);
                case PoolDrawResult.Timeout:
                    return _STRING_.GetString(4847);
                case PoolDrawResult.NoData:
                    return _STRING_.GetString(4829);
            }
            throw new NotSupportedException(string.Format("Unknow fail result: {0}", result));
        };

        if (response.Result != PoolDrawResult.Success)
        {
            CommonAskWnd.Alert(fn(response.Result), string.Empty);
            return;
        }

        // The drawn item is found by the record's group id and then by GotSlot. A null at either
        // step reports NoItemData.
        var group = PlayerParams.Instance.PoolDraws.GetSetting(response.Record.GroupId);
        if (group == null)
        {
            CommonAskWnd.Alert(fn(PoolDrawResult.NoItemData), string.Empty);
            return;
        }
        var setting = group[response.GotSlot];
        if (setting == null)
        {
            CommonAskWnd.Alert(fn(PoolDrawResult.NoItemData), string.Empty);
            return;
        }

        // Refreshes the counts before the animation opens, so the window is already current when
        // the animation closes.
        UpdateRemain();
        ReadData(m_NewsGacha);

        var drawWnd = StoneDrawAnime.Create();
        drawWnd.SetData(new StoneDrawAnime.Arguments
        {
            ItemIds = new [] { setting.ItemId },
            Ranks = new [] { setting.itemRank },
            PointDraw = true,
            SpecialFirstDraw = false,
            Price = (int)PoolDrawData.Price,
            OnClickAgain = SendDraw,
        });
        drawWnd.SetActive(true);
    }
}
