/*
 * Builds a chat-room invite window that lists friends who are not already in the current room,
 * lets the user filter the rows by job and reorder them, and posts an invite packet for the
 * selected rows. Create loads the window, attaches the current room and calls InitData, which
 * rebuilds the rows, clears any filter and sorts by logout time. Ordering is applied by renaming
 * each row with a zero-padded number and flagging the grid to reposition, one frame later in a
 * coroutine. Filter and sort choices share one popup area, and the two Click...Button methods
 * switch its sub-areas.
 */
using TELRELIN.Data;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using UnityEngine;
using TELRELIN.GameData;

public class ChatRoomInviteWnd : BaseWnd
{
	public TELRELIN.Network.Protocols.Structure.DB_ChatRoom_Data	m_ChatRoom_DB;
	public UIGrid m_InviteGrid;
	public UIScrollBar m_InviteScroll;

	public GameObject m_FriendListObjProto;

	/// <summary>
	/// Keyed by login id. SortedList.Add throws on a duplicate key, which is why both fill loops
	/// check ContainsKey first.
	/// </summary>
	public SortedList<long, TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA> m_FriendClientList  = new SortedList<long, TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>();
	public List<FriendListObj> m_FriendObjList  = new List<FriendListObj>();

	/// <summary>
	/// When true, rows are named in list order. When false, the names run in reverse and the sort
	/// button is rotated 180 degrees.
	/// </summary>
	private bool SortBigToSmall = true;

	public GameObject m_FilterSelectArea;
	public GameObject m_SelectFilterTypeArea;
	public GameObject m_SelectSortOrderArea;

	public GameObject m_SortBtn;
	public UILabel m_FilterSelectTitle;
	public UILabel m_FilterTypeLabel;
	public UILabel m_SortOrderLabel;

	public UIGrid m_FilterSelectGrid;
	public GameObject m_FilterObjProto;

    public static ChatRoomInviteWnd g_Instance = null;

	public void InitData()
	{
		SetData();
		StartFilter(null);
		SortByLogOutTime();
	}

	public void SetData()
	{
		UnityEngineExtension.DestroyChildrenObjects(m_InviteGrid);
		m_FriendObjList.Clear();

		// Ids of current room members, used so that friends already in the room are skipped.
		HashSet<long> memberSet = new HashSet<long>();
		foreach( var m in m_ChatRoom_DB.MemberList ) {
			memberSet.Add(m.login_id);
		}

		var myParam = PlayerParams.Instance;
		var friendManager = myParam.Friends;
		
		m_FriendClientList = new SortedList<long, TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA>();
		foreach(var idData in friendManager.TargetFriendIDs)
		{
			long clientID = idData;
			if(memberSet.Contains(clientID))
				continue;

			if(m_FriendClientList.ContainsKey(clientID))
				continue;

			TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA clientData;
			if(friendManager.TryGetFriendClient(clientID, out clientData))
			{
				m_FriendClientList.Add(clientID, clientData);
			}
		}
		
		// Tracked ids are not checked against memberSet here. Members are excluded later, when the
		// rows are built.
		foreach(var trackID in friendManager.TrackFriendIDs)
		{
			long clientID = trackID;
			if(m_FriendClientList.ContainsKey(clientID))
				continue;

			TELRELIN.Network.Protocols.Structure.DB_CLIENT_DATA clientData;
			if(friendManager.TryGetFriendClient(clientID, out clientData))
			{
				m_FriendClientList.Add(clientID, clientData);
			}
		}

		foreach(var client in m_FriendClientList.Values)
		{
			// Only clients whose LastLogoutTime is not later than LastLoginTime get a row. Other
			// clients stay in m_FriendClientList but get no entry in m_FriendObjList.
			if(client.LastLogoutTime <= client.LastLoginTime) {
				if (m_ChatRoom_DB.MemberList.Where(d => d.login_id == client.login_id).Any()) {
					continue;
				}

				// Each row is a copy of the prototype, parented to the grid at the zero local
				// position. Its final position comes when the grid repositions.
				GameObject duplicatedObj = UnityEngineExtension.Duplicate(m_FriendListObjProto);
				FriendListObj friendListObj = duplicatedObj.GetComponent<FriendListObj>();
				
				friendListObj.transform.parent = m_InviteGrid.transform;
				friendListObj.transform.localPosition = Vector3.zero;
				
				friendListObj.SetData(client);
				friendListObj.InviteChatRoomMode();
				friendListObj.gameObject.SetActive(true);
				m_FriendObjList.Add(friendListObj);
			}
		}
	}

	public void ClickSelectFilterTypeButton()
	{
		m_FilterSelectArea.SetActive(true); m_SelectFilterTypeArea.SetActive(true); 
		m_SelectSortOrderArea.SetActive(false);

		m_FilterSelectTitle.text = _STRING_.GetString((uint)FilterSelectString.SELECT_TYPE);
		UnityEngineExtension.DestroyChildrenObjects(m_FilterSelectGrid);

		GameObject duplicatedObj;
		CommonFilterObj commonFilterObj;
		duplicatedObj = UnityEngineExtension.Duplicate(m_FilterObjProto);
		commonFilterObj = duplicatedObj.GetComponent<CommonFilterObj>();
		commonFilterObj.transform.parent = m_FilterSelectGrid.transform;
		commonFilterObj.transform.localPosition = Vector3.zero;
        commonFilterObj.SetData(_STRING_.GetString((uint)FilterSelectString.ALLVIEW), 0);
		// Names are four-digit ids, so the "all" entry is "0000" and job 7 becomes "0007".
		commonFilterObj.name = "0000";
        commonFilterObj.gameObject.SetActive(true);
		
		foreach(_JOB_ job in _GAME_SETTING_<uint, _JOB_>.GetDataList())
		{
			// Job ids above 99 get no filter entry.
			if(job.id > 99)
				continue;

            duplicatedObj = UnityEngineExtension.Duplicate(m_FilterObjProto);
            commonFilterObj = duplicatedObj.GetComponent<CommonFilterObj>();
            commonFilterObj.transform.parent = m_FilterSelectGrid.transform;
			commonFilterObj.transform.localPosition = Vector3.zero;
			commonFilterObj.SetData(job.pName, job.id);
			commonFilterObj.name = job.id.ToString("0000");
            commonFilterObj.gameObject.SetActive(true);
		}

		m_FilterSelectGrid.repositionNow = true;
	}

	/// <summary>
	/// A null obj is the reset path used by InitData: every row is shown and the label reads
	/// ALLVIEW. Otherwise filter number 0 shows all rows, any other number shows only rows whose
	/// CurrentJobType matches it, and children without a FriendListObj are hidden.
	/// </summary>
	public void StartFilter(GameObject obj)
	{
		if(obj != null)
		{
			CommonFilterObj commonFilterObj = obj.GetComponent<CommonFilterObj>();
			if(commonFilterObj != null)
			{
				for(int i = 0; i < m_InviteGrid.transform.childCount; ++i)
				{
					
					if(commonFilterObj.m_FilterNum == 0)
					{
						m_InviteGrid.transform.GetChild(i).gameObject.SetActive(true);
					}
					else
					{
						FriendListObj friendListObj = m_InviteGrid.transform.GetChild(i).gameObject.GetComponent<FriendListObj>();
						if(friendListObj != null)
						{
							m_InviteGrid.transform.GetChild(i).gameObject.SetActive(friendListObj.m_ClientData.CurrentJobType == commonFilterObj.m_FilterNum);
						}
						else {
							m_InviteGrid.transform.GetChild(i).gameObject.SetActive(false);
						}
					}

				}
				m_FilterTypeLabel.text = commonFilterObj.m_FilterText.text; 
			}
			// The popup closes even when obj has no CommonFilterObj.
			CloseFilterArea();
		}
		else
		{
			for(int i = 0; i < m_InviteGrid.transform.childCount; ++i)
			{
				m_InviteGrid.transform.GetChild(i).gameObject.SetActive(true);
			}
			m_FilterTypeLabel.text = _STRING_.GetString((uint)FilterSelectString.ALLVIEW); 
		}

		// Each filter change returns the scroll bar to the start.
		m_InviteScroll.scrollValue = 0;
		StartCoroutine(RearrangePositon());
	}

	public void ChangeSortOrder()
	{
		// Only the naming direction flips. m_FriendObjList keeps its current order.
		SortBigToSmall = !SortBigToSmall;
		StartCoroutine(RearrangePositon());
	}


	public void ClickSelectSortTypeButton() 
	{
		m_FilterSelectTitle.text = _STRING_.GetString((uint)FilterSelectString.SELECT_ORDER); 
		m_FilterSelectArea.SetActive(true); m_SelectFilterTypeArea.SetActive(false); m_SelectSortOrderArea.SetActive(true);
	}

	public void SortByBattlePoint()
	{
		// Orders by BattleStrength, highest first.
		m_FriendObjList.Sort(
			(x, y) => y.m_ClientData.BattleStrength.CompareTo(x.m_ClientData.BattleStrength)
		);
		
		m_SortOrderLabel.text = _STRING_.GetString((uint)FilterSelectString.SORT_BATTLE_POINT);
		
		StartCoroutine(RearrangePositon());
		CloseFilterArea();
	}

	public void SortByLogOutTime()
	{
		// Orders by m_LogOutTime, latest first.
		m_FriendObjList.Sort(
			(x, y) => y.m_LogOutTime.CompareTo(x.m_LogOutTime)
		);
		
		m_SortOrderLabel.text = _STRING_.GetString((uint)FilterSelectString.SORT_LOGOUT);
		
		StartCoroutine(RearrangePositon());
		CloseFilterArea();
	}

	public void SortByFriendPoint()
	{
		// Orders by login_id, largest first.
		m_FriendObjList.Sort(
			(x, y) => y.m_ClientData.login_id.CompareTo( x.m_ClientData.login_id ) 
		);
		
		m_SortOrderLabel.text = _STRING_.GetString((uint)FilterSelectString.SORT_FRIEND_CODE);
		
		StartCoroutine(RearrangePositon());
		CloseFilterArea();
	}

	public void CloseFilterArea()
	{
		m_FilterSelectArea.SetActive(false);
	}

	IEnumerator RearrangePositon()
	{
		// Runs after the current frame ends, so rows and active states changed this frame are in
		// place before renaming.
		yield return new WaitForEndOfFrame();

		Vector3 angles = (SortBigToSmall) ? Vector3.zero : new Vector3(0, 0, 180);
		m_SortBtn.gameObject.transform.eulerAngles = angles;
		for(int i = 0; i < m_FriendObjList.Count; i++)
		{
			// Ascending names give index 0 "00000000" and index 1 "00000001". Reversed names give
			// index 0 "99999999" and index 1 "99999998", so later list entries get smaller names.
			int val = (SortBigToSmall)? i : 99999999 - i;
			m_FriendObjList[i].name = val.ToString("00000000");
		}
		m_InviteGrid.repositionNow = true;
	}

	public void ClickSendInvite()
	{
		// Filtering only deactivates rows, so a selected row that a filter hides is still included
		// here.
		var lPlayerID = m_FriendObjList.Where(obj => obj.isSelect).Select(obj => obj.m_ClientData.login_id).ToArray();
		NetworkTask.PostPacket(new C2M_InviteMultiChatRoomMembers {
			lPlayerID = lPlayerID
			,pRoomName = m_ChatRoom_DB.pName
			,lRoomID = m_ChatRoom_DB.lUniqueID
		});
		// Returns to the previous window right after queuing the packet.
		BackToPreWnd();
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
		// Create destroys this instance and loads a fresh window, so resuming always rebuilds the
		// list from current friend data.
		Create(true);
	}
	
	public static void Create(bool isResume=false)
	{
		// Keeps at most one window: any earlier instance is destroyed before loading.
		if (g_Instance != null) {
			Destroy (g_Instance.gameObject);
		}

		var room = PlayerParams.Instance.Chats.NowChatRoomCommon;
		// With no current chat room, a message box is shown and no window is created.
		if (room == null) {
			CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString((uint)FriendString.SORRY_IMPOSSIBLE));
			return;
		}
		g_Instance = DataLoadManager.Instance.LoadUI<ChatRoomInviteWnd>( "CalraRio/FriendWnd/ChatRoomInviteWnd", true );
		g_Instance.transform.parent = MainPanel.Instance.Main;
		g_Instance.gameObject.transform.localPosition = new Vector3( 0, 0, 0 );	
		
		g_Instance.m_ChatRoom_DB = room;

		// The room must be assigned before InitData, because SetData reads its MemberList.
		g_Instance.InitData();
		g_Instance.ChangeNowWnd(isResume);
	}
}
