/*
 * Shows the player's bag equipment in a list window with a filter popup, as a screen that replaces
 * any earlier copy of itself. Create loads a fresh window and stores it in g_Instance, and SetData
 * fills it. SetDataMergeType snapshots the bag's equipment and binds the list's item and filter
 * callbacks, so it runs before every list fill or refresh. The count of equipment taken in SetData
 * is written to PlayerPrefs when the player leaves by Back or Exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TELRELIN.Network;
using TELRELIN.Game.Client;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;

public class ItemWndMergeEqp : BaseWnd
{
    private const int MAX_WIDTH_GAME_FIELD = 720;
    private const int MAX_NUM_MATERIAL = 10;

    public GameObject m_WndRoot;
    public NodeItemList m_ItemListEqp;
    public DB_ITEM_DATA OldItemDB;
    public DB_EQUIP_ITEM_DATA OldEquDB;
    public DB_ITEM_DATA NewItemDB;
    public List<DB_ITEM_DATA> m_AllEquipList = new List<DB_ITEM_DATA>();

    /// <summary>
    /// Number of equipment items in the bag at the last SetData call; UpdateItemList does not
    /// change it. For example, a bag of 5 items with 3 pieces of equipment gives 3.
    /// </summary>
    private int m_MergeCount = 0;

    /// <summary>
    /// The one live window; Create destroys whatever this points to before replacing it.
    /// </summary>
    public static ItemWndMergeEqp g_Instance = null;

    /// <summary>
    /// Create(true) may destroy the current g_Instance and assigns a new one, so SetData goes
    /// through g_Instance to reach the window Create just made.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
        g_Instance.SetData();
    }

    /// <summary>
    /// Destroying the old instance first keeps only one of these windows loaded at a time; the new
    /// one is parented under the main panel before ChangeNowWnd is called.
    /// </summary>
    public static ItemWndMergeEqp Create(bool isIgnorePreviousWnd = false)
    {
        if (g_Instance != null)
        {
            UnityEngine.Object.Destroy(g_Instance.gameObject);
        }
        g_Instance = DataLoadManager.Instance.LoadUI<ItemWndMergeEqp>("CalraRio/ItemWnd/ItemWndMergeEqp");
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);
        return g_Instance;
    }


    public void SetData()
    {
        // Binds m_GetItemList before the list is filled, so the list reads this bag snapshot
        // instead of an older one.
        SetDataMergeType();
        m_ItemListEqp.SetData(
            NodeItemList.ItemSortType.GetTime,
            false,
            NodeItemList.ItemFilterType.EQP
            , ITEM.UI_GROUP.MERGE_EQP);

        // Counts the same items that SetDataMergeType put into m_AllEquipList.
        m_MergeCount = (from item in PlayerParams.Instance.Items.BagItems
                        where _ITEM_EquipExpansion.IsEquipment(item.ItemData)
                        select item).Count();
    }

    public void OnBtnJumpToMat(DB_ITEM_DATA dbid)
    {
        var tmp = ItemWndMergeMat.Create(false);
        tmp.SetData(dbid);
    }
    public void OnBtnJumpToEqp()
    {
    }

    void OnClose()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

    void OnBtnBack()
    {
        // Stores the equipment count before leaving, so the value is saved however the player goes
        // back.
        PlayerPrefs.SetInt("EquipCount", m_MergeCount);
        BackToPreWnd();
    }

    void OnBtnExit()
    {
        PlayerPrefs.SetInt("EquipCount", m_MergeCount);
        OnClickExit();
    }

    public void ClickCloseButton()
    {
        OnBtnExit();
    }

    public void ClickBackButton()
    {
        OnBtnBack();
    }

    /// <summary>
    /// Passing true only marks the list through NeedUpdate instead of rebuilding it at once; false
    /// rebuilds it now with UpdateData. Either way the bag snapshot is taken again first.
    /// </summary>
    public void UpdateItemList(bool delayUpdate = false)
    {
        SetDataMergeType();
        if (delayUpdate)
        {
            m_ItemListEqp.NeedUpdate();
        }
        else
        {
            m_ItemListEqp.UpdateData();
        }
    }

    public void SetDataMergeType()
    {
        // Takes a new list each call, so a list returned earlier by CallBackEqpList does not
        // change afterwards.
        m_AllEquipList = PlayerParams.Instance.Items.BagItems.Where(
        x => _ITEM_EquipExpansion.IsEquipment(x.ItemData)).ToList();

        m_ItemListEqp.m_OnClickFilter = MergeEqpFilter;
        m_ItemListEqp.m_GetItemList = CallBackEqpList;
    }

    /// <summary>
    /// Returns the snapshot from the last SetDataMergeType call, not a live view of the bag.
    /// </summary>
    public List<DB_ITEM_DATA> CallBackEqpList()
    {
        return m_AllEquipList;
    }

    /// <summary>
    /// Builds the filter popup for the given list; each handler captures nodeList and calls one of
    /// its SetFilter methods when its button is clicked. Keys must be unique because Dictionary.Add
    /// throws on a duplicate.
    /// </summary>
    public static void MergeEqpFilter(INodeItemList nodeList)
    {
        uint ID = 4180;

        Dictionary<uint, FilterBtnSet> list = new Dictionary<uint, FilterBtnSet>();

        // The all and equipped handlers set the general filter mode through SetFilter.
        list.Add(4021, new FilterBtnSet(false, (ItemWndFilterBtn go) => nodeList.SetFilter(NodeItemList.ItemFilterType.ALL)));
        list.Add(4026, new FilterBtnSet(false, (ItemWndFilterBtn go) => nodeList.SetFilter(NodeItemList.ItemFilterType.EQUIPPED)));
        // Entries with a null handler do nothing when clicked; one such entry follows each group
        // of buttons.
        list.Add(5527, new FilterBtnSet(false, null));

        // The rank handlers pass false as the first FilterBtnSet argument, unlike the element and
        // type handlers below, which pass true.
        list.Add(4031, new FilterBtnSet(false, (ItemWndFilterBtn go) => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_N)));
        list.Add(4032, new FilterBtnSet(false, (ItemWndFilterBtn go) => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_R)));
        list.Add(4033, new FilterBtnSet(false, (ItemWndFilterBtn go) => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_SR)));
        list.Add(4034, new FilterBtnSet(false, (ItemWndFilterBtn go) => nodeList.SetFilter(NodeItemList.ItemFilterType.RANK_UR)));
        list.Add(5643, new FilterBtnSet(false, null));

        // Each element handler calls SetFilterElement with one element.
        list.Add(641, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterElement(Element.Earth)));
        list.Add(642, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterElement(Element.Water)));
        list.Add(643, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterElement(Element.Fire)));
        list.Add(644, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterElement(Element.Air)));
        list.Add(645, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterElement(Element.Light)));
        list.Add(646, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterElement(Element.Dark)));
        list.Add(4182, new FilterBtnSet(false, null));

        // Each weapon handler calls SetFilterItemType with one item type.
        list.Add(3803, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Dagger)));
        list.Add(3804, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Sword)));
        list.Add(3810, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Dual)));
        list.Add(3806, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Bow)));
        list.Add(3809, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Staff)));
        list.Add(3807, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Book)));
        list.Add(3808, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Stick)));
        list.Add(3805, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Epee)));
        list.Add(3811, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Gun)));
        list.Add(3812, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Boxing)));
        list.Add(4183, new FilterBtnSet(false, null));

        // The same SetFilterItemType call is used for the armor and accessory types, and this last
        // group has no null entry after it.
        list.Add(3802, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Shield)));
        list.Add(3824, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Wrist)));
        list.Add(3814, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Head)));
        list.Add(3819, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Armor)));
        list.Add(3821, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Boots)));
        list.Add(3815, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Face)));
        list.Add(3822, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Decoration)));
        list.Add(3823, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Ring)));
        list.Add(3813, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Suit)));
        list.Add(3816, new FilterBtnSet(true, (ItemWndFilterBtn go) => nodeList.SetFilterItemType(ItemType.Back)));

        // ID is passed with the finished table, and null is passed as the third argument.
        ItemWndFilter.CreateGeneric(ID, list, null);
    }
}
