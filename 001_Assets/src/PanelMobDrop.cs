/*
 * Builds the grid of drop slots for the monster selected in the album. SetData attaches the panel
 * to an anchor and builds the grid. UpdateItemMobDrop destroys the old slots and makes enough new
 * ones to cover the selected row's drop count, rounded up to whole rows of three. Start records
 * the grid's position, which each later rebuild puts back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN;

public class PanelMobDrop : MonoBehaviour
{
    public UIGrid m_Grid = null;
    public UIDraggablePanel m_DragPanel = null;

    private Vector3 m_GridPos = Vector3.zero;

    private List<NodeEqpSlot> m_DropItemList = new List<NodeEqpSlot>();

    // ===== Public Inferface Function

    public void SetData(GameObject ar)
    {
        transform.parent = ar.transform;
        transform.position = ar.transform.position;

        UpdateItemMobDrop();
    }

    public void UpdateItemMobDrop()
    {
        m_DropItemList.ForEach(delegate(NodeEqpSlot item)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        });
        m_DropItemList.Clear();

        int nItemMax = 0;
        if (null != MobAlbumWnd.g_Instance && null != MobAlbumWnd.g_MobSelected
            && 0 <= MobAlbumWnd.g_MobSelected.GetDropItemListCount()
            )
        {
            nItemMax = MobAlbumWnd.g_MobSelected.GetDropItemListCount();
            
        }

        // 須要幾排
        nItemMax = (nItemMax - 1) / 3 + 1;
        // Before this line nItemMax holds the number of rows, and this turns it into slots. 0
        // drops gives (−1)/3, which truncates to 0, plus 1, so one row of 3 slots. 4 drops gives 2
        // rows and 6 slots.
        nItemMax *= 3;
        nItemMax = ( nItemMax < 0 ) ? 0 : nItemMax;

        for (int i = 0; i < nItemMax; i++)
        {
            NodeEqpSlot slot = NodeEqpSlot.CreateForMonsterAlbum(m_Grid, i);
            slot.name = i.ToString("00000");
            m_DropItemList.Add(slot);
        }

        m_Grid.repositionNow = true;

        // SetData runs during the window's setup, before Start has recorded a position, so the
        // first build leaves the grid where it is.
        if (Vector3.zero != m_GridPos)
            m_Grid.transform.position = m_GridPos;
    }

    // ===== Unity Flow Function

    void Awake()
    {
        m_GridPos = Vector3.zero;
    }

    void Start()
    {
        // Records the grid's starting position after layout, for later rebuilds to return to.
        m_GridPos = m_Grid.transform.position;
    }
}
