/*
 * Drives the in-game chat panel: channel tabs, the message table, message submission and the
 * draggable dialog area. Messages are kept per channel in queues owned by the player's chat data,
 * so they outlive this component. Switching channel picks a queue and hands it to
 * UpdateChatContent, which only stores the request; a UIEventTimer later renders it in
 * UpdateChatContentCore, which asks for a table reposition, and the table's reposition callback
 * finally scrolls to the bottom and clears the m_IsChatTypeChanging guard. Chat room and guild
 * channels are filled from server data through request packets instead of the local queue. The
 * dialog drag offset is clamped, saved to PlayerPrefs on destroy and replayed in Start.
 */
using TELRELIN;
using TELRELIN.Data;
using TELRELIN.Game;
using TELRELIN.Game.Client;
using TELRELIN.GameData;
using TELRELIN.Network;
using TELRELIN.Network.Protocols;
using TELRELIN.Network.Protocols.Structure;
using TELRELIN.NetworkTasks;
using TELRELIN.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MainChat : MonoBehaviour
{
    /// <summary>
    /// CHAT_LINE_SIZE_* are compared with m_SpriteSize, the last bubble's height, in
    /// DelayToScrollTable to pick which CHAT_VECTOR_MOVE_* offset to apply; MOVE_ONE is the
    /// fallback for any other size, and CHAT_BOTTOM_LINE is the tolerance for "view is at the
    /// bottom".
    /// </summary>
    private const int CHAT_LINE_SIZE_TWO = 94;
    private const int CHAT_LINE_SIZE_THREE = 126;
    private const float CHAT_VECTOR_MOVE_ONE = -72;
    private const float CHAT_VECTOR_MOVE_TWO = -104;
    private const float CHAT_VECTOR_MOVE_THREE = -136;
    private const float CHAT_BOTTOM_LINE = 10;

    /// <summary>
    /// Intervals for the two UIEventTimers created in Start: content redraw and table
    /// repositioning.
    /// </summary>
    private const float CHECK_DURATION_CHATAREA = 0.25f;
    private const float CHECK_DURATION_TABLE_REPOS = 0.12f;

    /// <summary>
    /// Height of the most recently appended bubble, set in AddChatQueue and LoadWorldAndRegionLog.
    /// </summary>
    private float m_SpriteSize = 0.0f;
    /// <summary>
    /// Expected clip range of the chat panel; DelayToScrollTable compares it with the real
    /// clipRange to tell whether the view was still at the bottom.
    /// </summary>
    private Vector4 m_ChatDisplayVector;

    /// <summary>
    /// Per-channel message queues, held by PlayerParams so history survives this component being
    /// recreated.
    /// </summary>
    private static IDictionary<CHAT.TYPE, Queue<ChatUnit>> ChatQueue
    {
        get { return PlayerParams.Instance.Chats.ChatQueue; }
    }

    public CHAT.TYPE ChatTypeNow
    {
        get { return PlayerParams.Instance.Chats.ChatTypeNow; }
        set { PlayerParams.Instance.Chats.ChatTypeNow = value; }
    }

    /// <summary>
    /// Set only after LoadWorldAndRegionLog has processed a non-null array for a channel that has a
    /// queue.
    /// </summary>
    public bool InitialMessage { private set; get; }

    /// <summary>
    /// Single live instance; Create destroys the previous one before replacing it.
    /// </summary>
    public static MainChat g_Instance;

    /// <summary>
    /// Optional pool; when it is null, redraws destroy the table children instead of recycling
    /// them.
    /// </summary>
    public PoolCommonChatObj m_ChatObjPool;

    public UIGrid m_ChatRoomGrid;

    public UITable m_TableChatLog;

    public ChatChannelTab[] ChatChannelTabs;

    public UIInput m_ChatInput;

    public GameObject m_ChatInfoArea;
    public UILabel m_ChatInfoTitle;
    public UISprite m_ChatInfoIcon;

    public GameObject m_AnchorChatIcon;
    private GuildIcon m_ChatSmallIcon;

    public UILabel m_ChatSelectButtonText;

    /// <summary>
    /// Target of the most recent SubInfoAreaMoving chain; an older chain stops restarting itself
    /// once this value changes.
    /// </summary>
    float m_SubInfoAreaYTarget;

    public BoxCollider m_DragDialogBtn;

    public Transform m_DialogArea;
    public UISprite m_DialogBG;
    public UIPanel m_ChatDisplayArea;
    private UIDraggablePanel m_ChatDisplayAreaDrag;

    /// <summary>
    /// Accumulated vertical drag, kept within [-140, 600]; saved under "DDTD" in OnDestroy and
    /// reapplied in Start.
    /// </summary>
    private float m_DragDialogTotalDelta;

    /// <summary>
    /// Clamps the drag so the running total stays in range, then moves every dialog-related area by
    /// the clamped delta. Example: total 550 and delta.y 100 gives delta.y 50 and total 600.
    /// </summary>
    public void DragDialogArea(GameObject go, Vector2 delta)
    {
        // 增加正反範圍
        if (m_DragDialogTotalDelta + delta.y > 600.0f)
        {
            delta.y = 600.0f - m_DragDialogTotalDelta;
            m_DragDialogTotalDelta = 600.0f;
        }
        else if (m_DragDialogTotalDelta + delta.y < -140.0f)
        {
            delta.y = -140f - m_DragDialogTotalDelta;
            m_DragDialogTotalDelta = -140f;
        }
        else
        {
            m_DragDialogTotalDelta += delta.y;
        }

        Vector3 deltaVector = new Vector3(0, delta.y, 0);
        Menu.m_SkillArea.position += deltaVector;
        Menu.m_DialogArea.position += deltaVector;
        Menu.m_PotionArea.position += deltaVector;
        Menu.m_PetInfoTrans.position += deltaVector;

        if (PetInfo.g_Instance != null)
        {
            PetInfo.g_Instance.m_OpenPageButton.transform.localPosition = Menu.m_PotionArea.localPosition;
        }

        // In chat room and private channels the info bar follows the dialog height: it slides to
        // -513 while the dialog is tall enough, otherwise its texts are hidden and it slides to
        // -578.
        if(ChatTypeNow == CHAT.TYPE.CHATROOM || ChatTypeNow == CHAT.TYPE.PRIVATE)
        {
            if(m_DragDialogTotalDelta > -40f)
            {
                StopCoroutine("SubInfoAreaMoving");
                m_SubInfoAreaYTarget = -513.0f;
                StartCoroutine("SubInfoAreaMoving", m_SubInfoAreaYTarget);
            }
            else
            {
                m_ChatInfoTitle.gameObject.SetActive(false);
                m_ChatSelectButtonText.gameObject.SetActive(false);
                StopCoroutine("SubInfoAreaMoving");
                m_SubInfoAreaYTarget = -578.0f;
                StartCoroutine("SubInfoAreaMoving", m_SubInfoAreaYTarget);
            }
        }

        // At a total of -85 or less the message panel is hidden completely.
        m_ChatDisplayArea.gameObject.SetActive( m_DragDialogTotalDelta > -85f ); // 完全隱藏
        m_DialogArea.position += deltaVector;
        m_DialogBG.transform.localScale += deltaVector;
        // Moves the panel opposite to its parent's move, and below grows the clip height by delta
        // while shifting its centre by half, so the lower clip edge stays fixed and only the top
        // edge moves.
        m_ChatDisplayArea.transform.localPosition -= deltaVector;
        
        m_ChatDisplayArea.clipRange += new Vector4(0, delta.y / 2, 0, delta.y);
        // Shifted in step with clipRange so the bottom check in DelayToScrollTable keeps comparing
        // matching values.
        m_ChatDisplayVector += new Vector4(0, delta.y / 2, 0, delta.y);

        // Re-clamps the scroll position to the changed clip area.
        m_ChatDisplayAreaDrag.RestrictWithinBounds(true);
    }


    private StageMenu Menu;

    /// <summary>
    /// Loads the MainChat prefab under parent and builds its StageMenu; the new instance is wired
    /// up only when MainPanel exists and the load succeeded.
    /// </summary>
    public static MainChat Create(GameObject parent)
    {
        if (g_Instance != null)
        {
            Destroy(g_Instance.gameObject);
        }

        GameObject instantiateObject = DataLoadManager.Instance.LoadGameObject("CalraRio/MainScreen/MainChat");

        if (MainPanel.Instance != null && instantiateObject != null)
        {
            instantiateObject.transform.parent = parent.transform;
            g_Instance = instantiateObject.GetComponent<MainChat>();
            g_Instance.Menu = StageMenu.Create(instantiateObject);
        }

        return g_Instance;
    }

    /// <summary>
    /// Runs a reload that ReloadAnyway deferred while this object was inactive.
    /// </summary>
    void OnEnable()
    {
        if (m_NeedReloadByOnEnable)
        {
            m_NeedReloadByOnEnable = false;
            ForceReload();
        }
    }

    /// <summary>
    /// Order matters: tabs are registered and every tab channel gets a queue, and both timers
    /// exist, before SetChatChannel, because the channel switch reads those queues and requests a
    /// timed redraw. The drag panel and m_ChatDisplayVector must be captured before the replayed
    /// DragDialogArea call at the end. If the stored channel is already WORLD, the SetChatChannel
    /// call only reselects the tab.
    /// </summary>
    void Start()
    {
        _GUILD_INFO_.Setup();

        foreach (var tab in ChatChannelTabs)
        {
            RegisterChannelTab(tab);
            if (!ChatQueue.ContainsKey(tab.ChatChannel))
                ChatQueue[tab.ChatChannel] = new Queue<ChatUnit>();
        }

        m_TimerUpdateChatArea = UIEventTimer.Create(
            gameObject, CallBackUpdateChatContent,
            CHECK_DURATION_CHATAREA, string.Empty);

        m_TimerTableRearrange = UIEventTimer.Create(
            gameObject, CallBackTableRearrange,
            CHECK_DURATION_TABLE_REPOS, string.Empty);

        m_ChatDisplayAreaDrag = m_ChatDisplayArea.GetComponent<UIDraggablePanel>();


        SetChatChannel(CHAT.TYPE.WORLD);

        m_TableChatLog.onReposition += CallBackOnRepositionTable;

        m_ChatDisplayVector = m_ChatDisplayArea.clipRange;

        UIEventListener.Get(m_DragDialogBtn.gameObject).onDrag += DragDialogArea;

        // 初始記錄 
        float ddtd = PlayerPrefs.GetFloat("DDTD", m_DragDialogTotalDelta);
        DragDialogArea(m_DragDialogBtn.gameObject, new Vector2(0, ddtd));
    }

    void OnDestroy()
    {
        PlayerPrefs.SetFloat("DDTD", m_DragDialogTotalDelta);
    }

    private void RegisterChannelTab(ChatChannelTab tab)
    {
        tab.OnClick += OnClickChannelTab;
    }

    /// <summary>
    /// Switches channel only when it differs, then always refreshes the info header and rebuilds
    /// the private queue.
    /// </summary>
    public static void SetChannel(CHAT.TYPE type)
    {
        MainChat instance = g_Instance;

        if (instance != null)
        {
            if (instance.ChatTypeNow != type)
                instance.SetChatChannel(type);

            instance.ReloadChatInfo();
            instance.ReloadPrivateChat();
        }
    }

    /// <summary>
    /// Routes a programmatic switch through the same path as a tab click, including the
    /// m_IsChatTypeChanging guard.
    /// </summary>
    public void SetChatChannel(CHAT.TYPE type)
    {
        OnClickChannelTab(
            Array.Find(ChatChannelTabs, t => t.ChatChannel == type));
    }

    /// <summary>
    /// Tab tips are suppressed while a tutorial window exists.
    /// </summary>
    private void ShowChannelTabTip(ChatChannelTab tab)
    {
        if (TutorialWnd.Instance != null)
            return;

        tab.TipSprite.SetActive(true);
    }

    /// <summary>
    /// Requests the guild chat room, then polls once per frame for up to 30 seconds until
    /// NowChatRoom is set. It continues after a timeout too, clearing the guard and updating the
    /// header and clip area either way.
    /// </summary>
    IEnumerator OnClickChannelGuild()
    {
        TELRELIN.Logger.Instance.Debug("MainChat OnClickChannelGuild C2M_RequestChatRoomData");
        NetworkTask.PostPacket(new C2M_RequestChatRoomData());

        float startWait = Time.time;
        while (Time.time - startWait < 30f && PlayerParams.Instance.Chats.NowChatRoom == null)
            yield return null;

        TELRELIN.Logger.Instance.Warning("OnClickChannelGuild got result");

        m_IsChatTypeChanging = false;
        UpdateChatInfo();
        UpdatePanelClipArea();
    }

    /// <summary>
    /// The guard drops clicks while a previous switch is still finishing. A click on the current
    /// channel only reselects the tab. For guild chat with no known room list, the room is fetched
    /// first. When UpdateChatInfo reports that the room board handles content, the guard is cleared
    /// here; otherwise the queued messages are rendered and the guard is cleared later in
    /// DelayToScrollTable.
    /// </summary>
    void OnClickChannelTab(ChatChannelTab tab)
    {
        if (m_IsChatTypeChanging)
            return;

        Array.ForEach(ChatChannelTabs,
            t => t.Selected = (t == tab));

        m_IsChatTypeChanging = true;

        if (tab.ChatChannel == ChatTypeNow)
        {
            m_IsChatTypeChanging = false;
            return;
        }
        ChatTypeNow = tab.ChatChannel;

        if (ChatTypeNow == CHAT.TYPE.UNION && PlayerParams.Instance.Guilds.HaveGuild() && PlayerParams.Instance.Chats.m_MyChatRoomList.Count == 0)
        {
            StartCoroutine(OnClickChannelGuild());
            return;
        }

        var updateByChatRoomReload = UpdateChatInfo();
        UpdatePanelClipArea();

        if (updateByChatRoomReload)
        {
            TELRELIN.Logger.Instance.Warning(" MainChat ClickChatButton updateByChatRoomReload ");
            m_IsChatTypeChanging = false;
            return;
        }

        Queue<ChatUnit> queue;
        if (!ChatQueue.TryGetValue(ChatTypeNow, out queue))
        {
            queue = new Queue<ChatUnit>();
            ChatQueue[ChatTypeNow] = queue;
        }
        var chats = queue.ToArray();

        UpdateChatContent(chats, ChatTypeNow, true);
    }

    /// <summary>
    /// Nothing is sent for empty text or when the input label is not black. Chat room and guild
    /// messages need a room id above zero. Private messages need a target whose last logout is not
    /// later than its last login. Each failure shows a message box and keeps the typed text; the
    /// input is cleared only after the packet is posted.
    /// </summary>
    public void SubmitChat()
    {
        var msg = m_ChatInput.text;

        if (string.IsNullOrEmpty(msg) ||
            m_ChatInput.label.color != Color.black)
            return;

        var PlayerChats = PlayerParams.Instance.Chats;

        var NowPrivateTarget = PlayerChats.NowPrivateTarget;

        var p = new C2M_Chat();
        p.msg = msg;
        p.type = (byte)ChatTypeNow;

        if (ChatTypeNow == CHAT.TYPE.CHATROOM)
        {
            p.extraID = PlayerChats.NowChatRoomId;

            if (p.extraID <= 0)
            {
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1011),
                    _STRING_.GetString(4458),
                    null, null);
                return;
            }            
        } 
        else if (ChatTypeNow == CHAT.TYPE.UNION)
        {
            p.extraID = PlayerChats.NowChatRoomId;

            if (p.extraID <= 0)
            {
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1011),
                    _STRING_.GetString(3250),
                    null, null);
                return;            
            }
        }
        else if (ChatTypeNow == CHAT.TYPE.PRIVATE)
        {
            if (NowPrivateTarget == null)
            {
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1011),
                    _STRING_.GetString(4480),
                    null, null);
                return;
            }

            if (NowPrivateTarget.LastLogoutTime > NowPrivateTarget.LastLoginTime)
            {
                CommonAskWnd.CreateCommonAskWnd(
                    _STRING_.GetString(1011),
                    _STRING_.GetString(1070),
                    null, null);
                return;
            }

            p.extraID = NowPrivateTarget.login_id;
        }

        NetworkTask.PostPacket(p);
        m_ChatInput.text = string.Empty;
    }

    /// <summary>
    /// Re-renders the full current queue through the timed redraw.
    /// </summary>
    public void UpdateDisplay()
    {
        UpdateChatContent(ChatQueue[ChatTypeNow].ToArray(), ChatTypeNow);
    }

    /// <summary>
    /// Only valid for channels that use a chat room. It refills the queue from the room's current
    /// units; when there are none, it requests the room content from the server and returns with
    /// the queue left empty.
    /// </summary>
    public void ReloadChatRoomBoard()
    {
        if (!CHAT.IsUsingChatRoom(ChatTypeNow))
        {
            Utility.DebugLogWarning(" MChat ReloadChatRoomBoard illegal NowType={0}", ChatTypeNow);
            return;
        }

        Utility.DebugLogWarning(" MChat ReloadChatRoomBoard in time={0} ,NowType={1}", DebugTimeSpan(), ChatTypeNow);

        var queue = ChatQueue[ChatTypeNow];

        queue.Clear();

        var chatUnit = PlayerParams.Instance.Chats.NowChatUnit;

        if (chatUnit != null)
            chatUnit.ForEach(queue.Enqueue);
        else
        {
            NetworkTask.PostPacket(
                new C2M_RequestChatRoomContent()
                {
                    roomID = PlayerParams.Instance.Chats.NowChatRoomId
                });
            return;
        }

        if (CHAT.IsUsingChatRoom(ChatTypeNow))
        {
            UpdateChatContent(ChatQueue[ChatTypeNow].ToArray(), ChatTypeNow);
        }
    }

    /// <summary>
    /// Moves the info bar 5 units toward targetY every 0.0125 s by restarting itself, and stops
    /// once m_SubInfoAreaYTarget points elsewhere. On arrival, the title and button text are shown
    /// only for the upper target of -513.
    /// </summary>
    IEnumerator SubInfoAreaMoving(float targetY)
    {
        yield return new WaitForSeconds(0.0125f);

        if(m_ChatInfoArea.transform.localPosition.y > targetY)
        {
            m_ChatInfoArea.transform.localPosition -= new Vector3(0, 5, 0);
            if (m_SubInfoAreaYTarget == targetY)
                StartCoroutine("SubInfoAreaMoving",targetY);
        }
        else if(m_ChatInfoArea.transform.localPosition.y < targetY)
        {
            m_ChatInfoArea.transform.localPosition += new Vector3(0,5,0);
            if (m_SubInfoAreaYTarget == targetY)
                StartCoroutine("SubInfoAreaMoving",targetY);
        }
        else
        {
            m_ChatInfoTitle.gameObject.SetActive(targetY >= -513f);
            m_ChatSelectButtonText.gameObject.SetActive(targetY >= -513f);
        }
           
    }

    /// <summary>
    /// Coroutines cannot start on an inactive object, so the request is dropped with a warning
    /// while disabled.
    /// </summary>
    public void ReloadChatRoomQueue()
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(ReloadChatRoomQueueStep());
        }
        else
        {
            TELRELIN.Logger.Instance.Warning("#DEBUG ReloadChatRoomQueue reject by MainChat.Disabled ");
        }
    }

    /// <summary>
    /// After a random 1 to 1.5 s wait it clears the stored room content, then lets UpdateChatInfo
    /// reload the board for the current channel.
    /// </summary>
    IEnumerator ReloadChatRoomQueueStep()
    {
        float sec = 1f + Utility.GetRandomFloat(0f, 0.5f); // 再來清掉
        yield return new WaitForSeconds(sec);

        ChatManager chats = PlayerParams.Instance.Chats;

        chats.m_MyChatRoomContent.Clear(); // for Table checking

        UpdateChatInfo();

        yield break;
    }

    /// <summary>
    /// Icons 255 and 254 are the values SystemLog uses for job-exp and item messages; when the
    /// matching hide flag is set, they raise no tab tip. The text is split at width 999 and each
    /// line is queued, and with the log limit on, the queue drops its oldest entry beyond 100.
    /// Lines for the current channel are also appended straight to the table. Each one added while
    /// the table holds more than 100 children is counted, and that many oldest children are
    /// destroyed. Example: 100 children plus 3 new lines gives overCount 3. With UpdateOnlyWorld
    /// true, nothing is queued or shown.
    /// </summary>
    public void AddChatQueue(string text, CHAT.TYPE type, bool UpdateOnlyWorld = false, long login_id = 0, byte icon = 0)
    {
        bool showTabTip = false;

        if (type != ChatTypeNow)
            showTabTip = true;

        if (CharacterFlagHelper.HasFlag(PlayerParams.Instance, CharacterFlag.HideGetJobExpMessage) && icon == 255)
        {
            showTabTip = false;
        }
        if (CharacterFlagHelper.HasFlag(PlayerParams.Instance, CharacterFlag.HideGetItemMessage) && icon == 254)
        {
            showTabTip = false;
        }

        if (showTabTip)
            ShowChannelTabTip(
                Array.Find(ChatChannelTabs, t => t.ChatChannel == type));

        int overCount = 0;

        List<string> msgs = Utility.SeparateStringByWidth(text, 999);

        foreach (string msg in msgs)
        {
            if (UpdateOnlyWorld == false)
            {
                var que = ChatQueue[type];

                que.Enqueue(new ChatUnit(login_id, msg, icon));

                if (que.Count > 100 && SingletonMonoBehaviour<FunctionOption>.Instance.m_bEnableChatLogLimit == true)
                {
                    que.Dequeue();
                }
            }

            if (type == ChatTypeNow && UpdateOnlyWorld == false)
            {
                var chat = new ChatUnit(login_id, msg, icon);
                if (IsHide(chat))
                {
                    continue;
                }

                var _instantiateObject = CommonChatObj.Create(m_TableChatLog.gameObject);
                _instantiateObject.transform.parent = m_TableChatLog.transform;
                _instantiateObject.SetData(chat, type);

                m_SpriteSize = _instantiateObject.m_ChatBubble.transform.localScale.y;

                if (m_TableChatLog.transform.childCount > 100)
                {
                    overCount++;
                }
            }
        }


        // The WORLD branch only triggers a reposition, because overCount stays 0 for messages of
        // another channel.
        if (ChatTypeNow == type)
        {
            if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bEnableChatLogLimit == true)
            {
                CleanOverLogs(m_TableChatLog.gameObject, overCount);
            }

            NeedTableRearrange();
        }
        else if (ChatTypeNow == CHAT.TYPE.WORLD)
        {
            if (SingletonMonoBehaviour<FunctionOption>.Instance.m_bEnableChatLogLimit == true)
            {
                CleanOverLogs(m_TableChatLog.gameObject, overCount);
            }
            NeedTableRearrange();
        }
    }

    /// <summary>
    /// Fills the header for the current channel: the room name and the first member's icon for a
    /// chat room, the target's name and icon for private chat, a placeholder text and sprite when
    /// neither is set, and an empty hidden header for all other channels.
    /// </summary>
    public void ReloadChatInfo()
    {
        if (ChatTypeNow == CHAT.TYPE.CHATROOM)
        {
            var NowChatRoom = PlayerParams.Instance.Chats.NowChatRoom;

            if (NowChatRoom != null)
            {
                m_ChatInfoTitle.text = NowChatRoom.pName;

                m_ChatInfoIcon.SetActive(false);
                if (m_ChatSmallIcon == null)
                {
                    m_ChatSmallIcon = GuildIcon.Create(m_AnchorChatIcon, GuildIcon.Style.Px48, GuildIcon.TYPE.Player);
                }
                // A room with an empty member list keeps whatever icon was shown before.
                if (0 < NowChatRoom.MemberList.Length)
                    m_ChatSmallIcon.SetPlayerIcon(NowChatRoom.cIcon, NowChatRoom.MemberList[0].login_id);
            }
            else
            {
                m_ChatInfoTitle.text = _STRING_.GetString(4463);
                m_ChatInfoIcon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1");
                m_ChatInfoIcon.spriteName = "iconlv00_2";
            }

            m_ChatInfoIcon.SetActive(true);
        }
        else if (ChatTypeNow == CHAT.TYPE.PRIVATE)
        {
            var privateTarget = PlayerParams.Instance.Chats.NowPrivateTarget;
            if (privateTarget != null)
            {
                m_ChatInfoTitle.text = privateTarget.name;

                m_ChatInfoIcon.SetActive(false);
                if (m_ChatSmallIcon == null)
                {
                    m_ChatSmallIcon = GuildIcon.Create(m_AnchorChatIcon, GuildIcon.Style.Px48, GuildIcon.TYPE.Player);
                }
                m_ChatSmallIcon.SetPlayerIcon(privateTarget);
            }
            else
            {
                m_ChatInfoTitle.text = _STRING_.GetString(4480);
                m_ChatInfoIcon.atlas = DataLoadManager.Instance.LoadAtlas("Data/icon1/icon1");
                m_ChatInfoIcon.spriteName = "iconlv00_2";
            }

            m_ChatInfoIcon.SetActive(true);
        }
        else
        {
            m_ChatInfoTitle.text = string.Empty;
            m_ChatInfoIcon.spriteName = string.Empty;
            m_ChatInfoIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the private queue from the stored records. Only records sent to or from the current
    /// target are kept, or all records when there is no target. Each is prefixed with the talker
    /// name, and its time is taken from lUniqueID. It renders only when private chat is the current
    /// channel.
    /// </summary>
    public void ReloadPrivateChat()
    {
        ChatQueue[CHAT.TYPE.PRIVATE].Clear();

        //clear for selected record

        var privateTarget = PlayerParams.Instance.Chats.NowPrivateTarget;
        if (PlayerParams.Instance.Chats.m_PrivateChatRecord != null)
        {
            foreach (DB_ChatRecord chat in PlayerParams.Instance.Chats.m_PrivateChatRecord.Values)
            {
                if (privateTarget != null && privateTarget.login_id != chat.lSenderID && privateTarget.login_id != chat.lReceiverID)
                {
                    continue; //not nowTarget private chatlog
                }

                List<string> msgs = Utility.SeparateStringByWidth(
                    chat.TalkerName + ":" + chat.Content,
                    999);
                foreach (string msg in msgs)
                    ChatQueue[CHAT.TYPE.PRIVATE].Enqueue(
                        new ChatUnit(
                            chat.lSenderID,
                            msg,
                            chat.cIcon,
                            Utility.BigToDate(chat.lUniqueID))); // 時間轉換
            }
        }

        if (ChatTypeNow == CHAT.TYPE.PRIVATE)
        {
            if (!ChatQueue.ContainsKey(ChatTypeNow))
            {
                ChatQueue[ChatTypeNow] = new Queue<ChatUnit>();
            }

            var chats = ChatQueue[ChatTypeNow].ToArray();

            UpdateChatContent(chats, ChatTypeNow);
        }
    }

    /// <summary>
    /// Opens the room or private-target picker; other channels do nothing.
    /// </summary>
    public void OpenSelectChatTarget()
    {
        if (ChatTypeNow == CHAT.TYPE.CHATROOM)
        {
            //clickChatTargetbutton
            SelectChatRoomWnd.Create("SwitchChatRoom");
        }
        else if (ChatTypeNow == CHAT.TYPE.PRIVATE)
        {
            //clickChatTargetbutton
            SelectPrivateChatWnd.Create();
        }
    }

    bool m_NeedReloadByOnEnable;

    /// <summary>
    /// Delays the reload by 0.5 s when active; when inactive, it sets the flag so that OnEnable
    /// performs it.
    /// </summary>
    public void ReloadAnyway() // 強制 刷新
    {
        TELRELIN.Logger.Instance.Debug("MainChat ReloadAnyway()");

        if (gameObject.activeSelf)
        {
            StartCoroutine(DelayToForceReload());

            return;
        }

        m_NeedReloadByOnEnable = true;
    }

    IEnumerator DelayToForceReload()
    {
        yield return new WaitForSeconds(0.5f);

        ForceReload();
    }

    /// <summary>
    /// Temporarily sets WORLD so the tab click sees a change and rebuilds the real channel. When
    /// the channel already is WORLD, the click finds no change and nothing is rebuilt.
    /// </summary>
    public void ForceReload()
    {
        var nowChannel = ChatTypeNow;

        ChatTypeNow = CHAT.TYPE.WORLD; // 起始直接頻道換頁
        SetChatChannel(nowChannel);
    }

    /// <summary>
    /// Generic system lines use icon 253 and always go to the WORLD channel.
    /// </summary>
    public void SystemLog(string s)
    {
        this.AddChatQueue(
            _STRING_.GetString(1067) + ":" + s,
            CHAT.TYPE.WORLD,
            false, 0, 253);
    }

    /// <summary>
    /// Reported only while StageSelf exists, for the currently active job, and when AddExp is
    /// positive.
    /// </summary>
    public void SystemLog(M2C_UpdateJob protocol)
    {
        if (StageSelf.g_Instance != null
            && PlayerParams.Instance.Jobs.CurrentType == protocol.job.uType
            && protocol.AddExp > 0)
        {
            var _val = protocol.AddExp;
            AddChatQueue(_STRING_.GetString(1067) + ":" +
                _STRING_.Format(393, _val),
                CHAT.TYPE.WORLD,
                false, 0, 255);
        }
    }

    /// <summary>
    /// Reports only the gain over what the bag already holds, matched by unique id, and sums by
    /// item id and rank. Example: bag count 3 and packet count 5 for the same UniqID reports 2; a
    /// packet count of 3 or less reports nothing. Items unknown to the item table are skipped.
    /// </summary>
    public void SystemLog(M2C_Items protocol)
    {
        Dictionary<ItemRankData, int> dic = new Dictionary<ItemRankData, int>();
        Dictionary<long, int> bagCountDic = new Dictionary<long, int>();
        List<DB_ITEM_DATA> equips = PlayerParams.Instance.Items.BagItems.ToList();
        foreach (var item in equips)
        {
            bagCountDic.Add(item.UniqID, item.nCount);
        }
        foreach (DB_ITEM_DATA _item in protocol.items)
        {
            int count = _item.nCount;
            if (bagCountDic.ContainsKey(_item.UniqID))
            {
                if (bagCountDic[_item.UniqID] >= _item.nCount)
                    continue; // 已有相等數量的裝備 略過
                else
                    count = _item.nCount - bagCountDic[_item.UniqID];
            }
            ItemRankData itemData = new ItemRankData(_item.ItemID, _item.cRank);
            if (!dic.ContainsKey(itemData))
                dic.Add(itemData, count);
            else
                dic[itemData] += count;
        }
        foreach (var _element in dic)
        {
            var _key = _element.Key;
            var _count = _element.Value;

            if (_count <= 0)
            {
                continue; // 數量 沒意義 略過
            }

            var _item = _ITEM_.GetData(_key.ItemID);
            if (_item == null)
            {
                continue;
            }
            AddChatQueue(
                _STRING_.GetString(1067) + ":" + 
                _item.pName + _key.Rank + "x" + _count,
                CHAT.TYPE.WORLD,
                false, 0, 254);
        }
    }

    /// <summary>
    /// Hides job-exp (255) and item (254) messages when the player's matching flag is set; this
    /// filter applies at display time, while the queues still keep them.
    /// </summary>
    bool IsHide(ChatUnit c)
    {
        if (c.icon == 255 &&
            CharacterFlagHelper.HasFlag(PlayerParams.Instance, CharacterFlag.HideGetJobExpMessage))
        {
            return true;
        }
        else if (c.icon == 254 &&
            CharacterFlagHelper.HasFlag(PlayerParams.Instance, CharacterFlag.HideGetItemMessage))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies the pending clip change once, resyncs the expected vector, and clears the pending
    /// value. Example: the shrink value (0,-30,0,60) moves the centre up 30 and cuts the height by
    /// 60, which raises the lower edge by 60 and leaves the top fixed.
    /// </summary>
    void UpdatePanelClipArea()
    {
        m_ChatDisplayArea.clipRange -= vChatVectorChange;
        m_ChatDisplayVector = m_ChatDisplayArea.clipRange;
        vChatVectorChange = default(Vector4);
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so indices 0..over-1 still address the oldest
    /// distinct children during the loop.
    /// </summary>
    void CleanOverLogs(GameObject go, int over)
    {
        for (int i = 0; i < over; i++)
        {
            Destroy(go.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Tracks whether the shrink is applied, so the shrink and its reversal are each queued only
    /// once.
    /// </summary>
    bool bChatDisplayShrink;
    Vector4 vChatVectorChange;

    bool m_IsChatTypeChanging;

    /// <summary>
    /// The timers are null until Start, so requests made before then are dropped.
    /// </summary>
    private void NeedUpdateChatContent()
    {
        if (m_TimerUpdateChatArea != null)
            m_TimerUpdateChatArea.NeedUpdate = true;
    }

    private void NeedTableRearrange()
    {
        if (m_TimerTableRearrange != null)
            m_TimerTableRearrange.NeedUpdate = true;
    }

    float m_DebugTime;

    /// <summary>
    /// Returns seconds since the previous call and restarts the measurement; used only in log
    /// output.
    /// </summary>
    public float DebugTimeSpan()
    {
        var t = Time.realtimeSinceStartup - m_DebugTime;

        m_DebugTime = Time.realtimeSinceStartup;

        return t;
    }

    UIEventTimer m_TimerUpdateChatArea;
    UIEventTimer m_TimerTableRearrange;

    public void CallBackTableRearrange(GameObject go)
    {
        StartCoroutine(DelayToReposTable());
    }

    /// <summary>
    /// Waits for the end of the frame so newly added bubbles exist before the table repositions;
    /// the table's onReposition, hooked in Start, then calls CallBackOnRepositionTable.
    /// </summary>
    IEnumerator DelayToReposTable()
    {
        yield return new WaitForEndOfFrame();

        m_TableChatLog.repositionNow = true; // 使用 callback 進行 repositon 後的 callback
    }

    public void CallBackOnRepositionTable()
    {
        StartCoroutine(DelayToScrollTable());
    }

    /// <summary>
    /// After the scrollbars refresh and a frame passes, a gap under 10 between the expected and
    /// actual clip centre means the view was at the bottom, so it snaps to the bottom and resyncs.
    /// Otherwise the view is left in place and the expected centre moves down by an estimate of the
    /// last bubble's height. Example: size 94 gives -104. This is the end of a channel switch, so
    /// the guard is cleared here.
    /// </summary>
    IEnumerator DelayToScrollTable()
    {
        m_ChatDisplayAreaDrag.UpdateScrollbars(true);

        yield return new WaitForEndOfFrame();

        var height = Mathf.Abs(m_ChatDisplayVector.y - m_ChatDisplayArea.clipRange.y);

        if (height < CHAT_BOTTOM_LINE) // 計算上可視範圍結尾的誤差值
        {
            m_ChatDisplayAreaDrag.SetDragAmount(0.0f, 1.0f, false);
            m_ChatDisplayVector = m_ChatDisplayArea.clipRange;
        }
        else if (m_SpriteSize == CHAT_LINE_SIZE_TWO)
        {
            m_ChatDisplayVector += new Vector4(0, CHAT_VECTOR_MOVE_TWO, 0, 0);
        }
        else if (m_SpriteSize == CHAT_LINE_SIZE_THREE)
        {
            m_ChatDisplayVector += new Vector4(0, CHAT_VECTOR_MOVE_THREE, 0, 0);
        }
        else
        {
            m_ChatDisplayVector += new Vector4(0, CHAT_VECTOR_MOVE_ONE, 0, 0);
        }

        m_ChatDisplayArea.UpdateDrawcalls(); // waiting update 防止 飄移

        m_IsChatTypeChanging = false;
    }

    /// <summary>
    /// Reverts the shrink if it is applied, by queuing the opposite clip change (0,30,0,-60), and
    /// slides the info bar down to -578.
    /// </summary>
    void UpdateChatInfoHideBottom()
    {
        if (bChatDisplayShrink == true)
        {
            bChatDisplayShrink = false;
            vChatVectorChange = new Vector4(0, 30, 0, -60);
        }

        StopCoroutine("SubInfoAreaMoving");
        m_SubInfoAreaYTarget = -578.0f;
        StartCoroutine("SubInfoAreaMoving", this.m_SubInfoAreaYTarget);
    }

    /// <summary>
    /// Returns true when ReloadChatRoomBoard has taken over filling the content (chat room and
    /// guild), so the caller must not render the local queue. Private chat returns false after
    /// shrinking the panel and loading the header. The clip change is queued here and applied by
    /// the caller through UpdatePanelClipArea.
    /// </summary>
    bool UpdateChatInfo()
    {
        g_Instance.SetActive(true);
        m_ChatInfoTitle.gameObject.SetActive(false);
        m_ChatSelectButtonText.gameObject.SetActive(false);

        if (ChatTypeNow == CHAT.TYPE.CHATROOM || ChatTypeNow == CHAT.TYPE.PRIVATE)
        {
            if (bChatDisplayShrink == false)
            {
                bChatDisplayShrink = true;
                vChatVectorChange = new Vector4(0, -30, 0, 60);
            }

            if (m_DragDialogTotalDelta > -40f)
            {
                StopCoroutine("SubInfoAreaMoving");
                m_SubInfoAreaYTarget = -513.0f;
                StartCoroutine("SubInfoAreaMoving", this.m_SubInfoAreaYTarget);
            }

            ReloadChatInfo();

            if (ChatTypeNow == CHAT.TYPE.CHATROOM)
            {
                ReloadChatRoomBoard();
                return true;
            }
        }
        else if (ChatTypeNow == CHAT.TYPE.UNION)
        {
            UpdateChatInfoHideBottom();
            ReloadChatRoomBoard();
            return true;
        }
        else
        {
            UpdateChatInfoHideBottom();
        }

        return false;
    }

    /// <summary>
    /// Pending redraw request; only the latest UpdateChatContent call before the timer fires is
    /// rendered.
    /// </summary>
    ChatUnit[] UpdateChatContent_chats = new ChatUnit[] { };
    CHAT.TYPE UpdateChatContent_type;
    bool UpdateChatContent_isClearChild = true;

    void UpdateChatContent(ChatUnit[] chats, CHAT.TYPE type, bool isClearChild = true)
    {
        UpdateChatContent_chats = chats;
        UpdateChatContent_type = type;
        UpdateChatContent_isClearChild = isClearChild;

        NeedUpdateChatContent();
    }

    void CallBackUpdateChatContent(GameObject go)
    {
        UpdateChatContentCore(UpdateChatContent_chats, UpdateChatContent_type, UpdateChatContent_isClearChild);
    }

    /// <summary>
    /// When isClearChild is set, it recycles the current children into the pool, or destroys them
    /// when there is no pool, then adds one bubble per unit, skipping hidden ones. Pooled bubbles
    /// also get StartHandle after their data is set. When isClearChild is false, the bubbles are
    /// appended to the existing ones.
    /// </summary>
    void UpdateChatContentCore(ChatUnit[] chats, CHAT.TYPE type, bool isClearChild = true)
    {
        if (isClearChild)
        {
            if (m_ChatObjPool != null)
            {
                GameObject _go = m_TableChatLog.gameObject;
                for (int i = 0; i < _go.transform.childCount; i++)
                {
                    m_ChatObjPool.Push(_go.transform.GetChild(i).gameObject.GetComponent<CommonChatObj>());
                }
            }
            else
            {
                m_TableChatLog.DestroyChildrenObjects();
            }
        }

        foreach (var chat in chats)
        {
            if (IsHide(chat))
            {
                continue;
            }

            bool hasPool = false;
            CommonChatObj instance = null;
            if (m_ChatObjPool != null)
            {
                hasPool = true;
                instance = m_ChatObjPool.Pop();
            }

            if (instance == null)
            {
                instance = CommonChatObj.Create(m_TableChatLog.gameObject);
            }

            if (hasPool)
            {
                instance.SetData(chat, type);
                instance.StartHandle();
            }
            else
            {
                instance.SetData(chat, type);
            }
        }

        NeedTableRearrange();
    }

    /// <summary>
    /// Ignores a null array and channels with no queue, and drops senders on the blacklist. Each
    /// log is queued, and for the current channel it is also appended straight to the table; no
    /// size cleanup or reposition request is made here.
    /// </summary>
    public void LoadWorldAndRegionLog(ChatLog[] messageArray, CHAT.TYPE channel)
    {
        if (messageArray == null)
            return;

        Queue<ChatUnit> ChatQue;

        if (!ChatQueue.TryGetValue(channel, out ChatQue))
            return;

        foreach (ChatLog log in messageArray)
        {
            if (PlayerParams.Instance.Friends.BlackListIDs.Contains(log.SenderID))
            {
                continue;
            }

            ChatQue.Enqueue(
                new ChatUnit(
                    log.SenderID,
                    log.Message, log.Icon,
                    log.SendTime)); // 時間轉換

            if (channel == ChatTypeNow)
            {
                var chat = new ChatUnit(log.SenderID, log.Message, log.Icon, log.SendTime);
                if (IsHide(chat))
                {
                    continue;
                }

                var _instantiateObject = CommonChatObj.Create(m_TableChatLog.gameObject);
                _instantiateObject.transform.parent = m_TableChatLog.transform;
                _instantiateObject.SetData(chat, channel);

                m_SpriteSize = _instantiateObject.m_ChatBubble.transform.localScale.y;
            }
        }

        InitialMessage = true;
    }
}
