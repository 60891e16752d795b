/*
 * Shows a lottery's drop table as an item list with up to four rarity tabs. SetData turns per-rank
 * item ids and counts into DB_ITEM_DATA records, labels the tabs with each rank's name and
 * percentage, and gives the list a callback that returns those records. ClickTab highlights the
 * tapped tab and filters the list by that tab's rank. The server packet overload converts the
 * reply into Arguments first. Create keeps a single window alive through g_Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using GameData = TELRELIN.GameData;
using ItemSystem = TELRELIN.Game.ItemSystem;

public class ShopLotteryInfo : MonoBehaviour {
    public static ShopLotteryInfo g_Instance;
    /// <summary>
    /// The four tab arrays are matched by index with m_RankIndex. Tab i shows the i-th rank with a
    /// rate above 0.001%.
    /// </summary>
    public GameObject[] RarityButton = new GameObject[4];
    public UISprite[] RarityButtonBG = new UISprite[4];
    public UILabel[] RarityButtonLabel = new UILabel[4];
    public NodeItemList m_ShopItemList;

    private NodeItemList.ItemFilterType[] m_RankIndex = new NodeItemList.ItemFilterType[4];

    private static NodeItemList.ItemFilterType ChangeItemFilterType(string str)
    {
        switch (str)
        {
            case "GR": return NodeItemList.ItemFilterType.RANK_GR;
            case "UR": return NodeItemList.ItemFilterType.RANK_UR;
            case "SR": return NodeItemList.ItemFilterType.RANK_SR;
            case "R": return NodeItemList.ItemFilterType.RANK_R;
            case "N":
            default: return NodeItemList.ItemFilterType.RANK_N;
        }
    }

    public class Arguments
    {
        readonly IDictionary<ItemSystem.ItemRank, IEnumerable<uint>> RankToItems;
        readonly IDictionary<ItemSystem.ItemRank, IEnumerable<int>> RankToCounts;

        readonly IDictionary<ItemSystem.ItemRank, float> Rates;

        public Arguments()
        {
            // Every rank in GameData._ITEM_.Ranks starts with empty items and counts and a rate of
            // 0, so the getters never miss a key for those ranks. The setters replace entries.
            RankToItems = GameData._ITEM_.Ranks.ToDictionary(r => r, r => Enumerable.Empty<uint>());
            RankToCounts = GameData._ITEM_.Ranks.ToDictionary(r => r, r => Enumerable.Empty<int>());
            Rates = GameData._ITEM_.Ranks.ToDictionary(r => r, r => 0.0f);
        }

        public void SetRate(ItemSystem.ItemRank rank, float rate)
        {
            Rates[rank] = rate;
        }
        public float GetRate(ItemSystem.ItemRank rank)
        {
            return Rates[rank];
        }

        public void SetItems(ItemSystem.ItemRank rank, IEnumerable<uint> items)
        {
            RankToItems[rank] = items;
        }
        public IEnumerable<uint> GetItems(ItemSystem.ItemRank rank)
        {
            return RankToItems[rank];
        }

        public void SetCounts(ItemSystem.ItemRank rank, IEnumerable<int> counts)
        {
            RankToCounts[rank] = counts;
        }
        public IEnumerable<int> GetCounts(ItemSystem.ItemRank rank)
        {
            return RankToCounts[rank];
        }
    }

    private readonly List<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA> DropitemDB = new List<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA>();
    public void SetData(Arguments argument)
    {
        var ranks = GameData._ITEM_.Ranks.ToArray();
        foreach (var rank in ranks)
        {
            var counts = argument.GetCounts(rank);
            foreach (var id in argument.GetItems(rank).Select((id, index) => new { id, index }))
            {
                TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA CreateItem =
                    TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA.CreateItem(id.id, 0, rank);
                // A missing count becomes 0. An empty count list gives 1 only to the first item,
                // so three items with no counts get 1, 0 and 0.
                CreateItem.nCount = counts.DefaultIfEmpty(1).ElementAtOrDefault(id.index);
                DropitemDB.Add(CreateItem);
            }
        }
        int i = 0;
        // Walks the ranks in reverse order of GameData._ITEM_.Ranks. A rank at or below 0.001% is
        // skipped without using up a tab. Tabs past the fourth are dropped.
        foreach (var rank in ranks.Reverse())
        {
            // Rates arrive as fractions: 0.035 becomes 3.5, which the format below shows as
            // "03.50%".
            var rate = argument.GetRate(rank) * 100.0f;
            if (rate <= 0.001f) continue;
            if (i >= m_RankIndex.Length) break;
            var name = GameData._STRING_.GetString( (UInt32)(4031 + (byte)rank) );

            RarityButtonLabel[i].text = string.Format("{0}:{1:00.00}%", name, rate);
            m_RankIndex[i] = ChangeItemFilterType(name);
            i++;
        }
        // The list opens filtered to the first tab's rank and takes its rows from DropitemDB
        // through GetItemList. The first tab is drawn as selected.
        m_ShopItemList.SetData(NodeItemList.ItemSortType.Rank,
            false, m_RankIndex[0], TELRELIN.Game.Client.ITEM.UI_GROUP.SHOP_LOTTERY, null);
        m_ShopItemList.m_GetItemList = GetItemList;
        RarityButtonBG[0].spriteName = "k0035";
    }

    public void SetData(TELRELIN.Network.Protocols.M2C_RequestLotteryInfo data)
    {
        var ownData = new Arguments();
        ownData.SetItems(ItemSystem.ItemRank.N, data.NItemID);
        ownData.SetItems(ItemSystem.ItemRank.R, data.RemainItemID);
        ownData.SetItems(ItemSystem.ItemRank.SR, data.SRItemID);
        ownData.SetItems(ItemSystem.ItemRank.UR, data.URItemID);
        ownData.SetItems(ItemSystem.ItemRank.GR, data.GRItemID);
        ownData.SetRate(ItemSystem.ItemRank.N, data.NRate);
        ownData.SetRate(ItemSystem.ItemRank.R, data.RemainRate);
        ownData.SetRate(ItemSystem.ItemRank.SR, data.SRRate);
        ownData.SetRate(ItemSystem.ItemRank.UR, data.URRate);
        ownData.SetRate(ItemSystem.ItemRank.GR, data.GRRate);
        // The packet has no counts, so every item gets a count of 1.
        ownData.SetCounts(ItemSystem.ItemRank.N, Enumerable.Repeat(1, data.NItemID.Length));
        ownData.SetCounts(ItemSystem.ItemRank.R, Enumerable.Repeat(1, data.RemainItemID.Length));
        ownData.SetCounts(ItemSystem.ItemRank.SR, Enumerable.Repeat(1, data.SRItemID.Length));
        ownData.SetCounts(ItemSystem.ItemRank.UR, Enumerable.Repeat(1, data.URItemID.Length));
        ownData.SetCounts(ItemSystem.ItemRank.GR, Enumerable.Repeat(1, data.GRItemID.Length));
        SetData(ownData);
    }

    List<TELRELIN.Network.Protocols.Structure.DB_ITEM_DATA> GetItemList()
    {
        return DropitemDB;
    }

    public void ClickTab(GameObject obj)
    {
        // Every tab is reset to the unselected sprite first. A click from an object that is not a
        // tab leaves none highlighted and filters by the first tab's rank.
        for (int i = 0; i < RarityButtonBG.Length; i++)
        {
            RarityButtonBG[i].spriteName = "k0034";
        }
        var index = m_RankIndex[0];
        if (obj == RarityButton[0])
        {
            RarityButtonBG[0].spriteName = "k0035";
            index = m_RankIndex[0];
        }
        else if (obj == RarityButton[1])
        {
            RarityButtonBG[1].spriteName = "k0035";
            index = m_RankIndex[1];
        }
        else if (obj == RarityButton[2])
        {
            RarityButtonBG[2].spriteName = "k0035";
            index = m_RankIndex[2];
        }
        else if (obj == RarityButton[3])
        {
            RarityButtonBG[3].spriteName = "k0035";
            index = m_RankIndex[3];
        }

        m_ShopItemList.SetFilter(index);
    }

    public void CloseWnd()
    {
        Destroy(gameObject);
    }

    public static ShopLotteryInfo Create()
    {
        // Only one info window exists at a time: a new one destroys the previous one.
        if (g_Instance != null)
            Destroy(g_Instance.gameObject);

        g_Instance = DataLoadManager.Instance.LoadUI<ShopLotteryInfo>("CalraRio/ShopWnd/ShopLotteryInfo");

        g_Instance.transform.parent = MainPanel.Instance.Main;
        // Placed under the main panel with z set to -60.
        g_Instance.gameObject.transform.localPosition = new Vector3(0, 0, -60);
        return g_Instance;
    }
}
