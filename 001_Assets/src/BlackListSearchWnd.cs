/*
 * Shows a search window for picking players to add to the blacklist. SearchFriend posts a name
 * search to the server. The results come back through LoadData, which rebuilds the grid with one
 * FriendListObj copy per eligible player. QuickUpdate later prunes entries that have since joined
 * the blacklist. Create keeps a single instance in g_Instance, parented under the main foreground
 * panel, and CloseWnd destroys it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;



public class BlackListSearchWnd : MonoBehaviour
{
    /// <summary>
    /// Set only by Create. Unity's overloaded null check reads it as false once CloseWnd has
    /// destroyed the object, so Create can then load a fresh window.
    /// </summary>
    public static BlackListSearchWnd g_Instance = null;

    public GameObject m_FriendListObj;

    public UIInput m_SearchInput;
    public UIScrollBar m_SearchScroll;
    public UIGrid m_SearchGrid;

    public void SearchFriend()
    {
        // Text whose label is drawn in any color but black is refused the same way as empty text,
        // and no packet is sent.
        if (m_SearchInput.label.color != Color.black || string.IsNullOrEmpty(m_SearchInput.text))
        {
            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1011), TELRELIN.GameData._STRING_.GetString(4466));
            return;
        }
        C2M_FriendNameSearch tPacket = new C2M_FriendNameSearch();
        tPacket.pInputName = m_SearchInput.text;
        tPacket.SearchType = 1;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(tPacket);
    }

    public void LoadData(DB_CLIENT_DATA[] clients)
    {
        m_SearchGrid.transform.DestroyChildrenObjects();

        if (clients.Length <= 0)
        {
            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1017), TELRELIN.GameData._STRING_.GetString(4446));
            return;
        }
        // Results are ordered by the absolute ordinal comparison against the typed text, so an
        // exact name match scores 0 and comes first. The player's own entry and already
        // blacklisted players are skipped.
        foreach (DB_CLIENT_DATA tClient in clients.OrderBy((c) => { return Math.Abs(String.CompareOrdinal(c.name, m_SearchInput.text)); }))
        {
            if (PlayerParams.Instance.Friends.BlackListIDs.Contains(tClient.login_id) || tClient.login_id == PlayerParams.Instance.m_lLoginID)
                continue;

            FriendListObj tFriend = m_FriendListObj.Duplicate<GameObject>(false).GetComponent<FriendListObj>();



            tFriend.transform.parent = m_SearchGrid.transform;
            NGUITools.SetLayer(tFriend.gameObject, m_SearchGrid.gameObject.layer);
            tFriend.transform.localPosition = Vector3.zero;
            tFriend.SetData(tClient);
    

            tFriend.BlackListMode();
         
            tFriend.gameObject.SetActive(true);
        }
        m_SearchGrid.repositionNow = true;
        m_SearchScroll.scrollValue = 0.0f;

        // Reached when every returned player was filtered out, which gets its own message,
        // separate from the empty-result one above.
        if (m_SearchGrid.transform.childCount <= 0)
        {
            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1017), TELRELIN.GameData._STRING_.GetString(4491));
        }
    }
  
    public void QuickUpdate()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable during this loop.
        for (int i = 0; i < m_SearchGrid.transform.childCount; i++)
        {
            FriendListObj friendObj = m_SearchGrid.transform.GetChild(i).gameObject.GetComponent<FriendListObj>();
            if (friendObj != null)
            {
                if (PlayerParams.Instance.Friends.BlackListIDs.Contains(friendObj.m_ClientData.login_id))
                {
                    GameObject.Destroy(friendObj.gameObject);
                }
            }
        }
        StartCoroutine(FixPosition(m_SearchGrid.transform.parent.gameObject.GetComponent<UIDraggablePanel>()));
        m_SearchGrid.repositionNow = true;
    }

    IEnumerator FixPosition(UIDraggablePanel aDragPanel)
    {
        // Waiting to the end of the second frame lets the deferred destroys and the grid
        // reposition requested below take effect before the panel is clamped to its bounds.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        aDragPanel.RestrictWithinBounds(false);
    }

    /// <summary>
    /// 關閉視窗
    /// </summary>
    public void CloseWnd()
    {
        GameObject.Destroy(gameObject);
    }
    // 創建
    public static void Create()
    {
        if (g_Instance)
            return;
        g_Instance = DataLoadManager.Instance.LoadUI<BlackListSearchWnd>("CalraRio/FriendWnd/BlackListSearchWnd");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
    }
}
