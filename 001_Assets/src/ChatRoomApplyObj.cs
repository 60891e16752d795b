/*
 * One row of the chat room applicant list. SetData shows an applicant's name, level, battle
 * strength, job icon, player icon and how long ago they last played, and keeps their login id.
 * AcceptMember and RejectMember send that id with the current chat room id to admit or remove the
 * applicant.
 */
using System;
using System.IO;

using UnityEngine;

using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

public class ChatRoomApplyObj : MonoBehaviour
{
    public UILabel m_ApplierName;
    public UILabel m_LastPlayTime;
    public UILabel m_Level;
    public UISprite m_JobIcon;
    public UILabel m_BattlePoint;
    public UISprite m_MemberIcon;

    public GameObject m_AnchorPlayerIcon;
    GuildIcon m_PlayerIcon;

    public long m_PlayerID = 0;
    public DateTime m_LogOutTime;

    // 實際參數灌注
    public void SetData(DB_CLIENT_DATA data)
    {
        m_ApplierName.text = data.name;
        m_Level.text = data.CurrentJobLevel.ToString();
        m_BattlePoint.text = data.BattleStrength.ToString();
        
        TELRELIN.Game.Client.UtilityUI.SetJobIcon(m_JobIcon, data.CurrentJobType, true);
        m_MemberIcon.SetActive(false);

        if (m_PlayerIcon == null)
            m_PlayerIcon = GuildIcon.Create(m_AnchorPlayerIcon, GuildIcon.Style.Px80, GuildIcon.TYPE.Player);
        m_PlayerIcon.SetPlayerIcon(data);

        m_PlayerID = data.login_id;
        // A logout later than the last login means the applicant is offline. The time since logout
        // is measured against server time and shown at a coarse scale.
        if (data.LastLogoutTime > data.LastLoginTime)
        {

            TimeSpan ts = PlayerParams.ServerTime.Subtract(data.LastLogoutTime);
            // Examples: 30 seconds gives format 4407 with "1", 90 minutes reaches format 4408 with
            // Hours 1, 2.5 days reaches 4409 with Days 2, and anything past 3 days uses 4410 with
            // "3".
            if (ts.TotalMinutes < 1)
            {
                m_LastPlayTime.text = _STRING_.Format(4407, "1");
            }
            else if (ts.TotalHours < 1)
            {
                m_LastPlayTime.text = _STRING_.Format(4407,ts.Minutes);
            }
            else if (ts.TotalDays < 1)
            {
                m_LastPlayTime.text = _STRING_.Format(4408, ts.Hours);
            }
            else if (ts.TotalDays < 3)
            {
                m_LastPlayTime.text = _STRING_.Format(4409, ts.Days);
            }
            else if (ts.TotalDays > 3)
            {
                m_LastPlayTime.text = _STRING_.Format(4410, "3");
            }
            else
            {
                m_LastPlayTime.text = ts.TotalSeconds.ToString();

            }

            m_LogOutTime = data.LastLogoutTime;
        }
        else
        {
            m_LastPlayTime.text = _STRING_.GetString(4406);
            // An online applicant gets a logout time one second past local now.
            m_LogOutTime = System.DateTime.Now.AddSeconds(1);
        }
    }

    // 准入加入聊天室的請求
    public void AcceptMember()
    {
        // Uses the login id stored by SetData, so SetData must have run first.
        C2M_AddChatRoomMember tPacket = new C2M_AddChatRoomMember();
        tPacket.lPlayerID = m_PlayerID;
        tPacket.lRoomID = PlayerParams.Instance.Chats.NowChatRoomCommonId;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(tPacket);
    }

    // 拒絕加入聊天室的請求
    public void RejectMember()
    {
        C2M_RemoveChatRoomMember tPacket = new C2M_RemoveChatRoomMember();
        tPacket.lPlayerID = m_PlayerID;
        tPacket.lRoomID = PlayerParams.Instance.Chats.NowChatRoomCommonId;
        TELRELIN.NetworkTasks.NetworkTask.PostPacket(tPacket);
    }

    public void QuitChatRoom()
    {
    }

    // 初始化
    void Start()
    {
        // 設定與父物件相同的圖層
        NGUITools.SetLayer(gameObject, transform.parent.gameObject.layer);
        // Lets dragging this row scroll the panel it sits in.
        gameObject.AddComponent<UIDragPanelContents>();
    }
}
