/*
 * Controls the main friend window. Its buttons open a friend list window in track, tracker,
 * chat-room or others mode, or open the search window, and close or go back through the BaseWnd
 * base. Create replaces any existing instance, loads the prefab under the main panel and requests
 * the friend list if none is held yet. Resume rebuilds the window the same way.
 */
using UnityEngine;
using TELRELIN.Data;
using TELRELIN.Game;

public class FriendWndControll : BaseWnd
{
	public static FriendWndControll g_Instance = null;
	
	public void InitData()
	{
		if(PlayerParams.Instance.Friends.FriendCount == 0)
		{
			TELRELIN.NetworkTasks.NetworkTask.PostPacket(new TELRELIN.Network.Protocols.C2M_RequestFriend());
		}
	}
	
	public void ClickTrackButton()
	{
		// Each list button is ignored while a list window is already open, and the mode goes into
		// the static g_TypeNow before Create.
		if(FriendListWnd.g_Instance != null)
			return;

		FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.TRACK;
		FriendListWnd.Create(false);
	}
	
	public static bool g_HaveNewTracker = false;
	
	public void CkickTrackerButton()
	{
		if(FriendListWnd.g_Instance != null)
			return;
		
		FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.TRACKER;
		FriendListWnd.Create(false);
	}
	
	public void ClickChatButton()
	{
		if(FriendListWnd.g_Instance != null)
			return;

		FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.CHATROOM;
		FriendListWnd.Create(false);
	}
	
	public void ClickSearchButton()
	{
		FriendSearchWnd.Create();
	}
	
	public void ClickOthersButton()
	{
		if(FriendListWnd.g_Instance != null)
			return;
		
		FriendListWnd.g_TypeNow = FriendListWnd.LISTTYPE.OTHERS;
		FriendListWnd.Create(false);
	}

	public void ClickCloseButton()
	{
		OnClickExit();
	}
	
	public void ClickBackButton()
	{
		BackToPreWnd();
	}
	
	public override void Resume()
	{
		base.Resume();
		Create(true);
	}
	
	public static void Create(bool isResume=false)
	{
    	if (g_Instance != null)
    	{
        	Destroy(g_Instance.gameObject);
		}

    	g_Instance = DataLoadManager.Instance.LoadUI<FriendWndControll>("CalraRio/FriendWnd/FriendWnd", true);
    	g_Instance.transform.parent = MainPanel.Instance.Main;
    	g_Instance.gameObject.transform.localPosition = new Vector3(0, 0, -250);
		g_Instance.InitData();
		g_Instance.ChangeNowWnd(isResume);
   	}
}
