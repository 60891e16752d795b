/*
 * Shows a social window with three views, picked by the static g_TypeNow: followed or follower
 * friend lists, chat rooms (the player's joined rooms or search results), and an "others" view
 * that holds either the blacklist or an invite area. Create loads the prefab, destroys any older
 * instance and calls InitData, which calls SetData; SetData turns on one area and rebuilds its
 * grid from PlayerParams data. Friend rows are kept in m_FriendObjList, where filters only switch
 * rows on or off and sorts only reorder the list. The RearrangePositon coroutine then places the
 * active rows at end of frame. When local data is empty, the window posts request packets instead
 * of building rows, and search, apply and create actions also post packets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.NetworkTasks;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using UnityEngine;
using TELRELIN;
using System;
using Math = System.Math;

/// <summary>
/// UI:'好友|訊息|大廳'——好友清單
/// </summary>
public class FriendListWnd : BaseWnd
{
	/// <summary>
	/// Upper bound for m_RetryRequestFriend; with 1 and the counter reset in Awake, each window
	/// instance posts at most one C2M_RequestFriend, shared between SetFriendList and
	/// SetBlackListData.
	/// </summary>
	const int RETRY_REQ_FRIEND = 1;
	/// <summary>
	/// Pressed and released sprite names: the TAB_ pair skins m_SelectTypeButton, the TAB2_ pair
	/// skins the chat room list/search sub-tabs.
	/// </summary>
	const string TAB_SPT_NAME_UP = "k0034";
	const string TAB_SPT_NAME_DOWN = "k0035";
	const string TAB2_SPT_NAME_UP = "k0009";
	const string TAB2_SPT_NAME_DOWN = "k0008";

    public GameObject m_TabGuildOn;
    public GameObject m_TabGuildOff;

    public GameObject m_FriendListArea;
    public GameObject m_ChatRoomArea;
	public GameObject m_OthersArea;
	public GameObject m_InviteArea;
	public GameObject m_BlackListArea;

    public GameObject m_FriendListObj;
    public UIGrid m_FriendListGrid;
    public UIScrollBar m_FriendListScroll;
    public GameObject m_ChangeOrderButton;

    public UISprite m_ChatroomListButtonPic;
    public UISprite m_ChatroomSearchButtonPic;

    public GameObject m_ChatRoomListArea;
    public GameObject m_ChatRoomSearchArea;
    public UIScrollBar m_ChatRoomListScrollBar;
    public UIScrollBar m_ChatRoomSearchScrollBar;
    public UIInput m_ChatRoomSearchInput;
    public UIGrid m_ChatRoomSearchGrid;

    public GameObject m_AnchorCreateChatRoom;
    public GameObject m_ChatRoomListObjPrefab;
    public GameObject m_CreateaChatRoomWnd;
    public UIInput m_ChatRoomNameInput;
    public UIGrid m_ChatRoomGrid;

    /// <summary>
    /// Id of the selected room in the joined-room list; 0 means none, and the function button is
    /// shown only when it is greater than 0.
    /// </summary>
    public long m_SelectedChatRoomListObj = 0;
    public long m_SelectedChatRoomSearchObj = 0;

    public GameObject m_FunctionButton;
    public UILabel m_FunctionButtonLabel;
    public UIButtonMessage m_FunctionButtonFunction;

    /// <summary>
    /// One tab sprite per LISTTYPE value (OTHERS + 1 = 4 entries), indexed by the enum value in
    /// SetData.
    /// </summary>
    public UISprite[] m_SelectTypeButton = new UISprite[(byte)LISTTYPE.OTHERS + 1];
    public UILabel m_FriendCountLabel;

    public GameObject m_FilterSelectArea;
    public UILabel m_FilterSelectTitle;
    public UIGrid m_FilterSelectGrid;

    public GameObject m_SelectFilterTypeArea;
    public GameObject m_SelectSortOrderArea;

    public GameObject m_FilterObjProto;   
    public UILabel m_FilterTypeLabel;
    public UILabel m_SortOrderLabel;
    public UIGrid m_BlackListGrid;
    public UIScrollBar m_BlackListScroll;

    [HideInInspector]
    public bool isChatRoomSearch = false;
    [HideInInspector]
    public bool WaitForApplyResult = false;
    [HideInInspector]
    public bool isBlackList = true;

    /// <summary>
    /// Count of C2M_RequestFriend packets this instance has posted, compared against
    /// RETRY_REQ_FRIEND.
    /// </summary>
    public int m_RetryRequestFriend = 0;

    /// <summary>
    /// Friend rows in the current grid; list order is layout order, and rows hidden by a filter
    /// stay in the list but are skipped when laid out.
    /// </summary>
    List<FriendListObj> m_FriendObjList = new List<FriendListObj>();
    /// <summary>
    /// Layout direction: true places m_FriendObjList front to back, false back to front.
    /// </summary>
    bool SortBigToSmall = true;

    /// <summary>
    /// Static, so a recreated window (Create or Resume) reopens on the last chosen tab.
    /// </summary>
    public static LISTTYPE g_TypeNow = LISTTYPE.TRACK;
    public static FriendListWnd g_Instance = null;

    /// <summary>
    /// ①:好友列表,②:頻道列表
    /// </summary>
	public enum LISTTYPE : byte
	{
        /// <summary>
        /// Values double as indices into m_SelectTypeButton, so their order must match the tab
        /// array.
        /// </summary>
        TRACK,
		TRACKER,
		CHATROOM,
		OTHERS
	}
    /// <summary>
    /// Init
    /// </summary>
    public void InitData()
    {
        // Puts the chat sub-tabs and function button into list mode before the first SetData
        // builds the current view.
        Logger.Instance.Notice("InitData()");

        m_ChatroomListButtonPic.spriteName = TAB2_SPT_NAME_DOWN;
        m_ChatroomSearchButtonPic.spriteName = TAB2_SPT_NAME_UP;
        m_FunctionButtonLabel.text = _STRING_.GetString(4442);//清單搜尋
        m_FunctionButton.SetActive(false);

        SetData();
    }
    /// <summary>
    /// 刷新數據，窗口顯示當前類型 ( 好友 OR 訊息 )
    /// </summary>
	public void SetData()
	{
        Logger.Instance.Notice( " FrdListWnd SetData() " );
        //Setting Type Button
        for (int i = 0; i < m_SelectTypeButton.Length; i++)
        {
            // Only the tab whose index equals g_TypeNow gets the pressed sprite.
            if (i == (byte)g_TypeNow)
                m_SelectTypeButton[i].spriteName = TAB_SPT_NAME_DOWN;
            else
                m_SelectTypeButton[i].spriteName = TAB_SPT_NAME_UP;
        }

        // Each case turns on exactly one of the three areas and rebuilds only that area's content.
        switch (g_TypeNow)
        {
            case LISTTYPE.TRACK:
		    case LISTTYPE.TRACKER:
                {
                    m_FriendListArea.SetActive(true);
                    m_ChatRoomArea.SetActive(false);
					m_OthersArea.SetActive(false);
                    SetFriendList();
				}
                break;
            case LISTTYPE.CHATROOM:
                {
                    
                    m_FriendListArea.SetActive(false);
                    m_ChatRoomArea.SetActive(true);
					m_OthersArea.SetActive(false);
                    SetChatRoomData();
				}
                break;
            case LISTTYPE.OTHERS:
                {
                    m_FriendListArea.SetActive(false);
                    m_ChatRoomArea.SetActive(false);
					m_OthersArea.SetActive(true);
					// Invite and blacklist areas are mutually exclusive, driven by isBlackList.
					m_InviteArea.SetActive(!isBlackList);
					m_BlackListArea.SetActive(isBlackList);

					// 預估會比較省，等玩家點擊黑名單功能再搬以下程式碼
					if (isBlackList) {
						SetBlackListData();
					}
                }
                break;
        }
	}
    /// <summary>
    /// UI:'追蹤'按鈕-被按下
    /// </summary>
	public void ClickTrackButton()
	{
        // Returning early avoids rebuilding the list when the tab is already active.
        if (g_TypeNow == LISTTYPE.TRACK) { return; }

		g_TypeNow = LISTTYPE.TRACK;
		SetData();
	}
    /// <summary>
    /// UI:'追蹤者'按鈕-被按下
    /// </summary>
	public void ClickTrackerButton()
	{
        if (g_TypeNow == LISTTYPE.TRACKER) { return; }

        g_TypeNow = LISTTYPE.TRACKER;
        SetData();
	}
    /// <summary>
    /// UI:'頻道'按鈕-被按下
    /// </summary>
	public void ClickChatRoomButton()
	{
        if (g_TypeNow == LISTTYPE.CHATROOM) { return; }

        g_TypeNow = LISTTYPE.CHATROOM;
        SetData();
	}
    /// <summary>
    /// 頻道窗口顯示設定
    /// </summary>
	public void SetChatRoomData()
	{
        // List mode rebuilds from ChatManager; search mode only swaps areas, so the previous
        // search results stay visible.
        if (!isChatRoomSearch)
        {
            m_ChatRoomListArea.SetActive(true);
            m_ChatRoomSearchArea.SetActive(false);
            m_ChatRoomGrid.DestroyChildrenObjects();

            ChatManager chat = TELRELIN.Data.PlayerParams.Instance.Chats;
            // With no known rooms, a room data request is posted instead; the grid was already
            // cleared above, so it stays empty in this call.
            if (chat.m_MyChatRoomList.Count > 0)
            {
                // Preselects the player's current room so the function button can show at once.
                m_SelectedChatRoomListObj = chat.NowChatRoomCommonId;
                foreach (DB_ChatRoom_Data room in chat.m_MyChatRoomList.Values)
                {
                    // A room counts as joined only if the local player appears in MemberList with
                    // a ChatRoomMemberData entry for this room whose cState is 1; if no such entry
                    // is found, joined stays false and the room is skipped.
                    bool joined = false;
                    foreach (DB_CLIENT_DATA member in room.MemberList)
                    {
                        if (member.login_id == TELRELIN.Data.PlayerParams.Instance.m_lLoginID)
                        {
                            foreach (DB_ChatRoom_Member roomMember in member.ChatRoomMemberData)
                            {
                                if (roomMember.lRoomID == room.lUniqueID)
                                {
                                    joined = roomMember.cState == 1;
                                    break;
                                }
                            }
                            break;
                        }
                    }

                    if (!joined) { continue; }

                    // Special rooms are hidden unless the debug guild-chat option is on.
                    if (!SingletonMonoBehaviour<TestOption>.Instance.m_bDebugGuildChat && CHAT.IsSpecialChatRoom(room)) { continue; }

                    // The copy is parented and filled with data before it is activated.
                    ChatRoomListObj obj = m_ChatRoomListObjPrefab.gameObject.Duplicate(false).GetComponent<ChatRoomListObj>();
                    obj.transform.parent = m_ChatRoomGrid.transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.SetChatRoomData(room);
                    obj.gameObject.SetActive(true);
                }
                // Shows the function button only if a room was preselected (id > 0).
                m_FunctionButton.SetActive(m_SelectedChatRoomListObj > 0);
                m_ChatRoomGrid.repositionNow = true;
                // Scrolls back to the top after a rebuild.
                m_ChatRoomListScrollBar.scrollValue = 0f;
            }
            else
            {
                NetworkTask.PostPacket(new C2M_RequestChatRoomData());
            }
		}
        else
        {
            m_ChatRoomListArea.SetActive(false);
            m_ChatRoomSearchArea.SetActive(true);
        }
	}
    /// <summary>
    /// 追蹤 OR 追蹤者 窗口顯示設定
    /// </summary>
    public void SetFriendList()
    {
        Logger.Instance.Notice( "SetFriendList() " );
        // The limit is used only for the count label at the end.
        uint maxFriendNumber = ICharacterFriendExpansion.GetFriendLimit(TELRELIN.Data.PlayerParams.Instance);

		FriendManager friend = TELRELIN.Data.PlayerParams.Instance.Friends;

        // With no friend data, no rows are built; the label below still counts whatever children
        // the grid holds.
        if (friend.FriendCount == 0)
        {
            if (RETRY_REQ_FRIEND > m_RetryRequestFriend)
            {
                m_RetryRequestFriend++;
                Logger.Instance.Notice("C2M_RequestFriend() ");
                NetworkTask.PostPacket(new C2M_RequestFriend());
            }
        }
        else
        {
            Logger.Instance.Notice("StopAllCoroutines() ");
            // Stops pending RearrangePositon coroutines, which still reference rows destroyed just
            // below.
            StopAllCoroutines();
            // DestroyImmediate removes old rows now rather than at end of frame, so the list and
            // grid hold only new rows when they are counted.
            m_FriendObjList.ForEach(c =>
            {
                DestroyImmediate(c.gameObject);
            });
            m_FriendObjList.Clear();
            m_FriendListGrid.DestroyChildrenObjects();

			// Defaults to an empty sequence, so a type other than TRACK or TRACKER builds no rows.
			var friendIDs = new long[0] as IEnumerable<long>;
			switch (g_TypeNow)
			{
			case LISTTYPE.TRACK: friendIDs = friend.TargetFriendIDs; break;
			case LISTTYPE.TRACKER: friendIDs = friend.TrackFriendIDs; break;
			}

            foreach (var friendID in friendIDs) {
                DB_CLIENT_DATA data;

                // IDs with no client data are skipped, so the row count can be lower than the ID
                // count.
                if (!friend.TryGetFriendClient(friendID, out data)) {
                    continue;
                }

				var obj = m_FriendListObj.Duplicate(false).GetComponent<FriendListObj>();
				obj.transform.parent = m_FriendListGrid.transform;

				// Puts the copied row on the grid's layer so it renders with the grid.
				NGUITools.SetLayer(obj.gameObject, m_FriendListGrid.gameObject.layer);

				obj.transform.localPosition = Vector3.zero;

				obj.SetData(data);
				obj.m_bEnableExpand = true;
				obj.gameObject.SetActive(true);

				//'在線' 標準：(1)多伺服器ComNetPool_Con紀錄、(2)但如果不在線但上次登入過也有紀錄，則以登入登出時間的比較結果判斷；
				if (data.LastLoginTime <= data.LastLogoutTime) {
					obj.SetGray();
				}

				m_FriendObjList.Add(obj);
			}
            // Null resets the filter: every row is activated, the filter label is reset and a
            // layout pass is queued.
            StartFilter(null);
            // Resets the direction, then sorts by logout time with the newest first; both queued
            // coroutines run after this sort, so they produce the same layout.
            SortBigToSmall = true;
            SortByLogOutTime();
        }
        // Counts grid children, including filtered-out ones; e.g. 12 rows with a limit of 50 shows
        // "12/50".
        m_FriendCountLabel.text = m_FriendListGrid.transform.childCount + "/" + maxFriendNumber;
    }
    /// <summary>
    /// UI:'聊天列表'按鈕-被按下 
    /// </summary>
	public void ClickChatRoomListButton()
	{
        // Ignored when already in list mode, so the tab sprites and grid are not rebuilt
        // needlessly.
        if (isChatRoomSearch == false) return;

        isChatRoomSearch = false;
        m_ChatroomListButtonPic.spriteName = TAB2_SPT_NAME_DOWN;
        m_ChatroomSearchButtonPic.spriteName = TAB2_SPT_NAME_UP;
        m_FunctionButtonLabel.text = _STRING_.GetString(4442); //清單搜尋
        // Restores button visibility from the remembered list selection rather than the search
        // selection.
        m_FunctionButton.SetActive(m_SelectedChatRoomListObj > 0);

        SetData();
    }
    /// <summary>
    /// UI:'聊天室搜尋'按鈕-被按下
    /// </summary>
	public void ClickChatRoomSearchButton()
	{
        if (isChatRoomSearch == true) return;

        isChatRoomSearch = true;
        m_ChatroomListButtonPic.spriteName = TAB2_SPT_NAME_UP;
        m_ChatroomSearchButtonPic.spriteName = TAB2_SPT_NAME_DOWN;
        m_FunctionButtonLabel.text = _STRING_.GetString(4443); //頻道搜尋
        // Button visibility follows the search selection, which UpdateSearchRoomList resets to 0.
        m_FunctionButton.SetActive(m_SelectedChatRoomSearchObj > 0);

        SetData();
    }
    /// <summary>
    /// UI:'其他'按鈕-被按下
    /// </summary>
	public void ClickOthersButton()
	{
		// Returns early when the view is already OTHERS, so SetData is not rerun.
		if (g_TypeNow == LISTTYPE.OTHERS) { return; }

		g_TypeNow = LISTTYPE.OTHERS;
		SetData();
	}
	//
	public void ClickInviteFriendButton()
	{
		// Ignored when the invite area is already shown.
		if (isBlackList == false) return;

		isBlackList = false;
		SetData();
	}
	//
	public void ClickBlackListButton()
	{
		// Ignored when the blacklist is already shown.
		if (isBlackList == true) return;

		isBlackList = true;
		SetData();
	}
	//
	public void SetBlackListData()
	{
		Logger.Instance.Notice("SetBlackListData() ");
		FriendManager friend = TELRELIN.Data.PlayerParams.Instance.Friends;

		// Shares m_RetryRequestFriend with SetFriendList, so only one request is posted across
		// both views.
		if (friend.FriendCount == 0) {
			if (RETRY_REQ_FRIEND > m_RetryRequestFriend) {
				m_RetryRequestFriend++;
				Logger.Instance.Notice("C2M_RequestFriend() ");
				NetworkTask.PostPacket(new C2M_RequestFriend());
			}
		}

		else {
			Logger.Instance.Notice("StopAllCoroutines() ");
			// This also stops friend-list layout coroutines that are still pending.
			StopAllCoroutines();
			m_BlackListGrid.DestroyChildrenObjects();

			// Blacklist rows reuse the friend row prefab in BlackListMode and are not added to
			// m_FriendObjList, so sorting and filtering never touch them.
			foreach (var blackID in friend.BlackListIDs) {
				DB_CLIENT_DATA data;

				if (!friend.TryGetFriendClient(blackID, out data)) {
					continue;
				}

				var obj = m_FriendListObj.Duplicate(false).GetComponent<FriendListObj>();
				obj.transform.parent = m_BlackListGrid.transform;

				NGUITools.SetLayer(obj.gameObject, m_BlackListGrid.gameObject.layer);

				obj.transform.localPosition = Vector3.zero;

				obj.SetData(data);
				obj.BlackListMode();
				obj.gameObject.SetActive(true);
			}
			m_BlackListGrid.repositionNow = true;
			m_BlackListScroll.scrollValue = 0f;
		}
	}
    /// <summary>
    /// UI:'加入黑名單'按鈕-被按下
    /// </summary>
    public void ClickAddBlackList()
    {
        BlackListSearchWnd.Create();
    }
    /// <summary>
    /// UI:'新建-確定'按鈕-被按下
    /// </summary>
    public void ClickCreateNewChatListOK()
    {
        // Both the non-empty text and the black label colour must hold; otherwise a message dialog
        // is shown, and the create panel closes in either case.
        if ((string.IsNullOrEmpty(m_ChatRoomNameInput.text) == false) && (m_ChatRoomNameInput.label.color == Color.black))
        {
            C2M_CreateChatRoom packet = new C2M_CreateChatRoom();
            packet.pName = m_ChatRoomNameInput.text;
            NetworkTask.PostPacket(packet);
        }
        else
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4445), null, null);
        }
        m_CreateaChatRoomWnd.SetActive(false);
    }
    /// <summary>
    /// UI:'X'按鈕-被按下
    /// </summary>
    public void CloseCreateChatRoomWnd()
    {
        m_CreateaChatRoomWnd.SetActive(false);
    }
    /// <summary>
    /// UI:' 搜尋頻道' 按鈕-被按下
    /// </summary>
    public void ClickStartSearchRoomButton()
    {
        // Same input checks as room creation; on failure no packet is sent.
        if ((string.IsNullOrEmpty(m_ChatRoomSearchInput.text)) || (m_ChatRoomSearchInput.label.color != Color.black))
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(4445), null, null);
            return;
        }

        C2M_ChatRoomSearch packet = new C2M_ChatRoomSearch();
        packet.Keyword = m_ChatRoomSearchInput.text;
        NetworkTask.PostPacket(packet);
    }
    /// <summary>
    /// UI:' 推薦頻道' 按鈕-被按下
    /// </summary>
    public void ClickSuggestRoomButton()
    {
        // An empty keyword asks for suggested rooms; clearing the input also stops
        // UpdateSearchRoomList from reordering the results by similarity.
        C2M_ChatRoomSearch packet = new C2M_ChatRoomSearch();
        packet.Keyword = string.Empty;
        NetworkTask.PostPacket(packet);

        m_ChatRoomSearchInput.text = string.Empty;
    }
    /// <summary>
    /// 刷新頻道搜尋結果的UI
    /// </summary>
    /// <param name="datas"></param>
    public void UpdateSearchRoomList(DB_ChatRoom_Data_Simple[] datas)
    {
        // Old result rows are destroyed, so the search selection is cleared and the button hidden
        // to match.
        m_ChatRoomSearchGrid.DestroyChildrenObjects();

        m_SelectedChatRoomSearchObj = 0;
        m_FunctionButton.SetActive(false);

        if (datas.Length > 0)
        { 
            DB_ChatRoom_Data_Simple[] roomlist = datas;

            //if user input text, sort it by similarity
            if (!string.IsNullOrEmpty(m_ChatRoomSearchInput.text) )
                roomlist = roomlist.OrderBy(c => Mathf.Abs(string.CompareOrdinal(c.pName, m_ChatRoomSearchInput.text))).ToArray();

            foreach (DB_ChatRoom_Data_Simple Room in roomlist)
            {
                ChatRoomListObj obj = m_ChatRoomListObjPrefab.Duplicate(false).GetComponent<ChatRoomListObj>();
                obj.transform.parent = m_ChatRoomSearchGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.SetChatRoomSimpleData(Room);
                obj.gameObject.SetActive(true);
            }
        }
        else
        {
            // An empty result only shows a message; the grid stays cleared.
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1017), _STRING_.GetString(4446), null, null);
        }


        m_ChatRoomSearchGrid.repositionNow = true;
        m_ChatRoomSearchScrollBar.scrollValue = 0;
    }
    /// <summary>
    /// UI:'加入'按鈕-被按下
    /// </summary>
    /// <param name="Room"></param>
    public void ApplyChatRoom(DB_ChatRoom_Data_Simple Room)
    {
        // The packet is built inside the Yes delegate, so nothing is sent unless the player
        // confirms.
        string content = _STRING_.Format(4453, Room.pName);

        Func<bool> okDelegate = delegate()
        {
            C2M_ChatRoomApply packet = new C2M_ChatRoomApply();
            packet.RoomID = Room.lUniqueID;
            NetworkTask.PostPacket(packet);

            WaitForApplyResult = true;
            return true;
        };
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1011), content, okDelegate, null);
    }
    /// <summary>
    /// UI:'人'按鈕-被按下
    /// </summary>
    public void ClickSearchFriendButton()
    {
        FriendSearchWnd.Create();
    }
    /// <summary>
    /// UI:'X'按鈕-被按下
    /// </summary>
    public void ClickCloseButton()
    {
        //離開此世界前呼叫
        OnClickExit();
    }
    /// <summary>
    /// 選單_顯示 - 條件
    /// </summary>
    public void ClickSelectFilterTypeButton()
    {
        // Opens the filter menu in job-filter mode and rebuilds its entries: first an "all" entry
        // with filter number 0, then one per job.
        m_FilterSelectArea.SetActive(true);
        m_SelectFilterTypeArea.SetActive(true);
        m_SelectSortOrderArea.SetActive(false);

        m_FilterSelectTitle.text = _STRING_.GetString(4472);
        m_FilterSelectGrid.DestroyChildrenObjects();

        var obj = m_FilterObjProto.Duplicate(false).GetComponent<CommonFilterObj>();
        obj.transform.parent = m_FilterSelectGrid.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.SetData(_STRING_.GetString(4474), 0);
        // Entry names are the filter number zero-padded to four digits, e.g. job 7 becomes "0007".
        obj.name = "0000";
        obj.gameObject.SetActive(true);

        foreach (_JOB_ job in _GAME_SETTING_<uint, _JOB_>.GetDataList())
        {
            // Jobs with id above 99 get no filter entry.
            if (job.id > 99u) continue;
            var obj2 = m_FilterObjProto.Duplicate(false).GetComponent<CommonFilterObj>();
            obj2.transform.parent = m_FilterSelectGrid.transform;
            obj2.transform.localPosition = Vector3.zero;
            obj2.SetData(job.pName, job.id);
            obj2.name = job.id.ToString("0000");
            obj2.gameObject.SetActive(true);
        }       
        m_FilterSelectGrid.repositionNow = true;
    }
    /// <summary>
    /// 開始 - 存取觸發(checkbox)後，對物件的處理
    /// </summary>
    /// <param name="obj"></param>
    public void StartFilter(GameObject obj)
    {
        // A non-null obj comes from a clicked filter entry: number 0 shows every row, any other
        // number keeps only rows whose CurrentJobType equals it, and children without a
        // FriendListObj are hidden.
        if (obj != null)
        {
            var filterObj = obj.GetComponent<CommonFilterObj>();
            if (filterObj != null)
            {
                for (int i = 0; i < m_FriendListGrid.transform.childCount; i++)
                {
                    if (filterObj.m_FilterNum == 0)
                    {//resume all
                        m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(true);
                    }
                    else
                    {
                        var FLobj = m_FriendListGrid.transform.GetChild(i).gameObject.GetComponent<FriendListObj>();
                        if (FLobj != null)
                        {
                            m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(FLobj.m_ClientData.CurrentJobType == filterObj.m_FilterNum);
                        }
                        else
                        {
                            m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                }
                // The filter label shows the chosen entry's text.
                m_FilterTypeLabel.text = filterObj.m_FilterText.text;
            }
            // The menu closes even when obj has no CommonFilterObj.
            CloseFilterArea();
        }
        else
        { 
            // The null branch is the reset used by SetFriendList after a rebuild.
            for (int i = 0; i < m_FriendListGrid.transform.childCount; i++)
            {
                m_FriendListGrid.transform.GetChild(i).gameObject.SetActive(true);
            }
            m_FilterTypeLabel.text = _STRING_.GetString(4474);
        }
        m_FriendListScroll.scrollValue = 0f;

        // Hidden rows leave gaps until the queued layout pass repacks the active ones.
        StartCoroutine(RearrangePositon());
    }
    /// <summary>
    /// 改變 - 排序順序
    /// </summary>
    public void ChangeSortOrder()
    {
        // Flips only the direction; the list is not re-sorted, and the layout walks it in reverse.
        SortBigToSmall = !SortBigToSmall;
        StartCoroutine(RearrangePositon());
    }
    /// <summary>
    /// 顯示 - 排序子選單
    /// </summary>
    public void ClickSelectSortTypeButton()
    {
        m_FilterSelectTitle.text = _STRING_.GetString(4473);
        m_FilterSelectArea.SetActive(true);
        m_SelectFilterTypeArea.SetActive(false);
        m_SelectSortOrderArea.SetActive(true);
    }
    /// <summary>
    /// 排序 by - 戰鬥力
    /// </summary>
    public void SortByBattlePoint()
    {        
        // y compared to x gives descending BattleStrength; the sort methods leave SortBigToSmall
        // unchanged, so a reversed direction still applies.
        m_FriendObjList.Sort((x, y) => y.m_ClientData.BattleStrength.CompareTo(x.m_ClientData.BattleStrength));
        m_SortOrderLabel.text = _STRING_.GetString(4476);
        StartCoroutine(RearrangePositon());
        CloseFilterArea();		
    }
    /// <summary>
    /// 排序 by - 上次登出時間
    /// </summary>
    public void SortByLogOutTime()
    {
        // Descending m_LogOutTime, so the most recent logout comes first when SortBigToSmall is
        // true.
        m_FriendObjList.Sort((x, y) => y.m_LogOutTime.CompareTo(x.m_LogOutTime));
        m_SortOrderLabel.text = _STRING_.GetString(4475);
        StartCoroutine(RearrangePositon());
        CloseFilterArea();
    }
    /// <summary>
    /// 排序 by - 好友 ( RoleID 的排序 )
    /// </summary>
    public void SortByFriendPoint()
    {
		// Descending login_id.
		m_FriendObjList.Sort((x, y) => y.m_ClientData.login_id.CompareTo(x.m_ClientData.login_id));
        m_SortOrderLabel.text = _STRING_.GetString(4477);
        StartCoroutine(RearrangePositon());
        CloseFilterArea();
    }
    /// <summary>
    /// 顯示 - 按鈕
    /// </summary>
    public void CloseFilterArea()
    {
        // Hides the whole menu, which holds both the job-filter and sort-order panels.
        m_FilterSelectArea.SetActive(false);
    }
    /// <summary>
    /// 呼叫一個在單一Frame之後對位子做重新整理的Coroutine
    /// </summary>
    public void CallRearrangePositon()
    {
        // Layout must wait until end of frame, so callers queue the coroutine instead of placing
        // rows themselves.
        StartCoroutine(RearrangePositon());
    }
    
    /// <summary>
    /// Waits for end of frame, then stacks active rows downward from y = 0, each taking its
    /// background height plus 7; e.g. heights 80 and 80 give y = 0 and -87, and the next row goes
    /// to -174.
    /// </summary>
    IEnumerator RearrangePositon()
    {
        yield return new WaitForEndOfFrame();

        float AxisY = 0f;
        if (SortBigToSmall)//大排到小
        {
            m_ChangeOrderButton.transform.eulerAngles = new Vector3(0, 0, 0);
            for (int i = 0; i < m_FriendObjList.Count; i++)
            {
                // Rows hidden by a filter are skipped, so visible rows pack without gaps.
                if (!m_FriendObjList[i].gameObject.activeInHierarchy)
                    continue;

                Vector3 oldVector = m_FriendObjList[i].gameObject.transform.localPosition;
                m_FriendObjList[i].gameObject.transform.localPosition = new Vector3(oldVector.x, AxisY, oldVector.z);

                AxisY -= m_FriendObjList[i].m_BG.transform.localScale.y + 7;
            }
        }
        else //小排到大
        {
            // The order button is turned 180 degrees, and rows are placed from the end of the
            // list.
            m_ChangeOrderButton.transform.eulerAngles = new Vector3(0, 0, 180);
            for (int i = m_FriendObjList.Count-1; i >= 0 ; i--)
            {
                if (!m_FriendObjList[i].gameObject.activeInHierarchy)
                    continue;

                Vector3 oldVector = m_FriendObjList[i].gameObject.transform.localPosition;
                m_FriendObjList[i].gameObject.transform.localPosition = new Vector3(oldVector.x, AxisY, oldVector.z);

                AxisY -= m_FriendObjList[i].m_BG.transform.localScale.y + 7;
            }
        }
    }
    /// <summary>
    /// UI:'公會'按鈕-被按下
    /// </summary>
    public void OnBtnClickTabGuild()
    {
        // Only when the guild feature flag is on: opens the guild window and destroys this one;
        // the g_Instance check stops a second guild window.
        if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bSocialFuncGuild)
        {
            if (GuildListWnd.g_Instance != null) { return; }
            GuildListWnd.Create(false);
            Destroy(gameObject);
        }
        else
        {
            Logger.Instance.Notice( " Guild Func are Locked by Flag ! " );
        }
    }
    /// <summary>
    /// UI:'返回'按鈕-被按下，返回至當前窗口的父層(上層)窗口
    /// </summary>
    public void ClickBackButton()
    {
        BackToHomeUI();
    }
    /// <summary>
    /// 恢復此窗口
    /// </summary>
    public override void Resume()
    {
        // Recreates the window through Create(true), which also destroys the current g_Instance.
        base.Resume();
        Create(true);
    }
    /// <summary>
    /// 生成或恢復此窗口
    /// </summary>
    public static void Create(bool isResume = false)
    {
        // Keeps a single window: any existing instance is destroyed before loading a new one.
        if (g_Instance != null)
        {
            //移除重複窗口。
            Destroy(g_Instance.gameObject);
        }

		g_Instance = DataLoadManager.Instance.LoadUI<FriendListWnd>("CalraRio/FriendWnd/FriendListWnd", true);
        g_Instance.transform.parent = MainPanel.Instance.Main;
        g_Instance.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        // InitData runs after parenting, so rows built by SetData are placed under the main panel.
        g_Instance.InitData();
        g_Instance.ChangeNowWnd(isResume);
    }
    /// <summary>
    /// 開啟 - 遊戲教學之窗口
    /// </summary>
    public void OpenGameDirections()
    {
        // Opens the directions window on its guild page, only if it is not already open, and then
        // removes any open guild window.
        if (GameDirections.g_Instance != null) { return; }
        GameDirections.Create();
        GameDirections.g_Instance.WakeUpGuildListPage();
        
        //Destroy Guild window
        if (GuildListWnd.g_Instance != null)
        {
            Destroy(GuildListWnd.g_Instance.gameObject);
        }
    }
    /// <summary>
    /// 更新 - 好友列表窗口
    /// </summary>
    public void RefreshFriendListWnd()
    {
        // Acts on g_Instance rather than this object, and skips the CHATROOM view, so chat rooms
        // are not rebuilt here.
        if (g_Instance != null)
        {
            if (g_TypeNow == LISTTYPE.TRACK || g_TypeNow == LISTTYPE.TRACKER || g_TypeNow == LISTTYPE.OTHERS)
            {
                g_Instance.SetData();
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Gives each new instance one fresh friend request.
        m_RetryRequestFriend = 0;
    }

	protected override void Start()
	{
        base.Start();
        Logger.Instance.Notice( "FriendListWnd Start() " );

        // Places a copy of the chat room row prefab under the create-room anchor; no room data is
        // given to it here.
        ChatRoomListObj obj2 = m_ChatRoomListObjPrefab.Duplicate(false).GetComponent<ChatRoomListObj>();
        obj2.transform.parent = m_AnchorCreateChatRoom.transform;
        obj2.transform.localPosition = Vector3.zero;

        // The guild tab shows its on or off state to match the guild feature flag.
        if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bSocialFuncGuild)
        {
            m_TabGuildOn.SetActive(true);
            m_TabGuildOff.SetActive(false);
        }
        else
        { 
            m_TabGuildOn.SetActive(false);
            m_TabGuildOff.SetActive(true);
        }
	}
}
