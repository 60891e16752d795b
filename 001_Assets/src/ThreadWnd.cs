/*
 * Lists the map servers available for the current stage and lets the user switch to one. Start
 * posts C2M_RequestMapList once and sets WaitResponse. UpdateList applies an M2C_RequestMapList
 * only while that flag is set, and rebuilds one button for each server whose subset contains the
 * current stage's subset. Choosing a button asks for confirmation, then shows a switching screen,
 * stores the selected quest id and posts C2M_ChangeMapServer. Back and exit clear the quest
 * selection, while a confirmed switch keeps it.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;

public class ThreadWnd : BaseWnd
{
    public static ThreadWnd g_Instance;

    public Transform m_Grid;
    public GameObject m_CachedThreadBtn;

    /// <summary>
    /// Set when the request is posted and cleared by the first response, so later or unrequested
    /// lists are ignored.
    /// </summary>
    bool WaitResponse = false;

    /// <summary>
    /// Kept so OnDestroy can remove a confirmation dialog that is still open.
    /// </summary>
    CommonAskWnd m_ConfirmChangeWnd;

    /// <summary>
    /// Quest id given to Create; it is written to QuestManager only when a switch is confirmed.
    /// </summary>
    uint m_SelectQstId = 0;

    /// <summary>
    /// Buttons built by UpdateList; OnSelectMapItem also uses the list to reject objects that are
    /// not server buttons.
    /// </summary>
    protected readonly List<GameObject> m_MapServerObjects = new List<GameObject>();

    protected override void Start()
    {
        base.Start();
        // get current available map
        if (!WaitResponse)
        {
            NetworkTask.PostPacket(new C2M_RequestMapList());
            WaitResponse = true;
        }
    }

    #region MapServerList

    public void UpdateList(M2C_RequestMapList protocol)
    {
        // Only update as you invoked
        if (!WaitResponse)
        {
            return;
        }
        WaitResponse = false;

        // Cleanup (if happened)
        m_MapServerObjects.ForEach(o => { Destroy(o); });
        m_MapServerObjects.Clear();

        // Sorts servers by id in ascending order, so buttons follow id order.
        DB_MAP_SERVER[] servers = protocol.MapServerList.OrderBy(m => m.MapServerID).ToArray();

        for (int index = 0; index < servers.Length; ++index)
        {
            DB_MAP_SERVER mapServer = servers[index];
            // 해당 서버가 현재 위치 subSet을 포함할 때만 추가
            if (!mapServer.cSubset.Contains(StageWnd.NowStageData.cSubset))
            {
                // Skipped servers still advance index, so gaps appear; for example, if the server
                // at index 1 is skipped, the one at index 2 is placed 242 units below the
                // template.
                continue;
            }
            // The button is cloned from the template, and its name stores the server id for
            // OnSelectMapItem to parse.
            GameObject go = m_CachedThreadBtn.Duplicate(false);
            go.name = mapServer.MapServerID.ToString();
            go.transform.parent = m_Grid;
            go.transform.position = m_CachedThreadBtn.transform.position + Vector3.down * index * 121;
            go.SetActive(true);

            UILabel label = go.GetComponentInChildren<UILabel>();
            label.text = _STRING_.GetString(5211u) + "#" + mapServer.MapServerID;
            // The server the player is on now is shown in blue and the rest in white.
            label.color = (mapServer.MapServerID == PlayerParams.Instance.MapServerID) ? Color.blue : Color.white;

            m_MapServerObjects.Add(go);
        }
    }

    #endregion

    public override void Resume()
    {
        base.Resume();
        ThreadWnd.Create(true);
    }

    /// <summary>
    /// Destroys any earlier instance, loads a new one and registers it. It then stores the quest id
    /// that a confirmed switch will apply.
    /// </summary>
    public static ThreadWnd Create(bool isIgnorePreviousWnd = false, uint selectQstId = 0)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        g_Instance = DataLoadManager.Instance.LoadUI<ThreadWnd>("CalraRio/SetWndNew/ThreadWnd", true);

        g_Instance.transform.parent = MainPanel.Instance.Main;

        g_Instance.ChangeNowWnd(isIgnorePreviousWnd);

        g_Instance.m_SelectQstId = selectQstId;

        return g_Instance;
    }

    #region event

    protected void OnSelectMapItem(GameObject go)
    {
        if (!this.m_MapServerObjects.Contains(go))
        {
            return;
        }

        // The name is parsed as a byte, so server ids must lie within 0 to 255.
        byte serverID = byte.Parse(go.name);

        // Choosing the current server does nothing.
        if (serverID == PlayerParams.Instance.MapServerID)
        {
            return;
        }

        // Runs on yes: shows a 2.5-second switching screen, keeps the chosen quest id, requests
        // the server change, then exits without clearing that id.
        System.Func<bool> callback = () =>
        {
            Switching.CreateSwitching(2.5f);
            PlayerParams.Instance.QuestManager.m_QuestIdSelect = m_SelectQstId;
            NetworkTask.PostPacket(new C2M_ChangeMapServer()
            {
                MapServerID = serverID,
            });
            this.OnExitNotResetQstID();
            return true;
        };
        // The prompt text is string 5227 formatted with the chosen server id.
        m_ConfirmChangeWnd = CommonAskWnd.CreateCommonYesNoWnd(
            _STRING_.GetString(1017u)/*Title*/,
            string.Format(_STRING_.GetString(5227u), serverID)/* This is change point to server #{0} */,
            callback,
            null
            );
    }
   
    #endregion
    private void OnExitNotResetQstID()
    {
        base.OnClickExit();
    }
    
    private void OnBtnBack()
    {
        //--> Exit Reset QstID
        PlayerParams.Instance.QuestManager.m_QuestIdSelect = 0;
        BackToPreWnd();
    }

    private void OnBtnExit()
    {
        OnClickExit();
    }

    /// <summary>
    /// A plain exit also clears the selected quest; only the confirmed switch bypasses this by
    /// calling OnExitNotResetQstID directly.
    /// </summary>
    public override void OnClickExit()
    {
        PlayerParams.Instance.QuestManager.m_QuestIdSelect = 0;
        OnExitNotResetQstID();
    }

    /// <summary>
    /// Also destroys a confirmation dialog left open, so its callback, which uses this window, can
    /// no longer be clicked.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (m_ConfirmChangeWnd != null)
        {
            Destroy(m_ConfirmChangeWnd.gameObject);
        }
    }
}
