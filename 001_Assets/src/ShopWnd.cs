/*
 * Builds and runs a shop window with two tabs: a sideways-paging carousel of time-limited lottery
 * entries, and a list of extra shop entries. The static Create loads the prefab, parents it under
 * the main panel and calls InitData, which calls SwapShopPage to build the selected tab. The
 * lottery tab reads the gacha list from PlayerParams and builds one cell per in-time entry, either
 * a pool-draw cell or a shop-lottery cell. It records the shown entries in m_OnShowGachas. Each
 * frame, Update checks whether a shown entry has ended or a hidden one has started, and flags the
 * timer made in Start, whose callback rebuilds the carousel. Dragging, releasing, the arrow
 * buttons and the page dots all move the grid to a cell and keep m_LotteryPageIndex and the dot
 * sprites in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;

public class ShopWnd : BaseWnd
{
    #region

    /// <summary>
    /// 檢查時間 (抽獎)
    /// </summary>
    private const float CHECK_DURATION_GACHA = 1f;

    /// <summary>
    /// Sprite names that SwapPagePointSprite gives to the dot of the current cell (on) and to every
    /// other dot (off).
    /// </summary>
    private const string PAGE_ON = "page_on";
    private const string PAGE_OFF = "page_off";

    /// <summary>
    /// 特殊首抽的圖片編號
    /// </summary>
    private const uint SP_FIRST_DRAW_PIC_ID = 2012;

    /// <summary>
    /// Hides the base class's static instance. Create destroys whatever this field holds before it
    /// loads a new window, so the field refers to at most one window.
    /// </summary>
    public new static ShopWnd g_Instance;

    #endregion

    /// <summary>
    /// 大頁籤按鈕
    /// </summary>
    public GameObject[] m_BigTabs;

    /// <summary>
    /// 大頁籤圖片
    /// </summary>
    public UISprite[] m_BigTabBGs;

    /// <summary>
    /// 大頁籤文字
    /// </summary>
    public UILabel[] m_BigTabLabels;

    public GameObject m_ShopLotteryPrototype;

    public GameObject m_ShopListObjPrototype;

    public GameObject m_ShopPoolDrawWndPrototype;

    public UIGrid m_ShopLotteryGrid;

    public UIGrid m_ShopExtendGrid;

    public UIGrid m_LotteryPagePointGrid;

    public GameObject m_LotteryArea;

    public GameObject m_ExtendArea;

    public GameObject m_ExitBtn;

    public GameObject m_ButtonBack;

    public GameObject m_LeftBtn;

    public GameObject m_RightBtn;

    public GameObject m_PagePoint;

    public Color m_TextColor;

    /// <summary>
    /// Chooses which tab SwapShopPage builds. It starts at Lottery, so the first InitData shows the
    /// carousel.
    /// </summary>
    [HideInInspector] public _SHOP_.Page m_ShopPage = _SHOP_.Page.Lottery;

    /// <summary>
    /// Holds a whole cell index even though its type is float. SwapPagePointSprite casts it to int
    /// to pick the lit dot.
    /// </summary>
    [HideInInspector] public float m_LotteryPageIndex;

    /// <summary>
    /// 額外活動商店緩存
    /// </summary>
    private readonly List<_SHOP_> m_ExpandPageShops = new List<_SHOP_>();

    /// <summary>
    /// 有效的活動商店緩存
    /// </summary>
    private readonly List<_SHOP_> m_InTimeActiveExpandShops = new List<_SHOP_>();

    /// <summary>
    /// 天望商店 (限時活動)
    /// </summary>
    private SortedList<int, DB_GOVERNMENT_DATA> m_ActGachaList = new SortedList<int, DB_GOVERNMENT_DATA>();

    /// <summary>
    /// 顯示中的抽獎商店
    /// </summary>
    private readonly HashSet<DB_GOVERNMENT_DATA> m_OnShowGachas = new HashSet<DB_GOVERNMENT_DATA>();

    /// <summary>
    /// 抽獎商品的緩存
    /// </summary>
	public List<GameObject> m_LotteryObject = new List<GameObject>();

    /// <summary>
    /// Holds one dot per carousel cell, in cell order. OnClickMobileLotteryObject finds a clicked
    /// dot's index here and uses it as the target cell.
    /// </summary>
    private List<GameObject> m_PagePointList = new List<GameObject>();

    /// <summary>
    /// Stays null until Start runs, which is why Update checks it before setting NeedUpdate.
    /// </summary>
    private UIEventTimer m_TimerUpdateGachaList;

    /// <summary>
    /// The back button gets its handler with +=, so every call to InitData adds another handler. If
    /// the main menu is already visible, back returns home; otherwise the menu is switched on and
    /// back closes the shop. The arrow handlers use =, so they replace any earlier handler.
    /// </summary>
    public void InitData()
    {
        SwapShopPage();
        if (MainScreenControll.g_Instance.m_MainMenu.activeSelf)
        {
            UIEventListener.Get(m_ButtonBack).onClick += (go) => ClickBackButton();
        }
        else
        {
            MainScreenControll.g_Instance.m_MainMenu.SetActive(true);
            UIEventListener.Get(m_ButtonBack).onClick += (go) => ClickCloseButton();
        }
        UIEventListener.Get(m_LeftBtn).onClick = OnClickMobileLotteryObject;
        UIEventListener.Get(m_RightBtn).onClick = OnClickMobileLotteryObject;
    }

    /// <summary>
    /// 切換商店分頁
    /// </summary>
    public void ClickShopBtn(GameObject obj)
    {
        var temp = m_ShopPage;
        // Tabs are matched by world position, not by reference. A click on an object at neither
        // tab's position leaves the page unchanged, and the page is rebuilt only when the tab
        // actually changes.
        if (m_BigTabs[0].transform.position == obj.transform.position)
        {
            m_ShopPage = _SHOP_.Page.Lottery;
        }
        if (m_BigTabs[1].transform.position == obj.transform.position)
        {
            m_ShopPage = _SHOP_.Page.Expand;
        }
        if (temp != m_ShopPage)
        {
            SwapShopPage();
        }
    }

    /// <summary>
    /// 開啟商業法規的url
    /// </summary>
    public void ClickCommercialLaw()
    {
        // Reads a link from string id 6999. A null or empty string opens nothing.
        var strUrl = _STRING_.GetStringOrDefeult(6999);
        if (!string.IsNullOrEmpty(strUrl))
        {
            Application.OpenURL(strUrl);
        }
    }

    /// <summary>
    /// 切換下方的分頁顯示
    /// </summary>
    public void SwapShopPage()
    {
        // The carousel is emptied for both tabs. On the expand tab, CreatePagePoint therefore sees
        // zero cells and builds no dots.
        m_ShopLotteryGrid.transform.DestroyChildrenObjects();
        m_LotteryObject.Clear();
        switch (m_ShopPage)
        {
            case _SHOP_.Page.Lottery:
                m_BigTabBGs[0].spriteName = "featBtn07";
                m_BigTabBGs[1].spriteName = "featBtn04";
                m_BigTabLabels[0].color = Color.white;
                m_BigTabLabels[1].color = Color.gray;
                m_LotteryArea.SetActive(true);
                m_ExtendArea.SetActive(false);
                //紀錄fs傳的所有抽獎轉蛋
                ReadGachaData();
                UpdateGacha();
                break;

            case _SHOP_.Page.Expand:
                m_BigTabBGs[0].spriteName = "featBtn08";
                m_BigTabBGs[1].spriteName = "featBtn03";
                m_BigTabLabels[0].color = Color.gray;
                m_BigTabLabels[1].color = Color.white;
                m_LotteryArea.SetActive(false);
                m_ExtendArea.SetActive(true);
                m_ShopExtendGrid.transform.DestroyChildrenObjects();
                m_InTimeActiveExpandShops.Clear();
                // CollectShopList fills both expand lists. Fixed shops are placed first with their
                // own icon, then activity shops with their pSprite icon.
                CollectShopList();
                foreach (var shop in m_ExpandPageShops)
                {
                    CreateShopListObj(shop);
                }
                foreach (var shop in m_InTimeActiveExpandShops)
                {
                    CreateShopListObj(shop, shop.pSprite);
                }
                break;

            default:
                TELRELIN.Logger.Instance.Debug("Error: SwapShopPage tab number fail");
                break;
        }
        // Runs after either tab is built. On the lottery tab, UpdateGacha has already done this
        // when it created any cell, so it runs a second time.
        CreatePagePoint();
        LotteryGridReposition();
    }

    /// <summary>
    /// 建立抽獎圖片object
    /// </summary>
    PoolDrawWnd CreatePoolDrawWnd(DB_POOL_DRAW_GROUP data, DB_GOVERNMENT_DATA gov)
    {
        // The copy is parented into the grid and given the grid's layer, and its local position is
        // reset so the grid's layout decides where it goes.
        var obj = m_ShopPoolDrawWndPrototype.Duplicate(false).GetComponent<PoolDrawWnd>();
        obj.transform.parent = m_ShopLotteryGrid.transform;
        NGUITools.SetLayer(obj.gameObject, m_ShopLotteryGrid.gameObject.layer);
        obj.transform.localPosition = Vector3.zero;
        obj.SetData(data, gov);
        // The name holds the order as four digits and the id as six digits, so order 3 and id 45
        // give "0003-000045". Sorting the names alphabetically therefore sorts by order first.
        obj.gameObject.name = string.Format("{0:0000}-{1:000000}", gov.order, data.Id);
        obj.gameObject.SetActive(true);
        // Every cell forwards drag and press to the window, so dragging any cell scrolls the whole
        // grid.
        UIEventListener.Get(obj.gameObject).onDrag += OnDragLotteryObject;
        UIEventListener.Get(obj.gameObject).onPress += OnPressLotteryObject;
        // Recording the entry here lets NeedUpdateGachaList tell shown entries from hidden ones.
        m_OnShowGachas.Add(gov);
        m_LotteryObject.Add(obj.gameObject);
        return obj;
    }

    ShopLottery CreateShopLottery(_SHOP_ shopSetting, DB_GOVERNMENT_DATA newsGacha)
    {
        var shoplottery = m_ShopLotteryPrototype.Duplicate(false).GetComponent<ShopLottery>();
        shoplottery.transform.parent = m_ShopLotteryGrid.transform;
        NGUITools.SetLayer(shoplottery.gameObject, m_ShopLotteryGrid.gameObject.layer);
        shoplottery.transform.localPosition = Vector3.zero;
        shoplottery.SetData(shopSetting, newsGacha);
        shoplottery.gameObject.name = string.Format("{0:0000}-{1:000000}", newsGacha.order, shopSetting.id);
        shoplottery.gameObject.SetActive(true);
        UIEventListener.Get(shoplottery.gameObject).onDrag = OnDragLotteryObject;
        UIEventListener.Get(shoplottery.gameObject).onPress = OnPressLotteryObject;
        m_OnShowGachas.Add(newsGacha);
        m_LotteryObject.Add(shoplottery.gameObject);
        return shoplottery;
    }

    /// <summary>
    /// spriteName is optional. A null or empty value keeps whatever icon SetData assigned.
    /// </summary>
    ShopListObj CreateShopListObj(_SHOP_ shopSetting, string spriteName = null)
    {
        var shopListObj = m_ShopListObjPrototype.Duplicate(false).GetComponent<ShopListObj>();
        shopListObj.transform.parent = m_ShopExtendGrid.transform;
        NGUITools.SetLayer(shopListObj.gameObject, m_ShopExtendGrid.gameObject.layer);
        shopListObj.transform.localPosition = Vector3.zero;
        shopListObj.SetData(shopSetting);
        if (!string.IsNullOrEmpty(spriteName))
        {
            shopListObj.m_ShopItemIcon.spriteName = spriteName;
        }
        shopListObj.gameObject.SetActive(true);
        return shopListObj;
    }

    /// <summary>
    /// 找出額外的商店清單
    /// </summary>
    public void CollectShopList()
    {
        m_ExpandPageShops.Clear();
        // The first pass keeps fixed game-setting shops whose page is Expand.
        foreach (var shop in _GAME_SETTING_<uint, _SHOP_>.GetDataList())
        {
            if (shop.page == _SHOP_.Page.Expand)
            {
                m_ExpandPageShops.Add(shop);
            }
        }

        m_InTimeActiveExpandShops.Clear();
        foreach (var act in PlayerParams.Instance.Activitys.m_Activities)
        {
            // The second pass takes activities that are active at server time, have type 9 and
            // target the Expand page. It looks up each activity's target as a shop id and skips
            // ids that have no shop setting.
            if (act.IsActive(PlayerParams.ServerTime) && act.type == 9 &&
                act.ShopPage == _SHOP_.Page.Expand)
            {
                var shop = _GAME_SETTING_<uint, _SHOP_>.GetData(act.target);
                if (shop != null)
                {
                    m_InTimeActiveExpandShops.Add(shop);
                }
            }
        }
    }

    private void CreatePagePoint()
    {
        m_LotteryPagePointGrid.transform.DestroyChildrenObjects();
        m_PagePointList.Clear();
        var lotteryCount = m_LotteryObject.Count;
        // With no cells, no dots are built and the dot grid keeps its position.
        if (lotteryCount == 0)
        {
            return;
        }
        var localPos = m_LotteryPagePointGrid.transform.localPosition;
        for (int i = 0; i < lotteryCount; i++)
        {
            var piece = Instantiate(m_PagePoint) as GameObject;
            piece.SetActive(true);
            NGUITools.SetLayer(piece, m_LotteryPagePointGrid.gameObject.layer);
            piece.transform.parent = m_LotteryPagePointGrid.transform;
            piece.transform.localPosition = Vector3.zero;
            UIEventListener.Get(piece).onClick = OnClickMobileLotteryObject;
            m_PagePointList.Add(piece);
        }
        // repositionNow asks the grid to lay the dots out at multiples of cellWidth from its
        // origin.
        m_LotteryPagePointGrid.repositionNow = true;
        //更新
        var posX = (lotteryCount -1) * m_LotteryPagePointGrid.cellWidth * -1 / 2;
        m_LotteryPagePointGrid.transform.localPosition = new Vector3(posX, localPos.y, localPos.z);
    }

    /// <summary>
    /// Takes effect only when the player has the SpecialFirstDraw flag, and then removes just the
    /// first entry with the special picture id. The list is changed in place; because ReadGachaData
    /// passes the list object held by PlayerParams, that shared list loses the entry too.
    /// </summary>
    public static void RemoveSpecialFirstDrawIfHasFlag(SortedList<int, DB_GOVERNMENT_DATA> datas)
    {
        if (!PlayerParams.Instance.HasFlag(CharacterFlag.SpecialFirstDraw))
        {
            return;
        }

        var firstDraw = datas.Values.FirstOrDefault(x => x.uPic == SP_FIRST_DRAW_PIC_ID);
        if (firstDraw == null)
        {
            return;
        }

        var index = datas.IndexOfValue(firstDraw);
        if (index >= 0)
        {
            datas.RemoveAt(index);
        }
    }

    /// <summary>
    /// 更新抽獎資訊
    /// </summary>
    private bool ReadGachaData()
    {
        m_ExpandPageShops.Clear();
        m_InTimeActiveExpandShops.Clear();
        //紀錄fs傳的所有抽獎轉蛋
        PlayerParams.Instance.LoadGachaListFromGovernment();
        m_ActGachaList = PlayerParams.Instance.m_GachaList;
        if (m_ActGachaList == null)
        {
            TELRELIN.Logger.Instance.Warning(@"m_GachaList is Null");
            return false;
        }
        
        RemoveSpecialFirstDrawIfHasFlag(m_ActGachaList);

        return true;
    }

    /// <summary>
    /// 開啟購買扭蛋精准WND
    /// </summary>
    public void ClickBuyPointWnd()
    {
        // Opens the point purchase window when IAB is enabled; otherwise shows a message window
        // built from strings 1011 and 4833.
        if (PlayerParams.Instance.IsEnableIAB())
        {
            BuyPointWnd.Create();
        }
        else
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4833));
        }
    }

    /// <summary>
    /// 關閉商店
    /// </summary>
    public void ClickCloseButton()
    {
        OnClickExit();
    }

    /// <summary>
    /// 返回主頁面
    /// </summary>
    public void ClickBackButton()
    {
        BackToHomeUI();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        // Rebuilds the whole window through the static Create, which destroys this instance and
        // loads a new one.
        Create(true);
    }

    private bool NeedUpdateGachaList()
    {
        // While the special first-draw entry is in the list, this always returns false, whatever
        // the time.
        var hasSpFirstDraw = m_ActGachaList.Any(g =>
            g.Value.uPic == SP_FIRST_DRAW_PIC_ID);

        if (hasSpFirstDraw)
        {
            return false;
        }

        // Returns true if a shown entry's end time has passed, or if a hidden entry is now in
        // time. For example, an entry added earlier that starts at 100 makes this true once server
        // time reaches 100.
        foreach (var gDta in m_ActGachaList.Values)
        {
            if (m_OnShowGachas.Contains(gDta))
            {
                if (PlayerParams.ServerTime > gDta.lEndTime)
                {
                    return true;
                }
            }
            else if (gDta.IsInTime(PlayerParams.ServerTime))
            {
                return true;
            }
        }

        return false;
    }

    private void UpdateGacha()
    {
        m_ShopLotteryGrid.transform.DestroyChildrenObjects();
        // Clearing the shown set first keeps it equal to the cells created below.
        m_OnShowGachas.Clear();
        m_LotteryObject.Clear();

        var filteds = m_ActGachaList.Values.Where(p => p.IsInTime(PlayerParams.ServerTime));

        // The special first draw shows alone: if any in-time entry uses its picture id, only those
        // entries are built.
        var spFirstDraws = filteds.Where(g =>
            g.uPic == SP_FIRST_DRAW_PIC_ID).ToArray();

        if (spFirstDraws.Length > 0)
        {
            filteds = spFirstDraws;
        }

        var anyCreated = false;
        foreach (var news in filteds)
        {
            // Pool-draw entries are all skipped while PoolDraw is disabled. Otherwise their
            // setting is looked up by uPic, and a missing setting is logged with the entry's id
            // and uPic.
            if (news.IsPoolDraw)
            {
                if (!PoolDraw.Enable)
                {
                    continue;
                }
                var setting = PlayerParams.Instance.PoolDraws.GetSetting(news.uPic);
                if (setting != null)
                {
                    CreatePoolDrawWnd(setting, news);
                    anyCreated = true;
                }
                else
                {
                    TELRELIN.Logger.Instance.Warning("Lost pool draw setting with news {0}", new {
                        news.id,
                        news.uPic
                    });
                }
                continue;
            }
            // Other entries use uPic as a shop id. An entry with no shop setting is skipped
            // without a log.
            var shopSetting = _GAME_SETTING_<uint, _SHOP_>.GetData(news.uPic);
            if (shopSetting != null)
            {
                CreateShopLottery(shopSetting, news);
                anyCreated = true;
            }
        }

        if (anyCreated)
        {
            CreatePagePoint();
            LotteryGridReposition();
        }
    }

    /// <summary>
    /// 遊戲心得/說明
    /// </summary>
    public void OpenGameDirections()
    {
        // Does nothing if the directions window is already open. Otherwise it opens that window on
        // its shop-list page and then destroys the shop window.
        if (GameDirections.g_Instance != null)
        {
            return;
        }
        GameDirections.Create().WakeUpShopListPage();
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
    }

    private void CallBackUpdateGacha(GameObject go)
    {
        UpdateGacha();
    }

    private void Update()
    {
        //更新抽獎資訊
        if (NeedUpdateGachaList() && m_TimerUpdateGachaList != null)
        {
            // Only raises the timer's flag; the rebuild itself is left to the timer callback,
            // CallBackUpdateGacha, rather than done here.
            m_TimerUpdateGachaList.NeedUpdate = true;
        }
    }

    /// <summary>
    /// 天望商店建置
    /// </summary>
    public static void Create(bool isResume = false)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }
        // Loads the prefab by resource path, then puts it under the main panel at local origin.
        // InitData must run before ChangeNowWnd so the tab is built before the window becomes
        // current.
        g_Instance = DataLoadManager.Instance.LoadUI<ShopWnd>("CalraRio/ShopWnd/ShopWnd");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
        g_Instance.InitData();
        g_Instance.ChangeNowWnd(isResume);
    }

    protected override void Start()
    {
        base.Start();
        // The timer needs the window's game object, so it is made here in Start. Until then,
        // Update skips the flag.
        m_TimerUpdateGachaList = UIEventTimer.Create(gameObject, CallBackUpdateGacha, CHECK_DURATION_GACHA);
    }

    /// <summary>
    /// 秒數轉換為天時分秒
    /// </summary>
    public static string FormatCountdownTimeSpane(TimeSpan span)
    {
        // Shows the largest whole unit plus the next unit as two digits. For example, 1 day 5
        // hours 30 minutes gives TotalDays 1.23, so the result is "1", string 220, "05", string
        // 221. A span of 45 seconds shows "45" and string 223, and zero or negative spans give
        // "00:00:00".
        if (span.TotalDays >= 1)
        {
            return Math.Floor(span.TotalDays) + _STRING_.GetString(220) + span.Hours.ToString("00") + _STRING_.GetString(221);
        }
        if (span.TotalHours >= 1)
        {
            return Math.Floor(span.TotalHours) + _STRING_.GetString(221) + span.Minutes.ToString("00") + _STRING_.GetString(222);
        }
        if (span.TotalMinutes >= 1)
        {
            return Math.Floor(span.TotalMinutes) + _STRING_.GetString(222) + span.Seconds.ToString("00") + _STRING_.GetString(223);
        }
        if (span.TotalSeconds > 0)
        {
            return ((int)span.TotalSeconds)+ _STRING_.GetString(223);
        }
        return "00:00:00";
    }

    /// <summary>
    /// 對抽獎物件的OnDrag事件處理
    /// </summary>
    public void OnDragLotteryObject(GameObject obj, Vector2 delta)
    {
        // Only the horizontal part of the drag moves the grid.
        Vector3 add = new Vector3(delta.x, 0);
        m_ShopLotteryGrid.transform.localPosition += add;
    }

    /// <summary>
    /// 對抽獎物件的OnPress事件處理
    /// </summary>
	public void OnPressLotteryObject(GameObject obj, bool flag)
    {
        // Cell i rests at x = -2 - i*cellW. With cellW 200 and 4 cells, the last cell rests at
        // maxposX = -602.
        float gridX = -2;
        float cellW = m_ShopLotteryGrid.cellWidth;
        float lastIndex = m_LotteryObject.Count - 1;
        //抽獎物件格最後一個位置
        float maxposX = cellW * lastIndex * -1 + gridX;
        Vector3 position = m_ShopLotteryGrid.transform.localPosition;
        float movePosX = 0;
        if (position.x >= gridX)
        {
            movePosX = gridX;
            m_LotteryPageIndex = 0;
        }
        else if (position.x <= maxposX)
        {
            movePosX = maxposX;
            m_LotteryPageIndex = lastIndex;
        }
        else
        {
            // 負數處理
            var absposX = Math.Abs(position.x);
            float posX = ((float)Math.Floor(absposX / cellW));
            float surplus = absposX - posX * cellW;
            if (surplus > cellW / 2)
            {
                m_LotteryPageIndex = posX + 1;
            }
            else
            {
                m_LotteryPageIndex = posX;
            }
            movePosX = m_LotteryPageIndex * cellW * -1 + gridX;
        }
        // The index is updated on both press and release, but the grid tweens to the snapped x,
        // and the arrows and dots change, only on release (flag false).
        if (!flag)
        {
            TweenPosition.Begin(m_ShopLotteryGrid.gameObject, 0.3f, new Vector3(movePosX, position.y, position.z));
            m_LeftBtn.SetActive(m_LotteryPageIndex > 0);
            m_RightBtn.SetActive(m_LotteryPageIndex < lastIndex);
            SwapPagePointSprite();
        }
    }

    /// <summary>
    /// 對轉蛋進行左右方向選擇鈕的點選處理
    /// </summary>
    private void OnClickMobileLotteryObject(GameObject obj)
    {
        Vector3 position = m_ShopLotteryGrid.transform.localPosition;
        float cellW = m_ShopLotteryGrid.cellWidth;
        // Shared by the arrows and the dots. The current cell is floor(|x|/cellW); for example, x
        // -402 with cellW 200 gives 2.
        var posX = Math.Floor(Math.Abs(position.x) / cellW);
        int lastIndex = m_LotteryObject.Count - 1;
        // IndexOf returns -1 for the arrows, so only a dot click jumps straight to that dot's
        // cell.
        int pageNumber = m_PagePointList.IndexOf(obj);
        // Left stops at the first cell and right at the last. With 4 cells at index 2, right moves
        // to 3 and tweens to -602.
        if (obj == m_LeftBtn && posX != 0)
        {
            posX--;
        }
        if (obj == m_RightBtn && posX != lastIndex)
        {
            posX++;
        }
        if (pageNumber != -1)
        {
            posX = pageNumber;
        }
        var movePosX = (float)(posX * cellW * -1) + -2;
        TweenPosition.Begin(m_ShopLotteryGrid.gameObject, 0.3f, new Vector3(movePosX, position.y, position.z));
        m_LeftBtn.SetActive(posX > 0);
        m_RightBtn.SetActive(posX < lastIndex);
        m_LotteryPageIndex = (float)posX;
        SwapPagePointSprite();
    }

    /// <summary>
    /// 抽轉蛋格子校正
    /// </summary>
	private void LotteryGridReposition()
    {
        // Jumps to the first cell without a tween. Left is hidden, and right is shown only when
        // there is more than one cell.
        m_ShopLotteryGrid.repositionNow = true;
        m_LeftBtn.SetActive(false);
        m_RightBtn.SetActive(m_LotteryObject.Count - 1 > 0);
        m_LotteryPageIndex = 0;
        SwapPagePointSprite();
        Vector3 position = m_ShopLotteryGrid.transform.localPosition;
        m_ShopLotteryGrid.transform.localPosition = new Vector3(-2, position.y, position.z);
    }

    /// <summary>
    /// 切換抽轉蛋頁面指示點圖片
    /// </summary>
    private void SwapPagePointSprite()
    {
        foreach (GameObject item in m_PagePointList)
        {
            item.GetComponent<UISprite>().spriteName = PAGE_OFF;
        }
        // ElementAtOrDefault returns null when the index has no dot, for example when there are no
        // dots, so no dot is lit.
        GameObject temp = m_PagePointList.ElementAtOrDefault((int)m_LotteryPageIndex);
        if (temp != null)
        {
            temp.GetComponent<UISprite>().spriteName = PAGE_ON;
        }
    }


    /// <summary>
    /// 更新抽獎剩余內容
    /// </summary>
    public void UpdataRemainLotteryObject()
    {
        // A cell holds either a ShopLottery or a PoolDrawWnd, and whichever is present refreshes
        // its remaining count.
        foreach (GameObject item in m_LotteryObject)
        {
            ShopLottery getShopLottery = item.GetComponent<ShopLottery>();
            if (getShopLottery != null)
            {
                getShopLottery.UpdateRemain();
            }
            else
            {
                var poolDraw = item.GetComponent<PoolDrawWnd>();
                if(poolDraw != null)
                {
                    poolDraw.UpdateRemain();
                }
            }
        }
    }

    /// <summary>
    /// 伺服器通知商店推薦
    /// </summary>
    public void HandleM2C_ShopRecommend(M2C_ShopRecommend protocol)
    {
        // A recommendation for a shop with no ShopLottery cell on show is dropped.
        ShopLottery shop = GetShopWndShopLottery(protocol.InfoShopID);
        if (shop != null)
        {
            shop.HandleM2C_ShopRecommend(protocol);
        }
    }

    /// <summary>
    /// 取出對應的商店抽獎
    /// </summary>
    private ShopLottery GetShopWndShopLottery(uint shopID)
    {
        ShopLottery shop;
        // Refreshes every cell's remaining count first. The search then skips pool-draw cells,
        // because they have no ShopLottery, and returns the first cell whose shop data id matches.
        UpdataRemainLotteryObject();
        shop = m_LotteryObject.Select(s => s.GetComponentInChildren<ShopLottery>()).FirstOrDefault(sl => sl != null && sl.m_ShopData != null && sl.m_ShopData.id == shopID);
        if (shop == null)
        {
            return null;
        }
        return shop;
    }
}
