/*
 * Shows one guild log entry as a row. SetData takes the guild from PlayerParams, keeps the log
 * record for later reads through LogDB, and copies the record's name, action and time into three
 * labels. Start then moves the row onto its parent's layer.
 */
using System;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuildLogPanel : MonoBehaviour
{
    public DB_GUILD_DATA m_GuildRef;

    public GameObject m_ColliderMain;

    public UILabel m_PlayerName;
    public UILabel m_PlayerAction;
    public UILabel m_Time;

    private DB_GUILD_LOG m_LogDB;

    public DB_GUILD_LOG LogDB
    {
        get { return m_LogDB; }
    }

    public bool SetData(DB_GUILD_LOG glog)
    {
        m_GuildRef = PlayerParams.Instance.Guilds.m_Guild;
        m_LogDB = glog;
        m_PlayerName.text = glog.pName;
        m_PlayerAction.text = glog.pAction;
        m_Time.text = glog.lTime.ToString("MM/dd HH:mm");
        m_ColliderMain.gameObject.AddComponent<UIDragPanelContents>();

        return true;
    }

    // Use this for initialization

    private void Start()
    {
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
    }
}
