/*
 * Contract for a filterable, sortable item grid built on a UIGrid. It keeps separate panel depots
 * for normal and dummy panels. Its owner plugs in behaviour through settable delegates for the
 * proper-panel test, panel clicks and presses, filter, sort and reverse buttons, empty selection
 * and count changes. Category, filter, sort and order are read-only properties, changed only
 * through the Set methods, and UpdateData or ForceUpdate refresh the content.
 */
using UnityEngine;
using TELRELIN.GameData;
using System;
using TELRELIN.Game.AttribSystem;
using TELRELIN.Game.ItemSystem;
using TELRELIN.Game.Client;
using TELRELIN.Network.Protocols.Structure;

namespace TELRELIN.Game.Client
{
    public interface INodeItemList
    {
        GameObject gameObject { get; }
        UIGrid Grid { get; }
        /// <summary>
        /// Callers may omit gridY, which then defaults to -100.
        /// </summary>
        int GridIndex(float gridY = -100);
        bool UseDummy { get; }
        float ScrollSpeed { get; }
        IUnitDepot<NodeItemPanel> panelDepot { get; }
        IUnitDepot<NodeItemPanelDummy> panelDepotDummy { get; }

        /// <summary>
        /// These callbacks are settable properties, so the owning UI can replace any of them at any
        /// time.
        /// </summary>
        Func<IItemPanel, bool> m_IsProper { get; set; }
        Action m_OnSelectNone { get; set; }
        Action<INodeItemList> m_OnClickFilter { get; set; }
        Action m_OnClickSort { get; set; }
        Action m_OnClickReverse { get; set; }

        Action<IItemPanel> m_OnPanelClick { get; set; }
        Action<IItemPanel> m_OnPanelPressed { get; set; }
        Action<int> m_OnCountChanged { get; set; }
        NodeItemList.CategoryType Category { get; }
        NodeItemList.ItemFilterType FilterType { get; }
        NodeItemList.ItemSortType SortType { get; }
        bool OrderByAsc { get; }

        void SetCategory(NodeItemList.CategoryType newType);
        void SetFilter(NodeItemList.ItemFilterType newType);
        void SetFilterElement(Element ele);
        void SetFilterItemType(ItemType it);
        void SetSort(NodeItemList.ItemSortType newType);
        void UpdateData(NodeItemListStyle listStyle);
        void ForceUpdate();
    }
}
