/*
 * Lists the players waiting to join the current chat room, rebuilding its grid from ChatRoomWnd's
 * applier list each time SetData is called.
 */
using UnityEngine;

using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

public class ChatRoomApplyListWnd : MonoBehaviour
{
    public GameObject m_ApplyListObjProto;

    public UIGrid m_ApplyListGrid;
    public UIScrollBar m_ApplyListScrollBar;

    // 資料輸入
    public void SetData()
    {
        m_ApplyListGrid.transform.DestroyChildrenObjects();
        // Needs ChatRoomWnd.g_Instance to exist. Rows from an earlier call are cleared first, and
        // a new row is made per applier.
        foreach (var data in ChatRoomWnd.g_Instance.ApplierList)
        {
            ChatRoomApplyObj tApplyObj = m_ApplyListObjProto.Duplicate<GameObject>(false).GetComponent<ChatRoomApplyObj>();
            tApplyObj.transform.parent = m_ApplyListGrid.transform;
            tApplyObj.transform.localPosition = Vector3.zero;
            tApplyObj.SetData(data);
            tApplyObj.gameObject.SetActive(true);
        }
        m_ApplyListGrid.repositionNow = true;
        m_ApplyListScrollBar.scrollValue = 0f;
    }


    public void CloseWnd()
    {
        // Only hides the window, so it can be shown again and refilled by SetData.
        base.gameObject.SetActive(false);
    }
}
