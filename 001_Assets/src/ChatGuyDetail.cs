/*
 * Shows a detail card for another player and offers actions on them: following, warping to them,
 * whispering, party and chat room invites, and blacklisting. Create loads one card, replacing any
 * open one. SetData stores the server reply, and LateUpdate copies it into the labels and the two
 * ChatGuyDetailInfo panels. Start wires every button and resets the card to its attribute view
 * first, so data set right after Create is drawn only after that reset. Most actions post a
 * request packet, some after a yes/no prompt, and then close the card through OnBtnExit.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using UnityEngine;

using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;

public class ChatGuyDetail : BaseWnd
{
    static public ChatGuyDetail g_Instance = null;

    public UILabel[] m_EleAtk = new UILabel[7];

    

    public GameObject m_NodeAttrib;
    public GameObject m_NodeIntro;
    public GameObject m_NodeDetail;
    public GameObject m_NodeFuncButtons;

    GuildIcon m_PlayerIcon;
    public GameObject m_AnchorPlayerIcon;

    public UILabel m_GuyRanking;
    public UILabel m_GuyName;
    public UILabel m_JobName;
    public UILabel m_JobLV;
    public UILabel m_QuestName;
    public UILabel m_IntroShort;
    public UILabel m_IntroFull;

    public ChatGuyDetailInfo m_InfoBrief;
    public ChatGuyDetailInfo m_InfoDetail;

    public GameObject m_BtnClose;
    public GameObject m_BtnFullIntro;
    public GameObject m_BtnTeamChat;
    public GameObject m_BtnFollowTo;
    public GameObject m_BtnWarpTo;
    public GameObject m_BtnWhisper;
    public GameObject m_BtnInfo;
    public GameObject m_BtnBlackList;
    public GameObject m_BtnInviteChatRoom;

    public UILabel m_BtnTextFollowTo;
    public UILabel m_BtnTextBlackList;

    

    bool m_NeedUpdateDisplay = false;
    M2C_RequestChatGuyData m_Guy = null;

    /// <summary>
    /// Returns true only when the warp packet was posted. A target whose last logout is not earlier
    /// than their last login counts as offline and is refused before the stage rules are checked.
    /// </summary>
    public static bool WarpTo(ICharacter me, DB_CLIENT_DATA him)
    {
        if (him.LastLogoutTime >= him.LastLoginTime)
        {
            CommonAskWnd.Alert(1070);
            return false;
        }
        StageBase.CheckAllowWarpResult tResult = StageBase.IsAllowWarp(me, him);

        ///此玩家在隊伍內
        if (tResult == StageBase.CheckAllowWarpResult.NPC_IN_ME)
        {
            // Confirming here only leaves the party; the method still returns false, so the warp
            // must be requested again afterwards.
            Func<bool> OnOkCallback = () =>
            {
                GroupInfo.LeaveParty();
                return true;
            };

            CommonAskWnd.CreateCommonYesNoWnd(TELRELIN.GameData._STRING_.GetString(1017), TELRELIN.GameData._STRING_.GetString(2108), OnOkCallback, null);
            return false;
        }
        // Any other refusal shows the message that StageBase maps the result to.
        if (!StageBase.IsOK(tResult))
        {
            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1017), TELRELIN.GameData._STRING_.GetString(StageBase.ToStringID(tResult))); ;
            return false;
        }
        // The warp target is recorded locally before the map change request goes out.
        TELRELIN.Game.Client.CharacterStageEx.SetWarpTo(PlayerParams.Instance, him);
        C2M_ChangeMapToSelectPlayer tPacket = new C2M_ChangeMapToSelectPlayer() { player = him };
        NetworkTask.PostPacket(tPacket);
        return true;
    }

    public static ChatGuyDetail Create()
    {
        // An open card is destroyed and replaced rather than reused, so the newest request is the
        // one shown.
        if (g_Instance != null)
            GameObject.Destroy(g_Instance.gameObject);
        g_Instance = DataLoadManager.Instance.LoadUI<ChatGuyDetail>("CalraRio/FriendWnd/ChatGuyDetail");
        g_Instance.transform.parent = MainPanel.Instance.Foreground;
        g_Instance.transform.localPosition = Vector3.zero;
        return g_Instance;
    }

    public void SetData(M2C_RequestChatGuyData guyP)
    {
        m_Guy = guyP;
        // The display is refreshed in LateUpdate rather than here, so data set before Start has
        // run ResetUI is not overwritten by the reset.
        m_NeedUpdateDisplay = true;
    }

    private void UpdateDisplay()
    {
        if (m_PlayerIcon != null)
        {
            m_PlayerIcon.SetPlayerIcon(m_Guy.clientDB);
        }
        m_GuyRanking.text = "Rank." + m_Guy.uRankingOrder;
        m_GuyName.text = m_Guy.clientDB.name;
        _JOB_ job = _GAME_SETTING_<uint, _JOB_>.GetData(m_Guy.clientDB.CurrentJobType);
        // When the job type has no settings entry, the job labels are left as they were.
        if (job != null)
        {
            m_JobName.text = job.pName;
            m_JobLV.text = "LV." + m_Guy.cJobLV;
        }
        // A temporary QuestManager is built just to work out the player's current main quest. If
        // there is none, the label keeps the default text set by ResetUI.
        TELRELIN.Game.Client.QuestManager tQuestManager = new TELRELIN.Game.Client.QuestManager(null);
        tQuestManager.LoadQuestsAndSetMainQuest(m_Guy.Quests, false);
        if (tQuestManager.CurrentMainQuest != null)
        {
            m_QuestName.text = tQuestManager.CurrentMainQuest.QuestData.pName;
        }

        // The short intro keeps at most the first 11 characters: a 20-character intro shows
        // characters 0 to 10, and a 5-character one is shown whole.
        int maxLength = (m_Guy.sIntro.Length > 11)? 11 : m_Guy.sIntro.Length;
        m_IntroShort.text = m_Guy.sIntro.Substring(0, maxLength);
        m_IntroFull.text = m_Guy.sIntro;

        m_InfoBrief.SetData(m_Guy);
        m_InfoDetail.SetData(m_Guy);

        // Expects EleAtks to have no more entries than m_EleAtk. Labels past its length keep the 0
        // set by ResetUI.
        for (int i = 0; i < m_Guy.EleAtks.Length; ++i)
        {
            m_EleAtk[i].text = m_Guy.EleAtks[i].ToString();
        }

        // Each button caption is picked from a pair of string IDs, depending on whether the
        // player's login id is in the given list.
        bool tFollowing = PlayerParams.Instance.Friends.BlackListIDs.Contains(m_Guy.clientDB.login_id);
        uint tTextID = (uint)(tFollowing ? 5807 : 5806);
        m_BtnTextBlackList.text = TELRELIN.GameData._STRING_.GetString(tTextID);

        bool tBlackList = PlayerParams.Instance.Friends.TargetFriendIDs.Contains(m_Guy.clientDB.login_id);
        tTextID = (uint)(tBlackList ? 5803 : 5802);
        m_BtnTextFollowTo.text = TELRELIN.GameData._STRING_.GetString(tTextID);

    }
    /// <summary>
    /// Puts the card in its default attribute view with the action buttons visible. The player icon
    /// is created once and reused on later resets.
    /// </summary>
    private void ResetUI()
    {
        m_NodeIntro.SetActive(false);
        m_NodeAttrib.SetActive(true);
        m_NodeDetail.SetActive(false);
        m_NodeFuncButtons.SetActive(true);

        m_QuestName.text = _STRING_.GetString(4728);
        for (int i = 0; i < m_EleAtk.Length; ++i )
        {
            m_EleAtk[i].text = "0";
        }

        if (m_PlayerIcon == null)
            m_PlayerIcon = GuildIcon.Create(m_AnchorPlayerIcon, GuildIcon.Style.Px80, GuildIcon.TYPE.Player);
    }

    public void OnTestPlayerIconSelect(GameObject go)
    {
        PlayerIconSelectWnd.Create(PlayerIconSelectWnd.STYLE.PLAYER_ICON);
    }

    /// <summary>
    /// 簡介
    /// </summary>
    public void OnBtnFullIntro(GameObject go)
    {
        // Toggles only between the attribute and intro views. While the detail view is open,
        // neither is active and the tap does nothing.
        if (m_NodeAttrib.activeInHierarchy)
        {
            m_NodeAttrib.SetActive(false);
            m_NodeIntro.SetActive(true);
        }
        else if (m_NodeIntro.activeInHierarchy)
        {
            m_NodeAttrib.SetActive(true);
            m_NodeIntro.SetActive(false);
        }
    }

    public void OnBtnInviteParty(GameObject go)
    {
        Logger.Instance.Debug("Guy Detail OnBtnInviteParty");
        FriendListObj.InviteGroupCore(m_Guy.clientDB);
    }

    private void DoFollowTo()
    {
        // A follow request is refused locally once the followed count has reached the limit, for
        // example 20 followed against a limit of 20.
        uint tLimit = PlayerParams.Instance.GetFriendLimit();
        if (PlayerParams.Instance.Friends.TargetFriendIDs.Count >= tLimit)
        {
            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1011), TELRELIN.GameData._STRING_.GetString(4471));
            return;
        }

        C2M_TrackFriend tPacket = new C2M_TrackFriend();
        tPacket.lTargetID = m_Guy.clientDB.login_id;
        NetworkTask.PostPacket(tPacket);
    }

    private void StopFollowTo()
    {
        Logger.Instance.Debug("StopFollowTo");
        Func<bool> OnOkCallback = () =>
        {
            C2M_StopTrackFriend tPacket = new C2M_StopTrackFriend();
            tPacket.lTargetID = m_Guy.clientDB.login_id;
            NetworkTask.PostPacket(tPacket);
            return true;
        };
        // The prompt uses the name shown on the card, so it relies on UpdateDisplay having filled
        // m_GuyName. The stop packet is posted only if the player confirms.
        String tShowText = _STRING_.Format(4496, m_GuyName.text);
        CommonAskWnd.CreateCommonYesNoWnd(TELRELIN.GameData._STRING_.GetString(1017), tShowText, OnOkCallback, null);
    }

    /// <summary>
    /// 追蹤玩家
    /// </summary>
    public void OnBtnFollowTo(GameObject go)
    {
        Logger.Instance.Debug("Guy Detail OnBtnFollowTo");
        bool tFollowing = PlayerParams.Instance.Friends.TargetFriendIDs.Contains(m_Guy.clientDB.login_id);
       

        if (tFollowing)
        {
            StopFollowTo();
        }
        else
        {
            DoFollowTo();
        }




        // The card is closed right after the request is posted or the prompt is opened, without
        // waiting for an answer.
        OnBtnExit(base.gameObject);
    }

    /// <summary>
    /// 傳送玩家
    /// </summary>
    public void OnBtnWarpTo(GameObject go)
    {
        Logger.Instance.Debug("Guy Detail OnBtnWarpTo");
        DB_CLIENT_DATA tClientData = m_Guy.clientDB;
        // The server's offline flag is checked here, and WarpTo then applies its own login time
        // check as well.
        if (m_Guy.isOffline)
        {
            CommonAskWnd.Alert(1070);
            return;
        }
        ChatGuyDetail.WarpTo(PlayerParams.Instance, tClientData);
    }

    /// <summary>
    /// 對玩家說話
    /// </summary>
    public void OnBtnWhisper(GameObject go)
    {
        if (m_Guy.isOffline)
        {
            CommonAskWnd.Alert(1070);
            return;
        }


        // The card stays open if PrivateChatCore reports failure.
        if (!FriendListObj.PrivateChatCore(m_Guy.clientDB))
            return;
     
        OnBtnExit(base.gameObject);
    }

    /// <summary>
    /// 詳細資料
    /// </summary>
    public void OnBtnInfo(GameObject go)
    {
        Logger.Instance.Debug("Guy Detail OnBtnInfo");
        m_NodeAttrib.SetActive(false);
        m_NodeIntro.SetActive(false);
        m_NodeFuncButtons.SetActive(false);
        m_NodeDetail.SetActive(true);
    }

    /// <summary>
    /// 加入或移除黑名單
    /// </summary>
    public void OnBtnBlackList(GameObject go)
    {
        Logger.Instance.Debug("Guy Detail OnBtnBlackList");

        bool isBlack = PlayerParams.Instance.Friends.BlackListIDs.Contains(m_Guy.clientDB.login_id);
        if (isBlack)
        {
            BlackListRemove();
        }
        else
        {
            BlackListAdd();
        }
        
        OnBtnExit(base.gameObject);
    }

    private void BlackListAdd()
    {
        Logger.Instance.Debug("Guy Detail BlackListAdd");
        C2M_AddBlackList tPacket = new C2M_AddBlackList();
        tPacket.lTargetID = m_Guy.clientDB.login_id;
        NetworkTask.PostPacket(tPacket);
    }

    private void BlackListRemove()
    {
        Logger.Instance.Debug("Guy Detail BlackListRemove");

        // Removal is requested with the stop-track packet for this login id.
        C2M_StopTrackFriend tPacket = new C2M_StopTrackFriend();
        tPacket.lTargetID = m_Guy.clientDB.login_id;
        NetworkTask.PostPacket(tPacket);
    }

    public void OnBtnInviteChatRoom(GameObject go)
    {
        Logger.Instance.Debug("Guy Detail OnBtnInviteChatRoom");
        DB_ChatRoom_Data chatRoom = PlayerParams.Instance.Chats.NowChatRoomCommon;
        // Does nothing when no common chat room is open.
        if (chatRoom == null)
            return;
        // A room with 99 or more members is treated as full.
        if (chatRoom.MemberList.Length >= 99)
        {
            CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1017), TELRELIN.GameData._STRING_.GetString(4457));
            return;
        }
        // If the player is already a member, a message naming them and the room is shown instead
        // of an invite.
        foreach (var member in chatRoom.MemberList)
        {
            if (member.login_id == m_Guy.clientDB.login_id)
            {
                string str = TELRELIN.GameData._STRING_.Format(4482, m_GuyName.text, chatRoom.pName);
                CommonAskWnd.CreateCommonAskWnd(TELRELIN.GameData._STRING_.GetString(1017), str);
                return;
            }
        }
        // The invite is sent only after confirmation, using the room captured when the button was
        // tapped.
        Func<bool> OnOkCallback = () =>
        {
            C2M_InviteChatRoomMember tPacket = new C2M_InviteChatRoomMember();
            tPacket.lPlayerID = m_Guy.clientDB.login_id;
            tPacket.lRoomID = chatRoom.lUniqueID;
            tPacket.pRoomName = chatRoom.pName;
            NetworkTask.PostPacket(tPacket);
            return true;
        };
         string s = TELRELIN.GameData._STRING_.Format(4483, m_GuyName.text, chatRoom.pName);
        CommonAskWnd.CreateCommonYesNoWnd(TELRELIN.GameData._STRING_.GetString(1017),s , OnOkCallback, null);        
        return;
    }

    /// <summary>
    /// 關閉小卡控制台
    /// </summary>
    public void OnBtnExit(GameObject go)
    {
        // Acts as a back step: from the detail view it returns to the attribute view with the
        // action buttons, and from any other view it destroys the card.
        if (m_NodeDetail.activeInHierarchy)
        {
            m_NodeAttrib.SetActive(true);
            m_NodeIntro.SetActive(false);
            m_NodeFuncButtons.SetActive(true);
            m_NodeDetail.SetActive(false);
        }
        else
        {
            GameObject.Destroy(base.gameObject);
        }
    }

    void LateUpdate()
    {
        if (m_NeedUpdateDisplay)
        {
            // The flag is cleared first so each SetData causes exactly one refresh.
            m_NeedUpdateDisplay = false;
            UpdateDisplay();
        }
    }

    protected override void Start()
    {
        base.Start();
        UIEventDispatcher.Get(m_BtnClose).onTap += OnBtnExit;

        // The full intro button has two handlers: a tap toggles the intro, and a press opens the
        // player icon selection window.
        UIEventDispatcher tEdFullIntro = UIEventDispatcher.Get(m_BtnFullIntro);
        tEdFullIntro.onTap += OnBtnFullIntro;
        tEdFullIntro.onPressed += OnTestPlayerIconSelect;

        UIEventDispatcher.Get(m_BtnTeamChat).onTap += OnBtnInviteParty;
        UIEventDispatcher.Get(m_BtnFollowTo).onTap += OnBtnFollowTo;
        UIEventDispatcher.Get(m_BtnWarpTo).onTap += OnBtnWarpTo;
        UIEventDispatcher.Get(m_BtnWhisper).onTap += OnBtnWhisper;
        UIEventDispatcher.Get(m_BtnInfo).onTap += OnBtnInfo;
        UIEventDispatcher.Get(m_BtnBlackList).onTap += OnBtnBlackList;
        UIEventDispatcher.Get(m_BtnInviteChatRoom.gameObject).onTap += OnBtnInviteChatRoom;

        // ResetUI runs after the handlers are attached and before the first LateUpdate, so pending
        // data is drawn over the default view.
        ResetUI();
    }
}
