/*
 * Per-slot data for an item grid: it keeps the item record, its slot group and index, and owns at
 * most one visual at a time, either a full NodeItemPanel or a lighter NodeItemPanelDummy.
 * FactoryItemPanel queues slots by PanelState and later calls ItemPanelMake or ItemPanelDelete;
 * visuals come from the list's dummy depot or the panel pool when present and are otherwise
 * created and destroyed. Equipment data and attributes are loaded lazily from the item record and
 * dropped whenever the record is replaced.
 */
using System;
using UnityEngine;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols.Structure;

public class DataItemPanel : MonoBehaviour, IItemPanel
{
    #region Properties

    /// <summary>
    /// ToDel, ToMake and ToDummy are the states FactoryItemPanel sets when queueing a slot.
    /// </summary>
    public enum PanelState : byte
    {
        None = 0,
        Head = 1,
        Tail = 2,
        ToDel = 3,
        ToMake = 4,
        ToDummy = 5,
    }

    private bool m_IsSelected = false;
    public bool IsSelected
    {
        get
        {
            // A slot on an inactive object reads as unselected even if the flag is set.
            return m_IsSelected && this.gameObject.activeInHierarchy;
        }
        set
        {
            m_IsSelected = value;
            if (ItemPanel != null)
            {
                // Only a full panel has a frame; while a dummy or nothing is shown, the flag is
                // stored without visible change.
                ItemPanel.m_SelectFrame.gameObject.SetActive(value);
            }
        }
    }

    public bool IsGray { get; set; }

    public bool IsSeen
    {
        get
        {
            // Visible window around the index returned by GridIndex(-100): with 20 there, indices
            // 18 to 27 count as seen.
            int visibleLastIndex = m_ItemList.GridIndex(-100);
            if (visibleLastIndex - 3 < Index && Index < visibleLastIndex + 8)
                return true;

            return false;
        }
    }

    #endregion

    #region Privates

    #region Dependencies

    public PanelState m_PanelState = PanelState.None;

    public IUnitPool<NodeItemPanel> panelPool
    {
        get
        {
            return m_PanelPool;
        }
    }
    private IUnitPool<NodeItemPanel> m_PanelPool = null;

    public INodeItemList m_ItemList { get; private set; }

    public ITEM.UI_GROUP Group;
    public uint Index;

    #endregion //Dependencies

    private NodeItemPanel ItemPanel;
    private NodeItemPanelDummy m_ItemDummy;

    public IItemPanelFacade Facade
    {
        get
        {
            if (ItemPanel != null)
            {
                return ItemPanel;
            }
            if (m_ItemDummy != null)
            {
                return m_ItemDummy;
            }
            return null;
        }
    }

    public void ItemPanelMake(bool dummy)
    {
        if (dummy)
        {
            // Dummy
            if (ItemPanel != null)
            {
                // A full panel is never replaced by a dummy here.
                return;
            }

            if (m_ItemDummy == null)
            {
                var fromDepot = false;

                if (m_ItemList.panelDepotDummy != null)
                {
                    m_ItemDummy = m_ItemList.panelDepotDummy.Pop();
                    fromDepot = true;
                }

                if (m_ItemDummy == null)
                {
                    m_ItemDummy = MainScreenControll.g_Instance.CreatePrefabItemPanelDummy();
                    fromDepot = false;
                }

                m_ItemDummy.SetData(this);
                // Only a dummy reused from the depot has Start called by hand here.
                if (fromDepot)
                {
                    m_ItemDummy.Start();
                }
            }
        }
        else
        {
            // Formal
            if (m_ItemDummy != null)
            {
                // Switching to a full panel first returns the dummy to its depot, or destroys it
                // without one, so the slot never holds both.
                if (m_ItemList.panelDepotDummy != null)
                {
                    m_ItemList.panelDepotDummy.Push(m_ItemDummy);
                }
                else
                {
                    GameObject.Destroy(m_ItemDummy.gameObject);
                }
                m_ItemDummy = null;
            }

            if (ItemPanel == null)
            {
                // Without a pool a new panel is created; with one a recycled panel is popped.
                if (panelPool == null)
                {
                    ItemPanel = NodeItemPanel.Create(this);
                }
                else
                {
                    ItemPanel = NodeItemPanel.Pop(this, panelPool);
                }
            }
        }
    }

    public void ItemPanelDelete()
    {
        if (m_ItemDummy != null)
        {
            if (m_ItemList.panelDepotDummy != null)
            {
                m_ItemList.panelDepotDummy.Push(m_ItemDummy);
            }
            else
            {
                GameObject.Destroy(m_ItemDummy.gameObject);
            }
            m_ItemDummy = null;
        }

        if (ItemPanel != null)
        {
            if (panelPool != null)
            {
                NodeItemPanel.Push(this, ItemPanel);
                ItemPanel = null;
            }
            else
            {
                GameObject.Destroy(ItemPanel.gameObject);
                ItemPanel = null;
            }
        }
    }

    public DB_ITEM_DATA m_DBItem
    {
        get
        {
            return m_DBItemPtr;
        }
        set
        {
            // Replacing the record drops both caches so they reload for the new item.
            m_EquipAttr = null;
            m_EqpData = null;
            m_DBItemPtr = value;
        }
    }    
    private DB_ITEM_DATA m_DBItemPtr;

    public _ATTRIB_ EquipAttr
    {
        get
        {
            if (null != m_EquipAttr)
            {
                return m_EquipAttr;
            }

            var eqpData = EqpData;
            if (eqpData == null)
            {
                m_EquipAttr = null;
            }
            else
            {
                m_EquipAttr = _ITEM_EquipExpansion.GetRankAttrInReinforce(m_DBItemPtr.ItemData, m_DBItemPtr.Rank, eqpData.reinforce);
            }

            return m_EquipAttr;
        }
    }    
    private _ATTRIB_ m_EquipAttr;

    public DB_EQUIP_ITEM_DATA EqpData
    {
        get
        {
            if (m_EqpData != null) { return m_EqpData; }

            // A null load result is not cached, so each access retries the load.
            return m_EqpData = DB_EQUIP_ITEM_DATA.Load(m_DBItemPtr);
        }
    }
    private DB_EQUIP_ITEM_DATA m_EqpData;

    public byte Reinforce
    {
        get
        {
            return EqpData == null ? (byte)0 : EqpData.reinforce;
        }
    }

    public void UpdateData(DB_ITEM_DATA data)
    {
        // Same ID, count and lock state means nothing shown would change, so the update is
        // skipped.
        if (m_DBItem != null
            && m_DBItem.UniqID == data.UniqID
            && m_DBItem.nCount == data.nCount
            && m_DBItem.IsLocked == data.IsLocked)
        {
            return;
        }

        m_DBItem = data;
        // With only a dummy or no visual, just the record is updated.
        if (ItemPanel == null)
        {
            return;
        }

        ItemPanel.SetData(data, ItemPanel.Group, ItemPanel.Index);
        ItemPanel.m_NodeItem.UpdateDisplay(false);
    }

    #endregion //Privates

    #region IItemPanel

    /// <summary>
    /// Copies the slot's parameters; no visual is built here.
    /// </summary>
    public void SetData(ItemPanelParam p)
    {
        Group = p.group;
        Index = p.index;
        m_DBItem = p.item;
        m_PanelPool = p.panelPool;
        m_ItemList = p.itemList;
    }

    #endregion //IItemPanel
}
