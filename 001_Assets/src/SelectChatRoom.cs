/*
 * Two NGUI row components for chat-room screens. ChatRoomListObj fills a row from either full room
 * data or simple search data and draws the room icon. Its clicks work in two steps: the first
 * click on a row stores that row's id in FriendListWnd and points the shared function button at
 * the row, and a second click on the same id opens the room or applies to join it. Selection lives
 * in FriendListWnd's selected-id fields and in the global chat params, so each row compares its id
 * against them when it is filled. ChatRoomMemberObj fills a member row with name, icon and a
 * coarse time-since-logout label.
 */
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using System;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;

public class ChatRoomListObj : MonoBehaviour
{
	void Start()
	{
		// Taking the parent's layer keeps the row rendered by the same UI camera as its grid, and
		// UIDragPanelContents lets a drag that starts on the row scroll the enclosing panel.
		NGUITools.SetLayer(gameObject, gameObject.transform.parent.gameObject.layer);
		gameObject.AddComponent<UIDragPanelContents>();
	}
	
	void Awake()
	{
		// Placeholder text that the two fill methods overwrite; the last-chat label keeps this
		// text when the room reports no chat time.
		m_ChatRoomName.text     = _STRING_.GetString((uint)FriendString.CHAT_ROOM);
		m_LastChatTime.text     = _STRING_.GetString((uint)FriendString.THREE_DAYS_WITHOUT_CHAT);
        m_MemberCount.text      = "0/99";
	}

	public void OpenCreateChatRoomWnd()
	{
        // When both windows exist, SelectChatRoomWnd wins; the name input is cleared so text from
        // an earlier attempt does not carry over.
        if (SelectChatRoomWnd.g_Instance != null)
        {
            SelectChatRoomWnd.g_Instance.m_ChatRoomNameInput.text = string.Empty;
            SelectChatRoomWnd.g_Instance.m_CreateChatRoomWnd.SetActive(true);
        }
        else if (FriendListWnd.g_Instance != null)
        {
            FriendListWnd.g_Instance.m_ChatRoomNameInput.text = string.Empty;
            FriendListWnd.g_Instance.m_CreateaChatRoomWnd.SetActive(true);
        }
	}
	
	public void SetChatRoomData( TELRELIN.Network.Protocols.Structure.DB_ChatRoom_Data data )
	{
		m_RoomData							= data;
		m_ChatRoomName.text					= data.pName;
		// The move is relative, so each call to a fill method shifts the label another 100 units
		// left.
		m_ChatRoomName.gameObject.transform.position += new Vector3(-100, 0, 0);
		m_ChatRoomName.color				= new Color32(145, 206, 80, 255);

		// A member counts once if any of their records is STATE_NORMAL; the break stops a member
		// with two normal records from counting as 2.
		int availableMemberCount = 0;
		foreach( var member in data.MemberList )
		{
			foreach( var r in member.ChatRoomMemberData )
			{
				if( r.cState == DB_ChatRoom_Member.STATE_NORMAL ) {
					availableMemberCount += 1;
					break;
				}
			}
		}
		m_MemberCount.text = availableMemberCount + "/" + 99;
		m_StarterName.text = data.pStarterName;

		// The icon is built from the first member's login id; with an empty member list the icon
		// is not touched.
		if (data.MemberList.Length > 0) {
			SetChatRoomIcon(new PlayerIconInitParam(data.cIcon, data.MemberList[0].login_id), ref m_IconAsPlayer, m_AnchorRoomIcon, m_ChatRoomIcon);
		}

		m_ButtonMessage.functionName = "ChatRoomClick";
	
		// The frame marks the room that is currently open in chat.
		bool isSelect = m_RoomData.lUniqueID == PlayerParams.Instance.Chats.NowChatRoomCommonId;
		m_SelectFrame.SetActive(isSelect);
		
		var friendWnd = FriendListWnd.g_Instance;
		// If FriendListWnd already has this room selected, the function button is rebound to this
		// row so its second click comes back here.
		bool isSelectedRoom = friendWnd != null && m_RoomData.lUniqueID == friendWnd.m_SelectedChatRoomListObj;
		if(friendWnd != null && isSelectedRoom) {
			friendWnd.m_FunctionButtonFunction.functionName = "ChatRoomClick";
			friendWnd.m_FunctionButtonFunction.target = gameObject;
		}

		// DateTime.MinValue means no chat yet, so the placeholder from Awake stays.
		if (data.Last_Chat_Time != DateTime.MinValue) {
			m_LastChatTime.text = data.Last_Chat_Time.ToString("MM/dd HH:mm");
		}
		m_NewLabel.SetActive(false);
	}
	
	public void SetChatRoomSimpleData( TELRELIN.Network.Protocols.Structure.DB_ChatRoom_Data_Simple data )
	{
		m_RoomDataSimple					= data;
		m_ChatRoomName.text					= data.pName;
		m_ChatRoomName.gameObject.transform.position += new Vector3(-100, 0, 0);
		m_ChatRoomName.color				= new Color32(145, 206, 80, 255);
		m_MemberCount.text					= data.nMemberNum + "/" + 99;
		m_StarterName.text					= data.pStarterName;

		SetChatRoomIcon(new PlayerIconInitParam(data.cIcon, data.lStarterLoginId), ref m_IconAsPlayer, m_AnchorRoomIcon, m_ChatRoomIcon);

		m_ButtonMessage.functionName		= "ChatRoomSimpleClick";
		
		// Search rows use a separate selected id (m_SelectedChatRoomSearchObj) from the
		// joined-room list, so both lists can each show a selection.
		bool isSelect			= m_RoomDataSimple.lUniqueID == FriendListWnd.g_Instance.m_SelectedChatRoomSearchObj;
		m_SelectFrame.SetActive(isSelect);

		if (data.Last_Chat_Time != DateTime.MinValue) {
			m_LastChatTime.text = data.Last_Chat_Time.ToString("MM/dd HH:mm");
		}

		m_NewLabel.SetActive(false);
	}

	/// <summary>
	/// The old sprite is hidden and a GuildIcon is created only when the ref field is still null,
	/// so refilling a row reuses one icon instead of stacking new ones.
	/// </summary>
	public static void SetChatRoomIcon(PlayerIconInitParam p, ref GuildIcon newIcon, GameObject anchor, UISprite oldToHide, GuildIcon.Style style = GuildIcon.Style.Px80)
	{
		if (oldToHide != null) {
			oldToHide.SetActive(false);
		}
		if (newIcon == null)
		{
			newIcon = GuildIcon.Create(anchor, style, GuildIcon.TYPE.Player);
		}
		newIcon.SetPlayerIcon(p);
	}
	
	
	public void ChatRoomClick()
	{
		if(m_RoomData == null)
			return ;
		
		if(FriendListWnd.g_Instance != null && FriendListWnd.g_Instance.m_ChatRoomGrid != null)
		{

			// First click on a different row: store its id, reset the frames on every row in the
			// grid, and bind the function button to this row. Clicking A and then B moves the
			// frame to B; clicking B again takes the else branch.
			if(FriendListWnd.g_Instance.m_SelectedChatRoomListObj != m_RoomData.lUniqueID)
			{
				FriendListWnd.g_Instance.m_SelectedChatRoomListObj = m_RoomData.lUniqueID;

				for(int i = 0; i < FriendListWnd.g_Instance.m_ChatRoomGrid.transform.childCount; ++i)
				{
					ChatRoomListObj obj = FriendListWnd.g_Instance.m_ChatRoomGrid.transform.GetChild(i).gameObject.GetComponent<ChatRoomListObj>();
					if(obj == null || obj.m_RoomData == null)
						continue;
					
					obj.m_SelectFrame.SetActive(obj.m_RoomData.lUniqueID == m_RoomData.lUniqueID);
				}
						
				FriendListWnd.g_Instance.m_FunctionButton.SetActive(true);
				FriendListWnd.g_Instance.m_FunctionButtonFunction.functionName = "ChatRoomClick";
				FriendListWnd.g_Instance.m_FunctionButtonFunction.target = gameObject;
			}
			else
			{
				// Second click: make this the current room and refresh the main chat view before
				// opening the room window.
				PlayerParams.Instance.Chats.NowChatRoomCommon = m_RoomData;
				if (MainChat.g_Instance)
				{
					MainChat.g_Instance.ReloadChatInfo();
					MainChat.g_Instance.ReloadChatRoomBoard();
				}
				ChatRoomWnd.Create();			
			}
		}
	}
	
	public void SwitchChatRoom()
	{
		PlayerParams.Instance.Chats.NowChatRoomCommon = m_RoomData;
		if (MainChat.g_Instance)
		{
			MainChat.g_Instance.ReloadChatInfo();
			MainChat.g_Instance.ReloadChatRoomBoard();
		}
		// This path closes SelectChatRoomWnd without a null check, so it relies on that window
		// being open.
		SelectChatRoomWnd.g_Instance.CloseWnd();
	}	

	public void InviteFriend()
	{
		// The cap is checked against the raw member-list length, not the count of members in
		// normal state.
		if (m_RoomData.MemberList.Length >= 99)
		{
            string		message = _STRING_.GetString((uint)FriendString.MAX_CHAT_ROOM_MEMBER);
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), message);
		}
		else
		{
			foreach (var member in m_RoomData.MemberList)
			{
				// Only the invited client's record for this room is checked; a nonzero cState
				// counts as already present, shows a notice and stops.
				if (member.login_id == SelectChatRoomWnd.g_Instance.m_VariableClient.login_id)
				{
					foreach (var member2 in member.ChatRoomMemberData)
					{
						if (member2.lRoomID != m_RoomData.lUniqueID) continue;
						if (member2.cState != 0)
						{
							string message = _STRING_.Format((uint)FriendString.CONFIRM_ALREADY_EXISTS,
                                SelectChatRoomWnd.g_Instance.m_VariableClient.name, m_ChatRoomName.text);
							CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), message);
							return; // 이미 채팅방에 참가되어 있으므로 이하 진행 불가
						}
						break;
					}
					break;
				}
			}
			{
				string message = _STRING_.Format((uint)FriendString.CONFIRM_INVITE,
					SelectChatRoomWnd.g_Instance.m_VariableClient.name, m_ChatRoomName.text);

				// The invite packet is sent only if the player confirms in the yes/no dialog.
				Func<bool> okFunc = () => {
					NetworkTask.PostPacket(new C2M_InviteChatRoomMember
					{
						lPlayerID = SelectChatRoomWnd.g_Instance.m_VariableClient.login_id,
						lRoomID = m_RoomData.lUniqueID, pRoomName = m_RoomData.pName
					});
					return true;
				};
				CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), message, okFunc);
			}
		}
	}

    public void ChatRoomSimpleClick()
    {
        if (m_RoomDataSimple == null)
            return;

        if (FriendListWnd.g_Instance != null && FriendListWnd.g_Instance.m_ChatRoomGrid != null)
        {
            if (FriendListWnd.g_Instance.m_SelectedChatRoomSearchObj != m_RoomDataSimple.lUniqueID)
            {
                FriendListWnd.g_Instance.m_SelectedChatRoomSearchObj = m_RoomDataSimple.lUniqueID;

                for (int i = 0; i < FriendListWnd.g_Instance.m_ChatRoomSearchGrid.transform.childCount; ++i)
                {
                    ChatRoomListObj obj = FriendListWnd.g_Instance.m_ChatRoomSearchGrid.transform.GetChild(i).gameObject.GetComponent<ChatRoomListObj>();
                    if (obj == null || obj.m_RoomDataSimple == null)
						continue;

					obj.m_SelectFrame.SetActive(obj.m_RoomDataSimple.lUniqueID == m_RoomDataSimple.lUniqueID);
				}

				// The join button appears only when the player is not already in the room and it
				// has fewer than 99 members.
				var showJoin = !PlayerParams.Instance.Chats.m_MyChatRoomList.ContainsKey(m_RoomDataSimple.lUniqueID) &&
					m_RoomDataSimple.nMemberNum < 99;
				FriendListWnd.g_Instance.m_FunctionButton.SetActive(showJoin);
				FriendListWnd.g_Instance.m_FunctionButtonFunction.functionName = "ChatRoomSimpleClick";
				FriendListWnd.g_Instance.m_FunctionButtonFunction.target = gameObject;
			}
			else if (!PlayerParams.Instance.Chats.m_MyChatRoomList.ContainsKey(m_RoomDataSimple.lUniqueID)) {
				if (m_RoomDataSimple.nMemberNum < 99) {
					FriendListWnd.g_Instance.ApplyChatRoom(m_RoomDataSimple);
				} else {
					string message = _STRING_.GetString((uint)FriendString.MAX_CHAT_ROOM_MEMBER);
					CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), message);
				}
			}
			else
			{
				string message = _STRING_.Format((uint)FriendString.CONFIRM_ALREADY_JOINED, m_ChatRoomName.text);
				CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), message);
			}
		}
	}

	/// <summary>
	/// A row is filled by one of the two fill methods, and the matching click handler returns early
	/// when its data field is null.
	/// </summary>
	public DB_ChatRoom_Data			m_RoomData;
	public DB_ChatRoom_Data_Simple	m_RoomDataSimple;
	public UILabel					m_ChatRoomName;
	public UILabel					m_LastChatTime;
	public UILabel					m_MemberCount;
	public UILabel					m_StarterName;
	public UISprite					m_ChatRoomIcon;
	public GameObject               m_AnchorRoomIcon;
	/// <summary>
	/// Created lazily by SetChatRoomIcon and reused on later fills.
	/// </summary>
	GuildIcon m_IconAsPlayer;
	public UIButtonMessage			m_ButtonMessage;
	
	public GameObject				m_NewLabel;
	public GameObject				m_SelectFrame;
}
public class ChatRoomMemberObj : MonoBehaviour
{
	void Start()
	{
		NGUITools.SetLayer(gameObject, gameObject.transform.parent.gameObject.layer);
		gameObject.AddComponent<UIDragPanelContents>();
	}
	
	public void SetData( DB_CLIENT_DATA data )
	{
		m_PlayerName.text = data.name;
		m_MemberIcon.SetActive(false);
		if (m_PlayerIcon == null) {
			m_PlayerIcon = GuildIcon.Create(m_AnchorPlayerIcon, GuildIcon.Style.Px80, GuildIcon.TYPE.Player);
		}
		m_PlayerIcon.SetPlayerIcon(data);
		
		m_PlayerID = data.login_id;
		
		// A member is treated as offline when their logout time is later than their login time.
		if( data.LastLogoutTime > data.LastLoginTime )
		{
			TimeSpan time = PlayerParams.ServerTime.Subtract(data.LastLogoutTime);

			// Elapsed time goes into buckets: under a minute shows 1, under an hour shows minutes,
			// under a day shows hours, and under three days shows days. For 90 minutes, TotalHours
			// is 1.5, so the hour branch shows 1. Above three days the label shows 3, and only
			// exactly three days reaches the final branch, which writes raw seconds.
			if(time.TotalMinutes < 1)
            {
                m_LastPlayTime.text = _STRING_.Format((uint)FriendString.MINUTE_AGO_LOGOUT, "1");
            }
            else if(time.TotalHours < 1)
            {
                m_LastPlayTime.text = _STRING_.Format((uint)FriendString.MINUTE_AGO_LOGOUT, time.Minutes);
            }
            else if (time.TotalDays < 1)
            {
                m_LastPlayTime.text = _STRING_.Format((uint)FriendString.HOUR_AGO_LOGOUT, time.Hours);
            }
            else if (time.TotalDays < 3)
            {
                m_LastPlayTime.text = _STRING_.Format((uint)FriendString.DAY_AGO_LOGOUT, time.Days);
            }
			else if(time.TotalDays > 3)
            {
                m_LastPlayTime.text = _STRING_.Format((uint)FriendString.THREE_DAYS_AGO_LOGOUT, "3");
            }
            else
				m_LastPlayTime.text = time.TotalSeconds.ToString();
			m_LogOutTime = data.LastLogoutTime;
		}
		else
		{
            m_LastPlayTime.text = _STRING_.GetString((uint)FriendString.LOGIN_STATE);
			// Online members get a time one second past the local clock instead of a logout time.
			m_LogOutTime = DateTime.Now.AddSeconds(1);
		}
	}

	public UISprite					m_MemberIcon;
	public GameObject               m_AnchorPlayerIcon;
	GuildIcon m_PlayerIcon;
	public UILabel					m_LastPlayTime;
	public UILabel					m_PlayerName;
	public long						m_PlayerID;
	/// <summary>
	/// Holds the construction time until SetData replaces it.
	/// </summary>
	public DateTime					m_LogOutTime	= DateTime.Now;
}
