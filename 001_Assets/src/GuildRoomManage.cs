/*
 * Builds the guild room and maid pickers. Create loads the window under the popup layer and calls
 * SetData. SetData clones one button per entry of the full room and maid lists into two grids. It
 * then gives each button its id, the list allowed at the guild's current level and its facility
 * type. Going back either submits facility changes through GuildConfig or destroys the window.
 */
using System.Collections.Generic;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Game;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuildRoomManage : MonoBehaviour
{
    public static GuildBtnMaidSelect g_RoomNow;
    public static GuildBtnMaidSelect g_MaidNow;

    public GuildBtnMaidSelect[] m_BtnRooms;
    public GuildBtnMaidSelect[] m_BtnMaids;

    public GuildBtnMaidSelect m_BtnRoomPrefab;
    public GuildBtnMaidSelect m_BtnMaidPrefab;

    public UIGrid m_GridRoom;
    public UIGrid m_GridMaid;


    public static GuildRoomManage g_Instance = null;

    public static GuildRoomManage Create()
    {
        g_Instance = DataLoadManager.Instance.LoadUI<GuildRoomManage>("CalraRio/GuildWnd/GuildRoomManage", true);
        g_Instance.transform.parent = MainPanel.Instance.Popup;
        g_Instance.transform.localPosition = Vector3.zero;

        g_Instance.SetData();

        return g_Instance;
    }

    public void SetData()
    {
        List<uint> roomM = _GUILD_INFO_.GetGuildRooms(PlayerParams.Instance.Guilds.m_Guild.cLevel);
        // The lists fetched with 255 decide how many buttons exist. The current-level lists are
        // passed to every button to compare against.
        List<uint> roomL = _GUILD_INFO_.GetGuildRooms(255);
        List<uint> maidM = _GUILD_INFO_.GetGuildMaids(PlayerParams.Instance.Guilds.m_Guild.cLevel);
        List<uint> maidL = _GUILD_INFO_.GetGuildMaids(255);

        m_BtnRooms = new GuildBtnMaidSelect[roomL.Count];
        m_BtnMaids = new GuildBtnMaidSelect[maidL.Count];

        for (int i = 0; i < m_BtnRooms.Length; ++i)
        {
            if (null != m_BtnRooms[i])
            {
                Destroy(m_BtnRooms[i].gameObject);
            }
            m_BtnRooms[i] = m_BtnRoomPrefab.gameObject.Duplicate(false).GetComponent<GuildBtnMaidSelect>();
            m_BtnRooms[i].transform.parent = m_GridRoom.transform;
            m_BtnRooms[i].transform.localPosition = Vector3.zero;
            // Zero-padded names keep text order equal to index order, so 7 becomes 00007 and sorts
            // before 00010.
            m_BtnRooms[i].name = i.ToString("00000");
        }
        // Asks the grid to lay out the new children on its next update.
        m_GridRoom.repositionNow = true;

        for (int i = 0; i < m_BtnMaids.Length; ++i)
        {
            if (null != m_BtnMaids[i])
            {
                Destroy(m_BtnMaids[i].gameObject);
            }
            m_BtnMaids[i] = m_BtnMaidPrefab.gameObject.Duplicate(false).GetComponent<GuildBtnMaidSelect>();
            m_BtnMaids[i].transform.parent = m_GridMaid.transform;
            m_BtnMaids[i].transform.localPosition = Vector3.zero;
            m_BtnMaids[i].name = i.ToString("00000");
        }
        m_GridMaid.repositionNow = true;

        // Data is set only after both grids are filled; button i gets entry i of the full list.
        for (int i = 0; i < m_BtnRooms.Length; ++i)
        {
            m_BtnRooms[i].SetData(roomL[i], roomM, _GUILD_FACILITY_.TYPE.GUILD_ROOM);
        }

        for (int i = 0; i < m_BtnMaids.Length; ++i)
        {
            m_BtnMaids[i].SetData(maidL[i], maidM, _GUILD_FACILITY_.TYPE.GUILD_MAID);
        }
    }

    public void OnClose()
    {
        Object.Destroy(gameObject);
    }

    /// <summary>
    /// Called when [BTN back].
    /// </summary>
    private void OnBtnBack()
    {
        // With no GuildConfig instance, nothing happens. If facilities are unchanged the window
        // just closes; otherwise OnSubmit(true) handles it.
        if (null != GuildConfig.g_Instance)
        {
            if (GuildConfig.g_Instance.IsGuildFacilitiesChanged())
            {
                GuildConfig.g_Instance.OnSubmit(true);
            }
            else
            {
                OnClose();
            }
        }
    }
}
