/*
 * One row of a player list used by the friend, guild and chat room windows. SetData fills the row
 * from a DB_CLIENT_DATA and the tracking and blacklist id sets. SetStyle then adjusts the buttons
 * for guild members or applicants, and InviteChatRoomMode or BlackListMode swap in other buttons.
 * SetStyle and the mode methods read m_ClientData, so SetData must run first. Click handlers post
 * network packets, some only after a yes/no dialog whose callbacks read m_ClientData. Expanding
 * the row changes its background and collider size, then asks the owning list to rearrange. Inside
 * the guild window it also decides, from row counts, whether the list may scroll.
 */
using System;
using System.Text;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.GameData;

using TELRELIN.Game.Client;
using UnityEngine;

public class FriendListObj : MonoBehaviour
{
    //단독, 길드원, 길드 지원자

    public enum STYLE : byte
    {
        DEFAULT = 0,
        MEMBER = 1,
        APPLY = 2,
    }

    /// <summary>
    /// Set by SetStyle. The default style leaves the buttons as SetData left them.
    /// </summary>
    private STYLE m_Style = 0;

	//아이콘,게임ID, 접속중 / 최종 로그아웃으로 부터, 직업
    public UISprite m_Icon = null;
	private GuildIcon m_PlayerIcon = null;
	public UnityEngine.GameObject m_AnchorPlayerIcon = null;
    public UITexture m_Cover = null;
    public UILabel m_FriendName = null;
    public UISprite m_JobIcon = null;
    public UILabel m_Level = null;
    public UILabel m_BattlePoint = null;
    public UILabel m_LastPlayTime = null;

    public UnityEngine.GameObject m_MyTracker = null;//내가 추적중인 Friend
    public UnityEngine.GameObject m_FriendTracker = null;//상대가 추적중인 Friend

    /// <summary>
    /// When the player is offline this holds their LastLogoutTime. When online SetData sets it to
    /// one second past the local clock.
    /// </summary>
    public DateTime m_LogOutTime = DateTime.Now;
    public DB_CLIENT_DATA m_ClientData = null;
    public DB_GUILDMEMBER_DATA m_GuildMember = null;
    /// <summary>
    /// Copied from the applicant record's lApplyTime in APPLY style. It keeps its previous value
    /// when no record is found.
    /// </summary>
    public long m_GuildApplyTime = 0;
    public GameObject m_PrivateChatButton = null;

    //단독, 길드원, 길드 지원자 버튼 오브젝트들

    public GameObject m_TrackButton = null;
    public GameObject m_InviteGroupButton = null;
    public GameObject m_GroupChatButton = null;
    public GameObject m_ChangeGuildMasterButton = null;
    public UnityEngine.GameObject m_StopTrackButton = null;
    public GameObject m_ButtonGuildQuit = null;
    public GameObject m_ButtonGuildExpel = null;
    public GameObject m_ButtonGuildApply = null;
    public UnityEngine.GameObject m_ButtonOthers = null;
    public GameObject m_IconGuildMaster = null;
    public GameObject m_TransferToPlayerButton = null;

    public GameObject m_ExpandArea = null;
    public UISprite m_BG = null;
    public GameObject m_InviteChatRoomButton = null;
    public UISprite m_InviteChatRoomButtonIcon = null;
    /// <summary>
    /// Flipped by ClickInviteToChatRoom, which also swaps the button sprite to match.
    /// </summary>
    public bool isSelect = false;

    public UnityEngine.GameObject m_BlackListButton = null;
    public UnityEngine.GameObject m_RemoveBlackListButton = null;

    [HideInInspector]
    public bool m_bExpandAreaActive = false;

    [HideInInspector]
    public bool m_bEnableExpand = false;

    /// <summary>
    /// Used as both the background scale and the collider size. The expanded vector differs only in
    /// height: 153 versus 232.
    /// </summary>
    private Vector3 m_NormalSizeVector = new Vector3(591, 153, 1);
    private Vector3 m_ExpanlSizeVector = new Vector3(591, 232, 1);

    private Vector3 m_NormalColliderCenter = Vector3.zero;
    /// <summary>
    /// The expanded collider center moves down 40 so the taller box still covers the grown
    /// background.
    /// </summary>
    private Vector3 m_ExpandColliderCenter = new Vector3(0, -40, 0);
    
    /// <summary>
    /// When set, this callback takes over rearranging from FriendListWnd and is invoked even when
    /// RearrangeGrid is false.
    /// </summary>
    public Action<GameObject> onCallRearrange;

    public void SetData(DB_CLIENT_DATA data)
    {
        // TargetFriendIDs drives m_MyTracker and TrackFriendIDs drives m_FriendTracker. Both are
        // checked by the row's login_id.
        bool isAlreadyTrackFriend = PlayerParams.Instance.Friends.TargetFriendIDs.Contains(data.login_id);
        bool isTrackedFriend = PlayerParams.Instance.Friends.TrackFriendIDs.Contains(data.login_id);

        this.m_ClientData = data;

        this.m_FriendName.text = data.name;

        UtilityUI.SetJobIcon(this.m_JobIcon, data.CurrentJobType, true);

        this.m_Level.text = data.CurrentJobLevel.ToString();
        this.m_BattlePoint.text = data.BattleStrength.ToString();

		// The player icon object is created once and reused when SetData runs again. Its content
		// is filled in Start.
		if ( m_PlayerIcon == null )
		{
			m_PlayerIcon = GuildIcon.Create( m_AnchorPlayerIcon, GuildIcon.Style.Px80, GuildIcon.TYPE.Player );
		}
        
        m_MyTracker.SetActive(isAlreadyTrackFriend);
        m_FriendTracker.SetActive(isTrackedFriend);

        // The player is offline only when logout is strictly later than login. Equal times count
        // as online here, whereas InviteGroupCore and ClickGroupChat treat equal times as offline.
        if (data.LastLogoutTime > data.LastLoginTime)
        {
            // Elapsed time is measured against server time, not the local clock.
            TimeSpan timeStamp = PlayerParams.ServerTime.Subtract(data.LastLogoutTime);

            // The branches use TimeSpan components, not totals. For example, 2 h 30 min fails the
            // minute and hour tests and shows Hours = 2 with string 4408. 1 day 20 h shows Days =
            // 1 with 4409. Under one minute shows "1", and three days or more shows "3".
            if (timeStamp.TotalMinutes < 1)
            {//60초미만(1분)
                m_LastPlayTime.text = _STRING_.Format(4407, "1");
            }
            else if (timeStamp.TotalHours < 1)
            {//60분미만(1시간)
                m_LastPlayTime.text = _STRING_.Format(4407, timeStamp.Minutes);
            }
            else if (timeStamp.TotalDays < 1)
            {//24시간미만
                m_LastPlayTime.text = _STRING_.Format(4408, timeStamp.Hours);
            }
            else if (timeStamp.TotalDays < 3)
            {//3일미만
                m_LastPlayTime.text = _STRING_.Format(4409, timeStamp.Days);
            }
            else
            {
                m_LastPlayTime.text = _STRING_.Format(4410, "3");
            }

            m_LogOutTime = data.LastLogoutTime;
        }
        else
        {
            m_LastPlayTime.text = _STRING_.GetString(4406);
            m_LogOutTime = DateTime.Now.AddSeconds(1);
        }

        bool isAlreadyTarget = PlayerParams.Instance.Friends.TargetFriendIDs.Contains(data.login_id);
		// Tracking is offered only to players not already targeted and not blacklisted. Group
		// invite needs an existing target, and transfer needs tracking in both directions.
		m_TrackButton.SetActive( !isAlreadyTarget && !PlayerParams.Instance.Friends.BlackListIDs.Contains(data.login_id) );
        m_InviteGroupButton.SetActive(isAlreadyTarget);
        m_TransferToPlayerButton.SetActive(isTrackedFriend && isAlreadyTarget);
        
        // Only the player's own row hides private chat. This call never re-shows the button.
        if (data.login_id == PlayerParams.Instance.LoginID)
            m_PrivateChatButton.SetActive(false);

        // Collapses the row without asking any list to rearrange, because RearrangeGrid defaults
        // to false.
        m_bExpandAreaActive = false;
        ExpandAreaControl();
    }

    /// <summary>
    /// Reads m_ClientData.login_id, so it must follow SetData.
    /// </summary>
    public void SetStyle(STYLE style)
    {
        this.m_Style = style;

        switch (this.m_Style)
        {
            case STYLE.MEMBER:  //길드원
                {
                    DB_GUILDMEMBER_CLIENT_DATA member = null;
                    // The master icon shows only when the stored member type is MASTER. It is left
                    // unchanged when the guild map has no entry.
                    if (PlayerParams.Instance.Guilds.m_GuildMembers.TryGetValue(this.m_ClientData.login_id, out member))
                    {
                        this.m_GuildMember = member.GuildMember;
                        this.m_IconGuildMaster.SetActive(DB_GUILDMEMBER_DATA.TYPE.MASTER == (DB_GUILDMEMBER_DATA.TYPE)this.m_GuildMember.cType);
                    }

                    this.m_StopTrackButton.SetActive(false);

                    // On the player's own row only quit is shown. A guild master viewing others
                    // also gets expel. Other viewers get only the group invite.
                    if (this.m_GuildMember.login_id == PlayerParams.Instance.m_lLoginID)
                    {
                        this.m_ButtonGuildQuit.SetActive(true);
                        this.m_ButtonGuildExpel.SetActive(false);
                        this.m_InviteGroupButton.SetActive(false);
                    }
                    else if (PlayerParams.Instance.Guilds.IsGuildMaster())
                    {
                        this.m_ButtonGuildQuit.SetActive(false);
                        this.m_ButtonGuildExpel.SetActive(true);
                        this.m_InviteGroupButton.SetActive(true);
                    }
                    else
                    {
                        this.m_ButtonGuildQuit.SetActive(false);
                        this.m_ButtonGuildExpel.SetActive(false);
                        this.m_InviteGroupButton.SetActive(true);
                    }

                    this.m_ButtonGuildApply.SetActive(false);
                    this.m_TrackButton.SetActive(false);
                }
                break;

            case STYLE.APPLY:   //길드원후보
                {
                    M2C_GUILDAPPLICANT_DATA guild_apply = null;
                    if (PlayerParams.Instance.Guilds.m_GuildApplicants.TryGetValue(this.m_ClientData.login_id, out guild_apply))
                    {
                        this.m_GuildApplyTime = guild_apply.lApplyTime;
                    }

                    this.m_StopTrackButton.SetActive(false);
                    this.m_ButtonGuildQuit.SetActive(false);
                    this.m_ButtonGuildExpel.SetActive(false);
                    this.m_ButtonGuildApply.SetActive(true);
                    // Applicant rows hide the extra actions button and show only the apply
                    // accept/deny buttons.
                    this.m_ButtonOthers.SetActive(false);
                }
                break;

            default:
                {
                }
                break;
        }
    }

    /// <summary>
    /// Does nothing unless expanding is enabled. Otherwise it toggles the state and requests a
    /// rearrange.
    /// </summary>
    public void ClickExpandAreaControlButton()
    {
        if (!m_bEnableExpand)
            return;

        m_bExpandAreaActive = !m_bExpandAreaActive;
        ExpandAreaControl(true);
    }

    public void ExpandAreaControl(bool RearrangeGrid = false)
    {
        if (m_bExpandAreaActive)
        {
            m_ExpandArea.SetActive(true);
            m_BG.transform.localScale = m_ExpanlSizeVector;
            BoxCollider col = gameObject.GetComponent<BoxCollider>();
            if (col != null)
            {
                col.size = m_ExpanlSizeVector;
                col.center = m_ExpandColliderCenter;
            }

            // Extra setup runs only when the guild window is open. Private chat moves into group
            // chat's position and group chat is hidden.
            GuildListWnd wnd = GuildListWnd.g_Instance;
            GuildManager guildmanager = PlayerParams.Instance.Guilds;
            if (wnd != null)
            {
                m_PrivateChatButton.transform.localPosition = m_GroupChatButton.transform.localPosition;
                m_GroupChatButton.SetActive(false);

                // The change-master button shows only when the viewer is guild master and this row
                // does not display the master icon. Its children are found by name, so renaming
                // them in the prefab breaks this lookup.
                if (guildmanager.IsGuildMaster())
                {
                    if (m_IconGuildMaster == null || !m_IconGuildMaster.activeSelf)
                    {
                        m_ChangeGuildMasterButton.SetActive(true);

                        Transform traChangeGuildMaster = m_ChangeGuildMasterButton.transform;
                        traChangeGuildMaster.FindChild("ChangeMasterBG").GetComponent<UISprite>().color = Color.white;
                        traChangeGuildMaster.FindChild("ChangeMasterLabel").GetComponent<UILabel>().color = Color.white;
                    }
                }
            }
        }
        else
        {
            m_ExpandArea.SetActive(false);
            m_BG.transform.localScale = m_NormalSizeVector;
            BoxCollider col = gameObject.GetComponent<BoxCollider>();
            if (col != null)
            {
                col.size = m_NormalSizeVector;
                col.center = m_NormalColliderCenter;
            }
        }

        // The callback, when set, always runs. FriendListWnd rearranges only when RearrangeGrid is
        // true. The guild window check is separate, so both a list and the guild window can be
        // rearranged.
        if (onCallRearrange != null)
        {
            onCallRearrange.Invoke(gameObject);
        }
        else if (FriendListWnd.g_Instance != null && RearrangeGrid)
        {
            FriendListWnd.g_Instance.CallRearrangePositon();
        }

        if (GuildListWnd.g_Instance != null && RearrangeGrid)
        {
            //길드에서 들어왔을때
            GuildListWnd.g_Instance.m_PlayerList.CallRearrangePositon(GuildListWnd.g_Instance.gameObject);
            SetPanelable();
        }
    }

    /// <summary>
    /// Scrolls the guild list to the top and puts the panel at y = 153, keeping its x and z.
    /// </summary>
    private void PanelReset()
    {
        GuildListWnd.g_Instance.m_PlayerList.m_FriendListScroll.scrollValue = 0f;
        GuildListWnd.g_Instance.m_PlayerListPanel.transform.localPosition = new Vector3(GuildListWnd.g_Instance.m_PlayerListPanel.transform.localPosition.x, 153f, GuildListWnd.g_Instance.m_PlayerListPanel.transform.localPosition.z);
    }

    private void SetPanelAndScrollActive(bool b)
    {
        GuildListWnd.g_Instance.m_PlayerListPanel.GetComponent<UIDraggablePanel>().enabled = b;
        GuildListWnd.g_Instance.m_PlayerList.m_FriendListScroll.SetActive(b);
    }

    /// <summary>
    /// Scrolling is enabled for 5 or more rows, for 4 rows when any is expanded, and for 3 rows
    /// when all three are expanded. For example, 4 rows with none expanded disable scrolling and
    /// reset the panel.
    /// </summary>
    private void SetPanelable()
    {
        if (GuildListWnd.g_Instance.m_PlayerList.Count() >= 5)
        {
            SetPanelAndScrollActive(true);
        }
        else if (GuildListWnd.g_Instance.m_PlayerList.Count() == 4 && GuildListWnd.g_Instance.m_PlayerList.ExpandAreaCount() > 0)
        {
            SetPanelAndScrollActive(true);
        }
        else if (GuildListWnd.g_Instance.m_PlayerList.Count() == 3 && GuildListWnd.g_Instance.m_PlayerList.ExpandAreaCount() == 3)
        {
            SetPanelAndScrollActive(true);
        }
        else
        {
            SetPanelAndScrollActive(false);
            PanelReset();
        }
    }

    /// <summary>
    /// Includes inactive children. The "TrackButton" test also matches "StopTrackButton". Each call
    /// multiplies the colors again, so two calls darken twice.
    /// </summary>
    public void SetGray()
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);

        foreach (UIWidget widget in widgets)
        {
            if (!widget.gameObject.name.Contains("StopTrackButton") &&
                !widget.gameObject.name.Contains("TrackButton") &&
                !widget.gameObject.name.Contains("ButtonGuild"))
            {

                widget.color = widget.color * Color.gray;
            }
        }
    }

    public void ClickTrackFriend()
    {
        // Once the number of targets reaches the friend limit, only a notice is shown and no track
        // packet is sent.
        if (PlayerParams.Instance.Friends.TargetFriendIDs.Count >= ICharacterFriendExpansion.GetFriendLimit(PlayerParams.Instance))
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(4471), null, null, "CalraRio/Common/CommonAskWnd");
            return;
        }

        NetworkTask.PostPacket(new C2M_TrackFriend()
        {
            lTargetID = m_ClientData.login_id
        });
    }

    public void ClickInviteGroup()
    {
        InviteGroupCore(m_ClientData);
    }

    /// <summary>
    /// Static so other windows can reuse it. It returns false for the player's own id or an offline
    /// player, where logout at or after login counts as offline. It returns true after posting the
    /// invite.
    /// </summary>
    public static bool InviteGroupCore(DB_CLIENT_DATA clt)
    {
        if (clt.login_id == PlayerParams.Instance.LoginID)
            return false;

        if (clt.LastLogoutTime >= clt.LastLoginTime)
        {
            CommonAskWnd.Alert(1070);
            return false;
        }

        // 파티원 초대
        NetworkTask.PostPacket(new C2M_InviteGroup()
        {
            invitee = clt.login_id,
        });

        return true;
    }

    /// <summary>
    /// Closes the friend window if it is open, otherwise the guild window. Nothing closes when the
    /// chat target is rejected.
    /// </summary>
    public void ClickPrivateChat()
    {
        if (!PrivateChatCore(m_ClientData))
            return;

        if (FriendListWnd.g_Instance != null)
        {
            FriendListWnd.g_Instance.ClickCloseButton();
        }
        else
        {
            if (GuildListWnd.g_Instance != null)
            {
                GuildListWnd.g_Instance.ClickCloseButton();
            }
        }
    }

    public static bool PrivateChatCore(DB_CLIENT_DATA clt)
    { 
        // When the check fails, the alert text comes from the chat manager's mapping of the
        // failure, and the private target is left unchanged.
        ChatManager.PrivateTargetIs isNot = PlayerParams.Instance.Chats.CheckPrivateTarget(clt);
        if (isNot != ChatManager.PrivateTargetIs.OK)
        {
            CommonAskWnd.Alert(PlayerParams.Instance.Chats.ErrorStringID(isNot));
            return false;
        }

        PlayerParams.Instance.Chats.NowPrivateTarget = clt;
        MainChat.SetChannel(TELRELIN.Game.CHAT.TYPE.PRIVATE);

        return true;
    }

    /// <summary>
    /// Offline players are rejected first. The client is stored on the selection window only after
    /// Create has set g_Instance.
    /// </summary>
    public void ClickGroupChat()
    {
        if (m_ClientData.LastLogoutTime >= m_ClientData.LastLoginTime)
        {
            CommonAskWnd.CreateCommonAskWnd(_STRING_.GetString(1011), _STRING_.GetString(1070), null, null, "CalraRio/Common/CommonAskWnd");
            return;
        }

        SelectChatRoomWnd.Create("InviteFriend");
        SelectChatRoomWnd.g_Instance.m_VariableClient = m_ClientData;
    }

    public void ClickChangeGuildMaster()
    {
        string caption = _STRING_.GetString(1009);
        string message = _STRING_.Format(5114, m_ClientData.name);
        CommonAskWnd.CreateCommonYesNoWnd(caption, message, IsGuildMasterChangeYes, IsGuildMasterChangeNo);
    }

    /// <summary>
    /// Yes callback of the change-master dialog. It sends the change for this row's player and
    /// returns true to the dialog.
    /// </summary>
    private bool IsGuildMasterChangeYes()
    {
        NetworkTask.PostPacket(new C2M_GuildMasterChange()
        {
            member_id = m_ClientData.login_id
        });

        return true;
    }

    private bool IsGuildMasterChangeNo()
    {
        return true;
    }


    public void ClickTransferToPlayer()
    {
        // Stops if the warp is refused. Otherwise it closes both the friend and guild windows when
        // they are open.
        if (!ChatGuyDetail.WarpTo(PlayerParams.Instance, m_ClientData))
            return;

        if (FriendListWnd.g_Instance != null)
        {
            FriendListWnd.g_Instance.ClickCloseButton();
        }

        if (GuildListWnd.g_Instance != null)
        {
            GuildListWnd.g_Instance.ClickCloseButton();
        }
    }

    public void OnBtnGuildApplyAccept()
    {
        TELRELIN.Logger.Instance.Debug("OnBtnGuildApplyAccept");
        // Accept and deny post the same packet type and differ only in bIsAgree.
        NetworkTask.PostPacket(new C2M_GuildApplyCheck()
        {
            applicant_id = m_ClientData.login_id,
            bIsAgree = true
        });
    }

    public void OnBtnGuildApplyDeny()
    {
        TELRELIN.Logger.Instance.Debug("OnBtnGuildApplyDeny");
        C2M_GuildApplyCheck data = new C2M_GuildApplyCheck();
        data.applicant_id = m_ClientData.login_id;
        data.bIsAgree = false;
        NetworkTask.PostPacket(data);
    }

    public void OnBtnGuildMemberExpel()
    {
        TELRELIN.Logger.Instance.Debug("OnBtnGuildMemberExpel");
        string caption = _STRING_.GetString(1011);
        string message = _STRING_.Format(4962, m_ClientData.name);
        CommonAskWnd.CreateCommonYesNoWnd(caption, message, IsGuildExpelYes, IsGuildExpelNo);
    }
    /// <summary>
    /// Reads m_ClientData when Yes is pressed, not when the dialog opened.
    /// </summary>
    private bool IsGuildExpelYes()
    {

        NetworkTask.PostPacket(new C2M_GuildMemberDelete()
        {
            member_id = m_ClientData.login_id
        });

        return true;
    }
    private bool IsGuildExpelNo()
    {

        return true;
    }

    public void OnBtnGuildQuit()
    {
        TELRELIN.Logger.Instance.Debug("OnBtnGuildQuit");
        string caption = _STRING_.GetString(1011);
        string message = _STRING_.Format(4961, PlayerParams.Instance.Guilds.m_Guild.pName);
        CommonAskWnd.CreateCommonYesNoWnd(caption, message, IsGuildQuitYes, IsGuildQuitNo);
    }
    private bool IsGuildQuitYes()
    {
        // The quit packet carries no fields.
        C2M_GuildQuit data = new C2M_GuildQuit();
        NetworkTask.PostPacket(data);
        return true;
    }
    private bool IsGuildQuitNo()
    {
        return true;
    }

    public void ClickStopTrack()
    {
        // The lambda captures this row, so the stop-track packet targets m_ClientData as it is at
        // confirmation time.
        Func<bool> IsOk = () =>
        {
            NetworkTask.PostPacket(new C2M_StopTrackFriend()
            {
                lTargetID = m_ClientData.login_id
            });

            return true;
        };

        // The message is built from the displayed name label, not from m_ClientData.name.
        string message = String.Format(_STRING_.GetString(4496), m_FriendName.text);
        CommonAskWnd.CreateCommonYesNoWnd(_STRING_.GetString(1017), message, IsOk);
    }

    public void InviteChatRoomMode()
    {
        m_TrackButton.SetActive(false);
        m_InviteGroupButton.SetActive(false);

        m_InviteChatRoomButton.SetActive(true);
    }

    /// <summary>
    /// Exactly one of the add and remove blacklist buttons is shown, depending on whether the id is
    /// already blacklisted.
    /// </summary>
    public void BlackListMode()
    {
        bool isBlack = PlayerParams.Instance.Friends.BlackListIDs.Contains(m_ClientData.login_id);

        m_TrackButton.SetActive(false);
        m_InviteGroupButton.SetActive(false);

        m_BlackListButton.SetActive(!isBlack);
        m_RemoveBlackListButton.SetActive(isBlack);
    }

    public void ClickInviteToChatRoom()
    {
        isSelect = !isSelect;
        m_InviteChatRoomButtonIcon.spriteName = isSelect ? "Button0011" : "Button0010";
        return;
    }

    public void ClickAddBlackList()
    {
        NetworkTask.PostPacket(new C2M_AddBlackList() 
        { 
		    lTargetID = m_ClientData.login_id 
		});
    }

    public void ClickRemoveBlackList()
    {
        NetworkTask.PostPacket(new C2M_StopTrackFriend() 
        { 
		    lTargetID = m_ClientData.login_id 
		});
    }

    /// <summary>
    /// Start runs once, so the player icon is filled from the m_ClientData present at that moment
    /// and only if SetData already created the icon.
    /// </summary>
    void Start()
    {
		if( m_PlayerIcon != null )
		{
			m_Icon.SetActive( false );
			m_PlayerIcon.SetPlayerIcon( m_ClientData );
		}
    }
}
