/*
 * Lets the player pick who private chat goes to. SetData adds an All entry with filter value 0,
 * then one entry per chat target found among friends, keyed by login id. Clicking an entry sets or
 * clears the chat's private target, reloads the main chat and closes the window. Create replaces
 * any existing window before building it.
 */
using UnityEngine;
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;

public class SelectPrivateChatWnd : MonoBehaviour
{
	public static SelectPrivateChatWnd g_Instance;
	public GameObject m_SelectObjProto;
	
	public UIGrid m_Grid;
	public UIScrollBar m_Scroll;
	
	public void SetData()
	{
		CommonFilterObj allObj = m_SelectObjProto.Duplicate(false).GetComponent<CommonFilterObj>();
		allObj.transform.parent = m_Grid.transform;
		allObj.transform.localPosition = Vector3.zero;
		allObj.SetData(_STRING_.GetString(3164), 0);
		allObj.name = "All";
		allObj.gameObject.SetActive(true);
		
		PlayerParams nParam = PlayerParams.Instance;
		foreach(long targetId in nParam.Chats.m_ChatTarget)
		{
			DB_CLIENT_DATA nData;
			// Chat targets that are not found as friends get no entry.
			if(!nParam.Friends.TryGetFriendClient(targetId, out nData))
				continue;
			
			CommonFilterObj friendObj = m_SelectObjProto.Duplicate(false).GetComponent<CommonFilterObj>();
			friendObj.transform.parent = m_Grid.transform;
			friendObj.transform.localPosition = Vector3.zero;
			friendObj.SetData(nData.name, nData.login_id);
			friendObj.name = nData.name;
			friendObj.gameObject.SetActive(true);
		}
		m_Grid.repositionNow = true;
		m_Scroll.scrollValue = 0.0f;
	}
	
	public void ChangeTalkTarget(GameObject obj)
	{
		CommonFilterObj nCommon = obj.GetComponent<CommonFilterObj>();
		if(nCommon == null) return;
		
		PlayerParams nParam = PlayerParams.Instance;
		
		long nClientID = nCommon.m_FilterLong;
		// 0 marks the All entry and clears the private target. A friend id that can no longer be
		// found leaves the previous target unchanged.
		if(nClientID == 0)
		{
			nParam.Chats.NowPrivateTarget = null;
		}
		else
		{
			DB_CLIENT_DATA nClient;
			if(nParam.Friends.TryGetFriendClient(nClientID, out nClient))
			{
				nParam.Chats.NowPrivateTarget = nClient;
			}
		}
		
		// The main chat is reloaded in every case, even when the target did not change.
		MainChat.g_Instance.ReloadChatInfo();
		MainChat.g_Instance.ReloadPrivateChat();
		CloseWnd();		
	}

	public void CloseWnd()
	{
		Destroy(gameObject);
	}
	
	public static void Create()
	{
		if(g_Instance != null)
		{
			Destroy(g_Instance.gameObject);
		}

		g_Instance = DataLoadManager.Instance.LoadUI<SelectPrivateChatWnd>("CalraRio/FriendWnd/SelectPrivateChatWnd", true);
    	g_Instance.transform.parent = MainPanel.Instance.Foreground;
    	g_Instance.transform.localPosition = new Vector3(0, 367, -25);
        g_Instance.SetData();
	}
}
