/*
 * Links an item panel's UIDragPanelContents to the UIDraggablePanel above a DataItemPanel, so
 * dragging the item scrolls its list.
 */
using UnityEngine;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Data;
using static TELRELIN.Game.Client.ITEM;
using TELRELIN.Game.Client;
using TELRELIN.Network.Protocols.Structure;

public class BaseItemPanel<T> : IBaseUI<T>
{
    protected UIDragPanelContents m_DragPanelContent;

    protected void SetDragPanel(DataItemPanel dip)
    {
        // The component is fetched or added once and cached; later calls only rebind the draggable
        // panel.
        if (m_DragPanelContent == null)
        {
            m_DragPanelContent = gameObject.GetOrAddComponent<UIDragPanelContents>();
        }
        if (m_DragPanelContent != null && dip != null)
        {
            m_DragPanelContent.draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(dip.gameObject);
        }
    }
}
