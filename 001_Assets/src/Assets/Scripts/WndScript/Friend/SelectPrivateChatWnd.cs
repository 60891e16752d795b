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
		CommonFilterObj okasu = m_SelectObjProto.Duplicate(false).GetComponent<CommonFilterObj>();
		okasu.transform.parent = m_Grid.transform;
		okasu.transform.localPosition = Vector3.zero;
		okasu.SetData(_STRING_.GetString(3164), 0);
		okasu.name = "All";
		okasu.gameObject.SetActive(true);
		
		PlayerParams nParam = PlayerParams.Instance;
		foreach(long type in nParam.Chats.m_ChatTarget)
		{
			DB_CLIENT_DATA nData;
			if(!nParam.Friends.TryGetFriendClient(type, out nData))
				continue;
			
			CommonFilterObj okasu1 = m_SelectObjProto.Duplicate(false).GetComponent<CommonFilterObj>();
			okasu1.transform.parent = m_Grid.transform;
			okasu1.transform.localPosition = Vector3.zero;
			okasu1.SetData(nData.name, nData.login_id);
			okasu1.name = nData.name;
			okasu1.gameObject.SetActive(true);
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
