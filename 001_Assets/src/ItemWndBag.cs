/*
 * Runs the inventory bag window, which shows one item list in normal mode and a second list in
 * sell mode. It swaps between them by sliding two pages. While selling, it keeps a running count
 * and price of the selected items in fields that tap handlers, a bulk-select callback and
 * ReplaceSellInfo all write. A sale is handed to DefineSellItem, and HandleM2C_SellItem later
 * forwards the server reply to that object and leaves sell mode. SetData must run after Create,
 * because the lists, callbacks, tabs and slot limit are all set there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.Client;
using UnityEngine;

public class ItemWndBag : BaseWnd
{
    /// <summary>
    /// The single live window; Create destroys any earlier instance before assigning a new one.
    /// </summary>
    public static ItemWndBag g_Instance = null;

    private enum CategoryTab
    {
        NONE,
        SELL,
    }

    public enum MODE : byte
    {
        NONE,
        SELL,
    }

    /// <summary>
    /// Bag slot limit filled by SetData; SetItemCountSimple reads it, so it is zero until SetData
    /// has run.
    /// </summary>
    private UInt32 m_MaxItemNum;
    public UILabel m_TextItemCount;
    public GameObject m_ChooseItemRankObj;

    public NodeItemList m_ItemListBag;
    public NodeItemList m_ItemListBagSell;
    public IItemPanel m_ItemSelected;

    public MODE m_ModeNow = MODE.NONE;

    public GameObject m_NormalButtonSet;

    public UILabel m_SellPriceLabel;
    public UILabel m_TotalItemNumLabel;
    public GameObject m_ItemPage01;
    public GameObject m_ItemPage02;

    /// <summary>
    /// Running sell total, changed step by step in OnPanelTapSell and rebuilt from the full
    /// selection in CountSelectNumAndPrice.
    /// </summary>
    [HideInInspector]
    public int m_SellPrice;
    [HideInInspector]
    public int m_TotalItemNum;

    public TabsWndBag[] m_ClassTabs;

    /// <summary>
    /// Any mode value other than SELL falls back to the bag list.
    /// </summary>
    public INodeItemList NowList
    {
        get
        {
            if (m_ModeNow == MODE.NONE)
                return m_ItemListBag;
            else if (m_ModeNow == MODE.SELL)
                return m_ItemListBagSell;
            else
                return m_ItemListBag;
        }
    }

    public DefineSellItem m_DefineSellItem { get; private set; }

    #region 复活
    /// <summary>
    /// Rebuilds the window instead of reusing this object: Create destroys the current instance,
    /// and the new one is given data.
    /// </summary>
    public override void Resume()
    {
        base.Resume();

        ItemWndBag.Create(true);
        ItemWndBag.g_Instance.SetData();
    }

    #endregion

    #region 创建管理
    /// <summary>
    /// The isIgnorePreviousWnd flag is passed straight to ChangeNowWnd; Resume passes true.
    /// </summary>
    public static ItemWndBag Create(bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
        {
            GameObject.Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<ItemWndBag>("CalraRio/ItemWnd/ItemWndBag", true);
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }
    #endregion

    #region 数据处理
    /// <summary>
    /// Both lists share sort and filter settings and differ only in UI group and callbacks. Tab 0
    /// is bound to the bag list and tab 1 to the sell list, an index order that ClickSellMode and
    /// OnBtnBack rely on.
    /// </summary>
    public void SetData()
    {
        m_MaxItemNum = PlayerParams.Instance.Items.GetBagItemSlotLimit();

        m_ItemListBag.SetData(
            NodeItemList.ItemSortType.GetTime, false, NodeItemList.ItemFilterType.ALL,
            ITEM.UI_GROUP.ITEM_BAG, null);


        m_ItemListBag.m_OnPanelClick = OnPanelTapBag;
        m_ItemListBag.m_OnCountChanged = OnCountChangedBag;
        m_ItemListBag.m_IsProper = IsProperBag;

        m_ItemListBagSell.SetData(
            NodeItemList.ItemSortType.GetTime, false, NodeItemList.ItemFilterType.ALL,
            ITEM.UI_GROUP.ITEM_SELL, null);
        m_ItemListBagSell.m_OnPanelClick = OnPanelTapSell;
        m_ItemListBagSell.m_OnCountChanged = OnCountChangedSell;
        m_ItemListBagSell.m_IsProper = IsProperSell;

        m_ClassTabs[0].SetData(m_ItemListBag);
        m_ClassTabs[1].SetData(m_ItemListBagSell);
        m_ClassTabs[0].UpdateClassButton();
        m_ClassTabs[1].UpdateClassButton();
    }

    public void SetItemCountSimple(UInt32 n)
    {
        SetItemCount(n, m_MaxItemNum);
    }

    /// <summary>
    /// The colour tag opens before n and closes after m, so n=12, m=50 gives "[FFFFFF]12" and
    /// "50[-]" for format string 4111.
    /// </summary>
    public void SetItemCount(UInt32 n, UInt32 m)
    {
        var n1 = "[FFFFFF]" + n.ToString();
        var n2 = string.Empty + m.ToString() + "[-]";

        m_TextItemCount.text = _STRING_.Format(4111, n1, n2);
    }

    #endregion

    #region 按钮处理
    public void ClickSelectAll()
    {
        // These callbacks go to SelectTypeWnd in this order: totals are recounted before the sell
        // step.
        var actions = new List<System.Action>();
        actions.Add(CountSelectNumAndPrice);
        actions.Add(ClickItemSell);
        SelectTypeWnd.Create();
        SelectTypeWnd.g_Instance.SetData(TELRELIN.Game.Client.ITEM.UI_GROUP.ITEM_SELL, m_ItemListBagSell, actions);
    }

    /// <summary>
    /// Totals are cleared and summed again from the current selection instead of adjusted, so they
    /// stay right after a bulk selection. An empty selection shows an alert.
    /// </summary>
    private void CountSelectNumAndPrice()
    {
        var selectItems = m_ItemListBagSell.GetItemListSelected();

        m_TotalItemNum = 0;
        m_SellPrice = 0;
        foreach (var item in selectItems)
        {
            m_SellPrice += SellCountPrice(item.m_DBItem);
            m_TotalItemNum++;
        }

        m_TotalItemNumLabel.text = m_TotalItemNum.ToString();
        m_SellPriceLabel.text = m_SellPrice.ToString();

        if (m_TotalItemNum == 0)
        {
            CommonAskWnd.Alert(_STRING_.GetString(5530), _STRING_.GetString(4914));
        }
    }

    /// <summary>
    /// Clears old sell selections and copies the bag list's display style. Page 1 moves off to
    /// x=688 and page 2 to the origin.
    /// </summary>
    public void ClickSellMode()
    {
        m_ModeNow = MODE.SELL;
        m_ItemListBagSell.ItemListSelectNone();
        m_ItemListBagSell.UpdateData(new NodeItemListStyle(m_ItemListBag));
        m_ItemPage01.transform.localPosition = new Vector3(688f, 0f, 0f);
        m_ItemPage02.transform.localPosition = new Vector3(0f, 0f, 0f);

        m_ClassTabs[1].UpdateClassButton();
    }

    /// <summary>
    /// A confirmation is asked for only when some selected item has cRank of 1 or more; otherwise
    /// the sale starts at once.
    /// </summary>
    public void ClickItemSell()
    {
        Func<bool> OK = () =>
        {
            OnSendServerItemSell();
            return true;
        };

        var items = m_ItemListBagSell.GetItemListSelected();

        if (items.Any(item => item.m_DBItem.cRank >= 1))
        {
            CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1011),
                _STRING_.GetString(5532), OK);
        }
        else
        {
            OnSendServerItemSell();
        }
    }

    public void ResetSellPriceAndCount()
    {
        m_SellPrice = 0;
        m_SellPriceLabel.text = m_SellPrice.ToString();
        m_TotalItemNum = 0;
        m_TotalItemNumLabel.text = m_TotalItemNum.ToString();
    }

    /// <summary>
    /// The instance is stored so HandleM2C_SellItem can forward the server reply to it.
    /// </summary>
    public void OnSendServerItemSell()
    {
        m_DefineSellItem = DefineSellItem.Create(this);
    }

    public void OnSetPotionBtn()
    {
        SetPotionItem.Create(this);
    }

    public void OnBtnGoRefine()
    {
        ItemWndRefine.Create();
        OnClose();
    }

    public void OnBtnGoHotkey()
    {
        ItemWndHotkey.Create();
        OnClose();
    }

    /// <summary>
    /// Saves the bag count to PlayerPrefs before the window is destroyed, as the back and exit
    /// handlers also do.
    /// </summary>
    void OnClose()
    {
        PlayerPrefs.SetInt("BagItemsCount", m_ItemListBag.GetCount());
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// In sell mode, back undoes ClickSellMode: the style is copied back to the bag list and the
    /// pages return to their normal positions.
    /// </summary>
    public void OnBtnBack()
    {
        if (m_ModeNow == MODE.NONE)
        {
            PlayerPrefs.SetInt("BagItemsCount", m_ItemListBag.GetCount());
            BackToPreWnd();
        }
        else if (m_ModeNow == MODE.SELL)
        {
            m_ModeNow = MODE.NONE;
            m_ItemListBag.ItemListSelectNone();
            m_ItemListBag.UpdateData(new NodeItemListStyle(m_ItemListBagSell));
            m_ItemPage01.transform.localPosition = new Vector3(0f, 0f, 0f);
            m_ItemPage02.transform.localPosition = new Vector3(688f, 0f, 0f);
            m_ClassTabs[0].UpdateClassButton();
        }
    }

    private void OnBtnExit()
    {
        PlayerPrefs.SetInt("BagItemsCount", m_ItemListBag.GetCount());
        OnClickExit();
    }

    #endregion

    #region 数据库处理
    /// <summary>
    /// With delayUpdate the list is only marked to refresh later; otherwise it rebuilds now.
    /// </summary>
    public void UpdateItemList(bool delayUpdate = false)
    {
        if (delayUpdate)
            m_ItemListBag.NeedUpdate();
        else
            m_ItemListBag.UpdateData();
    }

    /// <summary>
    /// After forwarding the reply, sell mode is left by clearing the bag list's selection and
    /// showing the normal buttons again.
    /// </summary>
    public void HandleM2C_SellItem()
    {
        if (m_DefineSellItem != null)
        {
            m_DefineSellItem.HandleM2C_SellItem();
        }
        if (m_ModeNow == MODE.SELL)
        {
            m_ModeNow = MODE.NONE;
            m_ItemListBag.ItemListSelectNone();
            m_NormalButtonSet.SetActive(true);
        }
    }
    /// <summary>
    /// Overwrites both totals with values computed elsewhere, instead of adding to them.
    /// </summary>
    public void ReplaceSellInfo(int Price, int Total)
    {
        m_SellPrice = Price;
        m_TotalItemNum = Total;
        m_SellPriceLabel.text = m_SellPrice.ToString();
        m_TotalItemNumLabel.text = m_TotalItemNum.ToString();
    }

    #endregion

    #region panel事件

    public void ClickChooseItemRank()
    {
        ChooseItemRank.Create();
    }

    /// <summary>
    /// Every item is accepted in the bag list.
    /// </summary>
    private bool IsProperBag(IItemPanel ip)
    {
        return true;
    }

    private bool IsProperSell(IItemPanel ip)
    {
        return CanBeSold(ip.m_DBItem);
    }

    /// <summary>
    /// An item cannot be sold while it is equipped or locked.
    /// </summary>
    public static bool CanBeSold(DB_ITEM_DATA dbi)
    {
        if (PlayerParams.Instance.EquipManager.IsContain(dbi)) return false;
        if (dbi.IsLocked) return false;
        return true;
    }

    /// <summary>
    /// Single selection: the item selected before is cleared first.
    /// </summary>
    private void OnPanelTapBag(IItemPanel ip)
    {
        if (m_ItemSelected != null)
            m_ItemSelected.IsSelected = false;
        ip.IsSelected = true;
        m_ItemSelected = ip;
    }

    /// <summary>
    /// Items that cannot be sold are ignored. Each tap toggles the item and moves the totals by its
    /// price, so an item with nPriceRate 5 and nCount 3 adds 15 when selected and takes 15 off when
    /// cleared.
    /// </summary>
    private void OnPanelTapSell(IItemPanel ip)
    {
        if (!IsProperSell(ip)) return;

        if (ip.IsSelected)
        {
            ip.IsSelected = false;
            --m_TotalItemNum;
            m_TotalItemNumLabel.text = m_TotalItemNum.ToString();
            m_SellPrice -= SellCountPrice(ip.m_DBItem);
            m_SellPriceLabel.text = m_SellPrice.ToString();
        }
        else
        {
            ip.IsSelected = true;
            ++m_TotalItemNum;
            m_TotalItemNumLabel.text = m_TotalItemNum.ToString();
            m_SellPrice += SellCountPrice(ip.m_DBItem);
            m_SellPriceLabel.text = m_SellPrice.ToString();
        }
    }

    /// <summary>
    /// Price of the whole stack: the rate times the stack count.
    /// </summary>
    private int SellCountPrice(DB_ITEM_DATA dbi)
    {
        return dbi.ItemData.nPriceRate * dbi.nCount;
    }

    /// <summary>
    /// Only the list for the current mode updates the count label, so the hidden list cannot
    /// overwrite it.
    /// </summary>
    private void OnCountChangedBag(int c)
    {
        if (m_ModeNow == ItemWndBag.MODE.NONE)
            SetItemCountSimple((UInt32)c);
    }

    private void OnCountChangedSell(int c)
    {
        if (m_ModeNow == ItemWndBag.MODE.SELL)
            SetItemCountSimple((UInt32)c);
    }
    #endregion
}
