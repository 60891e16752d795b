/*
 * Shows the player's current chat room, taken from PlayerParams.Instance.Chats.NowChatRoomCommon:
 * it fills the room labels and icon, rebuilds one member row per accepted member, and collects
 * members who are still applying. The static Create is the entry point. It destroys any window
 * held in g_Instance, loads a new one and runs InitData before ChangeNowWnd. If no room id is set,
 * it opens the friend list instead. Resume rebuilds through Create. Quitting asks for confirmation
 * first, then posts a remove-member packet for the player and the current room id.
 */
using System.Collections.Generic;
using System.Text;
using TELRELIN.Data;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;

public class ChatRoomWnd : BaseWnd
{
    /// <summary>
    /// Holds the single live window. Create destroys the object referenced here before loading a
    /// replacement.
    /// </summary>
    public static ChatRoomWnd g_Instance = null;

    public ChatRoomApplyListWnd m_ApplyListWnd = null;

    /// <summary>
    /// Rebuilt from empty on every CheckApplier call. It holds the room members whose membership
    /// record for this room is in the applier state.
    /// </summary>
    public List<DB_CLIENT_DATA> ApplierList = new List<DB_CLIENT_DATA>();

    public UnityEngine.GameObject m_NewApplierMark = null;

    public UISprite m_IconPic = null;
    public UnityEngine.GameObject m_AnchorRoomIcon = null;
    GuildIcon m_IconAsPlayer = null;
    public UILabel m_IconText = null;
    public UILabel m_StarterName = null;
    public UILabel m_RoomName = null;
    public UILabel m_MemberCount = null;
    public UILabel m_ActiveMemberCount = null;

    public UnityEngine.GameObject m_ChatRoomMemberProto = null;
    public UIGrid m_MemberGrid = null;
    public UIScrollBar m_MemberScroll = null;

    public void InitData()
    {
        SetData();
    }

    public void SetData()
    {
        CheckApplier();
        SetNowRoom();
    }

    /// <summary>
    /// Looks up each member's membership record whose lRoomID matches the room's lUniqueID. Members
    /// with no matching record are skipped, and only the first match per member is used.
    /// </summary>
    public void CheckApplier()
    {
        ApplierList.Clear();

        var room = PlayerParams.Instance.Chats.NowChatRoomCommon;
        if (room != null)
        {
            foreach (DB_CLIENT_DATA member in room.MemberList)
            {
                DB_ChatRoom_Member roommemberdata = null;
                foreach (DB_ChatRoom_Member MemberInfo in member.ChatRoomMemberData)
                {
                    if (MemberInfo.lRoomID == room.lUniqueID)
                    {
                        roommemberdata = MemberInfo;
                        break;
                    }
                }
                if (roommemberdata == null)
                    continue;

                if (roommemberdata.cState == DB_ChatRoom_Member.STATE_APPLIER)
                {
                    ApplierList.Add(member);
                }
            }
        }

        // With no current room the list stays empty, so the mark is hidden.
        m_NewApplierMark.SetActive(ApplierList.Count > 0);
    }

    /// <summary>
    /// Returns early when there is no current room, which leaves the labels and grid from the
    /// previous call unchanged.
    /// </summary>
    public void SetNowRoom()
    {
        int activeCount = 0;
        int memberCount = 0;

        var room = PlayerParams.Instance.Chats.NowChatRoomCommon;
        if (room == null)
            return;

        // The room icon is built from the room's cIcon and the first member's login id. It is
        // skipped when the member list is empty.
        if (0 < room.MemberList.Length)
        {
            ChatRoomListObj.SetChatRoomIcon(new PlayerIconInitParam(room.cIcon, room.MemberList[0].login_id), ref m_IconAsPlayer, m_AnchorRoomIcon, m_IconPic, GuildIcon.Style.Px110);
        }

        m_RoomName.text = room.pName;
        m_StarterName.text = room.pStarterName;
        m_IconText.text = room.pStarterName;

        // Existing rows are destroyed first, so calling this again does not duplicate members.
        m_MemberGrid.DestroyChildrenObjects();
        foreach (DB_CLIENT_DATA member in room.MemberList)
        {
            // At most one row is made per member, because both paths break after the record for
            // this room. An applier record breaks without a row, so appliers are neither shown nor
            // counted.
            foreach (DB_ChatRoom_Member MemberInfo in member.ChatRoomMemberData)
            {
                if (MemberInfo.lRoomID != room.lUniqueID)
                    continue;

                if (MemberInfo.cState == DB_ChatRoom_Member.STATE_APPLIER)
                    break;

                ChatRoomMemberObj obj = m_ChatRoomMemberProto.gameObject.Duplicate(false).GetComponent<ChatRoomMemberObj>();
                obj.transform.parent = m_MemberGrid.transform;
                obj.transform.localPosition = UnityEngine.Vector3.zero;
                obj.SetData(member);
                obj.gameObject.SetActive(true);

                memberCount++;
                // A member counts as active when their last login is later than their last logout.
                // For example, a login at 10:05 after a logout at 10:00 is active, and equal times
                // count as offline.
                if (member.LastLoginTime > member.LastLogoutTime)
                {
                    activeCount++;
                }
                break;
            }
        }
        // Grid reposition and scroll reset run after all rows are added, so the list starts at the
        // top.
        m_MemberGrid.repositionNow = true;
        m_MemberScroll.scrollValue = 0f;

        // The denominator is fixed text. Three rows give "3/99".
        m_MemberCount.text = memberCount.ToString() + "/" + "99";
        m_ActiveMemberCount.text = activeCount.ToString() + "/" + "99";
    }

    public void ClickOpenInviteListWnd()
    {
        // 초대 목록 띄우기
        ChatRoomInviteWnd.Create(false);
    }

    public void ClickOpenApplyListWnd()
    {
        // The sub-window is activated before SetData fills it.
        m_ApplyListWnd.gameObject.SetActive(true);
        m_ApplyListWnd.SetData();
    }

    public void ClickQuitButton()
    {
        CommonAskWnd.CreateCommonYesNoWnd(
            _STRING_.GetString(1017),
            _STRING_.Format(4454, m_RoomName.text),
            ConfirmQuit, null
            );
    }

    /// <summary>
    /// Yes callback of the quit dialog. It posts the removal for the current room id and returns
    /// true to the dialog.
    /// </summary>
    public bool ConfirmQuit()
    {
        NetworkTask.PostPacket(new C2M_RemoveChatRoomMember()
        {
            lPlayerID = PlayerParams.Instance.m_lLoginID,
            lRoomID = PlayerParams.Instance.Chats.NowChatRoomCommonId,
        });

        return true;
    }

    public void ClickCloseButton()
    {
        OnClickExit();
    }

    public void ClickBackButton()
    {
        BackToPreWnd();
    }

    /// <summary>
    /// Rebuilds the whole window through Create(true), which destroys this instance and loads a
    /// fresh one.
    /// </summary>
    public override void Resume()
    {
        base.Resume();
        Create(true);
    }

    public static void Create(bool isResume = false)
    {
        if (g_Instance != null)
        {
            UnityEngine.GameObject.Destroy(g_Instance.gameObject);
        }

        // A room id of zero or below means there is no room to show, so the friend list opens
        // instead.
        if (PlayerParams.Instance.Chats.NowChatRoomCommonId <= 0)
        {
            FriendListWnd.Create(true);
            return;
        }

        g_Instance = DataLoadManager.Instance.LoadUI<ChatRoomWnd>("CalraRio/FriendWnd/ChatRoomWnd", true);

        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.gameObject.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);

        // Data is filled before ChangeNowWnd receives the resume flag.
        g_Instance.InitData();
        g_Instance.ChangeNowWnd(isResume);
    }
}
