/*
 * Shows the player's chat rooms as rows in a grid to pick from, and lets a new room be named and
 * created. Create replaces any existing window and calls SetData, which builds one row per room
 * where the player is an active member. Special rooms stay hidden unless a debug option is on.
 * Each row's button message is pointed at a function name chosen by the caller, so the same window
 * serves different actions.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

public class SelectChatRoomWnd : MonoBehaviour
{
	public static SelectChatRoomWnd g_Instance;
	public GameObject m_CreateChatRoomWnd;
	public GameObject m_CreateChatRoomObj;
	public UIInput m_ChatRoomNameInput;
	public UIGrid m_ChatRoomGrid;
	public UIScrollBar m_ChatRoomListScrollBar;

    private string m_FunctionName = string.Empty;
	
	public DB_CLIENT_DATA m_VariableClient;

    public void SetData(string FunctionName = "SwitchChatRoom")
	{
        // The function name is taken only while none is stored yet, so a later SetData call keeps
        // the first name.
        if (string.IsNullOrEmpty(m_FunctionName))
        {
            m_FunctionName = FunctionName;
        }
		m_ChatRoomGrid.transform.DestroyChildrenObjects();
		PlayerParams nParam = PlayerParams.Instance;
		if(nParam.Chats.m_MyChatRoomList.Count > 0)
		{
			foreach(DB_ChatRoom_Data nClientData in nParam.Chats.m_MyChatRoomList.Values)
			{
				// A room counts as active only if the local player's own member entry holds a
				// record for this room with cState 1. If the player is not in the member list, the
				// room is hidden.
				bool activing = false;
                foreach(DB_CLIENT_DATA nMemberData in nClientData.MemberList)
                {
                    if (nMemberData.login_id != nParam.m_lLoginID)
                        continue;

                    foreach (DB_ChatRoom_Member member in nMemberData.ChatRoomMemberData)
                    {
                        if (member.lRoomID != nClientData.lUniqueID)
                            continue;
                        activing = member.cState == 1;
                        break;
                    }
                    break;
                }
                if (!activing)
                    continue;

                if (!SingletonMonoBehaviour<TestOption>.Instance.m_bDebugGuildChat && CHAT.IsSpecialChatRoom(nClientData))
                    continue;

				ChatRoomListObj go = m_CreateChatRoomObj.Duplicate(false).GetComponent<ChatRoomListObj>();
				go.transform.parent = m_ChatRoomGrid.transform;
				go.transform.localPosition = Vector3.zero;
				go.SetChatRoomData(nClientData);
                go.m_ButtonMessage.functionName = m_FunctionName;
				go.gameObject.SetActive(true);
			}
			m_ChatRoomGrid.repositionNow = true;
			m_ChatRoomListScrollBar.scrollValue = 0.0f;
		}
		else
		{
			// With no rooms known at all, the room data is requested from the server and nothing
			// is drawn.
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_RequestChatRoomData());
		}
	}
	
	public void ClickCreateNewChatListOK()
	{
		if(!string.IsNullOrEmpty(m_ChatRoomNameInput.text) && m_ChatRoomNameInput.label.color == Color.black)
		{
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_CreateChatRoom
			{
				pName = m_ChatRoomNameInput.text
			});
		}
		else
		{
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4445));
		}
		// The window closes whether or not the request was posted.
		CloseWnd();
	}
	
	public void CloseCreateChatRoomWnd()
	{
		m_CreateChatRoomWnd.SetActive(false);
	}
	
	public void CloseWnd()
	{
		Destroy(gameObject);
	}
	
    public static void Create(string FuinctionName = "SwitchChatRoom")
	{
		if(g_Instance != null)
		{
			Destroy(g_Instance.gameObject);
		}
		g_Instance = DataLoadManager.Instance.LoadUI<SelectChatRoomWnd>("CalraRio/FriendWnd/SelectChatRoomWnd", true);
    	g_Instance.transform.parent = MainPanel.Instance.Foreground;
    	g_Instance.transform.localPosition = new Vector3(0, 367, -25);
        g_Instance.SetData(FuinctionName);
	}
}
