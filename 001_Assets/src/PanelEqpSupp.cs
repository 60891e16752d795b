/*
 * Fills a scrolling grid with 30 equipment support slots. The first N are real slots for the
 * current equip set, and the rest are clones of a hidden lock placeholder. Rebuilding destroys the
 * old slots, and repositioning waits until the end of the frame. The grid's y is restored from
 * m_GridPos, which Start records and Awake resets to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.Data;

public class PanelEqpSupp : MonoBehaviour
{
    public UIGrid m_Grid;
    public UIDraggablePanel m_DragPanel;
    public GameObject m_BackgroundLock;
    /// <summary>
    /// Zero is treated as "not recorded yet", so a grid truly at the world origin is never
    /// restored.
    /// </summary>
    private Vector3 m_GridPos = Vector3.zero;
    private List<GameObject> m_SlotList = new List<GameObject>();

    // 构造方法
    public void SetData(GameObject ar)
    {
        // The lock object is only a template to clone, so the template itself stays hidden.
        m_BackgroundLock.gameObject.SetActive(false);
        transform.parent = ar.transform;
        transform.position = ar.transform.position;
    }

    // 更新UIGrid中的Item列表
    public void UpdateItemList()
    {

        m_SlotList.ForEach(go => Destroy(go));
        m_SlotList.Clear();

        DB_EQPSET_DATA currentSetDB = AttribBottomSupp.GetCurrentEqpSupp();

        uint i = 0;
        // The count is checked again on each pass. If it is 30 or more, the lock loop below adds
        // nothing.
        for (; i < DB_EQPSET_DATA.EqpSuppCountGet(currentSetDB); i++)
        {
            NodeEqpSlot node = NodeEqpSlot.CreateSupportForAttribWnd(m_Grid, (int)i);
            node.m_EqpSlotBackground.atlas = DataLoadManager.Instance.LoadAtlas("Atlas/ui_main/ui_main");

            node.GetComponent<UIButtonOffset>().enabled = false;
            if (AttribBottomSupp.IsWeapon())
            {
                node.m_EqpSlotBackground.spriteName = "IconFrame0041";
            }
            // Checked after the weapon case, so shield wins if both are true.
            if (AttribBottomSupp.IsShield())
            {
                node.m_EqpSlotBackground.spriteName = "IconFrame0028";
            }
            node.name = i.ToString("00000");
            m_SlotList.Add(node.gameObject);
        }
        for (; i < 30; i++)
        {
            GameObject go = m_BackgroundLock.Duplicate();
            go.gameObject.AddComponent<UIDragPanelContents>();
            go.SetActive(true);
            go.transform.parent = m_Grid.transform;
            go.transform.localPosition = Vector3.zero;
            // Numbering continues from the real slots, so with 4 supports the locks are named
            // 00004–00029 and sort after them.
            go.name = i.ToString("00000");
            m_SlotList.Add(go);
        }

        // Destroy is deferred, so repositioning at end of frame lays out the grid after the old
        // slots are gone.
        StartCoroutine(DelayToReposition());

        // Before Start has recorded a position, the grid is left where it is.
        if (Vector3.zero != m_GridPos)
            m_Grid.transform.position = new Vector3(m_Grid.transform.position.x, m_GridPos.y, m_Grid.transform.position.z);
    }

    IEnumerator DelayToReposition()
    {
        yield return new WaitForEndOfFrame();
        m_Grid.repositionNow = true;
    }

    void Awake()
    {
        m_GridPos = Vector3.zero;
    }

    public void UpdateGridAnchor()
    {
        m_GridPos = m_Grid.transform.position;
    }

    void Start()
    {
        // Records the grid's starting world position, which UpdateItemList then restores.
        UpdateGridAnchor();
    }

}
